/*
 * Builds the card shown for each notification in code, and ties the page's lifecycle to its view
 * model. OnBindingContextChanged caches the view model, and OnAppearing logs an analytics event
 * before starting the view model's own load. NotificationTemplate wraps CreateNotificationView,
 * which assembles a card from labels, images and buttons bound to the item's properties. Commands
 * are bound with the page itself as source, so they resolve against the page's view model instead
 * of the item. GetResource lets page resources override application-level ones.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.i18N;
using IntranetAlvatec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;

namespace IntranetAlvatec.Views
{
    public partial class NotificacionesPage : ContentPage
    {
        /// <summary>
        /// Set only in OnBindingContextChanged and null until a binding context is assigned.
        /// </summary>
        NotificacionesPageViewModel vm;

        /// <summary>
        /// Each read of the property returns a new DataTemplate, and the template calls
        /// CreateNotificationView for every view it creates, so no controls are shared between
        /// cards.
        /// </summary>
        public DataTemplate NotificationTemplate => new DataTemplate(CreateNotificationView);

        /// <summary>
        /// vm is cached here because OnAppearing dereferences it; the page must receive a
        /// NotificacionesPageViewModel before it appears. Any other binding context type makes the cast
        /// throw.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            vm = (NotificacionesPageViewModel)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Logged on every appearance, before the view model load is started.
            Analytics.TrackEvent("Ingreso panel notificaciones");
            // StartNew with an async lambda returns an outer task that completes at the lambda's
            // first await, and nothing waits on it, so OnAppearing returns before the view model
            // has finished.
            Task.Factory.StartNew(async () => await vm.OnAppearing());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Looks in the page's own resources first; if the key is absent there, the application
        /// dictionary's indexer is used, which throws KeyNotFoundException when the key is missing
        /// there too.
        /// </summary>
        object GetResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        View CreateNotificationView()
        {
            var dateLabel = new Label
            {
                MaxLines = 1,
                FontSize = 12,
                TextColor = (Color)GetResource("corporate"),
                FontFamily = "Poppins-Bold",
                HorizontalOptions = LayoutOptions.Fill
            };
            // Formats Date as two-digit day, two-digit month and four-digit year, e.g. day 5 of
            // month 9 renders as 05/09 followed by the year.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0:dd/MM/yyyy}"));
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 0);

            var notificationImage = new CachedImage
            {
                HeightRequest = 69,
                WidthRequest = 89,
                LoadingPlaceholder = "no_image"
            };
            notificationImage.SetBinding(CachedImage.SourceProperty,
                new Binding("Image", converter: (IValueConverter)GetResource("relativeUrlConverter")));

            var imageStack = new StackLayout();
            // Visibility is bound on the wrapping stack rather than the image, so the converter's
            // result shows or hides the whole image column beside the text.
            imageStack.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Image", converter: (IValueConverter)GetResource("nullImageToHideConverter")));
            imageStack.Children.Add(notificationImage);

            var textLabel = new Label
            {
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "Poppins-SemiBold",
                HorizontalOptions = LayoutOptions.Fill,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14
            };
            textLabel.SetBinding(Label.TextProperty, "Text");

            var buttonsGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // Visibility follows the item's MultipleButtons flag, while enabling uses Status
            // through the same converter that shows the close icon.
            buttonsGrid.SetBinding(VisualElement.IsVisibleProperty, "MultipleButtons");
            buttonsGrid.SetBinding(VisualElement.IsEnabledProperty,
                new Binding("Status", converter: (IValueConverter)GetResource("notificationStatusConverter")));

            // Always creates four buttons, one per column; button i reads OptionButtons[i], so an
            // item with fewer options depends on the visibility binding below.
            for (int i = 0; i < 4; i++)
            {
                var optionButton = new CustomButton();
                Grid.SetColumn(optionButton, i);
                optionButton.Style = (Style)GetResource("BtnNotification3");
                optionButton.SetBinding(Button.TextProperty, $"OptionButtons[{i}].Option");
                optionButton.SetBinding(VisualElement.BackgroundColorProperty, $"OptionButtons[{i}].Background");
                optionButton.SetBinding(Button.TextColorProperty, $"OptionButtons[{i}].FontColor");
                // Binds the whole OptionButtons collection with the one-based position as
                // parameter, so the converter sees which button asks, e.g. the third button passes
                // "3".
                optionButton.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("OptionButtons",
                        converter: (IValueConverter)GetResource("nullToHideConverter"),
                        converterParameter: (i + 1).ToString()));
                // With source: this the path resolves against the page, so TakeDecisionCommand
                // comes from the page's view model, and the parameter is the chosen option object.
                optionButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.TakeDecisionCommand", source: this));
                optionButton.SetBinding(Button.CommandParameterProperty, $"OptionButtons[{i}]");
                buttonsGrid.Children.Add(optionButton);
            }

            var linkButton = new CustomButton
            {
                Style = (Style)GetResource("BtnNotification2")
            };
            linkButton.SetBinding(VisualElement.IsVisibleProperty, "VisibleButton");
            linkButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.OpenURLCommand", source: this));
            // The "." path passes the whole notification item to OpenURLCommand.
            linkButton.SetBinding(Button.CommandParameterProperty, ".");

            var textStack = new StackLayout { Orientation = StackOrientation.Vertical };
            textStack.Children.Add(textLabel);
            textStack.Children.Add(buttonsGrid);
            textStack.Children.Add(linkButton);

            var bodyStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(bodyStack, 1);
            Grid.SetColumn(bodyStack, 0);
            // The body spans both columns of row 1, under the date in row 0.
            Grid.SetColumnSpan(bodyStack, 2);
            bodyStack.Children.Add(imageStack);
            bodyStack.Children.Add(textStack);

            var answerSentLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Text = (string)new TranslateExtension { Text = "answer_sent" }.ProvideValue(null),
                TextColor = Color.Black,
                FontFamily = "Poppins-Light"
            };

            var answerSentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // Row 2 has no children, so this note sits in row 3 under the right-hand column,
            // visible only while ResponseVisible is true.
            Grid.SetRow(answerSentStack, 3);
            Grid.SetColumn(answerSentStack, 1);
            answerSentStack.SetBinding(VisualElement.IsVisibleProperty, "ResponseVisible");
            answerSentStack.Children.Add(answerSentLabel);

            // Column 0 sizes to the date label and column 1 takes the remaining width; all four
            // rows size to content.
            var contentGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Padding = new Thickness(0),
                RowSpacing = 1,
                VerticalOptions = LayoutOptions.Start
            };
            contentGrid.Children.Add(dateLabel);
            contentGrid.Children.Add(bodyStack);
            contentGrid.Children.Add(answerSentStack);

            var cardFrame = new Frame
            {
                Margin = new Thickness(5, 0),
                Padding = new Thickness(10, 15),
                BorderColor = (Color)GetResource("white"),
                HasShadow = true,
                Content = contentGrid
            };

            var cardStack = new StackLayout();
            cardStack.Children.Add(cardFrame);

            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CloseNotificacionCommand", source: this));
            // The close command receives the notification's Id instead of the item itself.
            closeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Id");

            // Anchored to the top-right corner, then moved 20 left and 15 up so it overlaps the
            // card's corner inside the root grid's top padding.
            var closeImage = new SvgCachedImage
            {
                Source = "filterClose.svg",
                WidthRequest = 30,
                HeightRequest = 30,
                TranslationY = -15,
                TranslationX = -20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            closeImage.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Status", converter: (IValueConverter)GetResource("notificationStatusConverter")));
            closeImage.GestureRecognizers.Add(closeTap);

            // With no row or column definitions both children share one cell; the close icon is
            // added last so it draws above the card.
            var rootGrid = new Grid
            {
                Margin = new Thickness(0, 10),
                Padding = new Thickness(0, 15)
            };
            rootGrid.Children.Add(cardStack);
            rootGrid.Children.Add(closeImage);

            return rootGrid;
        }
    }
}
