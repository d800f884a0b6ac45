// Stand-in of the Android host (Mono.Android): Android.Provider.Settings actions.
namespace Android.Provider;

public sealed class Settings : Java.Lang.Object
{
    public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
}
