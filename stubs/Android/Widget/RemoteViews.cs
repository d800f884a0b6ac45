// Stand-in for Android.Widget.RemoteViews (Mono.Android): the home-screen widget's view values, kept for the host to read.
using Android.App;
using Android.Graphics;

namespace Android.Widget;

public class RemoteViews : Java.Lang.Object
{
    public RemoteViews(string packageName, int layoutId) { }

    public Dictionary<int, string> Texts { get; } = new();
    public Dictionary<int, Bitmap> Bitmaps { get; } = new();
    public Dictionary<int, PendingIntent> ClickIntents { get; } = new();

    public void SetTextViewText(int viewId, string text) => Texts[viewId] = text;
    public void SetImageViewBitmap(int viewId, Bitmap bitmap) => Bitmaps[viewId] = bitmap;
    public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) => ClickIntents[viewId] = pendingIntent;
}
