/*
 * Builds filter expressions for collection queries. ApiFilter renders one comparison as "<field
 * key> <operator> '<value>'", resolving the field through ApiCollectionConvention.GetFieldName
 * against whatever type the caller passes. ApiCollectionFilter wraps such a comparison so that it
 * is applied to the items of a collection property. ApiSort pairs a field with a direction, and
 * ApiCollectionConvention renders it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using NorneLin.Integrations.Framework.API.Resources;

namespace NorneLin.Integrations.Framework.API
{
    public class ApiFilter
    {
        protected string field;
        protected ApiFilterComparisonOperators comparison;
        protected string fieldValue;

        public ApiFilter(string field, ApiFilterComparisonOperators comparisonOperator, string fieldValue)
        {
            this.field = field;
            comparison = comparisonOperator;
            this.fieldValue = fieldValue;
        }

        internal virtual string GetFilterString(Type resourceType)
        {
            StringBuilder filterString = new StringBuilder();

            // The generic argument has no effect here: GetFieldName is static and resolves the
            // field against resourceType.
            filterString.AppendFormat("{0}", ApiCollectionConvention<Resource>.GetFieldName(field, resourceType));

            if (comparison == ApiFilterComparisonOperators.Equals)
            {
                filterString.Append(" eq ");
            }
            else if (comparison == ApiFilterComparisonOperators.Greater_Than)
            {
                filterString.Append(" gt ");
            }
            else if (comparison == ApiFilterComparisonOperators.Less_Than)
            {
                filterString.Append(" lt ");
            }
            else if (comparison == ApiFilterComparisonOperators.Less_Than_Or_Equals)
            {
                filterString.Append(" le ");
            }
            else if (comparison == ApiFilterComparisonOperators.Greater_Than_Or_Equals)
            {
                filterString.Append(" ge ");
            }
            else if (comparison == ApiFilterComparisonOperators.In)
            {
                filterString.Append(" in ");
            }
            else if (comparison == ApiFilterComparisonOperators.Contains)
            {
                filterString.Append(" contains ");
            }
            else if (comparison == ApiFilterComparisonOperators.Matches)
            {
                filterString.Append(" matches ");
            }
            else
            {
                // Any operator not matched by the branches above is rendered as ne.
                filterString.Append(" ne ");
            }

            //fiterValue should only ever be a string (with '' around its value) or null
            if (fieldValue != null)
            {
                // The value is placed inside single quotes, and a ' within it is doubled.
                filterString.AppendFormat("'{0}'", fieldValue.Replace("'", "''"));
            }
            else
            {
                // A null value becomes the unquoted literal null, giving for example "key eq
                // null".
                filterString.Append("null");
            }

            return filterString.ToString();
        }
    }

    public class ApiCollectionFilter : ApiFilter
    {
        protected string collectionProperty;

        /// <summary>
        /// collectionItemField is resolved against the collection's item type, not against the
        /// outer resource.
        /// </summary>
        public ApiCollectionFilter(string collectionProperty, string collectionItemField, ApiFilterComparisonOperators comparisonOperator, string fieldValue) :
            base(collectionItemField, comparisonOperator, fieldValue)
        {
            this.collectionProperty = collectionProperty;
        }

        /// <summary>
        /// Example: collection property "Items", item field "Code", Equals, value "x" gives
        /// "&lt;Items key&gt;.filter(&lt;Code key&gt; eq 'x').total-count gt '0'". A resource
        /// therefore matches when at least one item passes the inner filter.
        /// </summary>
        internal override string GetFilterString(Type resourceType)
        {
            //get inner resource type           
            string innerFilter = base.GetFilterString(GetInnerType(this.collectionProperty, resourceType));
            StringBuilder filterString = new StringBuilder();

            filterString.Append(ApiCollectionConvention<Resource>.GetFieldName(collectionProperty, resourceType));
            filterString.AppendFormat(".filter({0}).total-count gt '0'", innerFilter);            

            return filterString.ToString();
        }

        /// <summary>
        /// Finds the type against which the inner filter's field name is resolved.
        /// </summary>
        private Type GetInnerType(string fieldName, Type outerType)
        {
            var resourceProperties = ResourceFactory.Instance.GetFieldProperties(outerType);

            if (resourceProperties == null)
            {
                throw new InvalidOperationException(string.Format("Resource type {0} does not exist.", outerType.Name));
            }

            // Unlike GetFieldName, this matches only the CLR property name, not the field key, and
            // does not accept a dotted path.
            var fieldPropery = resourceProperties.FirstOrDefault(x => x.Value.Name == fieldName).Value;

            if (fieldPropery == null)
            {
                throw new InvalidOperationException(string.Format("{0} is not a field on type {1}", fieldName, outerType.Name));
            }

            if (fieldPropery.PropertyType == typeof(Dictionary<string, string>))
            {
                // A string-to-string dictionary property is treated as a collection of
                // ExternalReference resources.
                return typeof(ExternalReference);
            }

            // Only List<> and BribeVexList<> are unwrapped to their item type. Other generic and
            // array types are returned as they are.
            if (fieldPropery.PropertyType.GetTypeInfo().IsGenericType &&
                ((fieldPropery.PropertyType.GetGenericTypeDefinition() == typeof(List<>)) ||
                (fieldPropery.PropertyType.GetGenericTypeDefinition() == typeof(BribeVexList<>))))
            {
                return fieldPropery.PropertyType.GetTypeInfo().GenericTypeArguments[0];
            }
            else
            {
                return fieldPropery.PropertyType;
            }
        }
    }

    public class ApiSort
    {
        public ApiSortDirections Direction { get; set; }
        public string Field { get; set; }

        public ApiSort(ApiSortDirections direction, string field)
        {
            Direction = direction;
            Field = field;
        }

        /// <summary>
        /// Its empty field makes ApplySort skip it, so it adds no sort parameter. A new instance is
        /// built on each get.
        /// </summary>
        public static ApiSort None
        {
            get
            {
                return new ApiSort(ApiSortDirections.Ascending, string.Empty);
            }
        }
    }
}
