using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents container history.
  /// </summary>
  [Serializable]
  public abstract class ContainerHistory : Resource
  {
    /// <summary>
    /// Gets the container.
    /// </summary>
    /// <value>The container.</value>
    [FieldName("container")]
    public Entity Container { get; protected set; }
    /// <summary>
    /// Gets the entered date time.
    /// </summary>
    /// <value>The entered date time.</value>
    [FieldName("entered")]
    public ApiDateTime EnteredDateTime { get; protected set; }
    /// <summary>
    /// Gets the exited date time.
    /// </summary>
    /// <value>The exited date time.</value>
    [FieldName("exited")]
    public ApiDateTime ExitedDateTime { get; protected set; }
  }
}
