/*
 * Contract for app navigation: set up from a root page, push and pop pages, go back to a page type
 * or to the origin, and move to a view model's page with an optional context.
 */
using System;
using Xamarin.Forms;

namespace IntranetAlvatec.Services.Navigation
{
    public interface INavigationService
    {
        INavigation Navigation { get; set; }
        void Initialize(Page page);
        void NavigateBack();
        void NavigateBackTo<TPage>();
        void NavigateToOrigin(object navigationContext = null);
        void NavigateToPage<TPage>(params object[] arguments);
        bool NavigateTo<TDestinationViewModel>(object navigationContext = null, bool forcePush = false);
        bool IsCurrentPosition(Type pageType, Page page);
        bool IsCurrentPage(Type pageType);
        void NavigateTo(Type destinationType, object navigationContext = null, bool forcePush = false);
        void Push(Page page, bool animated = false);
        void Pop(bool animated = false);
    }
}
