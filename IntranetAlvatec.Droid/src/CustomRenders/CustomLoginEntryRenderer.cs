/*
 * Styles a CustomLoginEntry each time its IsPassword property changes. It adds an eye icon at the
 * end of the text, swaps in a white rounded background, installs an OnDrawableTouchListener on the
 * native control, widens the side padding and tints the background. The styling is applied from
 * OnElementPropertyChanged alone, because this class has no OnElementChanged override.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Droid.CustomRenders;
using Plugin.CurrentActivity;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(CustomLoginEntry), typeof(CustomLoginEntryRenderer))]
namespace IntranetAlvatec.Droid.CustomRenders
{
    public class CustomLoginEntryRenderer : EntryRenderer
    {
        public CustomLoginEntryRenderer(Context context) : base(context) { }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.IsPasswordProperty.PropertyName)
                ConfigureControl(true);
        }

        private void ConfigureControl(bool enabled)
        {
            // The eye icon goes in the end slot (right in left-to-right layouts) at its intrinsic
            // size. Passing false leaves the existing compound drawables as they are.
            if (enabled)
                Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.eyeIcon, 0);

            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor(Color.White);
            gradientDrawable.SetCornerRadius(90f);
            Control.Background = gradientDrawable;

            // A new listener is attached on every call and replaces the one set before.
            Control.SetOnTouchListener(new OnDrawableTouchListener());

            // The left and right padding become 30 pixels, while the top and bottom keep their
            // current values.
            Control.SetPadding(30, Control.PaddingTop, 30, Control.PaddingBottom);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop) { Control.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Xamarin.Forms.Color.FromHex("f7d000").ToAndroid()); }
            else { Control.Background.SetColorFilter(Xamarin.Forms.Color.FromHex("f7d000").ToAndroid(), PorterDuff.Mode.SrcAtop); }
        }
    }
}
