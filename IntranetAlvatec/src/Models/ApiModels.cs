/*
 * Describes image assets as returned in JSON: ImageInfo holds @-prefixed name, path, id and link
 * keys and nests a MetadataInfo with file and image details.
 */
using IntranetAlvatec.Resx;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IntranetAlvatec.Models
{
    public class ImageInfo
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
        public MetadataInfo Metadata { get; set; }
    }

    public class MetadataInfo
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        [JsonProperty("mimeType")]
        public string MimeType { get; set; }
        /// <summary>
        /// Size and dimensions are strings, so numeric values must be parsed by the caller; Creator
        /// binds a JSON array of names.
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
        public IEnumerable<string> Creator { get; set; }
        /// <summary>
        /// The three dates are non-nullable DateTime: a missing key leaves DateTime.MinValue and a
        /// JSON null makes deserialization throw.
        /// </summary>
        [JsonProperty("date")]
        public DateTime Date { get; set; }
        [JsonProperty("created")]
        public DateTime Created { get; set; }
        [JsonProperty("modified")]
        public DateTime Modified { get; set; }

    }
}
