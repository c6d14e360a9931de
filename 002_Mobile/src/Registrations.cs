namespace Mobile
{
}
