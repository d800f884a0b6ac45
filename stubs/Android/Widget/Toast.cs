// Stand-in for Android.Widget.Toast (Mono.Android): Show records the text on the stand-in device (Android.Host.Device.Toasts).
using Android.Content;
using Android.Host;
using Android.Views;

namespace Android.Widget;

public enum ToastLength { Short = 0, Long = 1 }

public class Toast : Java.Lang.Object
{
    Toast(string text) { Text = text; }

    public string Text { get; }

    public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

    public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.Resources.GetString(resId));

    public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }

    public void Show()
    {
        lock (Device.Toasts) Device.Toasts.Add(Text);
    }

    /// <summary>
    /// Empty here: the platform hides the toast, but the text recorded by Show stays.
    /// </summary>
    public void Cancel() { }
}
