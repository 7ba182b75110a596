/*
 * Shows and posts the comments of one news item. OnAppearing stores the navigation context as the
 * item id and loads its comments, newest first. It then sets a count label, or navigates back when
 * the load returns null. EnviarComentario posts a comment for the same id and shows a success or
 * error alert. On success it reloads the list and the label the same way, so the id must already
 * have been set by OnAppearing.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    public class NewCommentsViewModel : ViewModelBase
    {
        #region Attributes

        private ObservableCollection<NewCommentsItemApiModel.Comment> _comentarios;
        private string _numComentarios;
        private INewsService _newsService;
        
        #endregion

        #region -- Public properties --

        public ObservableCollection<NewCommentsItemApiModel.Comment> Comentarios
        {
            get => _comentarios;
            set
            {
                _comentarios = value;
                OnPropertyChanged("Comentarios");
            }
        }
        public string NumComentarios
        {
            get => _numComentarios;
            set
            {
                _numComentarios = value;
                OnPropertyChanged("NumComentarios");
            }
        }
        /// <summary>
        /// Holds the reference sent with both the comment query and the comment post.
        /// </summary>
        private string IdNoticia { get; set; }

        #endregion

        #region Constructor

        public NewCommentsViewModel(
            INavigationService navigationService,
            INewsService newsService) : base(navigationService)
        {
            TAG = "NewComments";
            CrossBase<Logger>.Current.LogIntranet(TAG);

            _newsService = newsService;
        }

        #endregion

        #region Metodos

        /// <summary>
        /// This is an async void method, so callers cannot await it. IsBusy stays true through the
        /// post, the alert and the reload.
        /// </summary>
        public async void EnviarComentario(string comentario)
        {
            IsBusy = true;
            PostNewCommentApiModel model = new PostNewCommentApiModel()
            {
                Command = "command",
                MgnlModelExecutionUUID = CrossBase<AppCfg>.Current.MAGNOLIA_MODEL_EXECUTION_UUID,
                MessageText = comentario,
            };
            string response = await _newsService.PostNewComment(model, IdNoticia);

            // A null or empty response string counts as a failed post.
            if (!string.IsNullOrEmpty(response))
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.good, AppResources.message_success, AppResources.ok);
                Comentarios = await GetComentarios();
                // If the reload returns null, the count label keeps its previous value.
                if (Comentarios != null)
                {
                    // For example, 3 comments gives "3 " followed by the localized word for
                    // comments.
                    NumComentarios = $"{Comentarios.Count} {AppResources.comments}";
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ups, AppResources.error_occurred, AppResources.ok);
            }
            IsBusy = false;
        }

        #endregion

        #region Overrides

        public async override void OnAppearing(object navigationContext)
        {
            IsBusy = true;
            base.OnAppearing(navigationContext);
            // A context that is not a string leaves the id null for the request.
            IdNoticia = navigationContext as string;
            Comentarios = await GetComentarios();

            if (Comentarios != null)
            {
                NumComentarios = $"{Comentarios.Count} {AppResources.comments}";
            }
            else
            {
                // The page goes back only when the service returned null. An empty result still
                // shows a count of 0.
                navigationService.NavigateBack();
            }
            IsBusy = false;
        }

        private async Task<ObservableCollection<NewCommentsItemApiModel.Comment>> GetComentarios()
        {
            GetNewCommentItemApiModel model = new GetNewCommentItemApiModel()
            {
                Reference = IdNoticia
            };
            NewCommentsItemApiModel response = await _newsService.GetNewComments(model);

            // There are three outcomes: null when there is no response, a newest-first copy when
            // there are comments, and an empty collection otherwise.
            if(response == null)
            {
                return null;
            }
            else if (response.Results.Comment.Any())
            {
                return response.Results.Comment.OrderByDescending(c => c.CreationDate).ToObservableCollection();
            }
            return new ObservableCollection<NewCommentsItemApiModel.Comment>();
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        #endregion
    }
}
