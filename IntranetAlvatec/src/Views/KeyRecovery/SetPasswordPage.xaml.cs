/*
 * A Xamarin.Forms page that takes its view model from App.Locator and forwards its appearing and
 * disappearing events to it.
 */
using IntranetAlvatec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.KeyRecovery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPasswordPage : ContentPage
    {
        public SetPasswordPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.SetPasswordViewModel; 
        }

        /// <summary>
        /// The parameter is ignored; this constructor only runs the default one.
        /// </summary>
        public SetPasswordPage(object parameter) : this()
        {
        }

        protected override void OnAppearing()
        {
            // If the binding context is not a SetPasswordViewModel, the cast yields null and the
            // call is skipped.
            var vm = (BindingContext as SetPasswordViewModel);
            vm?.OnAppearing(this);
        }

        protected override void OnDisappearing()
        {
            var vm = (BindingContext as SetPasswordViewModel);
            vm?.OnDisappearing();
        }
    }
}
