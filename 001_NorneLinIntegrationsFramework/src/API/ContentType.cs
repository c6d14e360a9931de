namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Enum for all supported HTTP content types.
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// Undefined value.
        /// </summary>
        Undefined,

        /// <summary>
        /// Pure text value.
        /// </summary>
        Text,

        /// <summary>
        /// Value contains a html body.
        /// </summary>
        Html,

        /// <summary>
        /// Value contains a jpeg.
        /// </summary>
        Jpeg,

        /// <summary>
        /// Value contains a p-jpeg.
        /// </summary>
        PJpeg,

        /// <summary>
        /// Value contains a png.
        /// </summary>
        Png
    }
}
