/*
 * Wraps the reply to an availability submission: a status block with a message and status text,
 * plus the echoed request and the response data.
 */
using Newtonsoft.Json;
using System;

namespace IntranetAlvatec.Models.Api
{
    public class StatusResponse
    {
        
            [JsonProperty("message")]
            public string Message { get; set; }
            [JsonProperty("status")]
            public string Status { get; set; }        
    }

    public class CuadranteDisponibilidadApiModelResponse
    {
        /// <summary>
        /// Typed as object, so Newtonsoft leaves whatever JSON arrives as an untyped token. Callers
        /// have to inspect or convert it themselves.
        /// </summary>
        [JsonProperty("dataResponse")]
        public Object DataResponse { get; set; }
        [JsonProperty("dataRequest")]
        public Object DataRequest { get; set; }
        [JsonProperty("statusResponse")]
        public StatusResponse StatusResponse { get; set; }
    }
}
