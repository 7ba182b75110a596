/*
 * Backs the page for one day of the schedule, where the employee's availability slots for one
 * company are listed, added, edited and deleted. Turnos holds the day's shifts and Disponibilidad
 * holds the availability slots. Each change is applied to Disponibilidad first, then the whole
 * list is posted through ICuadranteService, and a null response undoes the local change. Add and
 * edit open a CalendarOptionsPage and do their work in its Disappearing handler, once the user has
 * picked the hours. When this page disappears, the slots are written back into the cached schedule
 * in AppData.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.Cuadrante;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels.Cuadrante
{
    public class CuadranteDetailViewModel : ViewModelBase
    {
        bool _showAddDisponibilidadButton;
        bool _showDisponibilidad;
        /// <summary>
        /// Set to true only by GoBackCommandExecute, just before navigating back.
        /// </summary>
        public bool DialogResult { get; set; } = false;
        public bool IsAvalabilityEnabled => CrossBase<AppCfg>.Current.ENABLE_DISPONIBILIDAD;

        #region " Commands "

        public ICommand AddDisponibilidadCommand => new Command(AddDisponibilidadCommandExecuted);
        public ICommand EditCommand => new Command<Turno>((item) => EditCommandExecuted(item));
        public ICommand DeleteCommand => new Command<Turno>((item) => DeleteCommandExecuted(item));
        public ICommand LocationTappedCommand => new Command<Turno>((item)=>LocationTappedCommandExecuted(item));

        private async void LocationTappedCommandExecuted(Turno turno)
        {
            try
            {
                // LatitudeCenter and LongitudeCenter are read with .Value, so a slot without
                // coordinates throws here, and the catch below logs that instead of opening the
                // map.
                var location = new Location(turno.LatitudeCenter.Value, turno.LongitudeCenter.Value);
                // Opens the device map app at the slot's point, with driving directions.
                var options = new MapLaunchOptions { NavigationMode = NavigationMode.Driving };
                await Map.OpenAsync(location, options);
            }
            catch (Exception ex) { CrossBase<Logger>.Current.WriteException(ex); }
        }

        /// <summary>
        /// Asks for confirmation, then removes the slot locally before posting the remaining list,
        /// so the server receives the list without it. A rejected delete puts the slot back.
        /// </summary>
        private async void DeleteCommandExecuted(Turno item)
        {
            var answer = await DialogService.ShowDialog(string.Empty, AppResources.availability_erase_confirmation, AppResources.accept, AppResources.cancel);

            if (answer != DialogService.Response.Confirm)
                return;

            Disponibilidad.Remove(item);

            // The whole remaining list is converted with the employee id, the company and the
            // selected day, and sent in one request.
            var result = await ViewModelLocator.Resolve<ICuadranteService>().PostDisponibilidad(this.Disponibilidad.ToList().TurnosToCuadrante(CrossBase<AppCfg>.Current.IdEmpleado, IdCompany, CurrentSelectedDay));

            if (result is null)
            {
                Disponibilidad.Add(item);
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
            }

            // Recomputed in both outcomes, because a successful delete can bring the count below
            // the limit of two.
            UpdateAddDisponibilidadButton();
        }

        private void EditCommandExecuted(Turno item)
        {
            // Editing keeps the slot's day and changes only its hours, so the dialog opens with
            // the slot's current start and end times.
            var page = new CalendarOptionsPage();

            page.ViewModel.DiaCompleto = false;

            page.ViewModel.HoraInicio = item.GetHora(item.StartDateTime);
            page.ViewModel.HoraFin = item.GetHora(item.EndDateTime);

            // Runs when the options page closes, and nothing changes unless IsOK is set.
            page.Disappearing += async (sender, arg) =>
            {
                if (page.ViewModel.IsOK)
                {
                    var index = Disponibilidad.IndexOf(item);
                    var tempItem = Disponibilidad[index];
                    // The old times are kept so they can be restored if the post fails.
                    var oldStartDateTime = item.StartDateTime;
                    var oldEndDateTime = item.EndDateTime;
                    item.StartDateTime = (item.GetDate(item.StartDateTime) + page.ViewModel.HoraInicio).ToAlvatecDateTimeString();
                    // The end time takes its date from the StartDateTime that was just updated, so
                    // both ends stay on the slot's day. For example, editing a slot on day D to
                    // 09:00–13:00 gives D 09:00 and D 13:00.
                    item.EndDateTime = (item.GetDate(item.StartDateTime) + page.ViewModel.HoraFin).ToAlvatecDateTimeString();

                    // The edited slot is taken out of its position and added again at the end,
                    // which raises change notifications for the list.
                    Disponibilidad.RemoveAt(index);
                    Disponibilidad.Add(item);

                    var result = await ViewModelLocator.Resolve<ICuadranteService>().PostDisponibilidad(Disponibilidad.ToList().TurnosToCuadrante(CrossBase<AppCfg>.Current.IdEmpleado, IdCompany));

                    // A null result means the post failed: the edited slot is removed and tempItem
                    // is added back with its old times.
                    if (result is null)
                    {
                        Disponibilidad.Remove(item);
                        tempItem.StartDateTime = oldStartDateTime;
                        tempItem.EndDateTime = oldEndDateTime;
                        Disponibilidad.Add(tempItem);
                        await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.can_not_coincide_availability, AppResources.ok);
                    }
                    else
                    {
                        await DialogService.ShowDialog(string.Empty, AppResources.availability_modify, AppResources.accept);
                    }

                    UpdateAddDisponibilidadButton();
                }
            };

            navigationService.Push(page, false);
        }

        private void AddDisponibilidadCommandExecuted()
        {
            var page = new CalendarOptionsPage();

            // Both hours start at zero, so the dialog opens with no time chosen.
            page.ViewModel.HoraInicio = TimeSpan.FromSeconds(0);
            page.ViewModel.HoraFin = TimeSpan.FromSeconds(0);

            page.Disappearing += async (sender, arg) =>
            {
                if (page.ViewModel.IsOK)
                {
                    var item = new Turno()
                    {
                        ShiftType = "DISPONIBILIDAD",
                        IdCompany = this.IdCompany,
                    };

                    // A new slot is not placed in the past. If the selected day is before Today,
                    // for example yesterday, the slot goes on Today instead.
                    var currentDay = CurrentSelectedDay < Today ? Today : CurrentSelectedDay;

                    item.StartDateTime = (currentDay.Date + page.ViewModel.HoraInicio).ToAlvatecDateTimeString();
                    item.EndDateTime = (currentDay.Date + page.ViewModel.HoraFin).ToAlvatecDateTimeString();

                    // Each of the day's shifts is checked against the chosen hours. The first one
                    // that GetDisponibilidad rejects stops the add before anything is posted, and
                    // IsBusy is cleared.
                    foreach (var t in Turnos)
                    {
                        if (!t.GetDisponibilidad(page.ViewModel.HoraInicio, page.ViewModel.HoraFin))
                        {
                            await DialogService.ShowDialog(string.Empty, AppResources.can_not_coincide_availability, AppResources.ok);
                            IsBusy = false;
                            return;
                        }
                    }

                    try
                    {
                        // Added locally first so the posted list includes it, and removed again if
                        // the response is null.
                        Disponibilidad.Add(item);

                        var response =await ViewModelLocator.Resolve<ICuadranteService>().PostDisponibilidad(Disponibilidad.ToList().TurnosToCuadrante(CrossBase<AppCfg>.Current.IdEmpleado, IdCompany));

                        if (response is null)
                        {
                            Disponibilidad.Remove(item);
                            await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.can_not_coincide_availability, AppResources.ok);
                        }
                        else
                        {
                            await DialogService.ShowDialog(string.Empty, AppResources.availability_success, AppResources.accept);
                        }

                        UpdateAddDisponibilidadButton();
                        // Raised for the Disponibilidad property itself, in addition to the
                        // collection's own change events.
                        OnPropertyChanged(nameof(Disponibilidad));
                    }
                    catch (Exception e) { CrossBase<Logger>.Current.WriteException(e); }
                }
                // Clears the busy flag set before the push, whether or not the dialog was
                // confirmed.
                IsBusy = false;
            };

            // Busy while the options page is open, so GoBackCommandExecute ignores back presses
            // until the handler above clears the flag.
            IsBusy = true;
            navigationService.Push(page, false);
        }
        #endregion " Commands "

        public List<Turno> ListaCompleta { get; set; }

        public DateTime Today { get; set; }

        public DateTime CurrentSelectedDay { get; set; }

        public string IdCompany { get; set; }

        public bool ShowAddDisponibilidadButton
        {
            get => _showAddDisponibilidadButton; set => SetProperty(ref _showAddDisponibilidadButton, value);
        }

        public bool ShowDisponibilidad
        {
            get => _showDisponibilidad; set => SetProperty(ref _showDisponibilidad, value);
        }
        public bool IsAvailabilityEnabled => CrossBase<AppCfg>.Current.ENABLE_DISPONIBILIDAD;

        public List<Turno> Turnos { get; set; } = new List<Turno>();

        public ObservableCollection<Turno> Disponibilidad { get; set; } = new ObservableCollection<Turno>();

        public CuadranteDetailViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            TAG = "CuadranteDetail";
            Initialize();
        }

        public void UpdateAddDisponibilidadButton()
        {
            // At most two slots per day can be added: with 0 or 1 slots the add button is shown,
            // and with 2 it is hidden.
            ShowAddDisponibilidadButton = Disponibilidad.Count < 2;
        }

        public override void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
            // Availability is shown only when the selected day is today or later.
            ShowDisponibilidad = CurrentSelectedDay.Date >= DateTime.Now.Date;
        }

        public void Initialize()
        {
            // Empties both lists. The constructor calls this method.
            Turnos.Clear();
            Disponibilidad.Clear();
        }

        public override void GoBackCommandExecute()
        {
            // Ignores back presses while busy. Because IsBusy is set below, a second press before
            // navigation finishes is also ignored.
            if (IsBusy)
                return;

            DialogResult = true;
            IsBusy = true;
            OnBackPressed();
        }

        /// <summary>
        /// Writes the local slots back to the cached schedule. The old entries for this company on
        /// the selected day are removed first so the re-add does not duplicate them.
        /// </summary>
        public override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // Matching is on company and on the date part of StartTime against the selected
                // day.
                CrossBase<AppData>.Current.MiCuadrante.ListaDisponibilidad.RemoveAll(x => x.IdCompany == IdCompany && x.GetDate(x.StartTime) == CurrentSelectedDay.Date);
                foreach (var item in Disponibilidad)
                {
                    CrossBase<AppData>.Current.MiCuadrante.ListaDisponibilidad.Add(new Disponibilidad { IdCompany = item.IdCompany, StartTime = item.StartDateTime, EndTime = item.EndDateTime });
                }
            }
            catch (Exception e)
            {
                CrossBase<Logger>.Current.WriteException(e);
            }
        }
    }
}
