/*
 * Contract for platform-specific actions: checking, locating, downloading and deleting files and
 * folders, detecting and launching installed apps by package name, checking Bluetooth and opening
 * a titled PDF.
 */
using System.Threading.Tasks;

namespace IntranetAlvatec.Interfaces
{
    public interface ICrossPlatformActions
    {
        bool ExistFile(string filename, string folderPath);
        bool DeleteFolder(string folderPath);
        bool Delete(string fileName);
        string GetFilePath(string filename, string folderPath);
        Task<string> Download(string url, string filename, string folderPath);
        bool IsAppInstalled(string packageName);
        Task<bool> LaunchAppInstalled(string packageName);
        bool CheckBluetoothEnabled();
        void OpenPDF(string fullpath, string title);
    }
}
