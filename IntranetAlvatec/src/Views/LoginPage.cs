/*
 * Login screen that builds its XAML layout, takes its view model from the app-wide locator, and
 * passes appearing and disappearing events to that view model, handing it the page on appearing.
 */
using IntranetAlvatec.Models;
using IntranetAlvatec.ViewModels;
using Plugin.Media.Abstractions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Views
{
    public partial class LoginPage : ContentPage
    {
        int state;
        private Button btnGps;

        public LoginPage()
        {
            InitializeComponent();

            BindingContext = App.Locator.LoginViewModel;
        }

        /// <summary>
        /// The parameter is ignored, so this builds the same page as the parameterless constructor.
        /// </summary>
        public LoginPage(object parameter) : this()
        {
        }

        protected override void OnAppearing()
        {
            // The type check skips the call if the binding context has since been replaced by
            // something other than a LoginViewModel.
            if (BindingContext is LoginViewModel viewModel)
            {
                viewModel.OnAppearing(this);
            }
        }

        protected override void OnDisappearing()
        {
            if (BindingContext is LoginViewModel viewModel)
            {
                viewModel.OnDisappearing();
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }
    }
}
