/*
 * Drives the app end to end through a simulated phone and a local intranet server. Each test
 * starts with Phone.Launch, then steps through taps, alert answers and waits. It checks the screen
 * text those calls return, the page stack in Phone.Pages, the device lines in Phone.Transcript and
 * the requests the server reports through Intranet.Received. Some steps are steered by environment
 * variables set before the step that should see them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using IntranetAlvatec.Classes;
using Xunit;

namespace IntranetAlvatec.Tests
{
    /// <summary>Start-up, sign-in, legal notice, session restore, key recovery, help pages, push and logout.</summary>
    public class SessionTests : AppTest
    {
        [Fact]
        public void OfflineStartShowsTheAlertAndClosesTheApp()
        {
            // Set before Launch so that start-up already runs without a connection; the test
            // expects the connection alert and nothing past it.
            Environment.SetEnvironmentVariable("DEVICE_OFFLINE", "1");
            Phone.Launch();
            // WaitFor returns the screen text once the given string appears, so the assertion
            // reads that returned text.
            Assert.Contains("Error de conexión", Phone.WaitFor("Error de conexión"));
            Phone.Answer("Cerrar");
            Assert.True(Phone.Closed);
            Assert.Contains("[device] app closed", Phone.Transcript);
        }

        [Theory]
        [InlineData(0, "99.0", "Hay una nueva versión", "Descargar", "[device] browser: https://play.example/app")]
        [InlineData(0, "99.0", "Hay una nueva versión", "Cerrar", "[device] app closed")]
        [InlineData(1, "1.0", "en mantenimiento", "Cerrar", "[device] app closed")]
        public void UpdateStatusAsksForTheUpdateOrClosesForMaintenance(int status, string version, string alert, string answer, string line)
        {
            // The update status is posted to the server before Launch so the start-up check reads
            // it. In the first row, status 0 with version 99.0 brings up the new-version alert,
            // and "Descargar" opens the url from this same JSON body in the browser. In the last
            // row, status 1 means maintenance, and "Cerrar" closes the app.
            new HttpClient().PostAsync(Intranet.Url + "__update/app-android", new StringContent(
                $"{{\"status\":{status},\"version\":\"{version}\",\"url\":\"https://play.example/app\"}}", Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            Phone.Launch();
            Assert.Contains(alert, Phone.WaitFor("Actualización"));
            Phone.Answer(answer);
            Assert.Contains(line, Phone.Transcript);
            // Whichever answer is given, start-up must stop at the alert and never reach the login
            // page.
            Assert.DoesNotContain("LoginPage", Phone.Pages);
        }

        [Fact]
        public void SignInThroughAuthServiceRefusesAWrongPasswordAndLetsAGoodAccountIn()
        {
            Phone.Launch();
            // A wrong password must raise the retry alert, and the server must have answered that
            // attempt with 400.
            Assert.Contains("Inténtalo de nuevo", SignIn(Intranet.Ana, "wrong"));
            Assert.Contains("\"status\":400", Intranet.Received());
            Phone.Answer("Aceptar");
            // After the alert is dismissed the user stays on the login page.
            Assert.Equal("LoginPage", Phone.Pages.Last());

            // The parameterless SignIn is expected here to log in Ana, whose full name the
            // dashboard greets.
            Assert.Contains("Hola Ana García López", SignIn());
            var received = Intranet.Received();
            // A successful sign-in is expected to make three calls: a password grant for the
            // token, the /v1.0/me profile call and the mobile jsonprofile request.
            Assert.Contains("grant_type=password", received);
            Assert.Contains("\"path\":\"/v1.0/me\"", received);
            Assert.Contains("/v2/mobile/jsonprofile", received);
            Assert.Equal("DashboardPage", Phone.Pages.Last());
        }

        [Fact]
        public void LegalNoticeMustBeAcceptedOnceBeforeTheDashboard()
        {
            Phone.Launch();
            // Marc's account has a pending legal notice, which is fetched with lang=fr. Its
            // Continue button stays disabled until the check box is ticked.
            var screen = SignIn(Intranet.Marc);
            Assert.Contains("Mentions légales et protection des données", screen);
            Assert.Contains("button \"Continuar\" (disabled)", screen);
            Assert.Contains("getAvisoLegal\",\"query\":\"?lang=fr\"", Intranet.Received());
            Phone.Tap(Phone.Find("check box"));
            Assert.Contains("Hola Marc Dubois", Phone.Tap("Continuar"));
            // Accepting the notice must post its code, 7, to setAvisoLegal, and only then is the
            // dashboard shown.
            Assert.Contains("\"path\":\"/.rest/avisoLegal/v1/setAvisoLegal\",\"query\":\"\",\"body\":\"codigoavisolegal=7\",\"status\":200", Intranet.Received());
        }

        [Fact]
        public void SessionIsRestoredSilentlyAtStartAndOnResumeAndAFailedRestoreGoesToLogin()
        {
            // A separate phone signs Ana in to leave a stored session behind. The finally block
            // quits it even if the sign-in fails, before the test's own Phone launches.
            var first = new Device.Phone();
            try
            {
                first.Launch();
                // Account and password are set after Launch but before the tap, so only the
                // sign-in step picks them up.
                Environment.SetEnvironmentVariable("DEVICE_ACCOUNT", Intranet.Ana);
                Environment.SetEnvironmentVariable("DEVICE_PASSWORD", "password");
                first.WaitFor("Iniciar sesión");
                first.Tap("Iniciar sesión");
            }
            finally
            {
                first.Quit();
            }
            // Clearing the account means the next launch can only reach the dashboard through the
            // stored session.
            Environment.SetEnvironmentVariable("DEVICE_ACCOUNT", null);
            // The result is discarded, so the later checks only see requests from the second
            // launch.
            Intranet.Received();

            Phone.Launch();
            Assert.Contains("Hola Ana García López", Phone.WaitFor("Hola Ana"));
            // A refresh_token grant, rather than a password grant, shows that the session was
            // restored silently.
            Assert.Contains("grant_type=refresh_token", Intranet.Received());
            Assert.Contains("Hola Ana", Phone.Resume());
            Assert.Contains("grant_type=refresh_token", Intranet.Received());

            // After Intranet.Reset the next resume is expected to fail its restore and fall back
            // to the login page.
            Intranet.Reset();
            Phone.Resume();
            Assert.Contains("Iniciar sesión", Phone.WaitFor("Iniciar sesión"));
            Assert.Equal("LoginPage", Phone.Pages.Last());
            // Back on the login page closes the app instead of returning to an earlier page.
            Phone.Back();
            Assert.True(Phone.Closed);
        }

        [Fact]
        public void RecoverKeyOpensTheSsoPasswordPageOfTheCountryPicked()
        {
            Phone.Launch();
            Phone.WaitFor("Iniciar sesión");
            // The forgotten-password tap must list the countries, fetched from paises in Spanish.
            Assert.Contains("España | Francia | Portugal", Phone.Tap("¿Has olvidado tu contraseña?"));
            Assert.Contains("\"path\":\"/.rest/info/v1/paises\",\"query\":\"?lang=es\"", Intranet.Received());
            Phone.Pick(Phone.Find("picker"), "Francia");
            // Picking Francia must build the SSO password URL with the fr path segment and p=FR.
            Assert.Contains($"[device] browser: {Intranet.Url}fr/commonservices/access/sso/password?mobileView=T&p=FR&empleado=E", Phone.Transcript);
        }

        [Fact]
        public void TwoFactorHelpAndTrinityChatOpenInAWebViewInTheLanguageOfThePhone()
        {
            Phone.Launch();
            Phone.WaitFor("Iniciar sesión");
            Assert.Contains($"web: {Intranet.Url}es/intranetalvatec/public/doble-factor-autenticacion?mobileView=T", Phone.Tap("Accede con tu cuenta corporativa"));
            Phone.Back();
            Assert.Contains($"web: {Intranet.Url}es/intranetalvatec/public/ChatTrinity?mobileView=T", Phone.Tap("Habla con Trinity"));
        }

        [Fact]
        public void OpeningAPushNotificationLandsOnNotificationsOnceForEachMessage()
        {
            Phone.Launch();
            SignIn();
            // A fresh id per run, so no earlier message can match it. Pushing the same id a second
            // time must leave the dashboard showing, which checks that each message opens the
            // notifications page only once.
            var id = "0:" + Guid.NewGuid().ToString("N");
            Phone.Push(id);
            Assert.Contains("¿Asistirás a la formación", Phone.WaitFor("¿Asistirás"));
            Assert.Equal("NotificacionesPage", Phone.Pages.Last());
            Phone.Back();
            Phone.Push(id);
            Assert.Equal("DashboardPage", Phone.Pages.Last());
        }

        [Fact]
        public void LogoutClearsEverythingLocalAndGoesBackToLogin()
        {
            Phone.Launch();
            SignIn();
            // A fake payslip is written under the folder named by the MD5 of employee code E1001,
            // so logout can be checked to delete it.
            var payslips = Path.Combine(DataFolder, Crypto.MD5("E1001"), "nominas");
            Directory.CreateDirectory(payslips);
            File.WriteAllText(Path.Combine(payslips, "nomina.pdf"), "%PDF");
            // After sign-in the cookie store, the MSAL cache and the profile photo must exist, and
            // the cookie store must hold a JSESSIONID.
            var local = new[] { "Cookies", "msal-cache.json", "profilephoto.jpg" }.Select(f => Path.Combine(DataFolder, f)).ToArray();
            Assert.All(local, f => Assert.True(File.Exists(f), f));
            Assert.Contains("JSESSIONID", File.ReadAllText(local[0]));

            Phone.Tap("ic_menu.svg");
            Phone.Tap("Cerrar sesión");
            // Discards the requests made so far, so the final check covers only what logout sends,
            // which must include no oauth2 call.
            Intranet.Received();
            Phone.Tap("Sí");
            Assert.Contains("Iniciar sesión", Phone.WaitFor("Iniciar sesión"));
            Assert.Equal("LoginPage", Phone.Pages.Last());
            Assert.All(local, f => Assert.False(File.Exists(f), f));
            Assert.False(Directory.Exists(payslips));
            // Logout must leave the preferences file holding only an empty JSON object.
            Assert.Equal("{}", File.ReadAllText(Path.Combine(DataFolder, "preferences.json")).Trim());
            Assert.DoesNotContain("oauth2", Intranet.Received());
            Phone.Back();
            Assert.True(Phone.Closed);
        }
    }
}
