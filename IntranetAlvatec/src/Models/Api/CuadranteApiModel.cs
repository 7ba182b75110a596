/*
 * Carries a supervisor's schedule as read from JSON: supervisor contact details, the latest update
 * date, a list of shifts and a list of availability entries. GetTurnosDia filters the shifts to
 * one calendar day, and optionally to one company, by parsing each shift's start text through
 * Turno.GetDate.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IntranetAlvatec.Models.Api
{
    public class CuadranteApiModel
    {

        [JsonProperty("employeeSupervisorCode")]
        public string EmployeeSupervisorCode { get; set; }

        [JsonProperty("maximumUpdateDate")]
        public DateTime? MaximumUpdateDate { get; set; }

        [JsonProperty("shiftList")]
        public List<Turno> ListaTurnos { get; set; }

        [JsonProperty("availabilityList")]
        public List<Disponibilidad> ListaDisponibilidad { get; set; }

        [JsonProperty("supervisorPhone")]
        public string SupervisorPhone { get; set; }

        [JsonProperty("supervisorEmail")]
        public string SupervisorEmail { get; set; }

        [JsonProperty("supervisorName")]
        public string SupervisorName { get; set; }

        public List<Turno> GetTurnosDia(DateTime day)
        {
            // Only the date parts are compared, so a shift starting at 23:30 on the given day is
            // included. A StartDateTime that is not in yyyy-MM-dd HH:mm:ss form makes the whole
            // query throw.
            return this.ListaTurnos.Where(x => x.GetDate(x.StartDateTime).Date == day.Date).ToList();            
        }

        public List<Turno> GetTurnosDia(DateTime day, string idCompany)
        {
            // A null or empty idCompany means no company filter, so the call goes to the
            // one-argument overload. Otherwise the code must match IdCompany exactly, with
            // case-sensitive ordinal string equality.
            if (string.IsNullOrEmpty(idCompany))
                return this.GetTurnosDia(day);

            return this.ListaTurnos.Where(x => x.GetDate(x.StartDateTime).Date == day.Date && x.IdCompany == idCompany).ToList();
        }

    }
}
