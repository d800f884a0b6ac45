// Stand-in for Google Play services (Android.Gms.Common, .Gcm, .Iid): services are available; registration gives a token kept in the data folder; a push (the RECEIVE broadcast) reaches the app's GcmListenerService.
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Android.Gms.Common
{
    public sealed class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new();

        /// <summary>
        /// Always Success in this stub; Play services return an error code when they are missing or
        /// outdated.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success;
        public Dialog GetErrorDialog(Activity activity, int errorCode, int requestCode) => new Dialog(activity);
    }
}

namespace Android.Gms.Gcm
{
    public class GoogleCloudMessaging : Java.Lang.Object
    {
        public const string InstanceIdScope = "GCM";
    }

    public abstract class GcmListenerService : Service
    {
        public override IBinder OnBind(Intent intent) => null;
        public virtual void OnMessageReceived(string from, Bundle data) { }
    }

    // The receiver of "com.google.android.c2dm.intent.RECEIVE": hands the message to the app's GcmListenerService.
    public class GcmReceiver : Android.Content.BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var type = Device.AppTypes().FirstOrDefault(t => typeof(GcmListenerService).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null) return;
            var service = (GcmListenerService)Activator.CreateInstance(type, true);
            service.PerformCreate();
            var data = intent.Extras ?? new Bundle();
            service.OnMessageReceived(data.GetString("from") ?? "gcm", data);
        }
    }

    public class GcmPubSub : Java.Lang.Object
    {
        static readonly GcmPubSub _instance = new();

        public static GcmPubSub GetInstance(Context context) => _instance;

        public void Subscribe(string registrationToken, string topic, Bundle extras)
        {
            // Only the token is checked in this stub and no subscription is made; Play services
            // register the topic with the server.
            if (string.IsNullOrEmpty(registrationToken)) throw new ArgumentException("Invalid appInstanceToken: " + registrationToken);
        }
    }
}

namespace Android.Gms.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        static readonly InstanceID _instance = new();

        public static InstanceID GetInstance(Context context) => _instance;

        // one token per install (data folder), made on first request
        public string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            // The scope is ignored in this stub and the token is made locally; the real token
            // comes from Google's servers.
            var path = Path.Combine(Device.FilesDir, "iid_token");
            lock (_instance)
            {
                if (File.Exists(path)) return File.ReadAllText(path);
                var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ":" + authorizedEntity;
                File.WriteAllText(path, token);
                return token;
            }
        }
    }

    public class InstanceIDListenerService : Service
    {
        public override IBinder OnBind(Intent intent) => null;
        public virtual void OnTokenRefresh() { }
    }
}
