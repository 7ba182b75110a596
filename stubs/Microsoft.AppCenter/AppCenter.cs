// Stand-in for Microsoft.AppCenter Analytics and Crashes: tracked events and errors are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Events are only written to the console in this stub, unlike App Center Analytics, which
        /// queues them for upload to the service.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"[appcenter] event: {name}{Crashes.Crashes.Describe(properties)}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.WriteLine($"[appcenter] error: {exception.GetType().Name}: {exception.Message}{Describe(properties)}");

        internal static string Describe(IDictionary<string, string> properties) =>
            properties == null || properties.Count == 0 ? string.Empty : " (" + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}")) + ")";
    }
}
