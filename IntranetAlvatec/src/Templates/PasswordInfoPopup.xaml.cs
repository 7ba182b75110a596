/*
 * Shows the new-password help text from the app resources in a popup. A tap on the content or on
 * the background closes it by popping every popup on the stack, not only this one.
 */
using System;
using FFImageLoading.Svg.Forms;
using IntranetAlvatec.Resx;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordInfoPopup : PopupPage
    {
        public PasswordInfoPopup()
        {
            InitializeComponent();
            this.textoAyuda.Text = AppResources.new_password_help_message;
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            CloseAllPopup();
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();

            // Returning false keeps the popup library from closing the page itself, because
            // CloseAllPopup already removes it.
            return false;
        }

        private async void CloseAllPopup()
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }

        /// <summary>
        /// Turns literal backslash-n sequences into line breaks and deletes backslash-apostrophe
        /// pairs.
        /// </summary>
        private string TextFormat(string text){
            return text.Replace("\\n", Environment.NewLine).Replace("\\'", "");
        }

    }
}
