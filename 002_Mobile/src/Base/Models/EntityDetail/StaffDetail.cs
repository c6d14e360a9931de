/*
 * Extends the shared entity detail with staff contact fields. The communication device text
 * depends on the name of the staff member's primary communication method, and most methods also
 * need an identifier looked up in the external references under a key specific to that method.
 */
using NorneLin.Integrations.Framework.API.Resources;

namespace Mobile.Base.Models.EntityDetail
{
    public class StaffDetail : EntityDetail
    {

        public string PrimaryLocationName { get; set; }
        public string CommunicationDevice { get; set; }
        public string Email { get; set; }
        public string PhoneEmail { get; set; }

        public StaffDetail(Staff staff) : base(staff)
        {
            // Falls back to an empty string when the staff member has no primary location.
            PrimaryLocationName = staff.PrimaryLocation?.Name ?? "";
            CommunicationDevice = GetCommunicationDevice(staff);
            Email = staff.Email;
            // Prefers the cellphone email and uses PhoneEmail when that is null or empty.
            PhoneEmail = !string.IsNullOrEmpty(staff.CellphoneEmail) ? staff.CellphoneEmail : staff.PhoneEmail;
        }

        private string GetCommunicationDevice(Staff staff)
        {
            // Names must match exactly and are case-sensitive, and an unknown or missing method
            // gives null. For device methods the result is "(Name) id", e.g. Vocera with
            // vocera-user-id "u42" gives "(Vocera) u42". Pager returns the pager number alone,
            // with no prefix.
            switch (staff.PrimaryCommunicationMethod?.Name)
            {
                case "Ascom":
                    return "(" + staff.PrimaryCommunicationMethod?.Name + ") " + GetStaffExternalRef(staff, "ascom-device-id");
                case "Cisco Phone":
                    return "(" + staff.PrimaryCommunicationMethod?.Name + ") " + GetStaffExternalRef(staff, "cisco-phone-mac-address");
                case "Ekahau Pager":
                    return "(" + staff.PrimaryCommunicationMethod?.Name + ") " + GetStaffExternalRef(staff, "ekahau-pager-id");
                case "Twilio SMS":
                    return "(" + staff.PrimaryCommunicationMethod?.Name + ") " + GetStaffExternalRef(staff, "twilio-sms-number");
                case "Vocera":
                    return "(" + staff.PrimaryCommunicationMethod?.Name + ") " + GetStaffExternalRef(staff, "vocera-user-id");
                case "Pager":
                    return staff.PagerNumber;
            }

            return null;
        }
        
        private string GetStaffExternalRef(Staff staff, string externalRefKey)
        {
            // A missing key yields an empty string, so the caller's result keeps its trailing
            // space, e.g. "(Ascom) ".
            if (staff.ExternalReferences.ContainsKey(externalRefKey))
            {
                return staff.ExternalReferences[externalRefKey];
            }

            return "";
        }
    }
}
