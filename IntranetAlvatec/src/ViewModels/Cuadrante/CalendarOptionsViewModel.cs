/*
 * Holds the options of a calendar time-range dialog: a start and an end time, which default to
 * 00:00 and 23:59, and a full-day flag. Accepting replaces the times with the full-day range when
 * DiaCompleto is set. It then shows an alert if the start is later than the end, or sets IsOK and
 * pops the page without animation. Closing pops the page with IsOK set to false. IsOK is always
 * set before the pop, so code that runs after the page closes can tell acceptance from
 * cancellation.
 */
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Classes;
using Xamarin.Essentials;

namespace IntranetAlvatec.ViewModels.Cuadrante
{
    public class CalendarOptionsViewModel : ViewModelBase
    {
        public string TipoNomina { get; internal set; }
        public bool DiaCompleto { get; set; } = false;
        /// <summary>
        /// Derived on every read. DiaCompleto is a plain auto-property, so changing it raises no
        /// change notice for either property.
        /// </summary>
        public bool NoEsCompleto { get { return !DiaCompleto; } }
        private TimeSpan _horaInicio = new TimeSpan(00, 00, 00);
        public TimeSpan HoraInicio
        {
            get { return _horaInicio; }
            set { SetProperty(ref _horaInicio, value); }
        }

        private TimeSpan _horaFin = new TimeSpan(23, 59, 00);
        public TimeSpan HoraFin
        {
            get { return _horaFin; }
            set { SetProperty(ref _horaFin, value); }
        }

        public bool IsOK { get; set; } = false;

        public bool IsAvailabilityEnabled { get { return AppCfg.Current.ENABLE_DISPONIBILIDAD; } }

        /// <summary>
        /// Each get of these properties builds a new Command instance.
        /// </summary>
        public ICommand AceptarCommand => new Command(AceptarCommandExecuted);
        public ICommand CerrarFiltroCommand => new Command(CerrarFiltroCommandExecute);

        void CerrarFiltroCommandExecute()
        {
            // The IsBusy guard ignores repeated taps while the close is in progress.
            if (IsBusy)
                return;
            IsBusy = true;
            IsOK = false;
            navigationService.Pop(false);
            IsBusy = false;
        }

        public override void OnAppearing(object navigationContext)
        {
        }

        public CalendarOptionsViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            TAG = "CalendarOptions";
            Logger.Current.LogIntranet(TAG);
        }
        async void AceptarCommandExecuted()
        {
            if (DiaCompleto)
            {
                HoraInicio = new TimeSpan(00, 00, 00);
                // A full day is stored as 00:00:00 to 23:59:59, 59 seconds past the 23:59 default,
                // so whole seconds are included.
                HoraFin = new TimeSpan(23, 59, 59);
            }
            // The comparison is strict, so equal times are accepted. For example, 18:00 to 09:00
            // shows the error and keeps the page open.
            if (HoraInicio > HoraFin)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.startdate_greater_enddate, AppResources.ok);
            }
            else
            {
                IsOK = true;
                navigationService.Pop(false);
            }
        }
    }
}
