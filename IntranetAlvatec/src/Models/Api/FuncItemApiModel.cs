/*
 * Describes a menu tree: a main menu of items (icon, link, label) and secondary entries, each with
 * a reference id and a list of section items. None of these classes has JsonProperty attributes,
 * so the C# property names act as the JSON keys. On reading, Newtonsoft's case-insensitive
 * matching lets "menu" and "Menu" both fill them. FuncItemApiModelSplit keeps the two parts as raw
 * strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IntranetAlvatec.Models.Api
{
    public class Item
    {
        public string Icon { get; set; }
        public string Href { get; set; }
        public string Label { get; set; }
    }

    public class Principal
    {
        public Item Item { get; set; }
    }

    public class Menu
    {
        public List<Principal> Principal { get; set; }
    }

    public class SeccionContainer
    {
        public Item Seccion { get; set; }
    }

    public class ItemSec
    {
        public string RefId { get; set; }
        public List<SeccionContainer> Secciones { get; set; }
    }

    public class Secundario
    {
        public ItemSec Item { get; set; }
    }

    public class FuncItemApiModel
    {
        public Menu menu { get; set; }
        public List<Secundario> Secundario { get; set; }
    }

    public class FuncItemApiModelSplit
    {
        public string Menu { get; set; }
        public string Secundario { get; set; }
    }
}
