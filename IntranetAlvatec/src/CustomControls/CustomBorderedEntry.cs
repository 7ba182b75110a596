/*
 * An Entry that carries one extra bindable flag, IsSearchField, and adds no other behavior.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomBorderedEntry : Entry
    {
        /// <summary>
        /// Defaults to false and binds two-way by default. Nothing in this class reads the flag, so
        /// setting it changes no Entry behavior here.
        /// </summary>
        public static readonly BindableProperty IsSearchFieldProperty =
            BindableProperty.Create(propertyName: nameof(IsSearchField),
                                    returnType: typeof(bool),
                                    declaringType: typeof(CustomBorderedEntry),
                                    defaultValue: false,
                                    defaultBindingMode: BindingMode.TwoWay);

        public bool IsSearchField
        {
            get { return (bool)GetValue(IsSearchFieldProperty); }
            set { SetValue(IsSearchFieldProperty, value); }
        }
    }
}
