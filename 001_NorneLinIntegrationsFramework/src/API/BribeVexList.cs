using System;
using System.Collections.Generic;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// A list of API values. The serializer reads it from a JSON array or from a list envelope
    /// object with "values".
    /// </summary>
    [Serializable]
    public class BribeVexList<T> : List<T>
    {
        public BribeVexList()
        {
        }

        public BribeVexList(IEnumerable<T> items) : base(items)
        {
        }
    }
}
