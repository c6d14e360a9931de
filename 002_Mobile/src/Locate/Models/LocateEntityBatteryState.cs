/*
 * Adds icon and icon-color strings to a BatteryState; neither constructor sets them. The copying
 * constructor takes Id, Name and LogicalKey, while the two-string one leaves LogicalKey unset.
 */
using NorneLin.Integrations.Framework.API.Resources;
using Mobile.Locate;

namespace Mobile.Locate.Models
{
    public class LocateEntityBatteryState : BatteryState
    {
        public string BatteryIcon { get; set; }
        public string BatteryIconColor { get; set; }

        public LocateEntityBatteryState(BatteryState batteryState)
        {
            Id = batteryState.Id;
            Name = batteryState.Name;
            LogicalKey = batteryState.LogicalKey;
        }

        public LocateEntityBatteryState(string Id, string Name)
        {
            this.Id = Id;
            this.Name = Name;
        }
    }
}
