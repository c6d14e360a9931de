using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Round Observation resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("round-observation"), Obsolete("Removed in BribeVex version 5.4")]
	public class RoundObservation : Resource
	{
		/// <summary>
		/// Gets or sets the name associated with this Round Observation. Required.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("name"), RequiredField]
		public string Name { get; set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundObservation"/> class.
		/// </summary>
		public RoundObservation() : base()
		{

		}

		/// <summary>
		/// Gets or sets the Round Observation Category associated with this Round Observation. Required.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("round-observation-category"), RequiredField]
		public RoundObservationCategory Category { get; set; }

		#region Methods

		/// <summary>
		/// Returns the Name.
		/// </summary>
		/// <returns>The Name.</returns>
		public override string ToString()
		{
			// When Name is null, this returns null.
			return Name;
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
				return "round-observations";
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
