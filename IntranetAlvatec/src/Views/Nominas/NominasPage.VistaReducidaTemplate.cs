/*
 * Builds, in code, the compact payroll row used as a data template on the payroll page. The row is
 * a card whose Selected visual state tints its background. The month and net amount sit on the
 * first row, and the payroll type and two icon buttons on the second. Both buttons raise the
 * page's Image_Tapped handler and also run a command from the page's view model, with the row item
 * as parameter. Resources are resolved against the owning page first and then the application, so
 * root must be set before LoadDataTemplate runs.
 */
namespace IntranetAlvatec.Views.Nominas {
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using IntranetAlvatec.CustomControls;
	using IntranetAlvatec.Extensions;

	public partial class NominasPage : ContentPage {

		private sealed partial class VistaReducidaTemplate {

			/// <summary>
			/// The owning page, which supplies the resources, the tap handler and the binding
			/// context that the commands come from.
			/// </summary>
			internal NominasPage root;

			internal object LoadDataTemplate() {
				var card = new StackLayout();
				card.Margin = new Thickness(0.0, 1.0);

				// Normal and Selected within CommonStates are the state names the visual state
				// manager applies as an item is selected and released. Normal has no setters, so
				// returning to it restores the default background.
				var normalState = new VisualState { Name = "Normal" };
				var selectedState = new VisualState { Name = "Selected" };
				selectedState.Setters.Add(new Setter {
					Property = VisualElement.BackgroundColorProperty,
					Value = FindResource("my_comment_background")
				});
				var commonStates = new VisualStateGroup { Name = "CommonStates" };
				commonStates.States.Add(normalState);
				commonStates.States.Add(selectedState);
				VisualStateManager.GetVisualStateGroups(card).Add(commonStates);

				var frame = new Frame();
				frame.Margin = new Thickness(16.0, 8.0);
				frame.Padding = new Thickness(0.0);
				frame.BackgroundColor = Color.White;

				var grid = new Grid();
				// Fixed row heights: 32 for the month and amount, 54 for the type and buttons.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(54) });
				grid.RowSpacing = 0.0;
				grid.BackgroundColor = Color.White;

				var header = new StackLayout();
				Grid.SetRow(header, 0);
				header.Padding = new Thickness(14.0, 8.0);

				var firstLine = new StackLayout();
				firstLine.Orientation = StackOrientation.Horizontal;

				var monthLabel = new Label();
				monthLabel.SetBinding(Label.TextProperty,
					new Binding("FecNomina", converter: (IValueConverter)FindResource("monthconverter")));
				monthLabel.Style = (Style)FindResource("labelSectionTitle");
				monthLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				firstLine.Children.Add(monthLabel);

				var amountLabel = new Label();
				amountLabel.Style = (Style)FindResource("labelSectionTitle");
				// Liquido and Moneda are both passed to the currency converter, which builds the
				// text shown.
				var amountBinding = new MultiBinding();
				amountBinding.Converter = (IMultiValueConverter)FindResource("currencyToSymbolConverter");
				amountBinding.Bindings.Add(new Binding("Liquido"));
				amountBinding.Bindings.Add(new Binding("Moneda"));
				amountLabel.SetBinding(Label.TextProperty, amountBinding);
				firstLine.Children.Add(amountLabel);

				header.Children.Add(firstLine);
				grid.Children.Add(header);

				var secondLine = new StackLayout();
				Grid.SetRow(secondLine, 1);
				secondLine.Padding = new Thickness(14.0, 0.0, 0.0, 0.0);
				secondLine.Orientation = StackOrientation.Horizontal;
				secondLine.VerticalOptions = LayoutOptions.FillAndExpand;

				var typeLabel = new Label();
				typeLabel.Margin = new Thickness(0.0);
				// The negative top padding with a matching bottom padding lifts the type text 5
				// units while the total padding stays zero.
				typeLabel.Padding = new Thickness(0.0, -5.0, 0.0, 5.0);
				typeLabel.SetBinding(Label.TextProperty,
					new Binding("TpNomina", converter: (IValueConverter)FindResource("tipoNominaConverter")));
				typeLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				typeLabel.VerticalTextAlignment = TextAlignment.Start;
				typeLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				typeLabel.Style = (Style)FindResource("labelColorTitle");
				secondLine.Children.Add(typeLabel);

				var buttons = new StackLayout();
				buttons.Margin = new Thickness(0.0);
				buttons.Padding = new Thickness(0.0);
				buttons.Spacing = 0.0;
				buttons.HorizontalOptions = LayoutOptions.End;
				buttons.Orientation = StackOrientation.Horizontal;

				var shareButton = new StackLayout();
				shareButton.HorizontalOptions = LayoutOptions.EndAndExpand;
				shareButton.Padding = new Thickness(15.0, 0.0);
				shareButton.AutomationId = "PayrollShareButton";

				var shareTap = new TapGestureRecognizer();
				// A tap runs both the Tapped handler and the bound command. The command is reached
				// through root because the row's own binding context is the payroll item, which is
				// passed as the parameter.
				shareTap.Tapped += root.Image_Tapped;
				shareTap.SetBinding(TapGestureRecognizer.CommandProperty,
					new Binding("BindingContext.ShareNominaTappedCommand", source: root));
				shareTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				shareButton.GestureRecognizers.Add(shareTap);

				var shareIcon = new SvgSmallIcon();
				// The share icon is fixed, while the view icon below is chosen per item by
				// nominaExistConverter from the whole item.
				shareIcon.Source = new ImageLoaderExtension { Source = "compartir" }.ProvideValue(null);
				shareIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
				shareButton.Children.Add(shareIcon);
				buttons.Children.Add(shareButton);

				var viewButton = new StackLayout();
				viewButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
				viewButton.Padding = new Thickness(15.0, 0.0);
				viewButton.AutomationId = "PayrollViewButton";

				var viewTap = new TapGestureRecognizer();
				viewTap.Tapped += root.Image_Tapped;
				viewTap.SetBinding(TapGestureRecognizer.CommandProperty,
					new Binding("BindingContext.ViewNominaTappedCommand", source: root));
				viewTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				viewButton.GestureRecognizers.Add(viewTap);

				var viewIcon = new SvgSmallIcon();
				viewIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty,
					new Binding(".", converter: (IValueConverter)FindResource("nominaExistConverter")));
				viewIcon.VerticalOptions = LayoutOptions.CenterAndExpand;
				viewButton.Children.Add(viewIcon);
				buttons.Children.Add(viewButton);

				secondLine.Children.Add(buttons);
				grid.Children.Add(secondLine);

				frame.Content = grid;
				card.Children.Add(frame);
				return card;
			}

			/// <summary>
			/// The null checks let lookup go on when the page or the application has no resource
			/// dictionary, and it yields null when neither has the key.
			/// </summary>
			private object FindResource(string key) {
				object value;
				if (root.Resources != null && root.Resources.TryGetValue(key, out value))
					return value;
				if (Application.Current != null && Application.Current.Resources != null
					&& Application.Current.Resources.TryGetValue(key, out value))
					return value;
				return null;
			}
		}
	}
}
