/*
 * Gives Newtonsoft.Json typed shapes for a legal-notice document: a root AvisoLegalApiModel holds
 * localized title, message, button and code fields plus a list of Element entries, each of which
 * may carry a nested Download. Keys with jcr: and mgnl: prefixes hold repository node metadata and
 * reach C# through JsonProperty names, since a colon is not allowed in an identifier. Country is a
 * separate flat shape that none of the other three classes references.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IntranetAlvatec.Models.Api
{
    /// <summary>
    /// Each localized field comes in a set of six keyed by suffix: unsuffixed, _en, _de, _fr, _pt
    /// and _pt_BR, so titulo, mensaje, boton and codigoavisolegal each map to six properties;
    /// adding a language means adding one property to every set.
    /// </summary>
    public class AvisoLegalApiModel
    {
        /// <summary>
        /// The suffixed codes are long: a missing key leaves 0, while a JSON null or a non-numeric
        /// value makes deserialization throw.
        /// </summary>
        [JsonProperty("codigoavisolegal_en")]
        public long CodigoavisolegalEn { get; set; }
        [JsonProperty("titulo")]
        public string Titulo { get; set; }
        /// <summary>
        /// Guid needs a parseable GUID string in the JSON; a missing key leaves the default value
        /// instead of null.
        /// </summary>
        [JsonProperty("jcr:uuid")]
        public Guid JcrUuid { get; set; }
        [JsonProperty("titulo_pt_BR")]
        public string TituloPtBr { get; set; }
        [JsonProperty("boton_fr")]
        public string BotonFr { get; set; }
        [JsonProperty("titulo_en")]
        public string TituloEn { get; set; }
        [JsonProperty("mensaje_fr")]
        public string MensajeFr { get; set; }
        [JsonProperty("mgnl:lastModifiedBy")]
        public string MgnlLastModifiedBy { get; set; }
        [JsonProperty("mensaje_pt_BR")]
        public string MensajePtBr { get; set; }
        /// <summary>
        /// DateTimeOffset is non-nullable, so a missing key leaves DateTimeOffset.MinValue and a
        /// JSON null makes deserialization throw; the same holds for every date field in these
        /// classes.
        /// </summary>
        [JsonProperty("mgnl:lastActivated")]
        public DateTimeOffset MgnlLastActivated { get; set; }
        [JsonProperty("mensaje_pt")]
        public string MensajePt { get; set; }
        [JsonProperty("codigoavisolegal_de")]
        public long CodigoavisolegalDe { get; set; }
        [JsonProperty("mensaje_de")]
        public string MensajeDe { get; set; }
        [JsonProperty("boton_pt_BR")]
        public string BotonPtBr { get; set; }
        [JsonProperty("mgnl:created")]
        public DateTimeOffset MgnlCreated { get; set; }
        [JsonProperty("codigoavisolegal_pt_BR")]
        public long CodigoavisolegalPtBr { get; set; }
        /// <summary>
        /// Unlike the suffixed codes, the unsuffixed codigoavisolegal is a string, so the
        /// default-language code is kept as text and does not share a type with the long variants.
        /// </summary>
        [JsonProperty("codigoavisolegal")]
        public string Codigoavisolegal { get; set; }
        [JsonProperty("mgnl:template")]
        public string MgnlTemplate { get; set; }
        [JsonProperty("jcr:created")]
        public DateTimeOffset JcrCreated { get; set; }
        [JsonProperty("codigoavisolegal_pt")]
        public long CodigoavisolegalPt { get; set; }
        [JsonProperty("jcr:createdBy")]
        public string JcrCreatedBy { get; set; }
        [JsonProperty("boton_en")]
        public string BotonEn { get; set; }
        [JsonProperty("codigoavisolegal_fr")]
        public long CodigoavisolegalFr { get; set; }
        [JsonProperty("mgnl:lastActivatedBy")]
        public string MgnlLastActivatedBy { get; set; }
        [JsonProperty("mgnl:lastModified")]
        public DateTimeOffset MgnlLastModified { get; set; }
        [JsonProperty("titulo_fr")]
        public string TituloFr { get; set; }
        [JsonProperty("boton_de")]
        public string BotonDe { get; set; }
        [JsonProperty("boton_pt")]
        public string BotonPt { get; set; }
        [JsonProperty("mensaje_en")]
        public string MensajeEn { get; set; }
        [JsonProperty("titulo_pt")]
        public string TituloPt { get; set; }
        [JsonProperty("mgnl:activationStatus")]
        public bool MgnlActivationStatus { get; set; }
        /// <summary>
        /// No initializer is set, so Elements stays null when the key is absent and code iterating
        /// it must check for null first.
        /// </summary>
        [JsonProperty("elements")]
        public List<Element> Elements { get; set; }        
        [JsonProperty("mgnl:createdBy")]
        public string MgnlCreatedBy { get; set; }
        [JsonProperty("titulo_de")]
        public string TituloDe { get; set; }
        [JsonProperty("jcr:primaryType")]
        public string JcrPrimaryType { get; set; }
        [JsonProperty("mensaje")]
        public string Mensaje { get; set; }
        [JsonProperty("boton")]
        public string Boton { get; set; }
    }

    /// <summary>
    /// One entry of the notice's elements list: a text, a country string and a required flag, with
    /// node metadata and an optional attached file.
    /// </summary>
    public class Element
    {
        [JsonProperty("mgnl:created")]
        public DateTimeOffset MgnlCreated { get; set; }
        [JsonProperty("country")]
        public string Country { get; set; }        
        [JsonProperty("jcr:created")]
        public DateTimeOffset JcrCreated { get; set; }
        [JsonProperty("jcr:createdBy")]
        public string JcrCreatedBy { get; set; }
        [JsonProperty("jcr:uuid")]
        public Guid JcrUuid { get; set; }
        [JsonProperty("obligatorio")]
        public bool Obligatorio { get; set; }
        [JsonProperty("mgnl:lastActivatedBy")]
        public string MgnlLastActivatedBy { get; set; }
        [JsonProperty("mgnl:lastModified")]
        public DateTimeOffset MgnlLastModified { get; set; }
        [JsonProperty("texto")]
        public string Texto { get; set; }
        /// <summary>
        /// NullValueHandling.Ignore skips a JSON null for download on read and leaves a null
        /// Download out when serializing, so entries without a file keep the property null.
        /// </summary>
        [JsonProperty("download", NullValueHandling = NullValueHandling.Ignore)]
        public Download Download { get; set; }
        [JsonProperty("mgnl:lastModifiedBy")]
        public string MgnlLastModifiedBy { get; set; }
        [JsonProperty("mgnl:lastActivated")]
        public DateTimeOffset MgnlLastActivated { get; set; }
        [JsonProperty("mgnl:activationStatus")]
        public bool MgnlActivationStatus { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("mgnl:createdBy")]
        public string MgnlCreatedBy { get; set; }
        [JsonProperty("jcr:primaryType")]
        public string JcrPrimaryType { get; set; }
    }

    /// <summary>
    /// File metadata for an element attachment; Path and Link are plain strings, and its GUID-typed
    /// version fields follow the same non-nullable rules as JcrUuid.
    /// </summary>
    public class Download
    {
        [JsonProperty("mgnl:created")]
        public DateTimeOffset MgnlCreated { get; set; }
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        [JsonProperty("jcr:created")]
        public DateTimeOffset JcrCreated { get; set; }
        [JsonProperty("mgnl:comment")]
        public string MgnlComment { get; set; }
        [JsonProperty("jcrDownload")]
        public bool JcrDownload { get; set; }
        [JsonProperty("metadataStandard")]
        public string MetadataStandard { get; set; }
        [JsonProperty("jcr:createdBy")]
        public string JcrCreatedBy { get; set; }
        [JsonProperty("link")]
        public string Link { get; set; }
        [JsonProperty("caption")]
        public string Caption { get; set; }
        [JsonProperty("jcr:uuid")]
        public Guid JcrUuid { get; set; }
        [JsonProperty("mimeType")]
        public string MimeType { get; set; }
        [JsonProperty("mgnl:lastActivatedBy")]
        public string MgnlLastActivatedBy { get; set; }
        [JsonProperty("mgnl:lastModified")]
        public DateTimeOffset MgnlLastModified { get; set; }
        [JsonProperty("jcr:versionHistory")]
        public Guid JcrVersionHistory { get; set; }
        [JsonProperty("path")]
        public string Path { get; set; }
        [JsonProperty("mgnl:lastModifiedBy")]
        public string MgnlLastModifiedBy { get; set; }
        [JsonProperty("jcr:isCheckedOut")]
        public bool JcrIsCheckedOut { get; set; }
        [JsonProperty("mgnl:lastActivated")]
        public DateTimeOffset MgnlLastActivated { get; set; }
        [JsonProperty("mgnl:activationStatus")]
        public bool MgnlActivationStatus { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("mgnl:createdBy")]
        public string MgnlCreatedBy { get; set; }
        [JsonProperty("jcr:primaryType")]
        public string JcrPrimaryType { get; set; }
        [JsonProperty("jcr:baseVersion")]
        public Guid JcrBaseVersion { get; set; }
    }

    /// <summary>
    /// Flat record of two country codes, a language, a domain and an enabled flag; Element.Country
    /// is a plain string and is not bound to this type.
    /// </summary>
    public class Country
    {
        [JsonProperty("countryr")]
        public string Countryr { get; set; }

        [JsonProperty("countryk")]
        public string Countryk { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }

        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Checked has no JsonProperty, so Newtonsoft reads and writes it under its own name
        /// "Checked"; when absent from input it stays false.
        /// </summary>
        public bool Checked { get; set; }
    }
}
