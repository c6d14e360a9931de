using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Round Type resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("round-type"), MinimumBribeVexVersion("5.4")]
	public class RoundType : Resource, IUpdatable
	{
		#region Properties

		/// <summary>
		/// Gets or sets the Departments associated with the Round Type.
		/// </summary>
		[FieldName("departments")]
		public BribeVexList<Department> Departments { get; set; }

		/// <summary>
		/// Gets or sets the name associated with this Round Type.
		/// </summary>
		[FieldName("name")]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the Round Category associated with this Round Type.
		/// </summary>
		[FieldName("round-category")]
		public RoundCategory RoundCategory { get; set; }

		/// <summary>
		/// Gets or sets the Round Discrepancies associated with this Round Type.
		/// </summary>
		[FieldName("round-discrepancies")]
		public BribeVexList<RoundDiscrepancy> RoundDiscrepancies { get; set; }

		/// <summary>
		/// Gets or sets the Round Intervals associated with this Round Type.
		/// </summary>
		[FieldName("round-intervals")]
		public BribeVexList<RoundInterval> RoundIntervals { get; set; }

		/// <summary>
		/// Gets or sets the Staff Types associated with the Round Type.
		/// </summary>
		[FieldName("staff-types")]
		public BribeVexList<StaffType> StaffTypes { get; set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundType"/> class.
		/// </summary>
		public RoundType() : base()
		{

		}

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundType"/> class.
		/// </summary>
		public RoundType(string name, RoundCategory roundCategory, BribeVexList<Department> departments, BribeVexList<StaffType> staffTypes)
		{
			// RoundDiscrepancies and RoundIntervals are left null, so they are omitted from the
			// full form body.
			Name = name;
			RoundCategory = roundCategory;
			Departments = departments;
			StaffTypes = staffTypes;
		}

		#endregion

		#region IUpdatable

		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		internal new string VariableString()
		{
			StringBuilder sb = new StringBuilder();
			// Name is always written, and a null Name throws from EscapeDataString.
			sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
			// Lists are sent only when non-empty, so an empty list here cannot clear the server's
			// associations.
			if (Departments?.Count > 0) { sb.Append(Departments.ToApiAddString("departments")); }
			if (!string.IsNullOrEmpty(RoundCategory?.Id)) { sb.AppendFormat("&round-category={0}", RoundCategory.Id); }
			if (RoundDiscrepancies?.Count > 0) { sb.Append(RoundDiscrepancies.ToApiAddString("round-discrepancies")); }
			if (RoundIntervals?.Count > 0) { sb.Append(RoundIntervals.ToApiAddString("round-intervals")); }
			if (StaffTypes?.Count > 0) { sb.Append(StaffTypes.ToApiAddString("staff-types")); }

			return sb.ToString();
		}

		internal new string VariableString(params string[] fields)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var field in fields)
			{
				// Named list fields are written without null checks, and a null list throws.
				if (field == "Name") { sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name)); }
				if (field == "Departments") { sb.Append(Departments.ToApiAddString("departments")); }
				if (field == "RoundCategory") { sb.AppendFormat("&round-category={0}", RoundCategory?.Id); }
				if (field == "RoundDiscrepancies") { sb.Append(RoundDiscrepancies.ToApiAddString("round-discrepancies")); }
				if (field == "RoundIntervals") { sb.Append(RoundIntervals.ToApiAddString("round-intervals")); }
				if (field == "StaffTypes") { sb.Append(StaffTypes.ToApiAddString("staff-types")); }
			}

			return sb.ToString();
		}

		#endregion

		#region Statics

		/// <summary>
		/// Gets the URL fragment for this Resource type.
		/// </summary>
		internal static new string Path
		{
			get
			{
				return "round-types";
			}
		}

		#endregion

		#region Overrides

		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}

		#endregion
	}
}
