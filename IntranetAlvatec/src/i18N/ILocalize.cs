using System.Globalization;

namespace IntranetAlvatec.i18N
{
    /// <summary>
    /// Platform specific culture: the device's culture and setting it on the running thread.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
