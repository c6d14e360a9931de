using NorneLin.Integrations.Framework.API.Resources;

namespace Mobile.Locate.Models
{
    /// <summary>
    /// A Location picked from the location filter list; copies the fields the list and the map
    /// read (MapLocation and ParentHierarchy have protected setters on Location).
    /// </summary>
    public class LocateLocation : Location
    {
        public LocateLocation(Location location)
        {
            Id = location.Id;
            Uri = location.Uri;
            ElementType = location.ElementType;
            Name = location.Name;
            LocationLevel = location.LocationLevel;
            MapLocation = location.MapLocation;
            ParentHierarchy = location.ParentHierarchy;
        }
    }
}
