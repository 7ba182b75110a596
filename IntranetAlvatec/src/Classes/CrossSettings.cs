/*
 * Reads the first-launch flag from preferences, defaulting to true.
 */
using Xamarin.Essentials;

namespace IntranetAlvatec.Classes
{
    public class CrossSettings : CrossBase<CrossSettings>
    {
        public bool IsFirstInit => Preferences.Get(nameof(IsFirstInit), true);
    }
}
