// Stand-in for Android.Widget.RemoteViews (Mono.Android): the home-screen widget's views; the stand-in's home screen shows no widget.
using Android.App;
using Android.Graphics;

namespace Android.Widget;

public class RemoteViews : Java.Lang.Object
{
    public RemoteViews(string packageName, int layoutId) { }

    public void SetTextViewText(int viewId, string text) { }
    public void SetImageViewBitmap(int viewId, Bitmap bitmap) { }
    public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) { }
}
