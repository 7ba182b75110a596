/*
 * Tests the schedule screens against the test server: the month and agenda views, adding, editing
 * and deleting availability slots, the multi-day availability calendar, shift offers with
 * accepting, rejecting and location reporting, and the helpers and converters behind them. Dates
 * are built relative to today, so each test picks weekdays and months that work on any run. Cell
 * finds a day's tap layer in the rendered month. Received adds the server log to the log field
 * until a given text appears, then hands the gathered lines over and clears them, so each check
 * sees only the requests since the previous one.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Converters;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.ViewModels.Cuadrante;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class ScheduleTests : AppTest
    {
        /// <summary>
        /// Spanish culture for the day titles and month names the screens show.
        /// </summary>
        static readonly CultureInfo Es = new CultureInfo("es-ES");
        const string Next = "button \">\"";
        string log = "";

        static DateTime Day(int offset) => DateTime.Today.AddDays(offset);

        static bool Weekday(DateTime d) => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday;

        /// <summary>
        /// Day title as the screens show it, such as "lunes 5 enero".
        /// </summary>
        static string Title(DateTime day) => day.ToString("dddd d MMMM", Es);

        /// <summary>
        /// The first letter is capitalised, since es-ES month names are lowercase.
        /// </summary>
        static string Month(DateTime day) => Regex.Replace(day.ToString("MMMM yyyy", Es), "^.", m => m.Value.ToUpper());

        /// <summary>The number of a day's tap layer on the month shown (1: the day, 2: the selection layer on top).</summary>
        static int Cell(string screen, DateTime day, int layer = 1) =>
            int.Parse(Regex.Match(screen, $@"^DO$[\s\S]*?^1$[\s\S]*?^{day.Day}$(?:[\s\S]*?^\[(\d+)\] tap:$){{{layer}}}", RegexOptions.Multiline).Groups[1].Value);

        /// <summary>Waits until the server received the text; answers the requests received meanwhile, one a line.</summary>
        string Received(string text)
        {
            // Polls every 100 ms, up to 150 times (about 15 s). Each drained request is added as
            // "METHOD pathquery status body". If the text is already in log from an earlier poll,
            // the wait ends at once.
            for (var i = 0; i < 150 && !log.Contains(text); i++, Thread.Sleep(100))
            {
                log += string.Concat(JArray.Parse(Intranet.Received()).Select(r => $"{r["method"]} {r["path"]}{r["query"]} {r["status"]} {r["body"]}\n"));
            }
            Assert.Contains(text, log);
            // Returns every line gathered and empties log, including lines that arrived after the
            // match in the same drain.
            return Interlocked.Exchange(ref log, "");
        }

        string TapFor(string tap, string text)
        {
            // Waits for the target before tapping it, then waits for the text showing the tap took
            // effect.
            Phone.WaitFor(tap);
            Phone.Tap(tap);
            return Phone.WaitFor(text);
        }

        string Start(string entry, string text)
        {
            Phone.Launch();
            SignIn();
            return TapFor(entry, text);
        }

        string OpenSchedule()
        {
            // The schedule opens with a notice that Aceptar closes; "08h" on the month view shows
            // that shifts are loaded.
            Start("Calendario", "El cuadrante es informativo");
            return TapFor("Aceptar", "08h");
        }

        string Slot(string open, string from, string to, string message)
        {
            Phone.Tap(open);
            // Fields 1 and 2 are the slot form's start and end times.
            Phone.Type(1, from);
            Phone.Type(2, to);
            return TapFor("Aplicar", message);
        }

        /// <summary>
        /// Moves at most one month forward, so it only suits days in the current month or the next.
        /// </summary>
        string ShowMonth(DateTime day) => day.Month == DateTime.Today.Month ? Phone.Render() : Phone.Tap(Next);

        string OpenOffer(string screen = null)
        {
            screen = screen ?? Start("Notificaciones", "Nueva oferta de turno");
            // The Acceder button after the offer's text opens it; the site name appears once the
            // detail has loaded.
            Phone.Tap(int.Parse(Regex.Match(screen, @"Nueva oferta de turno[\s\S]*?\[(\d+)\] button ""Acceder""").Groups[1].Value));
            return Phone.WaitFor("Centro Logístico Coslada");
        }

        [Fact]
        public void MonthShowsShiftsPerCompanyDayDetailMapAndOtherMonth()
        {
            var screen = OpenSchedule();
            Assert.Contains(Month(DateTime.Today), screen);
            // Choosing the other company limits the month to that company's shifts.
            Phone.Tap("Servicios Auxiliares");
            screen = Phone.Tap(Cell(ShowMonth(Day(1)), Day(1)));
            Assert.Contains(Title(Day(1)), screen);
            Assert.Contains("Jorge Sanz (coordinador)", screen);
            Assert.DoesNotContain("Sede Castellana", screen);
            Phone.Tap("Avenida de Andalucía 40, Madrid");
            // Tapping the address opens the device map at its coordinates.
            Assert.Contains("[device] map: 40.37,-3.695", Phone.Transcript);
            Phone.Back();
            // A weekday within a week either side of today, in tomorrow's month, other than the
            // 1st and tomorrow, is expected to have no hours.
            var empty = Enumerable.Range(-7, 14).Select(Day).First(d => Weekday(d) && d.Month == Day(1).Month && d.Day > 1 && d != Day(1));
            screen = Phone.Tap(Cell(Phone.Render(), empty));
            Assert.Contains("No hay horas asignadas", screen);
            Assert.DoesNotContain("Sede Castellana", screen);
            Phone.Back();
            Phone.Tap("Alvatec Seguridad S.A.");
            // Moves to the other month closer to tomorrow: forward after the 14th and back
            // otherwise. The main company has shifts there too.
            screen = Phone.Tap(Day(1).Day > 14 ? Next : "button \"<\"");
            Assert.Contains(Month(Day(1).AddMonths(Day(1).Day > 14 ? 1 : -1)), screen);
            Assert.Contains("08h", screen);
        }

        [Fact]
        public void AgendaListsShiftsInOrderPerCompanyAndOpensTheDay()
        {
            OpenSchedule();
            Phone.Tap("imgMore");
            var screen = Phone.Tap("Agenda");
            // Weekdays two to eight days ahead must appear in date order, with the first one found
            // at an index from 1 up to the second one's index.
            var days = Enumerable.Range(2, 7).Select(Day).Where(Weekday).Select(Title).ToList();
            Assert.InRange(screen.IndexOf(days[0]), 1, screen.IndexOf(days[1]));
            // A split shift lists both of its time ranges.
            Assert.Contains("08:00h - 14:00h\n      15:00h - 18:00h", screen);
            Assert.DoesNotContain("Sede Castellana", Phone.Tap("Servicios Auxiliares"));
            Assert.Contains("Jorge Sanz (coordinador)", Phone.Tap("Hospital del Sur"));
        }

        [Fact]
        public void SlotAddedEditedDeletedOnServerAndClashRolledBack()
        {
            // Picks the first weekday 4 to 9 days ahead that is not a Wednesday.
            var day = Enumerable.Range(4, 6).Select(Day).First(d => Weekday(d) && d.DayOfWeek != DayOfWeek.Wednesday);
            var date = $"{day:yyyy-MM-dd}";
            OpenSchedule();
            Phone.Tap(Cell(ShowMonth(day), day));
            Slot("Añadir disponibilidad", "19:00", "21:00", "Disponibilidad guardada");
            Assert.Contains("19:00h - 21:00h", Phone.Tap("Aceptar"));
            // The added slot is sent with full date-time start and end values.
            Received($"\"{date} 19:00:00\",\"EndTime\":\"{date} 21:00:00\"");
            Slot("editar", "19:00", "22:00", "Disponibilidad modificada");
            Phone.Tap("Aceptar");
            Received($"\"EndTime\":\"{date} 22:00:00\"");
            // A slot overlapping the edited 19:00–22:00 is refused with a 409, and the screen
            // keeps only the earlier slot.
            var screen = Slot("Añadir disponibilidad", "21:00", "23:00", "La disponibilidad no puede coincidir con otra");
            Assert.Contains("19:00h - 22:00h", screen);
            Assert.DoesNotContain("21:00h - 23:00h", screen);
            Received("disponibilidad 409");
            Phone.Answer("Aceptar");
            TapFor("borrar", "¿Quieres borrar la disponibilidad?");
            Assert.Contains("No hay disponibilidad asignada", Phone.Tap("Aceptar"));
            // Deleting the last slot sends that date with an empty list.
            Received($"{{\"DateImputation\":\"{date}\",\"listAvailableTimes\":[]}}");
        }

        [Fact]
        public void SlotEditedOnADayWithoutShiftsShowsOnceOnReturn()
        {
            var day = Enumerable.Range(2, 7).Select(Day).First(Weekday);
            OpenSchedule();
            Phone.Tap("Servicios Auxiliares");
            Phone.Tap(Cell(ShowMonth(day), day));
            Slot("Añadir disponibilidad", "19:00", "21:00", "Disponibilidad guardada");
            Phone.Tap("Aceptar");
            Slot("editar", "19:00", "22:00", "Disponibilidad modificada");
            Phone.Tap("Aceptar");
            // After going back, opening the day again must show the edited slot alone, not the
            // edited one next to the first one saved.
            Phone.Back();
            var screen = Phone.Tap(Cell(Phone.Render(), day));
            Assert.Contains("19:00h - 22:00h", screen);
            Assert.DoesNotContain("19:00h - 21:00h", screen);
        }

        [Fact]
        public void AvailabilityCalendarSetsSlotOnSeveralDays()
        {
            // The first of two consecutive days in the same month: Day(4), unless Day(5) starts a
            // new month.
            var first = Day(4).Month == Day(5).Month ? Day(4) : Day(5);
            OpenSchedule();
            Phone.Tap("imgMore");
            Slot("Disponibilidad", "19:00", "21:00", "Disponibilidad");
            var screen = ShowMonth(first);
            // Layer 2 is the selection layer over each day, used to mark days in the availability
            // calendar.
            Phone.Tap(Cell(screen, first, 2));
            Phone.Tap(Cell(screen, first.AddDays(1), 2));
            TapFor("button \"Aceptar\"", "Disponibilidad guardada");
            Phone.Tap("Aceptar");
            // Both marked days are sent with the 19:00 start.
            Assert.Contains($"\"StartTime\":\"{first:yyyy-MM-dd} 19:00:00\"", Received($"\"StartTime\":\"{first.AddDays(1):yyyy-MM-dd} 19:00:00\""));
            Phone.Tap(Cell(ShowMonth(first), first));
            Slot("Añadir disponibilidad", "21:00", "22:00", "Disponibilidad guardada");
            Assert.Contains("19:00h - 21:00h", Phone.Tap("Aceptar"));
            // Adding 21:00–22:00 to a day that already has 19:00–21:00 sends both slots together,
            // back to back, as that day's list.
            Received($"\"EndTime\":\"{first:yyyy-MM-dd} 21:00:00\"}},{{\"StartTime\":\"{first:yyyy-MM-dd} 21:00:00\"");
        }

        [Fact]
        public void AcceptSendsPositionAndLocationServiceTimerPostsPositions()
        {
            // Fixed position the device reports.
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", "40.43,-3.57");
            OpenOffer();
            Received("getOfferDetail 200 {\"event\":\"EV-5001\",\"offerID\":\"OF-1001\"}");
            TapFor("button \"Aceptar\"", "¿Quieres aceptar la oferta?");
            Phone.Tap("Aceptar");
            Received("setUserAccept 200 {\"event\":\"EV-5001\",\"accepted\":true,\"latitude\":40.43,\"longitude\":-3.57");
            var location = CrossBase<CrossLocation>.Current;
            var hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            // The location service's private timer is read by reflection: after acceptance it is
            // enabled with a 5-minute interval.
            var timer = (System.Timers.Timer)typeof(CrossLocation).GetField("_timer", hidden).GetValue(location);
            Assert.Equal((true, 5 * 60 * 1000d), (timer.Enabled, timer.Interval));
            // Runs the elapsed handler on a pool thread, which posts the position for the accepted
            // event.
            ThreadPool.QueueUserWorkItem(_ => typeof(CrossLocation).GetMethod("_timer_Elapsed", hidden).Invoke(location, new object[] { timer, null }));
            Received("setGeoposition 200 {\"event\":\"EV-5001\",\"latitude\":40.43,\"longitude\":-3.57");
            Environment.SetEnvironmentVariable("DEVICE_DENY", "location");
            // With location denied, the next tick shows a device notification instead; the loop
            // waits up to 10 s for it.
            ThreadPool.QueueUserWorkItem(_ => typeof(CrossLocation).GetMethod("_timer_Elapsed", hidden).Invoke(location, new object[] { timer, null }));
            var notification = $"[device] notification: {Resx.AppResources.gps_notification_title}: {Resx.AppResources.gps_notification_message}";
            for (var i = 0; i < 100 && !Phone.Transcript.Contains(notification); i++, Thread.Sleep(100))
            {
            }
            Assert.Contains(notification, Phone.Transcript);
            Phone.WaitIdle();
            // Stopped so that no tick fires after the test.
            timer.Stop();
        }

        [Fact]
        public void RejectIsRecordedAndUnknownOfferShowsTheMessage()
        {
            OpenOffer();
            TapFor("Cancelar", "¿Quieres rechazar la oferta?");
            Phone.Tap("Aceptar");
            Received("setUserAccept 200 {\"event\":\"EV-5001\",\"accepted\":false");
            // The rejected offer, now under Leida, can be opened again, and accepting it reports
            // that it was rejected.
            OpenOffer(TapFor("Leida", "Nueva oferta de turno"));
            TapFor("button \"Aceptar\"", "¿Quieres aceptar la oferta?");
            TapFor("Aceptar", "La oferta ha sido rechazada");
            Phone.Tap("Aceptar");
            // An unknown offer id set on the detail view model, with navigation posted to the main
            // looper, makes the server answer 404, which shows as a not-found message.
            ViewModelLocator.Resolve<CuadranteOnDemandDetailViewModel>().CurrentItem = new CuadranteOnDemandDetailViewModel.OnDemandItem { IdOffer = "OF-0000" };
            Android.OS.Looper.MainLooper.Post(() => ViewModelLocator.Resolve<INavigationService>().NavigateTo<CuadranteOnDemandDetailViewModel>());
            Phone.WaitFor("No se ha encontrado la oferta");
            Received("getOfferDetail 404");
            TapFor("Aceptar", "Notificaciones");
        }

        [Fact]
        public void TurnosToCuadranteGroupsByDayAndSendsClearedDayEmpty()
        {
            // Builds a slot that starts at the given hour on the given December day and ends at
            // 23:00.
            Turno Slot(int day, int from) => new Turno { StartDateTime = $"2026-12-{day} {from}:00:00", EndDateTime = $"2026-12-{day} 23:00:00" };
            var slots = new[] { Slot(16, 19), Slot(17, 10), Slot(16, 12) }.ToList();
            // Slots are grouped by day in date order with their counts. The day of the last
            // argument is added with no slots when it has none, so a cleared day is sent empty:
            // 16→2, 17→1, 18→0.
            var model = slots.TurnosToCuadrante("E1001", "ALV01", new DateTime(2026, 12, 18, 10, 30, 0));
            Assert.Equal(new[] { "2026-12-16:2", "2026-12-17:1", "2026-12-18:0" }, model.ListDateImputation.Select(d => $"{d.DateImputation}:{d.ListAviableTimes.Count}"));
            // When that day already has slots, no empty entry is added, leaving 2 days.
            Assert.Equal(2, slots.TurnosToCuadrante("E1001", "ALV01", new DateTime(2026, 12, 16)).ListDateImputation.Count);
        }

        [Theory]
        [InlineData(2, null, 70d, 110d)]
        [InlineData(3, "100", 105d, 0d)]
        [InlineData(null, "200", 35d, 165d)]
        public void AvailabilityHeightsFollowTheSlotCount(object count, string panel, double height, double left)
        {
            // Height is 35 per slot: 2→70, 3→105, and null counts as one slot, giving 35.
            Assert.Equal(height, new AvailabilityHeightConverter().Convert(count, typeof(double), null, CultureInfo.InvariantCulture));
            // The inverse gives the panel height minus that height, using 180 when there is no
            // panel: 180−70=110 and 200−35=165, while 100−105 gives 0.
            Assert.Equal(left, new InverseAvailabilityHeightConverter().Convert(count, typeof(double), panel, CultureInfo.InvariantCulture));
        }
    }
}
