using System;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// An authorization used around inWeb
  /// </summary>
  [Serializable]
  [ElementType("authorization")]
  public class Authorization : Resource
  {
    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>The description.</value>
    [FieldName("description")]
    public string Description { get; protected set; }
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    public string Name { get; protected set; }

    /// <summary>
    /// Gets the users authorizations.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Task&lt;BribeVexDataListResponse&lt;Authorization&gt;&gt;.</returns>
    [ApiMethod("/api/internal/rest/authorizations/my", ApiRequestType.Get)]
    public static Task<BribeVexDataListResponse<Authorization>> GetMyAuthorizations(IApiConnection connection, ApiCollectionConvention<Authorization> convention = null)
    {
      // "my" takes the place of an Id, giving ".../authorizations/my.<ext>". The list holds the
      // authorizations of the user behind the connection.
      return connection.GetResourceList<Authorization>(String.Format("{0}.{1}", connection.CreateByIdUrl<Authorization>("my"), connection.Serializer.Extension), convention);
    }

    internal static string Path
    {
      get
      {
        // REST segment for this type, served by the internal API, since GetApiVersion always
        // returns "internal".
        return "authorizations";
      }
    }

    /// <summary>
    /// The resource is not available in any version
    /// </summary>
    /// <param name="bribeVexVersion">The BribeVex version.</param>
    /// <returns>System.String.</returns>
    public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }
    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // Returns null when Name is unset.
      return Name;
    }

  }
}
