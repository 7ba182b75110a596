/*
 * A Frame sized 18x18 with a corner radius of half that, so it draws as a circle. Text goes to the
 * inner white centred label and BadgeColor to the frame's background.
 */
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    /// <summary>
    /// A small round counter drawn over an icon.
    /// </summary>
    public class BadgeView : Frame
    {
        private readonly Label label = new Label { TextColor = Color.White, FontSize = 10, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public BadgeView()
        {
            Padding = 0;
            HasShadow = false;
            HeightRequest = WidthRequest = 18;
            CornerRadius = 9;
            Content = label;
        }

        public string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        public Color BadgeColor
        {
            get => BackgroundColor;
            set => BackgroundColor = value;
        }
    }
}
