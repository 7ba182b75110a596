/*
 * Web-view and link handling tests for a signed-in user, built on SignedInTest.Start. The helpers
 * read the text the simulated device prints for its screen. After finds the numbered index of an
 * element, and Fetch requests a web view's URL again with the same headers, so a test can assert
 * what the server returned to that view. The tests cover screen orientation, session cookies,
 * links inside the web view, launching other apps and UrlHelper.InterceptUrl.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.Content.PM;
using IntranetAlvatec.Helpers;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public abstract class SignedInTest : AppTest
    {
        /// <summary>Signs in once the login page is idle (its own silent sign-in is over).</summary>
        protected string Start()
        {
            Phone.Launch();
            Phone.WaitFor("Iniciar sesión");
            return SignIn();
        }
    }

    public class WebTests : SignedInTest
    {
        /// <summary>
        /// Returns the topmost modal page of type T on the current main page. Last throws if no
        /// such page is open.
        /// </summary>
        internal static T Shown<T>() => Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.OfType<T>().Last();

        /// <summary>
        /// Finds the text, then lazily, across lines, the first "[n] target" after it, and returns
        /// n. For example, "Nómina\n[3] Descargar" with text "Nómina" and target "Descargar" gives
        /// 3. With no match, Groups[1] is empty and int.Parse throws.
        /// </summary>
        internal static int After(string screen, string text, string target) =>
            int.Parse(Regex.Match(screen, Regex.Escape(text) + @"[\s\S]*?\[(\d+)\] " + Regex.Escape(target)).Groups[1].Value);

        /// <summary>The page the web view shows, as the server answers its URL and the headers it was loaded with.</summary>
        internal static string Fetch(string screen)
        {
            // Expects a screen line of the form "web: URL (Name: value, Name: value)". Group 2 is
            // split on ", " into headers, and each header is split on ": " into a name and a
            // value.
            var web = Regex.Match(screen, @"web: (\S+) \((.+)\)");
            using var http = new HttpClient();
            foreach (var header in web.Groups[2].Value.Split(", "))
            {
                http.DefaultRequestHeaders.TryAddWithoutValidation(header.Split(": ")[0], header.Split(": ")[1]);
            }
            // HTML entities are decoded so that assertions can match accented names as plain text.
            return WebUtility.HtmlDecode(http.GetStringAsync(web.Groups[1].Value).Result);
        }

        [Fact]
        public void MenuLinkOpensItsPageWithTokenAndCookies()
        {
            Start();
            Phone.WaitFor("Portal del empleado");
            // The dashboard is locked to portrait. The web view switches to FullSensor, and going
            // back must restore portrait.
            Assert.Equal(ScreenOrientation.Portrait, Android.App.Activity.Current.RequestedOrientation);
            var screen = Phone.Tap("Portal del empleado");
            Assert.Equal(ScreenOrientation.FullSensor, Android.App.Activity.Current.RequestedOrientation);
            Assert.Contains("Ana García López, Vigilante de seguridad", Fetch(screen));
            Assert.StartsWith("JSESSIONID=", Android.Webkit.CookieManager.Instance.GetCookie("127.0.0.1"));
            // Following an intranet link inside the web view must keep the request headers, since
            // the vacation page shows the employee code. The external link must show its URL with
            // nothing after it, meaning it was loaded without headers.
            screen = Phone.Link(Phone.Find("web:"), Intranet.Url + "es/intranetalvatec/rrhh/vacaciones");
            Assert.Contains("Código de empleado: E1001", Fetch(screen));
            Assert.Matches(@"(?m)web: https://www\.example\.org/\r?$", Phone.Link(Phone.Find("web:"), "https://www.example.org/"));
            Phone.Back();
            Assert.Equal(ScreenOrientation.Portrait, Android.App.Activity.Current.RequestedOrientation);
        }

        [Fact]
        public void MyProfileShowsTheEmployeesPage()
        {
            Start();
            Phone.WaitFor("Mi perfil");
            Phone.Tap("Mi perfil");
            var screen = Phone.Tap("Mi perfil");
            Assert.Contains("Hola, Ana García López", Fetch(screen));
        }

        [Fact]
        public void MyAppsOpensTheInstalledAppOrTheStore()
        {
            // Only com.alvatec.go is reported as installed, so "Abrir" launches it, while the
            // Nómina app falls through to its Play Store page. The transcript must hold exactly
            // those two lines.
            Environment.SetEnvironmentVariable("DEVICE_APPS", "com.alvatec.go");
            Start();
            Phone.WaitFor("Mis apps");
            Assert.Contains("Alvatec Campus", Phone.Tap("Mis apps"));
            Phone.Tap("Alvatec GO");
            Phone.Tap("Abrir");
            Phone.Back();
            Phone.Tap("Alvatec Nómina");
            Phone.Tap("Descargar");
            Environment.SetEnvironmentVariable("DEVICE_APPS", null);
            Assert.Equal(new[] { "[device] launch: com.alvatec.go", "[device] launch: https://play.google.com/store/apps/details?id=com.alvatec.nomina" }, Phone.Transcript);
        }

        [Theory]
        [InlineData("/es/a", false, "{S}es/a?mobileView=T", null)]
        [InlineData("https://www.example.org/", false, "https://www.example.org/", null)]
        [InlineData("https://www.example.org/", true, null, "[device] browser: https://www.example.org/")]
        [InlineData("mailto:rrhh@alvatec.example", false, null, "[device] launch: mailto:rrhh@alvatec.example")]
        public void InterceptUrlRootsIntranetLinks(string url, bool outside, string expected, string line)
        {
            Phone.Launch();
            Phone.WaitFor("Iniciar sesión");
            // A relative intranet path is rooted at the server and gets mobileView=T. With outside
            // false, an external URL is returned unchanged. With outside true, the result is null
            // and the browser opens. A mailto link returns null and is launched.
            Assert.Equal(expected?.Replace("{S}", Intranet.Url), UrlHelper.InterceptUrl(url.Replace("{S}", Intranet.Url), true, outside));
            // Waits for the device to go idle so that any launch or browser line is written before
            // the transcript is read.
            Phone.WaitIdle();
            Assert.Equal(line, Phone.Transcript.LastOrDefault());
        }
    }
}
