/*
 * Xamarin.Forms page for one day's shifts: the constructor resolves its view model, passes in the
 * shift list, day and company code, then splits the shifts into availability entries and ordinary
 * shifts before binding. Lifecycle overrides forward to the view model, and DialogResult ends up
 * true only when the page is left by the back button.
 */
using System;
using System.Collections.Generic;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.Cuadrante;
using Xamarin.Forms;

namespace IntranetAlvatec.Views.Cuadrante
{
    public partial class CuadranteDetailPage : ContentPage
    {
        public CuadranteDetailViewModel ViewModel { get; set; }

        public CuadranteDetailPage(List<Turno> turnos, DateTime currentDay, string companyCode)
        {
            ViewModel = ViewModelLocator.Resolve<CuadranteDetailViewModel>();
            // Lets the view model trigger this page's back navigation, which also sets
            // DialogResult through OnBackButtonPressed.
            ViewModel.BackPressed += (s, e) => SendBackButtonPressed();
            InitializeComponent();

            ViewModel.ListaCompleta = turnos;
            ViewModel.CurrentSelectedDay = currentDay;
            ViewModel.IdCompany = companyCode;

            OrganizarTurnos(ViewModel.ListaCompleta);

            BindingContext = ViewModel;
        }

        /// <summary>
        /// The parameter is ignored: the page starts with no shifts, the current time and a null
        /// company code.
        /// </summary>
        public CuadranteDetailPage(object parameter) : this(new List<Turno>(), DateTime.Now, null)
        {
        }

        protected override void OnAppearing()
        {
            ViewModel.IsBusy = true;
            ViewModel.OnAppearing(this);
            ViewModel.DialogResult = false;
            ViewModel.IsBusy = false;
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.DialogResult = true;
            return base.OnBackButtonPressed();
        }

        #region Methods

        private void OrganizarTurnos(List<Turno> turnos)
        {
            ViewModel.Initialize();

            for (int i = 0; i < turnos.Count; i++)
            {
                ViewModel.Today = turnos[i].GetDate(turnos[i].StartDateTime);
                // Overwritten on each pass, so the last shift's values remain; an empty list keeps
                // the constructor's company code.
                ViewModel.IdCompany = turnos[i].IdCompany;
                if (turnos[i].ShiftType.ToLower() == "disponibilidad")
                {
                    ViewModel.Disponibilidad.Add(turnos[i]);
                }
                else
                {
                    ViewModel.Turnos.Add(turnos[i]);
                }
            }

            // The add button shows only while fewer than two availability entries exist: one entry
            // shows it, two hide it.
            ViewModel.ShowAddDisponibilidadButton = ViewModel.Disponibilidad.Count < 2;
        }

        #endregion
    }
}
