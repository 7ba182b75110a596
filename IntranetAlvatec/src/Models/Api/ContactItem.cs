/*
 * Maps a JSON contact entry with name and phone strings, either left null when absent.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{    
    public class ContactItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
