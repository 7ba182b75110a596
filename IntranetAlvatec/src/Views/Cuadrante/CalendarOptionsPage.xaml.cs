/*
 * Builds the page that picks the start and end hours of an availability slot. IsOK is reset to
 * false before the page is built, so a true left from an earlier use of the view model does not
 * carry into this visit.
 */
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.Cuadrante;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Cuadrante
{
    /// <summary>
    /// Start and end hours of an availability slot; callers read ViewModel.IsOK once it closes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarOptionsPage : ContentPage
    {
        public CalendarOptionsViewModel ViewModel { get; set; }

        public CalendarOptionsPage()
        {
            ViewModel = ViewModelLocator.Resolve<CalendarOptionsViewModel>();
            ViewModel.IsOK = false;
            InitializeComponent();
            BindingContext = ViewModel;
        }

        public CalendarOptionsPage(object parameter) : this()
        {
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
        }
    }
}
