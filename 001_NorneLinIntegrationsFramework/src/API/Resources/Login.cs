/*
 * Models a login that ties a username to a staff member and builds form-encoded create or update
 * strings for the logins endpoint. The password can be written from outside but read only inside
 * the class or derived classes, so it leaves the object only through the update strings.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("login")]
    public class Login : Resource, IUpdatable, IActivatable
    {
        #region Constructors

        public Login() : base() { }

        public Login(string username, Staff staff) : base()
        {
            Username = username;
            Staff = staff;
        }

        #endregion Constructors

        #region Properties - Serializable

        [FieldName("staff")]
        [RequiredField]
        public Staff Staff { get; set; }
        [RequiredField]
        [FieldName("username")]
        public string Username { get; set; }
        /// <summary>
        /// Protected getter: outside code can set a password but can never read it back.
        /// </summary>
        [FieldName("password")]
        public string Password { protected get; set; }
        [FieldName("security-identifier")]
        public string SecurityIdentifier { get; set; }
        /// <summary>
        /// Protected setter: IsSystemUser can be assigned only inside this type or a derived type,
        /// and neither VariableString overload writes it.
        /// </summary>
        [FieldName("system-user")]
        public bool? IsSystemUser { get; protected set; }

        #endregion Properties - Serializable

        #region Methods - API Formatting

        #region Updatable Methods

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Unlike the other resources here, the string starts with "username=" and has no leading
        /// ampersand. Staff and Username are required: a null Staff throws NullReferenceException,
        /// and a null Username makes EscapeDataString throw. Password and SecurityIdentifier are
        /// skipped when null or empty.
        /// </summary>
        internal string VariableString()
        {
            var result = new System.Text.StringBuilder();

            result.AppendFormat("username={0}", System.Uri.EscapeDataString(Username));
            result.AppendFormat("&staff={0}", Staff.Id);
            if (!String.IsNullOrEmpty(Password))
            {
                result.AppendFormat("&password={0}", System.Uri.EscapeDataString(Password));
            }
            if (!String.IsNullOrEmpty(SecurityIdentifier))
            {
                result.AppendFormat("&security-identifier={0}", System.Uri.EscapeDataString(SecurityIdentifier));
            }

            return result.ToString();
        }

        /// <summary>
        /// Field keys do not all match property names: "Name" emits username and "StaffId" emits
        /// staff. Each pair starts with an ampersand. A named Password or SecurityIdentifier must
        /// be non-null, or the escape call throws.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            var result = new System.Text.StringBuilder();

            foreach (var field in fields)
            {
                if (field == "Name")
                    result.AppendFormat("&username={0}", System.Uri.EscapeDataString(Username));
                if (field == "StaffId")
                    result.AppendFormat("&staff={0}", Staff.Id);
                if (field == "Password")
                    result.AppendFormat("&password={0}", System.Uri.EscapeDataString(Password));
                if (field == "SecurityIdentifier")
                    result.AppendFormat("&security-identifier={0}", System.Uri.EscapeDataString(SecurityIdentifier));
            }

            return result.ToString();
        }

        #endregion Updatable Methods

        #endregion Methods - API Formatting

        #region URL Properties

        internal static string Path
        {
            get
            {
                return "logins";
            }
        }

        #endregion URL Properties

        #region "To-String" Methods

        public override string ToString()
        {
            return Username;
        }

        #endregion "To-String" Methods
    }
}
