/*
 * Builds the payroll page in code: it registers converters, a button style and item templates as
 * resources, then lays out a header, a multi-select list with a busy indicator in the same row,
 * and a bottom menu.
 */
using System;
using IntranetAlvatec.Converters;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels.Nominas;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace IntranetAlvatec.Views.Nominas
{
    public partial class NominasPage : ContentPage
    {
        private NominasPage nominasPage;
        private DataTemplate VistaReducida;
        private DataTemplate VistaGrande;
        private CollectionView collectionNominas;

        /// <summary>
        /// Resources are looked up on the page first and then on the application, so each style or
        /// template must be added before it is read.
        /// </summary>
        private void InitializeComponent()
        {
            nominasPage = this;

            Resources = new ResourceDictionary
            {
                { "monthconverter", new MonthConverter() },
                { "stringToValueCurrencyConverter", new StringToValueWithCurrencyConverter() },
                { "tipoNominaConverter", new TipoNominaConverter() },
                { "nominaExistConverter", new nominaExistsConverter() },
                { "currencyToSymbolConverter", new CurrencyToSymbolConverter() },
                { "inverseBooleanConverter", new InverseBooleanConverter() }
            };

            object FindStaticResource(string key) =>
                Resources.TryGetValue(key, out var value) ? value : Xamarin.Forms.Application.Current.Resources[key];

            var gestionCovidButtons = new Style(typeof(Button));
            gestionCovidButtons.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 22 });
            gestionCovidButtons.Setters.Add(new Setter { Property = Xamarin.Forms.VisualElement.BackgroundColorProperty, Value = FindStaticResource("sunflower_yellow") });
            Resources.Add("gestionCovidButtons", gestionCovidButtons);

            VistaReducida = new DataTemplate(new VistaReducidaTemplate { root = this }.LoadDataTemplate);
            Resources.Add("vistaReducida", VistaReducida);
            VistaGrande = new DataTemplate(LoadVistaGrandeTemplate);
            Resources.Add("vistaGrande", VistaGrande);

            On<iOS>().SetUseSafeArea(true);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.White;

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                BackgroundColor = Color.FromHex("#EFEFEF")
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });

            var headerLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(headerLayout, 0);
            var header = new GoBackHeader();
            header.SetBinding(GoBackHeader.MenuTitleProperty, new Binding("BindingContext.PageTitle", source: this));
            header.SetValue(GoBackHeader.ShowMoreButtonProperty, true);
            header.SetValue(GoBackHeader.IconoVisibleProperty, true);
            header.SetValue(GoBackHeader.ImagenIconoProperty, "mi_nomina");
            header.SetValue(GoBackHeader.ShowFavButtonProperty, true);
            header.SetValue(GoBackHeader.TitleAlignProperty, TextAlignment.Start);
            header.SetValue(GoBackHeader.BackVisibleProperty, true);
            header.MoreButtonClicked += GoBackHeader_MoreButtonClicked;
            header.SetBinding(GoBackHeader.ParentBindingContextProperty, new Binding("BindingContext", source: this));
            headerLayout.Children.Add(header);
            grid.Children.Add(headerLayout);

            collectionNominas = new CollectionView
            {
                StyleId = "collectionNominas",
                Margin = new Thickness(0, 8),
                SelectionMode = SelectionMode.Multiple,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "PayrollList"
            };
            Grid.SetRow(collectionNominas, 1);
            collectionNominas.SetBinding(ItemsView.ItemsSourceProperty, new Binding("MisNominas"));
            collectionNominas.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, new Binding("SelectionChangedCommand"));
            collectionNominas.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty, new Binding("SelectedItems", source: collectionNominas));
            collectionNominas.ItemTemplate = (DataTemplate)FindStaticResource("vistaGrande");
            collectionNominas.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: (IValueConverter)FindStaticResource("inverseBooleanConverter")));

            var emptyLayout = new StackLayout { VerticalOptions = LayoutOptions.Start };
            emptyLayout.Children.Add(new Label
            {
                Text = (string)new TranslateExtension { Text = "no_payroll_available" }.ProvideValue(null),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(10, 30)
            });
            collectionNominas.EmptyView = emptyLayout;

            var footerLayout = new StackLayout();
            var historyButton = new Button
            {
                Text = (string)new TranslateExtension { Text = "payroll_history" }.ProvideValue(null),
                Style = (Style)FindStaticResource("gestionCovidButtons"),
                TextColor = (Color)FindStaticResource("black"),
                Margin = new Thickness(20, 3),
                AutomationId = "PayrollHistoryButton"
            };
            historyButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowHistoryCommand", source: this));
            footerLayout.Children.Add(historyButton);
            collectionNominas.Footer = footerLayout;
            grid.Children.Add(collectionNominas);

            var busyIndicator = new ActivityIndicator
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 20, 0, 0),
                Color = Color.Black
            };
            Grid.SetRow(busyIndicator, 1);
            busyIndicator.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            grid.Children.Add(busyIndicator);

            var menuInferior = new AppMenuInferior();
            Grid.SetRow(menuInferior, 2);
            grid.Children.Add(menuInferior);

            Content = grid;
        }
    }
}
