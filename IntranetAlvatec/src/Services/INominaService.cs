using System.Threading.Tasks;

using IntranetAlvatec.Models.Api;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// A single payslip is fetched by URL rather than by id.
    /// </summary>
    public interface INominaService
    {
        /// <summary>
        /// Devuelve las nominas del empleado activo
        /// </summary>
        Task<GetNominasApiModel> MisNominas();

        /// <summary>
        /// Obtenemos las nominas filtradas en base al filtro
        /// </summary>
        /// <param name="model"> Modelo de la request</param>
        Task<GetNominasApiModel> Filtro(NominaFilterApiModel model);

        /// <summary>
        /// Devuelve la nomina seleccionada
        /// </summary>
        Task<GetNominaApiModel> Nomina(string url);
        /// <summary>
        /// Synchronous name builder; all four inputs, including the payslip date, arrive as
        /// strings.
        /// </summary>
        string CreatePdfFileName(string idEmpleado, string fecNomina, string orEmpleado, string orPaga);
    }
}
