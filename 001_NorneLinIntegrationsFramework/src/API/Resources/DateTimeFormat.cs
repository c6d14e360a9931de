using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// References a date time format used in inWeb.
  /// </summary>
  [Serializable]
  [ElementType("date-time-format")]
  public class DateTimeFormat : Resource
  {
    /// <summary>
    /// Gets the format.
    /// </summary>
    /// <value>The format.</value>
    [FieldName("format")]
    public string Format { get; protected set; }
    /// <summary>
    /// Gets the javascript format.
    /// </summary>
    /// <value>The javascript format.</value>
    [FieldName("javascript-format")]
    public string JavascriptFormat { get; protected set; }
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    [FieldName("name")]
    public string Name { get; protected set; }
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
