/*
 * Reads news items, likes and comments from the server, and posts likes and comments. Each public
 * method checks network access first. Offline, it shows a connection alert and returns an empty or
 * zeroed value. A failed request is logged and returns null, except the comment count, which falls
 * back to 0. GetNews can enrich each item by calling GetNewLikes and then GetNewCommentsNumber, so
 * one list load may issue two extra requests per item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using IntranetAlvatec.Helpers;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
	public class NewsService : BaseHttpDataService, INewsService
	{
		public NewsService()
		{
		}
		public async Task<NewCommentsItemApiModel> GetNewComments(GetNewCommentItemApiModel model)
		{
			if (model == null)
				model = GetNewCommentItemApiModel.Default();

			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					return await SendRequestAsync<NewCommentsItemApiModel>(new Uri(News.GetNewComments), System.Net.Http.HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
					return new NewCommentsItemApiModel();
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				// Only this overload also shows a server-error alert on failure, before returning
				// null.
				await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.error_server, AppResources.ok);
				return null;
			}
		}
		public async Task<NewLikesItemApiModel> GetNewLikes(GetNewLikesItemApiModel model)
		{
			if (model == null)
				model = GetNewLikesItemApiModel.Default();

			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					return await SendRequestAsync<NewLikesItemApiModel>(new Uri(News.GetNewLikes), System.Net.Http.HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
					// The offline result carries "0" strings, so the parsing in GetNews gives zero
					// likes and not liked.
					return new NewLikesItemApiModel() { Count = "0",Like="0"};
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return null;
			}
		}
		public async Task<IEnumerable<NewItemApiModel>> GetNews(GetNewsApiModel model,bool withSocialData = false)
		{
			if (model == null)
				model = GetNewsApiModel.Default();

			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					var result = await SendRequestAsync<NewsItemApiModel>(new Uri(News.GetNews), System.Net.Http.HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
					// If the request returns null, reading Results throws and the outer catch
					// returns null.
					foreach (var noticia in result.Results)
					{
						// Each item has its own catch, so bad like or comment data for one item is
						// logged and the rest keep loading. An item that fails part way keeps
						// whatever fields were set before the failure.
						try
						{
							if (withSocialData)
							{
								var responseLikes = await GetNewLikes(new GetNewLikesItemApiModel() { LikeRef = noticia.Id });
								if (responseLikes != null)
								{
									// Count is parsed with int.Parse, so a non-numeric count
									// throws into the per-item catch, while an empty count gives
									// 0.
									noticia.NumLikes = !string.IsNullOrEmpty(responseLikes.Count) ? int.Parse(responseLikes.Count) : 0;
									// The user counts as having liked the item when
									// NewInfoHelper.FormatLikeInfo returns more than zero, which
									// selects the filled heart icon.
									noticia.LikeUsuario = !string.IsNullOrEmpty(responseLikes.Like) ? NewInfoHelper.FormatLikeInfo(responseLikes.Like) > 0 : false;
									noticia.IconoLike = noticia.LikeUsuario ? "corazon_negro.svg" : "corazon.svg";
								}
								else
								{
									// A null likes response means that request failed or was
									// skipped. The item shows as not liked, and NumLikes keeps its
									// previous value.
									noticia.LikeUsuario = false;
									noticia.IconoLike = "corazon.svg";
								}
								// The comment request uses the item's Path as reference and its Id
								// as id. Offline or failure yields 0 comments.
								noticia.NumComments = await GetNewCommentsNumber(new GetNewCommentItemApiModel() { Reference = noticia.Path, Id = noticia.Id });
							}
						}
						catch (Exception e)
						{
							CrossBase<Logger>.Current.WriteException(e);
						}
					}
					return result.Results;
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error , AppResources.connection_error, AppResources.ok);
					return new List<NewItemApiModel>();
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return null;
			}          
		}
		public async Task<NewItemApiModel> GetNewDetail(GetNewApiModel model)
		{
			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					// A null model throws on model.Path inside the try, so it is logged and gives
					// null. No content is sent; the path goes into the address.
					return await SendRequestAsync<NewItemApiModel>(new Uri(News.GetNewDetail(model.Path)), System.Net.Http.HttpMethod.Get, null, null, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
					return new NewItemApiModel();
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return null;
			}
		}

		/// <summary>
		/// Returns the thread as a one-item list. Offline gives an empty list and a failure gives null.
		/// </summary>
		public async Task<IEnumerable<NewCommentsItemApiModel>> GetNewComments(GetCommentsItemApiModel model)
		{
			if (model == null)
				model = GetCommentsItemApiModel.Default();

			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					// The request result is wrapped in a one-item array, so a null response gives
					// an array holding null rather than an empty list.
					return new[] { await SendRequestAsync<NewCommentsItemApiModel>(new Uri(News.GetNewComments), System.Net.Http.HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded) };
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error , AppResources.connection_error, AppResources.ok);
					return new List<NewCommentsItemApiModel>();
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return null;
			}
		}
		public async Task<int> GetNewCommentsNumber(GetNewCommentItemApiModel model)
		{
			if (model == null)
				model = GetNewCommentItemApiModel.Default();
			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					// The model's Id is appended directly to News.GetNewCommentsNumber to form the
					// address, and no content is sent.
					return await SendRequestAsync<int>(new Uri(News.GetNewCommentsNumber + model.Id), System.Net.Http.HttpMethod.Get, null, null, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
					// Offline and failure both return 0, the same value as an item with no
					// comments.
					return 0;
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return 0;
			}
		}
		public async Task<AddNewLikeApiModel> AddNewLike(GetAddNewLikeApiModel model)
		{
			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					// Sends a GET to the News.GetNewLikes address with the like model. Offline
					// gives an empty AddNewLikeApiModel, and failure gives null.
					return await SendRequestAsync<AddNewLikeApiModel>(new Uri(News.GetNewLikes), System.Net.Http.HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error , AppResources.connection_error, AppResources.ok);
					return new AddNewLikeApiModel() ;
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return null;
			}
		}
		public async Task<string> PostNewComment(PostNewCommentApiModel model, string newPath)
		{
			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					// The comment is posted to an address built from newPath. Offline gives an
					// empty string and failure gives null, so callers can tell them apart.
					return await SendRequestAsync<string>(new Uri(News.AddNewComment(newPath)), System.Net.Http.HttpMethod.Post, null, model, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
					return string.Empty;
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return null;
			}
		}
	}
}
