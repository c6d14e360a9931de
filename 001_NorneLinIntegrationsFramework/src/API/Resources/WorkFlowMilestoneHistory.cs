/*
 * Holds one recorded stay of a work flow entity in a milestone, with entry and exit times,
 * location, expected duration and per-step history. Two static loaders fetch these records. Each
 * loader builds an address from the connection's base URL and serializer extension, passes it to
 * the connection's list getter or single-resource getter, and returns that pending task unchanged.
 */
using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-milestone-history")]
	[Serializable]
	public class WorkFlowMilestoneHistory : Resource
	{
		#region Properties
		[FieldName("canceled")]
		[RequiredField]
		public bool? Canceled { get; set; }
		
		[FieldName("expected-duration")]
		public WorkFlowExpectedDuration ExpectedDuration { get; set; }
		
		[FieldName("entered")]
		public ApiDateTime EnteredDateTime { get; protected set; }
		
		[FieldName("exited")]
		public ApiDateTime ExitedDateTime { get; protected set; }
		
		[FieldName("location")]
		public Location Location { get; set; }
		
		[FieldName("milestone")]
		public Milestone Milestone { get; protected set; }

		[FieldName("milestone-step-history")]
		public BribeVexList<MilestoneStepHistory> MilestoneStepHistory { get; protected set; }
		
		[FieldName("work-flow-entity")]
		public WorkFlowEntity WorkFlowEntity { get; protected set; }
		#endregion
		
		#region Constructors
		/// <summary>
		/// The step list is created here so that a newly built instance never exposes a null
		/// collection.
		/// </summary>
		public WorkFlowMilestoneHistory() 
		{
			MilestoneStepHistory = new BribeVexList<MilestoneStepHistory>();
		}
		#endregion

		#region API Methods
		[ApiMethod("/api/internal/rest/history/work-flow/milestone-history", ApiRequestType.Get)]
		public static Task<BribeVexDataListResponse<WorkFlowMilestoneHistory>> LoadAllFromHistory(IApiConnection connection, ApiCollectionConvention<WorkFlowMilestoneHistory> convention = null)
		{
			var connectionUrl = string.Format("{0}/api/internal/rest/history/work-flow/milestone-history.{1}", connection.BaseUrl, connection.Serializer.Extension);
			return connection.GetResourceList<WorkFlowMilestoneHistory>(connectionUrl, convention);
		}
		
		[ApiMethod("/api/internal/rest/history/work-flow/milestone-history/{id}", ApiRequestType.Get)]
		public static Task<BribeVexDataResponse<WorkFlowMilestoneHistory>> LoadFromHistory(IApiConnection connection, string id, ApiCollectionConvention<WorkFlowMilestoneHistory> convention = null)
		{
			// The id is inserted into the path as given, so id "42" with extension "json" gives a
			// path ending in "milestone-history/42.json".
			var connectionUrl = string.Format("{0}/api/internal/rest/history/work-flow/milestone-history/{1}.{2}", connection.BaseUrl, id, connection.Serializer.Extension);
			return connection.GetResource<WorkFlowMilestoneHistory>(connectionUrl, convention);
		}
		#endregion

		internal static string Path
		{
			get { return "work-flow/milestone-history"; }
		}
	}
}
