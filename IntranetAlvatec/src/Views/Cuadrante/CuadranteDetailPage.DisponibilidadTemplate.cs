/*
 * Builds, in code, the view for one availability entry on the detail page: a colored band with a
 * start–end time label and edit and delete icons. The label and the command parameters bind to the
 * entry the view is given as binding context. The icon commands are read from the page's own
 * binding context. Resources used here come from GetStaticResource, which looks in the page's
 * dictionary first and then in the application's.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using IntranetAlvatec.Converters;
using IntranetAlvatec.CustomControls;
using Xamarin.Forms;

namespace IntranetAlvatec.Views.Cuadrante {
    public partial class CuadranteDetailPage : ContentPage {
        private View LoadDisponibilidadTemplate() {
            // The height is fixed to AvailabilityHeightConverter.RowHeight, so every entry takes
            // the same vertical space.
            var container = new StackLayout {
                BackgroundColor = (Color)GetStaticResource("cuadranteDisponibilidad"),
                Padding = new Thickness(20d, 6d),
                Spacing = 0d,
                HeightRequest = AvailabilityHeightConverter.RowHeight
            };

            var row = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20d
            };

            var timeLabel = new Label {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };

            var dateConverter = (IValueConverter)GetStaticResource("stringToDatetimeConverter");
            // Both dates pass through the same converter before formatting, so a start of 09:00
            // and an end of 13:30 display as "09:00h - 13:30h".
            var timeBinding = new MultiBinding {
                StringFormat = "{0:HH:mm}h - {1:HH:mm}h"
            };
            timeBinding.Bindings.Add(new Binding("StartDateTime", converter: dateConverter));
            timeBinding.Bindings.Add(new Binding("EndDateTime", converter: dateConverter));
            timeLabel.SetBinding(Label.TextProperty, timeBinding);
            row.Children.Add(timeLabel);

            var editIcon = new SvgSmallIcon {
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 24d,
                WidthRequest = 24d,
                AutomationId = "EditButton"
            };
            editIcon.SetValue(CachedImage.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("editar.svg"));
            var editTap = new TapGestureRecognizer();
            // The source is the page, not the entry, so EditCommand is taken from the page's
            // binding context, while "." passes the tapped entry as the parameter.
            editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditCommand", source: this));
            editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            editIcon.GestureRecognizers.Add(editTap);
            row.Children.Add(editIcon);

            var deleteIcon = new SvgSmallIcon {
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 24d,
                WidthRequest = 24d,
                AutomationId = "DeleteButton"
            };
            deleteIcon.SetValue(CachedImage.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("borrar.svg"));
            var deleteTap = new TapGestureRecognizer();
            // Bound the same way as the edit tap, with DeleteCommand receiving the tapped entry.
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteCommand", source: this));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            deleteIcon.GestureRecognizers.Add(deleteTap);
            row.Children.Add(deleteIcon);

            container.Children.Add(row);
            return container;
        }

        /// <summary>
        /// Checks page-level resources before application-level ones, so a page key shadows an
        /// application key of the same name.
        /// </summary>
        private object GetStaticResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value)) {
                return value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            // An unknown key throws instead of returning null, so the cast in the caller never
            // sees a missing value.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
