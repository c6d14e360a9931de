using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents the battery state of a vocera badge.
  /// </summary>
  [Serializable]
  [ElementType("battery-state")]
  public class BatteryState : Resource
  {
    /// <summary>
    /// Gets the logical key.
    /// </summary>
    /// <value>The logical key.</value>
    [FieldName("logical-key")]
    public string LogicalKey { get; protected set; }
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
        // REST segment for battery states.
        return "battery-states";
      }
    }

    /// <summary>
    /// Battery is active.
    /// </summary>
    /// <value>The active.</value>
    public static BatteryState Active
    {
      get
      {
        // Each access builds a new instance with fixed Id, LogicalKey and Name, so compare by Id
        // or LogicalKey, not by reference.
        return new BatteryState() { Id = "Bxc", LogicalKey = "ACTIVE", Name = "Battery Active" };
      }
    }
    /// <summary>
    /// Battery is low.
    /// </summary>
    /// <value>The low.</value>
    public static BatteryState Low
    {
      get
      {
        // Fixed client-side value for the low state, built fresh on each access.
        return new BatteryState() { Id = "Bxd", LogicalKey = "LOW", Name = "Low Battery" };
      }
    }
    /// <summary>
    /// Battery has failed.
    /// </summary>
    /// <value>The failure.</value>
    public static BatteryState Failure
    {
      get
      {
        // Fixed client-side value for the failure state, built fresh on each access.
        return new BatteryState() { Id = "Bxf", LogicalKey = "FAILURE", Name = "Battery Failure" };
      }
    }
  }
}
