// Stand-in for Mono.Android's Android.Views, Android.Views.Animations and Android.Animation: views keep their
// properties and children; nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? App.Application.Context.Resources;

        public ViewGroup Parent { get; internal set; }

        public View RootView => Parent?.RootView ?? this;

        public ViewOutlineProvider OutlineProvider { get; set; }

        public bool ClipToOutline { get; set; }

        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        /// <summary>
        /// Layout parameters are set from the start here, where Android's are null until a parent
        /// or caller sets them.
        /// </summary>
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new Widget.FrameLayout.LayoutParams();

        public int Width { get; private set; }

        public int Height { get; private set; }

        public Drawable Background { get; set; }

        public ColorStateList BackgroundTintList { get; set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public IOnTouchListener TouchListener { get; private set; }

        public virtual void Draw(Canvas canvas)
        {
        }

        public void Layout(int left, int top, int right, int bottom)
        {
            int oldWidth = Width, oldHeight = Height;
            Width = right - left;
            Height = bottom - top;
            if (Width != oldWidth || Height != oldHeight)
            {
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            }
            ViewTreeObserver.DispatchGlobalLayout();
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        public void Invalidate()
        {
        }

        public void RequestLayout()
        {
        }

        /// <summary>
        /// This gives the root view's full size here, where Android leaves out the screen
        /// decorations that cover the window.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect) => outRect.Set(0, 0, RootView.Width, RootView.Height);

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetOnTouchListener(IOnTouchListener l) => TouchListener = l;

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>
        /// A negative index throws here, where Android gives null for any index out of range.
        /// </summary>
        public View GetChildAt(int index) => index < children.Count ? children[index] : null;

        /// <summary>
        /// A child that already has a parent is moved without a check here, where Android throws.
        /// </summary>
        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public int Height { get; set; } = -1;
        }

        public class MarginLayoutParams : LayoutParams
        {
        }
    }

    public abstract class ViewOutlineProvider : Java.Lang.Object
    {
        public abstract void GetOutline(View view, Outline outline);
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;

        internal void DispatchGlobalLayout() => GlobalLayout?.Invoke(this, EventArgs.Empty);
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// The metrics are left as they are, where Android fills them from the display.
        /// </summary>
        public void GetMetrics(Util.DisplayMetrics outMetrics)
        {
        }

        public void GetRealMetrics(Util.DisplayMetrics outMetrics)
        {
        }
    }

    public class Window : Java.Lang.Object
    {
    }

    public class MotionEvent : Java.Lang.Object
    {
    }
}

namespace Android.Views.Animations
{
    public class LinearInterpolator : Java.Lang.Object, Animation.ITimeInterpolator
    {
        public float GetInterpolation(float input) => input;
    }
}

namespace Android.Animation
{
    public interface ITimeInterpolator
    {
        float GetInterpolation(float input);
    }

    public enum ValueAnimatorRepeatMode
    {
        Restart = 1,
        Reverse = 2
    }

    public class ValueAnimator : Java.Lang.Object
    {
        public const int Infinite = -1;

        public ValueAnimatorRepeatMode RepeatMode { get; set; }

        public int RepeatCount { get; set; }

        public void SetInterpolator(ITimeInterpolator value)
        {
        }

        /// <summary>
        /// Nothing runs, so the target's property is never changed, where Android animates it.
        /// </summary>
        public void Start()
        {
        }

        public void Cancel()
        {
        }
    }

    public class ObjectAnimator : ValueAnimator
    {
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator();

        public ObjectAnimator SetDuration(long duration) => this;
    }
}
