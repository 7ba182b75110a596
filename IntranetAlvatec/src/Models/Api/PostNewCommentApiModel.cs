/*
 * Request body for posting a comment: a command, the message text and a mgnlModelExecutionUUID
 * value, all strings.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class PostNewCommentApiModel
    {
        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("messageText")]
        public string MessageText { get; set; }

        [JsonProperty("mgnlModelExecutionUUID")]
        public string MgnlModelExecutionUUID { get; set; }
    }
}
