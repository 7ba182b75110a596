// Stand-in for Plugin.Media: the gallery and the camera both return the picture named by DEVICE_PHOTO, copied into
// the app data folder; with DEVICE_PHOTO unset the user cancels and they return null.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    internal class MediaImplementation : IMedia
    {
        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// Always true here, while the real plugin reports whether the device has a usable camera.
        /// </summary>
        public bool IsTakePhotoSupported => true;

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(DevicePhoto());

        /// <summary>
        /// The options are ignored here, so cropping, camera choice and album saving have no
        /// effect, unlike the real plugin.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(DevicePhoto());

        static MediaFile DevicePhoto()
        {
            var source = Environment.GetEnvironmentVariable("DEVICE_PHOTO");
            if (string.IsNullOrEmpty(source))
                return null;
            var path = Path.Combine(FileSystem.AppDataDirectory, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}{Path.GetExtension(source)}");
            File.Copy(source, path, true);
            return new MediaFile(path);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        bool IsTakePhotoSupported { get; }

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }
    }

    public class PickMediaOptions
    {
        public bool RotateImage { get; set; } = true;
    }

    public enum CameraDevice
    {
        Rear
    }

    public class StoreCameraMediaOptions
    {
        public bool AllowCropping { get; set; }

        public CameraDevice DefaultCamera { get; set; }

        public bool SaveToAlbum { get; set; }
    }
}
