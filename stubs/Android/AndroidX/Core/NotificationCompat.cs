// Stand-in for AndroidX.Core.App (NotificationCompat, NotificationManagerCompat): builds the stand-in's Notification; notifying records it on the device.
using Android.App;
using Android.Content;
using Android.Graphics;
using Uri = Android.Net.Uri;

namespace AndroidX.Core.App;

public class NotificationCompat : Java.Lang.Object
{
    public abstract class Style : Java.Lang.Object
    {
    }

    public class BigTextStyle : Style
    {
        public string Text { get; private set; }

        public BigTextStyle BigText(string cs)
        {
            Text = cs;
            return this;
        }
    }

    public class Builder : Java.Lang.Object
    {
        string _title, _text;
        PendingIntent _contentIntent;
        Style _style;

        public Builder(Context context) { }

        /// <summary>
        /// Auto-cancel, channel, icons, lights, sound, vibration and time are ignored here;
        /// AndroidX puts them on the notification.
        /// </summary>
        public Builder SetAutoCancel(bool autoCancel) => this;
        public Builder SetChannelId(string channelId) => this;
        public Builder SetContentIntent(PendingIntent intent) { _contentIntent = intent; return this; }
        public Builder SetContentText(string text) { _text = text; return this; }
        public Builder SetContentTitle(string title) { _title = title; return this; }
        public Builder SetLargeIcon(Bitmap icon) => this;
        public Builder SetLights(int argb, int onMs, int offMs) => this;
        public Builder SetSmallIcon(int icon) => this;
        public Builder SetSound(Uri sound) => this;
        public Builder SetStyle(Style style) { _style = style; return this; }
        public Builder SetVibrate(long[] pattern) => this;
        public Builder SetWhen(long when) => this;

        /// <summary>
        /// Big text replaces the content text here; AndroidX keeps both.
        /// </summary>
        public Notification Build() => new() { ContentTitle = _title, ContentText = (_style as BigTextStyle)?.Text ?? _text, ContentIntent = _contentIntent };
    }
}

public sealed class NotificationManagerCompat : Java.Lang.Object
{
    readonly Context _context;

    NotificationManagerCompat(Context context) { _context = context; }

    public static NotificationManagerCompat From(Context context) => new(context);

    public void Notify(int id, Notification notification) =>
        ((NotificationManager)_context.GetSystemService(Context.NotificationService)).Notify(id, notification);
}
