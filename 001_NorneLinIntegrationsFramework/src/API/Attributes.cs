/*
 * Declares marker attributes for resource properties, resource classes and API methods. Each one
 * holds at most a name, a flag, a request type or a version, and none has behavior of its own.
 */
using System;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Carries no data; only its presence on a property matters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class RequiredFieldAttribute : Attribute
    {

    }

    /// <summary>
    /// The one property attribute here that may be applied more than once to the same property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public sealed class FieldNameAttribute : Attribute
    {
        public string Name
        {
            get;
            private set;
        }

        public bool IsAttribute
        {
            get;
            private set;
        }

        /// <summary>
        /// The one-argument form leaves IsAttribute false.
        /// </summary>
        public FieldNameAttribute(string apiName)
        {
            Name = apiName; 
            this.IsAttribute = false;
        }

        public FieldNameAttribute(string apiName, bool isAttribute)
        {
            Name = apiName;
            this.IsAttribute = isAttribute;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class DoNotSerializeAttribute : Attribute
    {

    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class AllowInvalidCharactersAttribute : Attribute
    {

    }

    /// <summary>
    /// Ties a method to a name and to the ApiRequestType it uses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class ApiMethodAttribute : Attribute
    {
        public string Name { get; private set; }
        public ApiRequestType RequestType { get; private set; }

        public ApiMethodAttribute(string name, ApiRequestType requestType)
        {
            Name = name;
            RequestType = requestType;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class MultilineAttribute : Attribute
    {

    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MinimumBribeVexVersionAttribute : Attribute
    {
        public Version Version { get; private set; }

        /// <summary>
        /// The text is parsed by System.Version, so "5.0" is accepted, while malformed text throws
        /// when the attribute is instantiated through reflection.
        /// </summary>
        public MinimumBribeVexVersionAttribute(string version)
        {
            Version = new Version(version);
        }
    }

    /// <summary>
    /// Allowed once per class and inherited by subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ElementTypeAttribute : Attribute
    {
        public string Name { get; private set; }

        public ElementTypeAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Marks a static property that ResourceFactory.LoadStaticProperties fills with the loaded
    /// resource whose Name matches.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class StaticResourceAttribute : Attribute
    {
        public string Name { get; private set; }

        public StaticResourceAttribute(string name)
        {
            Name = name;
        }
    }
}
