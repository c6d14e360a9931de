using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents an alert stage available in bribeVex
  /// </summary>
  [Serializable]
  [ElementType("alert-stage")]
  public class AlertStage : Resource
  {
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    public string Name { get; protected set; }

    /// <summary>
    /// REST segment used by the inherited Load to build ".../alert-stages/{id}.&lt;ext&gt;".
    /// </summary>
    internal static string Path
    {
      get
      {
        return "alert-stages";
      }
    }

    /// <summary>
    /// Stage of a <see cref="Alert"/> when all corrective actions are complete.
    /// </summary>
    public static AlertStage Closed
    {
      get
      {
        // Each call returns a new instance, so callers should compare stages by Id, not by
        // reference. The Name here is fixed in the client and may differ from what the server
        // returns.
        return new AlertStage() { Id = "closed", Name = "Closed" };
      }
    }

    /// <summary>
    /// Stage of a <see cref="Alert"/> when the first escalation <see cref="Role"/> has failed to respond.
    /// </summary>
    public static AlertStage FirstEscalation
    {
      get
      {
        return new AlertStage() { Id = "first-escalation", Name = "FirstEscalation" };
      }
    }

    /// <summary>
    /// Stage of a <see cref="Alert"/> when the Alert has been created but has not received any page escalations.
    /// </summary>
    public static AlertStage New
    {
      get
      {
        return new AlertStage() { Id = "new", Name = "New" };
      }
    }

    /// <summary>
    /// Stage of a <see cref="Alert"/> when the Alert has received a second escalation.
    /// </summary>
    public static AlertStage SecondEscalation
    {
      get
      {
        return new AlertStage() { Id = "second-escalation", Name = "SecondEscalation" };
      }
    }

    /// <summary>
    /// Loads the list of closed alert stages.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Resource.</returns>
    [ApiMethod("/api/2.0/rest/alert-stages/closed", ApiRequestType.Get)]
    public static Task<BribeVexDataResponse<AlertStage>> LoadClosed(IApiConnection connection, ApiCollectionConvention<AlertStage> convention = null)
    {
      // Loads the stage from the server by the well-known Id "closed". Only Closed.Id is used, so
      // the local Name does not matter.
      return Load<AlertStage>(connection, Closed.Id, convention);
    }

    /// <summary>
    /// Loads the list of first escalation alert stages.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Resource.</returns>
    [ApiMethod("/api/2.0/rest/alert-stages/first-escalation", ApiRequestType.Get)]
    public static Task<BribeVexDataResponse<AlertStage>> LoadFirstEscalation(IApiConnection connection, ApiCollectionConvention<AlertStage> convention = null)
    {
      // Same as LoadClosed, using the Id "first-escalation".
      return Load<AlertStage>(connection, FirstEscalation.Id, convention);
    }

    /// <summary>
    /// Loads the list of new alert stages.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Resource.</returns>
    [ApiMethod("/api/2.0/rest/alert-stages/new", ApiRequestType.Get)]
    public static Task<BribeVexDataResponse<AlertStage>> LoadNew(IApiConnection connection, ApiCollectionConvention<AlertStage> convention = null)
    {
      // Same as LoadClosed, using the Id "new".
      return Load<AlertStage>(connection, New.Id, convention);
    }

    /// <summary>
    /// Loads the list of second escalation alert stages.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Resource.</returns>
    [ApiMethod("/api/2.0/rest/alert-stages/second-escalation", ApiRequestType.Get)]
    public static Task<BribeVexDataResponse<AlertStage>> LoadSecondEscalation(IApiConnection connection, ApiCollectionConvention<AlertStage> convention = null)
    {
      // Same as LoadClosed, using the Id "second-escalation".
      return Load<AlertStage>(connection, SecondEscalation.Id, convention);
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      return Name;
    }
  }
}
