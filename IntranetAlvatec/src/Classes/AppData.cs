/*
 * Holds per-session data shared across pages in a singleton reached through
 * CrossBase<AppData>.Current. AppCfg.ResetUser discards it by calling AppData.Reset, which builds
 * a new instance.
 */
using IntranetAlvatec.Models.Api;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace IntranetAlvatec.Classes
{
    public class AppData : CrossBase<AppData>
    {
        public NominaApiModel SelectedNomina { get; set; }
        public List<NominaApiModel> MisNominas { get; set; }
        public string MisNominasError { get; set; }
        public List<View> MenuInferior { get; set; }
        public string CodigoEmpleado { get; set; }
        public string DocNumber { get; set; }
        public string NumSS { get; set; }
        public DateTime BirthDate { get; set; }
        public CuadranteApiModel MiCuadrante { get; set; }
        public string ContactTracingPrivateKey { get; set; }
        public string ContactTracingUrl { get; set; }
        public string CloseContactsReportUrl { get; set; }
        public MenuItemApiModel ItemsMenuInferior { get; set; }
        public string  TextBusquedaHeader { get; set; }
        /// <summary>
        /// Starts both lists empty so callers can add to or enumerate them without null checks. The
        /// other members start at their defaults.
        /// </summary>
        public AppData()
        {
            SelectedNomina = null;
            MisNominas = new List<NominaApiModel>();
            MenuInferior = new List<View>();
            ItemsMenuInferior = null;
        }
    }
}
