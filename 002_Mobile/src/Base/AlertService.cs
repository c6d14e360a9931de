/*
 * Decides whether the current staff may clear an alert, keeps a bindable count of urgent open
 * alerts, and reacts to incoming events. The async GetClearAuthorized loads a trimmed staff record
 * and hands it to the synchronous overload, which checks role authorizations and, for
 * authorization 33, asks StaffInAlertLocation to compare locations. HandleEvent refreshes the
 * counter on the main thread for urgent alerts and, for newly created ones, opens the alert detail
 * page unless the topmost page opts out through DontInterruptWithAlertEventsAttribute.
 */
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Events;
using NorneLin.Integrations.Framework.API.Resources;
using Mobile.Base.Models;
using Prism.AppModel;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Xamarin.Forms;
using Timer = System.Timers.Timer;

namespace Mobile.Base
{
    /// <summary>
    /// Marker for page classes that HandleEvent checks with Attribute.IsDefined on the topmost
    /// page's type; that lookup also finds it on a base class, so derived pages share the opt-out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DontInterruptWithAlertEventsAttribute : Attribute 
    {
    }

    public class AlertService : BindableBase
    {
        public static AlertService Instance { get; set; }

        private INavigationService NavigationService { get; set; }
        /// <summary>
        /// Passed unchanged as the templateProperties navigation parameter when HandleEvent opens
        /// the alert detail page, so it is null there if never set.
        /// </summary>
        public ITemplateProperties TemplateProperties { get; set; }
        private IAuthService AuthService { get; set; }

        private int urgentAlertMessageCounter = 0;

        public int UrgentAlertMessageCounter
        {
            get => urgentAlertMessageCounter;
            set => SetProperty(ref urgentAlertMessageCounter, value);
        }

        public AlertService(
            INavigationService navigationService,
            IAuthService authService)
        {
            this.AuthService = authService;
            NavigationService = navigationService;
        }

        //if authorization id 33 is in the list then staff must be at the location or a child location of the alert location
        public async Task<bool> GetClearAuthorized(AlertDetail alertDetail)
        {
            if (this.AuthService?.ApiConnection is null || alertDetail is null )
            {
                return false;
            }

            // Requests only what the overload and StaffInAlertLocation read: current location id,
            // location types and parent hierarchy, plus role authorizations filtered to ids 12 and
            // 33.
            ApiCollectionConvention<Staff> getStaffConvention = new ApiCollectionConvention<Staff>(ApiSort.None, 1, "0")
            {
                SelectString = "current-location.id,current-location.location-types.id,current-location.parent-hierarchy.id,security-roles.authorizations.filter(id eq 12 or id eq 33)",
                UseEncodedIds = false
            };

            var staffResponse = await Staff.LoadByRequest(this.AuthService.ApiConnection, getStaffConvention);
            // Any status other than OK yields false.
            if (staffResponse.HttpCode == System.Net.HttpStatusCode.OK)
            {
                Staff currentStaff = staffResponse.Data;
                return GetClearAuthorized(currentStaff, alertDetail);
            }
            return false;
        }

        /// <summary>
        /// Roles are checked in order and the first grant wins: a role holding 12 grants at once, a
        /// role holding 33 grants only if the location test passes. Example: roles [A with 33, B
        /// with 12] and staff elsewhere, so A fails the location test, the loop continues and B
        /// returns true. No roles gives false.
        /// </summary>
        public bool GetClearAuthorized(Staff currentStaff, AlertDetail alertDetail)
        {
            if (currentStaff == null || alertDetail is null)
            {
                return false;
            }

            foreach (var role in currentStaff.SecurityRoles)
            {
                //authorization 12 is edit any alert
                if (role.Authorizations.Exists(x => x.Id == "12")) //if you have authorization 12, you can access the alert
                {
                    return true;
                }
                if (role.Authorizations.Exists(x => x.Id == "33")) //if you have authorization 33 you can clear
                {
                    if (StaffInAlertLocation(currentStaff, alertDetail))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first present target is tested, in the order entity location, alerting
        /// location, alerting area; a mismatch there returns false without trying the others.
        /// Example: entity at L5, staff at L9 whose ParentHierarchy holds L5, so the result is
        /// true.
        /// </summary>
        public bool StaffInAlertLocation(Staff currentStaff, AlertDetail alertDetail)
        {
            if (currentStaff is null || currentStaff.CurrentLocation?.Id is null)
            {
                return false;
            }

            if (alertDetail.Alert.AlertingEntity?.CurrentLocation?.Id is not null)
            {
                if (currentStaff.CurrentLocation.Id == alertDetail.Alert.AlertingEntity.CurrentLocation.Id ||
                    (currentStaff.CurrentLocation.ParentHierarchy != null &&
                    currentStaff.CurrentLocation.ParentHierarchy.Exists(x => x.Id == alertDetail.Alert.AlertingEntity.CurrentLocation.Id)))//is a child location of the alerting body's current location
                {
                    return true;
                }
            }
            else if (alertDetail.Alert.AlertingLocation?.Id is not null)
            {
                if (currentStaff.CurrentLocation.Id == alertDetail.Alert.AlertingLocation.Id ||
                    (currentStaff.CurrentLocation.ParentHierarchy != null &&
                    currentStaff.CurrentLocation.ParentHierarchy.Exists(x => x.Id == alertDetail.Alert.AlertingLocation.Id)))//is a child location of the alerting location
                {
                    return true;
                }
            }
            else if (alertDetail.Alert.AlertingArea?.Id is not null)
            {
                // The area case compares the area id with the staff location's type ids, not with
                // location ids.
                if (currentStaff.CurrentLocation.LocationTypes.Exists(x => x.Id == alertDetail.Alert.AlertingArea.Id)) //is the same area type of the alerting area
                {
                    return true;
                }
            }
            return false;
        }

        public async Task UpdateUrgentAlertCounter()
        {
            if (this.AuthService?.ApiConnection is null)
            {
                return;
            }
            ApiCollectionConvention<Alert> alertCounterOptions = new ApiCollectionConvention<Alert>(ApiSort.None, 0, "0")
            {
                SelectString = "totalCount",
                FilterString = "urgent eq true"
            };
            var alertsResponse = await Alert.GetMyOpenAlerts(this.AuthService.ApiConnection, alertCounterOptions);
            if (alertsResponse.Success)
            {
                // On an unsuccessful response the counter keeps its old value and no message is
                // sent.
                UrgentAlertMessageCounter = alertsResponse.TotalCount;
                // Subscribers receive this service as sender and can read
                // UrgentAlertMessageCounter from it.
                MessagingCenter.Send(this, "UrgentAlertCountUpdated");
            }
        }

        /// <summary>
        /// Handle incomming bribevex event, generate an in app notification if necessary
        /// </summary>
        /// <param name="ev"></param>
        public void HandleEvent(BribevexEvent ev)
        {
            // Taken before the hop to the main thread, so the opt-out check uses the page that was
            // topmost when the event arrived.
            Page currentPage = PageUtility.Instance.GetTopmostPage();
            if (ev?.EventResource is Alert alert)
            {
                if((alert?.IsUrgent ?? false) && this.AuthService.ApiConnection is not null)
                {
                    // The counter refreshes for any event type on an urgent alert, but only a
                    // created event navigates.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await UpdateUrgentAlertCounter();
                        if (ev.EventType == "created" &&
                            !Attribute.IsDefined(currentPage.GetType(), typeof(DontInterruptWithAlertEventsAttribute)))
                        {
                            var parameters = new NavigationParameters();
                            parameters.Add("alertId", alert.Id);
                            parameters.Add("templateProperties", TemplateProperties);
                            await NavigationService.NavigateAsync(nameof(Views.AlertDetailPage), parameters);
                        }
                    });
                }
            }
        }
    }
}
