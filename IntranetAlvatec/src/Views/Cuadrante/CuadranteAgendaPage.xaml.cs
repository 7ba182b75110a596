using System.Linq;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.Cuadrante;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Cuadrante
{
    /// <summary>
    /// Shifts of the downloaded schedule in date order, one tab per company.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuadranteAgendaPage : ContentPage
    {
        public CuadranteAgendaViewModel ViewModel { get; set; }

        public CuadranteAgendaPage(object parameter)
        {
            ViewModel = ViewModelLocator.Resolve<CuadranteAgendaViewModel>();
            InitializeComponent();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Builds the company tabs when there are none yet, then shows the company last shown, or the first.
        /// </summary>
        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
            ViewModel.CargarCuadrante(null);
            ViewModel.TabClickCommand.Execute(ViewModel.Tabs.FirstOrDefault(x => x.Id == ViewModel.TabId));
        }
    }
}
