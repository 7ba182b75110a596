/*
 * Shows the shifts of the current schedule held in AppData.Current.MiCuadrante, with one tab per
 * company. CargarCuadrante builds the tabs from the distinct company ids the first time it finds
 * none. It then replaces Turnos with that company's shifts, sorted by start. A tab click deselects
 * every tab, selects the tapped one or the first, records TabId and reloads. A day tap gathers all
 * shifts for that date from ConDisponibilidad() across companies and opens the detail page when
 * there are any.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.Cuadrante;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels.Cuadrante
{
    public class CuadranteAgendaViewModel : ViewModelBase
    {

        List<Turno> _turnos;
        public List<Turno> Turnos
        {
            get
            {
                return _turnos;
            }
            set
            {
                SetProperty(ref _turnos, value);
            }
        }
        string _tabId;
        public string TabId
        {
            get
            {
                return _tabId;
            }
            set
            {
                SetProperty(ref _tabId, value);
            }
        }

        List<TabCalendarItem> _tabs;
        public List<TabCalendarItem> Tabs
        {
            get
            {
                return _tabs;
            }
            set
            {
                SetProperty(ref _tabs, value);
            }
        }

        public ICommand TabClickCommand => new Command<TabCalendarItem>(item => TabClickCommandExecuted(item));
        public ICommand DayTappedCommand => new Command<Turno>(item => DayTappedCommandExecuted(item));

        /// <summary>
        /// The detail page receives the day's full shift list, the date and the tapped shift's
        /// company id, in that order.
        /// </summary>
        private void DayTappedCommandExecuted(Turno item)
        {
            // Get all turns for date
            var tappedDayTurnos = AppData.Current.MiCuadrante.ConDisponibilidad().GetTurnosDia(item.GetDate(item.StartDateTime));
            if (tappedDayTurnos.Any())
            {
                navigationService.NavigateToPage<CuadranteDetailPage>(tappedDayTurnos, item.GetDate(item.StartDateTime), item.IdCompany);
            }

        }

        private void TabClickCommandExecuted(TabCalendarItem item)
        {
            try
            {
                // ToList gives Tabs a new list instance holding the same, now deselected, items.
                Tabs = Tabs.Set(x => { x.Selected = false; }).ToList();
                if (item == null)
                {
                    // A null parameter falls back to the first tab. If Tabs is empty, First
                    // throws, and the exception is logged below.
                    item = Tabs.First();
                }
                item.Selected = true;
                TabId = item.Id;
                CargarCuadrante(item.Id);
            }
            catch (Exception e)
            {
                Logger.Current.WriteException(e);
            }
        }

        public CuadranteAgendaViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            Turnos = new List<Turno>();
            Tabs = new List<TabCalendarItem>();
        }

        public void CargarCuadrante(string id)
        {
            try
            {
                CuadranteApiModel cuadranteData = AppData.Current.MiCuadrante;


                // The constructor sets an empty list, so the first call always builds the tabs.
                // Later calls keep the existing tabs and their selection.
                if (Tabs == null || Tabs.Count < 1)
                {
                    var compList = cuadranteData.ListaTurnos.Select(x => x.IdCompany).Distinct();
                    var tabs = new List<TabCalendarItem>();
                    foreach (var item in compList)
                    {
                        // FirstOrDefault always finds a match here, because item came from the
                        // same list. A null company name falls back to the id as the tab label.
                        var comp = cuadranteData.ListaTurnos.FirstOrDefault(x => x.IdCompany == item).Company ?? item;
                        tabs.Add(new TabCalendarItem
                        {
                            Id = item,
                            Selected = false,
                            Name = comp
                        });
                    }
                    // If ListaTurnos is empty, First throws before Turnos is assigned, so the
                    // previous shifts remain and the error is only logged.
                    tabs.First().Selected = true;
                    Tabs = tabs;
                }


                // An id that matches no company yields an empty list rather than an error.
                Turnos = cuadranteData.ListaTurnos.Where(x => x.IdCompany == id).OrderBy(x => x.GetDateTime(x.StartDateTime)).ToList();
            }
            catch (Exception e)
            {
                Logger.Current.WriteException(e);
            }
        }


    }
}
