namespace Mobile.Base.Models
{
    public partial class AlertDetail
    {
        // Same precedence as AlertService.StaffInAlertLocation: the alerting entity's location,
        // then the alerting location, then the area (a location type).
        private string GetLocationName()
        {
            if (Alert.AlertingEntity?.CurrentLocation?.Id is not null)
                return Alert.AlertingEntity.CurrentLocation.Name;
            if (Alert.AlertingLocation?.Id is not null)
                return Alert.AlertingLocation.Name;
            return Alert.AlertingArea?.Name ?? "";
        }

        private string GetLocationLabel()
        {
            if (Alert.AlertingEntity?.CurrentLocation?.Id is null && Alert.AlertingLocation?.Id is null && Alert.AlertingArea?.Id is not null)
                return "Area";
            return "Location";
        }
    }
}
