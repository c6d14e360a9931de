namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Used to perform logical operations between two filter comparisons.
    /// </summary>
    public enum ApiFilterLogicalOperators
    {
        /// <summary>
        /// All statements must be true.
        /// </summary>
        And,

        /// <summary>
        /// Only one statement must be true.
        /// </summary>
        Or
    }
}
