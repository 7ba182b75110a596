/*
 * Backs a popup that filters payslips by date range and payroll type. Its dates start at one year
 * ago and now. Applying rejects a start that is not earlier than the end. Otherwise it sends a
 * filter to INominaService and stores the returned list in AppData.Current.MisNominas, where other
 * code can read it, then closes the popup. Closing pops the popup without changing the data.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using IntranetAlvatec.Resx;

namespace IntranetAlvatec.ViewModels.Nominas
{
    public class NominaFilterViewModel : ViewModelBase
    {
        public string TipoNomina { get; internal set; }

        private DateTime _startDate;
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                SetProperty(ref _startDate, value);
            }
        }

        private DateTime _endDate;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                SetProperty(ref _endDate, value);
            }
        }

        public ICommand CerrarFiltroCommand => new Command(CerrarFiltroCommandExecute);
        public ICommand AplicarFiltroCommand => new Command(AplicarFiltroCommandExecute);

        private async void CerrarFiltroCommandExecute()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private async void AplicarFiltroCommandExecute()
        {
            // Equal dates are rejected too. Because both defaults carry the time of day, the
            // default range is always valid.
            if (StartDate >= EndDate)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.startdate_gt_enddate, AppResources.ok);
                return;
            }
            INominaService nominaSvc = ViewModelLocator.Resolve<INominaService>();
            var filter = new NominaFilterApiModel();
            filter.SetFecIni(StartDate);
            filter.SetFecFin(EndDate);
            filter.TpNomina = TipoNomina;
            var nominas = await nominaSvc.Filtro(filter);
            // A null response stores null, not an empty list.
            AppData.Current.MisNominas = nominas?.ListadoNominas;

            // The popup is popped only when the stack has entries, so PopAsync is never called on
            // an empty stack.
            if (PopupNavigation.Instance.PopupStack?.Count > 0)
                await PopupNavigation.Instance.PopAsync();
        }

        public NominaFilterViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            TAG = "NominaFilter";
            Logger.Current.LogIntranet(TAG);

            StartDate = DateTime.Now.AddYears(-1);
            EndDate = DateTime.Now;

        }

    }
}
