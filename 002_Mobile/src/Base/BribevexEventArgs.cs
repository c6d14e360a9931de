using NorneLin.Integrations.Framework.API.Events;
using System;

namespace Mobile.Base
{
    /// <summary>
    /// Carries a BribevexEvent through a standard EventHandler signature.
    /// </summary>
    public class BribevexEventArgs : EventArgs
    {
        public BribevexEvent BribevexEvent { get; set; }
    }
}
