/*
 * Holds a single body text as a resource and renders it as a URL-encoded body pair. The pair is
 * produced either on its own or as the only selectable field of a partial update.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
   /// <summary>
   /// This Resource is for looking up and confirming what the message was (a text message response) if it was converted from Speech to Text on the Telephony.
   /// </summary>
   [Serializable()]
   [ElementType("message-text")]
   public class MessageText : Resource, IUpdatable
   {
      [FieldName("body")]
      [RequiredField()]
      public string Body { get; set; }

      /// <summary>
      /// This constructor is internal, so code outside the assembly must supply a body through the
      /// public constructor.
      /// </summary>
      internal MessageText() { }

      public MessageText(string body)
      {
         Body = body;
      }

      #region Public Static

      internal static string Path
      {
         get { return "message-texts"; }
      }

      #endregion Public Static

      #region Public Methods

      public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }

      #endregion Public Methods

      #region Internal Methods

      string IUpdatable.VariableString()
      {
         return VariableString();
      }

      string IUpdatable.VariableString(params string[] fields)
      {
         return VariableString(fields);
      }

      /// <summary>
      /// A null body is sent as empty. Body "a b" gives "body=a%20b" with no leading '&amp;', while
      /// the partial form below starts its pair with '&amp;'.
      /// </summary>
      internal string VariableString()
      {
         var sb = new StringBuilder();
         sb.AppendFormat("body={0}", System.Uri.EscapeDataString(Body ?? string.Empty));

         return sb.ToString();
      }

      internal string VariableString(params string[] fields)
      {
         var sb = new StringBuilder();
         foreach (var field in fields)
         {
            // Only the exact name "Body" is recognised. Other names add nothing, and repeating
            // "Body" repeats the pair.
            if (field == "Body")
            {
               sb.AppendFormat("&body={0}", System.Uri.EscapeDataString(Body ?? string.Empty));
            }
         }
         return sb.ToString();
      }

      #endregion Internal Methods
   }
}
