/*
 * Converts between runtime types and the type-name strings that ObjectDictionaryConverter writes
 * into JSON. GetTypeName builds a name from the type, or from an optional serialization binder,
 * and can strip assembly details. ResolveTypeName splits a name into type and assembly parts at
 * the first comma outside brackets, then asks the serializer's binder for the type and its
 * contract from the serializer's resolver. The bracket handling keeps generic argument names,
 * which contain commas of their own, intact.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Text;

namespace NorneLin.Integrations.Framework.Serialization.Json
{
    public static class ReflectionUtils
    {
        public static void ResolveTypeName(JsonReader reader, out Type objectType, out JsonContract contract, string qualifiedTypeName, JsonSerializer serializer)
        {
            string typeName;
            string assemblyName;

            SplitFullyQualifiedTypeName(qualifiedTypeName, out typeName, out assemblyName);

            Type type;

            try
            {
                // A binder exception is wrapped with the full qualified name, so the error shows
                // which "$type" failed.
                type = serializer.SerializationBinder.BindToType(assemblyName, typeName);
            }
            catch (Exception ex)
            {
                throw new JsonSerializationException(string.Format("Error resolving type specified in JSON '{0}'.", qualifiedTypeName), ex);
            }

            if (type == null)
            {
                // A binder that returns null is also treated as failure rather than yielding a
                // null type.
                throw new JsonSerializationException(string.Format("Type specified in JSON '{0}' was not resolved.", qualifiedTypeName));
            }

            objectType = type;
            contract = serializer.ContractResolver.ResolveContract(type);
        }

        public static string GetTypeName(Type t, TypeNameAssemblyFormatHandling assemblyFormat, ISerializationBinder binder = null)
        {
            string fullyQualifiedTypeName;

            if (binder != null)
            {
                string assemblyName, typeName;
                binder.BindToName(t, out assemblyName, out typeName);

                // For example, a binder giving "Order" and "MyApp" produces "Order, MyApp"; a null
                // assembly name produces just "Order".
                fullyQualifiedTypeName = typeName + (assemblyName == null ? "" : ", " + assemblyName);
            }
            else
            {
                fullyQualifiedTypeName = t.AssemblyQualifiedName;
            }

            switch (assemblyFormat)
            {
                case TypeNameAssemblyFormatHandling.Simple:
                    return RemoveAssemblyDetails(fullyQualifiedTypeName);
                case TypeNameAssemblyFormatHandling.Full:
                    return fullyQualifiedTypeName;
                default:
                    // Only Simple and Full are handled; any other value throws.
                    throw new ArgumentOutOfRangeException("assemblyFormat");
            }
        }

        public static void SplitFullyQualifiedTypeName(string fullyQualifiedTypeName, out string typeName, out string assemblyName)
        {
            int? assemblyDelimiterIndex = GetAssemblyDelimiterIndex(fullyQualifiedTypeName);

            if (assemblyDelimiterIndex != null)
            {
                // Example: "MyApp.Order, MyApp" has its delimiter at index 11, giving
                // "MyApp.Order" and "MyApp" after trimming.
                typeName = fullyQualifiedTypeName.Substring(0, assemblyDelimiterIndex.GetValueOrDefault()).Trim();
                assemblyName = fullyQualifiedTypeName.Substring(assemblyDelimiterIndex.GetValueOrDefault() + 1, fullyQualifiedTypeName.Length - assemblyDelimiterIndex.GetValueOrDefault() - 1)
                    .Trim();
            }
            else
            {
                typeName = fullyQualifiedTypeName;
                // With no top-level comma, the whole string is the type name and the assembly name
                // is null.
                assemblyName = null;
            }
        }

        /// <summary>
        /// Keeps, within each bracket scope, the type name, its first comma and the assembly name,
        /// and drops everything from the second comma on.
        /// </summary>
        private static string RemoveAssemblyDetails(string fullyQualifiedTypeName)
        {
            StringBuilder builder = new StringBuilder();

            // loop through them, looking for the state of transitioning between assemblies
            bool writingAssemblyName = false;
            bool skippingAssemblyDetails = false;

            for (int i = 0; i < fullyQualifiedTypeName.Length; i++)
            {
                char current = fullyQualifiedTypeName[i];
                switch (current)
                {
                    case '[':
                        // A bracket opens or closes a generic argument scope, so both flags reset
                        // and the next comma is again treated as the assembly delimiter.
                        writingAssemblyName = false;
                        skippingAssemblyDetails = false;
                        builder.Append(current);
                        break;
                    case ']':
                        writingAssemblyName = false;
                        skippingAssemblyDetails = false;
                        builder.Append(current);
                        break;
                    // Trace: in "List`1[[A, AsmA, Version=...]], Mscorlib, Version=..." the inner
                    // part keeps "A, AsmA" and the outer part keeps "Mscorlib", giving "List`1[[A,
                    // AsmA]], Mscorlib".
                    case ',':
                        if (!writingAssemblyName)
                        {
                            writingAssemblyName = true;
                            builder.Append(current);
                        }
                        else
                        {
                            skippingAssemblyDetails = true;
                        }
                        break;
                    default:
                        if (!skippingAssemblyDetails)
                        {
                            builder.Append(current);
                        }
                        break;
                }
            }

            return builder.ToString();
        }

        private static int? GetAssemblyDelimiterIndex(string fullyQualifiedTypeName)
        {
            // we need to get the first comma following all surrounded in brackets because of generic types
            // e.g. System.Collections.Generic.Dictionary`2[[System.String, mscorlib,Version=4.0.0.0,Culture=neutral,PublicKeyToken=b77a5c561934e089],[System.String, mscorlib,Version=4.0.0.0,Culture=neutral,PublicKeyToken=b77a5c561934e089]], mscorlib,Version=4.0.0.0,Culture=neutral,PublicKeyToken=b77a5c561934e089
            int scope = 0;
            // Scope counts bracket depth, so commas inside generic argument lists are passed over.
            for (int i = 0; i < fullyQualifiedTypeName.Length; i++)
            {
                char current = fullyQualifiedTypeName[i];
                switch (current)
                {
                    case '[':
                        scope++;
                        break;
                    case ']':
                        scope--;
                        break;
                    case ',':
                        if (scope == 0)
                        {
                            return i;
                        }
                        break;
                }
            }

            // Returns null when no comma sits at depth zero, including for an empty string.
            return null;
        }
    }
}
