using IntranetAlvatec.Models.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IntranetAlvatec.Extensions
{
    public static class CuadranteExtensions
    {
        /// <summary>
        /// The availability request for the given slots, grouped by day. A day passed in is sent
        /// even with no slot left, so the server clears it.
        /// </summary>
        public static CuadranteDisponibilidadApiModel TurnosToCuadrante(this List<Turno> turnos, string idEmpleado, string idCompany, DateTime? day = null)
        {
            var dias = turnos.GroupBy(t => t.GetDate(t.StartDateTime)).ToDictionary(g => g.Key, g => g.ToList());
            if (day.HasValue && !dias.ContainsKey(day.Value.Date))
                dias.Add(day.Value.Date, new List<Turno>());
            return new CuadranteDisponibilidadApiModel
            {
                CodEmployee = idEmpleado,
                IdCompany = idCompany,
                ListDateImputation = dias.Select(d => new ListDateImputation
                {
                    DateImputation = d.Key.ToAlvatecDateString(),
                    ListAviableTimes = d.Value.Select(t => new ListAviableTime { StartTime = t.StartDateTime, EndTime = t.EndDateTime }).ToList()
                }).ToList()
            };
        }

        /// <summary>
        /// The schedule with its availability slots among the shifts, as the day view sorts them
        /// (ShiftType "DISPONIBILIDAD").
        /// </summary>
        public static CuadranteApiModel ConDisponibilidad(this CuadranteApiModel cuadrante)
        {
            return new CuadranteApiModel
            {
                ListaTurnos = (cuadrante.ListaTurnos ?? new List<Turno>())
                    .Concat((cuadrante.ListaDisponibilidad ?? new List<Disponibilidad>())
                        .Select(d => new Turno { StartDateTime = d.StartTime, EndDateTime = d.EndTime, IdCompany = d.IdCompany, ShiftType = "DISPONIBILIDAD" }))
                    .ToList(),
                ListaDisponibilidad = new List<Disponibilidad>()
            };
        }
    }
}
