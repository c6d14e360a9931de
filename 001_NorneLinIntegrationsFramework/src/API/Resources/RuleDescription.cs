/*
 * Builds the form-encoded update payload for a serializable rule-description resource whose
 * properties are mapped to API field names by attributes. The parameterless form writes every
 * required field, and writes optional fields only when they are set. The field-list form writes
 * only the fields the caller names, in the caller's order. Both collection properties are created
 * by Init before anything else runs, so serialization can read them without null checks.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents rule-description object
    /// </summary>
    [Serializable, ElementType("rule-description")]
    public class RuleDescription : Resource, IActivatable, IUpdatable
    {
        #region Public Properties

        /// <summary>
        /// location
        /// </summary>
        [FieldName("location")]
        [RequiredField]
        public Location Location { get; set; }

        /// <summary>
        /// name
        /// </summary>
        [FieldName("name")]
        [RequiredField]
        public string Name { get; set; }

        /// <summary>
        /// rule-definition
        /// </summary>
        [FieldName("rule-definition")]
        [RequiredField]
        public RuleDefinition RuleDefinition { get; set; }

        /// <summary>
        /// rule-description-attributes
        /// </summary>
        [FieldName("rule-description-attributes")]
        [RequiredField]
        public BribeVexList<RuleDescriptionAttribute> RuleDescriptionAttributes { get; private set; }

        /// <summary>
        /// rule-type
        /// </summary>
        [FieldName("rule-type")]
        [RequiredField]
        public RuleType RuleType { get; set; }

        /// <summary>
        /// The end day and time of the schedule.
        /// </summary>
        [FieldName("end-time")]
        public string EndTime { get; set; }

        /// <summary>
        /// The start day and time of the schedule.
        /// </summary>
        [FieldName("start-time")]
        public string StartTime { get; set; }

        /// <summary>
        /// is-system-managed
        /// </summary>
        [FieldName("is-system-managed")]
        public bool? IsSystemManaged { get; set; }
        /// <summary>
        /// locked
        /// </summary>
        [FieldName("locked")]
        public bool? Locked { get; set; }

        /// <summary>
        /// resulting-action-descriptions
        /// </summary>
        [FieldName("resulting-action-descriptions")]
        public BribeVexList<ResultingActionDescription> ResultingActionDescriptions { get; private set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Init gives both lists an empty instance, because their setters are private and
        /// VariableString reads ResultingActionDescriptions.Count.
        /// </summary>
        public RuleDescription()
        {
            Init();
        }

        /// <summary>
        /// Constructs a new RuleDescription object
        /// </summary>
        public RuleDescription(Location location, string name, RuleDefinition definition, BribeVexList<RuleDescriptionAttribute> attributes, RuleType ruleType)
        {
            Init();
            Location = location;
            Name = name;
            RuleDefinition = definition;
            // This replaces the empty list created by Init, so the caller's own list instance is
            // the one that gets serialized.
            RuleDescriptionAttributes = attributes;
            RuleType = ruleType;
        }


        private void Init()
        {
            ResultingActionDescriptions = new BribeVexList<ResultingActionDescription>();
            RuleDescriptionAttributes = new BribeVexList<RuleDescriptionAttribute>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Collection path segment for this resource type; being internal, it is read only within
        /// this assembly.
        /// </summary>
        internal static string Path
        {
            get
            {
                return "rule-descriptions";
            }
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// These explicit interface members forward to the internal overloads, so code outside the
        /// assembly reaches them only through IUpdatable.
        /// </summary>
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// With Location.Id 5, Name "A B", RuleDefinition.Id 7, one attribute with key "k" and a
        /// null value, and RuleType.Id 2, the result is
        /// "location=5&amp;name=A%20B&amp;rule-definition=7&amp;rule-description-attributes.k=&amp;rule-type=2".
        /// </summary>
        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();
            // Only this first pair lacks a leading '&', so this overload's result can stand on its
            // own as a query string.
            sb.AppendFormat("location={0}", Location.Id);
            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            sb.AppendFormat("&rule-definition={0}", RuleDefinition.Id);
            foreach (RuleDescriptionAttribute rda in RuleDescriptionAttributes)
            {
                // Each attribute becomes its own dotted key; a null value is sent as an empty
                // string, and both key and value are percent-escaped.
                sb.AppendFormat("&rule-description-attributes.{0}={1}", System.Uri.EscapeDataString(rda.LogicalKey), System.Uri.EscapeDataString(rda.Value ?? string.Empty));
            }
            sb.AppendFormat("&rule-type={0}", RuleType.Id);
            // Null or empty times are left out entirely rather than sent as empty values.
            if (!string.IsNullOrEmpty(EndTime))
            {
                sb.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(EndTime));
            }
            if (!string.IsNullOrEmpty(StartTime))
            {
                sb.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(StartTime));
            }
            if (IsSystemManaged != null)
            {
                // bool.ToString yields "True" or "False", capitalized.
                sb.AppendFormat("&is-system-managed={0}", IsSystemManaged.Value.ToString());
            }
            if (Locked != null)
            {
                sb.AppendFormat("&locked={0}", Locked.Value.ToString());
            }
            // The list is written only when non-empty, and its formatting is left to
            // ToApiAddString under the given field name.
            if (ResultingActionDescriptions.Count > 0)
            {
                sb.Append(ResultingActionDescriptions.ToApiAddString("resulting-action-descriptions"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every pair here starts with '&amp;', so a non-empty result begins with '&amp;'. Names
        /// are compared exactly and case-sensitively: "Location" and "Name" are capitalized, while
        /// the rest use hyphenated lowercase. An unrecognized name adds nothing, and a repeated
        /// name is written again.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string field in fields)
            {
                if (field == "Location")
                {
                    sb.AppendFormat("&location={0}", Location.Id);
                }
                else if (field == "Name")
                {
                    sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
                else if (field == "rule-definition")
                {
                    sb.AppendFormat("&rule-definition={0}", RuleDefinition.Id);
                }
                else if (field == "rule-description-attributes")
                {
                    foreach (RuleDescriptionAttribute rda in RuleDescriptionAttributes)
                    {
                        sb.AppendFormat("&rule-description-attributes.{0}={1}", System.Uri.EscapeDataString(rda.LogicalKey), System.Uri.EscapeDataString(rda.Value ?? string.Empty));
                    }
                }
                else if (field == "rule-type")
                {
                    sb.AppendFormat("&rule-type={0}", RuleType.Id);
                }
                else if(field == "end-time")
                {
                    // Unlike the full form, there is no emptiness check here, so EndTime must be
                    // non-null when "end-time" is requested, since Uri.EscapeDataString throws on
                    // null.
                    sb.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(EndTime));
                }
                else if (field == "start-time")
                {
                    // StartTime must likewise be non-null when "start-time" is requested.
                    sb.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(StartTime));
                }
                else if (field == "is-system-managed")
                {
                    // IsSystemManaged must have a value, because reading .Value on an empty
                    // nullable throws InvalidOperationException.
                    sb.AppendFormat("&is-system-managed={0}", IsSystemManaged.Value.ToString());
                }
                else if (field == "locked")
                {
                    // Locked must have a value when "locked" is requested, for the same reason.
                    sb.AppendFormat("&locked={0}", Locked.Value.ToString());
                }
                else if (field == "resulting-action-descriptions")
                {
                    // Here the list is appended even when it is empty, unlike in the full form.
                    sb.Append(ResultingActionDescriptions.ToApiAddString("resulting-action-descriptions"));
                }
            }
            return sb.ToString();
        }
        #endregion
    }
}
