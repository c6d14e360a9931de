using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// The list view filter resource.
    /// </summary>
    [Serializable]
    [ElementType("list-view-filter-history")]
    public class ListViewFilterHistory : Resource
    {
        #region Properties

        /// <summary>
        /// The actual name of the staff, if a staff search was executed. 'Me' when a staff member search was
        /// executed.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("staff-name")]
        public string StaffName { get; protected set; }

        /// <summary>
        /// A comma-delimited list of all the functional-roles in the filter.
        /// </summary>
        [FieldName("functional-role-names")]
        public string FunctionalRoleNames { get; protected set; }

        /// <summary>
        /// The actual string that was keyword-filtered.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("keyword-filtered")]
        public string KeywordFiltered { get; protected set; }

        /// <summary>
        /// A comma-delimited list of all locations names that.
        /// </summary>
        [FieldName("location-filtered-names")]
        public string LocationFilteredNames { get; protected set; }

        /// <summary>
        /// The number of rows returned by the search. Useful for smart assignments and Live-Time Query
        /// UI.
        /// </summary>
        [FieldName("result-count")]
        public long? ResultCount { get; protected set; }

        /// <summary>
        /// The timestamp of the search.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("search-date")]
        public ApiDateTime SearchDate { get; protected set; }

        /// <summary>
        /// A comma-delimited list of all the security-roles in the filter.
        /// </summary>
        [FieldName("security-role-names")]
        public string SecurityRoleNames { get; protected set; }

        /// <summary>
        /// The staff person that did the search, or 'me' if it was a smart assignment.
        ///
        /// Get-only Property!
        /// </summary>
        [FieldName("staff")]
        public Staff Staff { get; protected set; }

        /// <summary>
        /// A comma-delimited list of all message-status objects (names) in the filter.
        /// </summary>
        [FieldName("status-filtered-names")]
        public string StatusFilteredNames { get; protected set; }

        /// <summary>
        /// A comma-delimited list of all the message-type objects (names) in the filter.
        /// </summary>
        [FieldName("type-filtered-names")]
        public string TypeFilteredNames { get; protected set; }

        #endregion

        #region Protected Constructor(s)

        /// <summary>
        /// Protected, because filter history is read-only and comes only from server responses; it
        /// is never built or sent by the client.
        /// </summary>
        protected ListViewFilterHistory()
        {
        }

        #endregion
    }
}
