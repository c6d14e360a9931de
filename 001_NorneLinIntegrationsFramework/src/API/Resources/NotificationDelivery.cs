/*
 * Represents one delivery of a notification to a staff member or address, by a communication
 * method, together with its current stage. Its three Mark* methods each post an empty body to a
 * fixed suffix of the delivery's by-id URL.
 */
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
   /// <summary>
   /// This is an BribeVex Internal Use Only entity.
   /// </summary>
   [System.Serializable()]
   [ElementType("notification-delivery")]
   public class NotificationDelivery : Resource
   {

      public NotificationDelivery()
      { }

      #region Public Static

      internal static string Path
      {
         get { return "notification-deliveries"; }
      }
      #endregion Public Static

      #region Properties

      [FieldName("communication-address")]
      public string CommunicationAddress { get; protected set; }

      [FieldName("communication-method")]
      public CommunicationMethod CommunicationMethod { get; protected set; }

      [FieldName("functional-role")]
      public FunctionalRole FunctionalRole { get; protected set; }

      [FieldName("notification")]
      public Notification Notification { get; protected set; }

      [FieldName("staff")]
      public Staff Staff { get; protected set; }

      [FieldName("stage")]
      public NotificationDeliveryStage Stage { get; protected set; }

      #endregion Properties

      #region Public Methods

      /// <summary>
      /// ValidateId runs before the URL is built from Id. For a by-id URL U and serializer
      /// extension json, the post goes to "U/mark-failed.json" with an empty body. MarkSent and
      /// MarkSuccess differ only in the suffix.
      /// </summary>
      public Task<BribeVexResponse> MarkFailed(IApiConnection connection)
      {
         ValidateId();

         return connection.Post(string.Format("{0}/mark-failed.{1}", connection.CreateByIdUrl<NotificationDelivery>(Id), connection.Serializer.Extension), string.Empty);
      }

      public Task<BribeVexResponse> MarkSent(IApiConnection connection)
      {
         ValidateId();

         return connection.Post(string.Format("{0}/mark-sent.{1}", connection.CreateByIdUrl<NotificationDelivery>(Id), connection.Serializer.Extension), string.Empty);

      }

      public Task<BribeVexResponse> MarkSuccess(IApiConnection connection)
      {
         ValidateId();

         return connection.Post(string.Format("{0}/mark-success.{1}", connection.CreateByIdUrl<NotificationDelivery>(Id), connection.Serializer.Extension), string.Empty);
      }

      #endregion Public Methods

      #region Overrides

      /// <summary>
      /// Returns "internal" whatever version is passed in.
      /// </summary>
      public override string GetApiVersion(System.Version bribeVexVersion) { return "internal"; }

      #endregion Overrides
   }
}
