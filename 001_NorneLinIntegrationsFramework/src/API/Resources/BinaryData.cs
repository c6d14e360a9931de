using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Binary data used around inWeb
  /// </summary>
  [Serializable]
  [ElementType("binary-data")]
  public class BinaryData : Resource, IUpdatable, IMultipost
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="BinaryData"/> class.
    /// </summary>
    /// <param name="originalFileName">Name of the original file.</param>
    /// <param name="mimeType">Type of the MIME.</param>
    /// <param name="data">The data.</param>
    public BinaryData(string originalFileName, string mimeType, byte[] data)
    {
      // All three values are marked as required fields; ValidateFields checks them before Add
      // sends anything.
      OriginalFileName = originalFileName;
      MimeType = mimeType;
      Data = data;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BinaryData"/> class.
    /// </summary>
    public BinaryData()
    {
    }

    /// <summary>
    /// Data's height if image. Null if not an image.
    /// </summary>
    /// <value>The height.</value>
    [FieldName("height")]
    public int? Height { get; protected set; }

    /// <summary>
    /// Data's mime type
    /// </summary>
    [FieldName("mime-type")]
    [RequiredField()]
    [AllowInvalidCharacters()]
    public string MimeType { get; set; }

    /// <summary>
    /// Data's original file name
    /// </summary>
    [FieldName("original-file-name")]
    [RequiredField()]
    [AllowInvalidCharacters()]
    public string OriginalFileName { get; set; }

    /// <summary>
    /// File used to save this Data to a file on disk. Server references this during save/retrieval but doesn't use it for comparison.
    /// </summary>
    [FieldName("source-file")]
    public string SourceFile { get; protected set; }

    /// <summary>
    /// Data's width if image. Null if not an image.
    /// </summary>
    /// <value>The width.</value>
    [FieldName("width")]
    public int? Width { get; protected set; }

    /// <summary>
    /// The raw data.
    /// </summary>
    /// <value>The data.</value>
    [FieldName("data")]
    [RequiredField()]
    public byte[] Data { get; set; }

    internal static string Path
    {
      get
      {
        return "binary-data";
      }
    }

    /// <summary>
    /// Binary data is sent as multipart form parts, not as a form-encoded string; these maps become
    /// the parts.
    /// </summary>
    Dictionary<string, object> IMultipost.GetParameters()
    {
      return GetParameters();
    }

    Dictionary<string, object> IMultipost.GetParameters(params string[] fields)
    {
      return GetParameters(fields);
    }

    /// <summary>
    /// Adds always send all three required parts. OriginalFileName is sent as it is, with no
    /// escaping.
    /// </summary>
    internal Dictionary<string, object> GetParameters()
    {
      return new Dictionary<string, object>() {
        { "mime-type", MimeType},
        { "original-file-name", OriginalFileName},
        { "data", Data }};
    }

    /// <summary>
    /// Partial form keyed by property name. Only MimeType and Data are supported, so
    /// OriginalFileName cannot be sent this way. Naming the same field twice makes Dictionary.Add
    /// throw.
    /// </summary>
    internal Dictionary<string, object> GetParameters(params string[] fields)
    {
      Dictionary<string, object> contentParts = new Dictionary<string, object>();
      foreach (string field in fields)
      {
        if (field == "MimeType")
          contentParts.Add("mime-type", MimeType);
        if (field == "Data")
          contentParts.Add("data", Data);
      }
      return contentParts;
    }
    /// <summary>
    /// Both string forms return empty, so this type has no form-encoded body.
    /// </summary>
    string IUpdatable.VariableString()
    {
      return String.Empty;
    }
    string IUpdatable.VariableString(params string[] fields)
    {
      return String.Empty;
    }
    /// <summary>
    /// Adds this binary data.
    /// </summary>
    /// <param name="connection">The BribeVex API connection.</param>
    /// <returns>Task&lt;BribeVexResponse&gt;.</returns>
    public Task<BribeVexResponse> Add(IApiConnection connection)
    {
      // Checks the required fields before the request is built, so a missing value fails before
      // anything is sent.
      ValidateFields(connection);

      TaskCompletionSource<BribeVexResponse> tcs = new TaskCompletionSource<BribeVexResponse>();
      // The static Path is read by reflection on the runtime type, so a subclass that declares its
      // own Path posts to that path.
      string path = ResourceFactory.Instance.GetStaticPropertyValue<string>(GetType(), "Path");
      string url = string.Format("{0}{1}.{2}", connection.RestUrl(GetType()), path, connection.Serializer.Extension);
      // The task returned is finished through the continuation. A failed or cancelled post is
      // still passed to BribeVexResponse as the task t, so the returned task always completes with
      // a result.
      connection.HttpClient.MultipartPost(url, GetParameters()).ContinueWith(t => tcs.SetResult(new BribeVexResponse(t, connection.Serializer, this)));
      return tcs.Task;
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      return OriginalFileName;
    }
  }
}
