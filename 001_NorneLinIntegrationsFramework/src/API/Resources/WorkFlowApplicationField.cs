using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A workflow application field.
    /// </summary>
    [ElementType("work-flow-application-field")]
    [System.Serializable]
    public class WorkFlowApplicationField : Resource, IUpdatable, IActivatable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkFlowApplicationField"/> class.
        /// </summary>
        public WorkFlowApplicationField() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkFlowApplicationField"/> class.
        /// </summary>
        /// <param name="columnPosition">The column position</param>
        /// <param name="selected">Determines if the field is to be displayed on the dashboard.</param>
        public WorkFlowApplicationField(int columnPosition, bool selected)
        {
            // This constructor sets both required fields, so VariableString writes real values
            // instead of empty ones.
            ColumnPosition = columnPosition;
            IsSelected = selected;
        }

        /// <summary>
        /// Gets or sets the <see cref="WorkFlowApplicationField"/> column position.
        /// </summary>
        /// <value>
        /// The column position.
        /// </value>
        [RequiredField]
        [FieldName("column-position")]
        public int? ColumnPosition { get; set; }

        /// <summary>
        /// Gets or sets the name of the associated <see cref="WorkFlowApplicationField"/>.
        /// </summary>
        [FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Determines whether this field is a visible column on the dashboard.
        /// </summary>
        /// <value>
        ///   <c>true</c> if it is selected; otherwise, <c>false</c>.
        /// </value>
        [RequiredField]
        [FieldName("selected")]
        public bool? IsSelected { get; set; }

        /// <summary>
        /// Gets the <see cref="WorkFlowApplication"/>.
        /// </summary>
        [FieldName("work-flow-application")]
        public WorkFlowApplication WorkFlowApplication { get; protected set; }

        /// <summary>
        /// Gets the <see cref="WorkFlowField"/>.
        /// </summary>        
        [FieldName("work-flow-field")]
        public WorkFlowField WorkFlowField { get; protected set; }

        #region IUpdatable Implementation

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Builds the full update body. column-position and selected are always written, and an
        /// unset value becomes an empty string. Name is added only when it is non-empty.
        /// </summary>
        internal string VariableString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("column-position={0}", ColumnPosition.ToString());
            sb.AppendFormat("&selected={0}", this.IsSelected.ToString());


            if (!string.IsNullOrEmpty(Name))
                sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));


            return sb.ToString();
        }

        /// <summary>
        /// Builds a partial update body. Each match begins with '&amp;'. The keys are the literal
        /// strings "ColumnPosition", "Selected" and "Name"; any other string is ignored.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string field in fields)
            {
                if (field == "ColumnPosition")
                {
                    sb.AppendFormat("&column-position={0}", ColumnPosition.ToString());
                }

                if (field == "Selected")
                {
                    sb.AppendFormat("&selected={0}", IsSelected.ToString());
                }

                if (field == "Name")
                {
                    // Name must not be null when requested, because Uri.EscapeDataString throws on
                    // null.
                    sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }
            }

            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Gets the URL path used for the API calls of interest.
        /// </summary>
        /// <value>The path.</value>
        internal static string Path
        {
            // Relative API path for workflow application fields.
            get
            {
                return "work-flow/application-fields";
            }
        }

        /// <summary>
        /// Always uses the "internal" API.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            // 5.0 API has bugs/incompleteness that need to be worked out
            return "internal";
        }
    }
}
