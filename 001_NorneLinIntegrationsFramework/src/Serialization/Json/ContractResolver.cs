/*
 * Extends Json.NET's default resolver so that properties with a non-public setter, which the base
 * marks read-only, can still be filled during deserialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace NorneLin.Integrations.Framework.Serialization.Json
{
    public class ContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var prop = base.CreateProperty(member, memberSerialization);

            if(!prop.Writable)
            {
                var property = member as PropertyInfo;

                if(property != null)
                {
                    // Get-only properties have no SetMethod and stay read-only; internal and
                    // protected setters count as non-public here.
                    bool hasPrivateSetter = property.SetMethod != null && !property.SetMethod.IsPublic;
                    prop.Writable = hasPrivateSetter;
                }
            }

            return prop;
        }
    }
}
