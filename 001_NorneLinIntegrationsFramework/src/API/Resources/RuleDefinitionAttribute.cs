using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Rule Definition Attribute resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("rule-definition-attribute")]
	public class RuleDefinitionAttribute : Resource
	{
		/// <summary>
		/// Gets the default display value used on this Rule Definition Attribute.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("default-display-value")]
		public string DefaultDisplayValue { get; protected set; }

		/// <summary>
		/// Gets a logical key used to group related attributes between rule types of the same rule definition.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("logical-key")]
		public string LogicalKey { get; protected set; }

		/// <summary>
		/// Gets the name of this Rule Definition Attribute.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("name")]
		public string Name { get; protected set; }

		/// <summary>
		/// Gets the type of this Rule Definition Attribute.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("type")]
		public string Type { get; protected set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RuleDefinitionAttribute"/> class.
		/// </summary>
		public RuleDefinitionAttribute() : base()
		{

		}
	}
}
