/*
 * Backs the employee card page: name, job, photo path, a last-update stamp and a QR value. On
 * appearing it reads the profile from Preferences and the auth service, stamps the current time,
 * and serializes the employee id and name to JSON for the QR code. It also builds the QR popup
 * from that JSON and turns the holo view on. Disappearing turns the holo view off. Tapping the
 * photo lets the user take or pick a picture. The picture is sent to IPhotoService, and on success
 * a FotoPerfilCambiada message is sent and the tapped image control is reloaded.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels.Base;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using IntranetAlvatec.Resx;

namespace IntranetAlvatec.ViewModels
{
    public class TarjetaEmpleadoViewModel : ViewModelBase
    {
        /// <summary>
        /// These setters raise a change notice on every assignment, even when the value is
        /// unchanged. The ShowInfoImage and ShowHoloView setters go through SetProperty instead.
        /// </summary>
        private string _usuario;

        public string Usuario
        {
            get
            {
                return _usuario;
            }
            set
            {
                _usuario = value;
                OnPropertyChanged("Usuario");
            }
        }

        private string _puesto;
        public string Puesto
        {
            get
            {
                return _puesto;
            }
            set
            {
                _puesto = value;
                OnPropertyChanged("Puesto");
            }
        }

        private string _foto;
        public string Foto
        {
            get
            {
                return _foto;
            }
            set
            {
                _foto = value;
                OnPropertyChanged("Foto");
            }
        }

        private string _ultimaActualizacion;
        public string UltimaActualizacion
        {
            get
            {
                return _ultimaActualizacion;
            }
            set
            {
                _ultimaActualizacion = value;
                OnPropertyChanged("UltimaActualizacion");
            }
        }

        private string _qrValue;
        public string QRValue
        {
            get
            {
                return _qrValue;
            }
            set
            {
                _qrValue = value;
                OnPropertyChanged("QRValue");
            }
        }

        private bool _showInfoImage;

        public bool ShowInfoImage
        {
            get { return _showInfoImage; }
            set { SetProperty(ref _showInfoImage, value); }
        }

        private bool _showHoloView;
        public bool ShowHoloView
        {
            get { return _showHoloView; }
            set { SetProperty(ref _showHoloView, value); }
        }

        public ICommand TapPhotoCommand => new Command(TapPhotoCommandExecute);
        private async void TapPhotoCommandExecute(object obj = null)
        {
            // The tapped image control arrives as the command parameter. Without it the method
            // returns before any alert.
            if (obj == null)
            {
                return;
            }
            await Application.Current.MainPage.DisplayAlert(
                AppResources.photo_update_alert_title, AppResources.photo_upload_alert_text, AppResources.ok);
            // IsBusy is set only after the notice is dismissed. It is cleared after the try, so a
            // caught exception does not leave it set.
            IsBusy = true;
            try
            {
                var fotoPerfil = obj as FFImageLoading.Forms.CachedImage;
                string action = await Application.Current.MainPage.DisplayActionSheet(
                    AppResources.photo_action, AppResources.cancel, null, AppResources.take_photo, AppResources.select_photo);
                // Cancelling or dismissing the sheet matches neither option, so nothing else
                // happens.
                if (action == AppResources.select_photo)
                {
                    await SelectPhotoFromGallery(fotoPerfil);
                }
                else if (action == AppResources.take_photo)
                {
                    await TakePhotoFromCamera(fotoPerfil);
                }
            }
            catch (Exception ex)
            {
                Logger.Current.WriteException(ex);
                await DialogService.ShowDialog(null, AppResources.error_occurred, AppResources._continue);
            }
            IsBusy = false;
        }

        private async System.Threading.Tasks.Task SelectPhotoFromGallery(FFImageLoading.Forms.CachedImage foto)
        {
            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                try
                {
                    MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        RotateImage = false
                    });
                    if (file != null)
                    {
                        // The photo is uploaded by its file path. A false result leaves the image
                        // unchanged and shows no message.
                        var updated = await _photoService.UpdateEmployeeProfilePhoto(file.Path);
                        if (updated)
                        {
                            MessagingCenter.Send(this, AppPreferences.MessagingCenter.FotoPerfilCambiada);
                            // The control is pointed at profilephoto.jpg in the app data
                            // directory, and ReloadImage makes it load the image again.
                            var image = FileSystem.AppDataDirectory + "/profilephoto.jpg";
                            foto.Source = ImageSource.FromFile(image);
                            foto.ReloadImage();
                            await Application.Current.MainPage.DisplayAlert(AppResources.success, AppResources.photo_update_ok, AppResources.ok);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors here are shown with the exception's own message and are not logged,
                    // unlike errors in the tap handler.
                    await Application.Current.MainPage.DisplayAlert(AppResources.error, ex.Message, AppResources.ok);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.gallery_access_error, AppResources.ok);
            }
        }
        private async System.Threading.Tasks.Task TakePhotoFromCamera(FFImageLoading.Forms.CachedImage foto)
        {
            // When taking photos is not supported, the method returns without any message.
            if (CrossMedia.Current.IsTakePhotoSupported)
            {
                try
                {
                    // The user can crop, the rear camera opens first, and the shot is not saved to
                    // the device album.
                    StoreCameraMediaOptions options = new StoreCameraMediaOptions
                    {
                        AllowCropping = true,
                        DefaultCamera = CameraDevice.Rear,
                        SaveToAlbum = false,
                    };

                    MediaFile file = await CrossMedia.Current.TakePhotoAsync(options);

                    if (file != null)
                    {
                        var updated = await _photoService.UpdateEmployeeProfilePhoto(file.Path);
                        if (updated)
                        {
                            MessagingCenter.Send(this, AppPreferences.MessagingCenter.FotoPerfilCambiada);
                            var image = FileSystem.AppDataDirectory + "/profilephoto.jpg";
                            foto.Source = ImageSource.FromFile(image);
                            foto.ReloadImage();
                            await Application.Current.MainPage.DisplayAlert(AppResources.success, AppResources.photo_update_ok, AppResources.ok);
                        }
                    }
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.error, ex.Message, AppResources.ok);
                }
            }
        }

        private ICommand _openInfoPopupCommand;
        /// <summary>
        /// The command is created once on first use and cached. OpenQRCommand returns this same
        /// instance.
        /// </summary>
        public ICommand OpenInfoPopupCommand => _openInfoPopupCommand ?? (_openInfoPopupCommand = new Command(OpenInfoPopupAction));
        public ICommand OpenQRCommand => OpenInfoPopupCommand;

        private readonly IPhotoService _photoService;
        private QrInfoPage _qrInfoPopup;

        private async void OpenInfoPopupAction()
        {
            try
            {
                // The popup is built in SetQRCode, so a tap before OnAppearing has run does
                // nothing.
                if (_qrInfoPopup != null)
                {
                    await PopupNavigation.Instance.PushAsync(_qrInfoPopup);
                }
            }
            catch (Exception ex)
            {
                Logger.Current.WriteException(ex);
            }
        }

        public TarjetaEmpleadoViewModel(INavigationService navigationService, IPhotoService photoService) : base(navigationService)
        {
            TAG = "TarjetaEmpleado";
            Logger.Current.LogIntranet(TAG);
            _photoService = photoService;
        }
        /// <summary>
        /// The method is async void but contains no await, so everything here runs synchronously.
        /// </summary>
        public override async void OnAppearing(object navigationContext)
        {
            IsBusy = true;

            base.OnAppearing(navigationContext);
            Usuario = Preferences.Get(AppPreferences.Perfil.Usuario, string.Empty);
            Foto = ViewModelLocator.Resolve<IAuthService>().GetProfilePhotoPath();
            Puesto = Preferences.Get(AppPreferences.Perfil.Puesto, string.Empty);
            // The pattern gives a two-digit day, the full month name in the resource culture, and
            // the hour without a leading zero.
            UltimaActualizacion = AppResources.last_update + ": " + DateTime.Now.ToString("dd MMMM H:mm", AppResources.Culture);
            SetQRCode();
            ShowHoloView = true;

            IsBusy = false;
        }


        private void SetQRCode()
        {
            // A null employee id is serialized as an empty string, so the QR payload always has an
            // Id value.
            var myEmployeeQrValue = new EmployeeQRCodeModel
            {
                Id = AppCfg.Current.IdEmpleado ?? "",
                Fullname = Preferences.Get(AppPreferences.Perfil.Usuario, string.Empty),
            };
            var qrStr = JsonConvert.SerializeObject(myEmployeeQrValue);
            QRValue = qrStr;
            // A new popup is built on each appearance, so it shows the value just computed.
            _qrInfoPopup = new QrInfoPage(qrStr);
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowHoloView = false;
        }
    }
}
