/*
 * Read-only description of a milestone type within a work flow category, addressed at the
 * work-flow/milestone-types path; it reports its API version as "internal" whatever version is
 * passed.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("milestone-type")]
	[Serializable]
	public class WorkFlowMilestoneType : Resource
	{
		#region Properties
		[FieldName("logical-key")]
		public string LogicalKey { get; protected set; }

		[FieldName("name")]
		public string Name { get; protected set; }

		[FieldName("work-flow-category")]
		public WorkFlowCategory WorkFlowCategory { get; protected set; }
		#endregion

		internal static string Path
		{
			get { return "work-flow/milestone-types"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
