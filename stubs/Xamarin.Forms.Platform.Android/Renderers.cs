// Stand-in for Xamarin.Forms.Platform.Android: renderers and effects. A renderer is an Android view (from the
// Mono.Android stand-in) that is handed a Forms element, follows its property changes and attaches its effects.
using System;
using System.ComponentModel;
using Xamarin.Forms.Internals;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;
using AViewGroup = global::Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((int)(self.A * 255) << 24 | (int)(self.R * 255) << 16 | (int)(self.G * 255) << 8 | (int)(self.B * 255));
    }

    public static class Platform
    {
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }
    }

    public class FormsViewGroup : AViewGroup
    {
        public FormsViewGroup(AContext context) : base(context)
        {
        }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        internal virtual AView EffectControl => null;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        /// <summary>
        /// Unlike Xamarin.Forms, no renderers are made for child elements and no tracker copies
        /// layout, opacity or visibility to the Android view; only the property handler and the
        /// effect provider move to the new element.
        /// </summary>
        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
                ((IElementController)oldElement).EffectControlProvider = null;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
            if (element != null)
            {
                ((IElementController)element).EffectControlProvider = this;
            }
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(EffectControl);
            }
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class DefaultRenderer : VisualElementRenderer<View>
    {
        public DefaultRenderer(AContext context) : base(context)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() : base(null)
        {
        }

        public TNativeView Control { get; private set; }

        internal override AView EffectControl => Control;

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public abstract class ViewRenderer : ViewRenderer<View, AView>
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer()
        {
        }
    }

    public class BoxRenderer : VisualElementRenderer<BoxView>
    {
        public BoxRenderer(AContext context) : base(context)
        {
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(AContext context) : base(context)
        {
        }

        /// <summary>
        /// Only the native button is made; unlike Xamarin.Forms, the Forms button's text and
        /// colours are not copied to it and its clicks are not passed back.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
            {
                SetNativeControl(new global::Android.Widget.Button(Context));
            }
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(AContext context) : base(context)
        {
        }

        /// <summary>
        /// Only Text is copied, with null shown as empty; Xamarin.Forms also applies font, colours,
        /// alignment and formatted text.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
            {
                SetNativeControl(new global::Android.Widget.TextView(Context));
            }
            if (Control != null && e.NewElement != null)
            {
                Control.Text = e.NewElement.Text ?? "";
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                Control.Text = Element.Text ?? "";
            }
        }
    }

    public class FormsEditTextBase : global::Android.Widget.EditText
    {
        public FormsEditTextBase(AContext context) : base(context)
        {
        }
    }

    public class FormsEditText : FormsEditTextBase
    {
        public FormsEditText(AContext context) : base(context)
        {
        }
    }

    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : AView
    {
        protected EntryRendererBase(AContext context) : base(context)
        {
        }

        protected abstract TControl CreateNativeControl();

        /// <summary>
        /// Only the native control is made; unlike Xamarin.Forms, the entry's text is not copied in
        /// either direction.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
            {
                SetNativeControl(CreateNativeControl());
            }
        }
    }

    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        public EntryRenderer(AContext context) : base(context)
        {
        }

        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public class CheckBoxRendererBase : global::AndroidX.AppCompat.Widget.AppCompatCheckBox, IVisualElementRenderer
    {
        public CheckBoxRendererBase(AContext context) : base(context)
        {
        }

        public CheckBox Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        protected global::AndroidX.AppCompat.Widget.AppCompatCheckBox Control => this;

        /// <summary>
        /// Unlike Xamarin.Forms, IsChecked is not copied to the native box and taps on it do not
        /// change the element.
        /// </summary>
        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (CheckBox)element;
            OnElementChanged(new ElementChangedEventArgs<CheckBox>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<CheckBox> e)
        {
        }
    }

    public class CheckBoxRenderer : CheckBoxRendererBase
    {
        public CheckBoxRenderer(AContext context) : base(context)
        {
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                SetNativeControl(new global::Android.Webkit.WebView(Context));
            }
            Load();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                Load();
            }
        }

        /// <summary>
        /// Unlike Xamarin.Forms, no Navigating or Navigated events are raised and the element's
        /// GoBack or Reload requests are not followed.
        /// </summary>
        void Load()
        {
            switch (Element.Source)
            {
                case UrlWebViewSource url:
                    if (Element.Cookies != null && Uri.TryCreate(url.Url, UriKind.Absolute, out var uri))
                    {
                        foreach (System.Net.Cookie cookie in Element.Cookies.GetCookies(uri))
                        {
                            global::Android.Webkit.CookieManager.Instance.SetCookie(url.Url, cookie.Name + "=" + cookie.Value);
                        }
                    }
                    Control.LoadUrl(url.Url);
                    break;
                case HtmlWebViewSource html:
                    // BaseUrl goes to Android as it is, null included; Xamarin.Forms puts the
                    // app's asset folder in place of a missing one.
                    Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
                    break;
            }
        }
    }

    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
        protected PlatformEffect()
        {
        }
    }
}
