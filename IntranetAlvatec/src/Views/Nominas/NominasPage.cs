/*
 * Page that lists nóminas in a collection view and routes the user's menu choices to a view model
 * resolved from the locator. The constructor sets up the view model before building the XAML and
 * then binds it as the page's context. Each time the page appears, the page hands itself to the
 * view model and raises a change notification for the collection. The options menu changes with
 * the current selection: switching the item template happens here, and the rest goes to the view
 * model. Taps either animate an icon or clear the selection.
 */
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Resx;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Views.Nominas
{
    /// <summary>
    /// Detalles de una nomina
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NominasPage : ContentPage
    {
        #region Objetos..
        NominasViewModel ViewModel;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pageTitle"></param>
        public NominasPage(string pageTitle)
        {
            // The view model is flagged as first-loading and given its title before
            // InitializeComponent, so it is fully configured by the time BindingContext connects
            // it to the XAML bindings.
            ViewModel = ViewModelLocator.Resolve<NominasViewModel>();
            ViewModel.IsFirstLoading = true;
            ViewModel.PageTitle = pageTitle;
            InitializeComponent();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Actualizamos el listview que le pasamos por parámetros al ViewModel
        /// </summary>
        protected override void OnAppearing()
        {
            // The page passes itself, so the view model can work with this page when it reappears.
            ViewModel.OnAppearing(this);

            // Actualizamos los cambios que hayan en el ViewModel a la hora de regresar a la página  anterior
            OnPropertyChanged(nameof(collectionNominas));
        }

        #region Eventos...
        /// <summary>
        /// Evento que ejecuta que el animation
        /// </summary>
        /// <param name="sender"></param>
        private void ImageAnimation(object sender)
        {
            // The direct cast requires an SvgSmallIcon; Image_Tapped checks the type before
            // calling.
            SvgSmallIcon image = ((SvgSmallIcon)sender);

            // The scale goes from 0.5 to 1 with a bounce, so the icon drops to half size and
            // springs back to full size over 500 ms.
            var scaleAnimation = new Animation((s) =>
            {
                image.Scale = s;
            }, 0.5, 1, Easing.BounceOut);
            // The animation belongs to the icon, so a new tap on the same icon restarts it instead
            // of stacking another, and a tap on another icon leaves it running.
            scaleAnimation.Commit(image, "image", 16, 500);
        }

        async void GoBackHeader_MoreButtonClicked(object sender, EventArgs e)
        {
            // This is true as soon as at least one item is selected.
            var muchasSeleccionadas = (collectionNominas.SelectedItems.Count > 0);
            var descargar = AppResources.download;
            var enviar = AppResources.send;
            var imprimir = AppResources.print;
            var cambiarVista = AppResources.change_view;
            var filtro = AppResources.filter;
            var borrar_filtro = AppResources.delete_filter;
            var limpiar = AppResources.clean_selection;
            var eliminar = AppResources.remove_downloads;

            // With nothing selected, only the three view and filter options are offered; a
            // selection adds download, send, clear and remove, for seven options.
            List<string> filtros = new List<string>() { cambiarVista,filtro,borrar_filtro };

            if (muchasSeleccionadas)
            {
                filtros = new List<string>() { descargar, enviar, cambiarVista,filtro,borrar_filtro,limpiar, eliminar };
            }

            string action = await DisplayActionSheet(AppResources.options, AppResources.cancel, null, filtros.ToArray());

            // A dismissed sheet returns null. A cancel press returns the cancel text, which
            // matches no branch below.
            if (action == null)
            {
                return;
            }

            if (action.Equals(cambiarVista))
            {
                // This compares template references, so any template other than VistaGrande
                // switches to VistaGrande.
                if (collectionNominas.ItemTemplate == VistaGrande)
                {
                    collectionNominas.ItemTemplate = VistaReducida;
                }
                else
                {
                    collectionNominas.ItemTemplate = VistaGrande;
                }
                OnPropertyChanged(nameof(collectionNominas.ItemTemplate));
            }
            else if (action.Equals(filtro))
            {
                await ViewModel.OpenFilter();
            }
            else if (action.Equals(borrar_filtro))
            {
                await ViewModel.DeleteFilter();
            }
            else if (action.Equals(descargar))
            {
                await ViewModel.DownloadSelected();
            }
            else if (action.Equals(limpiar))
            {
                collectionNominas.SelectedItems.Clear();
            }
            else if (action.Equals(eliminar))
            {
                ViewModel.DeleteSelected();
            }
            else if (action.Equals(enviar))
            {
                ViewModel.ShareMultipleFiles();
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var img = (SvgSmallIcon)sender;
            img.FadeTo(0.3, 10);
            img.FadeTo(1, 500);

            // This clears a multi-selection if there is one, and otherwise resets the single
            // selected item, so both selection modes end up empty.
            if (collectionNominas.SelectedItems.Any())
            {
                collectionNominas.SelectedItems.Clear();
            }
            else
            {
                collectionNominas.SelectedItem = null;
            }

        }

        private void Image_Tapped(object sender, EventArgs e)
        {
            // The tapped layout must have at least one child, because First throws on an empty
            // sequence. Only an icon child is animated.
            View imagen = ((StackLayout)sender).Children.First();

            if (imagen.GetType() == typeof(SvgSmallIcon))
            {
                ImageAnimation(imagen);
            }
        }
        #endregion
    }
}
