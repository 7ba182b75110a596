/*
 * Holds the state of a popup where the user picks one of three schedule views. Each view command
 * stores its choice in VistaSeleccionada and closes the popup with DialogResult true, while the
 * close command pops it with DialogResult false.
 */
using IntranetAlvatec.ViewModels.Base;
using FFImageLoading.Forms;
using IntranetAlvatec.Services.Navigation;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using IntranetAlvatec.Helpers;

namespace IntranetAlvatec.Views.Cuadrante
{
    /// <summary>
    /// Modelo de exibição do pop-up de detalhes do filtro do cuadrante .
    /// </summary>
    public class CuadrantePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Mostra campo de disponibilidad?
        /// </summary>
        public bool ShowDisponibilidad { get; set; }

        /// <summary>
        /// Tipo de vista cuadrante
        /// </summary>
        public VistaCuadrante VistaSeleccionada { get; set; }

        /// <summary>
        /// These expression-bodied properties build a new Command object on every read.
        /// </summary>
        public ICommand  ViewAgendaCommand => new Command(ViewAgendaCommandExecuted);

        public ICommand  ViewMonthCommand => new Command(ViewMonthCommandExecuted);

        public ICommand  ViewAvailabilityCommand => new Command(ViewAvailabilityCommandExecuted);

        public ICommand  CerrarFiltroCommand => new Command(CerrarFiltroCommandExecute);

        private async void CerrarFiltroCommandExecute()
        {
            // DialogResult starts as true, so cancelling must set false explicitly or a dismissal
            // would look like a selection.
            DialogResult = false;
            await PopupNavigation.Instance.PopAsync(true);
        }


        private void ViewAgendaCommandExecuted()
        {
            VistaSeleccionada = VistaCuadrante.Agenda;
            Exit(true);
        }

        private void ViewMonthCommandExecuted()
        {
            VistaSeleccionada = VistaCuadrante.Mes;
            Exit(true);
        }

        private void ViewAvailabilityCommandExecuted()
        {
            VistaSeleccionada = VistaCuadrante.Disponibilidad;
            Exit(true);
        }

        /// <summary>
        /// Stays true unless the close command runs.
        /// </summary>
        public bool DialogResult { get; set; } = true;

        public CuadrantePopupViewModel(INavigationService _navigationService) : base(_navigationService)
        {            
        }

        private async void Exit(bool dialogResult)
        {
            // The result is set before the popup is popped, so it is already final when the popup
            // leaves the PopupNavigation stack.
            DialogResult = dialogResult;
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Agenda is the first member, so it is the default when no view was chosen.
        /// </summary>
        public enum VistaCuadrante
        {
            Agenda,
            Mes,
            Disponibilidad
        }

    }
}
