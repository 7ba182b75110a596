/*
 * Builds the notifications page entirely in code: it registers button styles, item templates and
 * converters as page resources, then lays out a header, an option submenu, a busy indicator, a
 * notification list bound to the view model and a bottom menu. The static fields hold the most
 * recently built page and its parts.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Services;
using Rg.Plugins.Popup.Services;
using IntranetAlvatec.CustomControls;
using System.Net.Http;
using IntranetAlvatec.Templates;
using IntranetAlvatec.Converters;
using IntranetAlvatec.i18N;

namespace IntranetAlvatec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionesPage : ContentPage
    {
        /// <summary>
        /// Set inside InitializeComponent, so each new page replaces it.
        /// </summary>
        public static NotificacionesPage notificacionesPage;

        public static Style btnNotification;
        public static Style btnNotification2;
        public static Style btnNotification3;

        public static Style opcionesNotificaciones;
        public static DataTemplate BotonesLeida;
        public static DataTemplate BotonesPendiente;

        public static CollectionView misNotificaciones;
        public static AppMenuInferior menuInferior;
        public NotificacionesPage(string pageTitle)
        {
            // The title is stored before the layout is built; the header reads it through
            // BindingContext.PageTitle.
            ViewModelLocator.Resolve<NotificacionesPageViewModel>().PageTitle = pageTitle;
            InitializeComponent();
            BindingContext = ViewModelLocator.Resolve<NotificacionesPageViewModel>();
        }

        /// <summary>
        /// The tapped option arrives as the event parameter and is passed on after a cast to
        /// OptionItem.
        /// </summary>
        private async void OptionsSubMenu_OptionSelectionChanged(object sender, TappedEventArgs e)
        {
            await vm.OpcionesSelectionChanged((OptionItem)e.Parameter);
        }

        private void InitializeComponent()
        {
            notificacionesPage = this;
            var resources = new ResourceDictionary();

            btnNotification = new Style(typeof(Button));
            btnNotification.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            btnNotification.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            btnNotification.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            btnNotification.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            btnNotification.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            btnNotification.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Micro, typeof(Button)) });
            btnNotification.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            btnNotification.Setters.Add(new Setter { Property = Button.TextProperty, Value = new Binding("TextButton") });
            btnNotification.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 22 });
            btnNotification.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 21d });
            resources.Add("BtnNotification", btnNotification);

            btnNotification2 = new Style(typeof(Button));
            btnNotification2.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            btnNotification2.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Black });
            btnNotification2.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            btnNotification2.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            btnNotification2.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            btnNotification2.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Micro, typeof(Button)) });
            btnNotification2.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            btnNotification2.Setters.Add(new Setter { Property = Button.TextProperty, Value = new Binding("TextButton") });
            btnNotification2.Setters.Add(new Setter
            {
                Property = Button.CornerRadiusProperty,
                Value = new OnPlatform<int>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = 10 },
                        new On { Platform = new List<string> { Device.Android }, Value = 10 }
                    }
                }
            });
            btnNotification2.Setters.Add(new Setter
            {
                Property = VisualElement.HeightRequestProperty,
                Value = new OnPlatform<double>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = 21d },
                        new On { Platform = new List<string> { Device.Android }, Value = 21d }
                    }
                }
            });
            btnNotification2.Setters.Add(new Setter
            {
                Property = Button.PaddingProperty,
                Value = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(10d) },
                        new On { Platform = new List<string> { Device.Android }, Value = new Thickness(3d) }
                    }
                }
            });
            btnNotification2.Setters.Add(new Setter
            {
                Property = VisualElement.WidthRequestProperty,
                Value = new OnPlatform<double>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = 87d },
                        new On { Platform = new List<string> { Device.Android }, Value = 87d }
                    }
                }
            });
            resources.Add("BtnNotification2", btnNotification2);

            btnNotification3 = new Style(typeof(Button));
            btnNotification3.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            btnNotification3.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            btnNotification3.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            btnNotification3.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            btnNotification3.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Micro, typeof(Button)) });
            btnNotification3.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            btnNotification3.Setters.Add(new Setter { Property = Button.TextProperty, Value = new Binding("TextButton") });
            btnNotification3.Setters.Add(new Setter
            {
                Property = Button.CornerRadiusProperty,
                Value = new OnPlatform<int>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = 10 },
                        new On { Platform = new List<string> { Device.Android }, Value = 10 }
                    }
                }
            });
            btnNotification3.Setters.Add(new Setter
            {
                Property = VisualElement.HeightRequestProperty,
                Value = new OnPlatform<double>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = 21d },
                        new On { Platform = new List<string> { Device.Android }, Value = 21d }
                    }
                }
            });
            btnNotification3.Setters.Add(new Setter
            {
                Property = Button.PaddingProperty,
                Value = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(20d) },
                        new On { Platform = new List<string> { Device.Android }, Value = new Thickness(10d) }
                    }
                }
            });
            btnNotification3.Setters.Add(new Setter
            {
                Property = VisualElement.WidthRequestProperty,
                Value = new OnPlatform<double>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = 100d },
                        new On { Platform = new List<string> { Device.Android }, Value = 100d }
                    }
                }
            });
            resources.Add("BtnNotification3", btnNotification3);

            opcionesNotificaciones = new Style(typeof(CollectionView));
            opcionesNotificaciones.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            opcionesNotificaciones.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Application.Current.Resources["sunflower_yellow"] });
            opcionesNotificaciones.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            opcionesNotificaciones.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
            opcionesNotificaciones.Setters.Add(new Setter { Property = SelectableItemsView.SelectionModeProperty, Value = SelectionMode.Single });
            opcionesNotificaciones.Setters.Add(new Setter { Property = ItemsView.VerticalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Never });
            resources.Add("OpcionesNotificaciones", opcionesNotificaciones);

            BotonesLeida = CrearPlantillaBotonesLeida();
            resources.Add("botonesLeida", BotonesLeida);

            BotonesPendiente = CrearPlantillaBotonesPendiente();
            resources.Add("botonesPendiente", BotonesPendiente);

            resources.Add("nullToHideConverter", new NullToHideConverter());
            resources.Add("nullImageToHideConverter", new NullImageToHideConverter());
            resources.Add("notificationStatusConverter", new NotificationStatusConverter());
            resources.Add("relativeUrlConverter", new RelativeUrlConverter());
            resources.Add("nullStringConverter", new NullStringHideConverter());

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.FromHex("#EFEFEF");
            Resources = resources;

            var grid = new Grid();
            grid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto"));

            var header = new StackLayout { Spacing = 0 };
            Grid.SetRow(header, 0);
            var goBackHeader = new GoBackHeader { Margin = new Thickness(0) };
            goBackHeader.SetBinding(GoBackHeader.MenuTitleProperty, new Binding("BindingContext.PageTitle", source: this));
            goBackHeader.SetValue(GoBackHeader.IconoVisibleProperty, false);
            goBackHeader.SetValue(GoBackHeader.ImagenIconoProperty, "notificaciones");
            goBackHeader.SetValue(GoBackHeader.TitleAlignProperty, TextAlignment.Start);
            goBackHeader.SetValue(GoBackHeader.BackVisibleProperty, true);
            goBackHeader.SetBinding(GoBackHeader.ParentBindingContextProperty, new Binding("BindingContext", source: this));
            header.Children.Add(goBackHeader);
            grid.Children.Add(header);

            var frame = new Frame
            {
                Margin = new Thickness(15, 10, 15, 0),
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#EDEDED")
            };
            Grid.SetRow(frame, 1);

            var content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White
            };

            var optionsSubMenu = new OptionsSubMenu();
            optionsSubMenu.SetBinding(OptionsSubMenu.OptionsProperty, new Binding("Opciones"));
            optionsSubMenu.OptionSelectionChanged += OptionsSubMenu_OptionSelectionChanged;
            content.Children.Add(optionsSubMenu);

            var activityIndicator = new ActivityIndicator
            {
                HeightRequest = 20,
                Margin = new Thickness(0, 10)
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            content.Children.Add(activityIndicator);

            misNotificaciones = new CollectionView
            {
                Margin = new Thickness(16, 10),
                SelectionMode = SelectionMode.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    Span = 1,
                    VerticalItemSpacing = 0
                }
            };
            StyleId = "notificacionesPage";
            misNotificaciones.StyleId = "misNotificaciones";
            misNotificaciones.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Notificaciones"));
            misNotificaciones.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: (IValueConverter)Application.Current.Resources["inverseBooleanConverter"]));

            misNotificaciones.ItemTemplate = NotificationTemplate;

            var emptyView = new StackLayout();
            emptyView.Children.Add(new Label
            {
                Text = (string)new TranslateExtension { Text = "empty_alerts" }.ProvideValue(null),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black
            });
            misNotificaciones.EmptyView = emptyView;
            content.Children.Add(misNotificaciones);

            frame.Content = content;
            grid.Children.Add(frame);

            menuInferior = new AppMenuInferior();
            menuInferior.StyleId = "menuInferior";
            Grid.SetRow(menuInferior, 2);
            grid.Children.Add(menuInferior);

            Content = grid;
        }
    }
}
