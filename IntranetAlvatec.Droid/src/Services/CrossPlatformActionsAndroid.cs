/*
 * Provides file, app-launch and PDF actions on Android. Every path is built by GetFilePath under
 * the app data directory, so ExistFile, Delete, DeleteFolder and Download agree on where files
 * are. Download fetches through one shared HttpClient with the current access token as a Bearer
 * header. App checks use the package manager's launch intent.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Android.Content;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(CrossPlatformActionsAndroid))]
namespace IntranetAlvatec.Droid.Services
{
    /// <summary>
    /// Files live under the app data folder; folder paths are relative to it.
    /// </summary>
    public class CrossPlatformActionsAndroid : ICrossPlatformActions
    {
        /// <summary>
        /// One static client serves every download from every instance, rather than a new client
        /// per request.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public bool ExistFile(string filename, string folderPath)
        {
            return File.Exists(GetFilePath(filename, folderPath));
        }

        public bool DeleteFolder(string folderPath)
        {
            // An empty filename adds nothing to the combined path, so this is the folder itself.
            string path = GetFilePath(string.Empty, folderPath);
            if (!Directory.Exists(path))
                return false;
            // Recursive delete removes the contents too; without it a non-empty folder would throw
            // IOException.
            Directory.Delete(path, true);
            return true;
        }

        public bool Delete(string fileName)
        {
            string path = GetFilePath(fileName, string.Empty);
            if (!File.Exists(path))
                return false;
            File.Delete(path);
            return true;
        }

        public string GetFilePath(string filename, string folderPath)
        {
            // Leading slashes are trimmed because Path.Combine drops the earlier parts when a
            // later part is rooted. Example: folder "/docs" and file "/a.pdf" give
            // AppDataDirectory/docs/a.pdf instead of "/a.pdf". A null name or folder throws
            // NullReferenceException.
            return Path.Combine(FileSystem.AppDataDirectory, folderPath.TrimStart('/'), filename.TrimStart('/'));
        }

        public async Task<string> Download(string url, string filename, string folderPath)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AppCfg.Current.AccessToken);
            using (var response = await client.SendAsync(request))
            {
                // A non-success status throws HttpRequestException before anything is written, so
                // no file is left behind.
                response.EnsureSuccessStatusCode();
                string path = GetFilePath(filename, folderPath);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The whole body is read into memory and written in one step, overwriting any
                // existing file at that path.
                File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                return path;
            }
        }

        public bool IsAppInstalled(string packageName)
        {
            return Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(packageName) != null;
        }

        public Task<bool> LaunchAppInstalled(string packageName)
        {
            var context = Android.App.Application.Context;
            var intent = context.PackageManager.GetLaunchIntentForPackage(packageName);
            if (intent == null)
                return Task.FromResult(false);
            // NewTask is needed because the activity is started from the application context
            // rather than from an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
            return Task.FromResult(true);
        }

        public bool CheckBluetoothEnabled()
        {
            return false;
        }

        public void OpenPDF(string fullpath, string title)
        {
            // OpenAsync is not awaited, so the method returns before the viewer opens, and any
            // failure is not reported to the caller.
            Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(fullpath, "application/pdf") });
        }
    }
}
