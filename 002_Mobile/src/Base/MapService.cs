/*
 * Fetches map images by binary-data id through the authenticated API connection and returns them
 * Base64-encoded, caching successful results in a static dictionary shared by every instance for
 * the life of the process.
 */
using NorneLin.Integrations.Framework.Http.Client;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace Mobile.Base
{
    public class MapService : IMapService
    {
        private static ConcurrentDictionary<string, string> mapImageDataCache = new ConcurrentDictionary<string, string>();
        private IAuthService AuthService { get; set; }

        public MapService()
        {
        }

        /// <summary>
        /// Unity picks this constructor; the parameterless one leaves AuthService null.
        /// </summary>
        [InjectionConstructor]
        public MapService(IAuthService authService)
        {
            this.AuthService = authService;
        }

        public async Task<string> LoadMapImage(string binaryDataId)
        {
            string imageData = "";
            // A null or empty id returns "" without a request, and a cache hit returns the stored
            // string. On a miss TryGetValue resets imageData to null, so a failed load returns
            // null; failures are not cached, so the next call retries.
            if (!string.IsNullOrEmpty(binaryDataId) && !mapImageDataCache.TryGetValue(binaryDataId, out imageData))
            {
                var dataResponse = await this.AuthService.ApiConnection.HttpClient.Get($"{AuthService.ApiConnection.BaseUrl}/api/2.0/rest/binary-data/{binaryDataId}.data");
                if (dataResponse.HttpCode == HttpStatusCode.OK)
                {
                    try
                    {
                        imageData = Convert.ToBase64String(dataResponse.Content);
                        mapImageDataCache[binaryDataId] = imageData;
                    }
                    catch (Exception exception)
                    {
                        Crashes.TrackError(exception);
                        // Errors are reported as a DisplayAlert message carrying a three-string
                        // tuple, for whichever subscriber shows it.
                        MessagingCenter.Send(this, "DisplayAlert", ("Error", $"Failed to parse map image data. MapId: {binaryDataId}", "OK"));
                    }
                }
                else
                {
                    MessagingCenter.Send(this, "DisplayAlert", ("Error",
                        $"Failed to load map image. MapId: {binaryDataId} HttpCode: {dataResponse.HttpCode}", "OK"));
                }
                return imageData;
            }
            else
            {
                return imageData;
            }
        }
    }
}
