/*
 * Code-behind for a dashboard page that binds to a DashboardViewModel and forwards appearing and
 * disappearing to it. It also runs a collapsible header and an animated options panel. The panel
 * options2 grows to the height of options1 or shrinks to zero. IsHideButtons holds the panel's
 * final state and BotonAcordeon marks a running animation, both read from the view model resolved
 * through ViewModelLocator. Scrolling the news list collapses the header, and search text and logo
 * taps go to the view model for navigation.
 */
using Autofac.Core;
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Models;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Plugin.FirebasePushNotification;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Set only on Android after the logo navigates, which blocks repeat taps until OnAppearing
        /// clears it.
        /// </summary>
        private bool _imgClicked;

        public DashboardViewModel ViewModel { get; set; }

        public DashboardPage()
        {
            // Init runs before InitializeComponent, so the view model is set up before the
            // bindings attach.
            ViewModel = ViewModelLocator.Resolve<DashboardViewModel>();
            ViewModel.Init();

            InitializeComponent();

            BindingContext = ViewModel;

            // Marks the buttons as shown, so OnAppearing's OptionsAnimation(true) returns at once
            // and the delayed call then animates the panel closed.
            ViewModelLocator.Resolve<DashboardViewModel>().IsHideButtons = false;
        }

        public DashboardPage(object parameter) : this()
        {
        }

        protected override async void OnAppearing()
        {
            OptionsAnimation(true);

            ViewModel.OnAppearing(Navigation);
            ViewModel.SearchText = CrossBase<AppCfg>.Current.SearchText;

            _imgClicked = false;
            // Removed again in OnDisappearing, so the handler is not attached twice across
            // appearances.
            noticias.Scrolled += Noticias_Scrolled;

            await Task.Delay(1000).ContinueWith(t => OptionsAnimation(false));
        }
        protected override void OnDisappearing()
        {
            var viewModel = BindingContext as DashboardViewModel;
            if (viewModel != null)
            {
                viewModel.OnDisappearing();
            }
            noticias.Scrolled -= Noticias_Scrolled;
        }
        private void Noticias_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // Index 0 keeps the header expanded, and any later first item collapses it.
            CollapseHeader(e.FirstVisibleItemIndex > 0);
        }

        private void CollapseHeader(bool collapse)
        {
            if (collapse)
                header.VisualState = AppHeader.AppHeaderState.Collapsed;
            else
                header.VisualState = AppHeader.AppHeaderState.Expanded;

            // While an animation runs, the panel is left alone so it is not restarted halfway.
            if (ViewModelLocator.Resolve<DashboardViewModel>().BotonAcordeon)
                return;

            OptionsAnimation(false);
        }

        private void Header_LogoClicked(object sender, EventArgs e)
        {
            if (!_imgClicked)
            {
                if (Device.RuntimePlatform.Equals(Device.Android))
                {
                    _imgClicked = true;
                }
                var perfilItem = (BindingContext as DashboardViewModel).PerfilOption;
                (BindingContext as DashboardViewModel).navigationService.NavigateTo<OptionsViewModel>(perfilItem, false);
            }
        }

        private void header_Search(object sender, string e)
        {
            if (string.IsNullOrEmpty(e))
            {
                // Empty input only shows an alert; otherwise the trimmed text goes to the view
                // model and the entry is cleared.
                Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.field_not_empty, AppResources.ok);
                return;
            }
            if(!string.IsNullOrEmpty(e))
            {
                (BindingContext as DashboardViewModel).DashboardNavigation(e.Trim());
                (sender as CustomBorderedEntry).Text = string.Empty;
            }
        }

        private void TapShowHide_Tapped(object sender, EventArgs e)
        {
            // A height under 5 counts as closed, so a tap opens a near-zero panel and closes any
            // other.
            OptionsAnimation(options2.Height < 5);
        }

        private void OptionsAnimation(bool showSubMenu)
        {
            Animation animation = null;
            // A request that matches the stored state returns at once; for example, showing while
            // IsHideButtons is false does nothing.
            if (ViewModelLocator.Resolve<DashboardViewModel>().IsHideButtons == !showSubMenu)
                return;

            ViewModelLocator.Resolve<DashboardViewModel>().BotonAcordeon = true;

            if (showSubMenu)
            {
                animation = new Animation((a) => { options2.HeightRequest = a; }, start: 0d, end: options1.Height, easing: Easing.SinOut);
            }
            else
            {
                animation = new Animation((a) => { options2.HeightRequest = a; }, start: options1.Height, end: 0d, easing: Easing.SinIn);
            }
            // Runs for 500 ms at 16 ms per frame, and on finish clears the busy flag and stores
            // the new hidden state.
            animation.Commit(this, "options2", 16, 500, null, (e1, e2) => { ViewModelLocator.Resolve<DashboardViewModel>().BotonAcordeon = false; ViewModelLocator.Resolve<DashboardViewModel>().IsHideButtons = !showSubMenu; }, null);
        }
    }
}
