/*
 * Drives the alert detail page. InitializeAsync reads the alert id from the navigation parameters
 * and loads that alert with a fixed field list and plain ids. It then asks AlertService whether
 * the user may clear the alert, which also decides whether the corrective action box is shown.
 * ClearCommand validates the entered corrective action, clears the alert through the API,
 * refreshes the urgent alert counter and navigates back. Errors appear as a dialog on the topmost
 * page.
 */
using Mobile.Base.Models;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Prism.Commands;
using Prism.Navigation;
using Task = System.Threading.Tasks.Task;

namespace Mobile.Base.ViewModels
{
    public class AlertDetailPageViewModel : BaseViewModel, IInitializeAsync
    {
        public static class NavigationParams
        {
            public const string AlertId = "alertId";
            public const string TemplateProperties = "templateProperties";
        }

        // Long ids, so the alert's location ids compare with the staff ids in GetClearAuthorized.
        private const string AlertSelect = "id,name,message,urgent,created,current-stage,first-escalation-date,second-escalation-date,requires-corrective-action,telemetry-type.id,telemetry-type.name," +
            "alerting-entity.id,alerting-entity.name,alerting-entity.current-location.id,alerting-entity.current-location.name,alerting-location.id,alerting-location.name,alerting-area.id,alerting-area.name";

        private readonly INavigationService _navigationService;
        private AlertDetail alertDetail;
        private string correctiveAction;
        private bool showCorrectiveAction;

        public AlertDetail AlertDetail
        {
            get => alertDetail;
            set => SetProperty(ref alertDetail, value);
        }

        public string CorrectiveAction
        {
            get => correctiveAction;
            set => SetProperty(ref correctiveAction, value);
        }

        public bool ShowCorrectiveAction
        {
            get => showCorrectiveAction;
            set => SetProperty(ref showCorrectiveAction, value);
        }

        /// <summary>
        /// Each read of the property builds a new command. Both commands run through AllowOneAction
        /// from the base class.
        /// </summary>
        public DelegateCommand BackCommand => new DelegateCommand(async () =>
        {
            await AllowOneAction(() => _navigationService.GoBackAsync());
        });

        public DelegateCommand ClearCommand => new DelegateCommand(async () =>
        {
            await AllowOneAction(ClearAsync);
        });

        public AlertDetailPageViewModel(INavigationService navigationService, IAuthService authService)
        {
            _navigationService = navigationService;
            AuthService = authService;
        }

        public async Task InitializeAsync(INavigationParameters parameters)
        {
            // Template properties are optional; the loading indicator is shown only when they are
            // passed.
            parameters.TryGetValue(NavigationParams.TemplateProperties, out ITemplateProperties templateProperties);
            // Without an id or an API connection the page stays empty and AlertDetail remains
            // null.
            if (!parameters.TryGetValue(NavigationParams.AlertId, out string alertId) || AuthService.ApiConnection == null)
                return;

            if (templateProperties != null) templateProperties.ShowLoading = true;
            try
            {
                var convention = ApiCollectionConvention<Alert>.Default;
                convention.UseEncodedIds = false;
                convention.SelectString = AlertSelect;
                var response = await ResourceBasic.Load<Alert>(AuthService.ApiConnection, alertId, convention);
                // Both a failed call and an empty result show the error. The finally block still
                // hides the loading indicator.
                if (!response.Success || response.Data == null)
                {
                    await ShowError($"Failed to load alert. HttpCode: {response.HttpCode}");
                    return;
                }

                var detail = new AlertDetail(response.Data);
                detail.AllowClear = await AlertService.Instance.GetClearAuthorized(detail);
                // The corrective action box needs clear permission plus either a required or an
                // optional corrective action.
                ShowCorrectiveAction = detail.AllowClear && (detail.Alert.RequiresCorrectiveAction || detail.OptionalCorrectiveAction);
                AlertDetail = detail;
            }
            finally
            {
                if (templateProperties != null) templateProperties.ShowLoading = false;
            }
        }

        private async Task ClearAsync()
        {
            // Does nothing if the detail has not loaded or clearing was not allowed.
            if (AlertDetail?.AllowClear != true || AuthService.ApiConnection == null)
                return;

            // Whitespace-only text counts as missing. When the action is not required, an empty
            // entry is still accepted.
            if (AlertDetail.Alert.RequiresCorrectiveAction && string.IsNullOrWhiteSpace(CorrectiveAction))
            {
                await ShowError("A corrective action is required to clear this alert.", "Alert");
                return;
            }

            // The text is trimmed before sending, and null is passed when nothing was typed.
            var response = await AlertDetail.Alert.Clear(AuthService.ApiConnection, CorrectiveAction?.Trim());
            if (!response.Success)
            {
                await ShowError($"Failed to clear alert. HttpCode: {response.HttpCode}");
                return;
            }

            // Runs only after a successful clear, before navigating back.
            await AlertService.Instance.UpdateUrgentAlertCounter();
            await _navigationService.GoBackAsync();
        }

        private Task ShowError(string message, string title = "Error")
        {
            return PageUtility.Instance.GetTopmostPage().DisplayAlert(title, message, "OK");
        }
    }
}
