using NorneLin.Integrations.Framework.API.Serializers;
using NorneLin.Integrations.Framework.Http.Client;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Represents the most basic level of URI-based resource, with only the "uri" property.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(ResourceConverter))]
    [JsonObject]
    public abstract class ResourceBasic : BribeVexObject, IComparable
    {
        /// <summary>
        /// Gets or sets the unique ID of the resource.
        /// </summary>
        [FieldName("id"), DoNotSerialize]
        public string Id { get; set; }

        /// <summary>
        /// Gets the URI of the resource.
        /// </summary>
        [FieldName("uri"), AllowInvalidCharacters, DoNotSerialize]
        public string Uri { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ResourceBasic"/> is collapsed from its detailed form.
        /// </summary>
        [FieldName("collapsed"), DoNotSerialize]
        public bool IsCollapsed { get; protected set; }

        internal static string Path
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string GetApiVersion(Version bribeVexVersion)
        {
            return "2.0";
        }

        public static Task<BribeVexDataResponse<T>> Load<T>(IApiConnection connection, string id, ApiCollectionConvention<T> convention = null)
            where T : ResourceBasic
        {
            TaskCompletionSource<BribeVexDataResponse<T>> tcs = new TaskCompletionSource<BribeVexDataResponse<T>>();
            // The continuation runs however the request ends, so the response is always built from
            // t, whether it completed, faulted or was cancelled.
            connection.HttpClient.Get(connection.CreateByIdFullUrl<T>(id, convention)).ContinueWith(t => { tcs.SetResult(new BribeVexDataResponse<T>(t, connection.Serializer)); });

            return tcs.Task;
        }

        public override string ToString()
        {
            return Id;
        }

        public int CompareTo(object obj)
        {
            ResourceBasic objR = obj as ResourceBasic;

            // A null Id sorts first, and two null Ids compare as 0. A null or non-resource
            // argument sorts after a resource that has an Id.
            if (Id == null && objR?.Id == null)
                return 0;
            if (Id == null)
                return -1;
            if (objR == null)
                return 1;

            // Ordering looks at Id only, with culture-sensitive string comparison, so resources of
            // different types can compare as 0.
            return Id.CompareTo(objR.Id);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ResourceBasic))
                return false;

            // Equality also requires the same runtime type, so equal Ids of different resource
            // types are not equal.
            return CompareTo(obj) == 0 && this.GetType() == obj.GetType();
        }

        public static bool operator ==(ResourceBasic r1, ResourceBasic r2)
        {
            // The casts to object keep this operator from calling itself.
            if ((object)r1 == (object)r2)
                return true;
            if ((object)r1 == null || (object)r2 == null)
                return false;

            return r1.Id == r2.Id && r1.GetType() == r2.GetType();
        }

        public static bool operator !=(ResourceBasic r1, ResourceBasic r2)
        {
            return !(r1 == r2);
        }

        public static bool operator >(ResourceBasic r1, ResourceBasic r2)
        {
            // When r1 is null the lifted comparison yields false, so all four ordering operators
            // return false.
            return r1?.CompareTo(r2) > 0;
        }

        public static bool operator <(ResourceBasic r1, ResourceBasic r2)
        {
            return r1?.CompareTo(r2) < 0;
        }

        public static bool operator >=(ResourceBasic r1, ResourceBasic r2)
        {
            return r1?.CompareTo(r2) >= 0;
        }

        public static bool operator <=(ResourceBasic r1, ResourceBasic r2)
        {
            return r1?.CompareTo(r2) <= 0;
        }

        public override int GetHashCode()
        {
            // Hashes the same type and Id pair that equality checks.
            return (GetType(), Id).GetHashCode();
        }
    }
}
