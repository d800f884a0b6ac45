// Stand-in for AndroidX.AppCompat.App (AppCompatActivity, ActionBar, ActionBarDrawerToggle, AlertDialog): an activity with an action bar that keeps what is set on it.
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace AndroidX.AppCompat.App;

using DrawerLayout = AndroidX.DrawerLayout.Widget.DrawerLayout;

public class AppCompatActivity : FragmentActivity
{
    ActionBar _actionBar;

    public ActionBar SupportActionBar => _actionBar ??= new ActionBar(this);

    /// <summary>
    /// Only stores the toolbar, unlike AndroidX, which makes it act as the activity's action bar.
    /// </summary>
    public void SetSupportActionBar(Toolbar toolbar) => SupportActionBar.Toolbar = toolbar;
}

public class ActionBar : Java.Lang.Object
{
    readonly Activity _activity;

    internal ActionBar(Activity activity) { _activity = activity; }

    public string Title { get; set; }
    public View CustomView { get; private set; }
    internal Toolbar Toolbar { get; set; }

    // the custom view goes into the toolbar (or, without one, the top of the window), where the phone finds its buttons
    public void SetCustomView(View view, LayoutParams layoutParams)
    {
        (CustomView?.Parent as ViewGroup)?.RemoveView(CustomView);
        CustomView = view;
        (view.Parent as ViewGroup)?.RemoveView(view);
        if (Toolbar != null) Toolbar.AddView(view, -1, layoutParams);
        else ((ViewGroup)_activity.Window.DecorView).AddView(view, 0, layoutParams);
    }

    /// <summary>
    /// These four have empty bodies here; AndroidX changes the home button and custom-view display
    /// with them.
    /// </summary>
    public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
    public void SetDisplayShowCustomEnabled(bool showCustom) { }
    public void SetHomeAsUpIndicator(int resId) { }
    public void SetHomeButtonEnabled(bool enabled) { }

    public class LayoutParams : ViewGroup.MarginLayoutParams
    {
        public LayoutParams(int width, int height) : base(width, height) { }
    }
}

public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
{
    public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }

    public virtual void OnDrawerOpened(View drawerView) { }
    public virtual void OnDrawerClosed(View drawerView) { }
}

public class AlertDialog : Dialog
{
    protected AlertDialog(Context context) : base(context) { }

    public class Builder : Java.Lang.Object
    {
        readonly Context _context;
        View _view;

        public Builder(Context context) { _context = context; }

        public Builder SetView(View view)
        {
            _view = view;
            return this;
        }

        public AlertDialog Create()
        {
            var dialog = new AlertDialog(_context);
            if (_view != null) dialog.Window.SetContentView(_view);
            return dialog;
        }
    }
}
