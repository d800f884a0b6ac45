// Stand-in of the Android host (Mono.Android): the home-screen widget host; the stand-in's home screen has no widgets
// placed, and the last update is kept as the app's widget views (what the home screen would show).
using Android.Content;
using Android.Widget;

namespace Android.Appwidget;

public class AppWidgetManager : Java.Lang.Object
{
    public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";

    static readonly AppWidgetManager _instance = new();

    public static AppWidgetManager GetInstance(Context context) => _instance;

    public int[] GetAppWidgetIds(ComponentName provider) => Array.Empty<int>();

    public RemoteViews Views { get; private set; }

    public void UpdateAppWidget(ComponentName provider, RemoteViews views) => Views = views;
}

public class AppWidgetProvider : BroadcastReceiver
{
    public override void OnReceive(Context context, Intent intent)
    {
        if (intent.Action != AppWidgetManager.ActionAppwidgetUpdate) return;
        var ids = intent.GetIntArrayExtra("appWidgetIds") ?? Array.Empty<int>();
        OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
    }

    public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
}
