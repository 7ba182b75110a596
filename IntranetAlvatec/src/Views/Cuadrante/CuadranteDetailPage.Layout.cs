/*
 * Builds the shift detail page in code. Page-level converters, styles and the shift card template
 * go into Resources first. Then comes a grid that stacks the header, the shift list, the
 * availability panel and the bottom menu, with a busy indicator layered over them in the same
 * cell. The shift and availability lists bind to the view model's Turnos and Disponibilidad, each
 * with its own empty view.
 */
using IntranetAlvatec.Converters;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Cuadrante {
	
	
	public partial class CuadranteDetailPage : ContentPage {

		private CuadranteDetailPage cuadranteDetailPage;
		private CollectionView lstCuadrante;
		private StackLayout stackDisponibilidad;
		private CollectionView lstDisponibilidad;
		
		/// <summary>
		/// Resources must be added before FindResource reads them; for example, tmplTrabajo is
		/// registered before lstCuadrante takes it as its template. inverseBooleanConverter is not
		/// added here, so it is looked up in the application resources. While IsBusy is true, the
		/// content stack is hidden and the indicator is shown.
		/// </summary>
		private void InitializeComponent() {
			cuadranteDetailPage = this;
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

			AgendaVisibleItemConverter agendaVisibleItemConverter = new AgendaVisibleItemConverter();
			AvailabilityHeightConverter availabilityHeightConverter = new AvailabilityHeightConverter();
			InverseAvailabilityHeightConverter inverseAvailabilityHeightConverter = new InverseAvailabilityHeightConverter();
			Resources.Add("agendaVisibleItemConverter", agendaVisibleItemConverter);
			Resources.Add("availabilityHeightConverter", availabilityHeightConverter);
			Resources.Add("inverseAvailabilityHeightConverter", inverseAvailabilityHeightConverter);

			DataTemplate tmplTrabajo = new DataTemplate(LoadTrabajoTemplate);
			Resources.Add("tmplTrabajo", tmplTrabajo);

			Style gestionCovidButtons = new Style(typeof(Button));
			gestionCovidButtons.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 22 });
			gestionCovidButtons.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("sunflower_yellow") });
			Resources.Add("gestionCovidButtons", gestionCovidButtons);

			Style gestionCovidButtons2 = new Style(typeof(Button));
			gestionCovidButtons2.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 22 });
			gestionCovidButtons2.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Black });
			gestionCovidButtons2.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
			Resources.Add("gestionCovidButtons2", gestionCovidButtons2);

			StringToDatetimeConverter stringToDatetimeConverter = new StringToDatetimeConverter();
			Resources.Add("stringToDatetimeConverter", stringToDatetimeConverter);

			IValueConverter inverseBooleanConverter = (IValueConverter)FindResource("inverseBooleanConverter");

			Grid mainGrid = new Grid();

			StackLayout headerSpacer = new StackLayout();
			headerSpacer.HeightRequest = 50d;
			mainGrid.Children.Add(headerSpacer);

			StackLayout mainContent = new StackLayout();

			GoBackHeader header = new GoBackHeader();
			header.MenuTitle = Translate("cuadrante");
			header.SetValue(GoBackHeader.BackVisibleProperty, true);
			header.SetValue(GoBackHeader.TitleAlignProperty, TextAlignment.Start);
			header.SetBinding(GoBackHeader.ParentBindingContextProperty, new Binding("BindingContext", source: this));
			mainContent.Children.Add(header);

			StackLayout contentStack = new StackLayout();
			contentStack.Spacing = 0d;
			contentStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: inverseBooleanConverter));

			lstCuadrante = new CollectionView();
			lstCuadrante.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Turnos"));
			lstCuadrante.VerticalOptions = LayoutOptions.FillAndExpand;
			lstCuadrante.ItemTemplate = (DataTemplate)FindResource("tmplTrabajo");
			lstCuadrante.AutomationId = "QuadrantList";

			StackLayout emptyCuadrante = new StackLayout();

			Frame emptyFrame = new Frame();
			emptyFrame.HasShadow = true;
			emptyFrame.Margin = new Thickness(10);
			emptyFrame.Padding = new Thickness(0);
			emptyFrame.CornerRadius = 0f;
			emptyFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShiftType", converter: agendaVisibleItemConverter, converterParameter: "Enfermedad"));

			StackLayout emptyFrameStack = new StackLayout();
			emptyFrameStack.Spacing = 0d;
			emptyFrameStack.Margin = new Thickness(0);
			emptyFrameStack.Padding = new Thickness(0);

			StackLayout dayHeader = new StackLayout();
			dayHeader.Margin = new Thickness(0);
			dayHeader.Padding = new Thickness(10, 0);
			dayHeader.BackgroundColor = (Color)FindResource("cuadranteTrabajo");
			dayHeader.Orientation = StackOrientation.Horizontal;

			Label dayLabel = new Label();
			dayLabel.Padding = new Thickness(12, 15);
			dayLabel.Style = (Style)FindResource("labelItemTitle");
			dayLabel.TextColor = (Color)FindResource("white");
			dayLabel.SetBinding(Label.TextProperty, new Binding("CurrentSelectedDay", stringFormat: "{0:dddd d MMMM}"));
			dayLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
			dayHeader.Children.Add(dayLabel);
			emptyFrameStack.Children.Add(dayHeader);

			Label noHoursLabel = new Label();
			noHoursLabel.Style = (Style)FindResource("labelSectionIconTitle");
			noHoursLabel.Text = Translate("no_hours_assigned");
			noHoursLabel.HorizontalTextAlignment = TextAlignment.Center;
			noHoursLabel.VerticalOptions = LayoutOptions.FillAndExpand;
			noHoursLabel.Margin = new Thickness(30, 20);
			emptyFrameStack.Children.Add(noHoursLabel);

			emptyFrame.Content = emptyFrameStack;
			emptyCuadrante.Children.Add(emptyFrame);
			lstCuadrante.EmptyView = emptyCuadrante;
			contentStack.Children.Add(lstCuadrante);

			Grid availabilityGrid = new Grid();
			availabilityGrid.Padding = new Thickness(0);
			availabilityGrid.VerticalOptions = LayoutOptions.End;
			availabilityGrid.HeightRequest = AvailabilityPanelHeight();
			availabilityGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAvalabilityEnabled"));

			StackLayout availabilityStack = new StackLayout();
			availabilityStack.Spacing = 0d;
			availabilityStack.Padding = new Thickness(0);
			availabilityStack.Margin = new Thickness(0);
			availabilityStack.VerticalOptions = LayoutOptions.Start;
			availabilityStack.HeightRequest = AvailabilityPanelHeight();

			Button addAvailabilityButton = new Button();
			addAvailabilityButton.Text = Translate("add_availability");
			addAvailabilityButton.Style = (Style)FindResource("gestionCovidButtons2");
			addAvailabilityButton.Margin = new Thickness(20, 3);
			addAvailabilityButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAddDisponibilidadButton"));
			addAvailabilityButton.SetBinding(Button.CommandProperty, new Binding("AddDisponibilidadCommand"));
			addAvailabilityButton.AutomationId = "AddAvailabilityButton";
			availabilityStack.Children.Add(addAvailabilityButton);

			stackDisponibilidad = new StackLayout();
			stackDisponibilidad.VerticalOptions = LayoutOptions.FillAndExpand;
			stackDisponibilidad.BackgroundColor = (Color)FindResource("cuadranteDisponibilidad");
			stackDisponibilidad.Padding = new Thickness(20, 10);
			stackDisponibilidad.Spacing = 0d;

			Label availabilityTitle = new Label();
			availabilityTitle.Style = (Style)FindResource("labelRegularSmallDispo");
			availabilityTitle.TextColor = Color.White;
			availabilityTitle.Text = Translate("vista_disponibilidad");
			availabilityTitle.VerticalOptions = LayoutOptions.FillAndExpand;
			stackDisponibilidad.Children.Add(availabilityTitle);
			availabilityStack.Children.Add(stackDisponibilidad);

			lstDisponibilidad = new CollectionView();
			lstDisponibilidad.BackgroundColor = (Color)FindResource("cuadranteDisponibilidad");
			lstDisponibilidad.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Disponibilidad"));
			lstDisponibilidad.VerticalOptions = LayoutOptions.End;
			lstDisponibilidad.Margin = new Thickness(0);
			lstDisponibilidad.SetBinding(VisualElement.HeightRequestProperty, new Binding("Disponibilidad.Count", converter: availabilityHeightConverter));
			lstDisponibilidad.AutomationId = "AvailabilityList";

			StackLayout emptyDisponibilidad = new StackLayout();
			emptyDisponibilidad.Padding = new Thickness(20, 10);
			emptyDisponibilidad.Margin = new Thickness(0);

			Label noAvailabilityLabel = new Label();
			noAvailabilityLabel.Text = Translate("no_dispo_assigned");
			noAvailabilityLabel.HorizontalTextAlignment = TextAlignment.Center;
			noAvailabilityLabel.Style = (Style)FindResource("labelRegularSmallDispo");
			emptyDisponibilidad.Children.Add(noAvailabilityLabel);
			lstDisponibilidad.EmptyView = emptyDisponibilidad;

			lstDisponibilidad.ItemTemplate = new DataTemplate(LoadDisponibilidadTemplate);
			availabilityStack.Children.Add(lstDisponibilidad);
			availabilityGrid.Children.Add(availabilityStack);
			contentStack.Children.Add(availabilityGrid);
			mainContent.Children.Add(contentStack);

			AppMenuInferior bottomMenu = new AppMenuInferior();
			bottomMenu.VerticalOptions = LayoutOptions.EndAndExpand;
			mainContent.Children.Add(bottomMenu);
			mainGrid.Children.Add(mainContent);

			StackLayout busyStack = new StackLayout();
			busyStack.VerticalOptions = LayoutOptions.FillAndExpand;
			busyStack.HorizontalOptions = LayoutOptions.FillAndExpand;
			busyStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
			busyStack.Margin = new Thickness(10, 100);

			ActivityIndicator busyIndicator = new ActivityIndicator();
			busyIndicator.IsRunning = true;
			busyIndicator.IsEnabled = true;
			busyIndicator.HeightRequest = 60d;
			busyStack.Children.Add(busyIndicator);
			mainGrid.Children.Add(busyStack);

			Content = mainGrid;
		}

		/// <summary>
		/// Card of one shift: the day, the hours (and the second part of a split shift), where and
		/// for whom, the centre's address (a tap opens the map) and the contacts.
		/// </summary>
		private View LoadTrabajoTemplate() {
			// Every date on the card goes through this converter before the day and hour formats
			// are applied.
			IValueConverter dateConverter = (IValueConverter)FindResource("stringToDatetimeConverter");

			Frame frame = new Frame();
			frame.HasShadow = true;
			frame.Margin = new Thickness(10);
			frame.Padding = new Thickness(0);
			frame.CornerRadius = 0f;

			StackLayout card = new StackLayout();
			card.Spacing = 0d;

			Label dayLabel = new Label();
			dayLabel.Padding = new Thickness(22, 15);
			dayLabel.Style = (Style)FindResource("labelItemTitle");
			dayLabel.TextColor = (Color)FindResource("white");
			dayLabel.BackgroundColor = (Color)FindResource("cuadranteTrabajo");
			dayLabel.SetBinding(Label.TextProperty, new Binding("StartDateTime", converter: dateConverter, stringFormat: "{0:dddd d MMMM}"));
			card.Children.Add(dayLabel);

			StackLayout body = new StackLayout();
			body.Padding = new Thickness(22, 10);
			body.BackgroundColor = Color.White;

			Label hoursLabel = new Label();
			hoursLabel.Style = (Style)FindResource("labelBoldTitle");
			MultiBinding hours = new MultiBinding { StringFormat = "{0:HH:mm}h - {1:HH:mm}h" };
			hours.Bindings.Add(new Binding("StartDateTime", converter: dateConverter));
			hours.Bindings.Add(new Binding("EndDateTime", converter: dateConverter));
			hoursLabel.SetBinding(Label.TextProperty, hours);
			body.Children.Add(hoursLabel);

			Label secondHoursLabel = new Label();
			secondHoursLabel.Style = (Style)FindResource("labelBoldTitle");
			MultiBinding secondHours = new MultiBinding { StringFormat = "{0:HH:mm}h - {1:HH:mm}h" };
			secondHours.Bindings.Add(new Binding("SecondStartDateTime", converter: dateConverter));
			secondHours.Bindings.Add(new Binding("SecondEndDateTime", converter: dateConverter));
			secondHoursLabel.SetBinding(Label.TextProperty, secondHours);
			// Visibility follows SecondStartDateTime alone through NullStringHideConverter;
			// SecondEndDateTime plays no part in it.
			secondHoursLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SecondStartDateTime", converter: new NullStringHideConverter()));
			body.Children.Add(secondHoursLabel);

			// Adds one description label per field, in this order, each bound by property name to
			// the shift item.
			foreach (string field in new[] { "ShiftType", "ClientName", "CenterName", "PointServiceName", "PositionType", "ServiceType", "Company" }) {
				Label label = new Label();
				label.Style = (Style)FindResource("labelDescription");
				label.SetBinding(Label.TextProperty, field);
				body.Children.Add(label);
			}

			Label addressLabel = new Label();
			addressLabel.Style = (Style)FindResource("labelDescription");
			addressLabel.TextDecorations = TextDecorations.Underline;
			addressLabel.AutomationId = "CenterAddress";
			addressLabel.SetBinding(Label.TextProperty, "AddressCenter");
			TapGestureRecognizer addressTap = new TapGestureRecognizer();
			// The command comes from the page's view model rather than the shift item, and the
			// tapped item is passed as its parameter.
			addressTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LocationTappedCommand", source: this));
			addressTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			addressLabel.GestureRecognizers.Add(addressTap);
			body.Children.Add(addressLabel);

			StackLayout contacts = new StackLayout();
			contacts.Margin = new Thickness(0, 10, 0, 0);
			contacts.SetBinding(BindableLayout.ItemsSourceProperty, "ContactList");
			BindableLayout.SetItemTemplate(contacts, new DataTemplate(() => {
				StackLayout contact = new StackLayout { Orientation = StackOrientation.Horizontal };
				Label name = new Label { Style = (Style)FindResource("labelBoldTitle") };
				name.SetBinding(Label.TextProperty, "Name");
				contact.Children.Add(name);
				PhoneLabel phone = new PhoneLabel { Style = (Style)FindResource("labelDescription") };
				phone.SetBinding(Label.TextProperty, "Phone");
				contact.Children.Add(phone);
				return contact;
			}));
			body.Children.Add(contacts);

			card.Children.Add(body);
			frame.Content = card;
			return frame;
		}

		/// <summary>
		/// Page resources take precedence over application resources with the same key, and a key
		/// found in neither yields null.
		/// </summary>
		private object FindResource(string key) {
			object value;
			if (Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}

		private static string Translate(string key) {
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		/// <summary>
		/// Uses a fixed panel height per platform. Anywhere else it returns -1, which Xamarin.Forms
		/// treats as no requested height.
		/// </summary>
		private static double AvailabilityPanelHeight() {
			if (Device.RuntimePlatform == Device.iOS)
				return 250d;
			if (Device.RuntimePlatform == Device.Android)
				return 180d;
			return -1d;
		}
	}
}
