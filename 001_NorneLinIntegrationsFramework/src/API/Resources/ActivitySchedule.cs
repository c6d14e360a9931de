using System;
using System.Text;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// References an activity schedule in inWeb
  /// </summary>
  [Serializable]
  [ElementType("activity-schedule")]
  public class ActivitySchedule : Resource, IUpdatable
  {
    /// <summary>
    /// Gets or sets the duration.
    /// </summary>
    /// <value>The duration.</value>
    [FieldName("duration")]
    [RequiredField()]
    public int? Duration { get; set; }
    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    /// <value>The end date.</value>
    [FieldName("end-date")]
    [RequiredField()]
    public ApiDateTime EndDate { get; set; }
    /// <summary>
    /// Gets or sets the frequency.
    /// </summary>
    /// <value>The frequency.</value>
    [FieldName("frequency")]
    [RequiredField()]
    public int? Frequency { get; set; }
    /// <summary>
    /// Gets or sets the frequency unit.
    /// </summary>
    /// <value>The frequency unit.</value>
    [FieldName("frequency-unit")]
    [RequiredField()]
    public TimeDurationUnit FrequencyUnit { get; set; }
    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    /// <value>The location.</value>
    [FieldName("location")]
    public Location Location { get; set; }
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    [RequiredField()]
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the schedule items.
    /// </summary>
    /// <value>The schedule items.</value>
    [FieldName("schedule-items")]
    public BribeVexList<ActivityScheduleItem> ScheduleItems { get; set; }
    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    /// <value>The start date.</value>
    [FieldName("start-date")]
    [RequiredField()]
    public ApiDateTime StartDate { get; set; }
    /// <summary>
    /// Initializes a new instance of the <see cref="ActivitySchedule"/> class.
    /// </summary>
    public ActivitySchedule()
    {
      // The list starts empty so that VariableString can read its Count without a null check.
      ScheduleItems = new BribeVexList<ActivityScheduleItem>();
    }
    /// <summary> 
    /// Initializes a new instance of the <see cref="ActivitySchedule" /> class.
    /// </summary>
    /// <param name="duration">The duration.</param>
    /// <param name="endDate">The end date.</param>
    /// <param name="frequency">The frequency.</param>
    /// <param name="frequencyUnit">he frequency unit.</param>
    /// <param name="name">The activity name.</param>
    /// <param name="startDate">The start date.</param>
    public ActivitySchedule(int duration, ApiDateTime endDate, int frequency, TimeDurationUnit frequencyUnit, string name, ApiDateTime startDate)
    {
      Duration = duration;
      EndDate = endDate;
      Frequency = frequency;
      FrequencyUnit = frequencyUnit;
      Name = name;
      StartDate = startDate;
      // This constructor sets only the required fields and an empty item list; Location stays null
      // and is left out of the full update string.
      ScheduleItems = new BribeVexList<ActivityScheduleItem>();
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
    /// Builds the form-encoded body for a full add or update. Duration, Frequency and the dates
    /// come from ToString and are not escaped; only Name goes through EscapeDataString.
    /// </summary>
    internal string VariableString()
    {
      StringBuilder sb = new StringBuilder();
      // This first pair has no leading '&', so the result can be used as a complete form body.
      // Every later pair adds its own separator.
      sb.AppendFormat("duration={0}", Duration.ToString());
      // A null nullable int prints as an empty string, so an unset Duration or Frequency is sent
      // as "duration=" rather than being left out. EndDate and StartDate must be set, or ToString
      // is called on null.
      sb.AppendFormat("&end-date={0}", EndDate.ToString());
      sb.AppendFormat("&frequency={0}", Frequency.ToString());
      // The unit is sent by its Id, not by its name.
      sb.AppendFormat("&frequency-unit={0}", FrequencyUnit.Id);
      // Name must be set, because EscapeDataString throws on null. Escaping keeps spaces, '&' and
      // '=' in the name from splitting the form body.
      sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
      sb.AppendFormat("&start-date={0}", StartDate.ToString());

      // Location is optional: it is sent only when it carries a server Id.
      if (Location != null && !String.IsNullOrEmpty(Location.Id))
        sb.AppendFormat("&location={0}", Location.Id);

      // Items are appended only when there are any. ToApiAddString adds the pairs for the
      // "schedule-items" field.
      if (ScheduleItems.Count > 0)
        sb.Append(ScheduleItems.ToApiAddString("schedule-items"));

      return sb.ToString();
    }
    /// <summary>
    /// Builds a partial update from C# property names, such as "Duration" or "EndDate", not from
    /// the API field names. Each pair starts with '&amp;', and unknown names are skipped. The pairs
    /// come out in the order of the given fields, and a repeated name appends its pair again.
    /// </summary>
    internal string VariableString(params string[] fields)
    {
      StringBuilder sb = new StringBuilder();
      foreach (string field in fields)
      {
        if (field == "Duration")
          sb.AppendFormat("&duration={0}", Duration.ToString());
        else if (field == "EndDate")
          sb.AppendFormat("&end-date={0}", EndDate.ToString());
        else if (field == "Frequency")
          sb.AppendFormat("&frequency={0}", Frequency.ToString());
        else if (field == "FrequencyUnit")
          sb.AppendFormat("&frequency-unit={0}", FrequencyUnit.Id);
        else if (field == "Location")
          sb.AppendFormat("&location={0}", Location.Id);
        else if (field == "Name")
          sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
        else if (field == "ScheduleItems")
          sb.Append(ScheduleItems.ToApiAddString("schedule-items"));
        else if (field == "StartDate")
          sb.AppendFormat("&start-date={0}", StartDate.ToString());
      }
      return sb.ToString();
    }
    internal static string Path
    {
      get
      {
        // This is the relative REST segment that the shared base helpers use to build URLs for
        // this type.
        return "activity-schedules";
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
