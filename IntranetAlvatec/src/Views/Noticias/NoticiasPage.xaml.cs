/*
 * A Xamarin.Forms page that resolves its news view model, binds to it and tells it each time the
 * page appears. A header options sheet offers one choice, which runs the view model's news filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IntranetAlvatec.Resx;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Noticias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticiasPage : ContentPage
    {
        public NoticiasViewModel ViewModel { get; set; }

        public NoticiasPage(string pageTitle)
        {
            // The view model and its title are set before the XAML loads, and the binding context
            // is assigned afterwards, so bindings read a title that is already present.
            ViewModel = ViewModelLocator.Resolve<NoticiasViewModel>();
            ViewModel.PageTitle = pageTitle;

            InitializeComponent();

            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        private async void GoBackHeader_MoreButtonClicked(object sender, EventArgs e)
        {
            List<string> strings = new List<string>() {
                AppResources.news_filter,
            };
            var action = await DisplayActionSheet(AppResources.options, AppResources.cancel, null, strings.ToArray());
            // A null result ends the handler, and choosing cancel returns its text, which matches
            // no option.
            if (action == null) return;

            // Both the shown option and this check use the same resource string, so the match
            // holds in any language.
            if (action.Equals(AppResources.news_filter))
            {
                await ViewModel.FilterNews();
            }
        }
    }
}
