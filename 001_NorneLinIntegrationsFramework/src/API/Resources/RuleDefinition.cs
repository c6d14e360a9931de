using System;
using System.Linq;
using System.Net.Http;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Rule Definition resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("rule-definition")]
	public class RuleDefinition : Resource
	{
		/// <summary>
		/// Gets the name of this Rule Definition.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("name")]
		public string Name { get; protected set; }

		/// <summary>
		/// Gets a list of Replacement Tags associated with this Rule Definition.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("replacement-tags")]
		public BribeVexList<ReplacementTag> ReplacementTags { get; protected set; }

		/// <summary>
		/// Gets a list of Resulting Action Definitions associated with this Rule Definition.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("resulting-action-definitions")]
		public BribeVexList<ResultingActionDefinition> ResultingActionDefinitions { get; protected set; }

		/// <summary>
		/// Gets the list of Rule Definition Attributes associated with this Rule Definition.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("rule-definition-attributes")]
		public BribeVexList<RuleDefinitionAttribute> RuleDefinitionAttributes { get; protected set; }

		/// <summary>
		/// Gets a template used to build this Rule Definition.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("rule-sentence-template")]
		public string RuleSentenceTemplate { get; protected set; }

		/// <summary>
		/// Gets the Rule Types associated with this Rule Definition.
		///
		/// Available from 3.4
		/// </summary>
		[FieldName("rule-types")]
		public BribeVexList<RuleType> RuleTypes { get; protected set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RuleDefinition"/> class.
		/// </summary>
		public RuleDefinition() : base()
		{
            // The lists start empty rather than null, so callers can enumerate them before any
            // data is loaded.
            ReplacementTags = new BribeVexList<ReplacementTag>();
            ResultingActionDefinitions = new BribeVexList<ResultingActionDefinition>();
            RuleDefinitionAttributes = new BribeVexList<RuleDefinitionAttribute>();
            RuleTypes = new BribeVexList<RuleType>();
        }

		#region Statics

		/// <summary>
		/// Gets the URL fragment for this Resource type.
		/// </summary>
		internal static new string Path
		{
			get
			{
				return "rule-definitions";
			}
		}

		#endregion

		public override string ToString()
		{
			// When Name is null, this returns null.
			return Name;
		}
	}
}
