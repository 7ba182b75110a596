/*
 * Shows the favorite menu items held in Models.Favorites.ListaFavoritos and routes a tapped item
 * to its screen. Each OnAppearing copies that list into a new ObservableCollection, so changes
 * made to the list while the page is open appear only on the next appearance. FuncTappedCommand
 * sends the tapped MenuItem down one of three paths: the options screen when it has sections, the
 * web-view page when it has a direct link, or NavigationHelper with a built Seccion otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views;

namespace IntranetAlvatec.ViewModels
{
    public class FavoritosViewModel : ViewModelBase
    {
        #region Variables
        private ObservableCollection<MenuItem> _favoritos;
		#endregion

        #region Propiedades
        public ObservableCollection<MenuItem> Favoritos
        {
            get => _favoritos;
            set
            {
                _favoritos = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Commands
        private ICommand _funcTappedCommand;
        /// <summary>
        /// The command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand FuncTappedCommand =>
                    _funcTappedCommand ?? (_funcTappedCommand = new DelegateCommand<object>(FuncTappedAction));
        #endregion

        #region Actions
        void FuncTappedAction(object parametro)
        {
            var menuItem = parametro as MenuItem;
            // Es Menú
            if (menuItem.Secciones != null && menuItem.Secciones.Any())
            {
                navigationService.NavigateTo<OptionsViewModel>(menuItem);
            }
            // Es enlace Directo?
            else if (!String.IsNullOrEmpty(menuItem.Enlace))
            {
                // NavigateToPage takes no parameter, so title, link and icon are set on the view
                // model from ViewModelLocator before navigating.
                ViewModelLocator.Resolve<WebViewNavigationViewModel>().Titulo = menuItem.Titulo;
                ViewModelLocator.Resolve<WebViewNavigationViewModel>().Uri = menuItem.Enlace;
                ViewModelLocator.Resolve<WebViewNavigationViewModel>().Icono = menuItem.Icono;
                navigationService.NavigateToPage<WebViewNavigationPage>();
            }
            // Subsección
            else
            {
                // Reached only when the item has no sections and Enlace is null or empty, so Href
                // carries that empty value and Subitem starts as an empty list.
                Seccion seccion = new Seccion()
                {
                    Icon = menuItem.Icono,
                    Label = menuItem.Titulo,
                    Href = menuItem.Enlace,
                    Subitem = new List<Subitem>()
                };
                CrossBase<NavigationHelper>.Current.NavigateTo(menuItem.Icono, menuItem.Titulo, menuItem.Enlace,
                                                               navigationService, seccion);
            }
        }
        #endregion

        #region Constructor
        public FavoritosViewModel(INavigationService navigationService) : base(navigationService)
        {
            TAG = "Favoritos";
            CrossBase<Logger>.Current.LogIntranet(TAG);
        }
		#endregion

		#region Lifecycle
        public override void OnAppearing(object navigationContext)
        {
            IsBusy = true;

            base.OnAppearing(navigationContext);

            // Copying into a new collection replaces the bound instance, which also drops any
            // items from the previous appearance.
            Favoritos = new ObservableCollection<MenuItem>(Models.Favorites.ListaFavoritos);

            IsBusy = false;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        #endregion
    }
}
