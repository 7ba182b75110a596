/*
 * Uploads a new employee profile photo through IAuthService and, after a successful upload,
 * downloads the stored photo into the app data folder so a local copy exists.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Resx;
using IntranetAlvatec.ViewModels.Base;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
    public class PhotoService : BaseHttpDataService, IPhotoService
    {
        public PhotoService()
        {

        }

        /// <summary>
        /// Returns the upload result, or false with an alert when offline. The download only runs
        /// after a successful upload; if it throws, the catch logs it and returns false even though
        /// the upload went through.
        /// </summary>
        public async Task<bool> UpdateEmployeeProfilePhoto(string filePath)
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    var photoUpdated = await ViewModelLocator.Resolve<IAuthService>().UpdateProfilePhotoAsync(filePath);
                    if (photoUpdated)
                    {
                        //Guardamos la foto actualizada en carpeta de archivos
                        var destinationPath = $"{FileSystem.AppDataDirectory}/profilephoto.jpg";
                        await ViewModelLocator.Resolve<IAuthService>().DownloadProfilePhotoAsync(destinationPath);
                    }
                    return photoUpdated;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
                    return false;
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return false;
            }
        }

    }
}
