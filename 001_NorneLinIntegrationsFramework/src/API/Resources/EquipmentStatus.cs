using System;
using System.Text;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>EquipmentStatus</c> class represents the client side data object used to send and receive data about
	/// an equipment status to and from BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed undeletable.
	/// </remarks>
	[Serializable, ElementType("equipment-status")]
	public class EquipmentStatus : EntityStatus, IUpdatable
	{
		/// <summary>
		/// Constructs an empty <c>EquipmentStatus</c> object.
		/// </summary>
		public EquipmentStatus()
		{
		}

		/// <summary>
		/// Constructs an <c>EquipmentStatus</c> object with the specified name.
		/// </summary>
		/// <param name="name">The name of the equipment status.</param>
		/// <remarks>
		/// Assumed creatable.
		/// </remarks>
		public EquipmentStatus(string name) : base(name)
		{
		}

		/// <summary>
		/// Whether or not equipment with this status is in use.
		/// </summary>
		[FieldName("indicates-in-use")]
		public bool? IndicatesInUse { get; set; }

		string IUpdatable.VariableString()
		{
			return this.VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return this.VariableString(fields);
		}

		/// <summary>
		/// This hides the base method rather than overriding it. IUpdatable callers reach it
		/// through the explicit members above.
		/// </summary>
		internal string VariableString()
		{
			StringBuilder builder = new StringBuilder(base.VariableString());

			if (IndicatesInUse.HasValue)
			{
				// IndicatesInUse is sent only when it has a value.
				builder.AppendFormat("&indicates-in-use={0}", IndicatesInUse.Value.ToString());
			}
			return builder.ToString();
		}

		internal string VariableString(params string[] fields)
		{
			StringBuilder builder = new StringBuilder(base.VariableString(fields));
			foreach (string field in fields)
			{
				switch (field)
				{
					// The field list form writes IndicatesInUse without checking HasValue, so an unset
					// value is sent empty.
					case "IndicatesInUse":
						builder.AppendFormat("&indicates-in-use={0}", IndicatesInUse.ToString());
						break;
				}
			}
			return builder.ToString();
		}

		internal static string Path
		{
			get { return "equipment-statuses"; }
		}
	}
}
