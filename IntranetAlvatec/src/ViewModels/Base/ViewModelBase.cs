/*
 * Shared base for page view models. It holds the injected navigation service, busy and title state
 * raised through SetProperty, back and home commands, and appearing, disappearing and back-press
 * hooks that derived view models override or call. When a page appears, a non-empty TAG is sent to
 * the logger, so a derived class opts into that logging by setting TAG in its constructor.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.Views;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels.Base
{
    public abstract class ViewModelBase : NotificableObject
    {
        public readonly INavigationService navigationService;
        public ViewModelBase(INavigationService _navigationService)
        {
            navigationService = _navigationService;
        }
        public Page navigationContext;
        internal string _tag;
        private bool _isBusy;
        private string _pageTitle;

        internal string TAG { get => _tag; set => _tag = value; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { SetProperty(ref _pageTitle, value); }
        }

        public ICommand _goBackCommand;
        /// <summary>
        /// The back command is created on the first read and cached in the public field, while the
        /// home command below builds a new Command on every read.
        /// </summary>
        public ICommand GoBackCommand => _goBackCommand ?? (_goBackCommand = new Command(GoBackCommandExecute));
        public ICommand GoHomeCommand { get => new Command(GoHomeCommandExecute); }

        public void GoHomeCommandExecute()
        {
            navigationService.NavigateBackTo<DashboardPage>();
        }

        /// <summary>
        /// Pops only when more than one modal page is open or the single modal is the key-recovery
        /// or RGPD page. Otherwise, and with no modal open, it does nothing.
        /// </summary>
        public virtual void GoBackCommandExecute()
        {
            // IsBusy is raised and cleared within this one synchronous call, around the decision
            // and the pop.
            IsBusy = true;
            // FirstOrDefault gives the bottom entry of the modal stack. With an empty stack it is
            // null, the ?. yields null, and both type checks are false.
            if(Application.Current.MainPage.Navigation.ModalStack.Count > 1
                || Application.Current.MainPage.Navigation.ModalStack.FirstOrDefault()?.GetType() == typeof(Views.KeyRecovery.KeyRecoveryPage)
                || Application.Current.MainPage.Navigation.ModalStack.FirstOrDefault()?.GetType() == typeof(RGPDPage))
            {
                navigationService.NavigateBack();
            }
            IsBusy = false;
        }

        /// <summary>
        /// The parameter hides the public navigationContext field of the same name, and this base
        /// version does not store it.
        /// </summary>
        public virtual void OnAppearing(object navigationContext)
        {
            if(!string.IsNullOrEmpty(TAG))
                CrossBase<Logger>.Current.LogIntranet(TAG);
        }

        public virtual void OnDisappearing()
        {
        }

        public event EventHandler BackPressed;
        /// <summary>
        /// Raises BackPressed with null event args. With no subscriber, nothing happens.
        /// </summary>
        public void OnBackPressed()
        {
            BackPressed?.Invoke(this, null);
        }
    }
}
