/*
 * Routes the app between pages by pushing and popping them on the modal stack of the application's
 * main page. NavigateTo looks a view-model type up in viewModelRouting, builds the mapped page by
 * reflection with the navigation context as its constructor argument, and pushes it.
 * NavigateToPage builds a page type directly and hands it to Push. Both first ask
 * IsCurrentPosition whether an equal page is already on top, so repeated requests do not stack
 * duplicates. The navigating methods act on Application.Current.MainPage.Navigation, so MainPage
 * must be set before any call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using IntranetAlvatec.Classes;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Views;
using IntranetAlvatec.Views.KeyRecovery;
using IntranetAlvatec.Views.Perfil;
using IntranetAlvatec.Views.Noticias;
using IntranetAlvatec.Views.Notificaciones;
using IntranetAlvatec.Views.Nominas;
using IntranetAlvatec.Views.MisApps;
using IntranetAlvatec.Views.Cuadrante;

namespace IntranetAlvatec.Services.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Maps each view-model type to the page type NavigateTo creates for it. A view model
        /// missing here makes the lookup throw KeyNotFoundException, which NavigateTo catches and
        /// shows as an alert. Every mapped page needs a public constructor that
        /// Activator.CreateInstance can call with the single navigation-context argument.
        /// </summary>
        private IDictionary<Type, Type> viewModelRouting = new Dictionary<Type, Type>()
        {
            { typeof(DashboardViewModel), typeof(DashboardPage) },
            { typeof(KeyRecoveryViewModel), typeof(KeyRecoveryPage) },
            { typeof(SetPasswordViewModel), typeof(SetPasswordPage) },
            { typeof(LoginViewModel), typeof(LoginPage) },
            { typeof(RGPDViewModel), typeof(RGPDPage) },
            { typeof(SearcherViewModel), typeof(SearcherPage) },
            { typeof(NewDetailViewModel), typeof(NewDetailPage) },
            { typeof(NewHTMLNotificationViewModel), typeof(NewHTMLNotificationPage) },
            { typeof(MyProfileViewModel), typeof(MyProfilePage) },
            { typeof(WebViewNavigationViewModel), typeof(WebViewNavigationPage) },
            { typeof(NotificacionesPageViewModel), typeof(NotificacionesPage) },
            { typeof(NominasViewModel), typeof(NominasPage) },
            { typeof(ViewModels.Nominas.NominaFilterViewModel), typeof(NominaFilterPage) },
            { typeof(NominaViewModel), typeof(NominaPage) },
            { typeof(NominaChartViewModel), typeof(NominaChartPage) },
            { typeof(OptionsViewModel), typeof(OptionsPage) },
            { typeof(ViewModels.MisApps.MisAppsDetalleViewModel), typeof(MisAppsDetallePage) },
            { typeof(ViewModels.MisApps.MisAppsViewModel), typeof(MisAppsPage) },
            { typeof(ViewModels.Cuadrante.CuadranteMonthViewModel), typeof(CuadranteMonthPage) },
            { typeof(ViewModels.Cuadrante.CuadranteDetailViewModel), typeof(CuadranteDetailPage) },
            { typeof(Views.Cuadrante.CuadrantePopupViewModel), typeof(CuadrantePopup) },
            { typeof(Views.Cuadrante.CalendarDispoViewModel), typeof(CalendarDispoPage) },
            { typeof(ViewModels.Cuadrante.CalendarOptionsViewModel), typeof(CalendarOptionsPage) },
            { typeof(ViewModels.Cuadrante.CuadranteOnDemandDetailViewModel), typeof(CuadranteOnDemandDetailPage) },
            { typeof(ViewModels.Cuadrante.CuadranteAgendaViewModel), typeof(CuadranteAgendaPage) }
        };

        public INavigation Navigation { get; set; }

        /// <summary>
        /// Stores the given page's INavigation in the Navigation property; the methods below go
        /// through Application.Current.MainPage instead, so this does not change where they push or
        /// pop.
        /// </summary>
        public void Initialize(Page page)
        {
            Navigation = page.Navigation;
        }        

        /// <summary>
        /// Pops the top modal without animation and does nothing on an empty modal stack; unlike
        /// Pop, this can also remove the last remaining modal.
        /// </summary>
        public async void NavigateBack()
        {
            if(Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync(false);
        }

        /// <summary>
        /// Unwinds the modal stack down to a page of type TPage. For a stack [A, B, C, D] where B
        /// is a TPage, the loop walks D, C, B, pops D and C, and stops at B, leaving B on top.
        /// </summary>
        public async void NavigateBackTo<TPage>()
        {
            var modalList = Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack;
            // First picks the lowest matching modal and throws InvalidOperationException when no
            // modal is a TPage.
            var destinationPage = modalList.First(p => p is TPage);
            IEnumerable<Page> backPages = modalList.Reverse();
            foreach (var modal in backPages)
            {
                // Pages are matched by class name, not by reference, so the loop stops at the
                // first page from the top whose type name equals the destination's.
                if (modal.GetType().Name.Equals(destinationPage.GetType().Name))
                    break;
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync(false);
            }
        }

        /// <summary>
        /// Pushes a new DashboardPage as a modal without animation. The push is not awaited, and if
        /// the page constructor throws, the call does nothing.
        /// </summary>
        public void NavigateToOrigin(object navigationContext = null)
        {
            try
            {
                if (Activator.CreateInstance(typeof(DashboardPage)) is Page view)
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(view, false);
                }
            }
            catch (System.Reflection.TargetInvocationException)
            {
            }
        }

        /// <summary>
        /// Creates TPage by reflection with the given arguments, which must fit one of its public
        /// constructors. It then pushes the page through the INavigationService resolved from
        /// ViewModelLocator, unless an equal page is already on top.
        /// </summary>
        public void NavigateToPage<TPage>(params object[] arguments)
        {
            try
            {
                var pageType = typeof(TPage);
                if (Activator.CreateInstance(pageType, arguments) is Page page)
                {
                    if (IsCurrentPosition(pageType, page))
                    {
                        return;
                    }
                    // Push queues the modal push on the main thread, so this returns before the
                    // page appears.
                    ViewModelLocator.Resolve<INavigationService>().Push(page);
                }
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Only a throwing constructor, seen as TargetInvocationException, is caught and
                // shown in a localized alert; other reflection errors such as a missing matching
                // constructor reach the caller.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.error, ex.Message, AppResources.ok);
            }
        }

        /// <summary>
        /// Returns false only when forcePush is false and an equal page is already on top. Every
        /// other path returns true, including when an exception was caught and shown as an alert.
        /// </summary>
        public bool NavigateTo<TDestinationViewModel>(object navigationContext = null, bool forcePush = false)
        {
            try
            {
                var viewType = viewModelRouting[typeof(TDestinationViewModel)];
                // The context is wrapped in a one-element array so that a null context still
                // counts as one constructor argument rather than as an empty argument list.
                if (Activator.CreateInstance(viewType, new object[] { navigationContext }) is Page view)
                {
                    // forcePush skips the duplicate check, so the same page with the same title
                    // can be stacked again.
                    if (!forcePush && IsCurrentPosition(viewType, view))
                    {
                        return false;
                    }
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(view);
                }
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.error, ex.Message, AppResources.ok);
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.error, ex.Message, AppResources.ok);
            }
            return true;
        }

        /// <summary>
        /// Returns true when the top of the navigation stack or of the modal stack has exactly
        /// pageType and the same Title as page. For example, a NominaPage titled T on top blocks
        /// another NominaPage titled T, but not one with a different title, so pages of one type
        /// with different content can still be pushed.
        /// </summary>
        public bool IsCurrentPosition(Type pageType, Page page)
        {
            // The null and Any checks keep Last from throwing on a missing or empty stack.
            if (Xamarin.Forms.Application.Current.MainPage.Navigation != null && 
                Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack != null && 
                Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Any())
            {
                if(Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last().GetType() == pageType &&
                        Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last().Title == page.Title)
                {
                    return true;
                }
            }

            // The modal stack is checked even when the navigation-stack test failed, because every
            // push in this class is modal.
            if (Xamarin.Forms.Application.Current.MainPage.Navigation != null &&
                Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack != null &&
                Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Any())
            {
                if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last().GetType() == pageType &&
                        Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last().Title == page.Title)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same two-stack check as IsCurrentPosition but compares by type alone, so any
        /// instance of pageType on top counts, whatever its title.
        /// </summary>
        public bool IsCurrentPage(Type pageType)
        {
            if (Xamarin.Forms.Application.Current.MainPage.Navigation != null &&
                Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack != null &&
                Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Any())
            {
                if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last().GetType() == pageType)
                {
                    return true;
                }
            }

            if (Xamarin.Forms.Application.Current.MainPage.Navigation != null &&
                Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack != null &&
                Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Any())
            {
                if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last().GetType() == pageType)
                {
                    return true;
                }
            }

            return false;
        }

        public void NavigateTo(Type destinationType, object navigationContext = null, bool forcePush = false)
        {
            CrossBase<Logger>.Current.WriteException(new Exception("Not implemented method, public void NavigateTo(Type destinationType, object navigationContext = null, bool forcePush = false)"));
        }

        /// <summary>
        /// Pushes the page as a modal on the main thread, so this can be called from background
        /// work. A null page is ignored, and the call returns before the push runs.
        /// </summary>
        public void Push(Page page, bool animated = false)
        {
            if (page != null)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page, animated);
                });
            }
        }

        /// <summary>
        /// Pops one page on the main thread and tries the modal stack first. A stack is only popped
        /// when it holds more than one page, so the bottom modal and the navigation root are never
        /// removed; with one modal and one navigation page, nothing happens.
        /// </summary>
        public void Pop(bool animated = false)
        {
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count > 1)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync(animated);
                });
            }
            else if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count > 1)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync(animated);
                });
            }
        }
    }
}
