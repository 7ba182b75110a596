/*
 * Draws a month grid for a loaded schedule, with one tab per company found among its shifts.
 * LoadCuadrante merges the availability slots into the shifts and rebuilds the tabs. SelectTab
 * sets the active company and SelectMonth moves the month, and both redraw. Draw is where the grid
 * is rebuilt: it filters shifts by the active tab and adds a MonthViewDayDetail for each day of
 * every Monday-first week, marking days in SelectedDays when Options is set. OnDayPicked raises
 * DayPicked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.ViewModels.Cuadrante;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    /// <summary>
    /// Month calendar of the schedule: one tab per company, the month's days as MonthViewDayDetail
    /// cells holding the active company's shifts and availability. A tapped day or shift raises
    /// DayPicked; while Options is set (availability mode) tapped days are also selected into SelectedDays.
    /// </summary>
    public class CalendarPro : ContentView
    {
        /// <summary>
        /// A bound IsBusy drives the indicator through IsRunning, which turns the spinning and the
        /// visibility on or off together.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(CalendarPro), false,
            propertyChanged: (bindable, oldValue, newValue) => ((CalendarPro)bindable).IsRunning = (bool)newValue);

        /// <summary>
        /// TwoWay, so the tab chosen by SelectTab flows back to the binding source;
        /// ActiveCompanyCode reads its Id.
        /// </summary>
        public static readonly BindableProperty TabCurrentItemProperty = BindableProperty.Create(nameof(TabCurrentItem), typeof(TabCalendarItem), typeof(CalendarPro), null, BindingMode.TwoWay);

        /// <summary>
        /// The schedule as LoadCuadrante stored it, with availability already turned into shifts.
        /// Draw reads it, and while it is null the days draw empty.
        /// </summary>
        public CuadranteApiModel cuadrante;

        private readonly Label lblMonth = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
        private readonly StackLayout tabsLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        private readonly Grid daysGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0, VerticalOptions = LayoutOptions.FillAndExpand };
        private readonly ActivityIndicator indicator = new ActivityIndicator { IsVisible = false, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        private List<TabCalendarItem> tabs = new List<TabCalendarItem>();
        /// <summary>
        /// Always the first of a month. SelectMonth normalises to that, and Draw's Monday offset
        /// and week count assume it.
        /// </summary>
        private DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        public event EventHandler<Tuple<DateTime, string>> DayPicked;
        public event EventHandler<DateTime> MonthChanged;

        public CalendarPro()
        {
            var header = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 5) };
            // The commands read the field when tapped, so they step from whichever month is shown
            // at that moment.
            header.Children.Add(new Button { Text = "<", BackgroundColor = Color.Transparent, Command = new Command(() => SelectMonth(month.AddMonths(-1))), AutomationId = "PrevMonthButton" });
            header.Children.Add(lblMonth);
            header.Children.Add(new Button { Text = ">", BackgroundColor = Color.Transparent, Command = new Command(() => SelectMonth(month.AddMonths(1))), AutomationId = "NextMonthButton" });

            var ci = AppResources.Culture ?? CultureInfo.CurrentCulture;
            var weekDays = new Grid { ColumnSpacing = 0 };
            for (int i = 0; i < 7; i++)
            {
                // Columns start on Monday. For i=0, (0+1)%7=1 is Monday; for i=6 the result is 0,
                // Sunday. This matches the Monday-first offset in Draw.
                weekDays.Children.Add(new Label { Text = ci.DateTimeFormat.GetShortestDayName((DayOfWeek)((i + 1) % 7)).ToUpper(), HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 }, i, 0);
            }

            var layout = new StackLayout { Spacing = 0, Children = { header, new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = tabsLayout }, weekDays, daysGrid } };
            Content = new Grid { Children = { layout, indicator } };
            // Draws the current month with no shifts before any schedule is loaded.
            Draw();
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public TabCalendarItem TabCurrentItem
        {
            get => (TabCalendarItem)GetValue(TabCurrentItemProperty);
            set => SetValue(TabCurrentItemProperty, value);
        }

        public bool IsRunning
        {
            get => indicator.IsRunning;
            set => indicator.IsRunning = indicator.IsVisible = value;
        }

        public string ActiveCompanyCode => TabCurrentItem?.Id;

        public List<DateTime> SelectedDays { get; } = new List<DateTime>();

        /// <summary>
        /// Times of the availability being added; while set, tapping a day selects it.
        /// </summary>
        public CalendarOptionsViewModel Options { get; set; }

        /// <summary>
        /// Called by a day cell: raises DayPicked with the day and the tapped shift's company, or
        /// the selected tab's for an empty cell, and tells whether the cell may toggle its selection (availability mode, today or later).
        /// </summary>
        public bool OnDayPicked(DateTime day, string id)
        {
            // A null id means the tapped spot had no shift, so the active tab's company is sent;
            // with no tabs that is null too.
            DayPicked?.Invoke(this, Tuple.Create(day, id ?? ActiveCompanyCode));
            return Options != null && day.Date >= DateTime.Today;
        }

        public void LoadCuadrante(CuadranteApiModel cuadranteApiModel)
        {
            // A null model leaves cuadrante null, and the tab list built below is then empty.
            cuadrante = cuadranteApiModel?.ConDisponibilidad();
            // One tab per distinct IdCompany, in order of first appearance. The name is that first
            // shift's Company, or the id when it is null. Merged availability slots count as
            // shifts here.
            tabs = (cuadrante?.ListaTurnos ?? new List<Turno>()).Select(x => x.IdCompany).Distinct()
                .Select(id => new TabCalendarItem { Id = id, Name = cuadrante.ListaTurnos.First(x => x.IdCompany == id).Company ?? id })
                .ToList();
            // Keeps the previously active company when it is still among the new tabs, and
            // otherwise falls back to the first tab.
            SelectTab(ActiveCompanyCode);
        }

        public void SelectTab(string id)
        {
            tabs.ForEach(x => x.Selected = false);
            // An unknown or null id selects the first tab. With no tabs TabCurrentItem becomes
            // null and Draw shows every shift.
            var tab = tabs.FirstOrDefault(x => x.Id == id) ?? tabs.FirstOrDefault();
            if (tab != null)
                tab.Selected = true;
            TabCurrentItem = tab;
            // The buttons are rebuilt on each call so their colours follow the Selected flags;
            // each command captures its own item.
            tabsLayout.Children.Clear();
            foreach (var item in tabs)
            {
                tabsLayout.Children.Add(new Button
                {
                    Text = item.Name,
                    TextColor = item.Selected ? Color.White : Color.Black,
                    BackgroundColor = item.Selected ? Color.Black : Color.White,
                    CornerRadius = 0,
                    Command = new Command(() => SelectTab(item.Id))
                });
            }
            Draw();
        }

        public void SelectMonth(DateTime date)
        {
            // Normalised to day 1, so any day of a month shows that month.
            month = new DateTime(date.Year, date.Month, 1);
            Draw();
            // Raised after drawing, so handlers see the new month already on screen.
            MonthChanged?.Invoke(this, month);
        }

        public Task UpdateViewAsync(DateTime day)
        {
            SelectMonth(day);
            // Runs synchronously; the returned task has already completed.
            return Task.CompletedTask;
        }

        public void ClearSelectedDays()
        {
            SelectedDays.Clear();
            Draw();
        }

        private void Draw()
        {
            var ci = AppResources.Culture ?? CultureInfo.CurrentCulture;
            var title = month.ToString("MMMM yyyy", ci);
            // Only the first character is uppercased with the calendar's culture, e.g. "marzo"
            // becomes "Marzo".
            lblMonth.Text = ci.TextInfo.ToUpper(title[0]) + title.Substring(1);

            // With no active tab every shift is shown; otherwise only the active company's shifts
            // are shown.
            var items = (cuadrante?.ListaTurnos ?? new List<Turno>())
                .Where(x => ActiveCompanyCode == null || x.IdCompany == ActiveCompanyCode)
                .ToList();

            // Steps back to the Monday on or before the 1st. (DayOfWeek + 6) % 7 is 0 for Monday
            // and 6 for Sunday, so a month starting on Wednesday (3) begins the grid 2 days
            // earlier.
            var first = month.AddDays(-(((int)month.DayOfWeek + 6) % 7));
            // Leading days plus the month's days, rounded up to whole weeks. For example 2 + 31 =
            // 33 and (33 + 6) / 7 = 5 rows, while a 28-day month starting on Monday gives exactly
            // 4.
            var weeks = ((month - first).Days + DateTime.DaysInMonth(month.Year, month.Month) + 6) / 7;
            // Every draw discards the old cells and their state; SelectedDays is what carries the
            // selection across redraws.
            daysGrid.Children.Clear();
            daysGrid.RowDefinitions.Clear();
            for (int w = 0; w < weeks; w++)
            {
                daysGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                for (int d = 0; d < 7; d++)
                {
                    var day = first.AddDays(w * 7 + d);
                    // Days of the neighbouring months fill the first and last weeks. Each cell
                    // gets the shown month's number and only the shifts that start on its date.
                    var cell = new MonthViewDayDetail(month.Month, day, items.Where(x => x.GetDate(x.StartDateTime).Date == day.Date).ToList());
                    // The selection layer is shown only in availability mode, and days already in
                    // SelectedDays are redrawn green and flagged selected.
                    if (Options != null)
                    {
                        cell.SelectionLayer.IsVisible = true;
                        if (SelectedDays.Any(x => x.Date == day.Date))
                        {
                            cell.IsSelected = true;
                            cell.SelectionLayer.BackgroundColor = Color.LightGreen;
                        }
                    }
                    daysGrid.Children.Add(cell, d, w);
                }
            }
        }
    }
}
