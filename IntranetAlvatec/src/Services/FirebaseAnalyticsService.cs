using IntranetAlvatec.Interfaces;
using Xamarin.Forms;

namespace IntranetAlvatec.Services
{
    /// <summary>
    /// The platform's analytics service.
    /// </summary>
    public static class FirebaseAnalyticsService
    {
        public static IFirebaseAnalyticsService Current => DependencyService.Get<IFirebaseAnalyticsService>();
    }

    /// <summary>
    /// A named value of an analytics event.
    /// </summary>
    public class Parameter
    {
        public string Name { get; }
        public string Value { get; }

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
