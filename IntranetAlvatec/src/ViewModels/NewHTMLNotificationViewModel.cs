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
            // The rewrite runs again on every read; a change of OriginalText notifies this
            // property too.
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
                OnPropertyChanged("DetalleNotificacion");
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
            string html = OriginalText ?? "";
            try
            {
                string pattern = @"href\s*=\s*(?:""(?<1>[^""]*)""|'(?<1>[^']*)'|(?<1>\S+))";

                // Regex.Matches throws on a null input. The exception is caught below and the
                // empty text is returned.
                var matches = Regex.Matches(OriginalText, pattern);
                foreach (Match item in matches)
                {
                    if (!Regex.IsMatch(item.Groups[1].Value, @"^(#|\w+:)"))
                    {
                        // Links with a scheme (http, mailto, tel...) and anchors are left as they
                        // are; the base URL is inserted in front of any other link, with a slash.
                        var inicio = item.Groups[1].Index - item.Index;
                        var nueva = item.ToString().Substring(0, inicio) + CrossBase<AppCfg>.Current.BASE_URL.TrimEnd('/') + (item.Groups[1].Value.StartsWith("/") ? "" : "/") + item.ToString().Substring(inicio);
                        html = html.Replace(item.ToString(), nueva);
                    }
                }

                html = html.Replace("src=\"/", "src=\"" + CrossBase<AppCfg>.Current.BASE_URL);
                html = html.Replace("href=\"/", "href=\"" + CrossBase<AppCfg>.Current.BASE_URL);
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
            return html;


        }

        public override void OnDisappearing()
        {

        }
        #endregion
    }
}
