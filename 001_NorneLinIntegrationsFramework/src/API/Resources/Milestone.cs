using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
   [Serializable()]
   [ElementType("milestone")]
   public class Milestone : Resource, IUpdatable
   {
      public Milestone()
          : base()
      {
         // The rules list is created in both constructors so it is never null after construction.
         MilestoneEndRules = new BribeVexList<RuleDescription>();
      }

      /// <summary>
      /// This constructor does not chain to base(), unlike the parameterless one.
      /// </summary>
      public Milestone(string name, int order, string shortName, WorkFlowApplication workFlowApplication)
      {
         Name = name;
         Order = order;
         ShortName = shortName;
         WorkFlowApplication = workFlowApplication;
         MilestoneEndRules = new BribeVexList<RuleDescription>();
      }

      #region Public Static

      internal static string Path { get { return "work-flow/milestones"; } }

      #endregion Public Static

      #region Properties

      /// <summary>
      /// Capacity of Milestone
      /// </summary>
      [FieldName("capacity")]
      public int? Capacity { get; set; }

      /// <summary>
      /// Color of Milestone in UI
      /// </summary>
      [FieldName("color")]
      public string Color { get; set; }

      /// <summary>
      /// Warning level of Milestone capacity. Tablet will change color to red when reached.
      /// </summary>
      [FieldName("capacity-warning")]
      public int? CapacityWarning { get; set; }

      /// <summary>
      /// Icon of Milestone in UI
      /// </summary>
      [FieldName("icon")]
      public string Icon { get; set; }

      /// <summary>
      /// Gets or sets the name.
      /// </summary>
      /// <value>The name.</value>
      [FieldName("name")]
      [RequiredField()]
      public string Name { get; set; }

      /// <summary>
      /// This field has been removed and no longer has any affect.
      /// </summary>
      [FieldName("optional")]
      [Obsolete("Removed in version 5.0")]
      public bool? IsOptional { get; set; }

      /// <summary>
      /// This field has been removed and no longer has any affect.
      /// </summary>
      [FieldName("order")]
      [Obsolete("Removed in version 5.0")]
      public int? Order { get; set; }

      /// <summary>
      /// Gets or sets the short name.
      /// </summary>
      /// <value>The short name.</value>
      [FieldName("short-name")]
      [RequiredField()]
      public string ShortName { get; set; }

      /// <summary>
      /// Gets or sets the work flow application.
      /// </summary>
      /// <value>The work flow application.</value>
      [FieldName("work-flow-application")]
      [RequiredField()]
      public WorkFlowApplication WorkFlowApplication { get; set; }

      /// <summary>
      /// Rules that once completed will cause the Milestone to Exit.
      /// </summary>
      [FieldName("milestone-end-rules")]
      public BribeVexList<RuleDescription> MilestoneEndRules { get; protected set; }

      /// <summary>
      /// A Rule that determines whether or not to add this Milestone when WorkFlow is created.
      /// </summary>
      [FieldName("milestone-start-trigger-rule")]
      public RuleDescription MilestoneStartTriggerRule { get; protected set; }

      #endregion Properties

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
      /// Name, ShortName and WorkFlowApplication must all be set, or the escaping or the Id access
      /// throws.
      /// </summary>
      internal string VariableString()
      {
         var sb = new StringBuilder();

         sb.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));
         // Order is always written, even when null, which formats as an empty value, "&order=".
         sb.AppendFormat("&order={0}", Order.ToString());
         sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
         sb.AppendFormat("&work-flow-application={0}", WorkFlowApplication.Id);
         if (Capacity.HasValue)
         {
            sb.AppendFormat("&capacity={0}", Capacity.ToString());
         }
         if (CapacityWarning.HasValue)
         {
            sb.AppendFormat("&capacity-warning={0}", CapacityWarning.ToString());
         }
         if (IsOptional.HasValue)
         {
            // Obsolete fields are still sent when they have a value.
            sb.AppendFormat("&optional={0}", IsOptional.ToString());
         }
         if (!string.IsNullOrEmpty(Color))
         {
            sb.AppendFormat("&color={0}", System.Uri.EscapeDataString(Color));
         }
         if (!string.IsNullOrEmpty(Icon))
         {
            sb.AppendFormat("&icon={0}", System.Uri.EscapeDataString(Icon));
         }

         return sb.ToString();
      }

      /// <summary>
      /// Field names are matched case-sensitively against property names, and each pair is given a
      /// leading '&amp;'. Unknown names are skipped.
      /// </summary>
      internal string VariableString(params string[] fields)
      {
         var sb = new StringBuilder();
         foreach (var field in fields)
         {
            if (field == "Name")
            {
               sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            }
            else if (field == "Order")
            {
               sb.AppendFormat("&order={0}", Order.ToString());
            }
            else if (field == "ShortName")
            {
               sb.AppendFormat("&short-name={0}", System.Uri.EscapeDataString(ShortName));
            }
            else if (field == "WorkFlowApplication")
            {
               sb.AppendFormat("&work-flow-application={0}", WorkFlowApplication.Id);
            }
            else if (field == "Capacity")
            {
               // A null Capacity is written as an empty value here, whereas the full body leaves
               // it out.
               sb.AppendFormat("&capacity={0}", Capacity.ToString());
            }
            else if (field == "CapacityWarning")
            {
               sb.AppendFormat("&capacity-warning={0}", CapacityWarning.ToString());
            }
            else if (field == "IsOptional")
            {
               sb.AppendFormat("&optional={0}", IsOptional.ToString());
            }
            else if (field == "Color")
            {
               sb.AppendFormat("&color={0}", System.Uri.EscapeDataString(Color ?? string.Empty));
            }
            else if (field == "Icon")
            {
               sb.AppendFormat("&icon={0}", System.Uri.EscapeDataString(Icon ?? string.Empty));
            }
         }
         return sb.ToString();
      }

      #endregion Internal Methods
   }
}
