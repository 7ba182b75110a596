/*
 * Shows the details of one on-demand shift (`TurnoOnDemand`) bound to a view model. The
 * constructor resolves the view model, builds the page, initializes the view model and passes it
 * the shift. Page lifecycle events are forwarded to the view model. `DialogResult` is reset to
 * false each time the page appears and set to true on a back press.
 */
using System;
using IntranetAlvatec.Interfaces;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.Cuadrante;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Cuadrante
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuadranteOnDemandDetailPage : ContentPage
    {
        #region Public Types

        public CuadranteOnDemandDetailViewModel ViewModel { get; set; }

        #endregion Public Types

        #region Private Types

        private int notificationNumber = 0;

        #endregion Private Types

        #region Public Contructores

        public CuadranteOnDemandDetailPage(TurnoOnDemand turno)
        {
            ViewModel = ViewModelLocator.Resolve<CuadranteOnDemandDetailViewModel>();
            // Routing through `SendBackButtonPressed` reaches `OnBackButtonPressed`, so a back
            // request from the view model also sets `DialogResult`.
            ViewModel.BackPressed += (s, e) => { SendBackButtonPressed(); };
            InitializeComponent();
            // Must follow `InitializeComponent`, which assigns the named `contactos` element.
            BindableLayout.SetItemTemplate(contactos, new DataTemplate(new ContactoTemplate().LoadDataTemplate));
            ViewModel.Initialize();
            ViewModel.CurrentSelectedDay = DateTime.Now;
            ViewModel.Turno = turno;
            BindingContext = ViewModel;
        }

        #endregion Public Contructores

        #region Private functions

        private void SendNotification()
        {
            INotificationManager notificationManager = DependencyService.Get<INotificationManager>();
            // The counter lives for the page's lifetime, so successive calls produce titles #1, #2
            // and so on.
            notificationNumber++;
            String title = $"Local Notification #{notificationNumber}";
            string message = $"You have now received {notificationNumber} notifications!";
            notificationManager.SendNotification(title, message, DateTime.Now.AddSeconds(3));
        }

        #endregion Private functions

        #region Public functions

        protected override void OnAppearing()
        {
            // `IsBusy` stays true only while the view model's appearing logic runs.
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
            // Set before calling the base method, so it is true whatever the base returns.
            ViewModel.DialogResult = true;
            return base.OnBackButtonPressed();
        }

        #endregion
    }
}
