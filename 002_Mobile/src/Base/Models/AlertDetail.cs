/*
 * Wraps an Alert as a bindable display model and derives from it the urgency and escalation flags,
 * an escalation status text and the location strings for the UI. Only Alert, LocationName and
 * LocationLabel raise change notifications through SetProperty. The other values are computed on
 * each read, so bound views do not refresh them when Alert is replaced.
 */
using System;
using NorneLin.Integrations.Framework.API.Resources;
using Prism.Mvvm;

namespace Mobile.Base.Models
{
    public partial class AlertDetail : BindableBase
    {
        private Alert alert;
        private string locationName;
        private string locationLabel;

        public Alert Alert
        {
            get => alert;
            set => SetProperty(ref alert, value);
        }


        public bool ShowUrgentIndicator => Alert.IsUrgent;
        /// <summary>
        /// Urgency takes precedence, so at most one of the two indicators is true. For example, an
        /// urgent alert at FirstEscalation shows only the urgent indicator.
        /// </summary>
        public bool ShowEscalatedIndicator => !Alert.IsUrgent && (Alert.CurrentStage == AlertStage.FirstEscalation || Alert.CurrentStage == AlertStage.SecondEscalation);

        public bool AllowClear { get; set; }

        /// <summary>
        /// Uses the stored escalation date for the current stage, converted to local time and
        /// formatted with the "g" short date and time pattern. Any stage other than the two
        /// escalations gives an empty string.
        /// </summary>
        public string EscalationStatus
        {
            get
            {
                if (Alert.CurrentStage == AlertStage.FirstEscalation)
                {
                    return $"First Escalation, at {Alert.FirstEscalationDate.DateTimeOffset.ToLocalTime():g}";
                }

                if (Alert.CurrentStage == AlertStage.SecondEscalation)
                {
                    return $"Second Escalation, at {Alert.SecondEscalationDate.DateTimeOffset.ToLocalTime():g}";
                }

                return "";
            }
        }

        public string LocationLabel
        {
            get => locationLabel;
            set => SetProperty(ref locationLabel, value);
        }

        public string LocationName
        {
            get => locationName;
            set => SetProperty(ref locationName, value);
        }

        /// <summary>
        /// True only when the alert has a telemetry type but does not require a corrective action.
        /// </summary>
        public bool OptionalCorrectiveAction => Alert.TelemetryType != null && !Alert.RequiresCorrectiveAction;

        /// <summary>
        /// Alert is assigned before the two location values are computed.
        /// </summary>
        public AlertDetail(Alert alert)
        {
            Alert = alert;
            LocationName = GetLocationName();
            LocationLabel = GetLocationLabel();
        }
    }
}
