using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    /// <summary>
    /// Home screen: the menu shortcuts, the profile menu and the latest news with their likes and
    /// comment counts, paged on scroll.
    /// </summary>
    public class DashboardViewModel : ViewModelBase
    {
        private readonly IMenuService _menuService;
        private readonly INewsService _newsService;
        private List<Models.MenuItem> _menuOptions;
        private List<Models.MenuItem> _menuOptions2;
        private ObservableCollection<NewItemApiModel> _news;
        private NewItemApiModel _selectedNew;
        private int _itemTreshold;
        private int _newOffset;
        private bool _isHideButtons;
        private string _searchText;

        public List<Models.MenuItem> AllMenuOptions { get; set; }
        public Models.MenuItem PerfilOption { get; set; }
        public bool BotonAcordeon { get; set; }

        public List<Models.MenuItem> MenuOptions
        {
            get => _menuOptions;
            set => SetProperty(ref _menuOptions, value);
        }

        public List<Models.MenuItem> MenuOptions2
        {
            get => _menuOptions2;
            set => SetProperty(ref _menuOptions2, value);
        }

        public ObservableCollection<NewItemApiModel> News
        {
            get => _news;
            set => SetProperty(ref _news, value);
        }

        /// <summary>
        /// Selecting a card opens its detail; the selection is cleared so the same card can be
        /// opened again.
        /// </summary>
        public NewItemApiModel SelectedNew
        {
            get => _selectedNew;
            set
            {
                SetProperty(ref _selectedNew, value);
                if (value != null)
                {
                    value.Origin = "Dashboard";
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

        public bool IsHideButtons
        {
            get => _isHideButtons;
            set => SetProperty(ref _isHideButtons, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public ICommand ItemTresholdReachedCommand => new Command(async () => await LoadMoreNews());
        public ICommand MenuOptionCommand => new Command<Models.MenuItem>(MenuOptionAction);
        public ICommand LikesCommand => new Command<NewItemApiModel>(LikesAction);

        public DashboardViewModel(INavigationService navigationService, IMenuService menuService, INewsService newsService)
            : base(navigationService)
        {
            TAG = "Dashboard";
            _menuService = menuService;
            _newsService = newsService;
            ItemTreshold = 6;
        }

        /// <summary>
        /// Loads the menu and the first page of news each time a dashboard is built.
        /// </summary>
        public async void Init()
        {
            IsBusy = true;
            try
            {
                await LoadMenu();
                _newOffset = ItemTreshold;
                News = (await _newsService.GetNews(GetNewsApiModel.DashboardNews(), true))?.ToObservableCollection() ?? new ObservableCollection<NewItemApiModel>();
            }
            catch (System.Exception e)
            {
                CrossBase<Logger>.Current.WriteException(e);
            }
            IsBusy = false;
        }

        /// <summary>
        /// A main entry whose href is "#refid" gets the sections of the secondary entry with that
        /// refid. The entry with the "mi_perfil" icon is the profile menu opened from the logo.
        /// </summary>
        private async Task LoadMenu()
        {
            var menu = await _menuService.GetMenu(GetMenuItemApiModel.Superior());
            AllMenuOptions = (menu?.Menu?.Principal ?? new List<PrincipalMenu>()).Select(x => new Models.MenuItem
            {
                Titulo = x.Item.Label,
                Icono = x.Item.Icon,
                Enlace = x.Item.Href,
                Secciones = menu.Secundario?.FirstOrDefault(s => "#" + s.Item.Refid == x.Item.Href)?.Item.Secciones.Select(s => s.Seccion).ToList() ?? new List<Seccion>()
            }).ToList();
            PerfilOption = AllMenuOptions.FirstOrDefault(x => x.Icono == "mi_perfil");
            MenuOptions = AllMenuOptions.Take(3).ToList();
            MenuOptions2 = AllMenuOptions.Skip(3).ToList();
        }

        private async Task LoadMoreNews()
        {
            if (IsBusy || News == null)
            {
                return;
            }
            IsBusy = true;
            var list = await _newsService.GetNews(GetNewsApiModel.LoadMoreDashboardNews(_newOffset, ItemTreshold), true);
            if (list != null)
            {
                foreach (var noticia in list.Where(n => !News.Any(x => x.Id == n.Id)))
                {
                    News.Add(noticia);
                }
                _newOffset += ItemTreshold;
            }
            IsBusy = false;
        }

        private void MenuOptionAction(Models.MenuItem menuItem)
        {
            if (menuItem.Secciones != null && menuItem.Secciones.Any())
            {
                navigationService.NavigateTo<OptionsViewModel>(menuItem);
            }
            else
            {
                CrossBase<NavigationHelper>.Current.NavigateTo(menuItem.Icono, menuItem.Titulo, menuItem.Enlace, navigationService, null);
            }
        }

        /// <summary>
        /// Same as the like on the detail page: only a news item not yet liked is liked, and the
        /// card shows the counts the server returns afterwards.
        /// </summary>
        private async void LikesAction(NewItemApiModel noticia)
        {
            if (noticia == null || noticia.LikeUsuario)
            {
                return;
            }
            await _newsService.AddNewLike(new GetAddNewLikeApiModel { Likeref = noticia.Id, Click = true });
            var likes = await _newsService.GetNewLikes(new GetNewLikesItemApiModel { LikeRef = noticia.Id });
            if (likes != null)
            {
                noticia.NumLikes = NewInfoHelper.FormatLikeInfo(likes.Count);
                noticia.LikeUsuario = NewInfoHelper.FormatLikeInfo(likes.Like) > 0;
                noticia.IconoLike = noticia.LikeUsuario ? "corazon_negro.svg" : "corazon.svg";
            }
        }

        /// <summary>
        /// Opens the searcher with the text, which the searcher reads back from AppCfg.
        /// </summary>
        public void DashboardNavigation(string text)
        {
            CrossBase<AppCfg>.Current.SearchText = text;
            navigationService.NavigateTo<SearcherViewModel>(text);
        }
    }
}
