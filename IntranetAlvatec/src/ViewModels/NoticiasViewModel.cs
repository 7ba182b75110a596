/*
 * Holds the news page's state: the first page loads when the page appears, more pages are appended
 * on scroll, and a popup filter can replace the list. _newOffset drives paging. It restarts at
 * ItemTreshold after each fresh load and moves on by ItemTreshold per page received. The shared
 * NewFilterViewModel decides whether a page uses the filter or the default query, and IsBusy keeps
 * loads from overlapping.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.Noticias;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    /// <summary>
    /// News list, paged on scroll; the filter popup replaces the list and paging then follows the
    /// filter.
    /// </summary>
    public class NoticiasViewModel : ViewModelBase
    {
        private readonly INewsService _newsService;
        private ObservableCollection<NewItemApiModel> _news;
        private NewItemApiModel _selectedNew;
        private int _itemTreshold;
        /// <summary>
        /// Offset of the next page to ask for. With the page size of 10 it is 10 after the first
        /// load and 30 after two more pages.
        /// </summary>
        private int _newOffset;

        public ObservableCollection<NewItemApiModel> News
        {
            get => _news;
            set => SetProperty(ref _news, value);
        }

        public NewItemApiModel SelectedNew
        {
            get => _selectedNew;
            set
            {
                SetProperty(ref _selectedNew, value);
                if (value != null)
                {
                    value.Origin = "Noticias";
                    navigationService.NavigateTo<NewDetailViewModel>(value);
                    SelectedNew = null;
                }
            }
        }

        public int ItemTreshold
        {
            get => _itemTreshold;
            set => SetProperty(ref _itemTreshold, value);
        }

        public ICommand ItemTresholdReachedCommand => new Command(async () => await LoadMoreNews());

        public NoticiasViewModel(INavigationService navigationService, INewsService newsService) : base(navigationService)
        {
            TAG = "Noticias";
            _newsService = newsService;
            ItemTreshold = 10;
        }

        /// <summary>
        /// The list is loaded once per page, so coming back from a news item keeps it.
        /// </summary>
        public override async void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
            // The stored context is assigned with "as Page", so only a context that is a Page is
            // remembered for this comparison.
            if (navigationContext == this.navigationContext)
            {
                return;
            }
            this.navigationContext = navigationContext as Page;
            IsBusy = true;
            // A fresh load turns the shared filter off, so later pages use the unfiltered query
            // until the popup filters again.
            ViewModelLocator.Resolve<NewFilterViewModel>().FilterEnabled = false;
            _newOffset = ItemTreshold;
            // A null reply becomes an empty collection, so News is set and scrolling can page
            // afterwards.
            News = (await _newsService.GetNews(GetNewsApiModel.NewsSection()))?.ToObservableCollection() ?? new ObservableCollection<NewItemApiModel>();
            IsBusy = false;
        }

        private async Task LoadMoreNews()
        {
            // Skips while a load is running or before News has been set, so a page is not
            // requested twice.
            if (IsBusy || News == null)
            {
                return;
            }
            IsBusy = true;
            var filtro = ViewModelLocator.Resolve<NewFilterViewModel>();
            // With the filter on, the request carries the filter's criteria at the same offset and
            // size, e.g. offset 20 and size 10.
            var model = filtro.FilterEnabled ? filtro.FormatRequestData(_newOffset, ItemTreshold) : GetNewsApiModel.LoadNewsMore(_newOffset, ItemTreshold);
            var list = await _newsService.GetNews(model);
            if (list != null)
            {
                // Items whose Id is already listed are skipped, so an overlapping page adds no
                // duplicates.
                foreach (var noticia in list.Where(n => !News.Any(x => x.Id == n.Id)))
                {
                    News.Add(noticia);
                }
                // The offset moves on only when a list arrives, so after a null reply the same
                // page is asked for on the next scroll.
                _newOffset += ItemTreshold;
            }
            IsBusy = false;
        }

        /// <summary>
        /// Opens the filter popup, which puts its results in News; paging starts again after them.
        /// </summary>
        public async Task FilterNews()
        {
            var page = new NewFilterPage();
            page.Disappearing += (s, e) =>
            {
                // The offset is reset only when DialogResult is true. Otherwise paging keeps its
                // place.
                if (page.ViewModel.DialogResult)
                {
                    _newOffset = ItemTreshold;
                }
            };
            await PopupNavigation.Instance.PushAsync(page);
        }
    }
}
