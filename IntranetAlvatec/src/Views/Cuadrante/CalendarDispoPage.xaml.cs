/*
 * Hosts the calendar on which the days of a new availability slot are picked. The constructor
 * resolves the view model, clears its picked days through Initialize and sends each picked day to
 * it. Every time the page appears, it runs the view model's appearing step and then moves the
 * calendar to the requested month.
 */
using System;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Cuadrante
{
    /// <summary>
    /// Month calendar on which the days of a new availability slot are picked.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarDispoPage : ContentPage
    {
        private readonly DateTime _month;

        public CalendarDispoViewModel ViewModel { get; set; }

        public CalendarDispoPage(DateTime month)
        {
            _month = month;
            ViewModel = ViewModelLocator.Resolve<CalendarDispoViewModel>();
            ViewModel.Initialize();
            InitializeComponent();
            // This has to run after InitializeComponent, which creates the calendar control.
            ViewModel.Calendar = calendar;
            calendar.DayPicked += (sender, tuple) => ViewModel.DayPicked(tuple.Item1);
            BindingContext = ViewModel;
        }

        /// <summary>
        /// The parameter is ignored, so the calendar opens on the current month.
        /// </summary>
        public CalendarDispoPage(object parameter) : this(DateTime.Now)
        {
        }

        protected override void OnAppearing()
        {
            ViewModel.OnAppearing(this);
            calendar.SelectMonth(_month);
        }
    }
}
