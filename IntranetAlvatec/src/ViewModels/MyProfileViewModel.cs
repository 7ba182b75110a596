/*
 * Backs the profile page. On appearing, it takes the sections of the menu item passed as
 * navigation context and exposes them as Resultados for binding. A tap on an item shows an alert
 * with that item's text. The injected feature service is used by two private loaders: one fetches
 * the bottom menu features and then the side menu features, and the other filters each response
 * with a null label before combining them.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    public class MyProfileViewModel : ViewModelBase
    {
        #region Atributos

        private readonly IFuncService _funcService;
        private List<Seccion> _resultados;
        private ICommand _funcTappedCommand;

        #endregion

        #region Propiedades

        public List<Seccion> Resultados
        {
            get => _resultados;
            set => SetProperty(ref _resultados, value);
        }
        public string Url { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// The command is created on the first read and the same instance is returned after that.
        /// </summary>
        public ICommand FuncTappedCommand => _funcTappedCommand ?? (_funcTappedCommand = new DelegateCommand<object>(FuncTappedAction));

        #endregion

        #region Metodos

        /// <summary>
        /// The tapped parameter goes through string interpolation, so a null parameter shows as
        /// empty text in the alert.
        /// </summary>
        void FuncTappedAction(object parametro) => Application.Current.MainPage.DisplayAlert(AppResources.hello, $"{ parametro }", AppResources.ok);

        #endregion

        #region Constructor
        public MyProfileViewModel(
            INavigationService navigationService,
            IFuncService funcService) : base(navigationService)
        {
            TAG = "MyProfile";
            CrossBase<Logger>.Current.LogIntranet(TAG);

            _funcService = funcService;
            
        }
        #endregion
        #region Overrides
        public override void OnAppearing(object navigationContext)
        {
            IsBusy = true;
            base.OnAppearing(navigationContext);
            #region -- colecciones de elementos --

            // If the context is null or not a MenuItem, Resultados becomes null.
            Resultados = (navigationContext as Models.MenuItem)?.Secciones;
            #endregion

            IsBusy = false;
        }

        #region-- obtener todas las funcionalidades
        /// <summary>
        /// Sets IsBusy to false as soon as its own request returns, so when the two-menu loader
        /// nests it, IsBusy is briefly false between the two requests.
        /// </summary>
        private async Task<List<object>> ObtenerFuncionalidades(GetFuncsApiModel model)
        {
            IsBusy = true;
            var funcitem = await _funcService.GetFuncs(model);
            IsBusy = false;

            return new List<object>(_funcService.FilterByLabel(funcitem, null));
        }

        private async Task ObtenerTodasFuncionalidades()
        {
            IsBusy = true;

            var model = GetFuncsApiModel.Default();

            // One model object is reused for both requests, and only Menu changes between them;
            // each call is awaited before Menu is overwritten.
            model.Menu = GetFuncsApiModel.MenuType.Inferior.ToString();
            var inferior = await ObtenerFuncionalidades(model);
            model.Menu = GetFuncsApiModel.MenuType.Lateral.ToString();

            // The side-menu results are appended after the bottom-menu ones.
            inferior.AddRange(await ObtenerFuncionalidades(model));

            IsBusy = false;
        }
        #endregion
        #endregion
    }
}
