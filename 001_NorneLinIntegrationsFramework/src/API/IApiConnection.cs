using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NorneLin.Integrations.Framework.API.Events;
using NorneLin.Integrations.Framework.API.Resources;
using NorneLin.Integrations.Framework.API.Serializers;
using NorneLin.Integrations.Framework.Http.Client;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Connection for communicating with the Bribevex API.
    /// </summary>
    public interface IApiConnection
    {
        /// <summary>
        /// The base URL of the API
        /// </summary>
        string BaseUrl { get; set; }

        /// <summary>
        /// Gets the BribeVex server version.
        /// </summary>
        /// <returns>API version.</returns>
        Version GetBribeVexVersion();

        /// <summary>
        /// Gets the BribeVex server version, and out parameter if an BribeVex authentication error.
        /// </summary>
        /// <param name="authenticationError">Out variable determining if an authentication error has occurred.</param>
        /// <returns>API version.</returns>
        Version GetBribeVexVersion(out bool authenticationError);

        /// <summary>
        /// Builds the URL for an API resource by the key name and value of the resource.
        /// </summary>
        /// <param name="keyName">Name of the key to use when creating the url route.</param>
        /// <param name="keyValue">Value of the key to use when creating the url route.</param>
        /// <typeparam name="T">Resource type to build the URL for.</typeparam>
        string CreateByKeyUrl<T>(string keyName, string keyValue = null);

        /// <summary>
        /// Gets the interface for HttpClient.
        /// </summary>
        IHttpClient HttpClient { get; }

        /// <summary>
        /// Gets the Character Data Handler.
        /// </summary>
        IApiCharacterHandler CharacterHandler { get; }

        /// <summary>
        /// Raises a paging event For the connection.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        void ApiPageRetrieved(ApiPagingEventArgs e);

        /// <summary>
        /// Gets or sets the Serializer use to serialize and de-serialize responses.
        /// </summary>
        IBribeVexSerializer Serializer { get; set; }

        /// <summary>
        /// Tests connection to BribeVex API.
        /// </summary>
        bool TestConnection();

        /// <summary>
        /// Creates event queue to listen for remote events.
        /// </summary>
        /// <param name="code">Types of events to listen for.</param>
        /// <param name="filter">Property values to return events for.</param>
        /// <param name="expand">Related  models to return with each event.</param>
        /// <param name="select">Properties to return with related or serialized value of objects.</param>
        /// <param name="longPollingSeconds">Amount of seconds to hold HTTP requests open waiting for events.</param>
        /// <param name="timeoutSeconds">Amount of seconds of inactivity before terminating event queue automatically. </param>
        /// <param name="retryCount">The amount of times to retry sending the request on failure.</param>
        /// <param name="useEncodedIds">If ids should be encoded on the returned resources</param>
        /// <returns>API response value.</returns>
        EventQueue CreateEventQueue(string code, string filter, string expand, string select, int longPollingSeconds, int timeoutSeconds, int retryCount, bool useEncodedIds = true);

        /// <summary>
        /// Builds the rest url.
        /// </summary>
        /// <param name="apiVersion">The version of the REST API to use.</param>
        /// <returns>API Url</returns>
        string RestUrl(string apiVersion);

        /// <summary>
        /// Builds the rest url.
        /// </summary>
        /// <param name="type">Resource type to build the url for.</param>
        /// <returns>API Url</returns>
        string RestUrl(Type type = null);

        /// <summary>
        /// Sends a multipart post request.
        /// </summary>
        /// <param name="url">Url to post to.</param>
        /// <param name="parameters">Dictionary of properties.</param>
        Task<BribeVexResponse> MultiPartPost(string url, Dictionary<string, object> parameters);

        /// <summary>
        /// Sends specific request to API.
        /// </summary>
        /// <param name="url">URL to request resources from.</param>
        /// <param name="content">Content of request to send.</param>
        /// <param name="retryCount">Retry count to use for the retry policy</param>
        /// <returns>API response value.</returns>
        Task<BribeVexResponse> Post(string url, string content, int retryCount = 0 );

        /// <summary>
        /// Builds the url for a single resource by type and id value of the resource.
        /// </summary>
        /// <param name="type">Type of the resource.</param>
        /// <param name="id">Id of the resource instance.</param>
        string CreateByIdTypeUrl(Type type, string id);

        /// <summary>
        /// Builds the url for a single resource by id value of the resource.
        /// </summary>
        /// <param name="id">Id of the resource instance.</param>
        /// <typeparam name="T">Type of the resource.</typeparam>
        string CreateByIdUrl<T>(string id);

        /// <summary>
        /// Returns an event queue response based on the specified Queue id.
        /// </summary>
        /// <param name="queueId">Queue id to listen for events from.</param>
        /// <param name="useEncodedIds">If ids should be encoded on the returned resources</param>
        /// <returns>API response value.</returns>
        Task<GetEventsReponse> GetEvents(string queueId, bool useEncodedIds = true);

        /// <summary>
        /// Builds the URL for a single resource by ID value and sets the expansion on the web service request.
        /// </summary>
        /// <param name="id">Id of the resource instance.</param> 
        /// <param name="conv">Optional parameter to use when specifying a select and expand on the returned objects.</param>
        /// <typeparam name="T">Type of the resource.</typeparam>
        string CreateByIdFullUrl<T>(string id, ApiCollectionConvention<T> conv = null) where T : ResourceBasic;

        /// <summary>
        /// Gets install-engine command.
        /// </summary>
        /// <returns></returns>
        string GetCommandSample();

        /// <summary>
        /// Sends a requests for a partial resource and deserializes the response into a specific instance of API object.
        /// for use when need to perform action on specific resource.
        /// </summary>
        /// <param name="url">Url of the resource to request.</param>
        /// <param name="convention"></param>
        /// <typeparam name="T">Type of resource to request.</typeparam>
        Task<BribeVexDataResponse<T>> GetResource<T>(string url, ApiCollectionConvention<T> convention) where T : Resource;

        /// <summary>
        /// Sends a requests for a partial resource and deserializes the response into a specific instance of API object.
        /// for use when need to perform action on specific resource.
        /// </summary>
        /// <param name="url">Url of the resource to request.</param>
        /// <param name="convention"></param>
        /// <typeparam name="T">Type of resource to request.</typeparam>
        Task<BribeVexDataListResponse<T>> GetResourceList<T>(string url, ApiCollectionConvention<T> convention) where T : Resource;
    }

    /// <summary>
    /// Handles characters that are not valid in API data.
    /// </summary>
    public interface IApiCharacterHandler
    {
        /// <summary>
        /// Checks whether a character is invalid.
        /// </summary>
        /// <param name="character">Character to check.</param>
        /// <param name="isMultiLine">Whether the value may span multiple lines.</param>
        bool IsInvalidCharacter(char character, bool isMultiLine = false);

        /// <summary>
        /// Checks whether a string contains an invalid character.
        /// </summary>
        /// <param name="input">String to check.</param>
        /// <param name="isMultiLine">Whether the value may span multiple lines.</param>
        bool ContainsInvalidCharacter(string input, bool isMultiLine = false);

        /// <summary>
        /// Replaces invalid characters in a string.
        /// </summary>
        /// <param name="input">String to clean.</param>
        /// <param name="replacementText">Text to replace invalid characters with.</param>
        /// <param name="isMultiLine">Whether the value may span multiple lines.</param>
        string ReplaceInvalidCharacters(string input, string replacementText, bool isMultiLine = false);
    }

    /// <summary>
    /// Interface for resources with custom attributes properties.
    /// </summary>
    public interface ICustomAttributes
    {
        /// <summary>
        /// List of user defined fields.
        /// </summary>
        BribeVexList<ResourceAttribute> Attributes { get; set; }
    }

    /// <summary>
    /// Interface that needs to be implemented in order to wrap a response into BribeVexResponse.
    /// </summary>
    public interface IBribeVexResponse
    {
        /// <summary>
        /// Returns true of false depending on the success of an operation performed on the server.
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// Returns Http status code of an operation performed on the server.
        /// </summary>
        HttpStatusCode? HttpCode { get; }

        /// <summary>
        /// Returns an optional exception value.
        /// </summary>
        Exception Exception { get; }

        /// <summary>
        /// Returns current serializer used to process all the requests and responses.
        /// </summary>
        IBribeVexSerializer Serializer { get; }
    }

    /// <summary>
    /// Interface for classes that support the multi post methods.
    /// </summary>
    public interface IMultipost
    {
        /// <summary>
        /// A method to create the multi post parameters
        /// </summary>
        /// <returns>the dictionary of multipart post parameters to use</returns>
        Dictionary<string, object> GetParameters();

        /// <summary>
        /// A method to create the multi post parameters
        /// </summary>
        /// <param name="fields">The properties which should be sent.</param>
        /// <returns>the dictionary of multipart post parameters to use</returns>
        Dictionary<string, object> GetParameters( params string[] fields );
    }

    /// <summary>
    /// Interface for resources with a assigned tag.
    /// </summary>
    public interface ITaggable
    {
        /// <summary>
        /// Assigned Tag/Sensor.
        /// </summary>
        Sensor AssignedTag { get; set; }
    }

    /// <summary>
    /// Interface for API classes that support the Update Method.
    /// </summary>
    public interface IUpdatable
    {
        /// <summary>
        /// Compiles the variable strings as an equals set.
        /// </summary>
        /// <returns>The compiled variable strings</returns>
        string VariableString();

        /// <summary>
        /// Compiles the variable strings as an equals set.
        /// </summary>
        /// <param name="fields">The properties to update.</param>
        /// <returns>The compiled variable strings</returns>
        string VariableString( params string[] fields );
    }

    /// <summary>
    /// Marker for resources that support Activate and Inactivate.
    /// </summary>
    public interface IActivatable
    {
    }

    /// <summary>
    /// Marker for resources that accept telemetry readings.
    /// </summary>
    public interface ITelemetry
    {
    }

    /// <summary>
    /// Marker for resources that support Move.
    /// </summary>
    public interface IMovable
    {
    }

    /// <summary>
    /// Enumeration to allow control over the underscore generator
    /// </summary>
    public enum WordSeparator
    {
        /// <summary>
        /// A hyphen based separation
        /// </summary>
        Hyphen,

        /// <summary>
        /// A camel based separation (example: testString)
        /// </summary>
        Camel,

        /// <summary>
        /// A Pascal based separation
        /// </summary>
        Pascal,

        /// <summary>
        /// An underscore based separation. This is default on and is our standard naming system.
        /// </summary>
        Underscore,
    }
}
