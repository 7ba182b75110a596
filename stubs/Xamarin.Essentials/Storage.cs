// Stand-in for Xamarin.Essentials storage: the app data folder (DEVICE_DATA), Preferences and SecureStorage kept as JSON files there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// Unlike Xamarin.Essentials, which gives the app's own internal files folder, the path
        /// here comes from DEVICE_DATA or the user profile and is created on every read.
        /// </summary>
        public static string AppDataDirectory
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("DEVICE_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".intranetalvatec-device");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>
    /// A key/value file in the app data folder, read again on every call so that a restarted app
    /// or a changed DEVICE_DATA sees what is on disk.
    /// </summary>
    internal class JsonStore
    {
        readonly string fileName;
        readonly object gate = new object();

        public JsonStore(string fileName) => this.fileName = fileName;

        string FilePath => Path.Combine(FileSystem.AppDataDirectory, fileName);

        public T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var value) && value != null
                    ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue;
            }
        }

        public void Set(string key, object value)
        {
            lock (gate)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Save(values);
            }
        }

        public void Clear()
        {
            lock (gate)
            {
                Save(new Dictionary<string, object>());
            }
        }

        Dictionary<string, object> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
                : new Dictionary<string, object>();
        }

        void Save(Dictionary<string, object> values) => File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
    }

    public static class Preferences
    {
        static readonly JsonStore Store = new JsonStore("preferences.json");

        public static string Get(string key, string defaultValue) => Store.Get(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Store.Get(key, defaultValue);

        public static void Set(string key, string value) => Store.Set(key, value);

        public static void Set(string key, bool value) => Store.Set(key, value);

        public static void Clear() => Store.Clear();
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Unlike Xamarin.Essentials on Android, which encrypts values with a key kept in the
        /// Android KeyStore, values are written to this file as they are.
        /// </summary>
        static readonly JsonStore Store = new JsonStore("securestorage.json");

        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var had = Store.Get<string>(key, null) != null;
            Store.Set(key, null);
            return had;
        }
    }
}
