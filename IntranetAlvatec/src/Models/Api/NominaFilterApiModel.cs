/*
 * A payslip search filter whose dates are sent as "yyyy-MM-dd" strings. The parameterless
 * constructor covers the last three years up to now with an empty type. The other constructor
 * takes explicit bounds. The setters let callers change either bound later.
 */
using Newtonsoft.Json;
using System;

namespace IntranetAlvatec.Models.Api
{
    public class NominaFilterApiModel
    {
        [JsonProperty("fec_Fin")]
        public string FecFin { get; set; }

        [JsonProperty("fec_Ini")]
        public string FecIni { get; set; }

        [JsonProperty("tp_Nomina")]
        public string TpNomina { get; set; }

        public NominaFilterApiModel()
        {
            // DateTime.Now is read twice, so the two bounds come from separate clock readings.
            SetFecIni(DateTime.Now.AddYears(-3));
            SetFecFin(DateTime.Now);
            TpNomina = string.Empty;
        }

        public NominaFilterApiModel(DateTime fecIni, DateTime fecFin, string tpNomina = "")
        {
            SetFecIni(fecIni);
            SetFecFin(fecFin);
            TpNomina = tpNomina;
        }

        public void SetFecFin(DateTime date)
        {
            // The format uses the current culture's calendar when converting the date.
            FecFin = date.ToString("yyyy-MM-dd");
        }

        public void SetFecIni(DateTime date)
        {
            FecIni = date.ToString("yyyy-MM-dd");
        }
    }
}
