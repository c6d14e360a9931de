/*
 * Describes a named field of a work flow application, including where it sits in the application
 * and scheduled views, and writes its writable values as query-style pairs. Only the name and the
 * two position numbers are written. The view flags have protected setters and reach the object
 * only as data.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[ElementType("work-flow-field")]
	[Serializable]
	public class WorkFlowField : Resource
	{
		#region Constructors
		public WorkFlowField()
		{
		}

		public WorkFlowField(string name)
		{
			Name = name;
		}
		#endregion
		
		#region Properties
		[FieldName("application-list-view-field")]
		public bool? IsApplicationListViewField { get; protected set; }
		
		[FieldName("default-application-view-field")]
		public bool? IsDefaultApplicationViewField { get; protected set; }
		
		[FieldName("default-application-view-field-position")]
		public int? DefaultApplicationViewFieldPosition { get; set; }
		
		[FieldName("default-scheduled-view-field")]
		public bool? IsDefaultScheduledViewField { get; protected set; }
		
		[FieldName("default-scheduled-view-field-position")]
		public int? DefaultScheduledViewFieldPosition { get; set; }
		
		[RequiredField]
		[FieldName("name")]
		public string Name { get; set; }
		
		[FieldName("scheduled-view-field")]
		public bool? IsScheduledViewField { get; protected set; }
		#endregion
		
		#region Variables
		internal string VariableString() 
		{
			var results = new StringBuilder();	
			
			// Uri.EscapeDataString throws on a null Name, so the required name must be set; a name
			// of "Due Date" is written as "&name=Due%20Date".
			results.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
			
			// Positions are optional and are written only when they hold a value, so 3 becomes
			// "&default-application-view-field-position=3".
			if(DefaultApplicationViewFieldPosition.HasValue) 
			{
				results.AppendFormat("&default-application-view-field-position={0}", DefaultApplicationViewFieldPosition.ToString());
			}
			
			if(DefaultScheduledViewFieldPosition.HasValue) 
			{
				results.AppendFormat("&default-scheduled-view-field-position={0}", DefaultScheduledViewFieldPosition.ToString());
			}

			return results.ToString();
		}

		internal string VariableString(params string[] fields) 
		{
			var results = new StringBuilder();
			// Names are compared case-sensitively against property names and unrecognised ones are
			// ignored, so the output holds only the listed fields, in the order given.
			foreach(var f in fields) 
			{
				if( f == "Name")									  { results.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));          continue; }
				if( f == "DefaultApplicationViewFieldPosition" )	  { results.AppendFormat("&default-application-view-field-position={0}", DefaultApplicationViewFieldPosition.ToString());          continue; }
				if( f == "DefaultScheduledViewFieldPosition" )		  { results.AppendFormat("&default-scheduled-view-field-position={0}", DefaultScheduledViewFieldPosition.ToString());          continue; }
			}

			return results.ToString();
		}
		#endregion
		
		internal static string Path
		{
			get { return "work-flow/fields"; }
		}

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
