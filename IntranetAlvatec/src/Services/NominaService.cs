/*
 * Requests the user's payslip list and single payslips, and builds file names for their PDFs.
 * MisNominas passes a fixed date window to Filtro. Request failures are logged and return null.
 */
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using System;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
	public class NominaService : BaseHttpDataService, INominaService
	{
        public async Task<GetNominasApiModel> MisNominas()
        {
            // The window starts twelve months before now and ends on the last day of the current
            // month. For example, on day 10 of a 31-day month, the start is day 10 of that month a
            // year earlier and the end is day 31.
            var fecMax = DateTime.Now;
			return await Filtro(new NominaFilterApiModel()
			{
				FecIni = DateTime.Now.AddMonths(-12).ToAlvatecDateString(),
				FecFin = new DateTime(fecMax.Year, fecMax.Month, DateTime.DaysInMonth(fecMax.Year, fecMax.Month)).ToAlvatecDateString()
			});
        }
        public async Task<GetNominasApiModel> Filtro(NominaFilterApiModel model)
        {
            try
            {
                return await SendRequestAsync<GetNominasApiModel>(new Uri(Nominas.Filtro), System.Net.Http.HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
            }
            catch (Exception error)
            {
                CrossBase<Logger>.Current.WriteException(error);
                return null;
            }
        }

        public async Task<GetNominaApiModel> Nomina(string url)
        {
            try
            {
                // The url is used as given. A malformed url throws in the Uri constructor and is
                // caught like a failed request.
                return await SendRequestAsync<GetNominaApiModel>(new Uri(url), null, null, null, APPLICATION_JSON);
            }
            catch (Exception error)
            {
                CrossBase<Logger>.Current.WriteException(error);
                return null;
            }
        }

        public string CreatePdfFileName(string idEmpleado, string fecNomina, string orEmpleado, string orPaga)
		{
			// The name is Crypto.MD5 of the employee id, then fecNomina with every dash removed,
			// then orEmpleado and orPaga, joined by dots and ending in .pdf. A null fecNomina
			// throws.
			return Crypto.MD5(idEmpleado) + "." + fecNomina.Replace("-", "") + "." + orEmpleado + "." + orPaga + ".pdf";
		}
	}
}
