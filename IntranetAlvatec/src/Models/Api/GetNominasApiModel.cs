/*
 * Deserializes a payslip list response. GetNominasApiModel carries the list, the employee and
 * organization ids, and the error text and code. Each NominaApiModel keeps its amounts as strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;

namespace IntranetAlvatec.Models.Api
{

    public class NominaApiModel
    {
        [JsonProperty("p_Liquido")]
        public string Liquido { get; set; }
        [JsonProperty("p_Or_Paga_Empl")]
        public string OrPagaEmpl { get; set; }
        [JsonProperty("p_Fec_Nomina")]
        public string FecNomina { get; set; }
        [JsonProperty("p_Tp_Nomina")]
        public string TpNomina { get; set; }
        [JsonProperty("p_Or_Empleado")]
        public string OrEmpleado { get; set; }
        [JsonProperty("p_Or_Paga")]
        public string OrPaga { get; set; }
        [JsonProperty("p_Moneda")]
        public string Moneda { get; set; }
        [JsonProperty("p_Devengo")]
        public string Devengo { get; set; }
        [JsonProperty("p_Retenido")]
        public string Retenido { get; set; }

        /// <summary>
        /// Excluded from JSON. It parses Liquido using the es-ES culture, where the comma is the
        /// decimal separator, so "1.234,56" becomes 1234.56. float.Parse throws on a null Liquido
        /// or on non-numeric text.
        /// </summary>
        [JsonIgnore]
        public float LiquidoFloat => float.Parse(Liquido, CultureInfo.GetCultureInfo("es-ES"));
    }

    public class GetNominasApiModel
    {     
        [JsonProperty("p_listado_nominas")]
        public List<NominaApiModel> ListadoNominas { get; set; }

        [JsonProperty("p_Id_Empleado")]
        public string IdEmpleado { get; set; }

        [JsonProperty("p_Id_Organization")]
        public string IdOrganization { get; set; }

        [JsonProperty("p_Error")]
        public string Error { get; set; }

        [JsonProperty("p_Error_Code")]
        public string ErrorCode { get; set; }
    }
}
