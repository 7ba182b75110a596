using IntranetAlvatec.Resx;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IntranetAlvatec.Helpers
{
    public static class TranslationHelper
    {
        public static Task AlertException(Exception ex)
        {
            return Application.Current.MainPage.DisplayAlert(AppResources.error, ex.Message, AppResources.ok);
        }
    }
}
