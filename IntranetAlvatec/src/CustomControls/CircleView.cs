using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    /// <summary>
    /// A box whose corners the platform renderer clips to CornerRadius.
    /// </summary>
    public class CircleView : BoxView
    {
        public static new readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(CircleView), 0d);

        public new double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
