using System;
using System.Collections.Generic;

namespace NorneLin.Integrations.Framework.API.Resources
{
  /// <summary>
  /// Represents the Check In List View Filter History resource.
  /// </summary>
  [Serializable]
  [ElementType("check-in-list-view-filter-history")]
  public class CheckInListViewFilterHistory : ListViewFilterHistory
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CheckInListViewFilterHistory"/> class.
    /// </summary>
    protected CheckInListViewFilterHistory()
    {
    }
  }
}
