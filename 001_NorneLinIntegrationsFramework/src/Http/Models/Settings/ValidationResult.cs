/*
 * Holds a validation outcome: an overall result plus two separate error lists.
 */
using System.Collections.Generic;
using NorneLin.Integrations.Framework.Http.Models.Settings;

namespace NorneLin.Integrations.Framework.Http.Models.Settings
{
    public class ValidationResult
    {
        public enum ResultType
        {
            Success,
            Failure,
            /// <summary>
            /// With NotValidated at -1, Success is 0, the enum's default value, so the constructor
            /// sets NotValidated explicitly.
            /// </summary>
            NotValidated = -1,
        }

        /// <summary>
        /// Enum name as text, e.g. "Failure".
        /// </summary>
        public string ResultString { get { return Result.ToString(); } }
        public ResultType Result { get; set; }
        /// <summary>
        /// Setters are private: add to these lists rather than replace them.
        /// </summary>
        public List<ValidationError> Errors { get; private set; }
        public List<ValidationDictionaryError> DictionaryErrors { get; private set; }

        public ValidationResult()
        {
            Result = ResultType.NotValidated;
            Errors = new List<ValidationError>();
            DictionaryErrors = new List<ValidationDictionaryError>();
        }
    }
}
