/*
 * Keeps the favourite menu entries as one JSON array in the preferences.
 */
using IntranetAlvatec.Classes;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace IntranetAlvatec.Models
{
    /// <summary>
    /// The user's favourite menu entries, kept as JSON in the preferences.
    /// </summary>
    public static class Favorites
    {
        public static List<MenuItem> ListaFavoritos
        {
            // Each read parses the stored JSON afresh. Changes to the returned list are kept only
            // once it is assigned back, and missing data reads as an empty list.
            get => JsonConvert.DeserializeObject<List<MenuItem>>(Preferences.Get(AppPreferences.Favoritos.Fav, "[]")) ?? new List<MenuItem>();
            set => Preferences.Set(AppPreferences.Favoritos.Fav, JsonConvert.SerializeObject(value));
        }

        public static bool IsFavorito(string titulo)
        {
            // Matches by title only, so entries sharing a title count as one favourite.
            return ListaFavoritos.Any(x => x.Titulo == titulo);
        }
    }
}
