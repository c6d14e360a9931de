using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// A Bus Connector
  /// </summary>
  [Serializable]
  [ElementType("connector-server")]
  public class ConnectorServer : Resource, IUpdatable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectorServer"/> class.
    /// </summary>
    public ConnectorServer() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectorServer" /> class.
    /// </summary>
    /// <param name="name">The connector server name.</param>
    /// <param name="location">Location of this instance.</param>
    public ConnectorServer(string name, Location location)
    {
      // Name and Location are both required fields, and the full update body reads Location.Id.
      Name = name;
      Location = location;
    }
    /// <summary>
    /// Gets or sets a value indicating whether [automatic locations].
    /// </summary>
    /// <value><c>true</c> if [automatic locations]; otherwise, <c>false</c>.</value>
    [FieldName("auto-generate-locations")]
    public bool? AutoGenerateLocations { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [automatic sensors].
    /// </summary>
    /// <value><c>true</c> if [automatic sensors]; otherwise, <c>false</c>.</value>
    [FieldName("auto-generate-sensors")]
    public bool? AutoGenerateSensors { get; set; }
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    [FieldName("description")]
    public string Description { get; set; }
    
    /// <summary>
    /// Gets or sets the key.
    /// </summary>
    /// <value>The key.</value>
    [FieldName("key")]
    public string Key { get; set; }
    
    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    /// <value>The location.</value>
    [FieldName("location")]
    [RequiredField()]
    public Location Location { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    [RequiredField()]
    public string Name { get; set; }
   
    string IUpdatable.VariableString()
    {
      return VariableString();
    }

    string IUpdatable.VariableString(params string[] fields)
    {
      return VariableString(fields);
    }

    /// <summary>
    /// Full update body. Name and Location must be set. Every pair, the first one included, starts
    /// with '&amp;'.
    /// </summary>
    internal string VariableString()
    {
      StringBuilder sb = new StringBuilder();

      sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
      // The location Id is escaped here, unlike in the other resources in this set.
      sb.AppendFormat("&location={0}", System.Uri.EscapeDataString(Location.Id));

      // The booleans are sent only when set, and bool.ToString gives "True" or "False",
      // capitalised.
      if (AutoGenerateLocations != null)
        sb.AppendFormat("&auto-generate-locations={0}", AutoGenerateLocations.ToString());

      if (AutoGenerateSensors != null)
        sb.AppendFormat("&auto-generate-sensors={0}", AutoGenerateSensors.ToString());

      // Description and Key are left out when they are null or empty, so the full form cannot
      // clear them.
      if (!string.IsNullOrEmpty(Description))
        sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));

      if (!string.IsNullOrEmpty(Key))
        sb.AppendFormat("&key={0}", System.Uri.EscapeDataString(Key));

      return sb.ToString();
    }

    /// <summary>
    /// Partial form keyed by property name. Nothing is checked, so naming "Description" or "Key"
    /// while it is null makes EscapeDataString throw, and naming a boolean while it is null sends
    /// an empty value.
    /// </summary>
    internal string VariableString(params string[] fields)
    {
      StringBuilder sb = new StringBuilder();

      foreach (string field in fields)
      {
        if (field == "Name")
          sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));

        if (field == "Location")
          sb.AppendFormat("&location={0}", System.Uri.EscapeDataString(Location.Id));

        if (field == "AutoGenerateLocations")
          sb.AppendFormat("&auto-generate-locations={0}", AutoGenerateLocations.ToString());

        if (field == "AutoGenerateSensors")
          sb.AppendFormat("&auto-generate-sensors={0}", AutoGenerateSensors.ToString());

        if (field == "Description")
          sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));

        if (field == "Key")
          sb.AppendFormat("&key={0}", System.Uri.EscapeDataString(Key));
      }

      return sb.ToString();
    }

    internal static string Path
    {
      get
      {
        return "connector-servers";
      }
    }

    /// <summary>
    /// The resource is not available in any version
    /// </summary>
    /// <param name="bribeVexVersion">The BribeVex version.</param>
    /// <returns>System.String.</returns>
    public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }


    /// <summary>
    /// Loads the by key.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="key">The key.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Task&lt;BribeVexDataResponse&lt;ConnectorServer&gt;&gt;.</returns>
    [ApiMethod("/api/internal/rest/connector-servers/by-key/{key}", ApiRequestType.Get)]
    public static Task<BribeVexDataResponse<ConnectorServer>> LoadByKey(IApiConnection connection, string key, ApiCollectionConvention<ConnectorServer> convention = null)
    {
      // The key is put into the path without escaping. For example, key "K1" loads
      // ".../connector-servers/by-key/K1.<ext>".
      return Load<ConnectorServer>(connection, string.Format("by-key/{0}", key), convention);
    }

    /// <summary>
    /// Updates by key.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="key">The key.</param>
    /// <param name="fieldsToUpdate">The fields to update.</param>
    /// <returns>Task&lt;BribeVexResponse&gt;.</returns>
    [ApiMethod("/api/internal/rest/connector-servers/by-key/{key}", ApiRequestType.Post)]
    public static Task<BribeVexResponse> UpdateByKey(IApiConnection connection, string key, List<Tuple<string, object>> fieldsToUpdate)
    {
      // Validates the given field and value pairs against this type's rules before posting.
      ValidateFields(connection, typeof(ConnectorServer), fieldsToUpdate);
      // The path "by-key/{key}" takes the place of the Id, so the update reaches the same by-key
      // URL.
      return UpdateById<ConnectorServer>(connection, string.Format("by-key/{0}", key), fieldsToUpdate);
    }

    /// <summary>
    /// Deletes by key.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="key">The key.</param>
    /// <returns>Task&lt;BribeVexResponse&gt;.</returns>
    [ApiMethod("/api/internal/rest/connector-servers/by-key/{key}/delete", ApiRequestType.Post)]
    public static Task<BribeVexResponse> DeleteByKey(IApiConnection connection, string key)
    {
      // Uses the by-Id delete helper with "by-key/{key}" as the Id segment.
      return DeleteById<ConnectorServer>(connection, string.Format("by-key/{0}", key));
    }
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
