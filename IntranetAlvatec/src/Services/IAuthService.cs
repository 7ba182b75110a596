/*
 * Async contract for signing in and out, reading the token, fetching content with a token, and
 * downloading, updating or locating the profile photo.
 */
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    public interface IAuthService
    {
        Task<string> GetHttpContentWithTokenAsync(string token);

        string GetToken();

        Task<bool> SignInAsync();

        Task<bool> SignOutAsync();

        Task DownloadProfilePhotoAsync(string savePath);
        Task<bool> UpdateProfilePhotoAsync(string filePath);
        string GetProfilePhotoPath();
    }
}
