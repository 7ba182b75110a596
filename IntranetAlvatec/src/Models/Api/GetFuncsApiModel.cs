/*
 * Request body asking for the function menu by type and version. Default() picks the bottom menu
 * at version 2.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace IntranetAlvatec.Models.Api
{
    public class GetFuncsApiModel
    {
        [JsonProperty("menu")]
        public string Menu { get; set; }

        [JsonProperty("version")]
        public int? Version { get; set; }

        public enum MenuType
        {
            [Description("inferior")]
            Inferior,
            [Description("lateral")]
            Lateral
        }

        public static GetFuncsApiModel Default()
        {
            // MenuType.Inferior.ToString() yields the member name "Inferior". The Description
            // attributes are not read here, so the value sent is capitalised.
            return new GetFuncsApiModel
            {
                Menu = MenuType.Inferior.ToString(),
                Version = 2
            };
        }
    }
}
