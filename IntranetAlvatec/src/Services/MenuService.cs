/*
 * Loads a menu from the server, defaulting the request to GetMenuItemApiModel.Superior() when none
 * is given. Offline, it alerts the user and returns an empty MenuItemApiModel.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
	public class MenuService : BaseHttpDataService, IMenuService
	{
		readonly IDictionary<string, string> _headers;
		TranslateExtension _translateExtension;
		public MenuService()
		{
			_headers = new Dictionary<string, string>();
			_translateExtension = new TranslateExtension();
		}

		public async Task<MenuItemApiModel> GetMenu(GetMenuItemApiModel model)
		{
			try
			{
				if (model == null)
					model = GetMenuItemApiModel.Superior();

				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					return await SendRequestAsync<MenuItemApiModel>(new Uri(Classes.Api.Menu.GetMenu), System.Net.Http.HttpMethod.Get, _headers, model, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					// The message text comes from the translation extension by key rather than
					// from AppResources directly.
					await Application.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
					return new MenuItemApiModel();
				}
			}
			catch (Exception)
			{
				// Exceptions are rethrown unchanged, so callers must handle request failures
				// themselves.
				throw;
			}
		}
	}
}
