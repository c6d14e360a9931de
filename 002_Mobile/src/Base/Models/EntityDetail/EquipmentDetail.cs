/*
 * Extends the shared entity detail with equipment-only fields, copied from an Equipment after the
 * base constructor has filled the common fields.
 */
using NorneLin.Integrations.Framework.API.Resources;

namespace Mobile.Base.Models.EntityDetail
{
    public class EquipmentDetail : EntityDetail
    {
        /// <summary>
        /// Plain auto-properties, so later changes raise no change notifications.
        /// </summary>
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string FixedAssetNumber { get; set; }
        public string Owner { get; set; }
        public EquipmentServiceStatus ServiceStatus { get; set; }

        public EquipmentDetail(Equipment equipment) : base(equipment)
        {
            Manufacturer = equipment.Manufacturer;
            Model = equipment.Model;
            SerialNumber = equipment.SerialNumber;
            FixedAssetNumber = equipment.FixedAssetNumber;
            Owner = equipment.Owner;
            ServiceStatus = equipment.ServiceStatus;
        }
    }
}
