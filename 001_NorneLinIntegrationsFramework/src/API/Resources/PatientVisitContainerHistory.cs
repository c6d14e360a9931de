using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an instance of patient visit container history.
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-container-history")]
    public class PatientVisitContainerHistory : ContainerHistory
    {
        #region Fields and Properties

        /// <summary>
        /// The patient visit object that this entry references.
        /// </summary>
        [FieldName("entity")]
        public PatientVisit Entity { get; protected set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Used only by serializer
        /// </summary>
        protected PatientVisitContainerHistory() { }

        #endregion

        #region Fields necessary for base functionality

        /// <summary>
        /// Relative REST path for this resource, read through reflection by the shared loading
        /// code.
        /// </summary>
        internal static string Path
        {
            get { return "history/containers/patient-visit"; }
        }

        #endregion

        #region Version Handlers

        /// <summary>
        /// Returns the preferred version to use for patient visit container history.
        /// </summary>
        /// <param name="bribeVexVersion">The BribeVex version app is talking to.</param>
        /// <returns>The API version to use for this resource type.</returns>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            // Currently use internal version of the API.
            return "internal";
        }

        #endregion

    }
}
