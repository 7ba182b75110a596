/*
 * Request body asking for a menu by name and version. Each factory fills in a fixed pair.
 */
using Newtonsoft.Json;
using System;

namespace IntranetAlvatec.Models.Api
{
    public class GetMenuItemApiModel
    {
        [JsonProperty("menu")]
        public string Menu { get; set; }

        [JsonProperty("version")]
        public int? Version { get; set; }

        /// <summary>
        /// Despite its name, this factory requests the "lateral" menu, at version 2.
        /// </summary>
        public static GetMenuItemApiModel Superior()
        {
            return new GetMenuItemApiModel
            {
                Menu = "lateral",
                Version = 2
            };
        }

        public static GetMenuItemApiModel Inferior()
        {
            return new GetMenuItemApiModel
            {
                Menu = "inferior",
                Version = 2
            };
        }

    }
}
