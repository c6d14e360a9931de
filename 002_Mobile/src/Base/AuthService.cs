using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.API.Serializers;
using Microsoft.AppCenter.Analytics;
using Mobile.Base.PushNotifications;

namespace Mobile.Base
{
    /// <summary>
    /// Handles the authentication to any new API and a standard SignOut is also handled here.
    /// This is ment to be extended for specific functionality.
    /// </summary>
    public abstract class AuthService : IAuthService
    {
        /// <summary>
        /// While true, ApiConnection reads as null so no new request starts on a connection being
        /// torn down.
        /// </summary>
        protected bool signingOut;
        protected ApiConnection apiConnection;
        public ApiConnection ApiConnection
        {
            get => signingOut ? null : apiConnection;
            protected set => apiConnection = value;
        }
        public Staff CurrentStaff { get; set; }

        /// <summary>
        /// Starts a new session with the provided ServerUrl
        /// </summary>
        /// <param name="serverUrl">The server url</param>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <returns>True if successfully authenticated</returns>
        public virtual async Task<bool> SignIn(string serverUrl, string username, string password)
        {
            // An existing connection counts as signed in only if its own site is up; the passed
            // url and credentials are then ignored.
            if (ApiConnection != null)
            {
                if (await ApiConnection.IsSiteUp(ApiConnection.BaseUrl))
                    return true;

                return false;
            }

            // The constructor reports a failed login through the out flag rather than throwing.
            var connection = new ApiConnection(serverUrl, username, password, out var unauthenticated)
            {
                Serializer = new JsonSerializer()
            };
            if (unauthenticated)
            {
                connection.Dispose();
                return false;
            }

            // Only the first staff record is requested, with plain ids and the listed fields.
            var args = new ApiCollectionConvention<Staff>(ApiSort.None, 1)
            {
                SelectString = "id,name, department.id, department.name, current-location.id, current-location.name",
                UseEncodedIds = false
            };

            try
            {
                CurrentStaff = (await Staff.LoadByRequest(connection, args)).Data;
            }
            catch (Exception e)
            {
                // The url and connection are attached to the exception data for crash reports
                // before rethrowing.
                e.Data["AuthServiceUrl"] = serverUrl;
                e.Data["ApiConnection"] = connection;
                connection.Dispose();
                throw;
            }


            Analytics.TrackEvent("LogInSuccess");
            // The connection is kept only after the staff load succeeds, so a failed load leaves
            // no half signed-in session.
            ApiConnection = connection;
            return true;
        }

        /// <summary>
        /// Signs the CurrentStaff out if valid and clears their session and removes the ApiConnection
        /// </summary>
        public virtual async Task SignOut()
        {
            try
            {
                // Set first so ApiConnection reads null for other callers during sign out; the
                // finally always disposes and clears it, even if a step throws.
                signingOut = true;
                Analytics.TrackEvent("LogOut");

                // Stored credentials are wiped before any network call so they are gone even if
                // the server sign out fails.
                BaseSettings.BribeVexUsername = "";
                BaseSettings.BribeVexPassword = "";

                if (PushNotificationService.Instance != null)
                    PushNotificationService.Instance.DisassociateToken(true);

                if (CurrentStaff != null)
                {
                    // Uses the field because the property returns null while signing out.
                    await CurrentStaff.SignOut(apiConnection);
                    CurrentStaff = null;
                }
            }
            finally
            {
                apiConnection?.Dispose();
                ApiConnection = null;
                signingOut = false;
            }
        }
    }
}
