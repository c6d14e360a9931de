/*
 * Models a sensor and builds the form-encoded bodies and URLs for updating it and for sending it
 * device actions. Two VariableString overloads turn the object into a body. One writes label and
 * provider plus every optional field that is set; the other writes only the properties named by
 * the caller. Most actions come in pairs, one addressed by this sensor's Id and a static one
 * addressed by a key name and value, and each posts to a suffix of that URL with the serializer's
 * extension. Methods that send a timestamp first ask the connection for the server version so the
 * date text matches it.
 */
using System;
using System.Threading.Tasks;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources {
  [Serializable]
  [ElementType("sensor")]
  public class Sensor : ReferenceResource, IUpdatable, IMovable, IActivatable, ITelemetry {
    public Sensor() : base() { }
    /// <summary>
    /// Sets the two required fields; everything else stays unset and is left out of the full
    /// VariableString output.
    /// </summary>
    public Sensor(string provider, string label) {
      Label = label;
      Provider = provider;
    }
    #region Properties
    /// <summary>
    /// VariableString passes Label and Provider straight to Uri.EscapeDataString, which throws on
    /// null, so both must be set before serializing.
    /// </summary>
    [RequiredField]
    [FieldName("provider")]
    public string Provider { get; set; }

    [RequiredField]
    [FieldName("label")]
    public string Label { get; set; }

    [FieldName("entity-attached-to")]
    public Entity AttachedEntity { get; set; }

    [FieldName("current-location")]
    public Location CurrentLocation { get; protected set; }

    [FieldName("current-map")]
    public Map CurrentMap { get; protected set; }

    [FieldName("current-x")]
    public decimal? CurrentX { get; protected set; }

    [FieldName("current-y")]
    public decimal? CurrentY { get; protected set; }

    [FieldName("date-entered-current-location")]
    public ApiDateTime DateEnteredCurrentLocation { get; protected set; }

    [FieldName("last-low-battery-report")]
    [Obsolete("This field is removed in 4.7")]
    public ApiDateTime LastLowBatteryReport { get; set; }

    [FieldName("last-sensed-location")]
    public Location LastSensedLocation { get; protected set; }

    [FieldName("location-attached-to")]
    public Location LocationAttachedTo { get; set; }

    [FieldName("not-reporting")]
    public bool? NotReporting { get; protected set; }

    [FieldName("battery-state")]
    public BatteryState BatteryState { get; set; }

    [FieldName("probe-state")]
    public ProbeState ProbeState { get; set; }

    [FieldName("date-entered-battery-state")]
    public ApiDateTime DateEnteredBatteryState { get; set; }

    [FieldName("date-entered-probe-state")]
    public ApiDateTime DateEnteredProbeState { get; set; }
    #endregion
    
    #region Private methods
    /// <summary>
    /// Explicit interface members forward to the internal overrides so IUpdatable callers get
    /// exactly the same text.
    /// </summary>
    string IUpdatable.VariableString()
    {
        return this.VariableString();
    }
    string IUpdatable.VariableString(params string[] fields)
    {
        return this.VariableString(fields);
    }
    internal override string VariableString() {
      // Label and provider are always written, starting from the base class output; the fields
      // after them are optional.
      var sb = new StringBuilder(base.VariableString());
      sb.AppendFormat("label={0}", System.Uri.EscapeDataString(Label));
      sb.AppendFormat("&provider={0}", System.Uri.EscapeDataString(Provider));
      // An optional reference is written only when its Id is non-empty, so a null reference or one
      // with no Id adds nothing.
      if ((String.IsNullOrEmpty(AttachedEntity?.Id)) == false)
        sb.AppendFormat("&entity-attached-to={0}", System.Uri.EscapeDataString(AttachedEntity.Id));
      if ((String.IsNullOrEmpty(LocationAttachedTo?.Id)) == false)
        sb.AppendFormat("&location-attached-to={0}", System.Uri.EscapeDataString(LocationAttachedTo.Id));
      // A date field is sent only when it compares greater than ApiDateTime.Minimum.
      if (LastLowBatteryReport > ApiDateTime.Minimum)
        sb.AppendFormat("&last-low-battery-report={0}", LastLowBatteryReport.ToString());
      if (!string.IsNullOrEmpty(BatteryState?.Id))
        sb.AppendFormat("&battery-state={0}", System.Uri.EscapeDataString(BatteryState.Id));
      if (DateEnteredBatteryState > ApiDateTime.Minimum)
        sb.AppendFormat("&date-entered-battery-state={0}", DateEnteredBatteryState.ToString());
      if (!string.IsNullOrEmpty(ProbeState?.Id))
        sb.AppendFormat("&probe-state={0}", System.Uri.EscapeDataString(ProbeState.Id));
      if (DateEnteredProbeState > ApiDateTime.Minimum)
        sb.AppendFormat("&date-entered-probe-state={0}", DateEnteredProbeState.ToString());
      if (!String.IsNullOrEmpty(LastSensedLocation?.Id))
        sb.AppendFormat("&last-sensed-location={0}", LastSensedLocation.Id);
      return sb.ToString();
    }

    /// <summary>
    /// Writes only the properties whose names appear in fields, in the order given, each with a
    /// leading '&amp;'. Unknown names are skipped, and a repeated name writes its pair twice.
    /// Example: ["Provider", "Label"] appends "&amp;provider=…&amp;label=…" after the base output.
    /// </summary>
    internal override string VariableString(params string[] fields) {
      var sb = new StringBuilder(base.VariableString(fields));
      foreach (var field in fields) {
        if (field == "Label") {
          sb.AppendFormat("&label={0}", System.Uri.EscapeDataString(Label));
        }
        else if (field == "Provider") {
          sb.AppendFormat("&provider={0}", System.Uri.EscapeDataString(Provider));
        }
        else if (field == "AttachedEntity") {
          // Reference branches read .Id directly, so a property named in fields must be non-null
          // or a NullReferenceException is thrown.
          sb.AppendFormat("&entity-attached-to={0}", AttachedEntity.Id);
        }
        else if (field == "LocationAttachedTo") {
          sb.AppendFormat("&location-attached-to={0}", LocationAttachedTo.Id);
        }
        else if (field == "LastLowBatteryReport") {
          sb.AppendFormat("&last-low-battery-report={0}", LastLowBatteryReport.ToString());
        }
        else if (field == "BatteryState") {
          sb.AppendFormat("&battery-state={0}", this.BatteryState.Id);
        }
        else if (field == "DateEnteredBatteryState") {
          sb.AppendFormat("&date-entered-battery-state={0}", DateEnteredBatteryState.ToString());
        }
        else if (field == "ProbeState") {
          sb.AppendFormat("&probe-state={0}", this.ProbeState.ToString());
        }
        else if (field == "DateEnteredProbeState") {
          sb.AppendFormat("&date-entered-probe-state={0}", DateEnteredProbeState.ToString());
        }
        else if (field == "LastSensedLocation") {
          sb.AppendFormat("&last-sensed-location={0}", LastSensedLocation.Id);
        }
      }
      return sb.ToString();
    }
    #endregion

    /// <summary>
    /// Path segment for sensor resources.
    /// </summary>
    internal static string Path => "sensors";

    #region KeyMethods
    /// <summary>
    /// Posts a press of buttonToPress for the sensor found by keyName and keyValue. The date is
    /// wrapped in ApiDateTime with the server version so its text suits that version, then escaped
    /// into date-pressed.
    /// </summary>
    public static Task<BribeVexResponse> SendButtonPressByKey(IApiConnection connection, string keyName, string keyValue, Int32 buttonToPress, DateTime dateTime)
    {
        var version = connection.GetBribeVexVersion();
        var date = new ApiDateTime(dateTime) { BribeVexVersion = version };
        return connection.Post($"{connection.CreateByKeyUrl<Sensor>(keyName, keyValue)}/button-press.{connection.Serializer.Extension}", $"button={buttonToPress}&date-pressed={System.Uri.EscapeDataString(date.ToString())}");
    }

    /// <summary>
    /// Same request as SendButtonPressByKey, but addressed by this sensor's Id.
    /// </summary>
    public Task<BribeVexResponse> SendButtonPress(IApiConnection connection, Int32 buttonToPress, DateTime dateTime)
    {
        var version = connection.GetBribeVexVersion();
        var date = new ApiDateTime(dateTime) { BribeVexVersion = version };
        return connection.Post($"{connection.CreateByIdUrl<Sensor>(this.Id)}/button-press.{connection.Serializer.Extension}", $"button={buttonToPress}&date-pressed={System.Uri.EscapeDataString(date.ToString())}");
    }

    /// <summary>
    /// Posts a low-battery event dated dateTime; the date is formatted for the server version and
    /// escaped into event-date.
    /// </summary>
    public static Task<BribeVexResponse> SendBatteryLowByKey(IApiConnection connection, string keyName, string keyValue, DateTime dateTime)
    {
        var version = connection.GetBribeVexVersion();
        var date = new ApiDateTime(dateTime) { BribeVexVersion = version };
        return connection.Post($"{connection.CreateByKeyUrl<Sensor>(keyName, keyValue)}/low-battery.{connection.Serializer.Extension}", $"event-date={System.Uri.EscapeDataString(date.ToString())}");
    }

    public Task<BribeVexResponse> SendBatteryLow(IApiConnection connection, DateTime dateTime)
    {
        var version = connection.GetBribeVexVersion();
        var date = new ApiDateTime(dateTime) { BribeVexVersion = version };
        return connection.Post($"{connection.CreateByIdUrl<Sensor>(this.Id)}/low-battery.{connection.Serializer.Extension}", $"event-date={System.Uri.EscapeDataString(date.ToString())}");
    }

    /// <summary>
    /// Actions without data post an empty string to a named sub-path of the key URL.
    /// </summary>
    public static Task<BribeVexResponse> ChirpByKey(IApiConnection connection, string keyName, string keyValue)
        => connection.Post($"{connection.CreateByKeyUrl<Sensor>(keyName, keyValue)}/chirp.{connection.Serializer.Extension}", string.Empty);

    public static Task<BribeVexResponse> InactivateByKey(IApiConnection connection, string keyName, string keyValue)
        => connection.Post($"{connection.CreateByKeyUrl<Sensor>(keyName, keyValue)}/inactivate.{connection.Serializer.Extension}", string.Empty);


    public static Task<BribeVexResponse> DeleteByKey(IApiConnection connection, string keyName, string keyValue)
        => connection.Post($"{connection.CreateByKeyUrl<Sensor>(keyName, keyValue)}/delete.{connection.Serializer.Extension}", string.Empty);


    public Task<BribeVexResponse> Chirp(IApiConnection connection)
    => connection.Post($"{connection.CreateByIdUrl<Sensor>(Id)}/chirp.{connection.Serializer.Extension}", string.Empty);


    /// <summary>
    /// Detaching posts to the sensor URL itself, not to an action sub-path, with an empty
    /// entity-attached-to value.
    /// </summary>
    public static Task<BribeVexResponse> DetachFromEntityByKey(IApiConnection connection, string keyName, string keyValue)
      => connection.Post($"{connection.CreateByKeyUrl<Sensor>(keyName, keyValue)}.{connection.Serializer.Extension}", "entity-attached-to=");

    public Task<BribeVexResponse> DetachFromEntity(IApiConnection connection)
      => connection.Post($"{connection.CreateByIdUrl<Sensor>(Id)}.{connection.Serializer.Extension}", "entity-attached-to=");

    #endregion
    /// <summary>
    /// Returns Label, so this is null when no label was set.
    /// </summary>
    public override string ToString() {
      return Label;
    }
  }
}
