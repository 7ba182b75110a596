/*
 * Reads the shift schedule for a date range and posts availability entries to the server, both
 * through the shared HTTP helper.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using static IntranetAlvatec.Classes.Api;

namespace IntranetAlvatec.Services
{
    public class CuadranteService : BaseHttpDataService, ICuadranteService
    {
        public async Task<CuadranteApiModel> GetCuadrante(DateTime fechaInicio, DateTime fechaFin)
        {
            // Both dates are formatted with ToAlvatecDateString and built into the URL. There is
            // no try/catch here, unlike PostDisponibilidad, so an exception from the request
            // reaches the caller.
            return await SendRequestAsync<CuadranteApiModel>(new Uri(Cuadrante.GetCuadrante(fechaInicio.ToAlvatecDateString(), fechaFin.ToAlvatecDateString())), HttpMethod.Get, null);
        }

        /// <summary>
        /// Null when the server refuses the availability, e.g. because it clashes with a shift.
        /// </summary>
        public async Task<CuadranteDisponibilidadApiModelResponse> PostDisponibilidad(CuadranteDisponibilidadApiModel items)
        {
            try
            {
                return await SendRequestAsync<CuadranteDisponibilidadApiModelResponse>(new Uri(Cuadrante.PostDisponibilidad), HttpMethod.Post, null, items, APPLICATION_JSON);
            }
            catch (Exception error)
            {
                // Exceptions are logged and reach the caller only as a null result.
                CrossBase<Logger>.Current.WriteException(error);
                return null;
            }
        }
    }
}
