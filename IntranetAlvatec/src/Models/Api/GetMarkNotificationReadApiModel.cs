/*
 * Request body for marking a notification as read or dismissed. It holds the notification uuid,
 * buttons and a dismissed flag, all as strings.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetMarkNotificationReadApiModel
    {
        [JsonProperty("addNotification")]
        public string AddNotification { get; set; }

        [JsonProperty("notifyuuid")]
        public string Notifyuuid { get; set; }

        [JsonProperty("buttons")]
        public string Buttons { get; set; }

        [JsonProperty("descartada")]
        public string Descartada { get; set; }
    }
}
