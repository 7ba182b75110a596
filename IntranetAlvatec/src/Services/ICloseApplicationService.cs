/*
 * Abstraction that lets callers request closing the application.
 */
namespace IntranetAlvatec.Services
{
    public interface ICloseApplicationService
    {
        void CloseApplication();
    }
}
