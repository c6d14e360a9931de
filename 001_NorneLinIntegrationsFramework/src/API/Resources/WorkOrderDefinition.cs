/*
 * Adds to a task definition an equipment type and a work order type, and provides a static loader
 * that fetches the list at the "my" address. Serialization starts with the base definition's pairs
 * and appends the two extra references only where they apply.
 */
using System;
using System.Threading.Tasks;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-order-definition")]
	[Serializable]
	public class WorkOrderDefinition : TaskDefinition, IUpdatable
	{
		#region Properties
		[FieldName("equipment-type")]
		public EquipmentType EquipmentType { get; set; }
		
		[FieldName("task-type")]
		public WorkOrderType TaskType { get; set; }
		#endregion

		#region Constructors
		public WorkOrderDefinition() 
		{
			
		}
		
		public WorkOrderDefinition(string name) : base(name)
		{
			
		}
		#endregion
		
		#region API Methods
		[ApiMethod("/api/2.0/rest/task-definitions/work-orders/my", ApiRequestType.Get)]
		public static Task<BribeVexDataListResponse<WorkOrderDefinition>> LoadAllMyTasks(IApiConnection connection, ApiCollectionConvention<WorkOrderDefinition> convention = null)
		{
			// The address comes from CreateByIdUrl with "my" as the id, followed by the serializer
			// extension and a trailing '?', and is then passed with the optional convention to
			// GetResourceList.
			var connectionUrl = string.Format("{0}.{1}?", connection.CreateByIdUrl<WorkOrderDefinition>("my"), connection.Serializer.Extension);
			return connection.GetResourceList<WorkOrderDefinition>(connectionUrl, convention);
		}
		#endregion
		
		#region Variables
		string IUpdatable.VariableString() 
		{
			return this.VariableString();
		}
		
		string IUpdatable.VariableString(params string[] fields) 
		{
			return this.VariableString(fields);
		}
		
		internal override string VariableString() 
		{
			var results = new StringBuilder(base.VariableString());
			
			// Each optional reference is sent only when it exists and has a non-empty Id, so an
			// unset equipment type or task type leaves the base output unchanged.
			if(this.EquipmentType != null &&
				!string.IsNullOrEmpty(this.EquipmentType.Id)) 
			{
				results.AppendFormat("&equipment-type={0}", this.EquipmentType.Id);
			}
			
			if(this.TaskType != null &&
				!string.IsNullOrEmpty(this.TaskType.Id)) 
			{
				results.AppendFormat("&task-type={0}", this.TaskType.Id);
			}

			return results.ToString();
		}

		internal override string VariableString(params string[] fields) 
		{
			var results = new StringBuilder(base.VariableString(fields));

			// When named here, EquipmentType and TaskType are read without a null check, so both
			// must be set whenever their names are requested; the base pairs still come first.
			foreach(var f in fields)
			{
				if ( f == "EquipmentType")	
				{
					results.AppendFormat("&equipment-type={0}", this.EquipmentType.Id);
					continue;
				}
				if ( f == "TaskType")	
				{
					results.AppendFormat("&task-type={0}", this.TaskType.Id);
					continue;
				}
			}

			return results.ToString();
		}
		#endregion
		
		internal static string Path
		{
			get { return "task-definitions/work-orders"; }
		}
	}
}
