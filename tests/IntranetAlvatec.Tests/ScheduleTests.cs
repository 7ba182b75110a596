using System;
using System.Collections.Generic;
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
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class ScheduleTests : AppTest
    {
        static readonly CultureInfo Es = new CultureInfo("es-ES");

        static DateTime Day(int offset) => DateTime.Today.AddDays(offset);

        static string Title(DateTime day) => day.ToString("dddd d MMMM", Es);

        static string Month(DateTime day) => Regex.Replace(day.ToString("MMMM yyyy", Es), "^.", m => m.Value.ToUpper());

        /// <summary>A weekday of Ana's own centre with no availability yet (the data's slots land on day 2 or 3, or a weekend).</summary>
        static DateTime FreeShiftDay() => Enumerable.Range(4, 6).Select(Day).First(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && d.DayOfWeek != DayOfWeek.Wednesday);

        /// <summary>The number of a day's tap layer on the month shown (0: the day, 1: the selection layer on top).</summary>
        static int Cell(string screen, DateTime day, int layer = 0)
        {
            var lines = screen.Split('\n');
            var i = Array.IndexOf(lines, day.Day.ToString(), Array.IndexOf(lines, "1", Array.IndexOf(lines, "DO")));
            return lines.Skip(i).Select(l => Regex.Match(l, @"^\[(\d+)\] tap:$")).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ElementAt(layer);
        }

        /// <summary>The requests the server received since the last call, one a line: method, path and query, status, body.</summary>
        static string Log() => string.Join("\n", JArray.Parse(Intranet.Received()).Select(r => $"{r["method"]} {r["path"]}{r["query"]} {r["status"]} {r["body"]}"));

        string OpenSchedule()
        {
            Phone.Launch();
            SignIn();
            Phone.Tap("Calendario");
            Phone.WaitFor("El cuadrante es informativo");
            return Phone.Tap("Aceptar");
        }

        string ShowMonth(DateTime day) => day.Month == DateTime.Today.Month ? Phone.Render() : Phone.Tap("button \">\"");

        string OpenOffer()
        {
            Phone.Launch();
            SignIn();
            Phone.WaitFor("Calendario");
            Phone.Tap("notificaciones_bicolor");
            var screen = Phone.WaitFor("Nueva oferta de turno");
            var offer = Array.FindIndex(screen.Split('\n'), l => l.Contains("Nueva oferta de turno"));
            return Phone.Tap(int.Parse(Regex.Match(string.Join("\n", screen.Split('\n').Skip(offer)), @"\[(\d+)\] button ""Acceder""").Groups[1].Value));
        }

        [Fact]
        public void MonthShowsShiftsByCompanyADayItsShiftAndMapAndAnotherMonthLoads()
        {
            var screen = OpenSchedule();
            Assert.Contains(Month(DateTime.Today), screen);
            Assert.Contains("08h", screen);
            Phone.Tap("Alvatec Servicios Auxiliares S.L.");
            screen = Phone.Tap(Cell(ShowMonth(Day(1)), Day(1)));
            Assert.Contains(Title(Day(1)), screen);
            Assert.Contains("Hospital del Sur", screen);
            Assert.Contains("Jorge Sanz (coordinador)", screen);
            Assert.DoesNotContain("Sede Castellana", screen);
            Phone.Tap("Avenida de Andalucía 40, Madrid");
            Assert.Contains("[device] map: 40.37,-3.695", Phone.Transcript);
            Phone.Back();
            var other = DateTime.Today.AddMonths(DateTime.Today.Day > 14 ? 1 : -1);
            screen = Phone.Tap("Alvatec Seguridad S.A.");
            for (var i = 0; i < 2 && !screen.Contains(Month(other)); i++)
            {
                screen = Phone.Tap(other > Day(1) ? "button \">\"" : "button \"<\"");
            }
            Assert.Contains("08h", screen);
        }

        [Fact]
        public void AgendaListsTheShiftsInOrderPerCompanyAndARowOpensTheDay()
        {
            OpenSchedule();
            Phone.Tap("imgMore");
            var screen = Phone.Tap("Agenda");
            var days = Enumerable.Range(2, 7).Select(Day).Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday).Select(Title).ToList();
            Assert.True(screen.IndexOf(days[0]) < screen.IndexOf(days[1]) && screen.IndexOf(days[0]) > 0);
            Assert.DoesNotContain("Hospital del Sur", screen);
            screen = Phone.Tap("Alvatec Servicios Auxiliares S.L.");
            Assert.DoesNotContain("Sede Castellana", screen);
            screen = Phone.Tap("Hospital del Sur");
            Assert.Equal("CuadranteDetailPage", Phone.Pages.Last());
            Assert.Contains(Title(Day(1)), screen);
            Assert.Contains("+34 600 555 666", screen);
        }

        [Fact]
        public void SlotIsAddedEditedAndDeletedOnTheServerAndAClashIsRolledBack()
        {
            var day = FreeShiftDay();
            var date = day.ToString("yyyy-MM-dd");
            OpenSchedule();
            Phone.Tap(Cell(ShowMonth(day), day));
            Intranet.Received();
            string Slot(string add, string from, string to)
            {
                Phone.Tap(add);
                Phone.Type(1, from);
                Phone.Type(2, to);
                return Phone.Tap("Aplicar");
            }
            Assert.Contains("Disponibilidad guardada", Slot("Añadir disponibilidad", "19:00", "21:00"));
            Assert.Contains("19:00h - 21:00h", Phone.Tap("Aceptar"));
            Assert.Contains($"\"StartTime\":\"{date} 19:00:00\",\"EndTime\":\"{date} 21:00:00\"", Log());
            Assert.Contains("Disponibilidad modificada", Slot("editar", "19:00", "22:00"));
            Assert.Contains("19:00h - 22:00h", Phone.Tap("Aceptar"));
            Assert.Contains($"\"EndTime\":\"{date} 22:00:00\"", Log());
            Slot("Añadir disponibilidad", "21:00", "23:00");
            var screen = Phone.WaitFor("La disponibilidad no puede coincidir con otra");
            Assert.DoesNotContain("21:00h - 23:00h", screen);
            Assert.Contains("disponibilidad 409", Log());
            Phone.Answer("Aceptar");
            Assert.Contains("¿Quieres borrar la disponibilidad?", Phone.Tap("borrar"));
            Assert.Contains("No hay disponibilidad asignada", Phone.Tap("Aceptar"));
            Assert.Contains($"{{\"DateImputation\":\"{date}\",\"listAvailableTimes\":[]}}", Log());
        }

        [Fact]
        public void AvailabilityCalendarSetsTheSlotOnSeveralDays()
        {
            var first = Day(4).Month == Day(5).Month ? Day(4) : Day(5);
            OpenSchedule();
            Phone.Tap("imgMore");
            Phone.Tap("Disponibilidad");
            Phone.Type(1, "19:00");
            Phone.Type(2, "21:00");
            Phone.Tap("Aplicar");
            var screen = ShowMonth(first);
            Phone.Tap(Cell(screen, first, 1));
            Phone.Tap(Cell(screen, first.AddDays(1), 1));
            Intranet.Received();
            Assert.Contains("Disponibilidad guardada", Phone.Tap("button \"Aceptar\""));
            Phone.Tap("Aceptar");
            var received = Log();
            Assert.Contains($"\"StartTime\":\"{first:yyyy-MM-dd} 19:00:00\"", received);
            Assert.Contains($"\"StartTime\":\"{first.AddDays(1):yyyy-MM-dd} 19:00:00\"", received);
            Assert.Contains("/.rest/cuadrante/v2/consultar", received);
            Assert.Equal("CuadranteMonthPage", Phone.Pages.Last());
        }

        [Fact]
        public void AcceptedOfferSendsThePositionAndTheLocationServiceTimerPostsPositions()
        {
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", "40.43,-3.57");
            var screen = OpenOffer();
            Assert.Contains("Centro Logístico Coslada", screen);
            Assert.Contains("Cobertura por baja de un compañero.", screen);
            Assert.Contains("getOfferDetail 200 {\"event\":\"EV-5001\",\"offerID\":\"OF-1001\"}", Log());
            Assert.Contains("¿Quieres aceptar la oferta?", Phone.Tap("button \"Aceptar\""));
            Phone.Tap("Aceptar");
            Assert.Contains("setUserAccept 200 {\"event\":\"EV-5001\",\"accepted\":true,\"latitude\":40.43,\"longitude\":-3.57", Log());
            var location = CrossBase<CrossLocation>.Current;
            var timer = (System.Timers.Timer)typeof(CrossLocation).GetField("_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(location);
            try
            {
                Assert.True(timer.Enabled);
                Assert.Equal(5 * 60 * 1000, timer.Interval);
                typeof(CrossLocation).GetMethod("_timer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(location, new object[] { timer, null });
                var log = "";
                for (var i = 0; i < 50 && !log.Contains("setGeoposition"); i++)
                {
                    Thread.Sleep(100);
                    log += Log();
                }
                Assert.Contains("setGeoposition 200 {\"event\":\"EV-5001\",\"latitude\":40.43,\"longitude\":-3.57,\"offerID\":\"OF-1001\"}", log);
                Phone.WaitIdle();
                Assert.True(timer.Enabled);
            }
            finally
            {
                timer.Stop();
            }
        }

        [Fact]
        public void WithoutLocationNoAcceptIsSentARejectionIsRecordedAndAnUnknownOfferShowsTheMessage()
        {
            Environment.SetEnvironmentVariable("DEVICE_DENY", "location");
            OpenOffer();
            Intranet.Received();
            Assert.Contains("Para aceptar la oferta necesitamos tu ubicación.", Phone.Tap("button \"Aceptar\""));
            Assert.Contains("Error de GPS", Phone.Tap("Aceptar"));
            Phone.Tap("Aceptar");
            Assert.Contains("¿Quieres rechazar la oferta?", Phone.Tap("Cancelar"));
            Phone.Tap("Aceptar");
            var log = Log();
            Assert.Contains("setUserAccept 200 {\"event\":\"EV-5001\",\"accepted\":false", log);
            Assert.DoesNotContain("\"accepted\":true", log);
            Assert.Equal("NotificacionesPage", Phone.Pages.Last());
            Android.OS.Looper.MainLooper.Post(() =>
            {
                ViewModelLocator.Resolve<CuadranteOnDemandDetailViewModel>().CurrentItem = new CuadranteOnDemandDetailViewModel.OnDemandItem { IdOffer = "OF-0000", Event = "EV-5001" };
                ViewModelLocator.Resolve<INavigationService>().NavigateTo<CuadranteOnDemandDetailViewModel>();
            });
            Phone.WaitFor("No se ha encontrado la oferta");
            Assert.Contains("getOfferDetail 404", Log());
            Phone.Tap("Aceptar");
            Assert.Equal("NotificacionesPage", Phone.Pages.Last());
        }

        [Fact]
        public void TurnosToCuadranteGroupsSlotsByDayAndSendsAClearedDayEmpty()
        {
            Turno Slot(string day, string from, string to) => new Turno { StartDateTime = $"{day} {from}:00", EndDateTime = $"{day} {to}:00" };
            var slots = new List<Turno> { Slot("2026-12-16", "19:00", "21:00"), Slot("2026-12-17", "09:00", "10:00"), Slot("2026-12-16", "07:00", "08:00") };
            var model = slots.TurnosToCuadrante("E1001", "ALV01", new DateTime(2026, 12, 18, 10, 30, 0));
            Assert.Equal(new[] { "2026-12-16:2", "2026-12-17:1", "2026-12-18:0" }, model.ListDateImputation.Select(d => $"{d.DateImputation}:{d.ListAviableTimes.Count}"));
            Assert.Equal(2, slots.TurnosToCuadrante("E1001", "ALV01", new DateTime(2026, 12, 16)).ListDateImputation.Count);
            Assert.Equal("{\"IdCompany\":\"ALV01\",\"listDateImputation\":[{\"DateImputation\":\"2026-12-17\",\"listAvailableTimes\":[{\"StartTime\":\"2026-12-17 09:00:00\",\"EndTime\":\"2026-12-17 10:00:00\"}]}]}",
                JsonConvert.SerializeObject(slots.Skip(1).Take(1).ToList().TurnosToCuadrante("E1001", "ALV01")));
        }

        [Theory]
        [InlineData(0, null, 35d, 145d)]
        [InlineData(2, null, 70d, 110d)]
        [InlineData(3, "100", 105d, 0d)]
        [InlineData(null, "200", 35d, 165d)]
        public void AvailabilityHeightsFollowTheSlotCount(object count, string panel, double height, double left)
        {
            Assert.Equal(height, new AvailabilityHeightConverter().Convert(count, typeof(double), null, CultureInfo.InvariantCulture));
            Assert.Equal(left, new InverseAvailabilityHeightConverter().Convert(count, typeof(double), panel, CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData("06:00", "07:59", true)]
        [InlineData("16:01", "20:00", true)]
        [InlineData("07:00", "09:00", false)]
        [InlineData("16:00", "18:00", false)]
        public void ASlotIsFreeOnlyWhollyBeforeOrAfterTheShift(string from, string to, bool free)
        {
            var shift = new Turno { StartDateTime = "2026-12-16 08:00:00", EndDateTime = "2026-12-16 16:00:00" };
            Assert.Equal(free, shift.GetDisponibilidad(TimeSpan.Parse(from), TimeSpan.Parse(to)));
        }
    }
}
