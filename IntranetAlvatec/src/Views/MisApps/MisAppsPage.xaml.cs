/*
 * Shows a page whose view model is resolved, titled and bound on construction, then forwards page
 * appearance and item selection to that view model.
 */
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.MisApps;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.MisApps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisAppsPage : ContentPage
    {
        private MisAppsViewModel ViewModel;

        public MisAppsPage(string pageTitle)
        {
            ViewModel = ViewModelLocator.Resolve<MisAppsViewModel>();
            ViewModel.PageTitle = pageTitle;
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            // IsBusy is set only around the synchronous OnAppearing call.
            ViewModel.IsBusy = true;
            ViewModel.OnAppearing(this);
            ViewModel.IsBusy = false;
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem below fires this handler again with an empty selection, which
            // this check ignores.
            if (e.CurrentSelection.Count < 1)
                return;

            var app = (AppApiModel)e.CurrentSelection[0];
            // Only the first selected item is passed to the command.
            ViewModel.AppSelectedCommand.Execute(app);

            (sender as CollectionView).SelectedItem = null;
        }
    }
}
