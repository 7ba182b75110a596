/*
 * Builds a payroll charts page with a bar chart and a pie chart, filled with data from a
 * NominaChartViewModel. The constructor gets the view model, styles both charts, fills the bar
 * chart through the view model, and then binds the page to it. Each time the page appears, the
 * view model is started and the pie chart is filled again. Tapping an option shows one chart's
 * container and hides the other's.
 */
using IntranetAlvatec.Templates;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using System;
using UltimateXF.Widget.Charts;
using UltimateXF.Widget.Charts.Models;
using UltimateXF.Widget.Charts.Models.Component;
using UltimateXF.Widget.Charts.Models.Formatters;
using UltimateXF.Widget.Charts.Models.Legend;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Nominas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NominaChartPage : ContentPage
    {
        NominaChartViewModel ViewModel;
        public NominaChartPage()
        {
            //link the ViewModel
            this.ViewModel = ViewModelLocator.Resolve<NominaChartViewModel>();


            // Creates the barChart and pieChart controls, so all chart setup below must come after
            // this call.
            InitializeComponent();


            //apply the BarChart configuration
            barChart.DescriptionChart.Text = "";
            barChart.DescriptionChart.TextSize = 0;
            barChart.AxisLeft.DrawGridLines = false;
            barChart.AxisLeft.DrawAxisLine = true;
            barChart.AxisLeft.Enabled = true;
            barChart.AxisRight.DrawAxisLine = false;
            barChart.AxisRight.DrawGridLines = true;
            barChart.AxisRight.Enabled = true;
            barChart.XAxis.XAXISPosition = XAXISPosition.TOP;
            barChart.XAxis.Enabled = true;
            barChart.XAxis.DrawGridLines = false;
            // Makes the left axis start at zero rather than at the lowest bar value.
            barChart.AxisLeft.AxisMinimum = 0;

            barChart.Legend = new LegendXF()
            {
                LegendOrientation = LegendOrientation.VERTICAL,
                LegendForm = LegendForm.CIRCLE,
                TextSize = 0,
            };

            barChart.DrawGridBackground = false;

            barChart.Legend.Enabled = false;
            // With the axis at the top, category labels are tilted 68 degrees so long names don't
            // overlap.
            barChart.XAxis.LabelRotationAngle = 68;
            barChart.XAxis.DrawLabels = true;
            // The formatter gets the view model's StackLabels as they are now, and looks up each x
            // position by its index.
            barChart.XAxis.AxisValueFormatter = new TextByIndexXAxisFormatter(ViewModel.StackLabels);

            //configures the bar chart with the nominas entries
            ViewModel.BarChart(barChart);

            //apply the PieChart configuration

            // PieChart description
            var desc = new ChartDescription
            {
                Text = string.Empty
            };

            pieChart.Legend = new LegendXF()
            {
                DrawInsideEnabled = false,
                LegendForm = LegendForm.EMPTY,
                Enabled = false,
                TextSize = 0
            };
            pieChart.DescriptionChart = desc;
            pieChart.DrawCenterText = false;
            pieChart.DrawRoundedSlices = false;

            
            this.BindingContext = ViewModel;


        }

        /// <summary>
        /// The parameter is ignored; the page is built the same way as with no arguments.
        /// </summary>
        public NominaChartPage(object parameter) : this()
        {
        }

        /// <summary>
        /// Refreshes the view when is opened
        /// </summary>
        protected override void OnAppearing()
        {
            IsBusy = true;

            //Initiates the ViewModel
            ViewModel.OnAppearing(this);

            // Runs after ViewModel.OnAppearing, so the pie chart uses the data that call has just
            // loaded.
            ViewModel.RadialChart(pieChart);

            IsBusy = false;

        }

        /// <summary>
        /// Switches between the evolution bar chart and the pie chart
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OptionsSubMenu_OptionSelectionChanged(object sender, TappedEventArgs e)
        {
            // Only the option named by the evolucion resource shows the bar chart; every other
            // option shows the pie chart.
            if (((OptionItem)e.Parameter).Nombre.Equals(Resx.AppResources.evolucion))
            {
                ViewModel.BarChart(barChart);
                pieChartContainer.IsVisible = false;
                barChartContainer.IsVisible = true;

            }
            else
            {
                this.ViewModel.RadialChart(pieChart);
                // Set after RadialChart has filled the chart, so the slices are drawn without
                // labels.
                pieChart.DrawEntryLabels = false;
                barChartContainer.IsVisible = false;
                pieChartContainer.IsVisible = true;
            }


            // Setting the binding context to null before setting it back makes every binding read
            // its value again; setting the same object twice would not.
            BindingContext = null;
            this.BindingContext = ViewModel;
        }
    }
}
