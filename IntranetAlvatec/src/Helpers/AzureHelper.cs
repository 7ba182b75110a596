using IntranetAlvatec.Classes;
using IntranetAlvatec.Services;
using System.Threading.Tasks;

namespace IntranetAlvatec.Helpers
{
    public static class AzureHelper
    {
        /// <summary>
        /// Renews the session of an earlier Microsoft sign-in; false when there was none or it
        /// cannot be renewed.
        /// </summary>
        public static async Task<bool> AzureLoginTask(IAuthService authService)
        {
            if (string.IsNullOrEmpty(CrossBase<AppCfg>.Current.AccessToken))
                return false;
            return await authService.SignInAsync();
        }
    }
}
