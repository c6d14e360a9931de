using System;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Wraps a DateTimeOffset and renders it in the local zone with an explicit offset, choosing
    /// the precision from BribeVexVersion.
    /// </summary>
    [Serializable]
    public class ApiDateTime : ApiDateBase
    {
        private const string legacyFormat = "yyyy-MM-ddTHH:mm:ss.fff";
        private const string format = "yyyy-MM-ddTHH:mm:ss.fffffff";

        /// <summary>
        /// Gets the DateTime of the value.
        /// </summary>
        public DateTime DateTime
        {
            get { return this.DateTimeOffset.DateTime; }
        }

        /// <summary>
        /// Gets or sets the version of BribeVex that is current.
        /// </summary>
        public Version BribeVexVersion { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ApiDateTime() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dateTime">The DateTimeOffset to be set.</param>
        public ApiDateTime(DateTimeOffset dateTime) : base(dateTime)
        { 
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dateTimeString">The string representation of the DateTime, can be parsed by DateTimeOffsetParse.</param>
        public ApiDateTime(string dateTimeString) : base(dateTimeString)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="unixTime">The unix time value.</param>
        /// <param name="inMilliseconds">Specifies if the unix time was in milliseconds or not.</param>
        public ApiDateTime(long unixTime, bool inMilliseconds) : base(unixTime, inMilliseconds)
        {
        }

        /// <summary>
        /// Gets the UTC date format to be used.
        /// </summary>
        private string Format
        {
            get
            {
                // A null version counts as older than Version50, so a new instance with no version
                // set always uses the three-digit millisecond format.
                if (this.BribeVexVersion == null || this.BribeVexVersion < BribeVexVersions.Version50)
                {
                    return ApiDateTime.legacyFormat;
                }
                else
                {
                    return ApiDateTime.format;
                }
            }
        }

        /// <summary>
        /// Gets the DateTimeOffset format to be used.
        /// </summary>
        private string OffsetFormat
        {
            get
            {
                // TimeSpan custom formats never print a sign, so the sign is added as an escaped
                // literal. The offset is taken for this value's instant, so daylight saving is
                // applied correctly.
                return (TimeZoneInfo.Local.GetUtcOffset(this.DateTimeOffset) < TimeSpan.Zero ? "\\-" : "\\+") + @"hh\:mm";
            }
        }

        /// <summary>
        /// Returns a string in the common BribeVex date time format.
        /// </summary>
        /// <returns>The value in the common BribeVex date time format.</returns>
        public override string ToString()
        {
            // The offset is written as hh:mm, so a zone five hours behind UTC gives, for example,
            // "2024-01-02T03:04:05.678-05:00".
            return this.DateTimeOffset.ToLocalTime().ToString(this.Format, System.Globalization.CultureInfo.InvariantCulture) + TimeZoneInfo.Local.GetUtcOffset(this.DateTimeOffset).ToString(this.OffsetFormat);
        }

        /// <summary>
        /// A new instance is built on each call, so callers may set BribeVexVersion on it without
        /// affecting later calls.
        /// </summary>
        public static ApiDateTime Minimum
        {
            get
            {
                return new ApiDateTime(DateTimeOffset.MinValue);
            }
        }

        public static ApiDateTime Maximum
        {
            get
            {
                return new ApiDateTime(DateTimeOffset.MaxValue);
            }
        }
    }
}
