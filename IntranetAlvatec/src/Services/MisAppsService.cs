/*
 * Fetches the user's apps for a language, requested as JSON from an address built by
 * Profile.MisApps.
 */
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using IntranetAlvatec.Models.Api;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
	public class MisAppsService : BaseHttpDataService, IMisAppsService
	{
		public async Task<MisAppsApiModel> GetMisApps(string idioma)
		{
			try
			{
				// The text must name a culture the runtime accepts and have at least two
				// characters; for example, "es-ES" is sent as "es". Any failure, including null,
				// becomes an Exception "Idioma no valido".
				new CultureInfo(idioma);
				idioma = idioma.Substring(0, 2);
			}
			catch (Exception)
			{
				throw new Exception("Idioma no valido");
			}

			return await SendRequestAsync<MisAppsApiModel>(new Uri(Profile.MisApps(idioma)), null, null,null, APPLICATION_JSON);
		}
	}
}
