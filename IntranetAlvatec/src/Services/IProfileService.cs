/*
 * Contract for the employee profile, the legal notice (whether it was accepted, fetching it and
 * accepting it) and key recovery.
 */
using IntranetAlvatec.Models.Api;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    public interface IProfileService
    {
        Task<EmployeeProfileApiModel> GetEmployeeProfile();
        Task<bool> HasUserAcceptedRGPD();
        Task<SetAvisoLegalApiModel> SetAvisoLegal(SetAvisoLegalRequestApiModel model);
        Task<AvisoLegalApiModel> GetAvisoLegal(GetAvisoLegalApiModel model);
        Task<RecoverKeyApiModel> RecoverKey(GetRecoverKeyApiModel model);
    }
}
