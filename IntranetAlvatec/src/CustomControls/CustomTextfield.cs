/*
 * A BoxView carrying three bindable properties that bind two-way by default, MiTexto, IsExpand and
 * TypeTxt, plus a plain MiPlaceHolder string. Only MiTexto has a change callback, which normalizes
 * the stored text and raises a notification for it. IsExpand and TypeTxt are stored without any
 * processing here.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomTextfield:BoxView, INotifyPropertyChanged
    {
        public static readonly BindableProperty MiTextoProperty = BindableProperty.Create("MiTexto", typeof(string), typeof(CustomTextfield), string.Empty, BindingMode.TwoWay, null, OnMitextoPropertyChange);

        public static readonly BindableProperty IsExpandProperty = BindableProperty.Create("IsExpand", typeof(Boolean), typeof(CustomTextfield), false, BindingMode.TwoWay, null, null);
        public static readonly BindableProperty TypeTxtProperty = BindableProperty.Create("TypeTxt", typeof(String), typeof(CustomTextfield), string.Empty, BindingMode.TwoWay, null, null);

        /// <summary>
        /// A plain property, so it cannot be a binding target and its changes raise no
        /// notification.
        /// </summary>
        public string MiPlaceHolder { get; set; }

        public bool IsExpand
        {
            get { return (Boolean)base.GetValue(IsExpandProperty); }
            set { base.SetValue(IsExpandProperty, value); }
        }

        public string MiTexto
        {
            get { return (string)base.GetValue(MiTextoProperty); }
            set { base.SetValue(MiTextoProperty, value); }
        }

        public string TypeTxt
        {
            get { return (string)base.GetValue(TypeTxtProperty); }
            set { base.SetValue(TypeTxtProperty, value); }
        }

        /// <summary>
        /// A null value is written back as string.Empty, so MiTexto never reads as null after a
        /// change, while non-empty text is written back unchanged. The explicit notification then
        /// follows the one the bindable setter already raised.
        /// </summary>
        private static void OnMitextoPropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            var textfield = bindable as CustomTextfield;
            textfield.MiTexto = !string.IsNullOrEmpty((string)newValue)? (string)newValue : string.Empty;
            textfield.OnPropertyChanged("MiTexto");
        }
    }
}
