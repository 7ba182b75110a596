/*
 * Builds in code the view for one contact entry: a vertical stack holding a name block and a phone
 * block, each a translated caption over a value bound to the item. A yellow divider closes the
 * entry. Styles and colours are looked up as dynamic resources, so they follow later changes to
 * the resource dictionaries.
 */
using Xamarin.Forms;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.i18N;

namespace IntranetAlvatec.Views.Cuadrante {
    public partial class CuadranteOnDemandDetailPage : ContentPage {
        private sealed partial class ContactoTemplate {
            /// <summary>
            /// Each call builds and returns a fresh view tree, so no two items share controls.
            /// </summary>
            internal object LoadDataTemplate() {
                StackLayout contactLayout = new StackLayout {
                    Orientation = StackOrientation.Vertical
                };

                StackLayout nameLayout = new StackLayout();
                Label label = new Label();
                label.SetDynamicResource(VisualElement.StyleProperty, "labelBoldTitle");
                // The caption is translated once, when the view is built, and is not bound, so it
                // does not follow a later language change.
                label.Text = (string)new TranslateExtension {
                    Text = "contact_name"
                }.ProvideValue(null);
                nameLayout.Children.Add(label);

                label = new Label();
                label.SetDynamicResource(VisualElement.StyleProperty, "labelBoldTitle");
                // "Name" is resolved against the binding context that the root layout passes down
                // to its children.
                label.SetBinding(Label.TextProperty, "Name");
                nameLayout.Children.Add(label);
                contactLayout.Children.Add(nameLayout);

                StackLayout phoneLayout = new StackLayout();
                label = new Label();
                label.SetDynamicResource(VisualElement.StyleProperty, "labelBoldTitle");
                label.Text = (string)new TranslateExtension {
                    Text = "contact_phone"
                }.ProvideValue(null);
                phoneLayout.Children.Add(label);

                PhoneLabel phoneLabel = new PhoneLabel();
                phoneLabel.SetDynamicResource(VisualElement.StyleProperty, "labelBoldTitle");
                // The bound "Phone" value goes into a PhoneLabel rather than a plain Label.
                phoneLabel.SetBinding(Label.TextProperty, "Phone");
                phoneLayout.Children.Add(phoneLabel);

                // The one-unit-high divider has 15 units of space above it and 10 below.
                BoxView divider = new BoxView();
                divider.HeightRequest = 1.0;
                divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "sunflower_yellow");
                divider.Margin = new Thickness(0.0, 15.0, 0.0, 10.0);
                phoneLayout.Children.Add(divider);
                contactLayout.Children.Add(phoneLayout);
                return contactLayout;
            }
        }
    }
}
