using IntranetAlvatec.Models.Api;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Country lookups are asynchronous, and the whole filter travels in the request model.
    /// </summary>
    public interface ICountryService
    {
        /// <summary>
        /// Obtenemos los países filtrados por los que le queremos
        /// </summary>
        /// <param name="model"> Modelo de la request</param>
        Task<List<Country>> GetCountries(GetCountryItemApiModel model);
    }
}
