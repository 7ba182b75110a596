using System.Collections.Generic;
using System.Threading.Tasks;

using IntranetAlvatec.Models.Api;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// FilterByLabel is synchronous and takes an already fetched FuncItemApiModel, so load with
    /// GetFuncs first and filter that result locally.
    /// </summary>
    public interface IFuncService
    {
        /// <summary>
        /// Obtenemos las funcionalidades
        /// </summary>
        /// <param name="model"> Modelo de la request</param>
        Task<FuncItemApiModel> GetFuncs(GetFuncsApiModel model);

        /// <summary>
        /// Devuelve funcs según el texto de la busqueda
        /// </summary>
        /// <param name="funcs"> Lista de funcionalidades</param>
        /// <param name="textoBuscar"> Texto a buscar</param>
        List<Item> FilterByLabel(FuncItemApiModel funcs, string textoBuscar);
    }
}
