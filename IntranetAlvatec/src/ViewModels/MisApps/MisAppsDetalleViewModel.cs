/*
 * Shows one app from the user's app list and opens it or its store page. On appearing it picks the
 * platform's store address and derives an identifier from it. On Android this is the "id" query
 * parameter of UrlAndroid, and elsewhere it is the last path segment of UrlIos. On Android only,
 * the button reads "open" when that identifier is installed. The download command checks
 * installation again at tap time and either launches the installed app or opens the store address.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using IntranetAlvatec.Resx;

namespace IntranetAlvatec.ViewModels.MisApps
{
    public class MisAppsDetalleViewModel : ViewModelBase
    {
        public AppApiModel App { get; internal set; }
        public ICommand DownloadCommand => new Command(async () => await Launchapp());

        string url;
        string packageName;

        string _buttonLabel;
        public string ButtonLabel
        {
            get
            {
                return _buttonLabel;
            }
            set
            {
                SetProperty(ref _buttonLabel, value);
            }
        }

        public string IconPath
        {
            get
            {
                // App must be assigned before binding reads this property, because App.Image.Path
                // is dereferenced directly.
                return AppCfg.Current.BASE_URL + "dam" + App.Image.Path;
            }
        }

        public MisAppsDetalleViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            TAG = "MisAppsDetail";
            Logger.Current.LogIntranet(TAG);
        }

        public override void OnAppearing(object navigationContext)
        {
            try
            {
                base.OnAppearing(navigationContext);

                url = App.UrlIos;
                // The iOS address and the "download" label are the defaults. The Android branch
                // overrides both.
                ButtonLabel = AppResources.download;

                if (Device.RuntimePlatform == Device.Android)
                {
                    url = App.UrlAndroid;
                    // For an address ending in "?id=com.example.app", packageName becomes
                    // "com.example.app".
                    packageName = HttpUtility.ParseQueryString(new Uri(url).Query).Get("id");
                    if (CrossPlatformActions.Current.IsAppInstalled(packageName))
                    {
                        ButtonLabel = AppResources.open;
                    }

                }
                else
                {
                    Uri uri = new Uri(url);
                    // For an address ending in "/app/id123", Segments' last entry is "id123".
                    packageName = uri.Segments[uri.Segments.Length - 1];
                }
            }
            catch (Exception e)
            {
                // A malformed address throws in the Uri constructor, and the error is only logged.
                Logger.Current.WriteException(e);
            }
        }

        private async Task Launchapp()
        {
            // Installation is checked again here, so an app installed after the page appeared is
            // launched instead of opening its store page.
            if (!CrossPlatformActions.Current.IsAppInstalled(packageName))
            {
                try
                {

                    await Launcher.TryOpenAsync(url);
                }
                catch (Exception e)
                {
                    Logger.Current.WriteException(e);
                }
            }
            else
            {
                await CrossPlatformActions.Current.LaunchAppInstalled(packageName);
            }
        }
    }
}
