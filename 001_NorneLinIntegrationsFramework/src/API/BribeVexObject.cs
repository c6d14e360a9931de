using System;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Common base of the objects exchanged with the BribeVex API.
    /// </summary>
    [Serializable]
    public abstract class BribeVexObject
    {
    }
}
