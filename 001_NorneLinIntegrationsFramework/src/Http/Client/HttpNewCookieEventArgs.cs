/*
 * Event data for a cookie change tied to an integer id, with the old and new cookie and whether
 * the cookie was requested; only the constructor or subclasses can set values.
 */
using System;

namespace NorneLin.Integrations.Framework.Http.Client
{
    public class HttpNewCookieEventArgs : EventArgs
    {
        public int Id { get; protected set; }
        public string NewCookie { get; protected set; }


        public string OldCookie { get; protected set; }
        public bool CookieWasRequested { get; protected set; }
        /// <summary>
        /// Old cookie comes before new here; both are strings, so swapped arguments still compile.
        /// </summary>
        public HttpNewCookieEventArgs(int id, string oldCookie, 
            string newCookie, bool cookieWasRequested)
        {
            Id = id;
            NewCookie = newCookie;
            OldCookie = oldCookie;
            CookieWasRequested = cookieWasRequested;
        }
    }
}
