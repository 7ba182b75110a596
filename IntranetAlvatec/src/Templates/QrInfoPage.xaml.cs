/*
 * Popup that shows the text passed to its constructor. A tap on its content or on its background
 * closes it.
 */
using System;
using FFImageLoading.Svg.Forms;
using IntranetAlvatec.Resx;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrInfoPage : PopupPage
    {
        public QrInfoPage(string text)
        {
            InitializeComponent();
            this.textoAyuda.Text = text;
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            CloseAllPopup();
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();

            return false;
        }

        /// <summary>
        /// PopAllAsync(true) animates out and removes every popup on the stack, so any popup
        /// beneath this one closes too. As async void, it returns to the handler before the
        /// animation ends.
        /// </summary>
        private async void CloseAllPopup()
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
