// Stand-in for Mono.Android's Java bindings (Java.Lang, Java.Util, Java.Interop, Java.Security): plain .NET classes.
using System;
using System.Globalization;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public static implicit operator Object(Object[] value) => value == null ? null : new Array(value);

        /// <summary>
        /// Nothing is released here, unlike Mono.Android, where disposing frees the Java peer's
        /// handle.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    internal sealed class Array : Object
    {
        public Array(Object[] items)
        {
            Items = items;
        }

        public Object[] Items { get; }
    }

    public interface ICharSequence
    {
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly string name;

        Locale(string name)
        {
            this.name = name;
        }

        /// <summary>The phone's locale: the host's culture, or es_ES where the host has none (the invariant culture).</summary>
        public static Locale Default => new Locale(CultureInfo.CurrentCulture.Name == "" ? "es_ES" : CultureInfo.CurrentCulture.Name.Replace("-", "_"));

        public override string ToString() => name;
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Java.Security
{
    internal class Placeholder
    {
    }
}

namespace Java.Security.Cert
{
    internal class Placeholder
    {
    }
}
