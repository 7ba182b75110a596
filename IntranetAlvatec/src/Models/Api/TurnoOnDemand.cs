/*
 * Extends Turno with on-demand shift data read from JSON: a supervisor, supervisor and CGO phone
 * numbers, a state enum and an observation text, plus a read-only description that turns the state
 * into a localized string.
 */
using IntranetAlvatec.Resx;
using Newtonsoft.Json;

namespace IntranetAlvatec.Models.Api
{
    public class TurnoOnDemand : Turno
    {
        [JsonProperty("supervisor")]
        public string Supervisor { get; set; }
        /// <summary>
        /// JSON names differ from property names here: supervisorPhone and CGOPhone feed the
        /// Telefono properties, and observation below feeds Comentarios.
        /// </summary>
        [JsonProperty("supervisorPhone")]
        public string TelefonoSupervisor { get; set; }
        [JsonProperty("CGOPhone")]
        public string TelefonoCGO { get; set; }        
        [JsonProperty("state")]
        public EstadosOnDemand Estado { get; set; }        
        /// <summary>
        /// Computed on each read from Estado; having no setter, it is skipped when deserializing
        /// but still written out under its own name when serialized.
        /// </summary>
        public string EstadoDescription { get { return GetEstadoDescripcion(Estado); } }
        [JsonProperty("observation")]
        public string Comentarios { get; set; }

        /// <summary>
        /// Maps six of the states to AppResources strings; any value not listed in the switch falls
        /// through and returns string.Empty.
        /// </summary>
        private string GetEstadoDescripcion(EstadosOnDemand estado)
        {
            string retorno = string.Empty;
            switch (estado)
            {
                case EstadosOnDemand.STATE00002:
                    retorno = AppResources.STATE00002;
                    break;
                case EstadosOnDemand.STATE00003:
                    retorno = AppResources.STATE00003;
                    break;
                case EstadosOnDemand.STATE00004:
                    retorno = AppResources.STATE00004;
                    break;
                case EstadosOnDemand.STATE00007:
                    retorno = AppResources.STATE00007;
                    break;
                case EstadosOnDemand.STATE00008:
                    retorno = AppResources.STATE00008;
                    break;
                case EstadosOnDemand.STATE00009:
                    retorno = AppResources.STATE00009;
                    break;                
            }
            return retorno;
        }
    }
}
