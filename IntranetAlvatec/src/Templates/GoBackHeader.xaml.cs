/*
 * Provides a reusable page header: a Frame that shows a title, a back button, an icon, a custom
 * icon, a "more" button and a favourite toggle over a coloured grid. Most bindable properties have
 * a static change callback that pushes the new value into one child control. OnParentSet copies
 * the current values across once the header is placed, because the callbacks do not run for values
 * left at their defaults. Tap handlers forward to public events, and the favourite tap also adds
 * or removes an entry for the current title in the shared Favorites list. The icon image depends
 * on the background colour: on white, the icon switches to its "_bicolor" variant.
 */
using FFImageLoading.Forms;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.ViewModels;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Image = Xamarin.Forms.Image;
using MenuItem = IntranetAlvatec.Models.MenuItem;

namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoBackHeader : Frame
    {
        /// <summary>
        /// Raised from the tap handlers below with the sender and args received from the gesture,
        /// not with the header itself.
        /// </summary>
        public event EventHandler<EventArgs> MoreButtonClicked;
        /// <summary>
        /// Raised after the favourite entry has been added or removed in the working list and
        /// FavButton has been flipped, but before that list is assigned back to
        /// Favorites.ListaFavoritos.
        /// </summary>
        public event EventHandler<EventArgs> FavButtonClicked;
        public event EventHandler<EventArgs> CustomIconClicked;

        #region BidableProperties
        /// <summary>
        /// Shares HandlePropertyChanged with TitleAlign, which tells the two apart by the runtime
        /// type of the new value. A title change also refreshes the favourite image and FavButton
        /// from Favorites, so the favourite state follows the title.
        /// </summary>
        public static readonly BindableProperty MenuTitleProperty =
         BindableProperty.Create(
             propertyName: "MenuTitle",
             returnType: typeof(string),
             declaringType: typeof(Label),
             defaultValue: "Alvatec",
             propertyChanged: HandlePropertyChanged,
             defaultBindingMode: BindingMode.TwoWay);

        public string MenuTitle
        {
            get => (string)GetValue(MenuTitleProperty);
            set => SetValue(MenuTitleProperty, value);
        }

        /// <summary>
        /// Only later changes reach the label through the callback; the default Center is applied
        /// by OnParentSet.
        /// </summary>
        public static readonly BindableProperty TitleAlignProperty =
            BindableProperty.Create(
                propertyName: "TitleAlign",
                returnType: typeof(TextAlignment),
                declaringType: typeof(Label),
                defaultValue: TextAlignment.Center,
                propertyChanged: HandlePropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);

        public TextAlignment TitleAlign
        {
            get => (TextAlignment)GetValue(TitleAlignProperty);
            set => SetValue(TitleAlignProperty, value);
        }

        /// <summary>
        /// Not copied in OnParentSet, so backButton is only updated when this value changes from
        /// its default of true.
        /// </summary>
        public static readonly BindableProperty BackVisibleProperty =
            BindableProperty.Create(
                propertyName: "BackVisible",
                returnType: typeof(bool),
                declaringType: typeof(Button),
                defaultValue: true,
                propertyChanged: HandleBackPropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);

        public bool BackVisible
        {
            get => (bool)GetValue(BackVisibleProperty);
            set => SetValue(BackVisibleProperty, value);
        }

        /// <summary>
        /// Controls only whether icono is shown; the image itself comes from ImagenIcono.
        /// </summary>
        public static readonly BindableProperty IconoVisibleProperty =
            BindableProperty.Create(
                propertyName: "IconoVisible",
                returnType: typeof(bool),
                declaringType: typeof(Image),
                defaultValue: false,
                propertyChanged: HandleIconoPropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);

        public bool IconoVisible
        {
            get => (bool)GetValue(IconoVisibleProperty);
            set => SetValue(IconoVisibleProperty, value);
        }

        /// <summary>
        /// Kept as a name string rather than an ImageSource so BicolorName can append the
        /// "_bicolor" suffix; it is also stored as Icono on favourites created from this header.
        /// </summary>
        public static readonly BindableProperty ImagenIconoProperty =
            BindableProperty.Create(
                propertyName: "ImagenIcono",
                returnType: typeof(string),
                declaringType: typeof(GoBackHeader),
                defaultValue: null,
                propertyChanged: HandleIconoChanged,
                defaultBindingMode: BindingMode.TwoWay);

        public string ImagenIcono
        {
            get => (string)GetValue(ImagenIconoProperty);
            set => SetValue(ImagenIconoProperty, value);
        }

        public static readonly BindableProperty ShowMoreButtonProperty =
            BindableProperty.Create(
                propertyName: "ShowMoreButton",
                returnType: typeof(bool),
                declaringType: typeof(Image),
                defaultValue: false,
                propertyChanged: ShowMorePropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);
        public bool ShowMoreButton
        {
            get => (bool)GetValue(ShowMoreButtonProperty);
            set => SetValue(ShowMoreButtonProperty, value);
        }

        /// <summary>
        /// Tracks whether the current title is a favourite, and its callback swaps the image.
        /// HandlePropertyChanged resets it from Favorites on each title change and the favourite
        /// tap flips it, keeping it in step with ListaFavoritos.
        /// </summary>
        public static readonly BindableProperty FavButtonProperty =
            BindableProperty.Create(
                propertyName: "FavButton",
                returnType: typeof(bool),
                declaringType: typeof(Image),
                defaultValue: false,
                propertyChanged: FavButtonPropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);
        public bool FavButton
        {
            get => (bool)GetValue(FavButtonProperty);
            set => SetValue(FavButtonProperty, value);
        }

        public static readonly BindableProperty ShowFavButtonProperty =
            BindableProperty.Create(
                propertyName: "ShowFavButton",
                returnType: typeof(bool),
                declaringType: typeof(Image),
                defaultValue: false,
                propertyChanged: ShowFavButtonPropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);
        public bool ShowFavButton
        {
            get => (bool)GetValue(ShowFavButtonProperty);
            set => SetValue(ShowFavButtonProperty, value);
        }

        public static readonly BindableProperty CustomIconVisibleProperty =
            BindableProperty.Create(
                propertyName: "CustomIconVisible",
                returnType: typeof(bool),
                declaringType: typeof(Image),
                defaultValue: false,
                propertyChanged: HandleCustomIconChanged,
                defaultBindingMode: BindingMode.TwoWay);
        public bool CustomIconVisible
        {
            get => (bool)GetValue(CustomIconVisibleProperty);
            set => SetValue(CustomIconVisibleProperty, value);
        }

        /// <summary>
        /// Assigned to customIcon.Source in OnParentSet.
        /// </summary>
        public static readonly BindableProperty ImageCustomIconProperty =
            BindableProperty.Create(
                propertyName: "ImageCustomIcon",
                returnType: typeof(ImageSource),
                declaringType: typeof(CustomControls.SvgMediumIcon),
                defaultValue: null,
                propertyChanged: HandleCustomIconPropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);

        public ImageSource ImageCustomIcon
        {
            get => (ImageSource)GetValue(ImageCustomIconProperty);
            set => SetValue(ImageCustomIconProperty, value);
        }

        /// <summary>
        /// The default is read once, when the class is first initialised, from the application
        /// resources under "sunflower_yellow", falling back to the hex literal when that key is
        /// absent.
        /// </summary>
        public static readonly BindableProperty BgColorProperty =
            BindableProperty.Create(
                propertyName: "BgColor",
                returnType: typeof(Color),
                declaringType: typeof(GoBackHeader),
                defaultValue: Application.Current.Resources.TryGetValue("sunflower_yellow", out object result)
                    ? (Color)result
                    : Color.FromHex("#FFD102"),
                propertyChanged: BgColorPropertyChanged,
                defaultBindingMode: BindingMode.TwoWay);

        public Color BgColor
        {
            get => (Color)GetValue(BgColorProperty);
            set => SetValue(BgColorProperty, value);
        }

        /// <summary>
        /// Método cuando el color cambia de un contenido a otro
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void BgColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as GoBackHeader;
            if (control != null)
            {
                // Example: switching BgColor to white while ImagenIcono is "menu" makes the icon
                // load "menu_bicolor"; switching back to any other colour reloads "menu".
                control.gridContainer.BackgroundColor = (Color)newValue;
                // The bicolor choice of the icon depends on the background, so it is made again.
                control.icono.Source = control.BicolorName(control.ImagenIcono);
            }
        }

        /// <summary>
        /// Método para cambiar el icono de fav cuando el click del mismo
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void FavButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Picks the selected or plain favourite image from the new flag; this runs only when
            // FavButton actually changes value.
            var control = bindable as GoBackHeader;
            if (control != null)
                if ((bool)newValue)
                    control.favouriteButton.Source = ImageSource.FromFile("favoritos_seleccionado");
                else
                    control.favouriteButton.Source = ImageSource.FromFile("favoritos");
        }

        /// <summary>
        /// Método para mostrar el boton de favs
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void ShowFavButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Shows or hides the favourite button directly from the new flag.
            var control = bindable as GoBackHeader;
            if (control != null)
                control.favouriteButton.IsVisible = (bool)newValue;
        }

        /// <summary>
        /// Evento llamado cuando cambia el valor de la propiedad ShowMore. Se utiliza para saber si se muestra o no mostrar el botón ShowMore.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void ShowMorePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as GoBackHeader;
            if (control != null)
                control.moreButton.IsVisible = (bool)newValue;
        }

        /// <summary>
        /// Évento llamado cuando cambia el valor de la propiedad MenuTitle.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void HandlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as GoBackHeader;
            // A null new value makes GetType throw; the exception is caught and logged, and the
            // label keeps its previous text.
            try
            {
                if (control != null)
                    if (newValue.GetType() == typeof(string))
                    {
                        control.appTitle.Text = (string)newValue;
                        // The image is set here directly because assigning an unchanged FavButton
                        // below does not run its callback, which would leave a stale image.
                        control.favouriteButton.Source = Favorites.IsFavorito((string)newValue) ? "favoritos_seleccionado" : "favoritos";
                        // Keeps FavButton equal to IsFavorito for the new title, which the
                        // favourite tap relies on when it toggles.
                        control.FavButton = Favorites.IsFavorito((string)newValue);
                    }
                    else if (newValue.GetType() == typeof(TextAlignment))
                        control.appTitle.HorizontalTextAlignment = (TextAlignment)newValue;
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        /// <summary>
        /// Evento llamado cuando cambia el valor de la propiedad Back.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void HandleBackPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = bindable as GoBackHeader;
                // Only bool values reach backButton; a null value throws at GetType and is logged.
                if (control != null && newValue.GetType() == typeof(bool))
                    control.backButton.IsVisible = (bool)newValue;
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        /// <summary>
        /// Evento llamado cuando cambia el valor de la propiedad Icono.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void HandleIconoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as GoBackHeader;
            if (control != null && newValue.GetType() == typeof(bool))
                control.icono.IsVisible = (bool)newValue;
        }

        /// <summary>
        /// Evento llamado cuando cambia el valor de la propiedad ImageCustomIcon.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void HandleCustomIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = bindable as GoBackHeader;
                if (control != null && newValue.GetType() == typeof(bool))
                    control.customIcon.IsVisible = (bool)newValue;
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        /// <summary>
        /// Evento llamado cuando cambia el valor de la propiedad CustomIconVisible.
        /// </summary>
        private static void HandleCustomIconChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GoBackHeader control)
                control.customIcon.IsVisible = (bool)newValue;
        }

        /// <summary>
        /// Evento llamado cuando cambia el valor de la propiedad Icono.
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void HandleIconoChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = bindable as GoBackHeader;
                // A null name throws at GetType and is logged, leaving the previous image in
                // place. Non-null names go through BicolorName so that the white-background
                // variant is chosen.
                if (control != null && newValue.GetType() == typeof(string))
                    control.icono.Source = control.BicolorName(newValue.ToString());
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        public static readonly BindableProperty ParentBindingContextProperty =
                                                        BindableProperty.Create(propertyName: "ParentBindingContext",
                                                        returnType: typeof(object),
                                                        declaringType: typeof(GoBackHeader),
                                                        defaultValue: null,
                                                        defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnParentBindingContextPropertyChanged);

        public object ParentBindingContext
        {
            get { return GetValue(ParentBindingContextProperty); }
            set { SetValue(ParentBindingContextProperty, value); }
        }

        private static void OnParentBindingContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
                (bindable as GoBackHeader).ParentBindingContext = newValue;
        }

        public event EventHandler<EventArgs> NotificationsChanged;

        #endregion

        public GoBackHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the "more" tap to MoreButtonClicked.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MoreButtonClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Metodo click del icono. Añade al fav el icono o lo elimina.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FavTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Edits the list taken from Favorites and assigns it back at the end. Membership is
            // decided by the label text, which matches MenuTitle once a title change or
            // OnParentSet has applied it.
            List<MenuItem> tempList = Favorites.ListaFavoritos;

            if (!Favorites.IsFavorito(appTitle.Text))
            {
                // A new favourite records the icon name, the sub-sections found for this title in
                // the dashboard menu, and the Uri currently held by the resolved
                // WebViewNavigationViewModel as its link.
                tempList.Add(new MenuItem
                {
                    Titulo = appTitle.Text,
                    Icono = ImagenIcono,
                    Secciones = LoadSubSecciones(appTitle.Text),
                    Enlace = ViewModelLocator.Resolve<WebViewNavigationViewModel>().Uri
                });
            }
            else
            {
                // Matches Titulo against the label text with a case-sensitive comparison and
                // removes the first such entry.
                var s = tempList.FirstOrDefault(x => x.Titulo.Equals(appTitle.Text));
                tempList.Remove(s);
            }

            // Flipping FavButton swaps the image through FavButtonPropertyChanged. This assumes
            // FavButton already matched IsFavorito for the current title.
            FavButton = !FavButton;
            FavButtonClicked?.Invoke(sender, e);
            // Listeners of FavButtonClicked run before this assignment takes place.
            Favorites.ListaFavoritos = tempList;
        }

        /// <summary>
        /// Método para coger la información de una sección en concreto
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        private List<Seccion> LoadSubSecciones(string option)
        {
            // Searches the dashboard menu on two levels. First it looks for a top-level item whose
            // Titulo equals option and returns its Secciones. Otherwise it looks for the first
            // section, in any item, whose Label equals option, and turns that section's Subitem
            // entries into Seccion objects.
            var tempList = ViewModelLocator.Resolve<DashboardViewModel>().AllMenuOptions;
            List<Seccion> secciones = new List<Seccion>();
            if (tempList != null)
            {
                var tempItem = tempList.FirstOrDefault(x => x.Titulo.Equals(option));
                if (tempItem == null)
                {
                    // Example: with top-level items A and B, where B has a section labelled "X"
                    // with two subitems, option "X" misses at the top level, finds nothing in A,
                    // and matches in B. It then returns two Seccion objects built from the
                    // subitems' Href, Icon and Label.
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        var tempMenu = tempList[i].Secciones.FirstOrDefault(x => x.Label.Equals(option));
                        if (tempMenu != null)
                        {
                            tempItem = new MenuItem
                            {
                                Enlace = tempMenu.Href,
                                Icono = tempMenu.Icon,
                                Titulo = tempMenu.Label,
                                Secciones = new List<Seccion>()
                            };

                            if (tempMenu.Subitem != null)
                                foreach (var sub in tempMenu.Subitem)
                                {
                                    var temp = new Seccion
                                    {
                                        Href = sub.Item.Href,
                                        Icon = sub.Item.Icon,
                                        Label = sub.Item.Label
                                    };

                                    tempItem.Secciones.Add(temp);
                                }

                            // Setting i to Count ends the loop at the first match, so later
                            // sections with the same label are ignored.
                            i = tempList.Count;
                        }
                    }
                }

                // When nothing matches, or the menu is null on the line below, the caller gets an
                // empty list rather than null.
                return tempItem != null ? tempItem.Secciones : secciones;
            }
            return secciones;
        }

        /// <summary>
        /// Propiedad del header
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Change callbacks run only when a value changes, so properties still at their
            // defaults would otherwise never reach the child controls. Copying them here each time
            // the parent is set brings the controls in line with the current values.
            appTitle.Text = MenuTitle;
            appTitle.HorizontalTextAlignment = TitleAlign;
            moreButton.IsVisible = ShowMoreButton;
            icono.IsVisible = IconoVisible;
            icono.Source = BicolorName(ImagenIcono);
            customIcon.IsVisible = CustomIconVisible;
            customIcon.Source = ImageCustomIcon;
            favouriteButton.IsVisible = ShowFavButton;
            gridContainer.BackgroundColor = BgColor;

            // Setting the context replaces the one inherited from the page, so bindings inside the
            // header resolve against the header's own properties.
            BindingContext = this;
        }

        /// <summary>
        /// Método para obtener la variante bicolor del icono cuando el fondo es blanco
        /// </summary>
        /// <param name="imageSource"></param>
        /// <returns></returns>
        private ImageSource BicolorName(string imageSource)
        {
            try
            {
                // With no name there is nothing to suffix, so ImagenIcono is returned through the
                // implicit string-to-ImageSource conversion.
                if (imageSource == null)
                    return this.ImagenIcono;

                // Uses an exact comparison with Color.White, and the suffix check ignores case. So
                // "home" becomes "home_bicolor" while "Home_Bicolor" is left as is, and any other
                // background leaves the name unchanged.
                if (this.BgColor == Color.White && !imageSource.ToLower().Contains("_bicolor"))
                    return (imageSource + "_bicolor").ToImageSource();
                else return imageSource.ToImageSource();
            }
            catch (Exception ex)
            {
                // On failure the plain ImagenIcono name is used, without the bicolor choice.
                CrossBase<Logger>.Current.WriteException(ex);
                return ImagenIcono;
            }
        }

        /// <summary>
        /// Forwards the custom icon tap to CustomIconClicked.
        /// </summary>
        private void CustomIconGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            CustomIconClicked?.Invoke(sender, e);
        }
    }
}
