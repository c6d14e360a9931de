/*
 * Converts DateTime to and from a Unix time number through Extensions.ToUnixTime and
 * Extensions.UnixToDateTime, both called with true.
 */
using System;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.Serialization.Json
{
    public class UnixDateTimeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Only DateTime itself matches; nullable DateTime is not claimed.
            return objectType == typeof(DateTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            long unixTime;
            if (reader.TokenType == JsonToken.String)
            {
                // Accepts a quoted number; text that is not a number makes long.Parse throw
                // FormatException.
                unixTime = long.Parse((string)reader.Value);
            }
            else if (reader.TokenType == JsonToken.Integer)
            {
                unixTime = (long)reader.Value;
            }
            else
            {
                // A null token or any other token kind throws, so a missing date cannot be read as
                // null.
                throw new JsonSerializationException(string.Format("Unexpected date type when converting to date time object: {0}.", reader.TokenType));
            }

            return Extensions.UnixToDateTime(unixTime, true);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (!(value is DateTime))
            {
                // Writing anything other than a DateTime throws.
                throw new JsonSerializationException("Expected date object value.");
            }

            var unixTime = Extensions.ToUnixTime((DateTime)value, true);
            writer.WriteValue(unixTime);
        }
    }
}
