/*
 * Builds chart data from the payslips held in AppData.Current. It makes a pie of net against
 * withheld pay for the selected slip, a month-by-month bar chart of every slip split by slip type,
 * and a line-and-bar chart of net and gross pay per slip. Each builder receives the chart control,
 * then sets its ChartData and an axis formatter, and the bar builder also sets its width. The bar
 * chart writes its labels into StackLabels, and the same list is handed to its axis formatter. The
 * pie and combined builders log and swallow any exception, but the bar builder does not catch its
 * errors.
 */
namespace IntranetAlvatec.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IntranetAlvatec.Classes;
    using IntranetAlvatec.Helpers;
    using IntranetAlvatec.Models.Api;
    using IntranetAlvatec.Resx;
    using IntranetAlvatec.Services.Navigation;
    using IntranetAlvatec.Templates;
    using IntranetAlvatec.ViewModels.Base;
    using UltimateXF.Widget.Charts;
    using UltimateXF.Widget.Charts.Models;
    using UltimateXF.Widget.Charts.Models.BarChart;
    using UltimateXF.Widget.Charts.Models.BubbleChart;
    using UltimateXF.Widget.Charts.Models.CandleStickChart;
    using UltimateXF.Widget.Charts.Models.CombinedChart;
    using UltimateXF.Widget.Charts.Models.Formatters;
    using UltimateXF.Widget.Charts.Models.LineChart;
    using UltimateXF.Widget.Charts.Models.PieChart;
    using Xamarin.Forms;

    public class NominaChartViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Setting this goes through SetProperty with the backing field, so a bound menu sees the
        /// new list.
        /// </summary>
        public List<OptionItem> OptionsMenus
        {
            get => _optionsMenu;
            set => SetProperty(ref _optionsMenu, value);
        }

        /// <summary>
        /// Reads the shared app state on each access, so it follows whichever slip is selected at
        /// that moment.
        /// </summary>
        public NominaApiModel SelectedNomina => AppData.Current.SelectedNomina;

        private List<OptionItem> _optionsMenu;
        /// <summary>
        /// Filled by BarChart, which puts each month's label at the index of its bar's x value. A
        /// second call writes the same labels again at the same indexes.
        /// </summary>
        public List<string> StackLabels { get; set; } = new List<string>();

        #endregion Properties

        #region Constructors

        public NominaChartViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            // TAG names this page for the logger call below, which runs once per construction.
            TAG = "NominaChart";
            Logger.Current.LogIntranet(TAG);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Replaces the whole menu with two fresh items on each call, so repeated appearances do
        /// not add duplicates.
        /// </summary>
        private void CargarOptionsMenu()
        {
            OptionsMenus = new List<OptionItem>()
            {
                new OptionItem(){ Nombre= AppResources.grafica, Tag="Chart"},
                new OptionItem(){ Nombre= AppResources.evolucion, Tag="Evolution"}
            
            };
        }
        /// <summary>
        /// Two slices in a fixed order: the net amount first, then the withheld amount, and the two
        /// colours match that order.
        /// </summary>
        public void RadialChart(SupportPieChartExtended chart)
        {
            try
            {
                string fontPath = "";
                // On iOS the font is found by its name and on Android by its asset path. Any other
                // platform leaves fontPath empty.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        fontPath = "Pacifico-Regular";
                        break;
                    case Device.Android:
                        fontPath = "Fonts/Pacifico-Regular.ttf";
                        break;
                }
                List<PieEntry> entries = new List<PieEntry>();
                // With no selected slip, the property reads below throw, and the catch only logs,
                // leaving the chart's old data in place.
                var nom = AppData.Current.SelectedNomina;
                // The amounts come in Spanish format ("1.234,56") whatever the device locale.
                entries.Add(new PieEntry(nom.LiquidoFloat, ""));
                // A Retenido string that isn't a number throws FormatException before the chart is
                // touched.
                entries.Add(new PieEntry(float.Parse(nom.Retenido, System.Globalization.CultureInfo.GetCultureInfo("es-ES")), ""));
                // ValueTextSize 0 and DrawValues false hide the slice labels, so the formatter and
                // font only matter if those are changed.
                var dataSet = new PieDataSet(entries, "")
                {
                    Colors = new List<Color> {
                        Application.Current.Resources.TryGetValue("nominaDevengo", out var resource1) ? (Color)resource1 : Color.FromRgb(243, 129, 60),
                        Application.Current.Resources.TryGetValue("nominaRetenido", out var resource2) ? (Color)resource2 : Color.FromRgb(120, 203, 207)},
                    SliceSpace = 5f,
                    ValueFormatter = new CustomValueDataSetValueFormatter(),
                    ValueFontFamily = fontPath,
                    ValueTextSize = 0f,
                    DrawValues = false,
                    DrawIcons = false
                };
                PieChartData data = new PieChartData(dataSet);
                chart.ChartData = data;
            }
            catch (Exception ex)
            {
                Logger.Current.WriteException(ex);
            }

        }

        /// <summary>
        /// Has no try/catch. An empty MisNominas makes First() throw InvalidOperationException out
        /// to the caller, and an unparsable date or amount also propagates.
        /// </summary>
        public void BarChart(SupportBarChartExtended chart)
        {
            var extraEntries = new List<EntryChart>();
            var normalEntries = new List<EntryChart>();
            var otherEntries = new List<EntryChart>();
            var labels = new List<string>();

            var data = AppData.Current.MisNominas;

            // Finds the earliest slip year, which becomes the base for every x offset below.
            int intMinYear = StringDateHelper.AlvatecStringToDateTime(data.OrderBy(x => StringDateHelper.AlvatecStringToDateTime(x.FecNomina).Year).First().FecNomina).Year;
            var ordered = data.OrderBy(x => StringDateHelper.AlvatecStringToDateTime(x.FecNomina).Year).ThenBy(x => StringDateHelper.AlvatecStringToDateTime(x.FecNomina).Month);

            // Loops over each distinct (year, month) pair, sorted by month and then year. For
            // slips in Jan 2020, Jan 2021 and Feb 2020, that gives Jan 2020, Jan 2021, then Feb
            // 2020, so entries are added in that order and not by x.
            foreach (var c in data.Select(x => new Tuple<int, int>(StringDateHelper.AlvatecStringToDateTime(x.FecNomina).Year, StringDateHelper.AlvatecStringToDateTime(x.FecNomina).Month)).Distinct().OrderBy(x => x.Item2).ThenBy(y => y.Item1))
            {
                var lstMesActual = ordered.Where(x => StringDateHelper.AlvatecStringToDateTime(x.FecNomina).Year == c.Item1 && StringDateHelper.AlvatecStringToDateTime(x.FecNomina).Month == c.Item2);
                // This is the month offset from the earliest year. With intMinYear 2020, March
                // 2021 gives 3 + (2021 - 2020) * 12 = 15. The smallest x is 1, so index 0 of
                // StackLabels stays empty.
                float interval = c.Item2 + (c.Item1 - intMinYear) * 12;
                // intMinYear only supplies a valid year for getting the month name. The label
                // itself gets the slip's real year appended, for example March plus 2021.
                var mes = string.Format("{0}{1}", new DateTime(intMinYear, c.Item2, 1).ToString("MMM"), c.Item1);
                // Pads with empty strings until the index exists, since the labels arrive out of x
                // order.
                while (StackLabels.Count <= interval)
                    StackLabels.Add(string.Empty);
                StackLabels[(int)interval] = mes;

                // Only the first type "01" slip in the month is charted. Any other "01" slips that
                // month are ignored.
                if (lstMesActual.Any(x => x.TpNomina == "01"))
                {
                    normalEntries.Add(new EntryChart(interval, lstMesActual.First(x => x.TpNomina == "01").LiquidoFloat));
                }

                if (lstMesActual.Any(x => x.TpNomina == "02"))
                {
                    // Adds net pay for every slip except type "03", so the normal slip is
                    // included. A month with normal 1000 and extra 500 gives this entry 1500.
                    extraEntries.Add(new EntryChart(interval, lstMesActual.Where(x => x.TpNomina != "03").Sum(x => x.LiquidoFloat)));
                }

                if (lstMesActual.Any(x => x.TpNomina == "03"))
                {
                    // Adds every slip in the month, so for each month this value is at least the
                    // extra one, and that is at least the normal one.
                    otherEntries.Add(new EntryChart(interval, lstMesActual.Sum(x => x.LiquidoFloat)));
                }

                labels.Add(mes ?? "");
            }

            // Allows 20 units per slip plus 100, with a minimum of 400. Ten slips give 300, which
            // becomes 400, and twenty slips give 500.
            int AnchoTotal = (AppData.Current.MisNominas.Count * 20) + 100;
            chart.WidthRequest = AnchoTotal < 400 ? 400 : AnchoTotal;


            var normalSet = new BarDataSet(normalEntries, AppResources.payroll_normal)
            {
                Colors = new List<Color>() { (Application.Current.Resources.TryGetValue("nominaNormal", out var resource1) ? (Color)resource1 : Color.White) },
                StackSize = 1,
                DrawValues = false,
            };

            var extraSet = new BarDataSet(extraEntries, AppResources.payroll_extra)
            {
                Colors = new List<Color>() { (Application.Current.Resources.TryGetValue("nominaExtra", out var resource2) ? (Color)resource2 : Color.White) },
                StackSize = 1,
                BarBorderWidth = 0.2f,
                DrawValues = false,
            };

            var otherSet = new BarDataSet(otherEntries, AppResources.payroll_others)
            {
                Colors = new List<Color>() { (Application.Current.Resources.TryGetValue("nominaOtras", out var resource3) ? (Color)resource3 : Color.White) },
                StackSize = 1,
                BarBorderWidth = 0.2f,
                DrawValues = false,
            };

            // The sets are listed from the largest totals to the smallest: others, then extra,
            // then normal.
            BarChartData barData = new BarChartData(new List<IBarDataSet>() { otherSet, extraSet, normalSet });
            chart.XAxis.XAXISPosition = XAXISPosition.Bottom;
            chart.XAxis.DrawGridLines = false;
            // The formatter looks up labels by x value. x is the month offset, and StackLabels holds
            // each label at that index.
            chart.XAxis.AxisValueFormatter = new TextByIndexXAxisFormatter(StackLabels);
            chart.ChartData = barData;
        }

        /// <summary>
        /// Any exception is logged and swallowed. ChartData is only assigned near the end, so a
        /// failure partway leaves the chart unchanged.
        /// </summary>
        public void CombinedChart(SupportCombinedChartExtended chart)
        {
            try
            {
                List<EntryChart> lineEntries = new List<EntryChart>();
                List<EntryChart> barEntries = new List<EntryChart>();
                List<BubbleEntry> bubbleEntries1 = new List<BubbleEntry>();
                List<BubbleEntry> bubbleEntries2 = new List<BubbleEntry>();
                List<string> labels = new List<string>();

                // The bubble and candle data are built but never put into combinedData.
                Random r = new Random();

                for (int i = 0; i < 8; i++)
                {
                    bubbleEntries1.Add(new BubbleEntry(i, r.Next(8), r.Next(20)));
                    bubbleEntries2.Add(new BubbleEntry(i, r.Next(8), r.Next(20)));
                }

                // x is the slip's position in MisNominas, taken in the list's own order with no
                // sorting, so the bars and the line follow the stored order.
                var lst = AppData.Current.MisNominas;
                int index = 0;

                // x is the slip's position in MisNominas, and so is its label. The line shows net
                // pay and the bar shows gross pay for each slip.
                foreach (var f in lst)
                {

                    lineEntries.Add(new EntryChart(index, f.LiquidoFloat));
                    // Gross pay is parsed with the Spanish culture, like Retenido in the pie. A
                    // bad value aborts the whole method through the catch.
                    barEntries.Add(new EntryChart(index, float.Parse(f.Devengo, System.Globalization.CultureInfo.GetCultureInfo("es-ES"))));
                    var fecha = StringDateHelper.AlvatecStringToDateTime(f.FecNomina);
                    // Builds the labels in the same loop as the entries, so label i always belongs
                    // to x = i.
                    labels.Add(string.Format("{0}{1}", fecha.ToString("MMM"), fecha.Year));
                    index++;
                }

                //Candle Stick Data
                List<CandleStickEntry> yValsCandleStick1 = new List<CandleStickEntry>();
                yValsCandleStick1.Add(new CandleStickEntry(0f, 4.62f, 2.02f, 2.7f, 4.13f));
                yValsCandleStick1.Add(new CandleStickEntry(1f, 5.5f, 2.7f, 3.35f, 4.96f));
                yValsCandleStick1.Add(new CandleStickEntry(2f, 5.25f, 3.02f, 3.5f, 4.5f));
                yValsCandleStick1.Add(new CandleStickEntry(3f, 6.0f, 3.25f, 4.4f, 5.0f));
                yValsCandleStick1.Add(new CandleStickEntry(4f, 5.57f, 2.0f, 2.8f, 4.5f));



                #region Bubble Chart
                //Bubble Data
                BubbleDataSet bubbleSet = new BubbleDataSet(bubbleEntries1, "Bubble DataSet 1")
                {
                    Colors = new List<Color> { Color.Accent, Color.Azure, Color.Bisque, Color.Gray, Color.Green, Color.Chocolate, Color.Black }
                };

                BubbleChartData bubbleData = new BubbleChartData(new List<IBubbleDataSet>() { bubbleSet });
                #endregion

                #region CandleStick
                CandleStickDataSet candleStickSet = new CandleStickDataSet(yValsCandleStick1, "Candle Stick DataSet 1")
                {
                    DecreasingColor = Color.Red,
                    IncreasingColor = Color.Green,
                };
                var candleData = new CandleStickChartData(new List<ICandleStickDataSet>() { candleStickSet });
                #endregion

                #region LINE
                LineDataSetXF lineSet = new
               LineDataSetXF(lineEntries, "Line DataSet 1")
                {
                    CircleRadius = 2,
                    CircleHoleRadius = 1f,
                    CircleColors = new List<Color>() { Color.Accent },
                    CircleHoleColor = Color.Green,
                    Mode = LineDataSetMode.Cubic_Bezier
                };

                LineChartData lineData = new
               LineChartData(new List<ILineDataSetXF>() { lineSet });
                #endregion

                #region BAR

                BarDataSet barSet = new BarDataSet(barEntries, "Bar DataSet 1")
                {

                    Colors = new List<Color>() { Color.Black }
                };


                BarChartData barData = new BarChartData(new List<IBarDataSet>() { barSet });
                #endregion

                // Only the line and bar data are attached. The base data passed in is null, and
                // the two parts are set through the initializer.
                CombinedChartData combinedData = new CombinedChartData(null)
                {
                    LineChartData = lineData,
                    BarChartData = barData,
                };

                chart.ChartData = combinedData;
                // The formatter is built on this method's local labels list, not on StackLabels,
                // so the two charts never share label state.
                chart.XAxis.AxisValueFormatter = new TextByIndexXAxisFormatter(labels);
            }
            catch (Exception ex)
            {
                Logger.Current.WriteException(ex);
            }
        }
        public override void OnAppearing(object navigationContext)
        {
            // The base handler runs first, then the menu is rebuilt every time the page appears.
            base.OnAppearing(navigationContext);
            CargarOptionsMenu();
        }

        #endregion Methods
    }
}
