using System;
using System.Text;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// An application which may be distributed with inWeb
  /// </summary>
  [Serializable]
  [ElementType("application")]
  public class Application : Resource, IUpdatable
  {
    /// <summary>
    /// Gets the logical key.
    /// </summary>
    /// <value>The logical key.</value>
    [FieldName("logical-key")]
    public string LogicalKey { get; protected set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    [RequiredField()]
    public string Name { get; set; }
    /// <summary>
    /// Gets a list of Departments
    /// </summary>
    /// <value>The departments.</value>
    [FieldName("departments")]
    public BribeVexList<Department> Departments { get; protected set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Application" /> class.
    /// </summary>
    public Application()
    {
      Departments = new BribeVexList<Department>();
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Application" /> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="logicalKey">The logical key.</param>
    public Application(string name, string logicalKey)
    {
      Name = name;
      LogicalKey = logicalKey;
      Departments = new BribeVexList<Department>();
    }

    /// <summary>
    /// Loads an application by its logical key.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="logicalKey">The application's logical key.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Task&lt;BribeVexDataResponse&lt;Application&gt;&gt;.</returns>
    [ApiMethod("/api/internal/rest/applications/by-key/{logical-key}", ApiRequestType.Get)]
    public static Task<BribeVexDataResponse<Application>> LoadByKey(ApiConnection connection, string logicalKey, ApiCollectionConvention<Application> convention = null)
    {
      // The key is put into the path as given, without escaping, under "by-key/". For example, key
      // "ABC" loads ".../applications/by-key/ABC.<ext>".
      return Load<Application>(connection, string.Format("by-key/{0}", logicalKey), convention);
    }

    /// <summary>
    /// Deletes by logical key.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="logicalKey">The logical key.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Task&lt;BribeVexDataResponse&lt;Application&gt;&gt;.</returns>
    [ApiMethod("/api/internal/rest/applications/by-key/{logical-key}/delete", ApiRequestType.Post)]
    public static Task<BribeVexDataResponse<Application>> DeleteByKey(ApiConnection connection, string logicalKey, ApiCollectionConvention<Application> convention = null)
    {
      return connection.HttpClient.Post(connection.CreateByIdFullUrl<Application>(string.Format("by-key/{0}/delete", logicalKey), convention),
        string.Empty, 0, "application/x-www-form-urlencoded").ContinueWith(t => new BribeVexDataResponse<Application>(t, connection.Serializer));
    }
    string IUpdatable.VariableString()
    {
      return VariableString();
    }
    string IUpdatable.VariableString(params string[] fields)
    {
      return VariableString(fields);
    }
    /// <summary>
    /// Full update body. Name must be set.
    /// </summary>
    internal string VariableString()
    {
      StringBuilder sb = new StringBuilder();
      // This first pair has no leading '&'; the department pairs that follow bring their own
      // separators.
      sb.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));

      // Departments are appended only when the list is not empty.
      if (Departments.Count > 0)
        sb.Append(Departments.ToApiAddString("departments"));
      return sb.ToString();
    }
    /// <summary>
    /// Partial form keyed by property name. LogicalKey has no case here, so it cannot be sent
    /// through this path.
    /// </summary>
    internal string VariableString(params string[] fields)
    {
      StringBuilder sb = new StringBuilder();
      foreach (string field in fields)
      {
        if (field == "Name")
          sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
        if (field == "Departments")
          sb.Append(Departments.ToApiAddString("departments"));
      }
      return sb.ToString();
    }
    internal static string Path
    {
      get
      {
        // REST segment used by the inherited load and update helpers for this type.
        return "applications";
      }
    }

    /// <summary>
    /// The resource is not available in any version
    /// </summary>
    /// <param name="bribeVexVersion">The BribeVex version.</param>
    /// <returns>System.String.</returns>
    public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }
  }
}
