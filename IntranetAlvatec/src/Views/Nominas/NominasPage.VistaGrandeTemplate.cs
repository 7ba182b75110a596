/*
 * Builds in code the visual tree of one payroll card for the large-view layout. The card is a
 * white frame around a two-row grid. The top row shows the bound month, the net amount with its
 * currency, and the payroll type. The bottom row holds four tappable icon buttons. Each tap runs
 * the page's Image_Tapped handler and also calls a command on the page's own BindingContext,
 * passing the card's item as the parameter. Resources come from GetResource, which tries the
 * page's resources before the application's, and the fixed icons come from LoadImage.
 */
using FFImageLoading.Forms;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Nominas
{
    public partial class NominasPage : ContentPage
    {
        /// <summary>
        /// Returns the outer StackLayout as object. Its bindings resolve against whatever
        /// BindingContext the card receives, which must expose FecNomina, Liquido, Moneda and
        /// TpNomina.
        /// </summary>
        private object LoadVistaGrandeTemplate()
        {
            StackLayout card = new StackLayout { Margin = new Thickness(0, 1) };
            // Only the Selected state has a setter, so going back to Normal drops the tint from
            // "my_comment_background" and restores the default background.
            VisualStateManager.GetVisualStateGroups(card).Add(new VisualStateGroup
            {
                Name = "CommonStates",
                States =
                {
                    new VisualState { Name = "Normal" },
                    new VisualState { Name = "Selected", Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResource("my_comment_background") } } }
                }
            });

            Frame frame = new Frame { Margin = new Thickness(16, 8), Padding = 0, BackgroundColor = Color.White };

            // Two fixed 60-unit rows make the card grid 120 units tall whatever the text length.
            Grid cardGrid = new Grid { RowDefinitions = { new RowDefinition { Height = 60 }, new RowDefinition { Height = 60 } }, BackgroundColor = Color.White };

            StackLayout topRow = new StackLayout { Padding = 10, Spacing = 0 };
            Grid.SetRow(topRow, 0);

            StackLayout firstRow = new StackLayout { Orientation = StackOrientation.Horizontal };

            Label monthLabel = new Label();
            // If the resource is not an IValueConverter, the as-cast gives a null converter and
            // the raw FecNomina value is shown.
            monthLabel.SetBinding(Label.TextProperty, new Binding("FecNomina", converter: GetResource("monthconverter") as IValueConverter));
            monthLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            monthLabel.Style = (Style)GetResource("labelSectionTitle");
            firstRow.Children.Add(monthLabel);

            Label amountLabel = new Label { Style = (Style)GetResource("labelSectionTitle") };
            // The converter receives the values in binding order, Liquido first and then Moneda.
            amountLabel.SetBinding(Label.TextProperty, new MultiBinding { Converter = GetResource("currencyToSymbolConverter") as IMultiValueConverter, Bindings = { new Binding("Liquido"), new Binding("Moneda") } });
            firstRow.Children.Add(amountLabel);
            topRow.Children.Add(firstRow);

            // The negative top padding pulls the type label 5 units up toward the amount row, and
            // the bottom 5 keeps the gap below it.
            Label typeLabel = new Label { Padding = new Thickness(0, -5, 0, 5) };
            typeLabel.SetBinding(Label.TextProperty, new Binding("TpNomina", converter: GetResource("tipoNominaConverter") as IValueConverter));
            typeLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            typeLabel.Style = (Style)GetResource("labelColorTitle");
            topRow.Children.Add(typeLabel);
            cardGrid.Children.Add(topRow);

            // Each of the four buttons uses FillAndExpand with zero spacing, so together they fill
            // the whole width of the black strip.
            StackLayout bottomRow = new StackLayout { BackgroundColor = Color.Black, Padding = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
            Grid.SetRow(bottomRow, 1);

            StackLayout detailButton = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollDetailButton" };
            SvgSmallIcon detailIcon = new SvgSmallIcon();
            var detailTap = new TapGestureRecognizer();
            // The Tapped handler runs alongside the bound command, so both react to the same tap.
            detailTap.Tapped += Image_Tapped;
            // The source is the page itself, not the card, because the card's BindingContext is
            // the payroll item. The command is read from the page's view model instead.
            detailTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NominaTappedCommand", source: this));
            // The path "." passes the card's whole item, so the command knows which payroll was
            // tapped.
            detailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            detailButton.GestureRecognizers.Add(detailTap);
            detailIcon.Source = LoadImage("nomina_blanco");
            detailIcon.HorizontalOptions = LayoutOptions.CenterAndExpand;
            detailIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
            detailButton.Children.Add(detailIcon);
            bottomRow.Children.Add(detailButton);

            StackLayout chartButton = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollChartButton" };
            SvgSmallIcon chartIcon = new SvgSmallIcon();
            var chartTap = new TapGestureRecognizer();
            chartTap.Tapped += Image_Tapped;
            chartTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ChartTappedCommand", source: this));
            chartTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            chartButton.GestureRecognizers.Add(chartTap);
            chartIcon.Source = LoadImage("grafico_blanco");
            chartIcon.HorizontalOptions = LayoutOptions.CenterAndExpand;
            chartIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
            chartButton.Children.Add(chartIcon);
            bottomRow.Children.Add(chartButton);

            StackLayout shareButton = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollShareButton" };
            SvgSmallIcon shareIcon = new SvgSmallIcon();
            var shareTap = new TapGestureRecognizer();
            shareTap.Tapped += Image_Tapped;
            shareTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShareNominaTappedCommand", source: this));
            shareTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            shareButton.GestureRecognizers.Add(shareTap);
            shareIcon.Source = LoadImage("compartir_blanco");
            shareIcon.HorizontalOptions = LayoutOptions.CenterAndExpand;
            shareIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
            shareButton.Children.Add(shareIcon);
            bottomRow.Children.Add(shareButton);

            StackLayout viewButton = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollViewButton" };
            SvgSmallIcon viewIcon = new SvgSmallIcon();
            var viewTap = new TapGestureRecognizer();
            viewTap.Tapped += Image_Tapped;
            viewTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewNominaTappedCommand", source: this));
            viewTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // This id sits on the recognizer, separate from the "PayrollViewButton" id on the
            // enclosing StackLayout.
            viewTap.SetValue(Element.AutomationIdProperty, "ViewPayrollButton");
            viewButton.GestureRecognizers.Add(viewTap);
            // Unlike the three fixed icons, this source is bound to the item through
            // nominaExistConverter with the suffix "_blanco", so the icon can differ per payroll.
            viewIcon.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: GetResource("nominaExistConverter") as IValueConverter, converterParameter: "_blanco"));
            viewIcon.HorizontalOptions = LayoutOptions.CenterAndExpand;
            viewIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
            viewButton.Children.Add(viewIcon);
            bottomRow.Children.Add(viewButton);

            cardGrid.Children.Add(bottomRow);
            frame.Content = cardGrid;
            card.Children.Add(frame);
            return card;
        }

        /// <summary>
        /// Page-level entries override application-wide ones with the same key. A key found in
        /// neither makes the application indexer throw KeyNotFoundException.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static ImageSource LoadImage(string source)
        {
            // Runs the markup extension directly in code with no service provider, turning a bare
            // name such as "nomina_blanco" into an ImageSource.
            return new ImageLoaderExtension { Source = source }.ProvideValue(null);
        }
    }
}
