/*
 * Drives the app on a simulated phone through its dashboard, checking both the rendered screen
 * text and what Intranet.Received() returns. Most tests start from Dashboard(), which launches,
 * signs in and waits for the first news headline; each then taps, types, scrolls and goes back
 * through the news, bottom menu, profile and section menus, searcher and favourites, asserting on
 * page names in Phone.Pages and on query strings sent. The favourites test also reads
 * preferences.json in DataFolder to see stars saved and removed. The last test calls
 * SwitchImageConverter directly.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IntranetAlvatec.Converters;
using Xamarin.Forms;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class DashboardTests : AppTest
    {
        /// <summary>
        /// Waits for a headline of the first news page, so callers get the screen text only once
        /// the dashboard's news are shown.
        /// </summary>
        string Dashboard()
        {
            Phone.Launch();
            SignIn();
            return Phone.WaitFor("Alvatec renueva su certificación ISO 9001");
        }

        /// <summary>The number of the last tappable image of that icon: the bottom menu is drawn last.</summary>
        int Bottom(string icon) => int.Parse(Regex.Matches(Phone.Render(), $@"\[(\d+)\] tap:\s+image: \S+/{icon}\.svg").Last().Groups[1].Value);

        [Fact]
        public void DashboardShowsMenuAndTheEmployeesLatestNewsAndScrollingLoadsMore()
        {
            var screen = Dashboard();
            Assert.Contains("Hola Ana García López", screen);
            Assert.Contains("Recursos humanos", screen);
            // The news image ES101.png must be followed by the corazon icon with 2 and the
            // comentarios icon with 1.
            Assert.Matches(@"ES101\.png\s+\[\d+\] image: corazon\.svg\s+\[\d+\] 2\s+image: comentarios\.svg\s+1\s", screen);
            Assert.DoesNotContain("encuesta de clima", screen);
            Assert.DoesNotContain("Código ético", screen);
            var received = Intranet.Received();
            Assert.Contains("menu=lateral", received);
            // %7C is the URL-encoded '|': the first page asks for six news from offset 0 with rol
            // E|both, filtroArea OPE|SEG|ALL and filtroPais ES|ALL.
            Assert.Contains("offset=0&limit=6&rol=E%7Cboth&filtroArea=OPE%7CSEG%7CALL&filtroPais=ES%7CALL", received);

            screen = Phone.Scroll(Phone.Find("scroll for more"));
            Assert.Contains("Código ético: nueva versión", screen);
            Assert.Contains("Reconocimiento a la seguridad en eventos", screen);
            // These titles stay absent even after the second page has loaded.
            Assert.DoesNotContain("portal de administración", screen);
            Assert.DoesNotContain("Alvatec France", screen);
            // The second page starts at offset 6, the first page's offset 0 plus its limit of 6.
            Assert.Contains("offset=6&limit=6&rol=E%7Cboth&filtroArea=OPE%7CSEG%7CALL&filtroPais=ES%7CALL", Intranet.Received());
        }

        [Fact]
        public void BottomMenuShowsTheUnreadCountAndOpensThePageOfEachEntry()
        {
            var screen = Dashboard();
            Assert.Matches(@"notificaciones_bicolor\.svg\s+4\s", screen);
            Assert.Contains("announces_not_read", Intranet.Received());

            Phone.Tap(Bottom("noticias"));
            Assert.Equal("NoticiasPage", Phone.Pages.Last());
            Phone.Back();
            Phone.Tap(Bottom("notificaciones_bicolor"));
            Assert.Equal("NotificacionesPage", Phone.Pages.Last());
            // No Back before this tap: Bottom renders the screen showing NotificacionesPage and
            // finds its bottom menu icon there.
            Phone.Tap(Bottom("mis_apps"));
            Assert.Equal("MisAppsPage", Phone.Pages.Last());
        }

        [Fact]
        public void ProfileAndSectionMenusListTheirEntriesAndOpenThem()
        {
            Dashboard();
            var screen = Phone.Tap("ic_menu.svg");
            Assert.Contains("== OptionsPage: Mi perfil ==", screen);
            Assert.Contains("Tarjeta de empleado", screen);
            // Matches a version alone on its line, such as v1.2 or v2.0.13.
            Assert.Matches(@"\nv\d+(\.\d+)+\n", screen);
            Phone.Tap("Tarjeta de empleado");
            Assert.Equal("TarjetaEmpleadoPage", Phone.Pages.Last());
            Phone.Back();
            Assert.Contains("¿Quieres cerrar la sesión?", Phone.Tap("Cerrar sesión"));
            // Answering No keeps the session, so the Back below returns to the dashboard, where
            // Recursos humanos is tapped.
            Phone.Tap("No");
            Phone.Back();

            Assert.Contains("== OptionsPage: Recursos humanos ==", Phone.Tap("Recursos humanos"));
            screen = Phone.Tap("Documentos");
            Assert.Contains("== OptionsPage: Documentos ==", screen);
            Assert.Contains("Código ético", screen);
            screen = Phone.Tap("Calendario laboral");
            Assert.Equal("WebViewNavigationPage", Phone.Pages.Last());
            Assert.Matches(@"web: http://\S+/es/intranetalvatec/rrhh/documentos/calendario-laboral\?mobileView=T", screen);
        }

        [Fact]
        public void SearcherFindsNewsAndFunctionalitiesAndOpensThem()
        {
            Dashboard();
            // Its result is discarded before typing, so the q=Alvatec check below reads a later
            // Received call.
            Intranet.Received();
            var screen = Phone.Type(2, "Alvatec");
            Assert.Contains("== SearcherPage ==", screen);
            Assert.Contains("Alvatec patrocina la carrera solidaria de Valencia", screen);
            Assert.DoesNotContain("Nuevos uniformes", screen);
            Assert.Contains("q=Alvatec", Intranet.Received());
            screen = Phone.Tap("Alvatec patrocina la carrera solidaria de Valencia");
            Assert.Contains("== NewDetailPage ==", screen);
            Assert.Contains("Más de 200 compañeros", screen);
            Phone.Back();
            Phone.Scroll(Phone.Find("scroll for more"));
            Phone.Type(2, "de");
            Intranet.Received();
            Phone.Scroll(Phone.Find("scroll for more"));
            // The scroll after the new query de asks for offset 10 with limit 10, the second page
            // of ten for that query.
            Assert.Contains("offset=10&limit=10", Intranet.Received());

            Phone.Tap("Funcionalidades");
            screen = Phone.Type(2, "recursos");
            Assert.Contains("Recursos humanos", screen);
            Assert.DoesNotContain("Portal del empleado", screen);
            // Capital L here, unlike the dashboard's menu=lateral; Assert.Contains compares
            // case-sensitively, so each check needs the exact case of its request.
            Assert.Contains("menu=Lateral", Intranet.Received());
            Assert.Contains("== OptionsPage: Recursos humanos ==", Phone.Tap("Recursos humanos"));
            Phone.Back();
            Phone.Type(2, "portal");
            screen = Phone.Tap("Portal del empleado");
            Assert.Matches(@"web: http://\S+/es/intranetalvatec/portal-empleado\?mobileView=T", screen);
        }

        [Fact]
        public void FavouritesAreStarredListedOpenedAndUnstarred()
        {
            Phone.Launch();
            Phone.WaitFor("Iniciar sesión");
            Phone.Tap("Habla con Trinity");
            Phone.Back();
            SignIn();
            Phone.WaitFor("Alvatec renueva su certificación ISO 9001");
            Phone.Tap("Recursos humanos");
            // Starring swaps the favoritos icon for favoritos_seleccionado.
            Assert.Contains("favoritos_seleccionado", Phone.Tap("image: favoritos"));
            Phone.Back();
            Phone.Tap("Portal del empleado");
            Phone.Tap("image: favoritos");
            Phone.Back();
            Assert.Contains("Portal del empleado", File.ReadAllText(Path.Combine(DataFolder, "preferences.json")));

            var screen = Phone.Tap("Favoritos");
            Assert.Contains("== FavoritosPage ==", screen);
            // The two items are the entries starred above, Recursos humanos and Portal del
            // empleado.
            Assert.Contains("list (2 items)", screen);
            screen = Phone.Tap("Portal del empleado");
            Assert.Matches(@"web: http://\S+/es/intranetalvatec/portal-empleado\?mobileView=T", screen);
            Phone.Back();
            screen = Phone.Tap("Recursos humanos");
            Assert.Contains("Vacaciones", screen);
            // Unstarring from the page opened out of Favoritos turns the icon back, and the list
            // shrinks to one item once the page is left.
            Assert.Contains("image: favoritos", Phone.Tap("image: favoritos_seleccionado"));
            screen = Phone.Back();
            Assert.Contains("list (1 items)", screen);
            Assert.DoesNotContain("Recursos humanos", File.ReadAllText(Path.Combine(DataFolder, "preferences.json")));
        }

        /// <summary>
        /// The first two rows use the default parameter expand.svg,collapse.svg: true gives the
        /// first name, false the second; the third row passes null as the parameter and still
        /// expects expand.svg for true.
        /// </summary>
        [Theory]
        [InlineData(true, "expand.svg")]
        [InlineData(false, "collapse.svg")]
        [InlineData(true, null, "expand.svg")]
        public void SwitchImageConverterPicksTheImageOfTheFlag(bool flag, string expected, string parameter = "expand.svg,collapse.svg")
        {
            // A result that is not a FileImageSource becomes null through as, and image?.File then
            // compares null with the expected name.
            var image = new SwitchImageConverter().Convert(flag, null, parameter, null) as FileImageSource;
            Assert.Equal(expected, image?.File);
        }
    }
}
