// Stand-in for Xamarin.Essentials device information: app version, platform, network state (DEVICE_OFFLINE) and main-thread dispatch.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        /// <summary>
        /// Versions come from this assembly, not from the Android package's version name and code
        /// that Xamarin.Essentials reads.
        /// </summary>
        internal static Assembly AppAssembly =>
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "IntranetAlvatec") ?? Assembly.GetEntryAssembly();

        /// <summary>
        /// The app assembly's informational version without its source revision ("1.2.0+abc" gives "1.2.0").
        /// </summary>
        public static string VersionString
        {
            get
            {
                var assembly = AppAssembly;
                var version = assembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                    ?? assembly?.GetName().Version?.ToString(3);
                return version?.Split('+')[0];
            }
        }
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.VersionString;

        public static string CurrentBuild => AppInfo.AppAssembly?.GetName().Version?.Revision.ToString();
    }

    public sealed class DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android here, whatever the runtime platform.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// Set by the DEVICE_OFFLINE variable, not by the system's network state.
        /// </summary>
        public static NetworkAccess NetworkAccess =>
            Environment.GetEnvironmentVariable("DEVICE_OFFLINE") == "1" ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            if (!Xamarin.Forms.Device.IsInvokeRequired)
                return funcTask();

            var completion = new TaskCompletionSource<bool>();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await funcTask();
                    completion.SetResult(true);
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            });
            return completion.Task;
        }
    }
}
