using System;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an instance of PatientVisitHistory
    /// </summary>
    [Serializable]
    [ElementType("patient-visit-history")]
    public class PatientVisitHistory : PatientVisit
    {
        #region Constructors

        /// <summary>
        /// Used only by serializer
        /// </summary>
        protected PatientVisitHistory() { }

        #endregion

        #region Fields necessary for base functionality

        internal static string Path
        {
            get { return "history/patient-visits"; }
        }

        #endregion

        #region Version Handlers

        /// <summary>
        /// Returns the preferred version to use for PatientVisitHistory.
        /// </summary>
        /// <param name="bribeVexVersion">The BribeVex version app is talking to.</param>
        /// <returns>The API version to use for this resource type.</returns>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            // Currently use internal version of the API.
            return "internal";
        }


        #endregion

        #region Implementation on the custom resource API

        /// <summary>
        /// Returns whether the patient visit history collection selected by the given convention contains any entries.
        /// </summary>
        /// <param name="connection">The API connection instance.</param>
        /// <param name="convention">The API collection convention for loading.  This contains instructions regarding paging, sorting, and filtering.</param>
        /// <returns>A task that returns a nullable boolean indicating whether or not the given collection contains at least one entry.</returns>
        public static Task<bool?> Exists(IApiConnection connection, ApiCollectionConvention<PatientVisitHistory> convention)
        {
            TaskCompletionSource<bool?> tcs = new TaskCompletionSource<bool?>();

            Type type = typeof(PatientVisitHistory);
            string path = ResourceFactory.Instance.GetStaticPropertyValue<string>(type, "Path");
            string url = connection.RestUrl(type) + path + "." + connection.Serializer.Extension + "?" + convention.GetApiString();

            // The continuation never faults the returned task. A failed request gives null, so
            // callers must tell null (unknown) apart from false (no entries).
            connection.HttpClient.Get(url).ContinueWith((t) =>
            {
                // The body is parsed as PatientVisit items, but only Success and TotalCount are
                // read.
                BribeVexDataListResponse<PatientVisit> response = new BribeVexDataListResponse<PatientVisit>(t, connection.Serializer);
                // With a convention that pages down to a single item, the answer still depends on
                // TotalCount and not on the page size.
                if (response.Success)
                    tcs.SetResult(response.TotalCount > 0);
                else
                    tcs.SetResult(null);
            });

            return tcs.Task;
        }

        #endregion
    }
}
