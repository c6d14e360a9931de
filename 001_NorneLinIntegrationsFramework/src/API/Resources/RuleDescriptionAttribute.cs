using System;
using NorneLin.Integrations.Framework;

namespace NorneLin.Integrations.Framework.API.Resources {
  
  /// <summary>
  /// Resource sent and received under the element name "rule-description-attribute", pairing a
  /// logical key with the value it must match.
  /// </summary>
  [Serializable]
  // Element name for serialization.
  [ElementType("rule-description-attribute")]
  public class RuleDescriptionAttribute : Resource {
    /// <summary>
    /// Parameterless constructor kept internal so the serializer can build instances while callers
    /// must supply a key and value.
    /// </summary>
    internal RuleDescriptionAttribute() { }

    
    /// <param name="value">The given value that will match the logicalKey</param>
    public RuleDescriptionAttribute(string logicalKey, string value) {
      LogicalKey = logicalKey;
      Value = value;
    }
    [FieldName("logical-key")]
    public string LogicalKey { get; protected set; }

    [FieldName("value")]
    public string Value { get; protected set; }
  }
}
