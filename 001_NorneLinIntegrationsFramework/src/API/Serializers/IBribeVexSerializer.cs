using System;
using System.Collections.Generic;
using NorneLin.Integrations.Framework.API.Events;

namespace NorneLin.Integrations.Framework.API.Serializers
{
    /// <summary>
    /// Defines the interface used to serialize and deserialize data from the web API.
    /// </summary>
    public interface IBribeVexSerializer
    {
        /// <summary>
        /// Gets the extension for resource url end-point Ex: JSON
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// Gets the content type which should be expected when using this serializer to parse data.
        /// </summary>
        string ContentType { get; }

        /// <summary>
        /// Gets or sets the BribeVex version number which the client is communicating with.
        /// </summary>
        Version BribeVexVersion { get; set; }

        /// <summary>
        /// Returns resource instance by deserializing the response data into a specific object.
        /// </summary>
        /// <param name="responseData">Response data.</param>
        ResourceBasic GetResource(string responseData);

        /// <summary>
        /// Returns list response which wraps resources and page count value.
        /// </summary>
        /// <param name="responseData">Response data.</param>
        ListResponse GetResources(string responseData);

        /// <summary>
        /// Returns a list response which wraps event queue and a status response.
        /// </summary>
        /// <param name="response">Response data.</param>
        /// <param name="decodeIds">If returned ids should be encoded or not</param>
        void ParseResponse(BribeVexResponse response, bool decodeIds = false);

        /// <summary>
        /// Parses the response data and returns a list of Bribevex events
        /// </summary>
        /// <param name="eventData">The json data</param>
        /// <returns></returns>
        List<BribevexEvent> GetEvents(string eventData);

        /// <summary>
        /// Serializes the resource into a requested payload format.
        /// </summary>
        /// <param name="resource">Resources instance to serialize.</param>
        string SerializeResource(Resource resource);

        /// <summary>
        /// Returns a list of resources into a requested payload format.
        /// </summary>
        /// <param name="list">List of resources instances to serialize.</param>
        string SerializeResources<T>(List<T> list) where T : Resource;
        
        /// <summary>
        /// Serializes the event into a requested payload format.
        /// </summary>
        /// <param name="events">Events to serialize.</param>
        /// <param name="clientId">Id of tha client connection</param>
        /// <param name="extraData">Object with data to use in serialization</param>
        string SerializeEvents(IEnumerable<BribevexEvent> events, Guid? clientId = null, object extraData = null);
    }
}
