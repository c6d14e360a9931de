using System;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents the inWeb ambulatory configuration
  /// </summary>
  [Serializable]
  [ElementType("ambulatory-configuration")]
  [System.Obsolete("Removed in 5.1")]
  public class AmbulatoryConfiguration : Resource
  {
    /// <summary>
    /// Gets the assignable location types.
    /// </summary>
    /// <value>The assignable location types.</value>
    [FieldName("assignable-location-types")]
    public BribeVexList<LocationType> AssignableLocationTypes { get; protected set; }
    /// <summary>
    /// Gets or sets the default patient visit status.
    /// </summary>
    /// <value>The default patient visit status.</value>
    [FieldName("default-patient-visit-status")]
    public PatientVisitStatus DefaultPatientVisitStatus { get; set; }
    /// <summary>
    /// Gets or sets the type of the nurse.
    /// </summary>
    /// <value>The type of the nurse.</value>
    [FieldName("nurse-type")]
    public StaffType NurseType { get; set; }
    /// <summary>
    /// Gets or sets the type of the provider.
    /// </summary>
    /// <value>The type of the provider.</value>
    [FieldName("provider-type")]
    public StaffType ProviderType { get; set; }
    /// <summary>
    /// Gets or sets the reset staff subzone.
    /// </summary>
    /// <value>The reset staff subzone.</value>
    [FieldName("reset-staff-subzone")]
    public bool? ResetStaffSubzone { get; set; }
    /// <summary>
    /// Gets or sets the reset staff subzone time.
    /// </summary>
    /// <value>The reset staff subzone time.</value>
    [FieldName("reset-staff-subzone-time")]
    public ApiDateTime ResetStaffSubzoneTime { get; set; }

    /// <summary>
    /// This is a single configuration resource, so the path names the resource itself and has no Id
    /// segment.
    /// </summary>
    internal static string Path
    {
      get
      {
        return "ambulatory-configuration";
      }
    }

    /// <summary>
    /// The resource is not available in any version
    /// </summary>
    /// <param name="bribeVexVersion">The BribeVex version.</param>
    /// <returns>System.String.</returns>
    public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }

    /// <summary>
    /// Loads the specified connection.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="convention">The convention.</param>
    /// <returns>Task&lt;BribeVexDataResponse&lt;AmbulatoryConfiguration&gt;&gt;.</returns>
    public static Task<BribeVexDataResponse<AmbulatoryConfiguration>> Load(IApiConnection connection, ApiCollectionConvention<AmbulatoryConfiguration> convention = null)
    {
      // Builds the URL as REST base + "ambulatory-configuration." + extension, for example
      // ".../ambulatory-configuration.json". The result is one resource, not a list.
      return connection.GetResource<AmbulatoryConfiguration>(connection.RestUrl(typeof(AmbulatoryConfiguration)) + Path + "." + connection.Serializer.Extension, convention);
    }
  }
}
