using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents a patient visit property
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-property")]
    public class PatientVisitProperty:Resource
    {
        /// <summary>
        /// The object this property is associated with.
        /// </summary>
        [FieldName("patient-visit")]
        public PatientVisit PatientVisit { get; set; }

        /// <summary>
        /// The name of this property.
        /// </summary>
        [FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// The value of this property.
        /// </summary>
        [FieldName("value")]
        public string Value { get; set; }

        /// <summary>
        /// Whether or not this property should be securely stored in BribeVex.
        /// </summary>
        [FieldName("is-secure")]
        public bool? IsSecure { get; set; }

        internal static string GenerateVariableString(string value, bool isSecure = false)
        {
            // The value is escaped but the secure flag is not. The flag is sent as "True" or
            // "False", for example "value=a%20b&secure=False". A null value throws
            // ArgumentNullException.
            return "value=" + System.Uri.EscapeDataString(value) + "&secure=" + isSecure.ToString();
        }

        /// <summary>
        /// Constructor for Deserializer
        /// </summary>
        public PatientVisitProperty()
        {
        }
    }
}
