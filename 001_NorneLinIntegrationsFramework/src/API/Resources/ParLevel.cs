/*
 * Describes a par level: a named min and max for one entity type. It can be tied to a location or
 * a location type, or applied to each location. It is sent as URL-encoded pairs through
 * IUpdatable, either all fields at once or a subset picked by property name.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
   [Serializable()]
   [ElementType("par-level")]
   public class ParLevel : Resource, IUpdatable
   {
      public ParLevel()
      { }

      /// <summary>
      /// Min and Max are stored as given; nothing here checks that min is not above max. Location
      /// and LocationType stay null, so the full variable string omits them.
      /// </summary>
      public ParLevel(string name, EntityType entityType, int min, int max)
      {
         AppliesToEachLocation = false;
         Name = name;
         EntityType = entityType;
         Min = min;
         Max = max;
      }

      #region Public Static

      internal static string Path
      {
         get { return "par-levels"; }
      }

      #endregion Public Static

      #region Properties

      [FieldName("applies-to-each-location")]
      public bool AppliesToEachLocation { get; set; }

      [FieldName("entity-type")]
      public EntityType EntityType { get; set; }

      [FieldName("location")]
      public Location Location { get; set; }

      [FieldName("location-type")]
      public LocationType LocationType { get; set; }

      [FieldName("max")]
      public int Max { get; set; }

      [FieldName("min")]
      public int Min { get; set; }

      [FieldName("name")]
      public string Name { get; set; }

      #endregion Properties

      #region Public Methods

      public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }

      #endregion Public Methods

      #region Internal Methods

      string IUpdatable.VariableString()
      {
         return VariableString();
      }

      string IUpdatable.VariableString(params string[] fields)
      {
         return VariableString(fields);
      }

      /// <summary>
      /// Name and EntityType must be set: a null name makes EscapeDataString throw, and a null
      /// entity type fails on Id. Name "Pumps", entity type id 7, min 2 and max 10 give
      /// "name=Pumps&amp;applies-to-each-location=False&amp;entity-type=7&amp;max=10&amp;min=2".
      /// </summary>
      internal string VariableString()
      {
         var sb = new StringBuilder();
         sb.AppendFormat("name={0}", System.Uri.EscapeDataString(Name));
         // The bool is formatted by its own ToString, giving "True" or "False".
         sb.AppendFormat("&applies-to-each-location={0}", AppliesToEachLocation);
         sb.AppendFormat("&entity-type={0}", EntityType.Id);
         sb.AppendFormat("&max={0}", Max);
         sb.AppendFormat("&min={0}", Min);
         if (Location != null)
         {
            sb.AppendFormat("&location={0}", Location.Id);
         }
         if (LocationType != null)
         {
            sb.AppendFormat("&location-type={0}", LocationType.Id);
         }

         return sb.ToString();
      }

      /// <summary>
      /// Each pair here starts with '&amp;', unlike the full form. Unknown names add nothing.
      /// Requesting Location or LocationType while it is null throws instead of being skipped.
      /// </summary>
      internal string VariableString(params string[] fields)
      {
         var sb = new StringBuilder();
         foreach (var field in fields)
         {
            if (field == "Name")
            {
               sb.AppendFormat("&name={0}", System.Uri.EscapeDataString(Name));
            }
            if (field == "AppliesToEachLocation")
            {
               sb.AppendFormat("&applies-to-each-location={0}", AppliesToEachLocation);
            }
            if (field == "EntityType")
            {
               sb.AppendFormat("&entity-type={0}", EntityType.Id);
            }
            if (field == "Max")
            {
               sb.AppendFormat("&max={0}", Max);
            }
            if (field == "Min")
            {
               sb.AppendFormat("&min={0}", Min);
            }
            if (field == "Location")
            {
               sb.AppendFormat("&location={0}", Location.Id);
            }
            if (field == "LocationType")
            {
               sb.AppendFormat("&location-type={0}", LocationType.Id);
            }
         }
         return sb.ToString();
      }
      #endregion Internal Methods
   }
}
