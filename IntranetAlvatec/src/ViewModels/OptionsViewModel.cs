using IntranetAlvatec.Classes;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    /// <summary>
    /// Sections of the menu entry the page was opened with; a tapped section opens the page its
    /// href names (the profile menu's logout entry among them).
    /// </summary>
    public class OptionsViewModel : ViewModelBase
    {
        private List<Seccion> _resultados;
        private string _version;

        public List<Seccion> Resultados
        {
            get => _resultados;
            set => SetProperty(ref _resultados, value);
        }

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public ICommand FuncTappedCommand => new Command<Seccion>(seccion =>
            CrossBase<NavigationHelper>.Current.NavigateTo(seccion.Icon, seccion.Label, seccion.Href, navigationService, seccion));

        public OptionsViewModel(INavigationService navigationService) : base(navigationService)
        {
            TAG = "Options";
        }

        public override void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
            Resultados = (navigationContext as Models.MenuItem)?.Secciones;
        }
    }
}
