/*
 * Reference resource for a named patient risk definition, stored at "patient-risk-definitions".
 * The two IUpdatable members forward to internal builders that produce URL-encoded form fragments.
 * The full builder extends the base fragment with the name and short name. The field-list builder
 * emits only the requested fields plus the external references.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	[Serializable]
	[ElementType("patient-risk-definition")]
	public class PatientRiskDefinition : ReferenceResource, IUpdatable
	{
		public PatientRiskDefinition()
		{
		}

		public PatientRiskDefinition(string name, string shortName)
		{
			Name = name;
			ShortName = shortName;
		}

		[FieldName("name")]
		public string Name { get; set; }

		[FieldName("short-name")]
		public string ShortName { get; set; }

		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		internal override string VariableString()
		{
			var result = new StringBuilder(base.VariableString());
			result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
			result.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));

			return result.ToString();
		}

		/// <summary>
		/// Starts empty instead of from the base fragment. Any non-empty list also appends every
		/// external reference, so {"Name"} yields "&amp;name=…&amp;external-references.k=v" and an
		/// empty list yields "".
		/// </summary>
		internal override string VariableString(params string[] fields)
		{
			var result = new StringBuilder();
			foreach (var field in fields)
			{
				if (field == "Name")
				{
					result.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
				}
				else if (field == "ShortName")
				{
					result.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
				}
			}

			if (fields.Length > 0)
			{
				foreach (var key in ExternalReferences.Keys)
				{
					result.AppendFormat("&external-references.{0}={1}", System.Uri.EscapeDataString(key), System.Uri.EscapeDataString(ExternalReferences[key]));
				}
			}

			return result.ToString();
		}

		internal static string Path
		{
			get { return "patient-risk-definitions"; }
		}
	}
}
