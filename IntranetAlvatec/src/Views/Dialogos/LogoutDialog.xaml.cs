/*
 * Shows a logout confirmation popup that only its buttons can close. No just pops it. Yes
 * unsubscribes from push notifications, deletes a folder tied to the employee, clears preferences,
 * rebuilds the view-model locator, clears cookies and the user, and signs out. It then pops itself
 * and shows the login page. PopupDialogResult records the choice.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.ViewModels.Base;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Dialogos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogoutDialog : PopupPage
    {
        public enum DialogResult
        {
            Yes,
            No,
        }

        public DialogResult PopupDialogResult { get; set; }

        public LogoutDialog()
        {
            InitializeComponent ();
            // Background taps don't dismiss the popup.
            CloseWhenBackgroundIsClicked = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CrossBase<Logger>.Current.LogIntranet("Logout");
        }

        /// <summary>
        /// Records No but leaves the popup open.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PopupDialogResult = DialogResult.No;
        }

        private void NoTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PopupDialogResult = DialogResult.No;
            ExitDialog();
        }

        /// <summary>
        /// Async void, so callers continue without waiting for the pop to finish.
        /// </summary>
        private async void ExitDialog()
        {
            await PopupNavigation.Instance.PopAsync(false);
        }

        private async void YesTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            CrossFirebasePushNotification.Current.UnsubscribeAll();
            // IdEmpleado is read here, before ResetUser runs below.
            string folderPath = "/" + Crypto.MD5(CrossBase<AppCfg>.Current.IdEmpleado) + AppPreferences.Paths.Nominas;
            CrossBase<CrossPlatformActions>.Current.DeleteFolder(folderPath);

            Preferences.Clear();
            // Re-creates the domain key as an empty string after the full clear.
            Preferences.Set(AppPreferences.Login.Domain, string.Empty);

            App.Locator = new ViewModelLocator().Init();
            CrossBase<AppCfg>.Current.ClearCookies();
            CrossBase<AppCfg>.Current.ResetUser();
            await ViewModelLocator.Resolve<Services.IAuthService>().SignOutAsync();
            PopupDialogResult = DialogResult.Yes;
            ExitDialog();
            // Runs while the popup removal started by ExitDialog may still be in progress.
            App.Current.MainPage = new LoginPage();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button.
            return true;
        }
    }
}
