/*
 * Wraps one static Firebase Analytics instance, which Initialize must create before any other
 * call. Event names, parameter keys and values are normalized through the ToFirebaseName and
 * ToFirebaseParam extensions before they are forwarded. Only LogEvent checks whether the instance
 * exists, and it silently drops events until Initialize has run.
 */
using Android.Content;
using Android.OS;
using EvdeRen.Logic;
using Firebase.Analytics;
using System.Collections.Generic;

namespace EvdeRen.Droid.Classes
{
    public static class FirebaseAnalyticsFacade
    {
        private static FirebaseAnalytics Instance { get; set; }

        public static void LogEvent(string name, Dictionary<string, string> param = null)
        {
            if (Instance == null) return;

            Instance.LogEvent(name.ToFirebaseName(), ToBundle(param));
        }

        /// <summary>
        /// Always returns a Bundle, which is empty when param is null, so LogEvent passes a
        /// parameters object even for events that have none.
        /// </summary>
        private static Bundle ToBundle(Dictionary<string, string> param)
        {
            var bundle = new Bundle();

            if (param == null)
                return bundle;

            foreach (var item in param)
                bundle.PutString(item.Key.ToFirebaseName(), item.Value.ToFirebaseParam());

            return bundle;
        }

        public static void Initialize(Context context)
        {
            Instance = FirebaseAnalytics.GetInstance(context);
        }

        public static void SetUserProperties(string name, string value)
        {
            Instance.SetUserProperty(name.ToFirebaseName(), value);
        }

        public static void SetUserId(string id)
        {
            Instance.SetUserId(id);
        }
    }
}
