using System.Threading.Tasks;
using IntranetAlvatec.Models.Api;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Apps are requested by language string alone, with no request model.
    /// </summary>
    public interface IMisAppsService
    {
        /// <summary>
        /// Obtenemos mis apps por idioma
        /// </summary>
        /// <param name="idioma"> Idioma de la request</param>
        Task<MisAppsApiModel> GetMisApps(string idioma);
    }
}
