// Stand-in for Google.Android.Material (TabLayout, TextInputLayout, TextInputEditText, FloatingActionButton).
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.Tabs
{
    using AndroidX.ViewPager.Widget;

    public class TabLayout : HorizontalScrollView
    {
        ViewPager _pager;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int TabCount => _pager?.Adapter?.Count ?? 0;

        public void SetupWithViewPager(ViewPager viewPager) => _pager = viewPager;

        public Tab GetTabAt(int index) => index >= 0 && index < TabCount ? new Tab(this, index) : null;

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout _parent;

            internal Tab(TabLayout parent, int position) { _parent = parent; Position = position; }

            public int Position { get; }
            public string Text => _parent._pager.Adapter.GetPageTitleFormatted(Position)?.ToString();

            public void Select() => _parent._pager.SetCurrentItem(Position, true);
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Error { get; set; }
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
