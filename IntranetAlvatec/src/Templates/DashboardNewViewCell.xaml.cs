/*
 * Compiled XAML layout template with a bindable ParentBindingContext property, bound two-way by
 * default, whose change callback writes each new non-null value back onto the same control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardNewViewCell : StackLayout
    {
        /// <summary>
        /// The default value is null, so the callback's null check skips the unset state.
        /// </summary>
        public static readonly BindableProperty ParentBindingContextProperty = BindableProperty.Create(nameof(ParentBindingContext),
            typeof(object), typeof(DashboardNewViewCell), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnParentBindingContextPropertyChanged);

        public object ParentBindingContext
        {
            get { return GetValue(ParentBindingContextProperty); }
            set { SetValue(ParentBindingContextProperty, value); }
        }

        private static void OnParentBindingContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Reference comparison: a null or unchanged value is not written back.
            if (newValue != oldValue && newValue != null)
                (bindable as DashboardNewViewCell).ParentBindingContext = newValue;
        }

        public DashboardNewViewCell()
        {
            // Loads the compiled XAML children of this layout.
            InitializeComponent();
        }
    }
}
