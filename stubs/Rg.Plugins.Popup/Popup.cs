// Stand-in for Rg.Plugins.Popup: popup pages shown above the navigation stack, kept in PopupNavigation's stack.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        /// <summary>
        /// Called by the platform for a tap outside the content; the page closes when it answers true.
        /// </summary>
        public async Task<bool> SendBackgroundClick()
        {
            var close = OnBackgroundClicked();
            if (close)
                await PopupNavigation.Instance.RemovePageAsync(this);
            return close;
        }

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>
        /// The platform closes the popup on the back key unless the page answers true.
        /// </summary>
        protected override bool OnBackButtonPressed() => false;
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    /// <summary>
    /// A pushed popup is parented to the application and appears; a removed one disappears.
    /// </summary>
    internal class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack.AsReadOnly();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            stack.Add(page);
            ((IPageController)page).SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new InvalidOperationException("No page in the popup stack.");
            return RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
                await PopAsync(animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (stack.Remove(page))
            {
                ((IPageController)page).SendDisappearing();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true) =>
            PopupNavigation.Instance.PushAsync(page, animate);
    }
}
