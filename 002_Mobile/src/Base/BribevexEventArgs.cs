using NorneLin.Integrations.Framework.API.Events;
using System;

namespace Mobile.Base
{
    /// <summary>
    /// Carries an BribevexEvent through a standard EventHandler signature.
    /// </summary>
    public class BribevexEventArgs : EventArgs
    {
        public BribevexEvent BribevexEv { get; set; }
    }
}
