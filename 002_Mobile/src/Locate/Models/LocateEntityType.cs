using NorneLin.Integrations.Framework.API.Resources;

namespace Mobile.Locate.Models
{
    public class LocateEntityType : EntityType
    {
        /// <summary>
        /// Display label for ElementType; any unlisted element type yields an empty string.
        /// </summary>
        public string EntityTypeName
        {
            get
            {
                switch (ElementType)
                {
                    case "equipment-type":
                        return "Equipment";
                    case "patient-visit-type":
                        return "Patient visit";
                    case "staff-type":
                        return "Staff";
                    case "supply-type":
                        return "Supply";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Copies only Id, Name and ElementType.
        /// </summary>
        public LocateEntityType(EntityType type)
        {
            Id = type.Id;
            Name = type.Name;
            ElementType = type.ElementType;
        }
    }
}
