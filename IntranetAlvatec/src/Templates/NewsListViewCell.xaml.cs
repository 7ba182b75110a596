/*
 * A Grid template, compiled from its XAML, that exposes ParentBindingContext, a two-way bindable
 * property holding any object apart from the cell's own BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IntranetAlvatec.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsListViewCell : Grid
    {
        /// <summary>
        /// Registered under the name "ParentBindingContext" with a null default.
        /// </summary>
        public static readonly BindableProperty ParentBindingContextProperty =
            BindableProperty.Create("ParentBindingContext",
                typeof(object),
                typeof(NewsListViewCell),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnParentBindingContextPropertyChanged);

        public object ParentBindingContext
        {
            get { return GetValue(ParentBindingContextProperty); }
            set { SetValue(ParentBindingContextProperty, value); }
        }

        /// <summary>
        /// Runs after the stored value changes and writes the new value back through the property
        /// setter.
        /// </summary>
        static void OnParentBindingContextPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            // Both values are typed object, so this compares references; a null new value is not
            // written back.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as NewsListViewCell).ParentBindingContext = newValue;
            }
        }

        /// <summary>
        /// InitializeComponent builds the children declared in the matching XAML.
        /// </summary>
        public NewsListViewCell()
        {
            InitializeComponent();
        }
    }
}
