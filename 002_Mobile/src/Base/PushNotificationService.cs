namespace Mobile.Base
{
}
