/*
 * Implements the analytics service by writing each call as a debug line to the Android log;
 * nothing is sent anywhere else. Every method builds one line that starts with the method's name,
 * and events add their parameters as comma-separated name=value pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using IntranetAlvatec.Droid.Services;
using IntranetAlvatec.Interfaces;
using IntranetAlvatec.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(FirebaseAnalyticsServiceAndroid))]
namespace IntranetAlvatec.Droid.Services
{
    /// <summary>
    /// Analytics are written to the log.
    /// </summary>
    public class FirebaseAnalyticsServiceAndroid : IFirebaseAnalyticsService
    {
        /// <summary>
        /// The tag is the class's full name, so filtering the log by it shows only these lines.
        /// </summary>
        static readonly string TAG = typeof(FirebaseAnalyticsServiceAndroid).FullName;

        public void LogEvent(string name, params Parameter[] parameters)
        {
            // Example: LogEvent("open") with parameters id=5 and tab=news logs "LogEvent open
            // id=5, tab=news"; with no parameters the line ends after the name and a space.
            // Passing an explicit null array throws ArgumentNullException from Select.
            Log.Debug(TAG, $"LogEvent {name} " + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)));
        }

        public void LogEvent(string name, IDictionary<string, object> parameters)
        {
            // Same format, built from the dictionary's keys and values in its enumeration order.
            Log.Debug(TAG, $"LogEvent {name} " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }

        public void SetCurrentScreen(string screenName, string screenClass)
        {
            Log.Debug(TAG, $"SetCurrentScreen {screenName} {screenClass}");
        }

        public void SetUserId(string userId)
        {
            Log.Debug(TAG, $"SetUserId {userId}");
        }

        public void SetUserProperty(string name, string value)
        {
            Log.Debug(TAG, $"SetUserProperty {name}={value}");
        }

        public void ResetAnalyticsData()
        {
            Log.Debug(TAG, "ResetAnalyticsData");
        }

        public void SetSessionTimeoutDuration(long milliseconds)
        {
            Log.Debug(TAG, $"SetSessionTimeoutDuration {milliseconds}");
        }

        public void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Log.Debug(TAG, $"SetAnalyticsCollectionEnabled {enabled}");
        }
    }
}
