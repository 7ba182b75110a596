/*
 * Builds the JSON request bodies for news queries. Each static factory creates an instance and
 * fills its filters from the user's profile values in Xamarin.Essentials Preferences, with "|both"
 * appended to the role and "|ALL" appended to the area and country. Some factories also add the
 * BusinessCode between the area and "|ALL". Paging comes from Offset and Limit, and every factory
 * sorts by "jcrDate desc". Each factory except Default passes Lang through LanguageFilter before
 * returning, so a stored "pt_BR" is sent as "pt-BR".
 */
using System;
using IntranetAlvatec.Classes;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace IntranetAlvatec.Models.Api
{
    public class GetNewsApiModel
    {
        /// <summary>
        /// Backing fields hold the value after the setter has wrapped it for a like match, so the
        /// getters return the wrapped form.
        /// </summary>
        private string _jcrDescription;
        private string _jcrTitle;

        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("offset")]
        public int Offset { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }

        [JsonProperty("rol")]
        public string Rol { get; set; }

        [JsonProperty("filtroArea")]
        public string FiltroArea { get; set; }

        [JsonProperty("filtroPais")]
        public string FiltroPais { get; set; }

        [JsonProperty("orderBy")]
        public string OrderBy { get; set; }

        [JsonProperty("jcrCountry")]
        public string JcrCountry { get; set; }

        /// <summary>
        /// Serialized under the key "jcrDescription[like]". The value is stored already wrapped in
        /// percent signs.
        /// </summary>
        [JsonProperty("jcrDescription[like]")]
        public string JcrDescription
        {
            get => _jcrDescription;
            set
            {
                _jcrDescription = value;
                // Only non-empty text gets wrapped, so null and "" are stored unchanged. For
                // example, "plan" becomes "%plan%". Assigning the wrapped value back wraps it
                // again, giving "%%plan%%".
                if (!string.IsNullOrEmpty(_jcrDescription))
                {
                    _jcrDescription = $"%{_jcrDescription}%";
                }
            }
        }

        /// <summary>
        /// Works the same as JcrDescription, but serializes under "jcrTitle[like]". None of the
        /// factories in this class set it.
        /// </summary>
        [JsonProperty("jcrTitle[like]")]
        public string JcrTitle
        {
            get => _jcrTitle;
            set
            {
                _jcrTitle = value;
                if (!string.IsNullOrEmpty(_jcrTitle))
                {
                    _jcrTitle = $"%{_jcrTitle}%";
                }
            }
        }

        /// <summary>
        /// Only LoadFilterNews sets this, copying the caller's q unchanged.
        /// </summary>
        [JsonProperty("q")]
        public string Q { get; set; }

        /// <summary>
        /// Lang is never assigned here and LanguageFilter is not called, so Lang stays null. Offset
        /// keeps its default of 0. If the stored role is "empleado", Rol becomes "empleado|both". A
        /// missing role yields just "|both".
        /// </summary>
        public static GetNewsApiModel Default()
        {
            return new GetNewsApiModel
            {
                Rol = $"{Preferences.Get(AppPreferences.Perfil.Rol, string.Empty)}|both",
                FiltroArea = $"{Preferences.Get(AppPreferences.Perfil.Area, string.Empty)}|ALL",
                FiltroPais = $"{Preferences.Get(AppPreferences.Perfil.Pais, string.Empty)}|ALL",
                Limit = 10,
                OrderBy = "jcrDate desc"
            };
        }

        /// <summary>
        /// The caller sets the paging. The description filter is set only when desc has text.
        /// </summary>
        public static GetNewsApiModel LoadMoreDefaultNews(int offset, int limit, string desc)
        {
            var apiModel = new GetNewsApiModel
            {
                Rol = $"{Preferences.Get(AppPreferences.Perfil.Rol, string.Empty)}|both",
                FiltroArea = $"{Preferences.Get(AppPreferences.Perfil.Area, string.Empty)}|ALL",
                FiltroPais = $"{Preferences.Get(AppPreferences.Perfil.Pais, string.Empty)}|ALL",
                Offset = offset,
                Limit = limit
            };

            // An empty desc becomes null rather than "", so no like filter is set. Non-empty text
            // passes through the setter and gets wrapped, e.g. "x" becomes "%x%".
            apiModel.JcrDescription = !string.IsNullOrEmpty(desc) ?  desc : null;
            apiModel.OrderBy = "jcrDate desc";
            // Lang was never assigned in this factory, so LanguageFilter receives null and returns
            // null.
            apiModel.Lang = LanguageFilter(apiModel.Lang);
            return apiModel;

        }


        /// <summary>
        /// The area filter has three segments, area|BusinessCode|ALL, e.g. "Area|Code|ALL". Lang
        /// comes from AppCfg.Idioma rather than from Preferences. The first page is 6 items.
        /// </summary>
        public static GetNewsApiModel DashboardNews()
        {
            var apiModel = new GetNewsApiModel
            {
                Rol = $"{Preferences.Get(AppPreferences.Perfil.Rol, string.Empty)}|both",
                FiltroArea = $"{Preferences.Get(AppPreferences.Perfil.Area, string.Empty)}|{Preferences.Get(AppPreferences.Perfil.BusinessCode, string.Empty)}|ALL",
                FiltroPais = $"{Preferences.Get(AppPreferences.Perfil.Pais, string.Empty)}|ALL",
                Offset = 0,
                Limit = 6,
                Lang = CrossBase<AppCfg>.Current.Idioma,
                OrderBy = "jcrDate desc"
            };

            apiModel.Lang = LanguageFilter(apiModel.Lang);
            return apiModel;
        }

        /// <summary>
        /// Only "pt_BR" is rewritten, compared ignoring case under the current culture. "PT_br"
        /// returns "pt-BR", while "es_ES", "" and null are returned unchanged.
        /// </summary>
        private static string LanguageFilter(string lang)
        {
            if (lang != null &&
                lang.Equals("pt_BR", StringComparison.CurrentCultureIgnoreCase))
            {
                return "pt-BR";
            }

            return lang;
        }

        /// <summary>
        /// Uses the same filters as DashboardNews with caller paging. It does not copy Idioma,
        /// though, so Lang reaches LanguageFilter as null and stays null.
        /// </summary>
        public static GetNewsApiModel LoadMoreDashboardNews(int offset, int limit)
        {
            var apiModel = new GetNewsApiModel()
            {
                Rol = $"{Preferences.Get(AppPreferences.Perfil.Rol, string.Empty)}|both",
                FiltroArea = $"{Preferences.Get(AppPreferences.Perfil.Area, string.Empty)}|{Preferences.Get(AppPreferences.Perfil.BusinessCode, string.Empty)}|ALL",
                FiltroPais = $"{Preferences.Get(AppPreferences.Perfil.Pais, string.Empty)}|ALL",
                Offset = offset,
                Limit = limit,
                OrderBy = "jcrDate desc"
            };

            apiModel.Lang = LanguageFilter(apiModel.Lang);
            return apiModel;
        }

        /// <summary>
        /// Filters only by the profile language, with no role, area or country. A missing
        /// preference gives Lang "", which LanguageFilter leaves as "".
        /// </summary>
        public static GetNewsApiModel NewsSection()
        {
            var apiModel = new GetNewsApiModel
            {
                Lang = Preferences.Get(AppPreferences.Perfil.Lang, string.Empty),
                Offset = 0,
                Limit = 10,
                OrderBy = "jcrDate desc"
            };

            apiModel.Lang = LanguageFilter(apiModel.Lang);
            return apiModel;
        }

        /// <summary>
        /// Same as NewsSection, but the offset and limit come from the caller.
        /// </summary>
        public static GetNewsApiModel LoadNewsMore(int offset, int limit)
        {
            var apiModel = new GetNewsApiModel
            {
                Lang = Preferences.Get(AppPreferences.Perfil.Lang, string.Empty),
                Offset = offset,
                Limit = limit,
                OrderBy = "jcrDate desc"
            };

            apiModel.Lang = LanguageFilter(apiModel.Lang);
            return apiModel;
        }

        /// <summary>
        /// Combines the profile language with the role and the three-segment area filter used by
        /// the dashboard factories.
        /// </summary>
        public static GetNewsApiModel LoadNewsSectionMore(int offset, int limit)
        {
            var apiModel = new GetNewsApiModel
            {
                Rol = $"{Preferences.Get(AppPreferences.Perfil.Rol, string.Empty)}|both",
                Lang = Preferences.Get(AppPreferences.Perfil.Lang, string.Empty),
                FiltroArea = $"{Preferences.Get(AppPreferences.Perfil.Area, string.Empty)}|{Preferences.Get(AppPreferences.Perfil.BusinessCode, string.Empty)}|ALL",
                FiltroPais = $"{Preferences.Get(AppPreferences.Perfil.Pais, string.Empty)}|ALL",
                Offset = offset,
                Limit = limit,
                OrderBy = "jcrDate desc"
            };

            apiModel.Lang = LanguageFilter(apiModel.Lang);
            return apiModel;
        }

        /// <summary>
        /// Sets no Rol, and its area filter has no BusinessCode segment. Q carries the caller's
        /// search text.
        /// </summary>
        public static GetNewsApiModel LoadFilterNews(int offset, int limit, string q)
        {
            var apiModel = new GetNewsApiModel
            {
                Lang = Preferences.Get(AppPreferences.Perfil.Lang, string.Empty),
                FiltroArea = $"{Preferences.Get(AppPreferences.Perfil.Area, string.Empty)}|ALL",
                FiltroPais = $"{Preferences.Get(AppPreferences.Perfil.Pais, string.Empty)}|ALL",
                Offset = offset,
                Limit = limit,
                OrderBy = "jcrDate desc",
                Q = q
            };

            apiModel.Lang = LanguageFilter(apiModel.Lang);
            return apiModel;
        }
    }
}
