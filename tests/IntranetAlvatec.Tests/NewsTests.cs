/*
 * Tests the news feature end to end on the simulated phone against the test server, and unit-tests
 * the news helpers, converters and filter view model. UI tests build on OpenNews and read each
 * screen as text in which every tappable element carries a bracketed number, which Near finds
 * relative to a nearby text. Calling Intranet.Received before an action empties the server's
 * request log, so the next call returns only the requests that action caused.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using IntranetAlvatec.Converters;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class NewsTests : AppTest
    {
        /// <summary>
        /// Headlines from the server's data: Iso shows that the dashboard has loaded, and both are
        /// tapped to open their detail pages.
        /// </summary>
        const string Iso = "Alvatec renueva su certificación ISO 9001";
        const string Carrera = "Alvatec patrocina la carrera solidaria de Valencia";

        /// <summary>The number of the first element showing the text, looking from the anchor's line up (-1) or down (1).</summary>
        static int Near(string screen, string anchor, string text, int step)
        {
            // The scan starts on the anchor's own line, so that line counts too. If the anchor is
            // missing, FindIndex returns -1 and the first lines[i] throws
            // IndexOutOfRangeException; the same happens if the scan runs off either end without a
            // match.
            var lines = screen.Split('\n');
            for (var i = Array.FindIndex(lines, l => l.Contains(anchor)); ; i += step)
            {
                // Matches an element line such as "[12] image: http…" and captures its number.
                // With an empty text it matches the first numbered element of any kind from the
                // anchor onward.
                var m = Regex.Match(lines[i], @"\[(\d+)\] " + Regex.Escape(text));
                if (m.Success)
                {
                    return int.Parse(m.Groups[1].Value);
                }
            }
        }

        /// <summary>
        /// With launch false the caller is already signed in on the dashboard, so only Noticias is
        /// tapped. Either way the method answers the screen once the first page of 10 items is
        /// shown.
        /// </summary>
        string OpenNews(bool launch = true)
        {
            if (launch)
            {
                Phone.Launch();
                SignIn();
                Phone.WaitFor(Iso);
            }
            Phone.Tap("Noticias");
            return Phone.WaitFor("list (10 items)");
        }

        [Fact]
        public void NewsListPagesThroughTheNewsOnScroll()
        {
            // Scrolling the end of the list asks for the next page at offset 10; 16 items in all
            // means the second page added 6.
            Assert.Contains("list (10 items), scroll for more", OpenNews());
            Intranet.Received();
            Phone.Scroll(Phone.Find("scroll for more"));
            var screen = Phone.WaitFor("list (16 items)");
            Assert.Contains("Alvatec partenaire du marathon de Paris", screen);
            Assert.Contains("\"query\":\"?lang=es&offset=10&limit=10", Intranet.Received());
        }

        [Fact]
        public void FilterByTextAndCountriesShowsOnlyWhatMatches()
        {
            OpenNews();
            Phone.Tap("imgMore");
            Phone.Answer("Filtrar noticias");
            Phone.Type(Phone.Find("entry \"Buscar\""), "de");
            Phone.Tap("button \"Buscar\"");
            // Waiting for text from a matching item makes sure the filtered first page has arrived
            // before the log is emptied, so the next log holds only the scroll request.
            Phone.WaitFor("portal de administración");
            Intranet.Received();
            var more = Phone.Scroll(Phone.Find("scroll for more"));
            Assert.Contains("list (13 items)", more);
            Assert.Contains("Alvatec partenaire du marathon de Paris", more);
            // Paging keeps the text filter: the second-page query ends with q=de after the sort
            // order.
            Assert.Matches("offset=10&limit=10&orderBy=[^\"]*&q=de\"", Intranet.Received());
            Phone.Tap("imgMore");
            Phone.Answer("Filtrar noticias");
            var countries = Phone.Tap("Selecciona los países");
            // Taps the check box nearest below the Francia label.
            Phone.Tap(Near(countries, "Francia", "check box", 1));
            Phone.Tap("Aceptar");
            Phone.Type(Phone.Find("entry \"Buscar\""), "agence");
            // Empties the log so it holds only the filtered search sent by the next tap.
            Intranet.Received();
            Phone.Tap("button \"Buscar\"");
            var screen = Phone.WaitFor("list (2 items)");
            Assert.Contains("Alvatec France ouvre une agence à Lyon", screen);
            Assert.Contains("Nouvelle tenue d'hiver", screen);
            // The country key is sent quoted and URL-encoded (%22 is a double quote), the same
            // quoting that FormatRequestData gives in the unit test below.
            Assert.Contains("jcrCountry=%22FR%22&q=agence", Intranet.Received());
        }

        [Fact]
        public void ReadANewsItemAndItsPhotoFullScreen()
        {
            OpenNews();
            var screen = Phone.Tap(Iso);
            Assert.Contains("== NewDetailPage", screen);
            Assert.Contains("Tres años más con la calidad certificada.", screen);
            Assert.Contains("La auditoría anual confirma la calidad de nuestros servicios.", screen);
            // The server's relative image link is shown rooted at the server URL; 64x48 is the
            // size the screen reports.
            Assert.Contains($"[image: {Intranet.Url}dam/noticias/ES101-auditoria.png 64x48]", screen);
            Assert.Matches(@"comentarios\.svg\s+\[\d+\] 1\s", screen);
            // The first http image above the headline is the item's photo, and tapping it opens
            // the full-screen photo page.
            screen = Phone.Tap(Near(screen, Iso, "image: http", -1));
            Assert.Contains("== PhotoDetailPage", screen);
            Assert.Contains($"image: {Intranet.Url}dam/noticias/ES101.png", screen);
        }

        [Fact]
        public void LikeFromTheDetailAndFromADashboardCard()
        {
            Phone.Launch();
            SignIn();
            // The heart above the headline on the dashboard card likes the item: it turns black
            // with count 1, and the server receives click=true.
            var screen = Phone.Tap(Near(Phone.WaitFor(Carrera), Carrera, "image: corazon", -1));
            Assert.Matches(@"corazon_negro\.svg\s+\[\d+\] 1\s", screen);
            Assert.Contains("click=true", Intranet.Received());
            OpenNews(false);
            // On the list, the ISO item shows 2 likes and is not yet liked; tapping the heart
            // below it raises the count to 3.
            screen = Phone.Tap(Iso);
            Assert.Matches(@"corazon\.svg\s+\[\d+\] 2\s", screen);
            screen = Phone.Tap(Near(screen, "corazon", "image: corazon", 1));
            Assert.Matches(@"corazon_negro\.svg\s+\[\d+\] 3\s", screen);
            Assert.Contains("click=true", Intranet.Received());
        }

        [Fact]
        public void ReadTheCommentsAndPostOne()
        {
            OpenNews();
            var screen = Phone.Tap(Carrera);
            // The first numbered element at or below the comments icon opens the comments.
            Phone.Tap(Near(screen, "comentarios.svg", "", 1));
            screen = Phone.WaitFor("2 Comentarios");
            Assert.Matches(@"¡Nos vemos allí![\s\S]*Yo me apunto", screen);
            Phone.Type(Phone.Find("editor"), "Allí estaré");
            Intranet.Received();
            Phone.Tap("Enviar");
            Phone.WaitFor("Mensaje enviado");
            Phone.Answer("Aceptar");
            screen = Phone.WaitFor("3 Comentarios");
            // After the reload to 3 comments, the posted comment appears above the existing ones,
            // under the signed-in user's name.
            Assert.Matches(@"Ana García López\s+Allí estaré[\s\S]*¡Nos vemos allí!", screen);
            // The comment is sent as a form body, UTF-8 percent-encoded, with + for the space.
            Assert.Contains("\"body\":\"command=command&messageText=All%C3%AD+estar%C3%A9", Intranet.Received());
        }

        [Theory]
        [InlineData("3", 3)]
        [InlineData("x", 0)]
        public void LikeInfoIsTheNumberTheFieldCarries(string value, int number)
        {
            // A value that is not a number counts as 0 likes.
            Assert.Equal(number, NewInfoHelper.FormatLikeInfo(value));
        }

        [Fact]
        public void CommentsAreTheChildNodesTheThreadNames()
        {
            // Comments are only the nodes listed in @nodes, in that list's order, so c2 comes
            // before c1 and the other node is left out.
            var thread = JsonConvert.DeserializeObject<NewCommentsItemApiModel>(
                "{\"results\":{\"title\":\"T\",\"@nodes\":[\"c2\",\"c1\"],\"c1\":{\"content\":\"one\"},\"c2\":{\"content\":\"two\"},\"other\":{\"content\":\"no\"}}}").Results;
            Assert.Equal("T", thread.Title);
            Assert.Equal(new[] { "two", "one" }, thread.Comment.ConvertAll(c => c.Content));
            // An empty @nodes list, and even a null results value, still give a Results object
            // with an empty Comment list.
            Assert.Empty(JsonConvert.DeserializeObject<NewCommentsItemApiModel>("{\"results\":{\"@nodes\":[]}}").Results.Comment);
            Assert.Empty(JsonConvert.DeserializeObject<NewCommentsItemApiModel>("{\"results\":null}").Results.Comment);
        }

        [Fact]
        public void ImageLinksAreRelativeToTheServerOrAbsolute()
        {
            // Gives the converted URI as text, or null when the converter returns no
            // UriImageSource.
            string Link(string link) => (new LinkToImageSource().Convert(link, typeof(ImageSource), null, null) as UriImageSource)?.Uri.ToString();
            Assert.Equal(Intranet.Url + "dam/noticias/ES101.png", Link("/dam/noticias/ES101.png"));
            Assert.Equal("https://cdn.example/a.png", Link("https://cdn.example/a.png"));
            Assert.Null(Link(""));
        }

        [Fact]
        public void TheFilterQueryQuotesTheCountriesAndTrimsTheText()
        {
            // The filter is built outside the app with null constructor arguments, which is enough
            // to build the query.
            var filter = new NewFilterViewModel(null, null, null) { TextoBuscar = " agence ", SelectedPaises = new ObservableCollection<Country> { new Country { Countryk = "ES" }, new Country { Countryk = "FR" } } };
            var query = filter.FormatRequestData(20, 10);
            // Countries are joined as quoted keys separated by |, the text is trimmed, and the
            // first argument becomes Offset.
            Assert.Equal(("\"ES\"|\"FR\"", "agence", 20), (query.JcrCountry, query.Q, query.Offset));
            Assert.True(filter.FilterEnabled);
            filter.TextoBuscar = "";
            filter.SelectedPaises.Clear();
            // With empty text and no countries, both fields are null and the default offset is 0.
            query = filter.FormatRequestData();
            Assert.Equal((null, null, 0), (query.JcrCountry, query.Q, query.Offset));
        }
    }
}
