// Stand-in for Android.Views.ViewTreeObserver (Mono.Android): one per view tree; global-layout listeners are called once the UI loop runs (the layout pass of the stand-in, sizes stay as set).
namespace Android.Views;

public sealed class ViewTreeObserver : Java.Lang.Object
{
    readonly List<IOnGlobalLayoutListener> _listeners = new();

    internal ViewTreeObserver() { }

    public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
    {
        _listeners.Add(listener);
        Android.Host.Device.Post(() =>
        {
            if (_listeners.Contains(listener)) listener.OnGlobalLayout();
        });
    }

    public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim) => _listeners.Remove(victim);

    [Obsolete]
    public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener victim) => _listeners.Remove(victim);

    public interface IOnGlobalLayoutListener
    {
        void OnGlobalLayout();
    }
}
