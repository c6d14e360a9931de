using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents an alert in bribeVex
  /// </summary>
  [Serializable]
  [ElementType("alert")]
  public class Alert : Resource, IUpdatable
  {
    /// <summary>
    /// Gets the alert description.
    /// </summary>
    /// <value>The alert description.</value>
    [FieldName("alert-description")]
    public ResultingActionDescription AlertDescription { get; protected set; }
    /// <summary>
    /// Gets the alerting area.
    /// </summary>
    /// <value>The alerting area.</value>
    [FieldName("alerting-area")]
    public LocationType AlertingArea { get; protected set; }
    /// <summary>
    /// Gets the alerting entity.
    /// </summary>
    /// <value>The alerting entity.</value>
    [FieldName("alerting-entity")]
    public Entity AlertingEntity { get; protected set; }
    /// <summary>
    /// Gets the alerting location.
    /// </summary>
    /// <value>The alerting location.</value>
    [FieldName("alerting-location")]
    public Location AlertingLocation { get; protected set; }
    /// <summary>
    /// Gets the audio.
    /// </summary>
    /// <value>The audio.</value>
    [FieldName("audio")]
    public BinaryData Audio { get; protected set; }
    /// <summary>
    /// Gets the closed date time.
    /// </summary>
    /// <value>The closed date time.</value>
    [FieldName("closed")]
    public ApiDateTime ClosedDateTime { get; protected set; }
    /// <summary>
    /// Gets or sets the closed notes.
    /// </summary>
    /// <value>The closed notes.</value>
    [FieldName("closed-notes")]
    public string ClosedNotes { get; set; }
    /// <summary>
    /// Gets the closer entity.
    /// </summary>
    /// <value>The closer entity.</value>
    [FieldName("closer")]
    public Entity CloserEntity { get; protected set; }
    /// <summary>
    /// Gets the created date time.
    /// </summary>
    /// <value>The created date time.</value>
    [FieldName("created")]
    public ApiDateTime CreatedDateTime { get; protected set; }
    /// <summary>
    /// Gets the current stage.
    /// </summary>
    /// <value>The current stage.</value>
    [FieldName("current-stage")]
    public AlertStage CurrentStage { get; protected set; }
    /// <summary>
    /// Gets the first escalation date.
    /// </summary>
    /// <value>The first escalation date.</value>
    [FieldName("first-escalation-date")]
    public ApiDateTime FirstEscalationDate { get; protected set; }
    /// <summary>
    /// Gets the message.
    /// </summary>
    /// <value>The message.</value>
    [FieldName("message")]
    public string Message { get; protected set; }
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    public string Name { get; protected set; }
    /// <summary>
    /// Gets the originating location.
    /// </summary>
    /// <value>The originating location.</value>
    [FieldName("originated-in")]
    public Location OriginatingLocation { get; protected set; }
    /// <summary>
    /// Gets a value indicating whether [requires corrective action].
    /// </summary>
    /// <value><c>true</c> if [requires corrective action]; otherwise, <c>false</c>.</value>
    [FieldName("requires-corrective-action")]
    public bool RequiresCorrectiveAction { get; protected set; }
    /// <summary>
    /// Gets the response time.
    /// </summary>
    /// <value>The response time.</value>
    [FieldName("response-time")]
    public string ResponseTime { get; protected set; }
    /// <summary>
    /// Gets the second escalation date.
    /// </summary>
    /// <value>The second escalation date.</value>
    [FieldName("second-escalation-date")]
    public ApiDateTime SecondEscalationDate { get; protected set; }
    /// <summary>
    /// Gets the type of the telemetry.
    /// </summary>
    /// <value>The type of the telemetry.</value>
    [FieldName("telemetry-type")]
    public TelemetryType TelemetryType { get; protected set; }
    /// <summary>
    /// Gets a value indicating whether this instance is urgent.
    /// </summary>
    /// <value><c>true</c> if this instance is urgent; otherwise, <c>false</c>.</value>
    [FieldName("urgent")]
    public bool IsUrgent { get; protected set; }

    internal static string Path
    {
      get
      {
        return "alerts";
      }
    }

    /// <summary>
    /// Only ClosedNotes can be written. All other alert fields have protected setters and are
    /// filled from server responses.
    /// </summary>
    string IUpdatable.VariableString()
    {
      return VariableString();
    }
    string IUpdatable.VariableString(params string[] fields)
    {
      return VariableString(fields);
    }
    internal string VariableString()
    {
      StringBuilder sb = new StringBuilder();
      // With no closed notes, the body is empty.
      if (!String.IsNullOrEmpty(ClosedNotes))
        sb.AppendFormat("&closed-notes={0}", System.Uri.EscapeDataString(ClosedNotes));
      return sb.ToString();
    }
    internal string VariableString(params string[] fields)
    {
      StringBuilder sb = new StringBuilder();
      foreach (string field in fields)
      {
        // Naming "ClosedNotes" while it is null makes EscapeDataString throw.
        if (field == "ClosedNotes")
          sb.AppendFormat("&closed-notes={0}", System.Uri.EscapeDataString(ClosedNotes));
      }
      return sb.ToString();
    }

    /// <summary>
    /// Clears the alert.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="correctiveAction">The corrective action.</param>
    /// <returns>Task&lt;BribeVexResponse&gt;.</returns>
    [ApiMethod("/api/2.0/rest/alerts/{id:\\w+}/clear", ApiRequestType.Post)]
    public Task<BribeVexResponse> Clear(IApiConnection connection, string correctiveAction)
    {
      // Throws before any request is made if this alert has no Id, because the URL is built from
      // it.
      ValidateId();
      string postString = String.Empty;

      // An empty or null corrective action sends an empty body, so the alert is cleared with no
      // action text.
      if (!String.IsNullOrEmpty(correctiveAction))
      {
        // Servers older than 4.7 expect the field "corrective"; 4.7 and later expect
        // "corrective-action". The comparison uses the version the connection reports.
        if (connection.GetBribeVexVersion() < BribeVexVersions.Version47)
        {
          postString = String.Format("corrective={0}", System.Uri.EscapeDataString(correctiveAction));
        }
        else
        {
          postString = String.Format("corrective-action={0}", System.Uri.EscapeDataString(correctiveAction));
        }
      }
      // The URL is the by-Id alert URL plus "/clear.<ext>". For example, Id "A1" with a json
      // serializer gives ".../alerts/A1/clear.json".
      return connection.Post(String.Format("{0}/clear.{1}", connection.CreateByIdUrl<Alert>(Id), connection.Serializer.Extension), postString, 0);
    }

    /// <summary>
    /// Escalates this instance.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns>Task&lt;BribeVexResponse&gt;.</returns>
    [ApiMethod("/api/2.0/rest/alerts/{id:\\w+}/escalate", ApiRequestType.Post)]
    public Task<BribeVexResponse> Escalate(IApiConnection connection)
    {
      // Escalation needs an existing alert Id and posts an empty body.
      ValidateId();
      return connection.Post(String.Format("{0}/escalate.{1}", connection.CreateByIdUrl<Alert>(Id), connection.Serializer.Extension), String.Empty, 0);
    }

    /// <summary>
    /// Gets the users open alerts.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Task&lt;IEnumerable&lt;Alert&gt;&gt;.</returns>
    [ApiMethod("/api/2.0/rest/alerts/my/open", ApiRequestType.Get)]
    public static Task<BribeVexDataListResponse<Alert>> GetMyOpenAlerts(IApiConnection connection, ApiCollectionConvention<Alert> convention = null)
    {
      // "my" takes the place of an Id in the by-Id URL, so the path becomes
      // ".../alerts/my/open.<ext>". The server decides which alerts belong to the current user.
      return connection.GetResourceList<Alert>(String.Format("{0}/open.{1}", connection.CreateByIdUrl<Alert>("my"), connection.Serializer.Extension), convention);
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString()
    {
      return Name;
    }
  }
}
