/*
 * Represents a message status with a name, and offers three fixed statuses, archived, new and
 * read, both as ready-made instances and as loads. The static properties build a fresh object with
 * a set id and name on each read. The Load* methods pass the matching id and an optional
 * collection convention to the inherited Load helper.
 */
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
   [System.Serializable()]
   [ElementType("message-status")]
   public class MessageStatus : Resource
   {
      [FieldName("name")]
      public string Name { get; protected set; }

      #region Public Static

      internal static string Path
      {
         get { return "message-statuses"; }
      }

      /// <summary>
      /// Each get builds a new instance, so two reads never return the same reference.
      /// </summary>
      public static MessageStatus Archived
      {
         get { return new MessageStatus(){ Id = "archived", Name = "Archived"}; }
      }

      public static MessageStatus New
      {
         get { return new MessageStatus(){ Id = "new", Name = "New"}; }
      }

      public static MessageStatus Read
      {
         get { return new MessageStatus(){ Id = "read", Name = "Read"}; }
      }

      /// <summary>
      /// This loads all Message Statuses of type "Archived"
      /// </summary>
      [ApiMethod("/api/2.0/rest/message-statuses/archived", ApiRequestType.Get)]
      public static Task<BribeVexDataResponse<MessageStatus>> LoadArchived(IApiConnection connection, ApiCollectionConvention<MessageStatus> convention = null)
      {
         // This id string matches the last segment of the route in the attribute above, and the
         // same holds for the other two loads.
         return Load<MessageStatus>(connection, "archived", convention);
      }

      /// <summary>
      /// This loads all Message Statuses of type "New"
      /// </summary>
      [ApiMethod("/api/2.0/rest/message-statuses/new", ApiRequestType.Get)]
      public static Task<BribeVexDataResponse<MessageStatus>> LoadNew(IApiConnection connection, ApiCollectionConvention<MessageStatus> convention = null)
      {
         return Load<MessageStatus>(connection, "new", convention);
      }

      /// <summary>
      /// This loads all Message Statuses of type "Read"
      /// </summary>
      [ApiMethod("/api/2.0/rest/message-statuses/read", ApiRequestType.Get)]
      public static Task<BribeVexDataResponse<MessageStatus>> LoadRead(IApiConnection connection, ApiCollectionConvention<MessageStatus> convention = null)
      {
         return Load<MessageStatus>(connection, "read", convention);
      }

      #endregion Public Static

      #region Overrides

      /// <summary>
      /// Returns the name, which is null when no name was filled in.
      /// </summary>
      public override string ToString()
      {
         return Name;
      }

      #endregion Overrides
   }
}
