/*
 * Wraps a DateTimeOffset for API dates, built from the current time, a given offset, an
 * invariant-culture string, or Unix time in seconds or milliseconds. The comparison operators
 * order these values with null first. ApiDate narrows the text form to the date part.
 */
using System;
using System.Globalization;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// A date value of the API. Comparisons treat null as earlier than any date.
    /// </summary>
    [Serializable]
    public abstract class ApiDateBase
    {
        public DateTimeOffset DateTimeOffset { get; protected set; }

        /// <summary>
        /// A date made without arguments takes the current local time.
        /// </summary>
        protected ApiDateBase() : this(DateTimeOffset.Now)
        {
        }

        protected ApiDateBase(DateTimeOffset dateTime)
        {
            DateTimeOffset = dateTime;
        }

        protected ApiDateBase(string dateTimeString)
            : this(DateTimeOffset.Parse(dateTimeString, CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// (86400, false) and (86400000, true) give the same instant.
        /// </summary>
        protected ApiDateBase(long unixTime, bool inMilliseconds)
            : this(inMilliseconds ? DateTimeOffset.FromUnixTimeMilliseconds(unixTime) : DateTimeOffset.FromUnixTimeSeconds(unixTime))
        {
        }

        public static bool operator >(ApiDateBase d1, ApiDateBase d2)
        {
            // d1 > null is true for any non-null d1, and null > anything is false, so two nulls
            // compare neither way.
            return d1 != null && (d2 == null || d1.DateTimeOffset > d2.DateTimeOffset);
        }

        public static bool operator <(ApiDateBase d1, ApiDateBase d2)
        {
            // Defined as the mirror of >, so the same null rules hold.
            return d2 > d1;
        }
    }

    /// <summary>
    /// A date without time of day, written as yyyy-MM-dd.
    /// </summary>
    [Serializable]
    public class ApiDate : ApiDateBase
    {
        public ApiDate() : base()
        {
        }

        public ApiDate(DateTimeOffset date) : base(date)
        {
        }

        public ApiDate(string dateString) : base(dateString)
        {
        }

        public ApiDate(long unixTime, bool inMilliseconds) : base(unixTime, inMilliseconds)
        {
        }

        public static ApiDate Minimum
        {
            get { return new ApiDate(DateTimeOffset.MinValue); }
        }

        public string ToString(string format)
        {
            return DateTimeOffset.ToString(format, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            // The time of day and the offset are dropped; the calendar date is taken in the stored
            // offset.
            return ToString("yyyy-MM-dd");
        }
    }
}
