using IntranetAlvatec.Classes;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Text.RegularExpressions;


namespace IntranetAlvatec.ViewModels
{
    /// <summary>
    /// Shows notification HTML with relative links made absolute against BASE_URL.
    /// </summary>
    public class NewHTMLNotificationViewModel : ViewModelBase
    {
        #region Attributes

        private string _detalleNotificacion;
        private string _originalText;
        #endregion

        #region -- Public properties --

        public string DetalleNotificacion
        {
            // The rewrite runs again on every read. There is no separate change notification for
            // this property.
            get
            {
                return LinkBuilder();
            }
        }

        #endregion

        #region -- Public properties --

        public string OriginalText
        {
            get => _originalText;
            set
            {
                _originalText = value;
                OnPropertyChanged("OriginalText");
            }
        }

        #endregion

        #region Constructor

        public NewHTMLNotificationViewModel(
            INavigationService navigationService) : base(navigationService)
        {
            TAG = "NewHTMLNotification";
            CrossBase<Logger>.Current.LogIntranet(TAG);
        }

        #endregion

        #region Overrides

        public override void OnAppearing(object navigationContext)
        {
            IsBusy = true;
            base.OnAppearing(navigationContext);
            OriginalText = navigationContext as string;
            IsBusy = false;
        }

        string LinkBuilder()
        {
            // A null text gives back an empty string.
            string url = OriginalText ?? "";
            try
            {
                string pattern = @"href\s*=\s*(?:""(?<1>[^""]*)""|(?<1>\S+))";

                // Regex.Matches throws on a null input. The exception is caught below and the
                // empty url is returned.
                var test = System.Text.RegularExpressions.Regex.Matches(OriginalText, pattern);
                foreach (var item in test)
                {
                    if (!(item.ToString().ToLower().Contains("http")))
                    {
                        // The same rewrite as NewDetailViewModel.LinkBuilder: the base URL is
                        // inserted after the first six characters of each non-http href match.
                        var nueva = item.ToString().Substring(0, 6) + CrossBase<AppCfg>.Current.BASE_URL.TrimEnd('/') + item.ToString().Substring(6);
                        url = url.Replace(item.ToString(), nueva);
                    }
                }

                url = url.Replace("src=\"/", "src=\"" + CrossBase<AppCfg>.Current.BASE_URL);
                url = url.Replace("href=\"/", "href=\"" + CrossBase<AppCfg>.Current.BASE_URL);
            }
            catch (System.Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
            return url;


        }

        public override void OnDisappearing()
        {

        }
        #endregion
    }
}
