/*
 * Fetches the country list from the server through the shared HTTP helper, passing the caller's
 * model with a GET and the form-urlencoded content type. Without internet access it shows an alert
 * and returns an empty list. Any exception is logged and gives null, so callers must handle both
 * outcomes.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static IntranetAlvatec.Classes.Api;

namespace IntranetAlvatec.Services
{
    public class CountryService : BaseHttpDataService, ICountryService
    {
        public async Task<List<Country>> GetCountries(GetCountryItemApiModel model)
        {
            try
            {
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await SendRequestAsync<List<Country>>(new Uri(Countries.GetCountries), HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
                }
                else
                {
                    // No request is attempted offline, and the empty list, unlike null, marks this
                    // case.
                    await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
                    return new List<Country>();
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
