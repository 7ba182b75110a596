/*
 * A Label that renders an HTML fragment bound through LinksText, showing each anchor's inner text
 * in DeepSkyBlue between the surrounding plain text. Each change to LinksText runs the static
 * property-changed callback, which calls SetFormattedText on the instance. That method parses the
 * HTML, collects each anchor's outer markup, splits the raw string on it and interleaves the
 * pieces with the link texts as spans. Text that parses to no anchors is shown unchanged through
 * Text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using HtmlAgilityPack;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    public class CustomHtmlLabel : Label
    {  
        public static BindableProperty LinksTextProperty =
            BindableProperty.Create(nameof(LinksText), typeof(string), typeof(CustomHtmlLabel), null, BindingMode.TwoWay, propertyChanged: OnLinksTextPropertyChanged);


        public string LinksText
        {
            get => GetValue(LinksTextProperty) as string;
            set => SetValue(LinksTextProperty, value);
        }

        private readonly ICommand _linkTapGesture = new Command<string>(url => Launcher.TryOpenAsync(new Uri(url)));

        public CustomHtmlLabel()
        {
            FontFamily = "OpenSans-Regular";
        }

        private void SetFormattedText()
        {
            // Null or empty input skips all work, so the previous Text or FormattedText stays as
            // it was.
            if (!string.IsNullOrEmpty(LinksText))
            {
                var document = new HtmlDocument();
                document.LoadHtml(LinksText);
                var anchors = new List<string>();
                HtmlNodeCollection collection = document.DocumentNode.SelectNodes("//a");
                if (collection != null && collection.Any())
                {
                    foreach (HtmlNode item in collection)
                    {
                        anchors.Add(item.OuterHtml);
                    }
                }
                if (anchors != null && anchors.Any())
                {
                    // For example, "See <a href="x">docs</a> now" splits into "See " and " now".
                    // The loop adds "See ", then the blue "docs" for index 0, then " now"; index 1
                    // has no anchor, so nothing follows it.
                    string[] pieces = LinksText.Split(anchors.ToArray(), StringSplitOptions.None);
                    FormattedString formattedString = new FormattedString();
                    for (int i = 0; i < pieces.Count(); i++)
                    {
                        formattedString.Spans.Add(new Span() { Text = pieces[i] ?? "" });
                        // Piece i is followed by anchor i, which leaves the last piece without a
                        // link after it.
                        if (collection.Any() && i < collection.Count && collection[i] != null)
                        {
                            formattedString.Spans.Add(new Span() { Text = collection[i].InnerText ?? "", TextColor = Color.DeepSkyBlue });
                        }
                    }
                    FormattedText = formattedString;
                }
                else
                {
                    Text = LinksText;
                }
            }
        }  

        private static void OnLinksTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var target = bindable as CustomHtmlLabel;
            target.SetFormattedText();
        }
    }
}
