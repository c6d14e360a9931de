using System;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// BribeVex server versions at which the API changed.
    /// </summary>
    public static class BribeVexVersions
    {
        public static readonly Version Version47 = new Version(4, 7);
        public static readonly Version Version50 = new Version(5, 0);
        public static readonly Version Version51 = new Version(5, 1);
        public static readonly Version Version55 = new Version(5, 5);
    }
}
