/*
 * Collects paging, sorting, filtering, field selection and encoding options for a query over
 * resource type T and turns them into a GET query string. Field paths given by callers are
 * resolved against the resource's field properties by GetFieldName, which ApiFilter also calls, so
 * filters, sorts, select and expand lists all carry API field keys rather than property names.
 * Filters, select and expand are resolved as soon as they are set and are stored as strings. Sorts
 * are kept as ApiSort objects and resolved only when the query string is built. GetApiString emits
 * the full list query, and GetApiStringSingle emits only the options that apply to a
 * single-resource request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace NorneLin.Integrations.Framework.API
{
    public class ApiCollectionConvention<T> where T : ResourceBasic
    {
        /// <summary>
        /// Kept in insertion order. ApplySort emits one sort parameter per entry in that order, so
        /// the first sort added is the primary one.
        /// </summary>
        private readonly List<ApiSort> sorts;
        /// <summary>
        /// Captured once from T; it is the starting type for every field path this instance
        /// resolves.
        /// </summary>
        private readonly Type resourceType;

        /// <summary>
        /// -1 means no limit was chosen, and ResponseLimit then falls back to PageSize.
        /// </summary>
        public int Limit { get; set; }
        /// <summary>
        /// Sent as first-result only when non-empty, so an empty string drops the parameter.
        /// </summary>
        public string FirstResult { get; set; }
        public bool ExcelEncoding { get; set; }
        public string FilterString { get; set; }
        public string SelectString { get; set; }
        public string ExpandString { get; set; }
        /// <summary>
        /// Active adds no parameter; Inactive and Deleted each add a resource-state filter.
        /// </summary>
        public Resources.ResourceState State { get; set; }

        public string SearchText { get; set; }

        public int PageSize { get; set; }
        public bool UseEncodedIds { get; set; }

        public WordSeparator WordSeparator { get; set; }

        /// <summary>
        /// Appended verbatim after the generated parameters, so it needs its own leading '&amp;' to
        /// stay separate from the word-separator value that precedes it.
        /// </summary>
        internal string AdditionalParameters { get; set; }

        /// <summary>
        /// Gets the limit to be sent in the request based on the limit and page size set.
        /// </summary>
        internal int ResponseLimit
        {
            get
            {
                // Caps each request at PageSize. With PageSize 1000: Limit -1 gives 1000, Limit
                // 5000 gives 1000, and Limit 50 gives 50. With Limit -1 and PageSize 0 the result
                // stays -1.
                if ((this.Limit == -1 && this.PageSize > 0) || (this.Limit > -1 && this.Limit > this.PageSize))
                {
                    return this.PageSize;
                }
                else
                {
                    return this.Limit;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the parameters to create list view filter history.
        /// </summary>
        private string ListViewFilterHistoryParameters { get; set; }

        /// <summary>
        /// Starts at the first result, "0".
        /// </summary>
        public ApiCollectionConvention(ApiSort sort, int limit)
            : this(sort, limit, "0")
        {
        }

        public ApiCollectionConvention(ApiSort sort, int limit, string firstResult)
        {
            // The list starts with the given sort even when its field is empty, as with
            // ApiSort.None; ApplySort skips such entries.
            this.sorts = new List<ApiSort> { sort };
            this.Limit = limit;
            this.FirstResult = firstResult;
            this.FilterString = string.Empty;
            this.State = Resources.ResourceState.Active;
            this.SelectString = string.Empty;
            this.ExpandString = string.Empty;
            this.ExcelEncoding = false;
            this.SearchText = string.Empty;
            this.AdditionalParameters = string.Empty;
            this.resourceType = typeof(T);
            // Defaults are 1000 results per page, encoded ids, a hyphen word separator and active
            // resources only.
            this.PageSize = 1000;
            this.UseEncodedIds = true;
            this.WordSeparator = WordSeparator.Hyphen;
        }

        /// <summary>
        /// Built anew on each get, so changes to one returned instance never reach the next. It
        /// sorts ascending on Id with no limit, starting at result "0".
        /// </summary>
        public static ApiCollectionConvention<T> Default
        {
            get
            {
                return new ApiCollectionConvention<T>(new ApiSort(ApiSortDirections.Ascending, "Id"), -1, "0");
            }
        }

        public ApiSort[] Sorts
        {
            get
            {
                // Returns a copy, so callers cannot change the stored list; use AddSort or
                // ClearSorts instead.
                return sorts.ToArray();
            }
        }

        public void AddSort(ApiSort sort)
        {
            sorts.Add(sort);
        }

        public void ClearSorts()
        {
            sorts.Clear();
        }

        public void AddFilter(ApiFilter filter)
        {
            // Replaces any filter already set instead of combining with it.
            FilterString = filter.GetFilterString(resourceType);
        }

        public void AddFilter(ApiFilter filter, ApiFilterLogicalOperators logicalOperator)
        {
            // The operator is ignored for the first filter. Later terms are joined flat, without
            // parentheses, so A and B or C is sent exactly as written.
            if (FilterString.Length == 0)
            {
                FilterString = filter.GetFilterString(resourceType);
            }
            else if (logicalOperator == ApiFilterLogicalOperators.And)
            {
                FilterString += " and " + filter.GetFilterString(resourceType);
            }
            else
            {
                FilterString += " or " + filter.GetFilterString(resourceType);
            }
        }

        public void ClearFilters()
        {
            FilterString = string.Empty;
        }

        /// <summary>
        /// Add the parameters to create list view filter history.
        /// </summary>
        /// <param name="filterLocationId">The id of filter location</param>
        /// <param name="filterTypeId">The id of filter type</param>
        /// <param name="filterStatusName">The filter status</param>
        /// <param name="filterText">The filter text</param>
        public void AddListViewFilterHistory(long? filterLocationId = null, long? filterTypeId = null, string filterStatusName = null, string filterText = null)
        {
            // Calling this again replaces the earlier parameters. The status name and text are
            // URL-escaped.
            ListViewFilterHistoryParameters = "create-list-view-filter-history=true";
            if (filterLocationId != null)
            {
                ListViewFilterHistoryParameters += string.Format("&filter-location={0}", filterLocationId);
            }

            if (filterTypeId != null)
            {
                ListViewFilterHistoryParameters += string.Format("&filter-type={0}", filterTypeId);
            }

            if (filterStatusName != null)
            {
                ListViewFilterHistoryParameters += "&filter-status=" + System.Uri.EscapeDataString(filterStatusName);
            }

            if (filterText != null)
            {
                ListViewFilterHistoryParameters += "&filter-text=" + System.Uri.EscapeDataString(filterText);
            }
        }

        /// <summary>
        /// Resolves each entry through GetFieldName and joins the keys with commas. An unknown
        /// field throws before the select or expand string is changed.
        /// </summary>
        private string CreateFieldListString(params string[] fields)
        {
            List<string> apiFields = new List<string>();
            foreach (string field in fields)
            {
                apiFields.Add(GetFieldName(field, resourceType));
            }

            return string.Join(",", apiFields);
        }

        /// <summary>
        /// Walks a dotted path one segment at a time. Each segment is matched against the current
        /// type's field properties, by CLR property name or by field key, and the key is appended.
        /// The next segment is looked up on the first generic argument for generic types, on the
        /// element type for arrays, and otherwise on the property type itself. Example: "A.B"
        /// resolves A on the starting type and B on A's type, giving "keyA.keyB" once the trailing
        /// dot is trimmed.
        /// </summary>
        internal static string GetFieldName(string enteredField, Type resource)
        {
            string[] fieldParts = enteredField.Split('.');
            StringBuilder apiField = new StringBuilder();

            for (int i = 0; i < fieldParts.Length; i++)
            {
                //find the property that the user is trying to use	
                var resourceProperties = ResourceFactory.Instance.GetFieldProperties(resource);

                // Thrown when the factory has no field map for the current type, including a type
                // reached partway along a path.
                if (resourceProperties == null)
                {
                    throw new InvalidOperationException(string.Format("Resource type {0} does not exist.", resource.Name));
                }

                // The first matching entry wins. If one property's name equals another property's
                // key, the result is whichever entry is enumerated first.
                var fieldNameKey = resourceProperties.FirstOrDefault(x => x.Value.Name == fieldParts[i] || x.Key == fieldParts[i]).Key;

                if (fieldNameKey == null)
                {
                    throw new InvalidOperationException(string.Format("{0} is not a field on type {1}", fieldParts[i], resource.Name));
                }

                //build up the api field name
                apiField.AppendFormat("{0}.", fieldNameKey);

                //determine the new type
                var property = resourceProperties[fieldNameKey];

                var typeInfo = property.PropertyType.GetTypeInfo();
                if (typeInfo.IsGenericType)
                {
                    resource = typeInfo.GenericTypeArguments[0];
                }
                else if (property.PropertyType.IsArray)
                {
                    resource = property.PropertyType.GetElementType();
                }
                else
                {
                    resource = property.PropertyType;
                }
            }

            return apiField.ToString().TrimEnd('.');
        }

        public void SetSelectFields(params string[] selectFields)
        {
            SelectString = CreateFieldListString(selectFields);
        }

        public void ClearSelectFields()
        {
            SelectString = string.Empty;
        }

        public void SetExpandFields(params string[] expandFields)
        {
            ExpandString = CreateFieldListString(expandFields);
        }

        public void ClearExpandFields()
        {
            ExpandString = string.Empty;
        }

        /// <summary>
        /// Add the compiled list of filters and sorts to the additional parameters
        /// </summary>
        /// <returns>The GET request parameters for the API</returns>
        internal string GetApiString()
        {
            // The order of these calls fixes the order of parameters in the query string.
            StringBuilder apiParams = new StringBuilder();

            ApplySort(apiParams);
            ApplyFirstResult(apiParams);
            ApplyLimit(apiParams);
            ApplyFilter(apiParams);
            ApplyExcelEncoding(apiParams);
            ApplyResourceState(apiParams);
            ApplySelect(apiParams);
            ApplyExpand(apiParams);
            ApplyIdEncoding(apiParams);
            ApplyWordSeparator(apiParams);
            ApplyAdditionalParameters(apiParams);
            ApplyListViewFilterHistory(apiParams);

            // Each Apply step prefixes its parameter with '&', so only the leading '&' of the
            // first one is removed.
            return apiParams.ToString().TrimStart('&');
        }

        /// <summary>
        /// Leaves out sort, first result, limit, filter, resource state and filter history, which
        /// only apply to list requests.
        /// </summary>
        internal string GetApiStringSingle()
        {
            StringBuilder apiParams = new StringBuilder();

            ApplyExcelEncoding(apiParams);
            ApplyIdEncoding(apiParams);
            ApplySelect(apiParams);
            ApplyExpand(apiParams);
            ApplyWordSeparator(apiParams);
            ApplyAdditionalParameters(apiParams);

            return apiParams.ToString().TrimStart('&');
        }

        #region utility functions

        private void ApplyAdditionalParameters(StringBuilder apiParams)
        {
            if (!string.IsNullOrEmpty(AdditionalParameters))
            {
                apiParams.Append(AdditionalParameters);
            }
        }

        private void ApplyExcelEncoding(StringBuilder apiParams)
        {
            if (ExcelEncoding)
            {
                apiParams.Append("&excel-encoding=true");
            }
        }

        private void ApplyExpand(StringBuilder apiParams)
        {
            if (ExpandString.Length > 0)
            {
                apiParams.AppendFormat("&expand={0}", ExpandString);
            }
        }

        private void ApplyFilter(StringBuilder apiParams)
        {
            // FilterString was already built by AddFilter, and its text is not URL-escaped here.
            if (FilterString.Length > 0)
            {
                apiParams.AppendFormat("&filter={0}", FilterString);
            }
        }

        private void ApplyFirstResult(StringBuilder apiParams)
        {
            if (FirstResult.Length > 0)
            {
                apiParams.AppendFormat("&first-result={0}", FirstResult);
            }
        }

        private void ApplyIdEncoding(StringBuilder apiParams)
        {
            if (!UseEncodedIds)
            {
                apiParams.Append("&id-encoding=long");
            }
        }

        private void ApplyLimit(StringBuilder apiParams)
        {
            // Always emitted, even when ResponseLimit is -1.
            apiParams.AppendFormat("&limit={0}", this.ResponseLimit);
        }

        private void ApplyListViewFilterHistory(StringBuilder apiParams)
        {
            if (!string.IsNullOrEmpty(this.ListViewFilterHistoryParameters))
            {
                // Present only after AddListViewFilterHistory has been called.
                apiParams.AppendFormat("&{0}", this.ListViewFilterHistoryParameters);
            }
        }

        private void ApplyResourceState(StringBuilder apiParams)
        {
            if (State == Resources.ResourceState.Inactive)
            {
                // Adds a second filter parameter next to any FilterString filter instead of
                // joining the two.
                apiParams.Append("&filter=resource-state eq 'inactive'");
            }
            else if (State == Resources.ResourceState.Deleted)
            {
                apiParams.Append("&filter=resource-state eq 'deleted'");
            }
        }

        private void ApplySelect(StringBuilder apiParams)
        {
            if (SelectString.Length > 0)
            {
                apiParams.AppendFormat("&select={0}", SelectString);
            }
        }

        private void ApplySort(StringBuilder apiParams)
        {
            if (sorts.Count > 0)
            {
                foreach (ApiSort sort in sorts)
                {
                    // Entries with an empty field are skipped. Sort fields are resolved to API
                    // keys only here, so an invalid sort field throws from GetApiString and not
                    // from AddSort.
                    if (!string.IsNullOrEmpty(sort.Field))
                    {
                        if (sort.Direction == ApiSortDirections.Descending)
                        {
                            apiParams.AppendFormat("&sort={0} desc", GetFieldName(sort.Field, resourceType));
                        }
                        else
                        {
                            apiParams.AppendFormat("&sort={0} asc", GetFieldName(sort.Field, resourceType));
                        }
                    }
                }
            }
        }

        private void ApplyWordSeparator(StringBuilder apiParams)
        {
            // Always emitted, as the WordSeparator value's string form.
            apiParams.AppendFormat("&word-separator={0}", WordSeparator);
        }

        #endregion
    }
}
