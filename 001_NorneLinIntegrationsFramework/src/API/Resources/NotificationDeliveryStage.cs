/*
 * Names the stage of a notification delivery and provides four fixed stages, with ids "0" to "3".
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
   /// <summary>
   /// This is an BribeVex Internal Use Only entity.
   /// </summary>
   [System.Serializable()]
   [ElementType("notification-delivery-stage")]
   public class NotificationDeliveryStage : Resource
   {

      #region Properties

      [FieldName("name")]
      public string Name { get; protected set; }

      #endregion Properties

      #region Public Static
      /// <summary>
      /// Each of the four properties builds a fresh instance with its id and name on every read, so
      /// two reads never return the same reference.
      /// </summary>
      public static NotificationDeliveryStage New
      {
         get { return new NotificationDeliveryStage() { Id = "0", Name= "New" }; }
      }
      public static NotificationDeliveryStage Sent
      {
         get { return new NotificationDeliveryStage() { Id = "1", Name= "Sent" }; }
      }
      public static NotificationDeliveryStage Success
      {
         get { return new NotificationDeliveryStage() { Id = "2", Name= "Success" }; }
      }
      public static NotificationDeliveryStage Failure
      {
         get { return new NotificationDeliveryStage() { Id = "3", Name= "Failure" }; }
      }
      #endregion Public Static

      #region Overrides

      public override string ToString()
      {
         return Name;
      }

      #endregion Overrides
   }
}
