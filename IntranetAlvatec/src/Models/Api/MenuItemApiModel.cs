/*
 * Maps the nested menu JSON. "menu" holds a "principal" list and "secundario" is a list beside it.
 * Every list element wraps its content in an "item" object. A secondary item has a refid and a
 * "secciones" list, where each entry wraps a "seccion". A seccion in turn has a "subitem" list of
 * wrapped items. Example path: secundario[0].item.secciones[0].seccion.subitem[0].item.href.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class MenuItemApiModel
    {
        [JsonProperty("menu")]
        public MenuII Menu { get; set; }
        [JsonProperty("secundario")]
        public List<SecundarioMenu> Secundario { get; set; }
    }

    /// <summary>
    /// Exists only to model the extra "menu" object around the "principal" list.
    /// </summary>
    public class MenuII
    {
        [JsonProperty("principal")]
        public List<PrincipalMenu> Principal { get; set; }
    }

    public class SecundarioMenu
    {
        [JsonProperty("item")]
        public ItemSecundario Item { get; set; }
    }

    public class PrincipalMenu
    {
        [JsonProperty("item")]
        public ItemMenu Item { get; set; }
    }

    public class ItemMenu
    {
        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
    }

    /// <summary>
    /// Unlike ItemMenu, this has no icon, label or href of its own; its content lives in the
    /// sections.
    /// </summary>
    public class ItemSecundario
    {
        [JsonProperty("refid")]
        public string Refid { get; set; }
        [JsonProperty("secciones")]
        public List<Seccione> Secciones { get; set; }
    }

    public class ItemSubitem
    {
        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
    }

    public class Subitem
    {
        [JsonProperty("item")]
        public ItemSubitem Item { get; set; }
    }

    public class Seccion
    {
        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
        [JsonProperty("subitem")]
        public List<Subitem> Subitem { get; set; }
    }

    /// <summary>
    /// One-property wrapper matching {"seccion": {...}} inside the "secciones" array.
    /// </summary>
    public class Seccione
    {
        [JsonProperty("seccion")]
        public Seccion Seccion { get; set; }
    }
}
