using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
   /// <summary>
   /// Holds everything needed to send a new message. Both constructors call initialize, so every
   /// recipient list is non-null and starts empty.
   /// </summary>
   public class MessageProperties
   {
      /// <summary>
      /// The initial body's text message.
      /// </summary>
      public string Body { get; set; }

      /// <summary>
      /// This is an BribeVex Internal Use Only field.
      /// </summary>
      public byte[] AttachmentData { get; private set; }

      /// <summary>
      /// This is an BribeVex Internal Use Only field.
      /// </summary>
      public string AttachmentLinkText { get; private set; }

      /// <summary>
      /// This is an BribeVex Internal Use Only field. (A binary file that has a message that has been spoken, BLOB)
      /// </summary>
      public BinaryData Audio { get; set; }

      /// <summary>
      /// The Created Date Time of when the message was given its ID; typically when it is Sent (not Saved or Drafted).
      /// </summary>
      public ApiDateTime CreatedDateTime { get; set; }

      /// <summary>
      /// Only Peg-Towers can set this!
      /// </summary>
      public bool? IsDisplayableOnFamilyViewBoard { get; set; }

      [Obsolete("Removed in LBI 5.5.")]
      public bool? IsFamilyMessage { get; set; }

      /// <summary>
      /// True = Highly Important
      /// </summary>
      public bool? IsHighPriority { get; set; }

      /// <summary>
      /// The Milestone associated with the Message.
      /// </summary>
      public Milestone MileStone { get; set; }

      /// <summary>
      /// The email addresses that this message should go to. This is a required field upon creation.
      /// </summary>
      public List<string> ToEmailAddresses { get; protected set; }

      /// <summary>
      /// The Device Groups (List or Remote)(one or more Device Group(s)) are who the messages will go to.
      /// </summary>
      public List<Group> ToGroups { get; protected set; }

      /// <summary>
      /// The Email addresses that were created manually (to allow a message to receive a reply if outside of BribeVex) will be seen as this.
      /// This could be a string[], but to keep this closer to normal messages, it has been left as a string.
      /// </summary>
      [Obsolete("Removed in LBI 5.5.")]
      public List<string> ToPagers { get; protected set; }

      /// <summary>
      /// The To Sensors (one or more Pegs(s)) are who the messages will go to.
      /// </summary>
      [Obsolete("Removed in LBI 5.5.")]
      public List<Sensor> ToSensors { get; protected set; }

      /// <summary>
      /// The To Staff (one or more Staff member(s)) are who the messages will go to.
      /// </summary>
      public List<Staff> ToStaff { get; protected set; }

      /// <summary>
      /// The To Voceras (one or more Vocera User(s)) are who the messages will go to.
      /// </summary>
      [Obsolete("Removed in LBI 5.5.")]
      public List<string> ToVoceraUsers { get; protected set; }

      /// <summary>
      /// Reference for WorkFlow Status
      /// </summary>
      public WorkFlowEntity WorkFlowEntity { get; set; }

      /// <summary>
      /// The Basic Define structure for a Message to contain everything it needs to be successful.
      /// </summary>
      /// <param name="body">the Message Text to display to the recipient.</param>
      public MessageProperties(string body)
      {
         Body = body;
         // initialize must run in every constructor, because GetVariables and GetCreateString call
         // ForEach and Count on the lists without null checks.
         initialize();
      }

      /// <summary>
      /// The Basic Define structure for an Inline-Image Message to contain everything it needs to be successful.
      /// </summary>
      /// <param name="body">the Message Text to display to the recipient.</param>
      /// <param name="attachmentData">Inline Attachment</param>
      /// <param name="attachmentLinkText">Inline Attachment Url</param>
      public MessageProperties(string body, byte[] attachmentData, string attachmentLinkText)
      {
         Body = body;
         // Any non-null attachment, even an empty array, makes Message.Create use the multipart
         // path.
         AttachmentData = attachmentData;
         AttachmentLinkText = attachmentLinkText;
         initialize();
      }

      #region Private Functions

      private void initialize()
      {
         ToEmailAddresses = new List<string>();
         ToGroups = new List<Group>();
         ToStaff = new List<Staff>();
         ToPagers = new List<string>();
         ToSensors = new List<Sensor>();
         ToVoceraUsers = new List<string>();
      }

      #endregion Private Functions

      #region Internal Functions

      /// <summary>
      /// Builds the fields for the multipart post. Each recipient list is one entry holding a list
      /// of strings, which the client sends as one part per item under the repeated key.
      /// </summary>
      internal System.Collections.Generic.Dictionary<string, object> GetVariables()
      {
         var result = new Dictionary<string, object>();

         result.Add("body", Body);
         // The link text and attachment bytes are always added, even when they are null.
         result.Add("attachment-link-text", AttachmentLinkText);
         result.Add("attachment-file", AttachmentData);
         if ((Audio != null) && !string.IsNullOrEmpty(Audio.Id))
         {
            result.Add("audio", Audio.Id);
         }
         if (CreatedDateTime != null)
         {
            result.Add("created", CreatedDateTime.ToString());
         }
         if (IsDisplayableOnFamilyViewBoard.HasValue)
         {
            // bool.ToString gives "True" or "False" with a capital letter.
            result.Add("is-displayable-on-family-view-board", IsDisplayableOnFamilyViewBoard.Value.ToString());
         }
         if (IsFamilyMessage.HasValue)
         {
            result.Add("is-family-message", IsFamilyMessage.Value.ToString());
         }
         if (IsHighPriority.HasValue)
         {
            result.Add("is-high-priority", IsHighPriority.Value.ToString());
         }
         if (MileStone != null)
         {
            result.Add("milestone", MileStone.Id);
         }
         result.Add("to-email", ToEmailAddresses);
         result.Add("to-groups", ToGroups.Select(x => x.Id).ToList());
         result.Add("to-staff", ToStaff.Select(x => x.Id).ToList());
         result.Add("to-pagers", ToPagers);
         result.Add("to-sensors", ToSensors.Select(x => x.Id).ToList());
         result.Add("to-vocera-users", ToVoceraUsers);
         if ((WorkFlowEntity != null) && !string.IsNullOrEmpty(WorkFlowEntity.Id))
         {
            result.Add("work-flow-taggable", WorkFlowEntity.Id);
         }

         return result;
      }

      /// <summary>
      /// Builds the URL-encoded body for a plain post. Body must be non-null, which Message.Create
      /// already checks.
      /// </summary>
      internal string GetCreateString()
      {
         var sb = new StringBuilder();
         sb.AppendFormat("body={0}", System.Uri.EscapeDataString(Body));
         if ((Audio != null) && !string.IsNullOrEmpty(Audio.Id))
         {
            sb.AppendFormat("&audio={0}", Audio.Id);
         }
         if (CreatedDateTime != null)
         {
            sb.AppendFormat("&created={0}", CreatedDateTime.ToString());
         }
         if (IsDisplayableOnFamilyViewBoard.HasValue)
         {
            sb.AppendFormat("&is-displayable-on-family-view-board={0}", IsDisplayableOnFamilyViewBoard.Value.ToString());
         }
         if (IsFamilyMessage.HasValue)
         {
            sb.AppendFormat("&is-family-message={0}", IsFamilyMessage.Value.ToString());
         }
         if (IsHighPriority.HasValue)
         {
            sb.AppendFormat("&is-high-priority={0}", IsHighPriority.Value.ToString());
         }
         if (MileStone != null)
         {
            sb.AppendFormat("&milestone={0}", MileStone.Id);
         }
         // Each recipient list becomes a repeated key, for example two emails x and y give
         // "&to-email=x&to-email=y". Empty lists are left out entirely.
         if (ToEmailAddresses.Count > 0)
         {
            sb.AppendFormat("&to-email={0}", string.Join("&to-email=", ToEmailAddresses.Select(x => System.Uri.EscapeDataString(x))));
         }
         if (ToGroups.Count > 0)
         {
            sb.AppendFormat("&to-groups={0}", string.Join("&to-groups=", ToGroups.Select(x => System.Uri.EscapeDataString(x.Id))));
         }
         if (ToStaff.Count > 0)
         {
            sb.AppendFormat("&to-staff={0}", string.Join("&to-staff=", ToStaff.Select(x => System.Uri.EscapeDataString(x.Id))));
         }
         if (ToPagers.Count > 0)
         {
            sb.AppendFormat("&to-pagers={0}", string.Join("&to-pagers=", ToPagers.Select(x => System.Uri.EscapeDataString(x))));
         }
         if (ToSensors.Count > 0)
         {
            sb.AppendFormat("&to-sensors={0}", string.Join("&to-sensors=", ToSensors.Select(x => System.Uri.EscapeDataString(x.Id))));
         }
         if (ToVoceraUsers.Count > 0)
         {
            sb.AppendFormat("&to-vocera-users={0}", string.Join("&to-vocera-users=", ToVoceraUsers.Select(x => System.Uri.EscapeDataString(x))));
         }
         if ((WorkFlowEntity != null) && !string.IsNullOrEmpty(WorkFlowEntity.Id))
         {
            // Unlike the recipient ids, the workflow id is written without escaping.
            sb.AppendFormat("&work-flow-taggable={0}", WorkFlowEntity.Id);
         }

         return sb.ToString();
      }

      #endregion Internal Functions
   }
}
