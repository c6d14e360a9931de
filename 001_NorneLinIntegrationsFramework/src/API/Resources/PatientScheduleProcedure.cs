/*
 * Read-side resource holding a procedure name, found at "patient-schedule-procedures".
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[Serializable]
	[ElementType("patient-schedule-procedure")]
	public class PatientScheduleProcedure : Resource
	{
		#region State

		[FieldName("name")]
		public string Name { get; set; }

		#endregion // State

		public PatientScheduleProcedure()
		{
		}

		internal static string Path
		{
			get { return "patient-schedule-procedures"; }
		}

		/// <summary>
		/// Returns "internal" for servers older than Version51, as PatientSchedule does, and the
		/// base version otherwise.
		/// </summary>
		public override string GetApiVersion(Version bribeVexVersion)
		{
			if (bribeVexVersion < BribeVexVersions.Version51)
			{
				return "internal";
			}
			else
			{
				return base.GetApiVersion(bribeVexVersion);
			}
		}

		/// <summary>
		/// Shows the name, which is null until it is set.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
