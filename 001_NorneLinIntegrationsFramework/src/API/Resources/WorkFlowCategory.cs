using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A method of categorizing hospital resources.
    /// </summary>
    [ElementType("work-flow-category")]
    [System.Serializable]
    public class WorkFlowCategory : Resource
    {
        /// <summary>
        /// Gets the name of the <see cref="WorkFlowCategory"/>.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Created as empty in the constructor, so it is never null on a new instance.
        /// </summary>
        public BribeVexList<WorkFlowMilestoneType> WorkFlowMilestoneTypes { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkFlowCategory"/> class.
        /// </summary>
        public WorkFlowCategory()
        {
            WorkFlowMilestoneTypes = new BribeVexList<WorkFlowMilestoneType>();
        }

        /// <summary>
        /// Gets the URL path used for the API calls of interest.
        /// </summary>
        /// <value>The path.</value>
        internal static string Path
        {
            get
            {
                // Relative API path for workflow categories.
                return "work-flow/categories";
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
