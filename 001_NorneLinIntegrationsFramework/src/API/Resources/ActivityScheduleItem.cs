using System;
using System.Text;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// References an activity schedule item in inWeb
  /// </summary>
  [Serializable]
  [ElementType("activity-schedule-item")]
  public class ActivityScheduleItem : Resource, IUpdatable
  {
    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    /// <value>The end date.</value>
    [FieldName("end-date")]
    public ApiDateTime EndDate { get; set; }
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
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the schedule.
    /// </summary>
    /// <value>The schedule.</value>
    [FieldName("schedule")]
    public ActivitySchedule Schedule { get; set; }
    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    /// <value>The start date.</value>
    [FieldName("start-date")]
    public ApiDateTime StartDate { get; set; }

    string IUpdatable.VariableString()
    {
      return VariableString();
    }
    string IUpdatable.VariableString(params string[] fields)
    {
      return VariableString(fields);
    }
    /// <summary>
    /// Builds the update body for a schedule item. Every field is optional, and each pair starts
    /// with '&amp;'. An empty item gives an empty string.
    /// </summary>
    internal string VariableString()
    {
      StringBuilder sb = new StringBuilder();
      // A date is sent only when it is set and later than ApiDateTime.Minimum, so default-valued
      // dates are left out.
      if (EndDate != null && EndDate > ApiDateTime.Minimum)
        sb.AppendFormat("&end-date={0}", EndDate.ToString());
      if (Location != null && !String.IsNullOrEmpty(Location.Id))
        sb.AppendFormat("&location={0}", Location.Id);
      if (!String.IsNullOrEmpty(Name))
        sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
      // The parent schedule is referenced only by its Id, so a schedule that has not been saved is
      // not sent.
      if (Schedule != null && !String.IsNullOrEmpty(Schedule.Id))
        sb.AppendFormat("&schedule={0}", Schedule.Id);
      if (StartDate != null && StartDate > ApiDateTime.Minimum)
        sb.AppendFormat("&start-date={0}", StartDate.ToString());

      return sb.ToString();
    }
    /// <summary>
    /// Partial form keyed by property name. Unlike the full form it checks nothing, so each named
    /// property must be set. Names that match no property add nothing.
    /// </summary>
    internal string VariableString(params string[] fields)
    {
      StringBuilder sb = new StringBuilder();
      foreach (string field in fields)
      {
        if (field == "EndDate")
          sb.AppendFormat("&end-date={0}", EndDate.ToString());
        if (field == "Location")
          sb.AppendFormat("&location={0}", Location.Id);
        if (field == "Name")
          sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
        if (field == "Schedule")
          sb.AppendFormat("&schedule={0}", Schedule.Id);
        if (field == "StartDate")
          sb.AppendFormat("&start-date={0}", StartDate.ToString());
      }
      return sb.ToString();
    }
    internal static string Path
    {
      get
      {
        return "activity-schedule-items";
      }
    }

    /// <summary>
    /// The resource is not available in any version
    /// </summary>
    /// <param name="bribeVexVersion">The BribeVex version.</param>
    /// <returns>System.String.</returns>
    public override string GetApiVersion(Version bribeVexVersion) {  return "internal"; }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      return Name;
    }
  }
}
