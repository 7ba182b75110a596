/*
 * Renders one day cell of a month calendar: the day number, a list of shifts coloured by type, and
 * a selection layer. The constructor classifies the day against the displayed month and the
 * current date once, fills the shift list only for days of that month, and applies the matching
 * visual state to the frame, label and list. Taps walk up the element tree to the enclosing
 * CalendarPro and report the day through its OnDayPicked. The selection tap also flips the cell's
 * highlight and mirrors it into the calendar's SelectedDays list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using Element = Xamarin.Forms.Element;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthViewDayDetail : ContentView
    {
        

        /// <summary>
        /// Names must match the visual state names on mainFrame, lblDay and lstItems, since
        /// UpdateVisualState passes the value's ToString(); CurrentVisualStateDay never assigns
        /// Selected.
        /// </summary>
        public enum VisualStateDays
        {
            PrevMonth,
            BeforeToday,
            Today,
            AfterToday,
            NextMonth,
            Selected
        }

        /// <summary>
        /// One row of the day's shift list, built in the constructor from a Turno: Id comes from
        /// IdCompany, Title from MonthViewDescription and Color from GetColor.
        /// </summary>
        public class CalendarItem
        {
            public string Id { get; set; }
            public string Title { get; set; }
            public Color Color { get; set; }
        }

        #region Attributes
        private DateTime _day;
        /// <summary>
        /// Month number of the grid this cell belongs to, compared with _day.Month to tell days of
        /// the shown month from overflow days.
        /// </summary>
        private int _month;
        private bool isSelected;
        /// <summary>
        /// Set once in the constructor from DateTime.Now, so it is not refreshed if the date
        /// changes while the cell is shown.
        /// </summary>
        private VisualStateDays currentStateDay;
        #endregion

        #region Properties
        public DateTime Day
        {
            get
            {
                return _day;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            // Only the flag changes here; ToggleSelected is what keeps isSelected and the
            // selection layer's colour in step.
            set
            {
                isSelected = value;
            }
        }

        public VisualStateDays CurrentStateDay
        {
            get
            {
                return currentStateDay;
            }
        }

        public List<CalendarItem> ListItems { get; set; }

        public Label DayLabel { get; set; }
        public StackLayout CalendarDayBackground { get; private set; }
        public StackLayout SelectionLayer { get; set; }
        #endregion

        #region Constructors
        public MonthViewDayDetail(int month, DateTime day, List<Turno> items)
        {
            _month = month;
            _day = day;
            // The state is computed before the items are read because it decides whether the shift
            // list is filled at all.
            currentStateDay = CurrentVisualStateDay();
            InitializeComponent();
            DayLabel = lblDay;
            CalendarDayBackground = calendarDayBackground;
            SelectionLayer = selectionLayer;

            ListItems = new List<CalendarItem>();
            // Overflow days from neighbouring months get an empty list and no binding, so their
            // shifts are not shown.
            if (currentStateDay != VisualStateDays.NextMonth && currentStateDay != VisualStateDays.PrevMonth)
            {
                foreach (var t in items)
                {
                    ListItems.Add(new CalendarItem { Id = t.IdCompany, Title = t.MonthViewDescription(), Color =  GetColor(t.ShiftType)});
                }
               
                lstItems.SetBinding(ItemsView.ItemsSourceProperty, new Binding { Source = ListItems });
            }

            lblDay.Text = day.Day.ToString();

            // Example: month 3 and day 7 give the AutomationId 3_7_Button.
            calendarDayLayer.AutomationId = $"{month}_{day.Day}_Button";
            UpdateVisualState();
        }

        private Color GetColor(string tipoTurno)
        {
            object myColor;
            // The type is lower-cased, so Trabajo and TRABAJO match alike, and any other text gets
            // the other-absences colour. Each resource key must exist and hold a Color, because
            // the looked-up object is cast straight to Color.
            switch (tipoTurno.ToLower())
            {
                case "trabajo":
                    Application.Current.Resources.TryGetValue("cuadranteTrabajo", out myColor);
                    return (Color)myColor;
                case "vacaciones":
                    Application.Current.Resources.TryGetValue("cuadranteVacaciones", out myColor);
                    return (Color)myColor;
                case "ausencia":
                    Application.Current.Resources.TryGetValue("cuadranteIncapacidadTemporal", out myColor);
                    return (Color)myColor;
                case "disponibilidad":
                    Application.Current.Resources.TryGetValue("cuadranteDisponibilidad", out myColor);
                    return (Color)myColor;
                default:
                    Application.Current.Resources.TryGetValue("cuadranteOtrasAusencias", out myColor);
                    return (Color)myColor;
            }
        }
        #endregion

        #region Calendar By Day
        private VisualStateDays CurrentVisualStateDay()
        {
            VisualStateDays state = VisualStateDays.Today;
            // Example: _month 1 with a December day gives (12 + 12 - 1) % 12 = 11, so PrevMonth;
            // _month 12 with a January day gives 1, which is neither 11 nor equal, so NextMonth,
            // as does any other non-adjacent month.
            DateTime present = DateTime.Now;
            // Month numbers are compared across the year's end, so a December grid showing January
            // of the next year gives NextMonth and a January grid's December days PrevMonth.
            if ((_day.Month + 12 - _month) % 12 == 11)
                state = VisualStateDays.PrevMonth;
            else if (_day.Month == _month)
            {
                // The whole date is compared with today, so days of a past month or of another
                // year are styled by where they fall.
                if (_day.Date < present.Date)
                    state = VisualStateDays.BeforeToday;
                else if (_day.Date == present.Date)
                    state = VisualStateDays.Today;
                else if (_day.Month <= _month)
                    state = VisualStateDays.AfterToday;
                else
                    state = VisualStateDays.PrevMonth;
            }
            else
                state = VisualStateDays.NextMonth;

            return state;
        }

        private void UpdateVisualState()
        {
            VisualStateDays state = currentStateDay;
            VisualStateManager.GoToState(mainFrame, state.ToString());
            VisualStateManager.GoToState(lblDay, state.ToString());
            VisualStateManager.GoToState(lstItems, state.ToString());
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }

        private void SelectDay_Tapped(object sender, EventArgs e)
        {
            Element parent = ((StackLayout)sender).Parent;
            // Overflow days ignore this tap, so they never enter SelectedDays.
            if (currentStateDay == VisualStateDays.NextMonth || currentStateDay == VisualStateDays.PrevMonth)
                return;

            try
            {
                // If no CalendarPro lies above, the walk reaches a null parent and GetType throws;
                // the catch logs it and the tap does nothing more.
                while (parent.GetType() != typeof(CalendarPro))
                    parent = parent.Parent;
                CalendarPro parentCalendar = (CalendarPro)parent;
                // The highlight flips only when the calendar accepts the pick, but the
                // SelectedDays sync below runs either way, matching the list to the current flag.
                if (parentCalendar.OnDayPicked(_day, null))
                {
                    ToggleSelected(!isSelected);
                }
                if (isSelected)
                {
                    // Dates are compared without their time, so repeated taps add a day only once,
                    // and removal drops every entry for that date.
                    if (!(parentCalendar.SelectedDays.Any(x => x.Date == _day.Date)))
                        parentCalendar.SelectedDays.Add(_day);
                }
                else
                {
                    if (parentCalendar.SelectedDays.Any(x => x.Date == _day.Date))
                        parentCalendar.SelectedDays.RemoveAll(x => x.Date == _day.Date);
                }

            }
            catch (Exception exc)
            {
                Logger.Current.WriteException(exc);
            }
        }

        private void ToggleSelected(bool? selected = null)
        {
            // With no argument the current colour decides: LightGreen counts as selected and is
            // cleared, and any other colour becomes selected.
            if (!selected.HasValue)
            {
                if (selectionLayer.BackgroundColor != Color.LightGreen)
                {
                    selectionLayer.BackgroundColor = Color.LightGreen;
                    isSelected = true;
                }
                else
                {
                    selectionLayer.BackgroundColor = Color.Default;
                    isSelected = false;
                }
            }
            else
            {
                if (selected.Value)
                {
                    selectionLayer.BackgroundColor = Color.LightGreen;
                    isSelected = true;
                }
                else
                {
                    selectionLayer.BackgroundColor = Color.Default;
                    isSelected = false;
                }
            }
        }

        private void lstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstItems.SelectedItem == null)
                return;

            var item = (CalendarItem)lstItems.SelectedItem;
            // Clearing the selection lets the same shift be tapped again; the SelectionChanged
            // this raises hits the null check above and returns.
            lstItems.SelectedItem = null;
            var parentCalendar = GetParentCalendarElement(lstItems.Parent);
            // Unlike a day tap, a shift tap passes the shift's Id and leaves the highlight
            // unchanged.
            parentCalendar.OnDayPicked(_day, item.Id);

        }

        /// <summary>
        /// Returns null when no CalendarPro lies above firstParent, because the walk reaches a null
        /// parent, GetType throws, and the catch turns that into null.
        /// </summary>
        private CalendarPro GetParentCalendarElement(Element firstParent)
        {
            Element parent = firstParent;
            try
            {
                while (parent.GetType() != typeof(CalendarPro))
                    parent = parent.Parent;
                return (CalendarPro)parent;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void calendarDayTapped(object sender, EventArgs e)
        {
            var parentCalendar = GetParentCalendarElement(calendarDayBackground.Parent);
            // Reports the day with no shift Id and, unlike SelectDay_Tapped, neither checks the
            // month state nor touches the selection.
            parentCalendar.OnDayPicked(_day, null);
        }
        #endregion
    }
}
