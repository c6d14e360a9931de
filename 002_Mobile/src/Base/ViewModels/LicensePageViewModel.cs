/*
 * Shows the third-party dependency list read from an embedded dependencies.json resource and
 * offers a close action that navigates back. Initialize parses the JSON array into LicenseInfo
 * entries, and the command and its fixed CLOSE label are exposed for a page to bind.
 */
using Mobile.Base.Models;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Mobile.Base.ViewModels
{
    public class LicensePageViewModel : BaseViewModel, IInitialize
    {
        readonly INavigationService _navigationService;

        private List<LicenseInfo> thirdPartyLicenses;
        public List<LicenseInfo> ThirdPartyLicenses
        {
            get => thirdPartyLicenses;
            set => SetProperty(ref thirdPartyLicenses, value);
        }

        public DelegateCommand ActionCommand { get; set; }
        public string ActionName { get => "CLOSE"; }

        public LicensePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            ActionCommand = new DelegateCommand(async () =>
            {
                await CloseAsync();
            });
        }

        public void Initialize(INavigationParameters parameters)
        {
            ThirdPartyLicenses = new List<LicenseInfo>();
            var json = LoadDependenciesJson();
            // The resource must be a JSON array of objects, each holding Name, SourceUrl,
            // LicenseName and LicenseUrl. If an item lacks one of these, the indexer yields null
            // and the ToString call throws.
            var arr = JArray.Parse(json);
            foreach (var licenseToken in arr)
            {
                ThirdPartyLicenses.Add(new LicenseInfo(licenseToken["Name"].ToString(), licenseToken["SourceUrl"].ToString(), licenseToken["LicenseName"].ToString(), licenseToken["LicenseUrl"].ToString()));
            }
        }

        private string LoadDependenciesJson()
        {
            var assembly = GetType().Assembly;
            // The resource name is the assembly name plus .dependencies.json. If no such resource
            // exists, GetManifestResourceStream returns null and the StreamReader constructor
            // throws.
            using (StreamReader sr = new StreamReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".dependencies.json")))
            {
                string json = sr.ReadToEnd();
                return json;
            }
        }

        private async Task CloseAsync()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
