using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
   /// <summary>
   /// A class representing the history of WorkFlow Milestone steps(s).
   /// </summary>
   [Serializable()]
   [ElementType("milestone-step-history")]
   public class MilestoneStepHistory : Resource
   {
      /// <summary>
      /// Gets the entered time.
      /// </summary>
      /// <value>The entered time.</value>
      [FieldName("entered")]
      public ApiDateTime EnteredDateTime { get; protected set; }

      /// <summary>
      /// Gets the exited time.
      /// </summary>
      /// <value>The exited time.</value>
      [FieldName("exited")]
      public ApiDateTime ExitedDateTime { get; protected set; }

      /// <summary>
      /// Gets the name.
      /// </summary>
      /// <value>The name.</value>
      [FieldName("name")]
      [RequiredField()]
      public string Name { get; protected set; }

      /// <summary>
      /// Gets the type of the resulting action.
      /// </summary>
      /// <value>The type of the resulting action.</value>
      [FieldName("resulting-action-description")]
      public ResultingActionDescription ResultingActionDescription { get; protected set; }

      /// <summary>
      /// Gets the work flow milestone history.
      /// </summary>
      /// <value>The work flow milestone history.</value>
      [FieldName("work-flow-milestone-history")]
      public WorkFlowMilestoneHistory WorkFlowMilestoneHistory { get; protected set; }
   }
}
