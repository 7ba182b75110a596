/*
 * Contract for Firebase Analytics: logging events with Parameter values or a dictionary, and
 * setting the screen, user ID and user properties. It also covers resetting data, the session
 * timeout and turning collection on or off.
 */
using IntranetAlvatec.Services;
using System.Collections.Generic;

namespace IntranetAlvatec.Interfaces
{
    public interface IFirebaseAnalyticsService
    {
        void LogEvent(string name, params Parameter[] parameters);

        void LogEvent(string name, IDictionary<string, object> parameters);

        void SetCurrentScreen(string screenName, string screenClass);

        void SetUserId(string userId);

        void SetUserProperty(string name, string value);

        void ResetAnalyticsData();

        void SetSessionTimeoutDuration(long milliseconds);

        void SetAnalyticsCollectionEnabled(bool enabled);
    }
}
