/*
 * Backs a popup menu of icons: a tap maps an action name to a page or to sign-out, then clears the
 * popup stack. The close command only clears the popup stack.
 */
using Mobile.Base;
using Mobile.Base.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;

namespace Mobile.Locate.ViewModels
{
	public class OptionsMenuPageViewModel : BaseViewModel
	{
		private readonly INavigationService navigationService;

		// commands
		public DelegateCommand<string> IconTapCommand { get; private set; }
		public DelegateCommand CloseCommand { get; private set; }

		// constructor
		public OptionsMenuPageViewModel(INavigationService navigationService, IAuthService authService)
		{
			this.navigationService = navigationService;
			AuthService = authService;

			IconTapCommand = new DelegateCommand<string>(async (actionName) => await OnIconTapped(actionName));
			CloseCommand = new DelegateCommand(async () => await AllowOneAction(CloseTapped));
		}

		// private methods
		private async Task CloseTapped()
		{
			await navigationService.ClearPopupStackAsync();
		}

		/// <summary>
		/// The switch matches string constants against an object, so null, other types or unlisted
		/// names match no case.
		/// </summary>
		private async Task OnIconTapped(object actionName)
		{
			await AllowOneAction(async () => 
			{
				switch (actionName)
				{
					case "Settings":
						await navigationService.NavigateAsync("SettingsPage");
						break;
					case "Favorites":
						await navigationService.NavigateAsync("FavoriteSearchesPage");
						break;
					case "Recent":
						await navigationService.NavigateAsync("RecentSearchesPage");
						break;
					case "Signout":
						await SignOut();
						break;
				}

				// Runs after every case, including unmatched names, so the popup always closes.
				await navigationService.ClearPopupStackAsync();
			});
		}

		private async Task SignOut()
		{
			await AuthService.SignOut();

			// Navigate to sign in page
			NavigationParameters navigationParams = new NavigationParameters
			{
				{ "templateProperties", TemplateProperties.Instance }
			};
			// After sign-out the absolute URI resets the stack to AuthPage, passing the shared
			// TemplateProperties instance along.
			await navigationService.NavigateAsync("app:///AuthPage", navigationParams);
		}
	}
}
