/*
 * Reports app usage and errors. Trace sends custom events to App Center Analytics, WriteException
 * sends exceptions to App Center Crashes, and Login and LogIntranet send a "Navegacion" event with
 * the user's profile and page to Firebase Analytics. Login caches eight profile values in private
 * fields, which the one-argument LogIntranet and WriteException read later. Login must therefore
 * run before page logging does anything and before crash reports carry profile data. Trace and
 * WriteException swallow their own failures, so they don't throw into the caller.
 */
using IntranetAlvatec.Services;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace IntranetAlvatec.Classes
{
    public class Logger : CrossBase<Logger>
    {
        /// <summary>
        /// Profile values cached by Login. Each is treated as missing when null or empty, and any
        /// single missing value disables both page logging and crash properties.
        /// </summary>
        private string _codigo;
        private string _pais;
        private string _company;
        private string _business;
        private string _area;
        private string _etitle;
        private string _empleado;
        private string _delegacion;

        public Logger()
        {
        }

        #region Analytics

        public void Trace(string eventName, string trace)
        {
            // Any exception from building or sending the event is caught and dropped.
            try
            {
                Dictionary<string, string> logParams = new Dictionary<string, string>
                {
                    { "Description", trace }
                };
                Analytics.TrackEvent(eventName, logParams);
            }
            catch (Exception)
            {
            }
        }


        #endregion

        #region Crashlytics

        public void WriteException(Exception ex)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // All or nothing: the eight properties are added only when every cached value is
                // non-empty. A single empty field, such as an empty _delegacion, sends the crash
                // with no profile data at all.
                if (!string.IsNullOrEmpty(_codigo) &&
                    !string.IsNullOrEmpty(_pais) &&
                    !string.IsNullOrEmpty(_company) &&
                    !string.IsNullOrEmpty(_business) &&
                    !string.IsNullOrEmpty(_area) &&
                    !string.IsNullOrEmpty(_etitle) &&
                    !string.IsNullOrEmpty(_empleado) &&
                    !string.IsNullOrEmpty(_delegacion))
                {
                    dic.Add("codigo", _codigo);
                    dic.Add("pais", _pais);
                    // The employee value is sent as "empleado" here but as "tipo_empleado" in the
                    // Firebase parameters.
                    dic.Add("empleado", _empleado);
                    dic.Add("company", _company);
                    dic.Add("business", _business);
                    dic.Add("area", _area);
                    dic.Add("etitle", _etitle);
                    dic.Add("delegacion", _delegacion);
                }

                if (dic.Any())
                {
                    Crashes.TrackError(ex, dic);
                }
                else
                {
                    // dic is either empty or holds all eight entries; when it is empty, null is
                    // passed in its place.
                    Crashes.TrackError(ex, null);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        public void LogIntranet(string nombrePagina)
        {
            // Returns silently until Login has stored all eight values, so page views before login
            // are not logged.
            if (string.IsNullOrEmpty(_codigo) ||
                string.IsNullOrEmpty(_pais) ||
                string.IsNullOrEmpty(_company) ||
                string.IsNullOrEmpty(_business) ||
                string.IsNullOrEmpty(_area) ||
                string.IsNullOrEmpty(_etitle) ||
                string.IsNullOrEmpty(_empleado) ||
                string.IsNullOrEmpty(_delegacion))
                return;

            LogIntranet(_codigo, _pais, _company, _business, _area, _etitle, _empleado, _delegacion, nombrePagina);
        }

        private void LogIntranet(string codigo, string pais, string company, string business, string area, string etitle, string empleado, string delegacion, string nombrePagina)
        {
            // When called from the public overload, these writes store back the same cached values
            // and leave the state unchanged.
            _codigo = codigo;
            _company = company;
            _business = business;
            _pais = pais;
            _area = area;
            _etitle = etitle;
            _empleado = empleado;
            _delegacion = delegacion;

            List<Parameter> parameters = new List<Parameter>(){
                new Parameter("codigo", codigo),
                new Parameter("pais", pais),
                new Parameter("company", company),
                new Parameter("business", business),
                new Parameter("area", area),
                new Parameter("etitle", etitle),
                new Parameter("tipo_empleado", empleado),
                new Parameter("delegacion", delegacion),
                new Parameter("pagina", nombrePagina),
            };

            FirebaseAnalyticsService.Current.SetUserId(codigo);
            // The screen class is the page name plus "ViewModel", so "Nominas" gives
            // "NominasViewModel".
            FirebaseAnalyticsService.Current.SetCurrentScreen(nombrePagina, nombrePagina + "ViewModel");
            FirebaseAnalyticsService.Current.LogEvent("Navegacion", parameters.ToArray());
        }


        public void DebugPrint(string text, string title = "")
        {
        }

        /// <summary>
        /// Stores the profile values without checking them, so an empty one here silently disables
        /// later page logging and crash properties. It then logs the same navigation event for
        /// nombrePagina.
        /// </summary>
        public void Login(string codigo, string pais, string company, string business, string area, string etitle, string empleado, string delegacion, string nombrePagina)
        {
            _codigo = codigo;
            _company = company;
            _business = business;
            _pais = pais;
            _area = area;
            _etitle = etitle;
            _empleado = empleado;
            _delegacion = delegacion;

            List<Parameter> parameters = new List<Parameter>(){
                new Parameter("codigo", codigo),
                new Parameter("pais", pais),
                new Parameter("company", company),
                new Parameter("business", business),
                new Parameter("area", area),
                new Parameter("etitle", etitle),
                new Parameter("tipo_empleado", empleado),
                new Parameter("delegacion", delegacion),
                new Parameter("pagina", nombrePagina),
            };

            FirebaseAnalyticsService.Current.SetUserId(codigo);
            FirebaseAnalyticsService.Current.SetCurrentScreen(nombrePagina, nombrePagina + "ViewModel");
            FirebaseAnalyticsService.Current.LogEvent("Navegacion", parameters.ToArray());
        }
    }
}
