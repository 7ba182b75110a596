// Stand-in for Mono.Android's Android.Content: contexts, intents, services, installed packages and resources as plain .NET objects;
// an intent for another app's package is that app starting ("[device] launch: <package>").
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly NotificationManager notificationManager = new NotificationManager();
        static int startId;

        public virtual Res.Resources Resources { get; } = new Res.Resources();

        public virtual PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public virtual void StartActivity(Intent intent)
        {
            if (intent.ComponentType == null && intent.Package != null)
            {
                if (!intent.Flags.HasFlag(ActivityFlags.NewTask))
                {
                    throw new InvalidOperationException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag");
                }
                Console.WriteLine($"[device] launch: {intent.Package}");
                return;
            }
            Activity.Launch(intent.ComponentType, intent);
        }

        /// <summary>
        /// Every name but the notification service gives null in this stub, unlike Android, which
        /// returns the other system services.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == NotificationService ? notificationManager : null;

        public ComponentName StartService(Intent service)
        {
            // OnStartCommand runs at once on the calling thread here, unlike Android, which
            // delivers it later on the main thread.
            Create(service.ComponentType).OnStartCommand(service, 0, ++startId);
            return new ComponentName(service.ComponentType);
        }

        public bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            // This stub connects at once and always returns true, ignoring the flags, unlike
            // Android, which binds asynchronously.
            conn.OnServiceConnected(new ComponentName(service.ComponentType), Create(service.ComponentType).OnBind(service));
            return true;
        }

        static Service Create(Type type)
        {
            lock (services)
            {
                if (!services.TryGetValue(type, out var service))
                {
                    services[type] = service = (Service)Activator.CreateInstance(type);
                    service.OnCreate();
                }
                return service;
            }
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class Intent : Java.Lang.Object
    {
        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Type ComponentType { get; }

        public string Package { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Bundle Extras { get; private set; }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras = Extras ?? new Bundle()).PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Type type)
        {
            ClassName = type.FullName;
        }

        public string ClassName { get; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The apps installed on the phone are the packages named in DEVICE_APPS (comma-separated).</summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            Array.IndexOf((Environment.GetEnvironmentVariable("DEVICE_APPS") ?? "").Split(','), packageName) >= 0 ? new Intent().SetPackage(packageName) : null;
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        Sensor = 4,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        /// <summary>
        /// This stub always returns 0, which Android returns only when no such resource exists.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => 0;

        /// <summary>
        /// This stub always returns 0, unlike Android, which throws for an id that does not exist.
        /// </summary>
        public int GetDimensionPixelSize(int id) => 0;
    }

    public class ColorStateList : Java.Lang.Object
    {
        ColorStateList(Graphics.Color color)
        {
            DefaultColor = color;
        }

        public Graphics.Color DefaultColor { get; }

        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(color);
    }
}
