// Stand-in for AndroidX.AppCompat.Widget (Toolbar, SwitchCompat).
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.Widget;

public class Toolbar : ViewGroup
{
    public Toolbar(Context context) : base(context) { }
    public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

    /// <summary>
    /// Empty here; AndroidX Toolbar applies these content insets.
    /// </summary>
    public void SetContentInsetsRelative(int contentInsetStart, int contentInsetEnd) { }

    public new class LayoutParams : App.ActionBar.LayoutParams
    {
        public LayoutParams(int width, int height) : base(width, height) { }
    }
}

public class SwitchCompat : CompoundButton
{
    public SwitchCompat(Context context) : base(context) { }
    public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
}
