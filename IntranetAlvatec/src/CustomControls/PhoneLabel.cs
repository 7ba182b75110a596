/*
 * An underlined label that, when tapped, opens the phone dialer with its text as a tel: address
 * with spaces removed. Empty or blank text does nothing.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.CustomControls
{
    /// <summary>
    /// A phone number that calls it when tapped.
    /// </summary>
    public class PhoneLabel : Label
    {
        public PhoneLabel()
        {
            TextDecorations = TextDecorations.Underline;
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    if (!string.IsNullOrWhiteSpace(Text))
                        await Launcher.TryOpenAsync(new Uri("tel:" + Text.Replace(" ", "")));
                })
            });
        }
    }
}
