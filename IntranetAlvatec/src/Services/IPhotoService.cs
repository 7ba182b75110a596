/*
 * Contract for uploading a file as the employee's profile photo, returning a bool.
 */
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    public interface IPhotoService
    {
        Task<bool> UpdateEmployeeProfilePhoto(string filePath);
    }
}
