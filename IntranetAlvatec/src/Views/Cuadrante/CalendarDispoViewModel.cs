/*
 * Collects the days picked on the availability calendar and, on accept, posts them as availability
 * shifts for the company in CompanyCode. Each picked day contributes the slots already stored for
 * that company on that date, plus one new slot built from the calendar options' start and end
 * hours. The whole list is converted and sent through the schedule service. Calendar and
 * CompanyCode must be set before the accept command runs, because the command reads both.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.Views.Cuadrante
{
    /// <summary>
    /// Availability calendar: the days picked on the month get the hours chosen on the options page
    /// for the company shown, added to the slots those days already have.
    /// </summary>
    public class CalendarDispoViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds picked days as dates without time, so that Remove in DayPicked matches a second
        /// pick of the same day.
        /// </summary>
        private readonly List<DateTime> _dias = new List<DateTime>();

        public CalendarPro Calendar { get; set; }
        public string CompanyCode { get; set; }

        public ICommand AceptarCommand => new Command(AceptarCommandExecuted);

        public CalendarDispoViewModel(INavigationService navigationService) : base(navigationService)
        {
            TAG = "CalendarDispo";
        }

        public void Initialize()
        {
            _dias.Clear();
        }

        /// <summary>
        /// A second pick of the same day unpicks it; days before today are ignored.
        /// </summary>
        public void DayPicked(DateTime day)
        {
            // Only the date parts are compared, so today itself can still be picked.
            if (day.Date < DateTime.Now.Date)
            {
                return;
            }
            if (!_dias.Remove(day.Date))
            {
                _dias.Add(day.Date);
            }
        }

        private async void AceptarCommandExecuted()
        {
            // IsBusy blocks a second submission while one is in flight, and nothing is sent when
            // no day is picked.
            if (IsBusy || !_dias.Any())
            {
                return;
            }
            IsBusy = true;
            var disponibles = CrossBase<AppData>.Current.MiCuadrante?.ListaDisponibilidad ?? new List<Disponibilidad>();
            var turnos = new List<Turno>();
            foreach (var dia in _dias)
            {
                // Existing slots are sent again along with the new one. For example, a day holding
                // 09:00-13:00 with options of 16:00-20:00 yields two shifts for that date.
                turnos.AddRange(disponibles.Where(x => x.IdCompany == CompanyCode && x.StartTime.AlvatecStringToDateTime().Date == dia)
                    .Select(x => new Turno { ShiftType = "DISPONIBILIDAD", IdCompany = CompanyCode, StartDateTime = x.StartTime, EndDateTime = x.EndTime }));
                turnos.Add(new Turno
                {
                    ShiftType = "DISPONIBILIDAD",
                    IdCompany = CompanyCode,
                    StartDateTime = (dia + Calendar.Options.HoraInicio).ToAlvatecDateTimeString(),
                    EndDateTime = (dia + Calendar.Options.HoraFin).ToAlvatecDateTimeString()
                });
            }
            var response = await ViewModelLocator.Resolve<ICuadranteService>().PostDisponibilidad(turnos.TurnosToCuadrante(CrossBase<AppCfg>.Current.IdEmpleado, CompanyCode));
            IsBusy = false;
            // A null response counts as failure, and the page stays open so the picked days are
            // kept.
            if (response is null)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.can_not_coincide_availability, AppResources.ok);
                return;
            }
            await DialogService.ShowDialog(string.Empty, AppResources.availability_success, AppResources.accept);
            navigationService.Pop(false);
        }
    }
}
