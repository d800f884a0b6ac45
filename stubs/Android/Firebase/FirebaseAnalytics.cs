// Stand-in for Firebase.Analytics: accepts the calls; nothing is sent or shown.
using Android.Content;
using Android.OS;

namespace Firebase.Analytics;

public sealed class FirebaseAnalytics : Java.Lang.Object
{
    static readonly FirebaseAnalytics _instance = new();

    public static FirebaseAnalytics GetInstance(Context context) => _instance;

    public void LogEvent(string name, Bundle @params) { }
    public void SetUserId(string id) { }
    public void SetUserProperty(string name, string value) { }
}
