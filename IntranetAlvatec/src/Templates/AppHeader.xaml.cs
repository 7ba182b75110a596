using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using IntranetAlvatec.Classes;
using Xamarin.Essentials;
using IntranetAlvatec.Services;
using IntranetAlvatec.Resx;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels;
using Plugin.Media;
using IntranetAlvatec.CustomControls;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Cache;
using FFImageLoading.Work;

namespace IntranetAlvatec.Templates
{
    public partial class AppHeader : Grid
    {
        /// <summary>
        /// Two-way text of the search box, empty by default. Each change is copied into whichever
        /// search control the platform uses, by SearchTextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(nameof(SearchText), typeof(string), typeof(Grid), string.Empty, BindingMode.TwoWay, propertyChanged: SearchTextPropertyChanged);
        /// <summary>
        /// One-way header state, Expanded by default. A change starts an animated transition
        /// through HandlePropertyChanged, unless another transition is still running.
        /// </summary>
        public static readonly BindableProperty VisualStateProperty = BindableProperty.Create(nameof(VisualState), typeof(AppHeaderState), typeof(Grid), AppHeaderState.Expanded, BindingMode.OneWay, propertyChanged: HandlePropertyChanged);

        /// <summary>
        /// Raised when the non-iOS search entry completes. The argument is the entry's text.
        /// </summary>
        public event EventHandler<string> Search;
        public event EventHandler<EventArgs> VisualStateChanged;
        /// <summary>
        /// Passes on the logo tap with the recognizer's own sender and args.
        /// </summary>
        public event EventHandler<EventArgs> LogoTapped;

        private static bool isRunning = false;
        private AppHeaderState _currentState;
        private static AppHeaderState headerState;

        /// <summary>
        /// GoToState passes the member names as VisualStateManager state names through ToString.
        /// Renaming a member therefore needs matching state names in the XAML.
        /// </summary>
        public enum AppHeaderState
        {
            Expanded,
            Collapsed,
            MyProfile
        }

        #region Properties
        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public AppHeaderState VisualState
        {
            get { return (AppHeaderState)GetValue(VisualStateProperty); }
            set { SetValue(VisualStateProperty, value); }
        }
        #endregion
        /// <summary>
        /// Routes the new text to buscadoriOS.MiTexto on iOS and to buscador.Text on other
        /// platforms. Any exception is logged and swallowed, so a failed update leaves the
        /// control's text as it was.
        /// </summary>
        private static void SearchTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                string val = (string)newValue;

                if (newValue == oldValue)
                {
                    return;
                }

                var v = (AppHeader)bindable;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    v.buscadoriOS.MiTexto = val;
                }
                else
                {
                    v.buscador.Text = val;
                }

            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        /// <summary>
        /// Turns a VisualState change into a GoToState call. The new value is cast to
        /// AppHeaderState, and the early returns skip the transition entirely.
        /// </summary>
        private static void HandlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var state = (AppHeaderState)newValue;

                if (newValue == oldValue)
                {
                    return;
                }


                // Changes that arrive while an animation is running are dropped, not queued. The
                // flag is static, so one running animation blocks state changes on every header
                // instance. It is cleared only by the animation's finish callback or by
                // SetIsRunning.
                if (isRunning)
                {
                    return;
                }

                // Stored in a static field, so the last requested state is shared by every header
                // instance.
                headerState = state;

                var uc = (AppHeader)bindable;
                // Set before GoToState starts the animation. The finish callback committed there
                // clears it after the 500 ms run.
                isRunning = true;
                uc.GoToState(state);
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        /// <summary>
        /// The header starts Expanded by calling GoToState directly, without going through the
        /// property. It also loads the photo once and subscribes to photo-change messages.
        /// </summary>
        public AppHeader()
        {
            InitializeComponent();
            _currentState = AppHeaderState.Expanded;
            GoToState(_currentState);

            // The localized greeting plus the stored profile name; the name part is empty when no
            // name is stored. It is built once, so a later name change is not shown.
            usuario.Text = AppResources.hello + " " + Preferences.Get(AppPreferences.Perfil.Nombre, string.Empty);

            // There are two subscriptions with the same message key: one for view-model senders
            // and one for AppHeader senders. The second one means a header that uploads a photo
            // also refreshes itself and every other header.
            MessagingCenter.Subscribe<TarjetaEmpleadoViewModel>(this, AppPreferences.MessagingCenter.FotoPerfilCambiada, (sender) =>
            {
                RefreshPhoto();
            });
            MessagingCenter.Subscribe<AppHeader>(this, AppPreferences.MessagingCenter.FotoPerfilCambiada, (sender) =>
            {
                RefreshPhoto();
            });
            RefreshPhoto();
        }

        /// <summary>
        /// Setting this to false lets the next VisualState change run even while an animation is
        /// still in progress.
        /// </summary>
        public static void SetIsRunning(bool state) => isRunning = state;

        /// <summary>
        /// Chooses the search-box margin and a height animation for gridFotoPerfil. It commits the
        /// animation, then moves ten named elements to the visual state named after the enum
        /// member.
        /// </summary>
        public void GoToState(AppHeaderState state)
        {
            Animation a = null;
            // This margin (left 10, right 20) is used for Collapsed and MyProfile except on
            // Android, which uses 20 on both sides. Expanded uses 0 on every platform.
            Thickness margin = new Thickness(10, 0, 20, 0);

            if (Device.RuntimePlatform == Device.Android)
            {
                margin = new Thickness(20, 0);
            }

            switch (state)
            {
                case AppHeaderState.Collapsed:
                    // Shrinks the photo area from 123 to 60 units. The start value is fixed, not
                    // read from the current height.
                    a = new Animation((double val) => { gridFotoPerfil.HeightRequest = val; }, 123, 60, Easing.Linear);
                    break;

                case AppHeaderState.MyProfile:
                    // This is the same height change as Collapsed. Any visible difference between
                    // the two states comes from the VisualStateManager states.
                    a = new Animation((double val) => { gridFotoPerfil.HeightRequest = val; }, 123, 60, Easing.Linear);

                    break;

                default:
                    margin = new Thickness(0);
                    // Grows the photo area from 60 to 123 units. It always starts from 60,
                    // whatever the current height.
                    a = new Animation((double val) => { gridFotoPerfil.HeightRequest = val; }, 60, 123, Easing.Linear);
                    break;
            }
            textSearchContainer.Margin = margin;
            // Runs with a 16 ms frame rate for 500 ms, about 31 steps. The finish callback clears
            // the static flag, which reopens state changes for all headers.
            a.Commit(this, "profile3", 16, 500, null, (d, b) => { SetIsRunning(false); });

            VisualStateManager.GoToState(usuario, state.ToString());
            VisualStateManager.GoToState(buscador, state.ToString());
            VisualStateManager.GoToState(stackMain, state.ToString());
            VisualStateManager.GoToState(stackContainer, state.ToString());
            VisualStateManager.GoToState(imgLogo, state.ToString());
            VisualStateManager.GoToState(imgProfile, state.ToString());
            VisualStateManager.GoToState(imgMenu, state.ToString());
            VisualStateManager.GoToState(imgMenuContainer, state.ToString());
            VisualStateManager.GoToState(gridFotoPerfil, state.ToString());
            VisualStateManager.GoToState(imgEditPhoto, state.ToString());
        }

        /// <summary>
        /// Only the non-iOS entry is read here. The saved text is what OnParentSet restores when
        /// the header is placed in a new parent.
        /// </summary>
        private void buscador_Completed(object sender, EventArgs e)
        {
            //Se guarda lo que hay en el buscador to para manterlo aunque se abra o cierre el header
            CrossBase<AppCfg>.Current.SearchText = buscador.Text;
            Search?.Invoke(sender, buscador.Text);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            LogoTapped?.Invoke(sender, e);
        }

        /// <summary>
        /// Each time the header gets a parent, it reloads the search text saved in AppCfg. The text
        /// is also written straight into the platform control, which covers the case where
        /// SearchText is unchanged and its change callback does not fire.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            SearchText = CrossBase<AppCfg>.Current.SearchText;
            if (Device.RuntimePlatform == Device.iOS)
            {
                buscadoriOS.MiTexto = SearchText;
            }
            else
            {
                buscador.Text = SearchText;
            }
        }

        /// <summary>
        /// Reads the current photo path from the auth service. ReloadImage makes the cached image
        /// load again, so a photo rewritten at the same path is picked up.
        /// </summary>
        public void RefreshPhoto()
        {
            var authService = ViewModelLocator.Resolve<IAuthService>();
            var fotoPerfilPath = authService.GetProfilePhotoPath();

            imgProfile.Source = ImageSource.FromFile(fotoPerfilPath);
            imgProfile.ReloadImage();
        }

        /// <summary>
        /// Shows an information alert, then an action sheet. Cancel, or any other result, does
        /// nothing. The alert is shown before the try block; errors from the chosen action are
        /// logged and reported with a generic dialog.
        /// </summary>
        private async void ChangePhotoTapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.DisplayAlert(AppResources.photo_update_alert_title, AppResources.photo_upload_alert_text, AppResources.ok);

            try
            {
                var result = await Application.Current.MainPage.DisplayActionSheet(AppResources.photo_action, AppResources.cancel, null, AppResources.take_photo, AppResources.select_photo);

                if (result == AppResources.select_photo)
                {
                    await SelectPhotoFromGallery(imgProfile);
                }
                else if (result == AppResources.take_photo)
                {
                    await TakePhotoFromCamera(imgProfile);
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                await DialogService.ShowDialog(null, AppResources.error_occurred, AppResources._continue);
            }
        }

        /// <summary>
        /// Picks an image without rotating it and uploads it through the photo service. Only a true
        /// result updates the given image, broadcasts the change and shows the success alert. A
        /// null pick or a false result ends silently, and exceptions show their message in an
        /// alert.
        /// </summary>
        private async Task SelectPhotoFromGallery(FFImageLoading.Forms.CachedImage foto)
        {
            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                try
                {
                    var imagenPerfil = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                    {
                        RotateImage = false
                    });

                    if (imagenPerfil != null)
                    {
                        var service = ViewModelLocator.Resolve<IPhotoService>();
                        var resultado = await service.UpdateEmployeeProfilePhoto(imagenPerfil.Path);

                        if (resultado == true){
                            var authService = ViewModelLocator.Resolve<IAuthService>();
                            var fotoPerfilPath = authService.GetProfilePhotoPath();

                            foto.Source = ImageSource.FromFile(fotoPerfilPath);
                            foto.ReloadImage();

                            // The sender is this header, so the AppHeader subscriptions fire,
                            // including this header's own, and RefreshPhoto runs again.
                            MessagingCenter.Send(this, AppPreferences.MessagingCenter.FotoPerfilCambiada);
                            await Application.Current.MainPage.DisplayAlert(AppResources.success, AppResources.photo_update_ok, AppResources.ok);
                        }


                    }
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.error, ex.Message, AppResources.ok);
                }
            }
            else
            {
                // Shown when the device cannot pick photos from the gallery.
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.gallery_access_error, AppResources.ok);
            }
        }

        /// <summary>
        /// Follows the same upload-and-refresh path as the gallery, using the rear camera with
        /// cropping allowed and without saving to the album. When taking photos is unsupported,
        /// nothing is shown.
        /// </summary>
        private async Task TakePhotoFromCamera(FFImageLoading.Forms.CachedImage foto)
        {
            if (CrossMedia.Current.IsTakePhotoSupported)
            {
                try
                {
                    var mediaOptions = new Plugin.Media.Abstractions.StoreCameraMediaOptions() { AllowCropping = true, DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear, SaveToAlbum = false };
                    var imagenPerfil = await CrossMedia.Current.TakePhotoAsync(mediaOptions);

                    if (imagenPerfil != null)
                    {
                        var service = ViewModelLocator.Resolve<IPhotoService>();
                        var resultado = await service.UpdateEmployeeProfilePhoto(imagenPerfil.Path);

                        if (resultado == true){

                            var authService = ViewModelLocator.Resolve<IAuthService>();
                            var fotoPerfilPath = authService.GetProfilePhotoPath();

                            foto.Source = ImageSource.FromFile(fotoPerfilPath);
                            foto.ReloadImage();

                            MessagingCenter.Send(this, AppPreferences.MessagingCenter.FotoPerfilCambiada);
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

    }
}
