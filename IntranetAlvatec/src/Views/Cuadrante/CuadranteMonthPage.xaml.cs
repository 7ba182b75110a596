/*
 * Shows a month calendar of schedule entries and lets the user open a detail page for any picked
 * day. The constructor builds the view model around the calendar control and wires two calendar
 * events: a picked day pushes a detail page, and a month change updates the view model's current
 * month. Each time the page appears it reloads the month view, and it returns to the previous page
 * if loading fails. The hardware back button is swallowed, so leaving the page goes through
 * navigation.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels.Cuadrante;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Cuadrante
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CuadranteMonthPage
    {
        #region Private Properties

        /// <summary>
        /// Cuadrante Month View Model
        /// </summary>
        CuadranteMonthViewModel ViewModel;

        /// <summary>
        /// Primera carga
        /// </summary>
        bool _firstLoading;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CuadranteMonthPage" /> class.
        /// </summary>
        public CuadranteMonthPage(string pageTitle)
		{
			// Set before anything else so that the informational dialog in OnAppearing is shown
			// only on the first appearance of this page instance.
			_firstLoading = true;
            this.InitializeComponent();

            // The calendar control exists only after InitializeComponent, so the view model must
            // be built after it.
            ViewModel = new CuadranteMonthViewModel(ViewModels.Base.ViewModelLocator.Resolve<Services.Navigation.INavigationService>(), this.calendar);
            ViewModel.IsBusy = true;
            ViewModel.PageTitle = pageTitle;
            ViewModel.CurrentMonth = System.DateTime.Now;

            this.calendar.DayPicked += (sender, tuple) => 
            {
                // Checks the page's own IsBusy, not the view model's. The flag is cleared as soon
                // as the push is issued, so it only blocks a tap that arrives while this handler
                // is still running.
                if (this.IsBusy)
                {
                    return;
                }

                this.IsBusy = true;
                this.calendar.IsRunning = true;
                // The first tuple item is passed both to GetTurnosDia and to the detail page,
                // together with the view model calendar's active company code.
                var detailPage = new CuadranteDetailPage(this.calendar.cuadrante.GetTurnosDia(tuple.Item1, tuple.Item2), tuple.Item1, ViewModel.Calendar.ActiveCompanyCode);
                // When the detail page closes, the month is reloaded and the calendar returns to
                // the picked day, so changes made there show on return. A failed reload is logged.
                detailPage.Disappearing += async (object _sender, System.EventArgs args) =>
                {
                    try {
                        await ViewModel.UpdateMonthView(false);
                        ViewModel.Calendar.UpdateViewAsync(tuple.Item1);
                    }
                    catch (System.Exception ex) {
                        CrossBase<Logger>.Current.WriteException(ex);
                    }
                };

                ViewModel.navigationService.Push(detailPage, false);
                this.IsBusy = false;
            };

            this.calendar.MonthChanged += (sender, date) =>
            {
                // Keeps the view model's CurrentMonth in step with the month the user has moved to
                // in the calendar.
                ViewModel.CurrentMonth = date;
            };

            CrossBase<AppData>.Current.MiCuadrante = null;

            ViewModel.IsBusy = true;
            this.BindingContext = ViewModel;
        }

        #endregion

        void Page_Disappearing(object sender, System.EventArgs e)
        {
        }

		protected async override void OnAppearing()
		{
            if (_firstLoading)
            {
                _firstLoading = false;
                // The discarded task means the dialog is not awaited, so loading the month
                // continues while it is open.
                _ = DialogService.ShowDialog(string.Empty, AppResources.schedule_informative_message, AppResources.accept);
            }

            ViewModel.IsBusy = true;
            ViewModel.OnAppearing(this);

			try {
                await ViewModel.UpdateMonthView(false);
                // Repoints the page's calendar field at the view model's calendar once loading has
                // succeeded.
                this.calendar = ViewModel.Calendar;
            }
			catch (System.Exception ex) {
                // On failure the user sees an error first, then the exception is logged and the
                // page navigates back.
                await DialogService.ShowDialog(string.Empty, AppResources.load_data_error, AppResources.accept);
                CrossBase<Logger>.Current.WriteException(ex);
                ViewModels.Base.ViewModelLocator.Resolve<Services.Navigation.INavigationService>().NavigateBack();
			}

			// Reached after both a successful load and a failed one, so the busy state is always
			// cleared.
			ViewModel.IsBusy = false;
		}

		protected override bool OnBackButtonPressed() {
			// Returning true consumes the hardware back press.
			return true;
        }

		private void GoBackHeader_MoreButtonClicked(object sender, System.EventArgs e)
		{
			// Reloads the calendar through the view model's command, which takes no parameter.
			ViewModel.LoadCalendarCommand.Execute(null);
		}
	}
}
