using IntranetAlvatec.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using static IntranetAlvatec.ViewModels.NotificacionesViewModel;

namespace IntranetAlvatec.Views
{
    public partial class NotificacionesPage : ContentPage
    {
        public NotificacionesPage()
        {
        }

        public NotificacionesPage(NotificacionesProxy.Notification Notificacion)
        {
            // The view model built here becomes the page's BindingContext, which the pending
            // buttons read TakeDecisionCommand from.
            BindingContext = new NotificacionesPageViewModel(Notificacion);
        }

        /// <summary>
        /// Read notifications only display their options. Without a command binding and with
        /// IsEnabled false, tapping never sends a decision.
        /// </summary>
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

        /// <summary>
        /// Pending notifications get the same look as read ones but with black text and a decision
        /// command attached.
        /// </summary>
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
                // The button's own BindingContext is the option item, so the command is resolved
                // from the BindingContext of notificacionesPage, not from the item.
                boton.SetBinding(Button.CommandProperty, new Binding("BindingContext.TakeDecisionCommand", source: notificacionesPage));
                // "." binds the whole option item, so the command receives the chosen option
                // rather than only its text.
                boton.SetBinding(Button.CommandParameterProperty, ".");
                return boton;
            });
        }
    }
}
