/*
 * Holds one day's opening window for a department as time-of-day strings, built from DateTime
 * values whose date part is dropped.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("department-operational-hours")]
    public class DepartmentOperationalHours : ResourceBasic
    {
        [FieldName("day")]
        public Day Day { get; set; }

        [FieldName("department")]
        public Department Department { get; set; }

        /// <summary>
        /// Displays the string value time only.
        /// Does not contain a date in the string value.
        /// </summary>
        [FieldName("start-time")]
        public string StartTime { get; set; }

        [FieldName("end-time")]
        public string EndTime { get; set; }

        /// <summary>
        /// Internal, so only this assembly can create an empty instance.
        /// </summary>
        internal DepartmentOperationalHours()
        {
        }

        public DepartmentOperationalHours(Day day, DateTime startTime, DateTime endTime)
        {
            Day = day;
            // HH:mm is 24-hour with two-digit fields: 2:05 PM becomes "14:05", and seconds are
            // discarded.
            StartTime = startTime.ToString("HH:mm");
            EndTime = endTime.ToString("HH:mm");
        }
    }
}
