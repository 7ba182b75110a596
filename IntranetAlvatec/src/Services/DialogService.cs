/*
 * Defines the three answers a dialog can give, and a helper that builds the popup, pushes it,
 * waits for the answer and then removes it.
 */
using IntranetAlvatec.CustomControls;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// Shows a DialogControl popup and waits for the user's answer.
    /// </summary>
    public static class DialogService
    {
        public enum Response
        {
            Confirm,
            Cancel,
            Close
        }

        public static async Task<Response> ShowDialog(string title, string message, string accept, string cancel = null, bool canClose = true)
        {
            var dialog = new DialogControl { PopupTitle = title, Message = message, AcceptButtonText = accept, CancelButtonText = cancel, CanClose = canClose };
            await PopupNavigation.Instance.PushAsync(dialog);
            // The awaited result is cast to Response by value, so 0 is Confirm, 1 Cancel and 2
            // Close.
            var response = (Response)await dialog.GetResult();
            // The popup is removed only after the answer arrives, so the caller resumes with it
            // already closed.
            await PopupNavigation.Instance.RemovePageAsync(dialog);
            return response;
        }
    }
}
