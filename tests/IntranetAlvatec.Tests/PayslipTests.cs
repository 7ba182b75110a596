/*
 * Tests the payslip section: the list, the detail, PDF download, opening, sharing and deleting,
 * server errors, the date and type filter, the chart, the history link, and the converters and
 * date extensions behind them. OpenPayslips launches the app, signs in and opens the list. Number
 * and Tap pick elements by their bracketed number on the rendered screen. Pdfs lists the files
 * downloaded into this test's own data folder. Emptying the server log before an action keeps only
 * the requests that action causes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using IntranetAlvatec.Converters;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Resx;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class PayslipTests : AppTest
    {
        string OpenPayslips()
        {
            Phone.Launch();
            SignIn();
            Phone.WaitFor("Mi nómina");
            Phone.Tap("Mi nómina");
            return Phone.WaitFor("Histórico de nóminas");
        }

        /// <summary>
        /// Returns the number of the nth "[n] kind" match on the screen; if there are too few
        /// matches, the MatchCollection indexer throws ArgumentOutOfRangeException.
        /// </summary>
        int Number(string screen, string kind, int nth = 0) =>
            int.Parse(Regex.Matches(screen, $@"\[(\d+)\] {kind}")[nth].Groups[1].Value);

        /// <summary>
        /// Taps the first element whose tap target is the white variant of the icon, such as
        /// compartir_blanco.
        /// </summary>
        string Tap(string icon) => Phone.Tap(Number(Phone.Render(), $@"tap: image: \S*{icon}_blanco"));

        /// <summary>
        /// Searches all subfolders, so a PDF is found wherever the app writes it under DataFolder.
        /// </summary>
        string[] Pdfs() => Directory.GetFiles(DataFolder, "*.pdf", SearchOption.AllDirectories);

        [Fact]
        public void PayslipsListDetailDownloadOpenShareAndDelete()
        {
            var now = DateTime.Now;
            var list = OpenPayslips();
            // The list asks for the past 12 months: from today minus 12 months up to the last day
            // of the current month (the 30th in a 30-day month). An empty tp_Nomina means all
            // types.
            Assert.Contains($"fec_Fin={now.Year:0000}-{now.Month:00}-{DateTime.DaysInMonth(now.Year, now.Month)}&fec_Ini={now.AddMonths(-12):yyyy-MM-dd}&tp_Nomina=", Intranet.Received());
            Assert.Contains("1.839,43 €", list);
            Tap("nomina");
            var detail = Phone.WaitFor("Neto a percibir");
            Assert.Contains("Devengos\n2.270,90 €\nDeducciones\n431,47 €\nNeto a percibir\n1.839,43 €", detail);
            Assert.Contains("Descarga completada", Phone.Tap("Descargar nómina"));
            Phone.Tap("Aceptar");
            // The download writes exactly one PDF under DataFolder, and its content begins with
            // %PDF.
            var pdf = Assert.Single(Pdfs());
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            Assert.Contains("/.rest/nominas/v1/pdf_nomina", Intranet.Received());
            Phone.Tap("Ver");
            Phone.Tap("Ver");
            // Ver opens the downloaded file twice without a new pdf_nomina request, so the stored
            // file is reused.
            Assert.Equal(2, Phone.Transcript.Count(l => l == "[device] open file: " + pdf));
            Assert.DoesNotContain("pdf_nomina", Intranet.Received());
            Phone.Back();
            Phone.WaitFor("Histórico de nóminas");
            Tap("compartir");
            Assert.Contains("[device] share: " + pdf, Phone.Transcript);
            // The view icon on a list item marks a downloaded PDF; Eliminar descargas removes both
            // the icon and the files.
            Assert.Contains("ver_blanco.svg", Phone.Tap(Number(Phone.Render(), "item")));
            Phone.Tap(Phone.Find("imgMore"));
            Assert.DoesNotContain("ver_blanco.svg", Phone.Answer("Eliminar descargas"));
            Assert.Empty(Pdfs());
            // A directory placed at the PDF's path makes both sharing and a new download fail,
            // showing the share error and then the generic error.
            Directory.CreateDirectory(pdf);
            Assert.Contains(AppResources.share_error, Tap("compartir"));
            Assert.Contains("Histórico de nóminas", Phone.Answer("Aceptar"));
            Tap("nomina");
            Phone.WaitFor("Neto a percibir");
            Assert.Contains(AppResources.error_occurred, Phone.Tap("Descargar nómina"));
        }

        [Fact]
        public void PayslipErrorFromTheServerIsShown()
        {
            Phone.Launch();
            SignIn(Intranet.Marc);
            // The second account must tick a check box and continue before the dashboard appears.
            // Its payslip request returns a French server message, shown before the empty list.
            Phone.Tap(Number(Phone.WaitFor("Continuar"), "check box"));
            Phone.Tap("Continuar");
            Phone.WaitFor("Mi nómina");
            Phone.Tap("Mi nómina");
            Assert.Contains("Vous recevez vos bulletins de paie au format papier", Phone.WaitFor("papier"));
            Assert.Contains("No hay nóminas", Phone.Tap("Aceptar"));
        }

        [Fact]
        public void FilterByDatesAndTypeThenDeleteFilter()
        {
            OpenPayslips();
            Intranet.Received();
            Phone.Tap(Phone.Find("imgMore"));
            var filter = Phone.Answer("Filtrar");
            // The second radio button picks type 02, shown as Extra.
            Phone.Tap(Number(filter, "radio", 1));
            Phone.Date(Number(filter, "date"), DateTime.Now.AddYears(-2).ToString("yyyy-MM-dd"));
            Phone.Tap("Aplicar");
            Assert.Contains($"fec_Ini={DateTime.Now.AddYears(-2):yyyy-MM-dd}&tp_Nomina=02", Intranet.Received());
            var list = Phone.Render();
            // The list may still show the old items after the request, so it is rendered again
            // every 100 ms, up to 50 times, until Normal is gone.
            for (var i = 0; i < 50 && list.Contains("Normal"); i++, System.Threading.Thread.Sleep(100))
            {
                Phone.WaitIdle();
                list = Phone.Render();
            }
            Assert.Contains("Extra", list);
            Assert.DoesNotContain("Normal", list);
            Phone.Tap(Phone.Find("imgMore"));
            // Clearing the filter brings the Normal items back and sends tp_Nomina empty.
            Assert.Contains("Normal", Phone.Answer("Borrar filtro"));
            Assert.Contains("tp_Nomina=\"", Intranet.Received());
        }

        [Fact]
        public void FilterRefusesAStartNotBeforeTheEnd()
        {
            OpenPayslips();
            Phone.Tap(Phone.Find("imgMore"));
            var filter = Phone.Answer("Filtrar");
            // A start date of tomorrow is not before today's end date, so Aplicar shows the error
            // and no list request is sent.
            Phone.Date(Number(filter, "date"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));
            Intranet.Received();
            Assert.Contains(AppResources.startdate_gt_enddate, Phone.Tap("Aplicar"));
            Assert.DoesNotContain("lista_nominas", Intranet.Received());
        }

        [Fact]
        public void ChartShowsTheFiguresOfTheListedPayslips()
        {
            OpenPayslips();
            Tap("grafico");
            // The chart holds the net amount and the deductions, and the Evolución bars carry the
            // net amount labelled with the payslip type.
            Assert.Contains("Entries=[{Value=1839.43}, {Value=431.47}]", Phone.WaitFor("chart:"));
            var bars = Phone.Tap("Evolución");
            Assert.Contains("Label=Normal", bars);
            Assert.Contains("Y=1839.43", bars);
        }

        [Fact]
        public void HistoryOpensTheBrowserWithTheServersToken()
        {
            OpenPayslips();
            Intranet.Received();
            Phone.Tap("Histórico de nóminas");
            // The history first fetches a token from /ssotoken, then opens the device browser with
            // that token in tkt.
            Assert.Contains("/ssotoken", Intranet.Received());
            // Substring(18) drops the 18-character prefix "[device] browser: ".
            var url = Phone.Transcript.Single(l => l.StartsWith("[device] browser: ")).Substring(18);
            Assert.StartsWith(Intranet.Url + "commonservices/access/sso/meta4/consultanomina?tkt=", url);
            Assert.Contains("Ana Garc", new HttpClient().GetStringAsync(url).Result);
        }

        [Fact]
        public void PayslipConvertersAndDateFormats()
        {
            var type = new TipoNominaConverter();
            Assert.Equal(AppResources.payroll_normal, type.Convert("01", typeof(string), null, null));
            Assert.Equal(AppResources.payroll_extra, type.Convert("02", typeof(string), null, null));
            // Type codes are trimmed, and an unknown code gives empty text.
            Assert.Equal(AppResources.payroll_others, type.Convert(" 03 ", typeof(string), null, null));
            Assert.Equal("", type.Convert("04", typeof(string), null, null));

            var currency = new CurrencyToSymbolConverter();
            string Money(string amount, string code) => (string)currency.Convert(new object[] { amount, code }, typeof(string), null, null);
            // The currency code is trimmed and case-insensitive. EUR and USD become symbols and
            // other codes stay as text. A null code gives the amount alone, and a null amount
            // gives empty text.
            Assert.Equal("1.234,56 €", Money("1.234,56", " eur"));
            Assert.Equal("5 $", Money("5", "USD"));
            Assert.Equal("5 CHF", Money("5", "CHF"));
            Assert.Equal("5", Money("5", null));
            Assert.Equal("", Money(null, "EUR"));

            var saved = AppResources.Culture;
            // Month names come from the resource culture, set to Spanish here and restored
            // afterwards.
            AppResources.Culture = CultureInfo.GetCultureInfo("es-ES");
            var month = new MonthConverter();
            // A date-time text becomes the capitalised month and year, text in another format
            // comes back unchanged, and null gives empty text.
            Assert.Equal("Enero 2024", month.Convert("2024-01-31 00:00:00", typeof(string), null, null));
            Assert.Equal("31/01/2024", month.Convert("31/01/2024", typeof(string), null, null));
            Assert.Equal("", month.Convert(null, typeof(string), null, null));
            AppResources.Culture = saved;

            var culture = CultureInfo.CurrentCulture;
            // Under ar-SA, whose default calendar is not Gregorian, the helpers still format and
            // parse fixed yyyy-MM-dd text; day-first text throws FormatException.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("ar-SA");
            Assert.Equal("2024-03-05", new DateTime(2024, 3, 5).ToAlvatecDateString());
            Assert.Equal(new DateTime(2024, 3, 5, 13, 45, 0), "2024-03-05 13:45:00".AlvatecStringToDateTime());
            Assert.Equal(new DateTime(2024, 3, 5), "2024-03-05".AlvatecStringToDateTime());
            Assert.Throws<FormatException>(() => "05/03/2024".AlvatecStringToDateTime());
            CultureInfo.CurrentCulture = culture;
        }
    }
}
