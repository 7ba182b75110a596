/*
 * Builds two button templates for notification options, one for read and one for pending
 * notifications; both bind each button's text to the item's Option and its color to Background,
 * and only the pending template wires a command.
 */
using Xamarin.Forms;
using IntranetAlvatec.ViewModels;

namespace IntranetAlvatec.Views
{
    public partial class NotificacionesPage : ContentPage
    {
        private DataTemplate CrearPlantillaBotonesLeida()
        {
            return new DataTemplate(() =>
            {
                var boton = new Button
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                    BorderWidth = 2,
                    BorderColor = Color.Black,
                    CornerRadius = 22,
                    TextColor = Color.Red,
                    IsEnabled = false
                };
                boton.SetBinding(Button.TextProperty, "Option");
                boton.SetBinding(VisualElement.BackgroundColorProperty, "Background");
                return boton;
            });
        }

        private DataTemplate CrearPlantillaBotonesPendiente()
        {
            return new DataTemplate(() =>
            {
                var boton = new Button
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                    BorderWidth = 2,
                    BorderColor = Color.Black,
                    CornerRadius = 22,
                    TextColor = Color.Black
                };
                boton.SetBinding(Button.TextProperty, "Option");
                boton.SetBinding(VisualElement.BackgroundColorProperty, "Background");
                // With notificacionesPage as the source, the path reads TakeDecisionCommand from
                // that object's BindingContext, not from the option item the button is bound to.
                boton.SetBinding(Button.CommandProperty, new Binding("BindingContext.TakeDecisionCommand", source: notificacionesPage));
                // "." passes the whole bound option item as the command parameter.
                boton.SetBinding(Button.CommandParameterProperty, ".");
                return boton;
            });
        }
    }
}
