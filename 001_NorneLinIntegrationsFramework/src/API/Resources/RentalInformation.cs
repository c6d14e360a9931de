/*
 * Describes a rental of a piece of equipment as an API resource and turns it into form-encoded
 * parameter strings for create and update calls. The three-argument constructor fills the fields
 * marked RequiredField, and the IUpdatable members forward to two internal builders. The
 * parameterless builder emits every required field and each optional one that carries a value. The
 * field-list builder emits only the named fields and makes no null checks. Path supplies the
 * resource's URL segment.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Rental information API resource.
    /// </summary>
    [Serializable]
    [ElementType("rental-information")]
    public class RentalInformation : Resource, IUpdatable
    {
        /// <summary>
        /// The closed.
        /// </summary>
        [FieldName("closed")]
        public ApiDateTime Closed { get; set; }

        /// <summary>
        /// Whether to create a work order.
        /// </summary>
        [FieldName("create-work-order")]
        public bool? CreateWorkOrder { get; set; }

        /// <summary>
        /// The equipment in the rental.
        /// </summary>
        [FieldName("equipment")]
        [RequiredField]
        public Equipment Equipment { get; set; }

        /// <summary>
        /// The expiration day and time.
        /// </summary>
        [FieldName("expiration")]
        [RequiredField]
        public ApiDateTime Expiration { get; set; }

        /// <summary>
        /// The rate.
        /// </summary>
        [FieldName("rate")]
        public decimal? Rate { get; set; }

        /// <summary>
        /// The rate frequency.
        /// </summary>
        [FieldName("rate-frequency")]
        public TimeDurationUnit RateFrequency { get; set; }

        /// <summary>
        /// The rental company name.
        /// </summary>
        [FieldName("rental-company-name")]
        [RequiredField]
        public string RentalCompanyName { get; set; }

        /// <summary>
        /// The rental time.
        /// </summary>
        [FieldName("start")]
        public ApiDateTime Start { get; set; }

        /// <summary>
        /// The work order notification period.
        /// </summary>
        [FieldName("work-order-notification-period")]
        public int? WorkOrderNotificationPeriod { get; set; }

        /// <summary>
        /// The work order schedule.
        /// </summary>
        [FieldName("work-order-schedule")]
        public WorkOrderSchedule WorkOrderSchedule { get; set; }

        /// <summary>
        /// New rental information api resource.
        /// </summary>
        public RentalInformation()
        {
        }

        /// <summary>
        /// Sets only the three fields marked RequiredField; every optional field stays null until
        /// assigned.
        /// </summary>
        public RentalInformation(Equipment equipment, ApiDateTime expiration, string rentalCompanyName)
        {
            Equipment = equipment;
            Expiration = expiration;
            RentalCompanyName = rentalCompanyName;
        }

        /// <summary>
        /// Segment this resource adds to REST URLs.
        /// </summary>
        internal static string Path { get { return "rental-information"; } }

        /// <summary>
        /// The explicit interface members hand IUpdatable callers to the internal builders below,
        /// so both routes produce the same string.
        /// </summary>
        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Builds the full parameter string. Equipment and Expiration are written unconditionally,
        /// so both must be set or the call throws NullReferenceException. The first pair has no
        /// leading ampersand and each later pair adds one.
        /// </summary>
        internal string VariableString()
        {
            StringBuilder builder = new StringBuilder();
            // For Equipment.Id "42" and RentalCompanyName "A & B", the result begins
            // "equipment=42&expiration=" and later carries "&rental-company-name=A%20%26%20B".
            builder.AppendFormat("equipment={0}", Equipment.Id);
            builder.AppendFormat("&expiration={0}", Expiration.ToString());
            // A Closed value at or below ApiDateTime.Minimum is treated as unset and left out;
            // Start is handled the same way.
            if (Closed != null && Closed > ApiDateTime.Minimum)
            {
                builder.AppendFormat("&closed={0}", Closed.ToString());
            }
            if (CreateWorkOrder != null)
            {
                // A set flag is written as "True" or "False", the text bool.ToString gives.
                builder.AppendFormat("&create-work-order={0}", CreateWorkOrder.ToString());
            }
            if (Rate != null)
            {
                builder.AppendFormat("&rate={0}", Rate.ToString());
            }
            // The frequency is sent by Id only, and skipped when that Id is null or empty;
            // WorkOrderSchedule follows the same rule.
            if (RateFrequency != null && !string.IsNullOrEmpty(RateFrequency.Id))
            {
                builder.AppendFormat("&rate-frequency={0}", RateFrequency.Id);
            }
            if (!string.IsNullOrEmpty(RentalCompanyName))
            {
                // Only the company name passes through Uri.EscapeDataString; every other value is
                // appended as its ToString or Id text.
                builder.AppendFormat("&rental-company-name={0}", System.Uri.EscapeDataString(RentalCompanyName));
            }
            if (Start != null && Start > ApiDateTime.Minimum)
            {
                builder.AppendFormat("&start={0}", Start.ToString());
            }
            if (WorkOrderNotificationPeriod != null)
            {
                builder.AppendFormat("&work-order-notification-period={0}", WorkOrderNotificationPeriod.ToString());
            }
            if (WorkOrderSchedule != null && !string.IsNullOrEmpty(WorkOrderSchedule.Id))
            {
                builder.AppendFormat("&work-order-schedule={0}", WorkOrderSchedule.Id);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds a partial string from property names such as "Rate" or "Start". Every pair, the
        /// first included, starts with an ampersand. Names that match nothing are skipped, and a
        /// repeated name is emitted again. A null reference property such as Closed or Equipment
        /// throws here. An unset nullable such as Rate yields an empty value, for example
        /// "&amp;rate=".
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var field in fields)
            {
                if (field == "Equipment")
                {
                    builder.AppendFormat("&equipment={0}", Equipment.Id);
                }
                else if (field == "Expiration")
                {
                    builder.AppendFormat("&expiration={0}", Expiration.ToString());
                }
                else if (field == "Closed")
                {
                    builder.AppendFormat("&closed={0}", Closed.ToString());
                }
                else if (field == "CreateWorkOrder")
                {
                    builder.AppendFormat("&create-work-order={0}", CreateWorkOrder.ToString());
                }
                else if (field == "Rate")
                {
                    builder.AppendFormat("&rate={0}", Rate.ToString());
                }
                else if (field == "RateFrequency")
                {
                    builder.AppendFormat("&rate-frequency={0}", RateFrequency.Id);
                }
                else if (field == "RentalCompanyName")
                {
                    // Uri.EscapeDataString throws ArgumentNullException if RentalCompanyName is
                    // null.
                    builder.AppendFormat("&rental-company-name={0}", System.Uri.EscapeDataString(RentalCompanyName));
                }
                else if (field == "Start")
                {
                    builder.AppendFormat("&start={0}", Start.ToString());
                }
                else if (field == "WorkOrderNotificationPeriod")
                {
                    builder.AppendFormat("&work-order-notification-period={0}", WorkOrderNotificationPeriod.ToString());
                }
                else if (field == "WorkOrderSchedule")
                {
                    builder.AppendFormat("&work-order-schedule={0}", WorkOrderSchedule.Id);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Displays the rental by company name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return RentalCompanyName;
        }
    }
}
