using System;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an instance of PatientVisitType. 
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-type")]
    public class PatientVisitType : EntityType, IUpdatable
    {
        #region Fields and Properties
        /// <summary>
        /// The parent type that this entry references.
        /// </summary>
        [RequiredField]
        [FieldName("parent-type")]
        public new PatientVisitType ParentType
        {
            // The cast throws if the base holds a parent that is not a PatientVisitType.
            get { return (PatientVisitType) base.ParentType; }
            set { base.ParentType = value; }
        }

        /// <summary>
        /// The amount of minutes required to localize to maintain complete coverage of the facility
        /// </summary>
        [FieldName("round-frequency-minutes")]
        [Obsolete("Removed in BribeVex version 5.4")]
        public int? Frequency { get; set; }

        #endregion

        /// <summary>
        /// Constructor for Deserializer
        /// </summary>
        public PatientVisitType()
        {
        }

        /// <summary>
        /// Creates a new instance 
        /// </summary>
        /// <param name="name">The assigned full name of the entity type.</param>
        /// <param name="parentType">The parent type that this entry references.</param>
        public PatientVisitType(string name, PatientVisitType parentType)
            : base(name, parentType)
        {
            // The base constructor already receives parentType. This assignment stores it again
            // through the typed setter.
            ParentType = parentType;
        }

        #region Implementation to support for resource update methods
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }
        #endregion


        /// <summary>
        /// A null ParentType throws here, even though a root type may have no parent.
        /// </summary>
        internal override string VariableString()
        {
            StringBuilder sb = new StringBuilder(base.VariableString());

            sb.AppendFormat("&parent-type={0}", ParentType.Id);
            // A null Frequency formats as an empty string, giving "&round-frequency-minutes=". The
            // obsolete field is always written on a full update.
            sb.AppendFormat("&round-frequency-minutes={0}", Frequency);

            return sb.ToString();
        }

        internal override string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder(base.VariableString(fields));

            foreach (string field in fields)
            {
                if (field == "ParentType")
                {
                    sb.AppendFormat("&parent-type={0}", ParentType.Id);
                }

                // This is a separate if rather than an else-if, but a single name can only match
                // one branch anyway.
                if (field == "Frequency")
                {
                    sb.AppendFormat("&round-frequency-minutes={0}", Frequency);
                }
            }

            return sb.ToString();
        }


        internal static string Path
        {
            get { return "patient-visit-types"; }
        }

        #region Implementation on the API
        
        /// <summary>
        /// Gets the patient visit root type (the overarching Patient)
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="convention">The API collection convention for loading.  This contains instructions regarding paging, sorting, and filtering.</param>
        /// <returns>A task that returns an instance of BribeVexDataResponse.</returns>
        [ApiMethod("/api/2.0/rest/patient-visit-types/root", ApiRequestType.Get)]
        public static Task<BribeVexDataResponse<PatientVisitType>> GetRootType(IApiConnection connection, ApiCollectionConvention<PatientVisitType> convention = null)
        {
            // "root" is appended as an id segment, giving the patient-visit-types/root endpoint.
            return ResourceBasic.Load<PatientVisitType>(connection, "root", convention);
        }

        #endregion

    }
}
