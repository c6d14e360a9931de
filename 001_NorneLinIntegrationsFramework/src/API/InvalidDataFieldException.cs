/*
 * Declares an exception type with no state of its own, adding nothing to Exception. Every
 * constructor only forwards its arguments to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace NorneLin.Integrations.Framework.API
{
    [Serializable]
    public class InvalidDataFieldException : Exception
    {
        public InvalidDataFieldException()
        {
        }

        public InvalidDataFieldException(string message) : base(message)
        {
        }

        public InvalidDataFieldException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization calls this constructor to rebuild the exception; the class adds no fields,
        /// so the base restores everything.
        /// </summary>
        protected InvalidDataFieldException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
