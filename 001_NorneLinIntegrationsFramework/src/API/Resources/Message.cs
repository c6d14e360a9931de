using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
   [System.Serializable()]
   [ElementType("message")]
   public class Message : Resource
   {
      public Message()
      { }

      public Message(string body)
      {
         Body = body;
      }

      /// <summary>
      /// This is an BribeVex Internal Use Only field. (A binary file that has a message that has been spoken, BLOB)
      /// </summary>
      [FieldName("audio")]
      public BinaryData Audio { get; protected set; }

      /// <summary>
      /// The initial body's text message.
      /// </summary>
      [FieldName("body")]
      [RequiredField()]
      [Multiline()]
      public string Body { get; protected set; }

      /// <summary>
      /// The Created Date Time of when the message was given its ID; typically when it is Sent (not Saved or Drafted).
      /// </summary>
      [FieldName("created")]
      public ApiDateTime CreatedDateTime { get; protected set; }

      /// <summary>
      /// The staff who is initiating the message and is considered the sender.
      /// </summary>
      [FieldName("from-staff")]
      public Staff FromStaff { get; protected set; }

      /// <summary>
      /// The Milestone associated with the Message. Currently, this field cannot be set in REST API for security purposes.
      /// </summary>
      [FieldName("milestone")]
      public Milestone MileStone { get; set; }

      /// <summary>
      /// This is an inheritable value that is optional to enter (not required). Better utilized for in-classes that do not require a Body message field to be known differently (such as a "Chat") 
      /// but still needs a proper body to retain.
      /// </summary>
      [FieldName("status")]
      public MessageStatus Status { get; protected set; }

      /// <summary>
      /// The email addresses that this message should go to. This is a required field upon creation.
      /// </summary>
      [FieldName("to-email-address")]
      [System.Obsolete("Removed in LBI 5.5. Use ToEmail instead.")]
      public string ToEmailAddress { get; protected set; }

      /// <summary>
      /// The email addresses that this message should go to.
      /// This could be a string[], but to keep this closer to normal messages, it has been left as a string.
      /// </summary>
      [FieldName("to-email")]
      public string ToEmail { get; protected set; }

      /// <summary>
      /// The Email addresses that were created manually (to allow a message to receive a reply if outside of BribeVex) will be seen as this.
      /// This could be a string[], but to keep this closer to normal messages, it has been left as a string.
      /// </summary>
      [FieldName("to-pager-number")]
      [System.Obsolete("Removed in LBI 5.5.")]
      public string ToPagerNumber { get; protected set; }

      /// <summary>
      /// The To Sensors (one or more Pegs(s)) are who the messages will go to.
      /// </summary>
      [FieldName("to-sensor")]
      [System.Obsolete("Removed in LBI 5.5.")]
      public Sensor ToSensor { get; protected set; }

      /// <summary>
      /// The To Staff (one or more Staff member(s)) are who the messages will go to.
      /// </summary>
      [FieldName("to-staff")]
      public Staff ToStaff { get; protected set; }

      /// <summary>
      /// The To Voceras (one or more Vocera User(s)) are who the messages will go to.
      /// </summary>
      [FieldName("to-vocera-user-id")]
      [System.Obsolete("Removed in LBI 5.5.")]
      public string ToVoceraUserID { get; protected set; }

      #region Public Static

      internal static string Path
      {
         get { return "messages"; }
      }

      /// <summary>
      /// This will create a Message with the information given in and with the information already given within the Properties class.
      /// </summary>
      /// <param name="properties">This set of Properties contains all Sendable properties that can be sent outside of BribeVex.</param>
      /// <remarks>In BribeVex Classic, this is the Send function. In Tablet Integtration Library, this is SendMessage.</remarks>
      [ApiMethod("/api/2.0/rest/messages", ApiRequestType.Post)]
      public static Task<BribeVexResponse> Create(IApiConnection connection, MessageProperties properties)
      {
         // Body is checked before any URL is built, so a blank message never reaches the
         // connection.
         if (properties == null)
         {
            throw new System.ArgumentNullException("properties");
         }

         if (string.IsNullOrEmpty(properties.Body))
         {
            throw new System.ArgumentException("Message body cannot be blank.");
         }

         // The URL is the REST root for Message plus "messages." and the serializer's extension,
         // for example a root ending in "/rest/" with extension "json" gives
         // ".../rest/messages.json".
         var url = string.Format("{0}messages.{1}", connection.RestUrl(typeof(Message)), connection.Serializer.Extension);
         // Attachment bytes cannot travel in a URL-encoded body, so any attachment switches the
         // call to a multipart post built from GetVariables. Otherwise the plain form string from
         // GetCreateString is sent.
         if (properties.AttachmentData != null)
         {
            return connection.MultiPartPost(url, properties.GetVariables());
         }
         return connection.Post(url, properties.GetCreateString());
      }

      /// <summary>
      /// Simply show that the message has been read.
      /// </summary>
      [ApiMethod("/api/2.0/rest/messages/{id:\\w+}/mark-read", ApiRequestType.Post)]
      public Task<BribeVexResponse> MarkAsRead(IApiConnection connection)
      {
         // Posts an empty body to the by-id URL. Unlike the NotificationDelivery calls, Id is not
         // validated here first.
         return connection.Post(string.Format("{0}/mark-read.{1}", connection.CreateByIdUrl<Message>(Id), connection.Serializer.Extension), string.Empty);
      }

      /// <summary>
      /// Simply move the message to the trash.
      /// </summary>
      [ApiMethod("/api/2.0/rest/messages/{id:\\w+}/trash", ApiRequestType.Post)]
      public Task<BribeVexResponse> Trash(IApiConnection connection)
      {
         return connection.Post(string.Format("{0}/trash.{1}", connection.CreateByIdUrl<Message>(Id), connection.Serializer.Extension), string.Empty);
      }

      /// <summary>
      /// Gets all the open Messages that are addressed to the logged on Staff as Staff.
      /// </summary>
      /// <param name="connection"></param>
      /// <returns></returns>
      [ApiMethod("/api/2.0/rest/messages/my/open", ApiRequestType.Get)]
      public static Task<BribeVexDataListResponse<Message>> GetMyOpenMessages(IApiConnection connection, ApiCollectionConvention<Message> convention = null)
      {
         // "my" takes the place of an id, which gives ".../messages/my/open.{ext}".
         return connection.GetResourceList<Message>(string.Format("{0}/open.{1}", connection.CreateByIdUrl<Message>("my"), connection.Serializer.Extension), convention);
      }

      [ApiMethod("/api/2.0/rest/messages/archive", ApiRequestType.Post)]
      public static Task<BribeVexResponse> ArchiveMessages(IApiConnection connection, Message[] messages)
      {
         // A null or empty array is rejected before any request is made.
         if (messages == null)
         {
            throw new System.ArgumentNullException("messages");
         }
         if (messages.Length == 0)
         {
            throw new System.ArgumentException("No messages passed in to be archived.");
         }
         // Every Id is validated before the request is sent, so one bad message stops the whole
         // batch with nothing posted.
         foreach (var message in messages)
         {
            message.ValidateId();
         }

         // The ids are sent as a single comma-joined value, for example ids "a", "b" become
         // messages=a%2Cb once the comma is escaped.
         var ids = string.Join(",", messages.Select(m => m.Id));
         return connection.Post(string.Format("{0}.{1}", connection.CreateByIdUrl<Message>("archive"), connection.Serializer.Extension), string.Format("messages={0}", System.Uri.EscapeDataString(ids)));
      }

      [ApiMethod("/api/2.0/rest/messages/my/open/archive", ApiRequestType.Post)]
      public static Task<BribeVexResponse> ArchiveMyOpenMessages(IApiConnection connection)
      {
         // "my/open" takes the place of an id, which gives ".../messages/my/open/archive.{ext}"
         // with an empty body.
         return connection.Post(string.Format("{0}/archive.{1}", connection.CreateByIdUrl<Message>("my/open"), connection.Serializer.Extension), string.Empty);
      }

      #endregion Public Static

      #region Overrides

      public override string ToString()
      {
         // Returns null when Body was never set.
         return Body;
      }

      #endregion Overrides
   }
}
