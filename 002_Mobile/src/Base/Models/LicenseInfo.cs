/*
 * Holds one license entry: a software name and URL with its license name and URL, filled by the
 * constructor and writable afterwards.
 */
namespace Mobile.Base.Models
{
    public class LicenseInfo
    {
        public string SoftwareName { get; set; }
        public string SoftwareUrl { get; set; }
        public string LicenseName { get; set; }
        public string LicenseUrl { get; set; }

        public LicenseInfo(string softwareName, string softwareUrl, string licenseName, string licenseUrl)
        {
            SoftwareName = softwareName;
            SoftwareUrl = softwareUrl;
            LicenseName = licenseName;
            LicenseUrl = licenseUrl;
        }
    }
}
