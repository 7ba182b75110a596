/*
 * Request body for fetching one payslip, with every field held as a string.
 */
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class GetNominaApiModel
    {
        [JsonProperty("p_File")]
        public string File { get; set; }

        [JsonProperty("p_Fec_Nomina")]
        public string FecNomina { get; set; }

        [JsonProperty("p_Id_Empleado")]
        public string IdEmpleado { get; set; }

        [JsonProperty("p_Tp_Nomina")]
        public string TpNomina { get; set; }

        [JsonProperty("p_Or_Empleado")]
        public string OrEmpleado { get; set; }

        /// <summary>
        /// The dates are strings, so they are sent in whatever format the caller puts in them.
        /// </summary>
        [JsonProperty("p_Fec_Pago")]
        public string FecPago { get; set; }

        [JsonProperty("p_Id_Organization")]
        public string IdOrganization { get; set; }
    }
}
