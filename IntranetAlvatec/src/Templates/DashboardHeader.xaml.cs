/*
 * Header bar for the dashboard that switches between two layouts, greets the user by their stored
 * profile name, and turns search, logo and profile taps into navigation or events. Two bindable
 * bools feed one shared change handler, and Header2Visible passes its values negated, so setting
 * either property drives the same pair of header1/header2 visibility flags. The search handler
 * reads whichever of the two search boxes has text and hands the trimmed term to the
 * DashboardViewModel set as BindingContext.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardHeader : Grid
    {
        public static readonly BindableProperty Header1VisibleProperty = BindableProperty.Create(nameof(Header1Visible), typeof(bool), typeof(Grid), true, BindingMode.TwoWay, null, HandlePropertyChanged);
        /// <summary>
        /// Negating both values lets the shared handler read true here as "show header2". For
        /// example, Header2Visible = true arrives as false, which hides header1 and shows header2.
        /// </summary>
        public static readonly BindableProperty Header2VisibleProperty = BindableProperty.Create(nameof(Header2Visible), typeof(bool), typeof(Grid), false, BindingMode.TwoWay, null, (bindable, oldValue, newValue) => HandlePropertyChanged(bindable, !(bool)oldValue, !(bool)newValue));

        public bool Header1Visible
        {
            get { return (bool)GetValue(Header1VisibleProperty); }
            set { SetValue(Header1VisibleProperty, value); }
        }

        public bool Header2Visible
        {
            get { return (bool)GetValue(Header2VisibleProperty); }
            set { SetValue(Header2VisibleProperty, value); }
        }

        public DashboardHeader()
        {
            InitializeComponent();
            // Matches the property defaults (Header1Visible true, Header2Visible false), since the
            // change handler only runs when a value later differs from its default.
            header1.IsVisible = true;
            header2.IsVisible = false;

            // When no profile name is stored, the greeting is the hello text followed by a
            // trailing space.
            usuario.Text = $"{AppResources.hello} {Preferences.Get(AppPreferences.Perfil.Nombre, string.Empty)}";
        }

        private static void HandlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var me = (DashboardHeader)bindable;
            if (me != null)
            {
                // Children[0] is the large header Grid, so this branch handles every bool change.
                // The new value shows or hides the large layout (Header2Visible hands over its
                // opposite), and the compact one always gets the opposite, so only one of them is
                // visible at a time.
                if (newValue is bool && me.Children[0] is Grid)
                {
                    me.header1.IsVisible = (bool)newValue;
                    me.header2.IsVisible = !(bool)newValue;
                }
                else if (newValue is bool && me.Children[1] is Grid)
                {
                    me.header1.IsVisible = !(bool)newValue;
                    me.header2.IsVisible = (bool)newValue;
                }
            }
        }

        private void SearchEntry_Completed(object sender, EventArgs e)
        {
            // The alert appears only when both boxes are empty. Text made only of spaces passes
            // this check but trims to empty below, so neither an alert nor navigation follows.
            if (string.IsNullOrEmpty(buscador.Text) && string.IsNullOrEmpty(buscador2.Text))
            {
                Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.field_not_empty, AppResources.ok);
                return;
            }

            // The first box wins when both have text. For example, an empty buscador and a
            // buscador2 of "  abc " give "abc".
            var search = !string.IsNullOrEmpty(buscador.Text) ? buscador.Text.Trim() : buscador2?.Text.Trim();

            if (!string.IsNullOrEmpty(search))
            {
                (BindingContext as DashboardViewModel).DashboardNavigation(search);
            }
        }

        void Logo_Tapped(object sender, System.EventArgs e)
        {
            // Null is passed as the navigation parameter when returning to the origin page.
            ViewModelLocator.Resolve<INavigationService>().NavigateToOrigin(null);
        }

        public event EventHandler<TappedEventArgs> ProfileClicked;
        
        void Profile_Tapped(object sender, System.EventArgs e)
        {
            // Forwards the tap with its original sender, and nothing is raised when no handler is
            // attached.
            ProfileClicked?.Invoke(sender, (TappedEventArgs)e);
        }
    }
}
