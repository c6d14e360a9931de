/*
 * Base for named process settings that sort by Order and then by Name, where an Order of -1 places
 * a setting after all others. Equality, the comparison operators and the hash all come from the
 * same Order and Name pair. Two settings with equal Order and Name therefore count as equal,
 * whatever their other properties or subclass. Subclasses supply ApplySetting.
 */
using System;
using System.Collections.Generic;

namespace NorneLin.Integrations.Framework.Http.Models.Settings
{
    public abstract class BaseProcessSetting : IProcessSetting, IComparable<IProcessSetting>, IComparable<BaseProcessSetting>
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// A value of -1 makes the setting sort last; all other values sort in ascending order.
        /// </summary>
        public int Order { get; set; }
        public virtual string Type { get; protected set; }
        public string Description { get; protected set; }
        public bool Required { get; protected set; }
        public bool RestartRequired { get; protected set; }
        public bool ServiceRestartRequired { get; protected set; }
        public string GroupName { get; protected set; }
        public int GroupOrder { get; protected set; }
        public List<ValidationError> ValidationErrors { get; set; }

        public abstract void ApplySetting(IProcessSetting setting);
        /// <summary>
        /// Example: Order 3 against Order -1 returns -1, so 3 comes first. Order 5 against 2
        /// returns 1. Two settings that both have Order -1 fall back to comparing Name.
        /// </summary>
        public int CompareTo(IProcessSetting other)
        {
            if (Order == other.Order)
            {
                return Name.CompareTo(other.Name);
            }

            if (other.Order == -1)
            {
                return -1;
            }

            if (Order == -1)
            {
                return 1;
            }

            if (Order > other.Order)
            {
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// Same ordering as the IProcessSetting overload, so sorting with either interface gives
        /// the same result.
        /// </summary>
        public int CompareTo(BaseProcessSetting other)
        {
            if (Order == other.Order)
            {
                return Name.CompareTo(other.Name);
            }

            if (other.Order == -1)
            {
                return -1;
            }

            if (Order == -1)
            {
                return 1;
            }

            if (Order > other.Order)
            {
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// Null, or any object that is not a BaseProcessSetting, is unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as BaseProcessSetting);

        private bool Equals(BaseProcessSetting obj)
        {
            return obj != null && CompareTo(obj) == 0;
        }

        public static bool operator ==(BaseProcessSetting left, BaseProcessSetting right)
        {
            if (left is null)
            {
                return right is null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(BaseProcessSetting left, BaseProcessSetting right) => !(left == right);
        /// <summary>
        /// With a null left operand the lifted int? comparison yields false, so each of these four
        /// operators returns false.
        /// </summary>
        public static bool operator >(BaseProcessSetting left, BaseProcessSetting right) => left?.CompareTo(right) > 0;
        public static bool operator <(BaseProcessSetting left, BaseProcessSetting right) => left?.CompareTo(right) < 0;
        public static bool operator >=(BaseProcessSetting left, BaseProcessSetting right) => left?.CompareTo(right) >= 0;
        public static bool operator <=(BaseProcessSetting left, BaseProcessSetting right) => left?.CompareTo(right) <= 0;

        /// <summary>
        /// Hashes the same Order and Name pair that Equals relies on.
        /// </summary>
        public override int GetHashCode() => (Order, Name).GetHashCode();
    }
}
