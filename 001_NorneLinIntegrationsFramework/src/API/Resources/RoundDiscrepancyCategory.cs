using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A round discrepancy category api resource.
    /// </summary>
    [Serializable]
    [ElementType("round-discrepancy-category")]
    [MinimumBribeVexVersion("5.3")]
    public class RoundDiscrepancyCategory : Resource
    {
        /// <summary>
        /// The name of the round discrepancy category.
        /// </summary>
        [FieldName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Logical key for this RoundDiscrepancyCategory.
        /// </summary>
        [FieldName("logical-key")]
        public string LogicalKey { get; set; }


        public RoundDiscrepancyCategory() { }

        /// <summary>
        /// Builds a category that is not saved, from its name and logical key.
        /// </summary>
        public RoundDiscrepancyCategory(string name, string logicalKey)
        {
            Name = name;
            LogicalKey = logicalKey;
        }

        /// <summary>
        /// Defined location category at the time the product was shipped.
        /// </summary>
        [StaticResource("Location")]
        public static RoundDiscrepancyCategory Location { get; internal set; }

        /// <summary>
        /// Defind time category at the time the product was shipped.
        /// </summary>
        [StaticResource("Time")]
        public static RoundDiscrepancyCategory Time { get; internal set; }

        /// <summary>
        /// Relative path segment for this resource type.
        /// </summary>
        internal static string Path { get { return "round-discrepancy-categories"; } }

        /// <summary>
        /// Always served by the internal API.
        /// </summary>
        public override string GetApiVersion(Version bribeVexVersion)
        {
            return "internal";
        }
    }
}
