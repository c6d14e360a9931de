// Stand-in for Mono.Android's Java.Lang, Java.Interop and Android.Runtime bindings used by the Locate head.
using System;

namespace Java.Lang
{
    /// <summary>
    /// No Java peer stands behind these objects here, unlike Mono.Android, where each
    /// Java.Lang.Object wraps a JNI handle and is IDisposable.
    /// </summary>
    public class Object { }
    public class Throwable : System.Exception { public Throwable() { } public Throwable(string message) : base(message) { } }
    public class Exception : Throwable { public Exception() { } public Exception(string message) : base(message) { } }
    public class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string message) : base(message) { } }
    public class UnsupportedOperationException : RuntimeException { }
    public class SecurityException : RuntimeException { public SecurityException(string message) : base(message) { } }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
