using System;
using System.Text;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Round Interval Finding Category resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("round-interval-finding-category"), MinimumBribeVexVersion("5.4")]
	public class RoundIntervalFindingCategory : Resource, IUpdatable
	{
		/// <summary>
		/// Gets or sets the Round Interval associated with this Round Interval Finding Category.
		/// </summary>
		[FieldName("round-interval")]
		public RoundInterval RoundInterval { get; set; }

		/// <summary>
		/// Gets or sets the Round Finding Category associated with this Round Interval Finding Category.
		/// </summary>
		[FieldName("round-finding-category")]
		public RoundFindingCategory RoundFindingCategory { get; set; }

		/// <summary>
		/// Gets or sets the layout order field.
		/// </summary>
		[FieldName("layout-order")]
		public int? LayoutOrder { get; set; }

		/// <summary>
		/// Gets or sets the minimized field.
		/// </summary>
		[FieldName("minimized")]
		public bool? Minimized { get; set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundIntervalFindingCategory"/> class.
		/// </summary>
		public RoundIntervalFindingCategory() : base()
		{

		}

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundIntervalFindingCategory"/> class.
		/// </summary>
		public RoundIntervalFindingCategory(RoundInterval roundInterval, RoundFindingCategory roundFindingCategory, int layoutOrder, bool minimized)
		{
			RoundInterval = roundInterval;
			RoundFindingCategory = roundFindingCategory;
			LayoutOrder = layoutOrder;
			Minimized = minimized;
		}

		#region IUpdatable

		/// <summary>
		/// The interface members forward to the internal methods, which hide the base
		/// implementations by name.
		/// </summary>
		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		/// <summary>
		/// Every field is optional. An object with nothing set produces an empty string.
		/// </summary>
		internal new string VariableString()
		{
			StringBuilder sb = new StringBuilder();
			if (LayoutOrder != null) { sb.AppendFormat("&layout-order={0}", LayoutOrder.Value.ToString()); }
			if (Minimized != null) { sb.AppendFormat("&minimized={0}", Minimized.Value.ToString()); }
			if (!string.IsNullOrEmpty(RoundInterval?.Id)) { sb.AppendFormat("&round-interval={0}", RoundInterval.Id); }
			if (!string.IsNullOrEmpty(RoundFindingCategory?.Id)) { sb.AppendFormat("&round-finding-category={0}", RoundFindingCategory.Id); }

			return sb.ToString();
		}

		internal new string VariableString(params string[] fields)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var field in fields)
			{
				// LayoutOrder and Minimized throw when null. The two reference fields write an
				// empty value instead.
				if (field == "LayoutOrder") { sb.AppendFormat("&layout-order={0}", LayoutOrder.Value.ToString()); }
				if (field == "Minimized") { sb.AppendFormat("&minimized={0}", Minimized.Value.ToString()); }
				if (field == "RoundInterval") { sb.AppendFormat("&round-interval={0}", RoundInterval?.Id); }
				if (field == "RoundFindingCategory") { sb.AppendFormat("&round-finding-category={0}", RoundFindingCategory?.Id); }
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
				return "round-interval-finding-categories";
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
