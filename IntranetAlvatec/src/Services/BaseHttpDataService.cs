/*
 * Sends HTTP requests for the derived services and keeps cookies across requests and launches in a
 * JSON file. Each SendRequestAsync builds the request, loads the cookie jar from disk into a new
 * handler, sends, and writes the jar back. It then throws on a non-success status or returns the
 * body as text or deserialised JSON. ToFields flattens a model into name/value pairs, used both
 * for GET query strings and form bodies.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Base of the REST services: sends the request with the bearer token and keeps the response
    /// cookies in a jar saved in the app data folder.
    /// </summary>
    public abstract class BaseHttpDataService
    {
        public const string APPLICATION_JSON = "application/json";
        const string CookiesFile = "Cookies";
        /// <summary>
        /// A single static lock serialises every read and write of the cookie file across
        /// concurrent requests.
        /// </summary>
        static readonly object CookiesLock = new object();

        /// <summary>
        /// A null method is a GET. A GET's model goes into the query string, a POST's into a form
        /// or a JSON body as contentType says. A string or object T gets the body as text.
        /// </summary>
        protected async Task<T> SendRequestAsync<T>(Uri uri, HttpMethod method, IDictionary<string, string> headers, object model = null, string contentType = null)
        {
            method = method ?? HttpMethod.Get;
            var fields = ToFields(model);
            // Fields are appended after any existing query with "&", otherwise after "?", with
            // names and values escaped, e.g. {id=5, q="a b"} gives ?id=5&q=a%20b.
            if (method == HttpMethod.Get && fields.Any())
                uri = new Uri(uri.AbsoluteUri + (string.IsNullOrEmpty(uri.Query) ? "?" : "&") + string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));

            var request = new HttpRequestMessage(method, uri);
            // Only non-GET requests with a model get a body: the flattened fields as a form when
            // form-encoded, otherwise the whole model serialised as UTF-8 JSON.
            if (method != HttpMethod.Get && model != null)
                request.Content = contentType == HttpContentType.x_www_form_urlencoded ? new FormUrlEncodedContent(fields) : (HttpContent)new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, APPLICATION_JSON);
            // Headers are added without format checks; one the request headers refuse, such as a
            // content header, is skipped without an error.
            foreach (var header in headers ?? new Dictionary<string, string>())
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            // When a token is stored it replaces any Authorization header passed in headers.
            if (!string.IsNullOrEmpty(CrossBase<AppCfg>.Current.AccessToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", CrossBase<AppCfg>.Current.AccessToken);

            // Uses the handler from DependencyService when one is registered, otherwise a plain
            // HttpClientHandler. A new handler is made for each request, so the jar must be loaded
            // and saved around every call for cookies to carry over.
            var handler = DependencyService.Get<IHTTPClientHandlerService>()?.GetInsecureHandler() ?? new HttpClientHandler();
            handler.CookieContainer = ReadCookiesFromDisk(CookiesFile);
            using (var client = new HttpClient(handler))
            using (var response = await client.SendAsync(request))
            {
                // Saved before the status check, so cookies set by an error response are kept too.
                SaveCookiesToDisk(CookiesFile, handler.CookieContainer);
                response.EnsureSuccessStatusCode();
                var body = await response.Content.ReadAsStringAsync();
                // The double cast is what lets the string body be returned as T.
                if (typeof(T) == typeof(string) || typeof(T) == typeof(object))
                    return (T)(object)body;
                return JsonConvert.DeserializeObject<T>(body);
            }
        }

        /// <summary>
        /// The model's non-null values by their JSON names.
        /// </summary>
        static Dictionary<string, string> ToFields(object model)
        {
            if (model == null)
                return new Dictionary<string, string>();
            // Null values are dropped and strings pass unchanged. Other values become compact JSON
            // text with surrounding quotes trimmed, e.g. true gives "true", 5 gives "5", and a
            // date loses its quotes.
            return JObject.FromObject(model).Properties().Where(p => p.Value.Type != JTokenType.Null)
                          .ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None).Trim('"'));
        }

        public static CookieContainer ReadCookiesFromDisk(string name)
        {
            var container = new CookieContainer();
            var path = Path.Combine(FileSystem.AppDataDirectory, name);
            lock (CookiesLock)
            {
                if (File.Exists(path))
                {
                    // One Cookie per array entry, read back from the field names SaveCookiesToDisk
                    // writes.
                    foreach (var c in JArray.Parse(File.ReadAllText(path)))
                        container.Add(new Cookie((string)c["Name"], (string)c["Value"], (string)c["Path"], (string)c["Domain"]) { Expires = (DateTime)c["Expires"], Secure = (bool)c["Secure"], HttpOnly = (bool)c["HttpOnly"] });
                }
            }
            return container;
        }

        static void SaveCookiesToDisk(string name, CookieContainer container)
        {
            // Writes the jar's entire contents each time, overwriting the file, with the same
            // fields ReadCookiesFromDisk reads back.
            var cookies = CookieHelper.GetAllCookies(container).Select(c => new { c.Name, c.Value, c.Path, c.Domain, c.Expires, c.Secure, c.HttpOnly });
            lock (CookiesLock)
            {
                File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, name), JsonConvert.SerializeObject(cookies));
            }
        }

        public static void ClearCookies()
        {
            // The next request then starts with an empty jar. File.Delete does not throw when the
            // file is absent.
            File.Delete(Path.Combine(FileSystem.AppDataDirectory, CookiesFile));
        }
    }
}
