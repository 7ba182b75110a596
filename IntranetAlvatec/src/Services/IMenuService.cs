using System.Threading.Tasks;
using IntranetAlvatec.Models.Api;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Menu retrieval is asynchronous, and every filter travels in the request model.
    /// </summary>
    public interface IMenuService
    {
        /// <summary>
        /// Obtenemos el menú
        /// </summary>
        /// <param name="model"> Modelo de la request</param>
        Task<MenuItemApiModel> GetMenu(GetMenuItemApiModel model);
    }
}
