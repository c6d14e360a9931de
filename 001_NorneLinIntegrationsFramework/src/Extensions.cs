/*
 * Small helpers for the framework: invariant-culture value conversion that also handles nullable
 * and enum targets, an interface test that also matches open generic interfaces, Unix time
 * conversion in seconds or milliseconds, and building repeated query pairs from a list of
 * resources or values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using NorneLin.Integrations.Framework.API;

namespace NorneLin.Integrations.Framework
{
    public static class Extensions
    {
        /// <summary>
        /// Goes through Type.To, so "5".To&lt;int&gt;() gives 5. A null string comes back as null,
        /// which casts only to a reference or nullable T.
        /// </summary>
        public static T To<T>(this string value)
        {
            return (T)typeof(T).To(value);
        }

        /// <summary>
        /// Converts a value to the type (nullable and enum types included), with invariant culture.
        /// </summary>
        public static object To(this Type type, object value)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            // Nullable targets are converted to their underlying type. For example, "7" to int?
            // yields a boxed int, which unboxes as int?.
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
                return value is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        public static bool IsImplementationOf(this Type type, Type interfaceType)
        {
            // The second test catches open generic definitions, such as List<int> against
            // IEnumerable<>, which IsAssignableFrom rejects.
            return interfaceType.IsAssignableFrom(type)
                || type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == interfaceType);
        }

        public static DateTime UnixToDateTime(long unixTime, bool inMilliseconds)
        {
            // The returned DateTime always has Kind Utc.
            return (inMilliseconds ? DateTimeOffset.FromUnixTimeMilliseconds(unixTime) : DateTimeOffset.FromUnixTimeSeconds(unixTime)).UtcDateTime;
        }

        public static long ToUnixTime(DateTime dateTime, bool inMilliseconds)
        {
            // ToUniversalTime treats a DateTime of Unspecified kind as local time before the
            // offset is taken.
            var offset = new DateTimeOffset(dateTime.ToUniversalTime());
            return inMilliseconds ? offset.ToUnixTimeMilliseconds() : offset.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Form pairs "&amp;fieldName=id", one per item; empty for an empty or null list.
        /// </summary>
        public static string ToApiAddString<T>(this IEnumerable<T> list, string fieldName)
        {
            var sb = new StringBuilder();
            foreach (T item in list ?? Enumerable.Empty<T>())
            {
                // Resources give their Id, other items their text, and a null item an empty value.
                // For example, ids 3 and 5 with "user" give "&user=3&user=5".
                string value = item is ResourceBasic resource ? resource.Id : item?.ToString();
                sb.AppendFormat("&{0}={1}", fieldName, System.Uri.EscapeDataString(value ?? string.Empty));
            }
            return sb.ToString();
        }
    }
}
