// Stand-in for Mono.Android's Android.Runtime, Android.Util, Android.Resource and the namespaces the head only
// names in using directives.
using System;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
        }

        public static class Drawable
        {
            public const int IcDialogInfo = 17301659;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        /// <summary>
        /// This prints to the console and returns 0, where Android writes to logcat and returns the
        /// number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg)
        {
            Console.WriteLine($"{level}/{tag}: {msg}");
            return 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A new instance starts at these fixed values here, where Android's start at zero until a
        /// display fills them.
        /// </summary>
        public float Density { get; set; } = 2.625f;

        public int HeightPixels { get; set; } = 2340;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : value;
    }
}

namespace Android.Appwidget
{
    internal class Placeholder
    {
    }
}

namespace Android.Icu.Util
{
    internal class Placeholder
    {
    }
}

namespace Android.Hardware.Fingerprints
{
    internal class Placeholder
    {
    }
}
