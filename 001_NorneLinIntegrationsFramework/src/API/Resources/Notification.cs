/*
 * Models a notification as a read-only resource: its title and body, its creation time, and the
 * location, area, entity and par level that started it. It also holds its list of deliveries.
 * Every property has a protected setter, so outside code only reads them, and the type defines no
 * request methods of its own.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
   /// <summary>
   /// This is an BribeVex Internal Use Only entity.
   /// </summary>
   [Serializable()]
   [ElementType("notification")]
   public class Notification : Resource
   {
      /// <summary>
      /// Starts Deliveries as an empty list, so it is not null on a new instance before any data
      /// fills it.
      /// </summary>
      public Notification()
      {
         Deliveries = new BribeVexList<NotificationDelivery>();
      }

      #region Public Static

      internal static string Path
      {
         get { return "notifications"; }
      }
      #endregion Public Static

      #region Properties

      [FieldName("body")]
      public string Body { get; protected set; }

      [FieldName("created-time")]
      public ApiDateTime CreatedTime { get; protected set; }

      [FieldName("title")]
      public string Title { get; protected set; }

      [FieldName("initiator")]
      [Obsolete("This has been removed and replaced with Initiating* in BribeVex version 4.7.")]
      public Entity Initiator { get; protected set; }

      [FieldName("initiating-area")]
      public LocationType InitiatingArea { get; protected set; }

      [FieldName("initiating-entity")]
      public Entity InitiatingEntity { get; protected set; }

      [FieldName("initiating-location")]
      public Location InitiatingLocation { get; protected set; }

      [FieldName("initiating-par-level")]
      public ParLevel InitiatingParLevel { get; protected set; }

      [FieldName(@"location")]
      public Location Location { get; protected set; }

      [FieldName("deliveries")]
      public BribeVexList<NotificationDelivery> Deliveries { get; protected set; }

      #endregion Properties

      #region Public Methods

      public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }

      #endregion Public Methods

      #region Overrides

      /// <summary>
      /// Shows the title, which is null when no title was set.
      /// </summary>
      public override string ToString()
      {
         return Title;
      }

      #endregion Overrides
   }
}
