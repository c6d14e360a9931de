/*
 * Fetches image bytes for a binary-data id through the signed-in API connection, turns them into
 * an ImageSource cached by id, and returns an embedded placeholder when there is no connection, no
 * id, a non-OK response or any error.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Mobile.Base
{
    public class BinaryDataService : IBinaryDataService
    {
        /// <summary>
        /// Must be set before LoadBinaryDataImage runs, because the cache lookup and store go
        /// through this shared instance; if it is null the exception is caught and the placeholder
        /// is returned.
        /// </summary>
        public static IBinaryDataService Instance { get; set; }
        protected IAuthService AuthService { get; set; }

        public ConcurrentDictionary<string, ImageSource> BinaryDataCache { get; private set; } = new ConcurrentDictionary<string, ImageSource>();

        public BinaryDataService(IAuthService authService)
        {
            AuthService = authService;
        }

        public async Task<ImageSource> LoadBinaryDataImage(string binaryDataId)
        {
            ImageSource image = null;
            try
            {

                // Skips the download when signed out, when the id is empty, or on a cache hit, in
                // which case image already holds the cached value.
                if (AuthService.ApiConnection != null && !string.IsNullOrEmpty(binaryDataId) &&
                    !Instance.BinaryDataCache.TryGetValue(binaryDataId, out image))
                {
                    // Note that we cannot use normal API request as they only return the metadata for BinaryData
                    var response = await AuthService.ApiConnection.HttpClient?.Get(
                        $"{AuthService.ApiConnection.BaseUrl}/api/2.0/rest/binary-data/{binaryDataId}.data");
                    if (response?.HttpCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            // The factory builds a fresh stream over the same bytes each time it
                            // is called, so the cached source can be opened more than once.
                            image = ImageSource.FromStream(() => new System.IO.MemoryStream(response.Content));
                            Instance.BinaryDataCache[binaryDataId] = image;
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            // Placeholder results are not cached, so a later call for the same id tries the
            // download again.
            if (image == null)
            {
                var assemblyName = GetType().Assembly.GetName().Name;
                image = ImageSource.FromResource($"{assemblyName}.Images.no_image_available.jpeg");
            }

            return image;
        }

        public void ClearCache()
        {
            BinaryDataCache.Clear();
        }

        public virtual Task<string> CreateBinaryData(byte[] photoBytes, string contentType, string originalFileName)
        {
            throw new NotImplementedException();
        }
    }
}
