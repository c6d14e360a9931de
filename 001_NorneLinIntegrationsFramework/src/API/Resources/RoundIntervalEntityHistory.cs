using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Round Interval Entity History resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("round-interval-entity-history")]
	public class RoundIntervalEntityHistory : Resource, IUpdatable
	{
		/// <summary>
		/// Gets or sets the Entity associated with this Round Interval Entity History. Required.
		///
		/// Available from 4.2, Deprecated 5.0, REMOVED 5.2
		/// </summary>
		[FieldName("entity"), RequiredField]
		public Entity Entity { get; set; }

		/// <summary>
		/// Gets or sets the Round Interval associated with this Round Interval Entity History. Required.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("round-interval"), RequiredField]
		public RoundInterval RoundInterval { get; set; }

		/// <summary>
		/// Gets or sets the start time for this Round Interval Entity History. Required. If this is null, this Round Interval Entity History will be removed.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("start-time"), RequiredField]
		public ApiDateTime StartTime { get; set; }

		/// <summary>
		/// Gets or sets the end time for this Round Interval Entity History.
		///
		/// Available from 4.2
		/// </summary>
		[FieldName("end-time")]
		public ApiDateTime EndTime { get; set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundIntervalEntityHistory"/> class.
		/// </summary>
		public RoundIntervalEntityHistory() : base()
		{

		}

		#region Methods

		/// <summary>
		/// Close this <see cref="RoundIntervalEntityHistory"/> with a specified end time.
		///
		/// <para>API Internal Method</para>
		/// </summary>
		/// <param name="connection">The connection to close this Round Interval Entity History with.</param>
		/// <param name="endTime">The end time to close this Round Interval Entity History.</param>
		/// <returns>The response from closing.</returns>
		[ApiMethod("/api/internal/rest/history/round-interval-entities/{id}/close", ApiRequestType.Post)]
		public Task<BribeVexResponse> Close(IApiConnection connection, ApiDateTime endTime = null)
		{
			// Without an end time, the post body is empty and the end time is left to the server.
			return connection.Post(connection.RestUrl(typeof(RoundIntervalEntityHistory)) + RoundIntervalEntityHistory.Path + "/" + Id + "/close." + connection.Serializer.Extension, (endTime != null ? "end-time=" + System.Uri.EscapeDataString(endTime.ToString()) : string.Empty));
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

		/// <summary>
		/// Entity, RoundInterval and StartTime are required and throw when null. Ids are written
		/// unescaped here, but escaped in the field-list overload.
		/// </summary>
		internal new string VariableString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("&entity={0}", this.Entity.Id);
			sb.AppendFormat("&round-interval={0}", this.RoundInterval.Id);
			sb.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(this.StartTime.ToString()));
			// An EndTime holding DateTime.MinValue counts as unset, so the end-time field is left
			// out.
			if (EndTime != null && EndTime.DateTime != DateTime.MinValue) { sb.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(EndTime.ToString())); }

			return sb.ToString();
		}

		/// <summary>
		/// The named fields are written without null checks, so naming EndTime while it is null
		/// throws.
		/// </summary>
		internal new string VariableString(params string[] fields)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var field in fields)
			{
				if (field == "Entity") { sb.AppendFormat("&entity={0}", System.Uri.EscapeDataString(this.Entity.Id)); }
				if (field == "RoundInterval") { sb.AppendFormat("&round-interval={0}", System.Uri.EscapeDataString(this.RoundInterval.Id)); }
				if (field == "StartTime") { sb.AppendFormat("&start-time={0}", System.Uri.EscapeDataString(this.StartTime.ToString())); }
				if (field == "EndTime") { sb.AppendFormat("&end-time={0}", System.Uri.EscapeDataString(this.EndTime.ToString())); }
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
				return "history/round-interval-entities";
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
