using System;
using System.Threading.Tasks;
using IntranetAlvatec.Resx;
using Xamarin.Forms;

namespace IntranetAlvatec.i18N
{
    /// <summary>
    /// Shows a failure to the user with the translated error texts.
    /// </summary>
    public static class TranslationHelper
    {
        public static Task AlertException(Exception ex)
        {
            return Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.error_occurred, AppResources.ok);
        }
    }
}
