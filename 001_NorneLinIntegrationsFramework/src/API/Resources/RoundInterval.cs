/*
 * Defines the round interval resource, which pairs an expected rounding interval with a warning
 * interval, each given as a configured duration and unit. Properties map to API field names
 * through FieldName attributes. The explicit IUpdatable methods forward to internal VariableString
 * overloads, which hide the base class members and build an ampersand-prefixed form string for
 * create or update requests. Path supplies the URL fragment, and GetApiVersion marks the resource
 * as internal.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// <para>Round Interval resource.</para>
	///
	/// <para>API Internal Resource</para>
	/// </summary>
	[Serializable, ElementType("round-interval"), MinimumBribeVexVersion("5.4")]
	public class RoundInterval : Resource, IUpdatable
	{
		[FieldName("expected-interval-configured-duration")]
		public short? ExpectedIntervalConfiguredDuration { get; set; }

		[FieldName("expected-interval-configured-unit")]
		public string ExpectedIntervalConfiguredUnit { get; set; }

		/// <summary>
		/// Neither VariableString overload writes this value or WarningNanoseconds.
		/// </summary>
		[FieldName("expected-interval-nanoseconds")]
		public long? ExpectedIntervalNanoseconds { get; set; }

		[FieldName("name")]
		public string Name { get; set; }

		/// <summary>
		/// Neither VariableString overload writes this list.
		/// </summary>
		[FieldName("round-interval-finding-categories")]
		public BribeVexList<RoundIntervalFindingCategory> RoundIntervalFindingCategories { get; set; }

		[FieldName("round-type")]
		public RoundType RoundType { get; set; }

		[FieldName("warning-configured-duration")]
		public short? WarningConfiguredDuration { get; set; }

		[FieldName("warning-configured-unit")]
		public string WarningConfiguredUnit { get; set; }

		[FieldName("warning-nanoseconds")]
		public long? WarningNanoseconds { get; set; }

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundInterval"/> class.
		/// </summary>
		public RoundInterval() : base()
		{

		}

		/// <summary>
		/// Creates a new instance of the <see cref="API.Resources.RoundInterval"/> class.
		/// </summary>
		public RoundInterval(string name, RoundType roundType, short expectedIntervalConfiguredDuration, string expectedIntervalConfiguredUnit, short warningConfiguredDuration, string warningConfiguredUnit)
		{
			Name = name;
			RoundType = roundType;
			// The short arguments fill nullable properties, so after this constructor both
			// durations are non-null and always serialized by VariableString().
			ExpectedIntervalConfiguredDuration = expectedIntervalConfiguredDuration;
			ExpectedIntervalConfiguredUnit = expectedIntervalConfiguredUnit;
			WarningConfiguredDuration = warningConfiguredDuration;
			WarningConfiguredUnit = warningConfiguredUnit;
		}

		#region IUpdatable

		string IUpdatable.VariableString()
		{
			return VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return VariableString(fields);
		}

		internal new string VariableString()
		{
			StringBuilder sb = new StringBuilder();
			// Null or empty values are skipped, so an empty resource yields an empty string. Only
			// Name is URI-escaped; unit strings and the round type id are appended as they are.
			if (!string.IsNullOrEmpty(Name)) { sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name)); }
			// For example, a duration of 15 appends "&expected-interval-configured-duration=15".
			if (ExpectedIntervalConfiguredDuration != null) { sb.AppendFormat("&expected-interval-configured-duration={0}", ExpectedIntervalConfiguredDuration.Value.ToString()); }
			if (!string.IsNullOrEmpty(ExpectedIntervalConfiguredUnit)) { sb.AppendFormat("&expected-interval-configured-unit={0}", ExpectedIntervalConfiguredUnit); }
			if (!string.IsNullOrEmpty(RoundType?.Id)) { sb.AppendFormat("&round-type={0}", RoundType.Id); }
			if (WarningConfiguredDuration != null) { sb.AppendFormat("&warning-configured-duration={0}", WarningConfiguredDuration.Value.ToString()); }
			if (!string.IsNullOrEmpty(WarningConfiguredUnit)) { sb.AppendFormat("&warning-configured-unit={0}", WarningConfiguredUnit); }

			return sb.ToString();
		}

		internal new string VariableString(params string[] fields)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var field in fields)
			{
				// Output follows the order of fields, a repeated name is appended again, and
				// unknown names add nothing. There are no null checks here: a null Name makes
				// Uri.EscapeDataString throw ArgumentNullException.
				if (field == "Name") { sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name)); }
				// Calling .Value on an unset nullable throws InvalidOperationException.
				if (field == "ExpectedIntervalConfiguredDuration") { sb.AppendFormat("&expected-interval-configured-duration={0}", ExpectedIntervalConfiguredDuration.Value.ToString()); }
				if (field == "ExpectedIntervalConfiguredUnit") { sb.AppendFormat("&expected-interval-configured-unit={0}", ExpectedIntervalConfiguredUnit); }
				// A null RoundType formats as an empty value, giving "&round-type=".
				if (field == "RoundType") { sb.AppendFormat("&round-type={0}", RoundType?.Id); }
				if (field == "WarningConfiguredDuration") { sb.AppendFormat("&warning-configured-duration={0}", WarningConfiguredDuration.Value.ToString()); }
				if (field == "WarningConfiguredUnit") { sb.AppendFormat("&warning-configured-unit={0}", WarningConfiguredUnit); }
			}

			return sb.ToString();
		}

		#endregion

		#region Statics

		/// <summary>
		/// Gets the URL fragment for this Resource type.
		/// </summary>
		internal static new string Path
		{
			get
			{
				return "round-intervals";
			}
		}

		#endregion

		#region Overrides

		public override string GetApiVersion(Version bribeVexVersion)
		{
			// The same value is returned for any bribeVexVersion.
			return "internal";
		}

		#endregion
	}
}
