/*
 * Sets up the application: the constructor loads resources, forces the light theme, initializes
 * the shared AppCfg and the culture, and shows a loading page. OnStart subscribes to the "general"
 * push topic and, when a remote notification is opened, stores its message id in AppCfg and raises
 * its GoToNotifications flag. On iOS, if the dashboard is showing, the flag is cleared at once and
 * the notifications screen is opened. OnResume repeats the Azure sign-in and then either replaces
 * everything with the login page or uses the pending flag to navigate.
 */
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.FirebasePushNotification;
using System.Threading.Tasks;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Services;
using IntranetAlvatec.i18N;

namespace IntranetAlvatec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private static ViewModelLocator _locator;
        /// <summary>
        /// The locator is created and initialized on first read, and the setter can swap in another
        /// instance.
        /// </summary>
        public static ViewModelLocator Locator
        {
            get => _locator ?? (_locator = new ViewModelLocator().Init());
            set => _locator = value;
        }

        public static object RootViewController { get; set; }
        public static bool GoToNotifications { get; set; }

        public App()
        {
            // Resources must exist before any page, the LoadingPage below included, is built.
            InitializeComponent();
            Application.Current.UserAppTheme = OSAppTheme.Light;

            // AppCfg is initialized here because the notification handler and OnResume read and
            // write its fields.
            CrossBase<AppCfg>.Current.Initialize();

            var localize = DependencyService.Get<ILocalize>();
            // With no ILocalize registered, AppResources keeps its default culture.
            if (localize != null)
            {
                var ci = localize.GetCurrentCultureInfo();
                AppResources.Culture = ci;
                localize.SetLocale(ci);
            }

            MainPage = new LoadingPage();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            CrossFirebasePushNotification.Current.Subscribe("general");

            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, e) =>
            {
            };

            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, e) =>
            {
            };

            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, e) =>
            {
                // Notifications carrying the local-notification return key are ignored; only
                // remote pushes go on.
                if (!e.Data.ContainsKey("Plugin.LocalNotification.RETURN_DATA"))
                {
                    bool gcmMessage = e.Data.ContainsKey("gcm.message_id");
                    bool googleMessage = e.Data.ContainsKey("google.message_id");

                    if (googleMessage || gcmMessage)
                    {
                        string message_id = "";

                        if (googleMessage)
                        {
                            e.Data.TryGetValue("google.message_id", out object message);
                            message_id = message as string;
                        }

                        // This check comes second, so if both keys are present the gcm id wins:
                        // with google "a" and gcm "b", message_id ends as "b".
                        if (gcmMessage)
                        {
                            e.Data.TryGetValue("gcm.message_id", out object message);
                            message_id = message as string;
                        }

                        // Empty or whitespace-only ids never record anything or raise the flag.
                        if (!string.IsNullOrEmpty(message_id) && !string.IsNullOrWhiteSpace(message_id))
                        {
                            // Both branches do the same thing: the flag is raised only for an id
                            // different from the last one opened, so reopening the same
                            // notification causes no second jump.
                            if (string.IsNullOrEmpty(CrossBase<AppCfg>.Current.LastestPushNotificationOpened))
                            {
                                CrossBase<AppCfg>.Current.LastestPushNotificationOpened = message_id;
                                CrossBase<AppCfg>.Current.GoToNotifications = true;
                            }
                            else if (CrossBase<AppCfg>.Current.LastestPushNotificationOpened != message_id)
                            {
                                CrossBase<AppCfg>.Current.LastestPushNotificationOpened = message_id;
                                CrossBase<AppCfg>.Current.GoToNotifications = true;
                            }
                        }

                        if (Device.RuntimePlatform.Equals(Device.iOS))
                        {
                            var navigationService = ViewModelLocator.Resolve<INavigationService>();
                            // Away from the dashboard, the flag stays raised for OnResume to act
                            // on; here it is cleared before navigating, and Wait blocks the
                            // handler until navigation ends.
                            if (navigationService.IsCurrentPage(typeof(DashboardPage)))
                            {
                                CrossBase<AppCfg>.Current.GoToNotifications = false;
                                CrossBase<NavigationHelper>.Current.NavigateTo("notificaciones_bicolor",
                                    AppResources.notification_title, "notificaciones", navigationService, null).Wait();
                            }
                        }
                    }
                }
            };
        }

        protected override async void OnResume()
        {
            // Called before sign-in, so it runs even when the login page replaces everything
            // afterwards.
            CrossBase<NavigationHelper>.Current.ShouldGoBack();

            bool login = false;
            var authService = ViewModelLocator.Resolve<IAuthService>();
            // AzureLoginTask runs on the thread pool and yields whether sign-in succeeded.
            var azureLoginThread = Task.Run(() => AzureHelper.AzureLoginTask(authService));
            Task.WaitAll();

            // The sign-in task is awaited, so the main thread stays free while it runs.
            login = await azureLoginThread;

            // A failed sign-in on resume leaves the login page as the only page.
            if (!login)
            {
                MainPage = new LoginPage();
            }
            else if (CrossBase<AppCfg>.Current.GoToNotifications)
            {
                // On Android an opened notification resumes the app: the pending jump is made here.
                CrossBase<AppCfg>.Current.GoToNotifications = false;
                await CrossBase<NavigationHelper>.Current.NavigateTo("notificaciones_bicolor",
                    AppResources.notification_title, "notificaciones", ViewModelLocator.Resolve<INavigationService>(), null);
            }
        }
    }
}
