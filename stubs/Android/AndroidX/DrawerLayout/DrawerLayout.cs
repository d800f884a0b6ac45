// Stand-in for AndroidX.DrawerLayout.Widget.DrawerLayout: the drawer (its second child) opens and closes at once, telling the listener.
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget;

public class DrawerLayout : ViewGroup
{
    IDrawerListener _listener;

    public DrawerLayout(Context context) : base(context) { }
    public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public bool IsOpen { get; private set; }

    View Drawer => GetChildAt(ChildCount - 1) ?? this;

    public void SetDrawerListener(IDrawerListener listener) => _listener = listener;
    public void SetDrawerShadow(int resId, int gravity) { }
    public void SetStatusBarBackgroundColor(int color) { }

    /// <summary>
    /// Gravity is ignored and opening is instant; AndroidX animates the drawer matching the
    /// gravity.
    /// </summary>
    public void OpenDrawer(int gravity)
    {
        if (IsOpen) return;
        IsOpen = true;
        _listener?.OnDrawerOpened(Drawer);
    }

    public void CloseDrawers()
    {
        if (!IsOpen) return;
        IsOpen = false;
        _listener?.OnDrawerClosed(Drawer);
    }

    public interface IDrawerListener
    {
        void OnDrawerClosed(View drawerView);
        void OnDrawerOpened(View drawerView);
    }
}
