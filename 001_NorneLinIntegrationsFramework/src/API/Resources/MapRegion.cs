/*
 * Describes a map region: a coordinates string tied to a location, and optionally to a map.
 * Through the IUpdatable members it turns these into URL-encoded key=value pairs, either every
 * field or a subset chosen by property name.
 */
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.API.Resources
{
   /// <summary>
   /// This is an BribeVex Internal Use Only entity.
   /// </summary>
   [Serializable()]
   [ElementType("map-region")]
   public class MapRegion : Resource, IUpdatable
   {
      public MapRegion() { }

      /// <summary>
      /// Sets only the two required fields. Map stays null, so the full variable string leaves it
      /// out.
      /// </summary>
      public MapRegion(string coordinates, Location location)
      {
         Coordinates = coordinates;
         Location = location;
      }

      #region Public Static

      internal static string Path
      {
         get { return "map-regions"; }
      }

      #endregion Public Static

      #region Properties

      [RequiredField()]
      [FieldName("coordinates")]
      public string Coordinates { get; set; }

      [RequiredField()]
      [FieldName("location")]
      public Location Location { get; set; }

      [FieldName("map")]
      public Map Map { get; set; }

      #endregion Properties

      #region Public Methods

      public override string GetApiVersion(Version bribeVexVersion) { return "internal"; }

      #endregion Public Methods

      #region Internal Methods

      /// <summary>
      /// The explicit interface members forward to the internal overloads, so callers inside the
      /// assembly and callers through IUpdatable get the same text.
      /// </summary>
      string IUpdatable.VariableString()
      {
         return VariableString();
      }

      string IUpdatable.VariableString(params string[] fields)
      {
         return VariableString(fields);
      }

      /// <summary>
      /// Coordinates must be non-null, or EscapeDataString throws, and Location must be set. Every
      /// pair begins with '&amp;', the first one included. Coordinates "10 20", location id 4 and
      /// no map give "&amp;coordinates=10%2020&amp;location=4".
      /// </summary>
      internal string VariableString()
      {
         var sb = new StringBuilder();
         sb.AppendFormat("&coordinates={0}", System.Uri.EscapeDataString(Coordinates));
         sb.AppendFormat("&location={0}", Location.Id);
         if ((Map != null) && !string.IsNullOrEmpty(Map.Id))
         {
            sb.AppendFormat("&map={0}", Map.Id);
         }

         return sb.ToString();
      }

      /// <summary>
      /// Each name is matched exactly against a property name, and unknown names add nothing. A
      /// repeated name repeats its pair. Asking for Map while Map is null throws here, whereas the
      /// full form skips it.
      /// </summary>
      internal string VariableString(params string[] fields)
      {
         var sb = new StringBuilder();
         foreach (var field in fields)
         {
            if (field == "Coordinates")
            {
               sb.AppendFormat("&coordinates={0}", System.Uri.EscapeDataString(Coordinates));
            }
            if (field == "Location")
            {
               sb.AppendFormat("&location={0}", Location.Id);
            }
            if (field == "Map")
            {
               sb.AppendFormat("&map={0}", Map.Id);
            }
         }
         return sb.ToString();
      }

      #endregion Internal Methods

      #region Overrides

      /// <summary>
      /// Falls back to the coordinates when no location is set.
      /// </summary>
      public override string ToString()
      {
         if (Location != null)
         {
            return Location.Name;
         }
         return Coordinates;
      }

      #endregion Overrides
   }
}
