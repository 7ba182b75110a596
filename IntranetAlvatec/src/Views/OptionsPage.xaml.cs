/*
 * Code-behind for an options screen that resolves an OptionsViewModel from the locator and binds
 * it as the page's context. The parameterized constructor uses a menu item to set the header
 * title, icon, page title and the view model's TAG, and picks a header state. On appearing, the
 * page sets the version text, may pop a modal on iOS, then hands the stored parameter to the view
 * model. Header logo taps and searches navigate through the view model's navigation service or the
 * dashboard view model.
 */
using System;
using Xamarin.Forms;

namespace IntranetAlvatec.Views {
    public partial class OptionsPage : ContentPage {
        
        /// <summary>
        /// Set only on Android when the logo is tapped and never reset here, so later taps on the
        /// same page instance do nothing there.
        /// </summary>
        private bool _imgClicked;

        public ViewModels.OptionsViewModel ViewModel { get; set; }

        object Parameter { get; set; }

        public OptionsPage() {
            this.ViewModel = ViewModels.Base.ViewModelLocator.Resolve<ViewModels.OptionsViewModel>();
            this.InitializeComponent();
            this.BindingContext = this.ViewModel;
        }

        public OptionsPage(object parameter) {
            this.ViewModel = ViewModels.Base.ViewModelLocator.Resolve<ViewModels.OptionsViewModel>();
            this.InitializeComponent();
            // Kept so OnAppearing can pass it on; any value that is not a MenuItem skips the
            // header setup below.
            Parameter = parameter;
            var menuItem = Parameter as Models.MenuItem;
            if (menuItem != null) {
                this.cabecera.MenuTitle = menuItem.Titulo;
                this.cabecera.ImagenIcono = menuItem.Icono;
                this.Title = menuItem.Titulo;
                this.ViewModel.TAG = Title;
                // Only the "mi_perfil" icon key gets the profile header state; every other menu
                // item collapses the header.
                if (menuItem.Icono == "mi_perfil")
                    AppHeader.GoToState(Templates.AppHeader.AppHeaderState.MyProfile);
                else {
                    AppHeader.GoToState(Templates.AppHeader.AppHeaderState.Collapsed);
                }
            }
            this.BindingContext = this.ViewModel;
        }

        protected override async void OnAppearing() {
            try {
                // For example, version 1.2 with build 5 gives "v1.2.5".
                ViewModel.Version = $"v{Xamarin.Essentials.VersionTracking.CurrentVersion}.{Xamarin.Essentials.VersionTracking.CurrentBuild}";
                if (Device.RuntimePlatform == Device.iOS && Classes.CrossBase<Classes.AppCfg>.Current.NavigateBackPending) {
                    // The flag is cleared before popping, so each pending request causes only one
                    // pop.
                    Classes.CrossBase<Classes.AppCfg>.Current.NavigateBackPending = false;
                    await Navigation.PopModalAsync();
                }

                ViewModel.OnAppearing(Parameter);
            }
            catch(Exception ex) {
                // Failures are logged instead of rethrown, because this is an async void override
                // with no caller to observe them.
                Classes.CrossBase<Classes.Logger>.Current.WriteException(ex);
            }
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
        }

        private void Header_LogoClicked(object sender, EventArgs e) {
            if(!_imgClicked) {
                if(Device.RuntimePlatform == Device.Android) {
                    _imgClicked = true;
                }
                var item = ViewModels.Base.ViewModelLocator.Resolve<ViewModels.DashboardViewModel>().PerfilOption;
                (BindingContext as ViewModels.OptionsViewModel).navigationService.NavigateTo<ViewModels.OptionsViewModel>(item, false);
            }
        }

        private void AppHeader_Search(object sender, string e) {
            // Null or empty text shows an alert and leaves the entry untouched. Other text is
            // trimmed, sent to dashboard navigation, and then the entry is cleared.
            if (string.IsNullOrEmpty(e)) {
                Application.Current.MainPage.DisplayAlert(Resx.AppResources.error, Resx.AppResources.field_not_empty, Resx.AppResources.ok);
                return;
            }
            if (!string.IsNullOrEmpty(e)) {
                ViewModels.Base.ViewModelLocator.Resolve<ViewModels.DashboardViewModel>().DashboardNavigation(e.Trim());
                (sender as CustomControls.CustomBorderedEntry).Text = string.Empty;
            }
        }
    }
}
