// Stand-in for Google.Android.Material (TabLayout, TextInputLayout, TextInputEditText, FloatingActionButton, Snackbar).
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

        /// <summary>
        /// Makes a new Tab on each call, unlike Material, which returns the same Tab object for an
        /// index.
        /// </summary>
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

        /// <summary>
        /// Only stored: nothing shows the message, unlike Material, which displays it under the
        /// field.
        /// </summary>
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

namespace Google.Android.Material.Snackbar
{
    using global::Android.Views;

    // Shown at the bottom of the screen of the view it is made for: its text and its action's button join that screen's views
    // (one snackbar at a time); the action runs its handler and the snackbar goes. No timer: it stays until then or the next one.
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthLong = 0;

        static Snackbar _shown;
        readonly ViewGroup _root;
        readonly LinearLayout _layout;

        Snackbar(View view, string text)
        {
            _root = (ViewGroup)view.RootView;
            _layout = new LinearLayout(view.Context);
            _layout.AddView(new TextView(view.Context) { Text = text });
        }

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text);

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            var button = new Button(_layout.Context) { Text = text };
            button.Click += (s, e) => { clickHandler(button); Dismiss(); };
            _layout.AddView(button);
            return this;
        }

        public void Show()
        {
            _shown?.Dismiss();
            _shown = this;
            _root.AddView(_layout);
        }

        void Dismiss()
        {
            (_layout.Parent as ViewGroup)?.RemoveView(_layout);
            if (_shown == this) _shown = null;
        }
    }
}
