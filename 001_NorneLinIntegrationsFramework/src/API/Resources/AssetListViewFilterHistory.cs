using System;
using System.Collections.Generic;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents the Asset List View Filter History resource.
  /// </summary>
  [Serializable]
  [ElementType("asset-list-view-filter-history")]
  public class AssetListViewFilterHistory : ListViewFilterHistory
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AssetListViewFilterHistory"/> class.
    /// </summary>
    protected AssetListViewFilterHistory()
    {
    }
  }
}
