/*
 * Models a hierarchy of entity types, each with an optional parent, and builds form bodies from
 * its settable values. The full VariableString starts from the base class's output, always adds
 * the escaped name, and adds the flag, image references by Id, telemetry ranges and attributes
 * only when present. The field-list overload writes just the named values. LoadAllRoots fetches
 * the top of the hierarchy as a list. The parent, children and hierarchy values are read from
 * responses, but neither VariableString writes them.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using NorneLin.Integrations.Framework.API.Serializers;

using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("entity-type")]
    public class EntityType : ReferenceResource, ICustomAttributes, IActivatable
    {
        /// <summary>
        /// Lists start empty, so the Count check and attribute output never meet null.
        /// </summary>
        public EntityType()
        {
            Attributes = new BribeVexList<ResourceAttribute>();
            TelemetryRanges = new BribeVexList<TelemetryRange>();
            Children = new BribeVexList<EntityType>();
            ParentHierarchy = new BribeVexList<EntityType>();
        }

        /// <summary>
        /// Protected, so only subclasses set name and parent together; it chains to the
        /// parameterless constructor so the lists exist first.
        /// </summary>
        protected EntityType(string name, EntityType parentType) : this()
        {
            Name = name;
            ParentType = parentType;
        }

        [FieldName("attributes")]
        public BribeVexList<ResourceAttribute> Attributes { get; set; }

        [FieldName("assigned-photo")]
        public BinaryData AssignedPhoto { get; set; }

        /// <summary>
        /// The protected setter keeps callers from replacing the list; children arrive from
        /// responses and are not sent.
        /// </summary>
        [FieldName("children")]
        public BribeVexList<EntityType> Children { get; protected set; }

        [RequiredField]
        [FieldName("name")]
        public string Name { get; set; }

        [FieldName("parent-type")]
        public EntityType ParentType { get; set; }

        [FieldName("icon")]
        public BinaryData Icon { get; set; }

        /// <summary>
        /// Protected setters: these flags describe the hierarchy as received and are never sent
        /// back.
        /// </summary>
        [FieldName("has-children")]
        public bool? HasChildren { get; protected set; }

        [FieldName("has-parent")]
        public bool? HasParent { get; protected set; }

        [FieldName("hide-by-default")]
        public bool? HideByDefault { get; set; }

        [FieldName("telemetry-ranges")]
        public BribeVexList<TelemetryRange> TelemetryRanges { get; set; }

        [FieldName("parent-hierarchy")]
        public BribeVexList<EntityType> ParentHierarchy { get; protected set; }

        [FieldName("photo")]
        public BinaryData Photo { get; set; }

        /// <summary>
        /// Name is required and escaped. HideByDefault false is still sent, because only a missing
        /// value is skipped. Photo, AssignedPhoto and Icon each go out as their Id alone, and each
        /// is skipped when the object or its Id is null or empty. Attributes get the builder last,
        /// after the telemetry ranges.
        /// </summary>
        internal override string VariableString()
        {
            var sb = new StringBuilder(base.VariableString());

            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));

            if (HideByDefault.HasValue)
            {
                sb.AppendFormat("&hide-by-default={0}", HideByDefault.Value.ToString());
            }

            if (Photo != null && !string.IsNullOrEmpty(Photo.Id))
            {
                sb.AppendFormat("&photo={0}", Photo.Id);
            }

            if (AssignedPhoto != null && !string.IsNullOrEmpty(AssignedPhoto.Id))
            {
                sb.AppendFormat("&assigned-photo={0}", AssignedPhoto.Id);
            }

            if (Icon != null && !string.IsNullOrEmpty(Icon.Id))
            {
                sb.AppendFormat("&icon={0}", Icon.Id);
            }

            if (TelemetryRanges.Count > 0)
            {
                sb.Append(TelemetryRanges.ToApiAddString("telemetry-ranges"));
            }

            ResourceAttribute.ApplyAttributesToVariableString(sb, Attributes);

            return sb.ToString();
        }

        /// <summary>
        /// Base output for the named fields comes first, and the else-if chain gives each name one
        /// branch. The full overload's null guards do not apply: a named image must be non-null and
        /// a named HideByDefault must have a value, or access throws.
        /// </summary>
        internal override string VariableString(params string[] fields)
        {
            var sb = new StringBuilder(base.VariableString(fields));

            foreach (var field in fields)
            {
                if (field == nameof(Name))
                {
                    sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
                else if (field == nameof(HideByDefault))
                {
                    sb.AppendFormat("&hide-by-default={0}", HideByDefault.Value.ToString());
                }
                else if (field == nameof(Photo))
                {
                    sb.AppendFormat("&photo={0}", Photo.Id);
                }
                else if (field == nameof(AssignedPhoto))
                {
                    sb.AppendFormat("&assigned-photo={0}", AssignedPhoto.Id);
                }
                else if (field == nameof(Icon))
                {
                    sb.AppendFormat("&icon={0}", Icon.Id);
                }
                else if (field == nameof(TelemetryRanges))
                {
                    sb.Append(TelemetryRanges.ToApiAddString("telemetry-ranges"));
                }
                else if (field == nameof(Attributes))
                {
                    ResourceAttribute.ApplyAttributesToVariableString(sb, Attributes);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Collection path segment for entity types.
        /// </summary>
        internal static string Path { get { return "entity-types"; } }

        /// <summary>
        /// Will load the root entity types
        /// </summary>
        [ApiMethod("/api/2.0/rest/entity-types/roots", ApiRequestType.Get)]
        public static Task<BribeVexDataListResponse<EntityType>> LoadAllRoots(IApiConnection connection, ApiCollectionConvention<EntityType> convention = null)
        {
            // Passing "roots" as the id yields the by-id URL ending in "/roots" plus the
            // serializer's extension, for example ".../roots.json" when the extension is json. A
            // null convention is passed through unchanged.
            return connection.GetResourceList<EntityType>(string.Format("{0}.{1}", connection.CreateByIdUrl<EntityType>("roots"), connection.Serializer.Extension), convention);
        }

        /// <summary>
        /// Returns Name, which is null on a type whose name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
