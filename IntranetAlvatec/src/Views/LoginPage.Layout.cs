/*
 * Builds the login page in code: styles and converters go into the page Resources first, then a
 * six-row grid inside a ScrollView is filled with views whose taps bind to view-model commands by
 * name.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.DebugRainbows;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.Converters;
using IntranetAlvatec.Services;
using Autofac;
using IntranetAlvatec.Models;
using IntranetAlvatec.i18N;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using LabelHtml.Forms.Plugin.Abstractions;

namespace IntranetAlvatec.Views
{
    public partial class LoginPage : ContentPage
    {
        #region ---------- Atributos ----------
        #endregion

        #region ---------- Metodos Publicos ----------
        #endregion

        #region ---------- Metodos Privados ----------

        /// <summary>
        /// Resources must be filled before the layout, because the layout reads its styles through
        /// StaticResource.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();

            var pageStyle = new Style(typeof(ContentPage)) { ApplyToDerivedTypes = true };
            pageStyle.Setters.Add(new Setter { Property = DebugRainbow.ShowColorsProperty, Value = false });
            Resources.Add(pageStyle);

            Resources.Add(StyleSheet.FromResource("Styles/LoginView.css", typeof(LoginPage).Assembly));

            var loginEntryStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = Color.Black },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                }
            };
            Resources.Add("LoginEntry", loginEntryStyle);

            var biometricLoginStyle = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_fingerprint") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 20, 0, 0) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 56d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 56d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.StartAndExpand },
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = new Binding("BiometricVisible") }
                }
            };
            Resources.Add("BiometricLogin", biometricLoginStyle);

            var loginButtonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.CommandProperty, Value = new Binding("LoginCommand") },
                    new Setter { Property = Button.TextProperty, Value = Translate("enter") }
                }
            };
            Resources.Add("LoginButton", loginButtonStyle);

            var errorLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new Binding("Error") },
                    new Setter { Property = Label.TextColorProperty, Value = Color.Red },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.PaddingProperty, Value = new Thickness(35, 10) }
                }
            };
            Resources.Add("ErrorLabel", errorLabelStyle);

            var rememberCredentialsStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = Translate("remember_credentials") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.TranslationXProperty, Value = -8d }
                }
            };
            Resources.Add("RememberCredentialsLabel", rememberCredentialsStyle);

            var forgotPasswordStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            };
            Resources.Add("ForgotPasswordLabel", forgotPasswordStyle);

            var activityIndicatorStyle = new Style(typeof(ActivityIndicator))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = new Binding("IsBusy") },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d },
                    new Setter { Property = ActivityIndicator.IsRunningProperty, Value = new Binding("IsBusy") },
                    new Setter { Property = ActivityIndicator.ColorProperty, Value = Color.Black }
                }
            };
            Resources.Add("ActivityIndicatorStyle", activityIndicatorStyle);

            var logoStyle = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("logo_splash.svg") },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 46d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 244d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill }
                }
            };
            Resources.Add("LogoAlvatec", logoStyle);

            var frameStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = StaticResource("corporate") },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 21.5f },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(64, 0) },
                    new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(10, 0) },
                    new Setter { Property = Frame.HasShadowProperty, Value = false }
                }
            };
            Resources.Add("FrameAmarillo", frameStyle);

            Resources.Add("InverseBooleanConverter", new InverseBooleanConverter());
            Resources.Add("trinityImageConverter", new TrinityImageConverter());

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.White;

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 60 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 140 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Padding = new Thickness(38, 40, 45, 10)
            };

            // Background
            var backgroundImage = new Image
            {
                Source = "bgCubos.png",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(-38, -40, -41, -10)
            };
            Grid.SetRow(backgroundImage, 0);
            Grid.SetColumn(backgroundImage, 0);
            Grid.SetRowSpan(backgroundImage, 5);
            Grid.SetColumnSpan(backgroundImage, 2);
            mainGrid.Children.Add(backgroundImage);

            // Logo
            var logoImage = new SvgCachedImage
            {
                Source = "logo_splash.svg",
                WidthRequest = 220,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 20)
            };
            Grid.SetRow(logoImage, 0);
            Grid.SetColumnSpan(logoImage, 2);
            mainGrid.Children.Add(logoImage);

            // Warning icon
            var warningIconGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(warningIconGrid, 1);
            Grid.SetColumn(warningIconGrid, 0);
            warningIconGrid.Children.Add(new StackLayout
            {
                BackgroundColor = (Color)StaticResource("sunflower_yellow"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(22)
            });
            warningIconGrid.Children.Add(new Image
            {
                Source = "warning.png",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10)
            });
            mainGrid.Children.Add(warningIconGrid);

            // Double factor warning
            var doubleFactorLayout = new StackLayout { AutomationId = "DoubleFactorButton" };
            Grid.SetRow(doubleFactorLayout, 1);
            Grid.SetColumn(doubleFactorLayout, 1);
            var doubleFactorTap = new TapGestureRecognizer();
            doubleFactorTap.SetBinding(TapGestureRecognizer.CommandProperty, "DobleFactorCommand");
            doubleFactorLayout.GestureRecognizers.Add(doubleFactorTap);
            var iosWarningLabel = new HtmlLabel
            {
                IsEnabled = false,
                LinkColor = (Color)StaticResource("black"),
                Text = Translate("login_page_warning_ios"),
                FontSize = 14,
                FontFamily = "GillSans"
            };
            var androidWarningLabel = new Label
            {
                TextType = TextType.Html,
                Text = Translate("login_page_warning"),
                FontSize = 13,
                FontFamily = "OpenSans-Regular",
                TextColor = (Color)StaticResource("black")
            };
            doubleFactorLayout.Children.Add(Device.RuntimePlatform == Device.iOS ? iosWarningLabel : androidWarningLabel);
            mainGrid.Children.Add(doubleFactorLayout);

            // GPS test button, activity and error
            var statusLayout = new StackLayout();
            Grid.SetRow(statusLayout, 2);
            Grid.SetColumnSpan(statusLayout, 2);
            btnGps = new Button
            {
                IsVisible = false,
                Text = "Prueba servicio gps",
                AutomationId = "GPSButton"
            };
            btnGps.Clicked += btnGps_Clicked;
            statusLayout.Children.Add(btnGps);
            var busyLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10)
            };
            busyLayout.Children.Add(new ActivityIndicator { Style = (Style)StaticResource("ActivityIndicatorStyle") });
            busyLayout.Children.Add(new Label { Style = (Style)StaticResource("ErrorLabel") });
            statusLayout.Children.Add(busyLayout);
            mainGrid.Children.Add(statusLayout);

            // Azure login
            var azureLoginLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(azureLoginLayout, 3);
            Grid.SetColumnSpan(azureLoginLayout, 2);
            var azureLoginFrame = new Frame
            {
                CornerRadius = 5f,
                HasShadow = false,
                BackgroundColor = (Color)StaticResource("sunflower_yellow"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(70, 16),
                AutomationId = "AzureLoginButton"
            };
            azureLoginFrame.SetBinding(VisualElement.IsEnabledProperty,
                new Binding("IsBusy", converter: (IValueConverter)StaticResource("inverseBooleanConverter")));
            var azureLoginTap = new TapGestureRecognizer();
            azureLoginTap.SetBinding(TapGestureRecognizer.CommandProperty, "AzureLoginCommand");
            azureLoginFrame.GestureRecognizers.Add(azureLoginTap);
            azureLoginFrame.Content = new Label
            {
                Text = Translate("azure_login_button_text"),
                TextColor = (Color)StaticResource("black"),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            azureLoginLayout.Children.Add(azureLoginFrame);
            mainGrid.Children.Add(azureLoginLayout);

            // Recover key
            var recoverKeyOuterLayout = new StackLayout();
            Grid.SetRow(recoverKeyOuterLayout, 4);
            Grid.SetColumnSpan(recoverKeyOuterLayout, 2);
            var recoverKeyLayout = new StackLayout
            {
                Padding = new Thickness(45, 30, 40, 10),
                AutomationId = "RecoverKeyButton"
            };
            var recoverKeyTap = new TapGestureRecognizer();
            recoverKeyTap.SetBinding(TapGestureRecognizer.CommandProperty, "RecoverKeyCommand");
            recoverKeyLayout.GestureRecognizers.Add(recoverKeyTap);
            var iosForgotPasswordLabel = new HtmlLabel
            {
                IsEnabled = false,
                LinkColor = (Color)StaticResource("black"),
                Text = Translate("login_page_forgot_password_ios"),
                FontSize = 16,
                FontFamily = "GillSans"
            };
            var androidForgotPasswordLabel = new Label
            {
                TextType = TextType.Html,
                Text = Translate("login_page_forgot_password"),
                FontSize = 14,
                FontFamily = "OpenSans-Regular",
                TextColor = (Color)StaticResource("black")
            };
            recoverKeyLayout.Children.Add(Device.RuntimePlatform == Device.iOS ? iosForgotPasswordLabel : androidForgotPasswordLabel);
            recoverKeyOuterLayout.Children.Add(recoverKeyLayout);
            mainGrid.Children.Add(recoverKeyOuterLayout);

            // Trinity chat
            var trinityGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 60 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Margin = new Thickness(30, 10, 30, 10),
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(trinityGrid, 5);
            Grid.SetColumnSpan(trinityGrid, 2);
            var trinityImage = new SvgCachedImage { VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(trinityImage, 0);
            trinityImage.SetBinding(CachedImage.SourceProperty,
                new Binding("CurrentLang", converter: (IValueConverter)StaticResource("trinityImageConverter")));
            trinityGrid.Children.Add(trinityImage);
            var trinityLabel = new HtmlLabel
            {
                LinkColor = (Color)StaticResource("black"),
                Text = Translate("chat_with_trinity"),
                TextColor = (Color)StaticResource("black"),
                FontSize = Device.RuntimePlatform == Device.iOS ? 16 : 14,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "GillSans" : "OpenSans-Regular",
                HeightRequest = 80,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 0),
                AutomationId = "TrinityButton"
            };
            Grid.SetColumn(trinityLabel, 1);
            var trinityTap = new TapGestureRecognizer();
            trinityTap.SetBinding(TapGestureRecognizer.CommandProperty, "TrinityChatCommand");
            trinityLabel.GestureRecognizers.Add(trinityTap);
            trinityGrid.Children.Add(trinityLabel);
            mainGrid.Children.Add(trinityGrid);

            Content = new ScrollView { Content = mainGrid };
        }

        private object StaticResource(string key)
        {
            // Page resources are checked first and then the application's, so a page key hides an
            // app key with the same name.
            if (Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
        #endregion
    }
}
