/*
 * Builds the bottom menu bar. The constructor resolves the services and queues
 * LoadMenuInferiorOptions on the main thread. That method fetches the menu into shared AppData
 * only while none is stored, and fetches the pending notifications on every call. It then adds one
 * equal-width column and one tappable icon per principal item to mainGrid, with a count badge on
 * the notifications item. A tap goes through NavigateTo to the shared NavigationHelper, and the
 * grid's children are then recorded in AppData.MenuInferior.
 */
using FFImageLoading.Cache;
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMenuInferior : Grid
    {
        readonly IMenuService _menuService;
        readonly INotificationsService _notificationsService;
        readonly INavigationService _navigationService;


        /// <summary>
        /// This reads AppData on every access, so once LoadMenuInferiorOptions stores the fetched
        /// menu it returns that value.
        /// </summary>
        private MenuItemApiModel _menuInferior { get { return CrossBase<AppData>.Current.ItemsMenuInferior; } }

        public event EventHandler<EventArgs> NotificationModified;

        public AppMenuInferior()
        {
            _menuService = ViewModelLocator.Resolve<IMenuService>();
            _notificationsService = ViewModelLocator.Resolve<INotificationsService>();
            _navigationService = ViewModelLocator.Resolve<INavigationService>();

            InitializeComponent();

            // The load is queued so that it runs after the constructor returns, on the UI thread.
            // InitializeComponent has to run before it, because the load writes to mainGrid, which
            // that call creates.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadMenuInferiorOptions();
            });
        }

        public async Task LoadMenuInferiorOptions()
        {
            try
            {
                if (_menuInferior == null)
                {
                    // Storing the result in AppData lets later calls skip this request. If GetMenu
                    // returns null, the next call asks again.
                    CrossBase<AppData>.Current.ItemsMenuInferior = await _menuService.GetMenu(GetMenuItemApiModel.Inferior());
                }

                // Pending notifications are fetched on every call, unlike the menu. A failed
                // request gives no list, and the badge then shows 0.
                var resultNotificaciones = await _notificationsService.GetNotificacionesPendientes();
                int notificacionesPendientes = resultNotificaciones?.Count ?? 0;

                // Menu and Principal are read without null checks. A null there throws, and the
                // catch below logs it.
                if (_menuInferior != null && _menuInferior.Menu.Principal.Any())
                {
                    // The existing column set is replaced as a whole. For example, four items give
                    // four star columns, each a quarter of the width.
                    ColumnDefinitionCollection gridColumnCollection = new ColumnDefinitionCollection();
                    int column = 0;
                    for (int i = 0; i < _menuInferior.Menu.Principal.Count; i++)
                    {
                        gridColumnCollection.Add(new ColumnDefinition { Width = GridLength.Star });
                    }

                    mainGrid.ColumnDefinitions = gridColumnCollection;

                    foreach (var itemMenu in _menuInferior.Menu.Principal)
                    {
                        var stackLayout = new StackLayout();

                        var svgIcon = new SvgSmallIcon()
                        {
                            Source = itemMenu.Item.Icon.ToImageSource(),
                            Margin = new Thickness(5d),
                            CacheType = CacheType.All,
                            CacheDuration = TimeSpan.FromDays(7)
                        };

                        var iconTapGestureRecognizer = new TapGestureRecognizer();
                        var icon = itemMenu.Item.Icon.Replace("_bicolor", "");
                        // This builds a test identifier from the icon name. For example,
                        // "perfil_bicolor" becomes "perfil", then "Perfil", then "PerfilButton".
                        stackLayout.AutomationId = $"{CultureInfo.InvariantCulture.TextInfo.ToTitleCase(icon)}Button";
                        iconTapGestureRecognizer.Tapped += async (s, e) =>
                        {
                            // The handler passes the loop's current item to NavigateTo on the main
                            // thread. Each foreach iteration captures its own itemMenu, so every
                            // icon navigates to its own entry.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await NavigateTo(itemMenu.Item.Icon, itemMenu.Item.Label, itemMenu.Item.Href);
                            });
                        };

                        stackLayout.GestureRecognizers.Add(iconTapGestureRecognizer);

                        // Both icon variants get the badge layout. The svgIcon built above goes
                        // only to other items.
                        if (itemMenu.Item.Icon.Equals("notificaciones") || itemMenu.Item.Icon.Equals("notificaciones_bicolor"))
                        {
                            // The grid is sized to SmallIconInfo so that the badge overlays the
                            // icon's top-right corner and does not widen the cell.
                            var iconNotification = new Grid { Margin = new Thickness(5d), HeightRequest = SmallIconInfo.Height, WidthRequest = SmallIconInfo.Width };
                            
                            iconNotification.Children.Add(new SvgSmallIcon{ Source = itemMenu.Item.Icon.ToImageSource(), CacheType = CacheType.All, CacheDuration = TimeSpan.FromDays(7) });
                            // The badge shows the count fetched in this same call, so it updates
                            // only when the menu is loaded again.
                            iconNotification.Children.Add(new BadgeView { Text = string.Format("{0}", notificacionesPendientes), BadgeColor = Color.Black, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 0, 12, 0) });
                            stackLayout.Children.Add(iconNotification);
                        }
                        else
                        {
                            stackLayout.Children.Add(svgIcon);
                        }

                        stackLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
                        // Row 1 is the item row, and the column follows each item's position in
                        // Principal.
                        mainGrid.Children.Add(stackLayout, column, 1);
                        column++;
                    }

                    // This records every child of mainGrid, not only the views added in this pass.
                    FillMenuInferior(mainGrid.Children);

                    OnPropertyChanged(nameof(mainGrid));
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so neither the queued call nor other
                // callers see them.
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        private async Task NavigateTo(string icon, string label, string href)
        {
            // The navigation service is resolved again on each tap and passed to the helper with a
            // null final argument.
            var navigationService = ViewModelLocator.Resolve<INavigationService>();

            await CrossBase<Helpers.NavigationHelper>.Current.NavigateTo(icon, label, href, navigationService, null);
        }

        void FillMenuInferior(IList<View> children)
        {
            foreach (View item in children)
            {
                // The Contains check keeps a view from being recorded twice when the load runs
                // more than once.
                if (!CrossBase<AppData>.Current.MenuInferior.Contains(item))
                {
                    CrossBase<AppData>.Current.MenuInferior.Add(item);
                }
            }
        }
    }
}
