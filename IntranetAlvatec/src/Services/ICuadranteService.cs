using IntranetAlvatec.Models.Api;
using System;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Works on the active employee, so no employee id is passed and identity must come from
    /// elsewhere.
    /// </summary>
    public interface ICuadranteService
    {
        /// <summary>
        /// Devuelve el cuadrante del empleado activo
        /// </summary>
        Task<CuadranteApiModel> GetCuadrante(DateTime fechaInicio, DateTime fechaFin);

        /// <summary>
        /// Actualiza la disponibilidad del empleado en base al país seleccionado
        /// </summary>
        Task<CuadranteDisponibilidadApiModelResponse> PostDisponibilidad(CuadranteDisponibilidadApiModel items);
    }
}
