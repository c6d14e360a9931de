/*
 * Serializable resource mapped to the "rule-type" element, carrying only a read-only name.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources {
  [Serializable]
  // Element name for serialization.
  [ElementType("rule-type")]
  public class RuleType : Resource {

    [FieldName("name")]
    public string Name { get; protected set; }

  }

}
