/*
 * Wraps the profile API calls: the employee profile, AvisoLegal acceptance and text, and key
 * recovery. Every method checks internet access first. When offline, it shows a localized alert
 * and returns a new empty model or false. On an exception, it logs and returns null or false, so
 * for model results an empty object means offline and null means failure.
 */
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
    public class ProfileService : BaseHttpDataService, IProfileService
    {
        private TranslateExtension _translateExtension;
        public ProfileService()
        {
            _translateExtension = new TranslateExtension();
        }

        /// <summary>
        /// Loads the current employee's profile with GET; an empty model means offline, and null
        /// means the request failed.
        /// </summary>
        public async Task<EmployeeProfileApiModel> GetEmployeeProfile()
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await SendRequestAsync<EmployeeProfileApiModel>(new Uri(Profile.GetUserProfile), HttpMethod.Get, null);
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return new EmployeeProfileApiModel();
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Reuses the profile endpoint and returns its AvisoLegal flag as the acceptance answer. A
        /// null response makes the property access throw, and the catch turns that into false, the
        /// same value as offline or not accepted.
        /// </summary>
        public async Task<bool> HasUserAcceptedRGPD()
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    var response = await SendRequestAsync<EmployeeProfileApiModel>(new Uri(Profile.GetUserProfile), HttpMethod.Get, null);
                    return response.AvisoLegal;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return false;
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Posts the acceptance model as form-urlencoded data; offline it returns an empty
        /// SetAvisoLegalApiModel, and a failure returns null.
        /// </summary>
        public async Task<SetAvisoLegalApiModel> SetAvisoLegal(SetAvisoLegalRequestApiModel model)
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await SendRequestAsync<SetAvisoLegalApiModel>(new Uri(Profile.SetAvisoLegal), HttpMethod.Post, null, model, HttpContentType.x_www_form_urlencoded);
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return new SetAvisoLegalApiModel();
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Fetches the AvisoLegal text with GET and passes the model to SendRequestAsync as
        /// form-urlencoded content.
        /// </summary>
        public async Task<AvisoLegalApiModel> GetAvisoLegal(GetAvisoLegalApiModel model)
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await SendRequestAsync<AvisoLegalApiModel>(new Uri(Profile.GetAvisoLegal), HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return new AvisoLegalApiModel();
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Posts the key-recovery request as form-urlencoded data, with the same empty-model and
        /// null results as the other methods.
        /// </summary>
        public async Task<RecoverKeyApiModel> RecoverKey(GetRecoverKeyApiModel model)
        {
            try
            {
                // Verificar que tengamos conexión a internet
                if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
                {
                    return await SendRequestAsync<RecoverKeyApiModel>(new Uri(Profile.RecoverKey), HttpMethod.Post, null, model, HttpContentType.x_www_form_urlencoded);
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.error, _translateExtension.GetTranslation("connection_error"), AppResources.ok);
                    return new RecoverKeyApiModel();
                }
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return null;
            }
        }
    }
}
