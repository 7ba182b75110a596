/*
 * Fetches the app's function menu from the server and filters its entries by label text. GetFuncs
 * returns a FuncItemApiModel. FilterByLabel flattens its main menu items and then its secondary
 * sections into one list of Item, keeping those whose label contains the search text, ignoring
 * case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IntranetAlvatec.Classes;
using static IntranetAlvatec.Classes.Api;
using IntranetAlvatec.i18N;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
	public class FuncService : BaseHttpDataService, IFuncService
	{

		/// <summary>
		/// A null search text keeps every entry. A null funcs or a missing menu part adds nothing,
		/// so the result is an empty list rather than null.
		/// </summary>
		public List<Item> FilterByLabel(FuncItemApiModel funcs, string textoBuscar)
		{
			var listaFunc = new List<Item>();
			if (funcs?.menu != null)
				GetMenuPrincipal(funcs.menu, textoBuscar, listaFunc);
			if (funcs?.Secundario != null)
				GetItemsSecundarios(funcs.Secundario, textoBuscar, listaFunc);
			return listaFunc;
		}
		void GetMenuPrincipal(Models.Api.Menu menuPrincipal, string textoBuscar, List<Item> items)
		{
			if(menuPrincipal != null)
			{
				foreach (Principal menuFunc in menuPrincipal?.Principal)
				{
					// The match ignores case by lower-casing both the label and the search text. An
					// item with no label counts as no match while filtering.
					if (menuFunc != null && (textoBuscar == null || menuFunc.Item?.Label?.ToLower().Contains(textoBuscar.ToLower()) == true))
						items.Add(menuFunc.Item);
				}
			}        
		}
		void GetItemsSecundarios(List<Secundario> menuSecundario, string textoBuscar, List<Item> items)
		{
			if(menuSecundario != null)
			{
				for (int i = 0; i < menuSecundario?.Count; i++)
				{
					// When any link in menuSecundario[i]?.Item?.Secciones?.Count is null, the
					// comparison is against a null int and is false, so that entry is skipped
					// without throwing.
					for (int j = 0; j < menuSecundario[i]?.Item?.Secciones?.Count; j++)
					{
						// With no search text, a section is added even when its Seccion is null.
						if(textoBuscar == null || menuSecundario[i].Item.Secciones[j].Seccion?.Label?.ToLower().Contains(textoBuscar.ToLower()) == true)
						{
							items.Add(menuSecundario[i].Item.Secciones[j].Seccion);
						}

					}
				}
			}
		}
		public async Task<FuncItemApiModel> GetFuncs(GetFuncsApiModel model)
		{
			// Offline gives an empty model after an alert, while any exception is logged and gives
			// null, so callers can tell the two apart.
			if (model == null)
				model = GetFuncsApiModel.Default();

			try
			{
				if (Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
				{
					return await SendRequestAsync<FuncItemApiModel>(new Uri(Funcionalidades.GetFuncs), System.Net.Http.HttpMethod.Get, null, model, HttpContentType.x_www_form_urlencoded);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.connection_error, AppResources.ok);
					return new FuncItemApiModel();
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
