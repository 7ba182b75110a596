/*
 * Builds a method-and-params request for covid status. The additional properties carry an optional
 * numeric id under "situm_id" and a list of answers, each pairing a question id with an answer id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IntranetAlvatec.Models.Api
{
    public class GetCovidStatusModel
    {
        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("params")]
        public Params Params { get; set; }
    }
    public class Params
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("additionalProperties")]
        public AdditionalProperties AdditionalProperties { get; set; }
    }
    public class AdditionalProperties
    {
        /// <summary>
        /// Nullable, so the request can be built without this id. The int ids in AnswerCovid, by
        /// contrast, always serialize, and read 0 when unset.
        /// </summary>
        [JsonProperty("situm_id")]
        public long? SitumId { get; set; }

        [JsonProperty("answer_covid")]
        public List<AnswerCovid> AnswerCovid { get; set; }
    }

    public class AnswerCovid
    {
        [JsonProperty("question_id")]
        public int QuestionId { get; set; }

        [JsonProperty("answer_id")]
        public int AnswerId { get; set; }
    }
}
