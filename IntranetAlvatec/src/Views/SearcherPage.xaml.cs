/*
 * Shows search results for the current search text and re-runs the search whenever a search-text
 * event is raised while the page is visible. The last query is kept in the shared AppCfg instance,
 * so it is restored into the view model and header each time the page appears. Choosing a submenu
 * option switches the results list between a one-column news layout and a three-column layout.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearcherPage : ContentPage
    {
        object Parameter { get; set; }
        public SearcherViewModel ViewModel { get; set; }
        public SearcherPage()
        {
            ViewModel = ViewModelLocator.Resolve<SearcherViewModel>();
            InitializeComponent();
            // Must run after InitializeComponent, because itemsCollectionView only exists once the
            // XAML has been loaded.
            ViewModel.collection = itemsCollectionView;
            BindingContext = ViewModel;
        }

        public SearcherPage(object parameter)
        {
            Parameter = parameter;
            ViewModel = ViewModelLocator.Resolve<SearcherViewModel>(); 
            InitializeComponent();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            if (BindingContext is SearcherViewModel viewModel)
            {
                // Passes the last stored query so that returning to the page restores the previous
                // search.
                viewModel.OnAppearing(CrossBase<AppCfg>.Current.SearchText);
            }

            // Subscribed here and removed in OnDisappearing, so the handler is attached only while
            // the page is visible; without the removal, each appearance would add another handler
            // and run the search once more per event.
            CrossBase<SearcherHelper>.Current.SearchText += Current_SearchText;

            header.SearchText = CrossBase<AppCfg>.Current.SearchText;

        }

        private async void Current_SearchText(object sender, string text)
        {
            ViewModel.TextoBuscar = text;
            Parameter = text;

            // Saved globally so that the next OnAppearing can restore this text.
            CrossBase<AppCfg>.Current.SearchText = text;

            await ViewModel.Search(text);
        }

        protected override void OnDisappearing()
        {
            if (BindingContext is SearcherViewModel viewModel)
            {
                viewModel.OnDisappearing();
            }

            CrossBase<SearcherHelper>.Current.SearchText -= Current_SearchText;
        }

        private async void Search_Complete(object sender, string e)
        {
            await ViewModel.Search(e);
        }

        private void header_LogoTapped(object sender, System.EventArgs e)
        {
            // Reuses the dashboard's profile option as the navigation argument for the options
            // view.
            var dashboardViewModel = ViewModelLocator.Resolve<DashboardViewModel>();
            var perfilOption = dashboardViewModel.PerfilOption;
            var viewModel = BindingContext as SearcherViewModel;
            viewModel.navigationService.NavigateTo<OptionsViewModel>(perfilOption);
        }

        private async void OptionsSubMenu_OptionSelectionChanged(object sender, TappedEventArgs e)
        {
            var option = (Templates.OptionItem)e.Parameter;

            // The view model's handling completes before the template and layout are switched.
            await ViewModel.OpcionesSelectionChanged(option);

            // Compared with the localized news label: selecting news gives NewsTemplate in one
            // column, and any other option gives FuncTemplate in three columns.
            if (option.Nombre.Equals(Resx.AppResources.news))
            {
                itemsCollectionView.ItemTemplate = NewsTemplate;
                itemsCollectionView.ItemsLayout = new GridItemsLayout(1, ItemsLayoutOrientation.Vertical);
            }
            else
            {
                itemsCollectionView.ItemTemplate = FuncTemplate;
                itemsCollectionView.ItemsLayout = new GridItemsLayout(3, ItemsLayoutOrientation.Vertical);
            }

        }
    }
}
