/*
 * Gives a CustomBorderedEntry a white rounded background with a red border, a fixed text size,
 * size and padding, and a search icon at the start of the text. OnElementChanged applies this
 * styling and hooks the element's Focused and Unfocused events. Gaining focus hides the icon, and
 * losing focus shows it again only when the text is empty. ConfigureControl sets or clears the
 * leading compound drawable for each of these cases.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Droid.CustomRenders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(CustomBorderedEntry), typeof(CustomBorderedEntryRenderer))]

namespace IntranetAlvatec.Droid.CustomRenders
{
    public class CustomBorderedEntryRenderer : EntryRenderer
    {
        public CustomBorderedEntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            CustomBorderedEntry currentElement = e.NewElement as CustomBorderedEntry;
            // Search fields start with the icon shown, because they begin unfocused.
            if (currentElement != null && currentElement.IsSearchField) ConfigureControl(true);

            if (Control == null || e.NewElement == null)
            {
                return;
            }
            // From here on, the Forms element's focus events drive the icon through
            // Element_Focused and Element_Unfocused.
            currentElement.Focused += Element_Focused;
            currentElement.Unfocused += Element_Unfocused;

            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor(Android.Content.Res.ColorStateList.ValueOf(Color.White.ToAndroid()));
            // The corner radius, stroke width, height, width and padding are raw pixel values and
            // are not scaled by screen density.
            gradientDrawable.SetCornerRadius(45f);
            gradientDrawable.SetStroke(10, Android.Graphics.Color.Red);
            Control.Background = gradientDrawable;
            Control.TextSize = 13f;
            Control.SetHeight(90);
            Control.SetWidth(189);
            Control.SetElegantTextHeight(true);
            Control.SetPadding(22, 2, 3, 2);

            // BackgroundTintList needs API 21, so on Lollipop and later the background is tinted
            // white. Older versions get a white SrcAtop color filter on the background drawable
            // instead.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop) { Control.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Color.White.ToAndroid()); }
            else { Control.Background.SetColorFilter(Color.White.ToAndroid(), PorterDuff.Mode.SrcAtop); }
        }

        private void Element_Unfocused(object sender, FocusEventArgs e)
        {
            // A null or empty text counts as blank.
            if (!String.IsNullOrEmpty((sender as CustomBorderedEntry).Text))
                ConfigureControl(false);
            else
                ConfigureControl(true);//Show the searchIcon if the entry is blank
        }

        private void Element_Focused(object sender, FocusEventArgs e)
        {
            ConfigureControl(false);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only IsPassword changes get extra handling here. Every other property change goes to
            // the base renderer alone.
            if (e.PropertyName == Entry.IsPasswordProperty.PropertyName)
            {
                if ((Element as CustomBorderedEntry).IsSearchField) ConfigureControl(true);//Only show the seacrhIcon if it its a search field
            }
        }
        /// <summary>
        /// Passing true puts the searchIcon drawable in the start slot (left in left-to-right
        /// layouts) at its intrinsic size. Passing false clears all four compound drawables.
        /// </summary>
        private void ConfigureControl(bool isVisible)
        {
            if (isVisible)
                Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(Resource.Drawable.searchIcon, 0, 0, 0);
            else
                Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, 0, 0);
        }
    }
}
