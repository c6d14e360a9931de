/*
 * Marker attribute carrying no data, applicable to properties only.
 */
using System;

namespace Mobile.Base
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SharedAttribute : Attribute
    {
        public SharedAttribute()
        {
        }
    }
}
