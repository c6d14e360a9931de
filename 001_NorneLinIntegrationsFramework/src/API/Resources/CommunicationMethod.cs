using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// A communication method used around inWeb
  /// </summary>
  [Serializable]
  [ElementType("communication-method")]
  public class CommunicationMethod : Resource
  {
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    public string Name { get; protected set; }

    internal static string Path
    {
      get
      {
        // REST segment for communication methods on the internal API.
        return "communication-methods";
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
