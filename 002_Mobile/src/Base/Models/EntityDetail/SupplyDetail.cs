/*
 * Reuses the shared entity detail construction unchanged and adds no fields of its own.
 */
using NorneLin.Integrations.Framework.API.Resources;

namespace Mobile.Base.Models.EntityDetail
{
    public class SupplyDetail : EntityDetail
    {
        public SupplyDetail(Supply supply) : base(supply) { }

    }
}
