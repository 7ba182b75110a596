/*
 * A WebView with a two-way bindable Uri string, two parameterless events and a single registered
 * string callback. Outside code raises LoadingStarted and LoadingFinished by calling the matching
 * On methods, which pass null event args. RegisterAction stores one callback and replaces any
 * earlier one. InvokeAction forwards data to that callback, and Cleanup clears it so later calls
 * do nothing.
 */
using System;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomWebView: WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: "Uri",
            returnType: typeof(string),
            declaringType: typeof(CustomWebView),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay);

        public event EventHandler LoadingFinished;

        public event EventHandler LoadingStarted;

        public void OnLoadingFinished()
        {
            LoadingFinished?.Invoke(this, null);
        }

        public void OnLoadingStarted()
        {
            LoadingStarted?.Invoke(this, null);
        }
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        private Action<string> action;

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            // Returns silently when no callback is registered or the data is null.
            if (action == null || data == null)
            {
                return;
            }
            action(data);
        }
    }
}
