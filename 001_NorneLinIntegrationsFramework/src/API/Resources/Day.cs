/*
 * Models a day resource whose name maps to a Sunday-first number, alongside a fixed path segment
 * and one static property per weekday tagged with that weekday's name.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents an day available in inWeb
  /// </summary>
  /// <remarks>For days of the week schedule </remarks>
  [Serializable]
  [ElementType("day")]
  [MinimumBribeVexVersion("5.1")]
  public class Day : Resource
  {
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    public string Name { get; protected set; }

    /// <summary>
    /// Sorted by starting on Sunday
    /// </summary>
    public int DayId
    {
      get
      {
        // The match is exact and case-sensitive, so "sunday" or any other spelling falls to the
        // default; for example, Name "Wednesday" gives 4.
        switch (Name)
        {
          case "Sunday":
            return 1;
          case "Monday":
            return 2;
          case "Tuesday":
            return 3;
          case "Wednesday":
            return 4;
          case "Thursday":
            return 5;
          case "Friday":
            return 6;
          case "Saturday":
            return 7;
          default:
            // Any other name, including null, yields -1 instead of throwing.
            return -1;
        }
      }
    }
    internal static string Path
    {
      get
      {
        return "days";
      }
    }

    /// <summary>
    /// These stay null until assigned from inside the assembly, since their setters are internal
    /// and nothing here sets them.
    /// </summary>
    [StaticResource("Sunday")]
    public static Day Sunday { get; internal set; }
    [StaticResource("Monday")]
    public static Day Monday { get; internal set; }
    [StaticResource("Tuesday")]
    public static Day Tuesday { get; internal set; }
    [StaticResource("Wednesday")]
    public static Day Wednesday { get; internal set; }
    [StaticResource("Thursday")]
    public static Day Thursday { get; internal set; }
    [StaticResource("Friday")]
    public static Day Friday { get; internal set; }
    [StaticResource("Saturday")]
    public static Day Saturday { get; internal set; }
  }
}
