/*
 * Gives shared code one entry point for file, download, app-launch, Bluetooth and PDF operations.
 * Each call is forwarded to the platform implementation of ICrossPlatformActions registered with
 * Xamarin.Forms DependencyService. The implementation is looked up again on every call and nothing
 * is stored here, so results, exceptions and file locations come from the platform code.
 */
namespace IntranetAlvatec.Classes
{
    using System;
    using System.Threading.Tasks;
    using IntranetAlvatec.Interfaces;
    using Xamarin.Forms;

    public class CrossPlatformActions : CrossBase<CrossPlatformActions>, ICrossPlatformActions
    {
        #region Methods

        /// <summary>
        /// If no implementation is registered, DependencyService.Get yields null and the forwarded
        /// call throws NullReferenceException; the same holds for every wrapper below.
        /// </summary>
        public bool Delete(string fileName)
        {
            return DependencyService.Get<ICrossPlatformActions>().Delete(fileName);
        }

        public bool DeleteFolder(string folderPath)
        {
            return DependencyService.Get<ICrossPlatformActions>().DeleteFolder(folderPath);
        }

        public async Task<string> Download(string url, string filename, string folderPath)
        {
            return await DependencyService.Get<ICrossPlatformActions>().Download(url, filename, folderPath);
        }

        public bool ExistFile(string filename, string folderPath)
        {
            return DependencyService.Get<ICrossPlatformActions>().ExistFile(filename, folderPath);
        }     

        public string GetFilePath(string filename, string folderPath)
        {
            return DependencyService.Get<ICrossPlatformActions>().GetFilePath(filename, folderPath);
        }

        public bool IsAppInstalled(string packageName)
        {
            // A null or empty package name returns false without consulting the platform.
            return !string.IsNullOrEmpty(packageName) && DependencyService.Get<ICrossPlatformActions>().IsAppInstalled(packageName);
        }

        public Task<bool> LaunchAppInstalled(string packageName)
        {
            // The platform task is returned without awaiting it here, so any failure surfaces at
            // the caller's await.
            return DependencyService.Get<ICrossPlatformActions>().LaunchAppInstalled(packageName);
        }

        public bool CheckBluetoothEnabled()
        {
            return DependencyService.Get<ICrossPlatformActions>().CheckBluetoothEnabled();
        }

        public void OpenPDF(string fullPath, string title)
        {
            DependencyService.Get<ICrossPlatformActions>().OpenPDF(fullPath, title);
        }

        #endregion

        #region Events

        public event EventHandler ShareImageComplete;

        #endregion
    }
}
