/*
 * Deserializes an apps listing: the "results" array of AppApiModel. Each app has separate Android
 * and iOS links, a title and subtitle, and an Image node with file Metadata. Keys starting with
 * "@" are node properties such as name, path and id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IntranetAlvatec.Models.Api
{
    public class Metadata
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        [JsonProperty("mimeType")]
        public string MimeType { get; set; }
        /// <summary>
        /// The size and dimensions are strings, so numeric JSON values arrive as text and must be
        /// parsed by the caller.
        /// </summary>
        [JsonProperty("fileSize")]
        public string FileSize { get; set; }
        [JsonProperty("height")]
        public string Height { get; set; }
        [JsonProperty("width")]
        public string Width { get; set; }
        [JsonProperty("format")]
        public string Format { get; set; }
        [JsonProperty("creator")]
        public List<string> Creator { get; set; }
        /// <summary>
        /// These are non-nullable DateTime values. A missing key leaves default(DateTime), while a
        /// JSON null cannot be converted to this type.
        /// </summary>
        [JsonProperty("date")]
        public DateTime Date { get; set; }
        [JsonProperty("created")]
        public DateTime Created { get; set; }
        [JsonProperty("modified")]
        public DateTime Modified { get; set; }
    }

    public class Image 
    {
        [JsonProperty("@name")]
        public string Name { get; set; }
        [JsonProperty("@path")]
        public string Path { get; set; }
        [JsonProperty("@id")]
        public string Id { get; set; }
        [JsonProperty("@link")]
        public string Link { get; set; }
        [JsonProperty("metadata")]
        public Metadata Metadata { get; set; }
    }

    public class AppApiModel
    {
        [JsonProperty("@name")]
        public string Name { get; set; }
        [JsonProperty("@path")]
        public string Path { get; set; }
        [JsonProperty("@id")]
        public string Id { get; set; }
        [JsonProperty("@nodeType")]
        public string NodeType { get; set; }
        /// <summary>
        /// The two platform links are separate fields; choosing between them is left to the caller.
        /// </summary>
        [JsonProperty("urlAndroid")]
        public string UrlAndroid { get; set; }
        [JsonProperty("urlIos")]
        public string UrlIos { get; set; }
        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("image")]
        public Image Image { get; set; }
        /// <summary>
        /// The element type is object, so each child node is deserialized without a fixed shape.
        /// </summary>
        [JsonProperty("@nodes")]
        public List<object> Nodes { get; set; }
    }

    public class MisAppsApiModel
    {
        [JsonProperty("results")]
        public List<AppApiModel> Apps { get; set; }
    }
}
