namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Used to perform a comparison between an API field value and a filter value.
    /// </summary>
    public enum ApiFilterComparisonOperators
    {
        /// <summary>
        /// Field and value are equal.
        /// </summary>
        Equals,

        /// <summary>
        /// Field and value are not equal.
        /// </summary>
        Not_Equals, 

        /// <summary>
        /// Field is less than value.
        /// </summary>
        Less_Than,

        /// <summary>
        /// Field is greater than value.
        /// </summary>
        Greater_Than,

        /// <summary>
        /// Field are less than or equal to value.
        /// </summary>
        Less_Than_Or_Equals,

        /// <summary>
        /// Field is greater than or equal to value.
        /// </summary>
        Greater_Than_Or_Equals,

        /// <summary>
        /// Field is in given multiple values.
        /// </summary>
        In,

        /// <summary>
        /// Field contains value.
        /// </summary>
        Contains,

        /// <summary>
        /// Field matches given value.
        /// </summary>
        Matches
    }
}
