using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
	/// <summary>
	/// The <c>FamilyContact</c> class represents the client side data object used to send and receive data about
	/// a family contact to and from BribeVex.
	/// </summary>
	/// <remarks>
	/// Assumed nondeletable.
	/// </remarks>
	[Serializable, ElementType("family-contact")]
	public class FamilyContact : ReferenceResource, IUpdatable, IActivatable
	{
		/// <summary>
		/// The cellphone email address of the family contact.
		/// </summary>
		[FieldName("cellphone-email")]
		public string CellphoneEmail { get; set; }

		/// <summary>
		/// The reference object for the communication method of the family contact.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("communication-method"), RequiredField]
		public CommunicationMethod CommunicationMethod { get; set; }
		
		/// <summary>
		/// The email address of the family contact.
		/// </summary>
		[FieldName("email")]
		public string Email { get; set; }

		/// <summary>
		/// The first name of the family contact.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("first-name"), RequiredField]
		public string FirstName { get; set; }

		/// <summary>
		/// The last name of the family contact.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("last-name"), RequiredField]
		public string LastName { get; set; }
		
		/// <summary>
		/// The pager number of the family contact.
		/// </summary>
		[Obsolete("Removed in LBI 5.5. Use external references instead."), FieldName("pager-number")]
		public string PagerNumber { get; set; }

		/// <summary>
		/// The reference object for the patient that this family contact is associated to.
		/// </summary>
		/// <remarks>
		/// Required for saves.
		/// </remarks>
		[FieldName("patient"), RequiredField]
		public Patient Patient { get; set; }
		
		/// <summary>
		/// The phone number of the family contact.
		/// </summary>
		[FieldName("phone-number")]
		public string PhoneNumber { get; set; }

		/// <summary>
		/// The phone number email address of the family contact.
		/// </summary>
		[Obsolete("Removed in LBI 5.5. Use CellphoneEmail instead.")]
		[FieldName("phone-number-email")]
		public string PhoneNumberEmail { get; set; }

		/// <summary>
		/// The relationship of the family contact.
		/// </summary>
		[FieldName("relationship")]
		public string Relationship { get; set; }

		/// <summary>
		/// The reference object for the family view sensor that used the check in/out button to indentify this family contact.
		/// </summary>
		[FieldName("sensor")]
		public Sensor Sensor { get; set; }


		/// <summary>
		/// Constructs an empty <c>FamilyContact</c> object.
		/// </summary>
		public FamilyContact()
		{
		}
		
		/// <summary>
		/// Constructs a <c>FamilyContact</c> object with the specified communication method, names and patient.
		/// </summary>
		public FamilyContact(CommunicationMethod communicationMethod, string firstName, string lastName, Patient patient)
		{
			CommunicationMethod = communicationMethod;
			FirstName = firstName;
			LastName = lastName;
			Patient = patient;
		}
		
		string IUpdatable.VariableString()
		{
			return this.VariableString();
		}

		string IUpdatable.VariableString(params string[] fields)
		{
			return this.VariableString(fields);
		}

		internal override string VariableString()
		{
			// This starts empty instead of with base text, so every pair begins with '&'.
			StringBuilder builder = new StringBuilder();

			if (!string.IsNullOrEmpty(CellphoneEmail))
			{
				builder.AppendFormat("&cellphone-email={0}", System.Uri.EscapeDataString(CellphoneEmail));
			}
			
			// Required fields are always written. CommunicationMethod and Patient must be set,
			// because their Ids are read.
			builder.AppendFormat("&communication-method={0}", CommunicationMethod.Id);

			builder.AppendFormat("&first-name={0}", System.Uri.EscapeDataString(FirstName));

			builder.AppendFormat("&last-name={0}", System.Uri.EscapeDataString(LastName));

			builder.AppendFormat("&patient={0}", Patient.Id);

			if (!string.IsNullOrEmpty(Email))
			{
				builder.AppendFormat("&email={0}", System.Uri.EscapeDataString(Email));
			}

			if (!string.IsNullOrEmpty(PagerNumber))
			{
				builder.AppendFormat("&pager-number={0}", System.Uri.EscapeDataString(PagerNumber));
			}

			if (!string.IsNullOrEmpty(PhoneNumber))
			{
				builder.AppendFormat("&phone-number={0}", System.Uri.EscapeDataString(PhoneNumber));
			}

			if (!string.IsNullOrEmpty(PhoneNumberEmail))
			{
				builder.AppendFormat("&phone-number-email={0}", System.Uri.EscapeDataString(PhoneNumberEmail));
			}

			if (!string.IsNullOrEmpty(Relationship))
			{
				builder.AppendFormat("&relationship={0}", System.Uri.EscapeDataString(Relationship));
			}
			
			// Sensor is sent only when it is non-null and its Id is non-empty.
			if (Sensor != null && !string.IsNullOrEmpty(Sensor.Id))
			{
				builder.AppendFormat("&sensor={0}", Sensor.Id);
			}

			return builder.ToString();
		}

		internal override string VariableString(params string[] fields)
		{
			StringBuilder builder = new StringBuilder();

			foreach (var field in fields)
			{
				// Matching is on C# property names. An unknown name adds nothing, and values are
				// written without empty checks; an unset optional field is sent empty.
				if (field == "CellphoneEmail")
				{
					builder.AppendFormat("&cellphone-email={0}", System.Uri.EscapeDataString(CellphoneEmail ?? string.Empty));
				}
				else if (field == "CommunicationMethod")
				{
					builder.AppendFormat("&communication-method={0}", CommunicationMethod.Id);
				}
				else if (field == "FirstName")
				{
					builder.AppendFormat("&first-name={0}", System.Uri.EscapeDataString(FirstName));
				}
				else if (field == "LastName")
				{
					builder.AppendFormat("&last-name={0}", System.Uri.EscapeDataString(LastName));
				}
				else if (field == "Patient")
				{
					builder.AppendFormat("&patient={0}", Patient.Id);
				}
				else if (field == "Email")
				{
					builder.AppendFormat("&email={0}", System.Uri.EscapeDataString(Email ?? string.Empty));
				}
				else if (field == "PagerNumber")
				{
					builder.AppendFormat("&pager-number={0}", System.Uri.EscapeDataString(PagerNumber ?? string.Empty));
				}
				else if (field == "PhoneNumber")
				{
					builder.AppendFormat("&phone-number={0}", System.Uri.EscapeDataString(PhoneNumber ?? string.Empty));
				}
				else if (field == "PhoneNumberEmail")
				{
					builder.AppendFormat("&phone-number-email={0}", System.Uri.EscapeDataString(PhoneNumberEmail ?? string.Empty));
				}
				else if (field == "Relationship")
				{
					builder.AppendFormat("&relationship={0}", System.Uri.EscapeDataString(Relationship ?? string.Empty));
				}
				else if (field == "Sensor")
				{
					builder.AppendFormat("&sensor={0}", Sensor?.Id);
				}
			}

			return builder.ToString();
		}

		internal static string Path
		{
			get { return "family-contacts"; }
		}

		/// <summary>
		/// Retrieves the minimum BribeVex api version needed in order to use this resource.
		/// </summary>
		/// <param name="bribeVexVersion">The version of BribeVex being used, if it was obtained from the BribeVex top-level URL. If null, the default BribeVexVersion configuration value is used.</param>
		/// <returns>A string containing the minimum BribeVex api version needed in order to use the API endpoints attached to this resource.</returns>
		public override string GetApiVersion(Version bribeVexVersion)
		{
			// This always returns "internal", whatever bribeVexVersion is passed.
			return "internal";
		}
	}
}
