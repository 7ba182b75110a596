/*
 * Signs the user in and obtains tokens through form-urlencoded POSTs. GetAuthorization submits the
 * credentials and reads the returned HTML page: a hidden input named code yields (true, code), and
 * an error span yields (false, localized message). GetToken and RefreshToken post to the token
 * endpoints. All three share one empty header dictionary.
 */
using IntranetAlvatec.Models.Api;
using System.Threading.Tasks;
using System;
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using System.IO;
using HtmlAgilityPack;
using Xamarin.Forms;
using IntranetAlvatec.Resx;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Essentials;

namespace IntranetAlvatec.Services
{
	public class LoginService : BaseHttpDataService, ILoginService
	{
		readonly IDictionary<string, string> _headers;

		public LoginService()
		{
			_headers = new Dictionary<string, string>();
		}

		public async Task<Tuple<bool, string>> GetAuthorization(AuthorizationApiModel model)
		{
			try
			{
				// The stored access token is cleared first, so it stays empty even when this
				// attempt fails.
				CrossBase<AppCfg>.Current.AccessToken = string.Empty;
				var response = await SendRequestAsync<object>(new Uri(Login.Authorizate), HttpMethod.Post, _headers, model, HttpContentType.x_www_form_urlencoded);

				var doc = new HtmlDocument();
				// The response is cast to string. A non-string response throws here and ends in
				// the catch as (false, null), as does a code input with no value attribute.
				doc.Load(new StringReader((string)response));

				var nodes = doc.DocumentNode.SelectNodes("//input[@name='code']");
				if (nodes != null)
					return new Tuple<bool, string>(true, nodes.First().Attributes["value"].Value);
				else
				{
					nodes = doc.DocumentNode.SelectNodes("//span[@id='errorText']");
					if (nodes != null)
					{
						var result = nodes.FirstOrDefault();
						// Error text containing "password", in any case, maps to login_error. Any
						// other error text maps to error_server, and no error span at all gives
						// (false, null).
						if (result != null && result.InnerHtml.ToLower().Contains("password"))
							return new Tuple<bool, string>(false, AppResources.login_error);
						else
							return new Tuple<bool, string>(false, AppResources.error_server);
					}
					return new Tuple<bool, string>(false, null);
				}
			}
			catch (Exception error)
			{
				CrossBase<Logger>.Current.WriteException(error);
				return new Tuple<bool, string>(false, null);
			}
		}

		public async Task<GetTokenResponseApiModel> GetToken(GetTokenApiModel model)
		{
			// Both offline and a failed request give null, so a null result alone doesn't tell
			// which happened.
			if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
			{
				try
				{
					return await SendRequestAsync<GetTokenResponseApiModel>(new Uri(Login.GetToken), HttpMethod.Post, _headers, model, HttpContentType.x_www_form_urlencoded);
				}
				catch (Exception error)
				{
					CrossBase<Logger>.Current.WriteException(error);
					return null;
				}
			}
			else
			{
				await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
				return null;
			}
		}

		public async Task<GetTokenResponseApiModel> RefreshToken(RefreshTokenApiModel model)
		{
			if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
			{
				// There is no catch here, unlike GetToken, so request exceptions reach the caller.
				// Offline still gives null after an alert.
				return await SendRequestAsync<GetTokenResponseApiModel>(new Uri(Login.RefreshToken), HttpMethod.Post, _headers, model, HttpContentType.x_www_form_urlencoded);
			}
			else
			{
				await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
				return null;
			}
		}

	}
}
