/*
 * NewsItemApiModel wraps the "results" array of news items. Each NewItemApiModel has two kinds of
 * properties. Plain auto-properties are filled from the JSON keys. NumLikes, NumComments,
 * LikeUsuario, IconoLike and Origin have no JSON key and are stored through the inherited
 * SetProperty. Their values are assigned outside this class after loading. Here filtroPais and
 * filtroArea arrive as string lists, unlike the single pipe-separated strings sent in
 * GetNewsApiModel.
 */
using System;
using System.Collections.Generic;
using IntranetAlvatec.Classes;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IntranetAlvatec.Models.Api
{
    public class NewsItemApiModel
    {
        [JsonProperty("results")]
        public IEnumerable<NewItemApiModel> Results { get; set; }
    }

    public class NewItemApiModel : NotificableObject
    {
        private int _numLikes;
        private int _numComments;
        private bool _likeUsuario;
        private string _iconoLike;
        private string _origin;
        [JsonProperty("@name")]
        public string Name { get; set; }

        [JsonProperty("@path")]
        public string Path { get; set; }

        [JsonProperty("@id")]
        public string Id { get; set; }

        [JsonProperty("@nodeType")]
        public string NodeType { get; set; }

        [JsonProperty("jcrCountry")]
        public string JcrCountry { get; set; }

        /// <summary>
        /// A list of country values, e.g. ["ES","ALL"], rather than the "ES|ALL" string used in
        /// requests.
        /// </summary>
        [JsonProperty("filtroPais")]
        public IEnumerable<string> FiltroPais { get; set; }

        [JsonProperty("imageHome")]
        public ImageInfo ImageHome { get; set; }

        [JsonProperty("jcrOutstanding")]
        public string JcrOutstanding { get; set; }

        [JsonProperty("jcrDescription")]
        public string JcrDescription { get; set; }

        [JsonProperty("filtroArea")]
        public IEnumerable<string> FiltroArea { get; set; }

        [JsonProperty("tags")]
        public IEnumerable<string> Tags { get; set; }

        [JsonProperty("jcrTitle")]
        public string JcrTitle { get; set; }

        [JsonProperty("rol")]
        public string Rol { get; set; }

        /// <summary>
        /// A non-nullable DateTime; a missing key leaves default(DateTime).
        /// </summary>
        [JsonProperty("jcrDate")]
        public DateTime JcrDate { get; set; }

        [JsonProperty("image")]
        public ImageInfo Image { get; set; }

       [JsonProperty("@nodes")]
        public IEnumerable<string> Nodes { get; set; }

        /// <summary>
        /// These public properties have no attribute, so Json.NET still maps them by name when
        /// serializing or deserializing. They are not JsonIgnore'd.
        /// </summary>
        public int NumLikes
        {
            get => _numLikes;
            // SetProperty receives the field by ref, so the base class both writes the field and
            // sees the new value.
            set => SetProperty(ref _numLikes, value);
        }

        public int NumComments
        {
            get => _numComments;
            set => SetProperty(ref _numComments, value);
        }

        public bool LikeUsuario
        {
            get => _likeUsuario;
            set => SetProperty(ref _likeUsuario, value);
        }

        public string IconoLike
        {
            get => _iconoLike;
            set => SetProperty(ref _iconoLike, value);
        }

        public string Origin
        {
            get => _origin;
            set => SetProperty(ref _origin, value);
        }
    }
}
