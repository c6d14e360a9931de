/*
 * Extends EntityStatus with a readable label for the kind of entity the status belongs to, derived
 * from its ElementType. The constructor copies Id, Name and ElementType from a status loaded from
 * the server.
 */
using NorneLin.Integrations.Framework.API.Resources;

namespace Mobile.Locate.Models
{
    public class LocateEntityStatus : EntityStatus
    {
        public string EntityTypeName 
        {
            get 
            {
                // Matching is exact and case-sensitive: 'staff-status' gives 'Staff' but
                // 'Staff-status' gives ''. Any other value, including null, falls to the default
                // and yields an empty string rather than throwing.
                switch (ElementType)
                {
                    case "equipment-status":
                        return "Equipment";
                    case "patient-visit-status":
                        return "Patient visit";
                    case "staff-status":
                        return "Staff";
                    case "supply-status":
                        return "Supply";
                    default:
                        return "";
                }
            }
        }

        public LocateEntityStatus(EntityStatus status)
        {
            Id = status.Id;
            Name = status.Name;
            ElementType = status.ElementType;
        }
    }
}
