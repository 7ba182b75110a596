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
        /// Builds the visual tree for one payslip entry: a two-row card whose top row shows month,
        /// net amount with currency and payslip type, and whose bottom row holds four icon buttons.
        /// Returns object so it can feed a DataTemplate factory.
        /// </summary>
        private object LoadDataTemplate()
        {
            StackLayout statusIndicator = new StackLayout { Margin = new Thickness(0, 1) };
            // The group and state names must match what the list view applies on selection; only
            // "Selected" changes the background, so the 1-unit vertical margin lets the highlight
            // show around the white card.
            VisualStateManager.GetVisualStateGroups(statusIndicator).Add(new VisualStateGroup
            {
                Name = "CommonStates",
                States =
                {
                    new VisualState { Name = "Normal" },
                    new VisualState { Name = "Selected", Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResource("my_comment_background") } } }
                }
            });

            Frame frame = new Frame { Margin = new Thickness(16, 8), Padding = 0, BackgroundColor = Color.White };

            // Two fixed 60-unit rows give each entry a 120-unit height regardless of text length.
            Grid commentCell = new Grid { RowDefinitions = { new RowDefinition { Height = 60 }, new RowDefinition { Height = 60 } }, BackgroundColor = Color.White };

            StackLayout topRow = new StackLayout { Padding = 10, Spacing = 0 };
            Grid.SetRow(topRow, 0);

            StackLayout firstRow = new StackLayout { Orientation = StackOrientation.Horizontal };

            Label dateFirstRow = new Label();
            // "FecNomina" and the other paths resolve against the item the template is bound to,
            // not against the page.
            dateFirstRow.SetBinding(Label.TextProperty, new Binding("FecNomina", converter: GetResource("monthconverter") as IValueConverter));
            dateFirstRow.HorizontalOptions = LayoutOptions.FillAndExpand;
            dateFirstRow.Style = (Style)GetResource("labelSectionTitle");
            firstRow.Children.Add(dateFirstRow);

            Label categoryFirstRow = new Label { Style = (Style)GetResource("labelSectionTitle") };
            // The converter receives the values in binding order, first "Liquido" then "Moneda",
            // so swapping them changes its input.
            categoryFirstRow.SetBinding(Label.TextProperty, new MultiBinding { Converter = GetResource("currencyToSymbolConverter") as IMultiValueConverter, Bindings = { new Binding("Liquido"), new Binding("Moneda") } });
            firstRow.Children.Add(categoryFirstRow);
            topRow.Children.Add(firstRow);

            // The negative top padding pulls the type label 5 units up toward the row above, and
            // the bottom padding of 5 keeps the total height unchanged.
            Label valueFirstRow = new Label { Padding = new Thickness(0, -5, 0, 5) };
            valueFirstRow.SetBinding(Label.TextProperty, new Binding("TpNomina", converter: GetResource("tipoNominaConverter") as IValueConverter));
            valueFirstRow.HorizontalOptions = LayoutOptions.FillAndExpand;
            valueFirstRow.Style = (Style)GetResource("labelColorTitle");
            topRow.Children.Add(valueFirstRow);
            commentCell.Children.Add(topRow);

            StackLayout bottomRow = new StackLayout { BackgroundColor = Color.Black, Padding = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
            Grid.SetRow(bottomRow, 1);

            StackLayout columnLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollDetailButton" };
            SvgSmallIcon image = new SvgSmallIcon();
            var tap = new TapGestureRecognizer();
            // Every button shares Image_Tapped as well as running its own command.
            tap.Tapped += Image_Tapped;
            // The command lives on the page's view model while the cell's context is the payslip,
            // so the binding is sourced from the page and goes through BindingContext.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NominaTappedCommand", source: this));
            // "." passes the whole payslip item as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            columnLayout.GestureRecognizers.Add(tap);
            image.Source = LoadImage("nomina_blanco");
            image.HorizontalOptions = LayoutOptions.CenterAndExpand;
            image.VerticalOptions = LayoutOptions.CenterAndExpand;
            columnLayout.Children.Add(image);
            bottomRow.Children.Add(columnLayout);

            StackLayout columnLayout1 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollChartButton" };
            SvgSmallIcon image1 = new SvgSmallIcon();
            var tap1 = new TapGestureRecognizer();
            tap1.Tapped += Image_Tapped;
            tap1.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ChartTappedCommand", source: this));
            tap1.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            columnLayout1.GestureRecognizers.Add(tap1);
            image1.Source = LoadImage("grafico_blanco");
            image1.HorizontalOptions = LayoutOptions.CenterAndExpand;
            image1.VerticalOptions = LayoutOptions.CenterAndExpand;
            columnLayout1.Children.Add(image1);
            bottomRow.Children.Add(columnLayout1);

            StackLayout columnLayout2 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollShareButton" };
            SvgSmallIcon image2 = new SvgSmallIcon();
            var tap2 = new TapGestureRecognizer();
            tap2.Tapped += Image_Tapped;
            tap2.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShareNominaTappedCommand", source: this));
            tap2.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            columnLayout2.GestureRecognizers.Add(tap2);
            image2.Source = LoadImage("compartir_blanco");
            image2.HorizontalOptions = LayoutOptions.CenterAndExpand;
            image2.VerticalOptions = LayoutOptions.CenterAndExpand;
            columnLayout2.Children.Add(image2);
            bottomRow.Children.Add(columnLayout2);

            StackLayout columnLayout3 = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, AutomationId = "PayrollViewButton" };
            SvgSmallIcon image3 = new SvgSmallIcon();
            var tap3 = new TapGestureRecognizer();
            tap3.Tapped += Image_Tapped;
            tap3.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewNominaTappedCommand", source: this));
            tap3.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // This sets an AutomationId on the recognizer, separate from the "PayrollViewButton"
            // id on its container.
            tap3.SetValue(Element.AutomationIdProperty, "ViewPayrollButton");
            columnLayout3.GestureRecognizers.Add(tap3);
            // Unlike the other three icons, this source depends on the item: the converter picks
            // the image from the payslip, with "_blanco" as its parameter.
            image3.SetBinding(CachedImage.SourceProperty, new Binding(".", converter: GetResource("nominaExistConverter") as IValueConverter, converterParameter: "_blanco"));
            image3.HorizontalOptions = LayoutOptions.CenterAndExpand;
            image3.VerticalOptions = LayoutOptions.CenterAndExpand;
            columnLayout3.Children.Add(image3);
            bottomRow.Children.Add(columnLayout3);

            commentCell.Children.Add(bottomRow);
            frame.Content = commentCell;
            statusIndicator.Children.Add(frame);
            return statusIndicator;
        }

        private object GetResource(string key)
        {
            // Page-level resources take precedence; if the key is absent here, the application
            // dictionary is used, and its indexer throws when the key is missing there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static ImageSource LoadImage(string source)
        {
            // Invokes the markup extension directly so code can reuse the same image lookup as
            // XAML; the null service provider means this only works while the extension does not
            // need one.
            return new ImageLoaderExtension { Source = source }.ProvideValue(null);
        }
    }
}
