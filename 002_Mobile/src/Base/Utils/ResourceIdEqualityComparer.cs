/*
 * Treats two resources as equal when their Id values match, regardless of the other fields, e.g.
 * for Distinct or for set lookups. Two nulls are equal, while a null and a non-null resource are
 * not.
 */
using System.Collections.Generic;
using NorneLin.Integrations.Framework.API;

namespace Mobile.Base.Utils
{
    public class ResourceIdEqualityComparer : IEqualityComparer<ResourceBasic>
    {
        public bool Equals(ResourceBasic x, ResourceBasic y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            if (x.Id == y.Id)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(ResourceBasic obj)
        {
            // A null object or a null Id hashes to 0, which stays consistent with Equals because
            // two nulls compare equal.
            return obj?.Id?.GetHashCode() ?? 0;
        }
    }
}
