/*
 * Shows a popup with one of three localized info texts, chosen by the tag passed to the
 * constructor. Tapping the gesture target or the background closes every popup on the navigation
 * stack, not just this one.
 */
using FFImageLoading.Svg.Forms;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Resx;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CovidInfoPopup : PopupPage
    {
        public CovidInfoPopup(string tag)
        {
            InitializeComponent();

            // A tag other than the three handled here leaves textoInfo.Text as InitializeComponent
            // set it.
            switch (tag)
            {
                case "contact_tracing":
                    textoInfo.Text = AppResources.contact_tracing_info;
                    break;
                case "geolocation":
                    textoInfo.Text = AppResources.geolocation_info;
                    break;
                case "social_distancing":
                    textoInfo.Text = AppResources.social_distancing_info;
                    break;
            }
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            CloseAllPopup();
        }

        /// <summary>
        /// Evento para cerrar todos los popups del popupNavigation.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            // Returning false keeps the base class from popping this page on its own, since
            // CloseAllPopup already removes it with the rest.
            return false;
        }

        /// <summary>
        /// Being async void, callers return before the pops finish.
        /// </summary>
        private async void CloseAllPopup()
        {
            await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
