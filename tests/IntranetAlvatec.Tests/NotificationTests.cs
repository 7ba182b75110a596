/*
 * Tests the notifications screen against the test server: answering and dismissing notifications,
 * opening their linked content, routing the links inside an HTML notification, and the converters
 * the list binds to. The UI tests begin with Start from SignedInTest. They find what to tap by
 * passing a screen, an anchor text and an element text to WebTests.After. Opening the device
 * browser is checked through the phone's transcript, and requests are checked through the drained
 * server log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IntranetAlvatec.Converters;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Views.Notificaciones;
using Xamarin.Forms;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class NotificationTests : SignedInTest
    {
        /// <summary>
        /// Screen text of each notification's access button.
        /// </summary>
        const string Access = "button \"Acceder\"";

        [Fact]
        public void NotificationsAreAnsweredDismissedAndOpened()
        {
            Start();
            Phone.WaitFor("Notificaciones");
            Assert.Contains($"image: {Intranet.Url}dam/notificaciones/calendario.png", Phone.Tap("Notificaciones"));
            Phone.Tap("Sí");
            // The close icon after the Boletín item dismisses that notification. The log then
            // holds both the Sí answer and the dismissal, each keyed by its notification id.
            var screen = Phone.Tap(WebTests.After(Phone.Render(), "Boletín de seguridad", "image: filterClose.svg"));
            var log = Intranet.Received();
            Assert.Contains("notifyuuid=4f1c2a10-0001-4000-8000-000000000001&buttons=S%C3%AD", log);
            Assert.Contains("notifyuuid=4f1c2a10-0001-4000-8000-000000000003&descartada=true", log);
            Assert.Contains("Calendario laboral de la delegación de Madrid", WebTests.Fetch(Phone.Tap(WebTests.After(screen, "calendario laboral", Access))));
            Phone.Back();
            Assert.Contains("Cobertura por baja de un compañero.", Phone.Tap(WebTests.After(Phone.Render(), "Coslada", Access)));
            Phone.Back();
            // Tapping Leida shows the answered question marked Respuesta enviada.
            screen = Phone.Tap("Leida");
            Assert.Matches("¿Asistirás[^¿]*Respuesta enviada", screen);
            Phone.Tap(WebTests.After(screen, "Estrenamos web corporativa", Access));
            // The web link opens the device browser, which must be the only transcript line so
            // far.
            Assert.Equal("[device] browser: https://www.alvatec.example/", Phone.Transcript.Single());
        }

        [Fact]
        public void HtmlNotificationLinksAreRootedAndRouted()
        {
            Start();
            Phone.WaitFor("Notificaciones");
            Assert.Contains("Repasa el plan de formación", Phone.Tap(WebTests.After(Phone.Tap("Notificaciones"), "Boletín de seguridad", Access)));
            // The HTML page asks for full-sensor orientation.
            Assert.Equal(Android.Content.PM.ScreenOrientation.FullSensor, Android.App.Activity.Current.RequestedOrientation);
            var html = (HtmlWebViewSource)WebTests.Shown<NewHTMLNotificationPage>().FindByName<WebView>("wvProfile").Source;
            // Relative links in the HTML are rooted at the server URL, while mailto links are kept
            // as they are.
            Assert.Contains($"<a href=\"{Intranet.Url}es/intranetalvatec/rrhh/formacion\">", html.Html);
            Assert.Contains("<a href=\"mailto:seguridad@alvatec.example\">", html.Html);
            var web = Phone.Find("web:");
            // Links to files, to other hosts, and to another host that only carries the server URL
            // in its query all go to the device browser. A link to a server page opens in the app
            // instead, as the transcript check below shows.
            Phone.Link(web, Intranet.Url + "dam/docs/boletin-seguridad.pdf");
            Phone.Link(web, "https://www.example.org/");
            Phone.Link(web, "https://www.example.org/?r=" + Intranet.Url);
            Assert.Contains("Cursos disponibles para el área Operaciones", WebTests.Fetch(Phone.Link(web, Intranet.Url + "es/intranetalvatec/rrhh/formacion")));
            Assert.Equal(new[] { $"[device] browser: {Intranet.Url}dam/docs/boletin-seguridad.pdf", "[device] browser: https://www.example.org/", $"[device] browser: https://www.example.org/?r={Intranet.Url}" }, Phone.Transcript);
        }

        [Fact]
        public void NotificationConverters()
        {
            Phone.Launch();
            Phone.WaitFor("Iniciar sesión");
            var pending = new NotificationStatusConverter();
            // Only Pendiente converts to true; Leida and null give false.
            Assert.Equal(new object[] { true, false, false }, new object[] { NotificationStatus.Pendiente, NotificationStatus.Leida, null }.Select(s => pending.Convert(s, null, null, null)));
            var shown = new NullToHideConverter();
            var buttons = new List<string> { "Sí", "No" };
            // A null list hides the element; a two-item list shows it for parameter 2 and hides it
            // for 3.
            Assert.Equal(new object[] { false, true, false }, new (object, string)[] { (null, "1"), (buttons, "2"), (buttons, "3") }.Select(c => shown.Convert(c.Item1, null, c.Item2, null)));
            var image = new RelativeUrlConverter();
            Assert.Equal(new Uri(Intranet.Url + "dam/a.png"), ((UriImageSource)image.Convert("/dam/a.png", null, null, null)).Uri);
            // An empty URL gives null instead of an image source.
            Assert.Null(image.Convert("", null, null, null));
        }
    }
}
