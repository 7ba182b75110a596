/*
 * Runs a search screen that finds either news items or functionality links for a text and shows
 * them in one Resultados collection. OnAppearing takes the search text from the navigation
 * context. When that text is new, it rebuilds the two options and runs the first news search.
 * Search and OpcionesSelectionChanged rerun the search for the selected option. News results page
 * forward through LoadMoreNews, which shares NewOffset and ItemTreshold with the first search and
 * is guarded by IsBusy. Functionality results come from two menu requests merged in
 * ObtenerTodasFuncionalidades, and FuncTappedCommandExecuted later searches the FuncItem they
 * leave behind.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    public class SearcherViewModel : ViewModelBase
    {
        private List<OptionItem> _opciones;
        private OptionItem _opcionSeleccionada;
        private ObservableCollection<object> _resultados;
        private object _selectedResultado;
        private string _textoBuscar;
        /// <summary>
        /// Page size that LoadMoreNews requests and adds to NewOffset after each successful page;
        /// the constructor sets it to 10.
        /// </summary>
        private int _itemTreshold;
        /// <summary>
        /// Offset passed to the next LoadMoreNews request. Each new news search resets it to 10,
        /// even though that search loaded 20 items from offset 0.
        /// </summary>
        private int _newOffset;
        private Xamarin.Forms.MenuItem _perfilOption;
        private FuncItemApiModel _funcItems;
        public List<OptionItem> Opciones
        {
            get { return _opciones; }
            set
            {
                _opciones = value;
                OnPropertyChanged("Opciones");
            }
        }
        public OptionItem OpcionSeleccionada
        {
            get { return _opcionSeleccionada; }
            set
            {
                _opcionSeleccionada = value;
                OnPropertyChanged("OpcionSeleccionada");
            }
        }
        public ObservableCollection<object> Resultados
        {
            get { return _resultados; }
            set
            {
                _resultados = value;
                OnPropertyChanged("Resultados");
            }
        }
        public object SelectedResultado
        {
            get { return _selectedResultado; }
            set
            {
                _selectedResultado = value;
                OnPropertyChanged("SelectedResultado");
            }
        }
        public CollectionView collection { get; set; }
        private readonly INewsService _newsService;
        private readonly IFuncService _funcService;
        /// <summary>
        /// Stores the chosen option first, so that Search picks its branch from it. The search
        /// reruns only for non-empty text, so switching tabs before typing never shows the
        /// empty-field alert.
        /// </summary>
        internal async Task OpcionesSelectionChanged(OptionItem optItem)
        {
            OpcionSeleccionada = optItem;
            if (!string.IsNullOrEmpty(TextoBuscar))
                await Search(TextoBuscar);
        }
        public string TextoBuscar
        {
            get { return _textoBuscar; }
            set
            {
                _textoBuscar = value;
                OnPropertyChanged("TextoBuscar");
            }
        }
        public int ItemTreshold
        {
            get { return _itemTreshold; }
            set { SetProperty(ref _itemTreshold, value); }
        }
        public int NewOffset
        {
            get { return _newOffset; }
            set { SetProperty(ref _newOffset, value); }
        }
        public Xamarin.Forms.MenuItem PerfilOption
        {
            get { return _perfilOption; }
            set
            {
                _perfilOption = value;
                OnPropertyChanged("PerfilOption");
            }
        }
        public FuncItemApiModel FuncItem { get; set; }
        /// <summary>
        /// Both commands build a new Command on every read of the property. The news command casts
        /// its parameter, so it must be bound to NewItemApiModel rows.
        /// </summary>
        public ICommand NewTappedCommand => new Command((param) => NewTappedCommandExecuted((NewItemApiModel)param));
        public ICommand FuncTappedCommand => new Command<Item>(item => FuncTappedCommandExecuted(item));
        private void FuncTappedCommandExecuted(Item item)
        {
            // A Href starting with "#" points to a secondary menu inside FuncItem. Any other Href
            // is opened as a web page.
            if (item.Href.StartsWith("#"))
            {
                // Matches RefId against the Href without its "#", so "#abc" finds RefId "abc".
                // First throws if no secondary entry matches, so FuncItem must still hold the
                // menus that produced this item.
                Secundario secundario = FuncItem.Secundario.First(x => x.Item.RefId == item.Href.Replace("#", ""));
                var secciones = new List<Seccion>();
                // Copies each section's link, icon and label into plain Seccion objects for the
                // MenuItem passed to OptionsViewModel.
                secundario.Item.Secciones.ForEach(secItem =>
                {
                    Seccion seccion = new Seccion
                    {
                        Href = secItem.Seccion.Href,
                        Icon = secItem.Seccion.Icon,
                        Label = secItem.Seccion.Label
                    };
                    secciones.Add(seccion);
                });
                Models.MenuItem menuItem = new Models.MenuItem
                {
                    Enlace = item.Href,
                    Icono = item.Icon,
                    Titulo = item.Label,
                    Secciones = secciones
                };
                navigationService.NavigateTo<OptionsViewModel>(menuItem);
            }
            else
            {
                // The resolved view model's title, URI and icon are set before navigating, so they
                // are in place when the page is shown.
                WebViewNavigationViewModel webViewModel = ViewModelLocator.Resolve<WebViewNavigationViewModel>();
                webViewModel.Titulo = item.Label;
                webViewModel.Uri = item.Href;
                webViewModel.Icono = item.Icon;
                navigationService.NavigateToPage<WebViewNavigationPage>();
            }
        }
        private void NewTappedCommandExecuted(NewItemApiModel param)
        {
            // Marks the item as opened from this screen before passing it as the navigation
            // parameter to NewDetailViewModel.
            param.Origin = "Buscador";
            navigationService.NavigateTo<NewDetailViewModel>(param);
        }
        public ICommand ItemTresholdReachedCommand => new Command(async () => await LoadMoreNews());
        private async Task LoadMoreNews()
        {
            // Drops the call while any load is running, so repeated threshold events cannot fetch
            // the same page twice.
            if (IsBusy)
            {
                return;
            }

            // Paging applies only to the news option; functionality results are loaded in one go.
            if (OpcionSeleccionada.Nombre == AppResources.news)
            {
                IsBusy = true;
                try
                {
                    ObservableCollection<NewItemApiModel> list = (await _newsService.GetNews(GetNewsApiModel.LoadMoreDefaultNews(NewOffset, ItemTreshold, TextoBuscar))).ToObservableCollection();
                    // Copies the current results into a typed
                    // ObservableCollection<NewItemApiModel>, so the Id lookup below can read them
                    // as news items.
                    object currentNews = ConvertList(Resultados.ToList(), typeof(ObservableCollection<NewItemApiModel>));
                    // Adds only items whose Id is not already shown, so a page that overlaps
                    // loaded items adds nothing twice.
                    foreach (NewItemApiModel nuevaNoticia in list)
                    {
                        if (((ObservableCollection<NewItemApiModel>)currentNews).FirstOrDefault(x => x.Id.Equals(nuevaNoticia.Id)) == null)
                        {
                            Resultados.Add(nuevaNoticia);
                        }
                    }

                    // Advances only after a successful fetch. Starting from 10 with a page size of
                    // 10, the next requests use 20 and then 30; after a failure the same offset is
                    // retried.
                    NewOffset += ItemTreshold;
                }
                catch (Exception e)
                {
                    // A failed page shows an alert and is logged. Results already shown stay, and
                    // finally clears IsBusy.
                    await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.error_recovering_news, AppResources.ok);
                    CrossBase<Logger>.Current.WriteException(e);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }
        /// <summary>
        /// Creates an instance of the given type, which needs a parameterless constructor and must
        /// implement IList, then adds every element in order.
        /// </summary>
        public static object ConvertList(List<object> value, Type type)
        {
            System.Collections.IList objList = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (var o in value)
                objList.Add(o);

            return objList;
        }
        public SearcherViewModel(INavigationService navigationService, INewsService newsService, IFuncService funcService)
            : base(navigationService)
        {
            TAG = "Searcher";
            CrossBase<Logger>.Current.LogIntranet(TAG);
            _newsService = newsService;
            _funcService = funcService;
            ItemTreshold = 10;
            NewOffset = 10;
        }
        /// <summary>
        /// Marks the screen busy before any await. The branches below clear IsBusy after loading,
        /// and the else branch clears it when nothing changes.
        /// </summary>
        public override async void OnAppearing(object navigationContext)
        {
            IsBusy = true;
            base.OnAppearing(navigationContext);
            // A context that is not a string gives null here, which counts as changed text unless
            // TextoBuscar is already null.
            string textSearched = navigationContext as string;
            // Reloads only on first appearance or when a different text arrives, so returning from
            // a detail page keeps the current results and paging position.
            if (Opciones == null || textSearched != TextoBuscar)
            {
                TextoBuscar = textSearched;
                Opciones = new List<OptionItem>()
                {
                    new OptionItem()
                    {
                        Nombre = AppResources.news,
                        IsActive = true,
                        Tag = "News"
                    },
                    new OptionItem()
                    {
                        Nombre = AppResources.functionalities,
                        IsActive = false,
                        Tag = "Functionalities"
                    }
                };
                // The news option is listed first and becomes the selection after each rebuild.
                OpcionSeleccionada = Opciones[0];

                if (OpcionSeleccionada.Nombre.Equals(AppResources.news))
                {
                    // The first search takes 20 items from offset 0. NewOffset starts again as in
                    // the constructor, so a new search pages from its own start.
                    NewOffset = 10;
                    var model = GetNewsApiModel.LoadFilterNews(0, 20, TextoBuscar);
                    await ObtenerNoticias(model);
                }
                else if (OpcionSeleccionada.Nombre.Equals(AppResources.functionalities))
                {
                    await ObtenerTodasFuncionalidades();
                }
            }
            else
            {
                IsBusy = false;
            }
        }
        public override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private async Task ObtenerNoticias(GetNewsApiModel model)
        {
            IsBusy = true;
            IEnumerable<NewItemApiModel> items = await _newsService.GetNews(model);
            // A null or empty answer still produces an empty collection, so the view never binds
            // to null. Each call replaces the results rather than appending.
            if (items != null && items.Any())
                Resultados = new ObservableCollection<object>(items);
            else
            {
                Resultados = new ObservableCollection<object>();
            }
            IsBusy = false;
        }
        private async Task<List<Item>> ObtenerFuncionalidades(GetFuncsApiModel model)
        {
            IsBusy = true;
            FuncItem = await _funcService.GetFuncs(model);
            // FuncItem is overwritten on each call; ObtenerTodasFuncionalidades then adds the
            // default menu's secondary menus, which FuncTappedCommandExecuted searches for "#" links.
            IsBusy = false;
            // Returns a new list of the items whose label matches TextoBuscar, not the text passed
            // to Search, so the caller can append to it.
            return new List<Item>(_funcService.FilterByLabel(FuncItem, TextoBuscar));
        }
        private async Task ObtenerTodasFuncionalidades()
        {
            IsBusy = true;
            GetFuncsApiModel model = GetFuncsApiModel.Default();
            var items = await ObtenerFuncionalidades(model);
            // Saved before the second request, because that call overwrites FuncItem with the
            // lateral menu.
            var secundarios = FuncItem?.Secundario;
            // Reuses the same request model and changes only its menu type for the second call.
            model.Menu = GetFuncsApiModel.MenuType.Lateral.ToString();
            items.AddRange(await ObtenerFuncionalidades(model));
            // FuncItem keeps the default menu's secondary menus after the lateral ones, so a "#"
            // item of either menu finds its sections.
            if (FuncItem != null && secundarios != null)
                FuncItem.Secundario = (FuncItem.Secundario ?? new List<Secundario>()).Concat(secundarios).ToList();
            // Keeps one item per label, the first in order, so a default-menu item wins over a
            // lateral item with the same label; labels "A", "B" and "A" give "A" and "B".
            var newItems = new ObservableCollection<object>(items.GroupBy(x => x.Label).Select(group => group.First()));
            if (newItems != null && newItems.Any())
                Resultados = newItems;
            else
            {
                Resultados = new ObservableCollection<object>();
            }
            IsBusy = false;
        }
        public async Task Search(string text)
        {
            // Empty or null text shows an alert and leaves the current results unchanged.
            if (!string.IsNullOrEmpty(text))
            {
                if (OpcionSeleccionada.Nombre.Equals(AppResources.news))
                {
                    // A new news search restarts paging: 20 items from offset 0, then LoadMoreNews
                    // continues from 10.
                    NewOffset = 10;
                    var model = GetNewsApiModel.LoadFilterNews(0, 20, text);
                    await ObtenerNoticias(model);
                }
                else if (OpcionSeleccionada.Nombre.Equals(AppResources.functionalities))
                {
                    await ObtenerTodasFuncionalidades();
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.field_not_empty, AppResources.ok);
            }
        }
    }
}
