/*
 * Declares the service contracts the mobile code depends on: server sign-in that holds an API
 * connection and the current staff, key-based settings, image loading and creation through binary
 * data with a shared cache, and map image loading by binary data id.
 */
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Xamarin.Forms;

namespace Mobile.Base
{ 
	//**************************************
	// IAuthService
	//**************************************
	public interface IAuthService
	{
		ApiConnection ApiConnection { get; }
		Staff CurrentStaff { get; set; }
		System.Threading.Tasks.Task<bool> SignIn(string serverUrl, string username, string password);
		System.Threading.Tasks.Task SignOut();
	}

	//**************************************
	// ISettingsService
	//**************************************
	public interface ISettingsService
	{
		bool IsManagedSetting(string key);
		string GetValue(string key);
		void SetValue(string key, string value);
	}

	#region IBinaryDataService

	public interface IBinaryDataService
	{
		/// <summary>
		/// A concurrent dictionary, so the cache may be read and filled from several threads at
		/// once.
		/// </summary>
		System.Collections.Concurrent.ConcurrentDictionary<string, ImageSource> BinaryDataCache { get; }

		void ClearCache();

		System.Threading.Tasks.Task<ImageSource> LoadBinaryDataImage(string binaryDataId);

		System.Threading.Tasks.Task<string> CreateBinaryData(byte[] photoBytes, string contentType, string originalFileName);
	} 
	#endregion

	#region IMapService

	public interface IMapService
	{
		System.Threading.Tasks.Task<string> LoadMapImage(string binaryDataId);
	} 

	#endregion
}
