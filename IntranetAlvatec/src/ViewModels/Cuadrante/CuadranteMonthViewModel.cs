/*
 * Drives the month view of the employee's schedule, which is shown in a CalendarPro control. The
 * schedule is cached in AppData.MiCuadrante and downloaded again only when the cache is empty or a
 * refresh is forced; its availability entries are trimmed to today or later. A popup lets the user
 * switch to the agenda view or start adding availability. Adding runs through an options page and
 * then a CalendarDispoPage, after which the month view reloads from the server and restores the
 * month and company tab.
 */
using Autofac;
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.Cuadrante;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels.Cuadrante
{
    public class CuadranteMonthViewModel : ViewModelBase
    {
        TabCalendarItem _currentItem;
        public Dictionary<int, CuadranteApiModel> Cuadrantes { get; set; }

        public TabCalendarItem CurrentItem
        {
            get => _currentItem;
            set => SetProperty(ref _currentItem, value);
        }

        /// <summary>
        /// The calendar control is passed in and kept in Calendar for every later load and
        /// selection.
        /// </summary>
        public CuadranteMonthViewModel(INavigationService _navigationService, CalendarPro calendar) : base(_navigationService)
        {
            TAG = "CuadranteMonth";
            CrossBase<Logger>.Current.LogIntranet(TAG);
            Calendar = calendar;
        }

        public ICommand LoadCalendarCommand => new Command(LoadCalendarCommandExecuted);

        public DateTime CurrentMonth { get; set; }

        public CalendarPro Calendar { get; set; }

        public override void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
        }

        public async Task UpdateMonthView(bool forceUpdate = false)
        {
            // Downloads when nothing is cached or a refresh is forced. The single | evaluates both
            // operands, which gives the same result as || here.
            if (CrossBase<AppData>.Current.MiCuadrante == null | forceUpdate)
            {
                var cuadrante = await DownloadCuadrante();
                if (cuadrante != null)
                {
                    // Only availability from today onward is kept, so entries for yesterday are
                    // dropped from the cache.
                    cuadrante.ListaDisponibilidad = cuadrante.ListaDisponibilidad.Where(x => x.StartTime.AlvatecStringToDateTime().Date >= DateTime.Now.Date).ToList();
                }
                CrossBase<AppData>.Current.MiCuadrante = cuadrante;
            }

            // With nothing cached and no forced refresh, the user sees an error and this page is
            // popped.
            if (CrossBase<AppData>.Current.MiCuadrante != null | forceUpdate)
            {
                Calendar.LoadCuadrante(CrossBase<AppData>.Current.MiCuadrante);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.no_calendar_items, AppResources.accept);
                navigationService.Pop(false);
            }
        }

        private async void LoadCalendarCommandExecuted()
        {
            var today = DateTime.Now;

            var isCurrentOrLaterMonth = true;

            // A month counts as past when its year is earlier, or when the year matches and its
            // month is earlier. Only the current or a later month offers the availability option,
            // and only if the config enables it.
            if (CurrentMonth.Year < today.Year || (CurrentMonth.Year == today.Year && CurrentMonth.Month < today.Month))
            {
                isCurrentOrLaterMonth = false;
            }

            var popup = new CuadrantePopup(isCurrentOrLaterMonth && CrossBase<AppCfg>.Current.ENABLE_DISPONIBILIDAD);

            popup.Disappearing += (s, a) =>
            {
                // Nothing happens unless the popup closed with a result.
                if (!popup.ViewModel.DialogResult) { return; }

                switch (popup.ViewModel.VistaSeleccionada)
                {
                    // The month view is already on screen, so nothing is done.
                    case CuadrantePopupViewModel.VistaCuadrante.Mes: 
                        break;

                    case CuadrantePopupViewModel.VistaCuadrante.Agenda:
                        navigationService.NavigateTo<CuadranteAgendaViewModel>(null);
                        break;

                    case CuadrantePopupViewModel.VistaCuadrante.Disponibilidad:
                        LoadOptionsPage();
                        break;
                }
            };

            await PopupNavigation.Instance.PushAsync(popup);
        }

        private async Task<CuadranteApiModel> DownloadCuadrante()
        {
            // The schedule range comes from the employee profile. This call is outside the try, so
            // its exceptions reach the caller.
            var personalInfo = await ViewModelLocator.Resolve<IProfileService>().GetEmployeeProfile();
            var startDate = personalInfo.FechaInicioCuadrante;
            var endDate = personalInfo.FechaFinCuadrante;
            try
            {
                return await ViewModelLocator.Resolve<ICuadranteService>().GetCuadrante(startDate, endDate);
            }
            catch (Exception e)
            {
                CrossBase<Logger>.Current.WriteException(e);
                // After telling the user, null is returned, and UpdateMonthView stores that null
                // in the cache.
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
                return null;
            }
        }

        public void RefreshCalendar(string companyCode)
        {
            try
            {
                IsBusy = true;
                // Re-selects the current month so the calendar redraws. The finally block clears
                // IsBusy even if this call throws.
                Calendar.SelectMonth(CurrentMonth);
                IsBusy = false;
            }
            catch (Exception e)
            {
                CrossBase<Logger>.Current.WriteException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void LoadOptionsPage()
        {
            // Two steps: the options page picks the hours, then CalendarDispoPage is opened on the
            // current month.
            var page = new CalendarOptionsPage();
            IsBusy = true;
            page.Disappearing += async (s, args) =>
            {
                IsBusy = true;
                // If the options page was not confirmed, the month calendar's options and selected
                // days are cleared and the flow stops.
                if (!page.ViewModel.IsOK)
                {
                    Calendar.Options = null;
                    Calendar.ClearSelectedDays();
                    IsBusy = false;
                    return;
                }
                var monthCalendar = Calendar;
                var cal = new CalendarDispoPage(CurrentMonth);
                cal.IsBusy = true;
                cal.ViewModel.IsBusy = true;
                cal.ViewModel.Calendar.Options = page.ViewModel;
                // The day picker starts on the same company tab and schedule as the month
                // calendar.
                cal.ViewModel.CompanyCode = monthCalendar.ActiveCompanyCode;
                cal.ViewModel.Calendar.ClearSelectedDays();
                cal.ViewModel.Calendar.LoadCuadrante(monthCalendar.cuadrante);
                cal.Disappearing += async (sender, a) =>
                {
                    IsBusy = false;
                    // The active company is read before the reload so the same tab can be selected
                    // again afterwards.
                    var idCompany = cal?.ViewModel?.Calendar?.ActiveCompanyCode;
                    try
                    {
                        // Forces a fresh download, then re-selects the month and the saved tab.
                        await UpdateMonthView(true);
                        Calendar.SelectMonth(CurrentMonth);
                        Calendar.SelectTab(idCompany);
                    }
                    catch (Exception ex)
                    {
                        await DialogService.ShowDialog(string.Empty, AppResources.load_data_error, AppResources.accept, null, true);
                        CrossBase<Logger>.Current.WriteException(ex);
                        // If the reload fails, the user is told and navigation goes back.
                        ViewModelLocator.Resolve<INavigationService>().NavigateBack();
                    }
                    IsBusy = false;
                };
                navigationService.Push(cal, false);
                cal.IsBusy = false;
                cal.ViewModel.IsBusy = false;
                IsBusy = true;
            };

            navigationService.Push(page, false);

            IsBusy = true;
        }
    }
}
