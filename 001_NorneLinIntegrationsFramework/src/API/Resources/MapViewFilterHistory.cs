/*
 * Adds an xy-map field to list view filter history. The protected constructor leaves creation to
 * derived types.
 */
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
   [Serializable()]
   [ElementType("map-view-filter-history")]
   public class MapViewFilterHistory : ListViewFilterHistory
   {
      protected MapViewFilterHistory()
         : base()
      {
      }

      [FieldName("xy-map")]
      public Map XyMap { get; protected set; }
   }
}
