// Stand-in for Mono.Android's Android.Widget and AndroidX widgets: text views keep their text and settings.
using Android.Content;
using Android.Text.Method;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        string text = "";

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextFormatted = null;
            }
        }

        /// <summary>The styled text last set (its spans, such as images), or null after a plain text.</summary>
        public Java.Lang.ICharSequence TextFormatted { get; private set; }

        /// <summary>
        /// All text views start all caps here, unlike Android's plain TextView, which does not
        /// unless its style sets it.
        /// </summary>
        public bool AllCaps { get; private set; } = true;

        public float TextSize { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        public int StartDrawable { get; private set; }

        public int EndDrawable { get; private set; }

        public void SetText(Java.Lang.ICharSequence text, BufferType type)
        {
            Text = text?.ToString();
            TextFormatted = text;
        }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        /// <summary>
        /// Empty here, so nothing is resized, unlike Android, which sets the view's height in
        /// pixels.
        /// </summary>
        public void SetHeight(int pixels)
        {
        }

        public void SetWidth(int pixels)
        {
        }

        public void SetElegantTextHeight(bool elegant)
        {
        }

        /// <summary>
        /// Top and bottom are dropped here.
        /// </summary>
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom)
        {
            StartDrawable = start;
            EndDrawable = end;
        }

        public enum BufferType
        {
            Normal,
            Spannable,
            Editable
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context)
        {
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
        }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context)
        {
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatCheckBox : Android.Widget.CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context)
        {
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
