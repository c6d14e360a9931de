/*
 * Models a note attached to a work flow entity and serializes the note text and the entity for
 * create or update requests. Creation time, creator, location, milestone and status have protected
 * setters and are filled only from server data. Only Note and WorkFlowEntity are written.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-note")]
	[Serializable]
	public class WorkFlowNote : Resource, IUpdatable
	{
		#region Properties
		[FieldName("created")]
		public ApiDateTime CreatedDateTime { get; protected set; }
		
		[FieldName("creator")]
		public Staff Creator { get; protected set; }
		
		[FieldName("location")]
		public Location Location { get; protected set; }
		
		[FieldName("milestone")]
		public Milestone Milestone { get; protected set; }
		
		[FieldName("note")]
		[RequiredField]
		public string Note { get; set; }

		[FieldName("status")]
		public EntityStatus Status { get; protected set; }
		
		[FieldName("work-flow-entity")]
		[RequiredField]
		public WorkFlowEntity WorkFlowEntity { get; set; }
		#endregion

		#region Constructors
		public WorkFlowNote() 
		{
		}
		
		public WorkFlowNote(string note, WorkFlowEntity workFlowEntity) 
		{
			Note = note;
			WorkFlowEntity = workFlowEntity;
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
		
		internal string VariableString() 
		{
			var results = new StringBuilder();

			// Both required values are read without a guard, so Note must be non-null for
			// EscapeDataString and WorkFlowEntity must be set; "Call back" with entity 7 gives
			// "note=Call%20back&work-flow-entity=7".
			results.AppendFormat("note={0}", System.Uri.EscapeDataString(Note));
			results.AppendFormat("&work-flow-entity={0}", this.WorkFlowEntity.Id);

			return results.ToString();
		}

		internal string VariableString(params string[] fields) 
		{
			var results = new StringBuilder();

			// Only "Note" and "WorkFlowEntity" are recognised, and each produces a pair prefixed
			// with '&'; any other name adds nothing.
			foreach(var f in fields)
			{
				if ( f == "Note")	
				{
					results.AppendFormat("&note={0}", System.Uri.EscapeDataString(Note));
					continue;
				}
				
				if ( f == "WorkFlowEntity")	
				{
					results.AppendFormat("&work-flow-entity={0}", this.WorkFlowEntity.Id);
					continue;
				}
			}

			return results.ToString();
		}
		#endregion
		
		internal static string Path
		{
			get { return "work-flow/notes"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
