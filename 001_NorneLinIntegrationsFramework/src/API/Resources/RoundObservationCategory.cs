using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Round Observation Category resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("round-observation-category"), Obsolete("Removed in BribeVex version 5.4")]
	public class RoundObservationCategory : Resource
	{
		/// <summary>
		/// Gets or sets the name associated with this Round Observation Category.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("name")]
		public string Name { get; protected set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundObservationCategory"/> class.
		/// </summary>
		public RoundObservationCategory() : base()
		{

		}

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundObservationCategory"/> class.
		/// </summary>
		public RoundObservationCategory(string name)
		{
			// Name has a protected setter, so this constructor is the only way to set it from
			// outside a subclass.
			Name = name;
		}

		#region Statics

		/// <summary>
		/// Gets the URL fragment for this Resource type.
		/// </summary>
		internal static new string Path
		{
			get
			{
				return "round-observation-categories";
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
