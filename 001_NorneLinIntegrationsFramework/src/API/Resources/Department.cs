/*
 * Models a department and turns it into form-style request bodies. The parameterless constructor
 * creates empty lists, so both VariableString methods can read Count without null checks. The full
 * VariableString sends the name and every populated optional value, while the field-list overload
 * sends only the properties it is given, and the two interface members forward to these internal
 * methods. Operational hours are in neither body: they change through separate POSTs to add- and
 * remove-department-operational-hours under the department's by-id URL, each with a static form
 * that takes an id and an instance form that passes this object's Id.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using NorneLin.Integrations.Framework.API.Serializers;

namespace NorneLin.Integrations.Framework.API.Resources
{
    [Serializable]
    [ElementType("department")]
    public class Department : Resource, IUpdatable
    {
        /// <summary>
        /// Each list starts empty rather than null, and VariableString depends on that when it
        /// tests Count before calling ToApiAddString.
        /// </summary>
        public Department()
        {
            DepartmentOperationalHours = new BribeVexList<DepartmentOperationalHours>();
            Locations = new BribeVexList<Location>();
            Staff = new BribeVexList<Staff>();
            WorkFlowApplications = new BribeVexList<WorkFlowApplication>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the lists exist before Name is set.
        /// </summary>
        public Department(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// The protected setter stops callers from replacing the list, and neither VariableString
        /// overload ever sends it.
        /// </summary>
        [FieldName("department-operational-hours")]
        public BribeVexList<DepartmentOperationalHours> DepartmentOperationalHours { get; protected set; }

        [FieldName("description")]
        [Multiline]
        public string Description { get; set; }

        [FieldName("locations")]
        public BribeVexList<Location> Locations { get; set; }

        [FieldName("name")]
        [RequiredField]
        public string Name { get; set; }

        [FieldName("staff")]
        public BribeVexList<Staff> Staff { get; set; }

        [FieldName("work-flow-applications")]
        public BribeVexList<WorkFlowApplication> WorkFlowApplications { get; set; }

        string IUpdatable.VariableString()
        {
            return VariableString();
        }

        string IUpdatable.VariableString(params string[] fields)
        {
            return VariableString(fields);
        }

        /// <summary>
        /// Name is always written and escaped, so it must be non-null because Uri.EscapeDataString
        /// throws on null. Every pair starts with '&amp;': for Name "R&amp;D" and nothing else set,
        /// the result is "&amp;name=R%26D".
        /// </summary>
        internal string VariableString()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));

            if (!string.IsNullOrEmpty(Description))
            {
                sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
            }

            // Empty lists add nothing, so a department with no locations sends no locations key at
            // all.
            if (Locations.Count > 0)
            {
                sb.Append(Locations.ToApiAddString("locations"));
            }

            if (Staff.Count > 0)
            {
                sb.Append(Staff.ToApiAddString("staff"));
            }

            if (WorkFlowApplications.Count > 0)
            {
                sb.Append(WorkFlowApplications.ToApiAddString("work-flow-applications"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Walks the requested names in order with independent checks. The output follows the
        /// array, a repeated name is written twice, unknown names add nothing and an empty array
        /// yields an empty string. Unlike the full overload, a named value is written even when
        /// empty, and a null Description that reaches EscapeDataString throws.
        /// </summary>
        internal string VariableString(params string[] fields)
        {
            var sb = new StringBuilder();

            foreach (var field in fields)
            {
                if (field == nameof(Name))
                {
                    sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
                }

                if (field == nameof(Description))
                {
                    sb.AppendFormat("&description={0}", System.Uri.EscapeDataString(Description));
                }

                if (field == nameof(Locations))
                {
                    sb.Append(Locations.ToApiAddString("locations"));
                }

                if (field == nameof(Staff))
                {
                    sb.Append(Staff.ToApiAddString("staff"));
                }

                if (field == nameof(WorkFlowApplications))
                {
                    sb.Append(WorkFlowApplications.ToApiAddString("work-flow-applications"));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Collection path segment for department resources.
        /// </summary>
        internal static string Path { get { return "departments"; } }

        /// <summary>
        /// Body values are joined unescaped. With StartTime 08:00 and EndTime 17:00 the body ends
        /// "&amp;start-time=08:00&amp;end-time=17:00". The URL is the department's by-id URL plus
        /// "/add-department-operational-hours." and the serializer's extension.
        /// </summary>
        public static Task<BribeVexResponse> AddDepartmentOperationalHours(IApiConnection connection, string id, DepartmentOperationalHours operationalHours)
        {
            string variableString = string.Format("day-id={0}&start-time={1}&end-time={2}", operationalHours.Day.DayId, operationalHours.StartTime, operationalHours.EndTime);

            return connection.Post(string.Format("{0}/add-department-operational-hours.{1}", connection.CreateByIdUrl<Department>(id), connection.Serializer.Extension), variableString);
        }

        public Task<BribeVexResponse> AddDepartmentOperationalHours(IApiConnection connection, DepartmentOperationalHours operationalHours)
        {
            return AddDepartmentOperationalHours(connection, Id, operationalHours);
        }

        /// <summary>
        /// Sends only day-id, so the request names the hours to remove by their day and nothing
        /// else.
        /// </summary>
        public static Task<BribeVexResponse> RemoveDepartmentOperationalHours(IApiConnection connection, string id, Day day)
        {
            string variableString = string.Format("day-id={0}", day.DayId);

            return connection.Post(string.Format("{0}/remove-department-operational-hours.{1}", connection.CreateByIdUrl<Department>(id), connection.Serializer.Extension), variableString);
        }

        public Task<BribeVexResponse> RemoveDepartmentOperationalHours(IApiConnection connection, Day day)
        {
            return RemoveDepartmentOperationalHours(connection, Id, day);
        }
    }
}
