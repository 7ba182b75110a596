using IntranetAlvatec.Models.Api;
using System;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// GetAuthorization returns a bool and string pair; GetToken and RefreshToken share
    /// GetTokenResponseApiModel, so one handler can process both.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// Obtenemos la autorizacion
        /// </summary>
        /// <param name="model"> Modelo de la request</param>
        Task<Tuple<bool, string>> GetAuthorization(AuthorizationApiModel model);

        /// <summary>
        /// Obtenemos el token
        /// </summary>
        /// <param name="model"> Modelo de la request</param>
        Task<GetTokenResponseApiModel> GetToken(GetTokenApiModel model);

        /// <summary>
        /// Refrescamos el token
        /// </summary>
        /// <param name="model"> Modelo de la request</param>
        Task<GetTokenResponseApiModel> RefreshToken(RefreshTokenApiModel model);
    }
}
