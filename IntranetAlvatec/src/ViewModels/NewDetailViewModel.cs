/*
 * Shows one news item. On appearing, it rewrites root-relative links and image sources in the
 * item's HTML description into absolute URLs under the configured base URL, and publishes the item
 * as DetalleNoticia. It then refreshes the like and comment counts from the news service and
 * formats the date. Commands open the item's image in a photo page, open the comments page with
 * the item's Path as context, and add a like. Any exception while appearing is logged and shown as
 * a generic error dialog. OnDisappearing replaces the item with an empty model.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views.Noticias;
using Microsoft.AppCenter.Crashes;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using IntranetAlvatec.Converters;
using System.Globalization;
using IntranetAlvatec.Helpers;

namespace IntranetAlvatec.ViewModels
{
    public class NewDetailViewModel : ViewModelBase
    {
        #region Attributes

        private NewItemApiModel _detalleNoticia;
        private string _fecha;
        private INewsService _newsService;

        #endregion

        #region -- Public properties --

        public NewItemApiModel DetalleNoticia
        {
            get => _detalleNoticia;
            set
            {
                _detalleNoticia = value;
                OnPropertyChanged("DetalleNoticia");
            }
        }

        public string Fecha
        {
            get => _fecha;
            set
            {
                _fecha = value;
                OnPropertyChanged("Fecha");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of these properties builds a new Command.
        /// </summary>
        public ICommand OpenPhotoCommand => new Command(() => OpenPhotoAction());
        public ICommand NewCommentsCommand => new Command(() => NewCommentsAction());
        public ICommand NewLikesCommand => new Command(() => NewLikesAction());

        #endregion

        #region Metodos

        void OpenPhotoAction()
        {
            // Does nothing when the item has no image or no image link.
            if(DetalleNoticia.Image != null  && DetalleNoticia.Image.Link != null)
            {
                // The converter turns the link into an ImageSource, which becomes the photo page's
                // navigation context.
                navigationService.NavigateToPage<PhotoDetailPage>(new LinkToImageSource().Convert(DetalleNoticia.Image.Link, typeof(ImageSource), null, CultureInfo.CurrentCulture));
            }
        }

        void NewCommentsAction() => navigationService.NavigateToPage<NewCommentsPage>(DetalleNoticia.Path);

        private async void NewLikesAction()
        {
            IsBusy = true;
            // A like is only added when the user has not liked the item yet. A tap on an item that
            // is already liked only toggles IsBusy.
            if(!DetalleNoticia.LikeUsuario)
            {
                await _newsService.AddNewLike(new GetAddNewLikeApiModel { Likeref = DetalleNoticia.Id, Click = true });

                // The result of adding the like is not read. The counts are fetched again instead,
                // and they stay unchanged if that fetch returns null.
                NewLikesItemApiModel oNewLikesItemApiModel = await _newsService.GetNewLikes(new GetNewLikesItemApiModel { LikeRef = DetalleNoticia.Id });
                if(oNewLikesItemApiModel != null)
                {
                    DetalleNoticia.NumLikes = NewInfoHelper.FormatLikeInfo(oNewLikesItemApiModel.Count);
                    // The count comes from FormatLikeInfo. The user counts as liking the item when
                    // the formatted Like value is above 0.
                    DetalleNoticia.LikeUsuario = NewInfoHelper.FormatLikeInfo(oNewLikesItemApiModel.Like) > 0;
                    DetalleNoticia.IconoLike = DetalleNoticia.LikeUsuario ? "corazon_negro.svg" : "corazon.svg";
                }
            }
            IsBusy = false;
        }

        #endregion

        #region Constructor

        public NewDetailViewModel(
            INavigationService navigationService,
            INewsService newsService) : base(navigationService)
        {
            TAG = "NewDetail";
            CrossBase<Logger>.Current.LogIntranet(TAG);

            _newsService = newsService;
        }

        #endregion

        #region Overrides

        public async override void OnAppearing(object navigationContext)
        {
            IsBusy = true;
            base.OnAppearing(navigationContext);

            try
            {
                // LinkBuilder sets DetalleNoticia. If the context is not a NewItemApiModel,
                // LinkBuilder sets it to null, the next line throws, and the catch below shows the
                // error dialog.
                LinkBuilder(navigationContext as NewItemApiModel);

                // When Origin is null, the null-conditional gives null, which is not equal to
                // false, so the like refresh runs only for a set Origin other than "Dashboard".
                if (DetalleNoticia.Origin?.Equals("Dashboard")==false)
                {
                    NewLikesItemApiModel oNewLikesItemApiModel = await _newsService.GetNewLikes(new GetNewLikesItemApiModel { LikeRef = DetalleNoticia.Id });
                    if (oNewLikesItemApiModel != null)
                    {
                        // Count is parsed with int.TryParse here, so a non-numeric count yields 0
                        // likes.
                        int.TryParse(oNewLikesItemApiModel.Count, out int oLikesCount);
                        DetalleNoticia.NumLikes = oLikesCount;
                        DetalleNoticia.LikeUsuario = NewInfoHelper.FormatLikeInfo(oNewLikesItemApiModel.Like) > 0;
                        DetalleNoticia.IconoLike = DetalleNoticia.LikeUsuario ? "corazon_negro.svg" : "corazon.svg";
                    }

                    DetalleNoticia.NumComments = await _newsService.GetNewCommentsNumber(new GetNewCommentItemApiModel { Reference = DetalleNoticia.Path, Id = DetalleNoticia.Id });
                }

                // This fetch runs for every origin, so non-Dashboard items request the comment
                // count twice.
                DetalleNoticia.NumComments = await _newsService.GetNewCommentsNumber(new GetNewCommentItemApiModel { Reference = DetalleNoticia.Path, Id = DetalleNoticia.Id });
                // The custom format gives a two-digit day and month and a four-digit year. Each
                // '/' is replaced by the current culture's date separator.
                Fecha = DetalleNoticia.JcrDate.ToString("dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                // The dialog has no title and one continue button; the remaining arguments are
                // null and false.
                await DialogService.ShowDialog(null, AppResources.error_occurred, AppResources._continue,null,false);
            }


            IsBusy = false;
        }

        private void LinkBuilder(NewItemApiModel detalleNoticia)
        {
            try
            {
                // Group 1 captures the href value: either the contents of double quotes, or an
                // unquoted run of non-space characters.
                string pattern = @"href\s*=\s*(?:""(?<1>[^""]*)""|(?<1>\S+))";

                var matches = System.Text.RegularExpressions.Regex.Matches(detalleNoticia.JcrDescription, pattern);
                foreach (System.Text.RegularExpressions.Match item in matches)
                {
                    // A match is skipped when its text contains "http" in any letter case, or when
                    // its value does not start with "/".
                    if (!(item.ToString().ToLower().Contains("http")) && item.Groups[1].Value.StartsWith("/"))
                    {
                        // Inserts the base URL in front of the href value when it is a path. For
                        // href="/news/a", that gives href=" + base + /news/a"; anchors and mail
                        // links stay as they are.
                        var inicio = item.Groups[1].Index - item.Index;
                        var nueva = item.ToString().Substring(0, inicio) + CrossBase<AppCfg>.Current.BASE_URL.TrimEnd('/') + item.ToString().Substring(inicio);
                        // Replace changes every occurrence of this exact href text, so a repeated
                        // link is rewritten once. Its later matches no longer occur in the text.
                        detalleNoticia.JcrDescription = detalleNoticia.JcrDescription.Replace(item.ToString(), nueva);
                    }
                }

                // This pass prefixes the untrimmed base URL to every double-quoted root-relative
                // src, and to any quoted href the loop skipped, such as one whose path contains
                // "http".
                detalleNoticia.JcrDescription = detalleNoticia.JcrDescription.Replace("src=\"/", "src=\"" + CrossBase<AppCfg>.Current.BASE_URL);
                detalleNoticia.JcrDescription = detalleNoticia.JcrDescription.Replace("href=\"/", "href=\"" + CrossBase<AppCfg>.Current.BASE_URL);
            }
            catch(Exception ex)
            {
                // After a failure, the description keeps the rewrites done before the exception.
                CrossBase<Logger>.Current.WriteException(ex);
            }

            // Runs even after a failure, so the item is published whether or not the rewrite
            // finished.
            DetalleNoticia = detalleNoticia;
        }

        public override void OnDisappearing()
        {
            DetalleNoticia = new NewItemApiModel();
        }
        #endregion
    }
}
