/*
 * Request body for the key-recovery form: identity fields, the captcha message, the employee type
 * and the new password. All fields are strings, so fec_nacim is sent as the caller formats it.
 */
using Newtonsoft.Json;
using System;

namespace IntranetAlvatec.Models.Api
{
    public class GetRecoverKeyApiModel
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("captchaMsg")]
        public string CaptchaMsg { get; set; }
        [JsonProperty("cod_empleado")]
        public string CodEmpleado { get; set; }
        [JsonProperty("dni")]
        public string Dni { get; set; }
        [JsonProperty("fec_nacim")]
        public string FechaNac { get; set; }
        [JsonProperty("num_ss")]
        public string NumSS { get; set; }
        [JsonProperty("pais")]
        public string Pais { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("tipo_empleado")]
        public string TipoEmpleado { get; set; }

    }
}
