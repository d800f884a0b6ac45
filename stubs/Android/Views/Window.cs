// Stand-in for Android.Views.Window (Mono.Android): holds the decor view an activity or dialog shows its content in.
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Android.Views;

public class Window : Java.Lang.Object
{
    readonly Context _context;
    FrameLayout _decor;

    public Window(Context context) { _context = context; }

    public View DecorView => _decor ??= new FrameLayout(_context);

    public void SetContentView(View view)
    {
        var decor = (ViewGroup)DecorView;
        decor.RemoveAllViews();
        decor.AddView(view, -1, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
    }

    public void SetContentView(int layoutResID)
    {
        var decor = (ViewGroup)DecorView;
        decor.RemoveAllViews();
        LayoutInflater.From(_context).Inflate(layoutResID, decor, true);
    }

    public View FindViewById(int id) => DecorView.FindViewById(id);

    /// <summary>
    /// These three calls are ignored here, while Android applies the background, the soft-input
    /// mode and the status-bar colour.
    /// </summary>
    public void SetBackgroundDrawableResource(int resId) { }
    public void SetSoftInputMode(SoftInput mode) { }
    public void SetStatusBarColor(Color color) { }
}

public class WindowManagerLayoutParams : ViewGroup.LayoutParams
{
    public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
}
