/*
 * Exception for JSON conversion failures, sealed and marked serializable.
 */
using System;
using System.Runtime.Serialization;

namespace NorneLin.Integrations.Framework.Serialization.Json
{
    [Serializable]
    public sealed class JsonConversionException : Exception
    {
        public JsonConversionException()
        {
        }

        public JsonConversionException(string message) : base(message)
        {
        }

        public JsonConversionException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Private because the class is sealed; the serialization runtime calls it to rebuild the
        /// exception.
        /// </summary>
        private JsonConversionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
