/*
 * Represents an uploadable snap-in package. Deploy and redeploy send it as multipart posts;
 * undeploy uses a plain post. The only value uploaded is the raw Data bytes under the "snap-in"
 * part name, and the other properties are read-only metadata. Deploy posts to a collection-level
 * URL, while ReDeploy and UnDeploy need an Id and post to sub-paths of that snap-in's by-id URL.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources {
  [Serializable]
  [ElementType("snap-in")]
  public class SnapIn : Resource, IMultipost {
    public SnapIn() { }
    public SnapIn(byte[] data) {
      Data = data;
    }
    #region Properties
    [FieldName("description")]
    public string Description { get; protected set; }

    [FieldName("key")]
    public string Key { get; protected set; }

    [FieldName("last-modified")]
    public ApiDateTime LastModifiedDateTime { get; protected set; }

    [FieldName("name")]
    public string Name { get; protected set; }

    [FieldName("original-file-name")]
    public string OriginalFileName { get; protected set; }

    [FieldName("summary")]
    public string Summary { get; protected set; }

    [FieldName("vendor-name")]
    public string VendorName { get; protected set; }

    [FieldName("vendor-support-email")]
    public string VendorSupportEmail { get; protected set; }

    [FieldName("vendor-support-phone")]
    public string VendorSupportPhone { get; protected set; }

    [FieldName("version")]
    public string Version { get; protected set; }
    #region Specified Properties
    [RequiredField]
    [FieldName("snap-in")]
    public byte[] Data { get; set; }
    #endregion
    #endregion
    
    #region Private methods
    Dictionary<string, object> IMultipost.GetParameters()
    {
        return this.GetParameters();
    }
    /// <summary>
    /// The fields argument is ignored; the result is always the single Data entry.
    /// </summary>
    Dictionary<string, object> IMultipost.GetParameters(params string[] fields)
    {
        return this.GetParameters();
    }
    internal Dictionary<string, object> GetParameters() {
      return new Dictionary<string, object> { { "snap-in", Data } };
    }
    #endregion

    #region Methods
    internal static string Path => "snap-ins";

    [ApiMethod("/api/2.0/rest/snap-ins/deploy", ApiRequestType.Post)]
    public Task<BribeVexResponse> Deploy(IApiConnection connection) {
      // Required fields, Data among them, are checked before the upload is built.
      this.ValidateFields(connection);
      return connection.MultiPartPost($"{connection.RestUrl(typeof(SnapIn))}snap-ins/deploy.{connection.Serializer.Extension}", GetParameters());
    }

    [ApiMethod("/api/2.0/rest/snap-ins/{id}/redeploy", ApiRequestType.Post)]
    public Task<BribeVexResponse> ReDeploy(IApiConnection connection) {
      // The Id is validated first, then the required fields, before the new package bytes are
      // uploaded.
      ValidateId();
      this.ValidateFields(connection);
      return connection.MultiPartPost($"{connection.CreateByIdUrl<SnapIn>(Id)}/redeploy.{connection.Serializer.Extension}", GetParameters());
    }

    [ApiMethod("/api/2.0/rest/snap-ins/{id:\\w+}//undeploy", ApiRequestType.Post)]
    public Task<BribeVexResponse> UnDeploy(IApiConnection connection) {
      ValidateId();
      // Undeploy sends no package, so there is no field validation and the body is empty.
      return connection.Post($"{connection.CreateByIdUrl<SnapIn>(Id)}/undeploy.{connection.Serializer.Extension}", string.Empty);
    }
    #endregion

    public override string ToString() {
      return Name;
    }
  }
}
