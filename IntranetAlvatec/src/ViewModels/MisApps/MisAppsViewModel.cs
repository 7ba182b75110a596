/*
 * Lists the user's apps. On every appearance it resolves IMisAppsService and requests the apps in
 * the configured language. It replaces MisApps only when the result is not null. Selecting an app
 * navigates to the detail page with that app as the navigation parameter.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.MisApps;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels.MisApps
{
    public class MisAppsViewModel : ViewModelBase
    {
        List<AppApiModel> _misApps;
        public List<AppApiModel> MisApps
        {
            get
            {
                return _misApps;
            }
            set
            {
                SetProperty(ref _misApps, value);
            }
        }

        public MisAppsViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            TAG = "MisApps";
            Logger.Current.LogIntranet(TAG);
        }

        /// <summary>
        /// The selected AppApiModel is passed unchanged as the detail page's navigation context.
        /// </summary>
        public ICommand AppSelectedCommand => new Command<AppApiModel>(a => AppSelectedCommandExecute(a));

        private void AppSelectedCommandExecute(AppApiModel app)
        {
            navigationService.NavigateToPage<MisAppsDetallePage>(app);
        }

        
        /// <summary>
        /// The method is async void, so callers cannot await it. Service errors are logged, and a
        /// null result leaves the previously shown list in place.
        /// </summary>
        public override async void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
            IMisAppsService misAppsService = ViewModelLocator.Resolve<IMisAppsService>();
            try
            {
                var appsResult = await misAppsService.GetMisApps(AppCfg.Current.Idioma);
                if (appsResult != null)
                {
                    MisApps = appsResult.Apps;
                }
            }
            catch (Exception exc)
            {
                Logger.Current.WriteException(exc);
            }
        }
        /// <summary>
        /// This is the same media root that the detail page prefixes to image paths.
        /// </summary>
        public string Base
        {
            get
            {
                return AppCfg.Current.BASE_URL + "dam";
            }
        }

    }
}
