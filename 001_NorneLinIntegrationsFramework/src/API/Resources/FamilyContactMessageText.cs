using System;
using System.Text;


namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>FamilyContactMessageText</c> class represents the client side data object used to send and receive data about
	/// a message text to and from BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed nondeletable.
	/// </remarks>
	[Serializable, ElementType("family-contact-message-text")]
	public class FamilyContactMessageText : Resource, IUpdatable
	{
		/// <summary>
		/// The text of the message.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("body"), RequiredField]
		public string Body { get; set; }

		/// <summary>
		/// The reference object for the work flow application of the message text.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("work-flow-application"), RequiredField]
		public WorkFlowApplication WorkFlowApplication { get; set; }

		/// <summary>
		/// Constructs an empty <c>FamilyContactMessageText</c> object.
		/// </summary>
		public FamilyContactMessageText() : base()
		{
		}

		/// <summary>
		/// Constructs a <c>FamilyContactMessageText</c> object.
		/// </summary>
		/// <param name="body">The text of the message.</param>
		/// <param name="workFlowApplication">The reference object for the work flow application of the message text.</param>
		public FamilyContactMessageText(string body, WorkFlowApplication workFlowApplication) : base()
		{
			Body = body;
			WorkFlowApplication = workFlowApplication;
		}

		string IUpdatable.VariableString()
		{
			return this.VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return this.VariableString(fields);
		}

		internal string VariableString()
		{
			// The full form's first pair has no leading '&', while the field list form below
			// prefixes every pair with '&'.
			StringBuilder builder = new StringBuilder();

			// Required fields
			builder.AppendFormat("body={0}", System.Uri.EscapeDataString(Body));
			// WorkFlowApplication must be set, because its Id is always read.
			builder.AppendFormat("&work-flow-application={0}", WorkFlowApplication.Id);

			return builder.ToString();
		}

		internal string VariableString(params string[] fields)
		{
			StringBuilder builder = new StringBuilder();

			foreach (var field in fields)
			{
				if (field == "Body")
				{
					builder.AppendFormat("&body={0}", System.Uri.EscapeDataString(Body));
				} 
				// These are separate ifs rather than else-if, so each name is checked against both
				// cases. Unknown names add nothing.
				if (field == "WorkFlowApplication")
				{
					builder.AppendFormat("&work-flow-application={0}", WorkFlowApplication.Id);
				}
			}

			return builder.ToString();
		}

		internal static string Path
		{
			// The path differs from the class name and points at the quick-pick message
			// collection.
			get { return "family-contact-quick-pick-messages"; }
		}

		/// <summary>
		/// Retrieves the minimum BribeVex api version needed in order to use this resource.
		/// </summary>
		/// <param name="bribeVexVersion">The version of BribeVex being used, if it was obtained from the BribeVex top-level URL. If null, the default BribeVexVersion configuration value is used.</param>
		/// <returns>A string containing the minimum BribeVex api version needed in order to use the API endpoints attached to this resource.</returns>
		public override string GetApiVersion(Version bribeVexVersion)
		{
			return "internal";
		}
	}
}
