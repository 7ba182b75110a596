using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;

namespace IntranetAlvatec.ViewModels
{
    /// <summary>
    /// The full-screen photo page sets its image itself; the view model serves its header.
    /// </summary>
    public class PhotoDetailViewModel : ViewModelBase
    {
        public PhotoDetailViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
