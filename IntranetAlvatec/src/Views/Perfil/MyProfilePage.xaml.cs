/*
 * Profile screen that resolves its view model, binds to it, and on each appearance loads a web
 * view either from the view model's URL, hiding the items list, or from the configured base URL
 * with cookies, then passes the page to the view model.
 */
using Autofac.Core;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Perfil
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfilePage : ContentPage
    {
        public MyProfileViewModel ViewModel { get; set; }
        public MyProfilePage(string pageTitle)
        {
            ViewModel = ViewModelLocator.Resolve<MyProfileViewModel>();
            ViewModel.PageTitle = pageTitle;

            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override async void OnAppearing()
        {
            if (!string.IsNullOrEmpty(ViewModel.Url))
            {
                // The URL goes through UrlHelper.InterceptUrl with the flag set before loading.
                wvProfile.Source = UrlHelper.InterceptUrl(ViewModel.Url, true);
                wvProfile.IsVisible = true;
                itemsCollectionView.IsVisible = false;
            }
            else
            {
                // Without a view-model URL, the web view gets the configured cookies and loads the
                // base URL with the suffix as query string; visibility is left unchanged.
                wvProfile.Cookies = Classes.AppCfg.Current.GetCookies();
                
                wvProfile.Source = Classes.AppCfg.Current.BASE_URL + "?" + Classes.AppCfg.Current.URL_SUFFIX;
            }

            ViewModel.OnAppearing(this);
        }
    }
}
