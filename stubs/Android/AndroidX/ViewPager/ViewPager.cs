// Stand-in for AndroidX.ViewPager.Widget (ViewPager, PagerAdapter) and the fragment pager adapters of AndroidX.Fragment.App: pages are made through the adapter (InstantiateItem / GetItem) for the current item and its neighbours; SetCurrentItem raises PageSelected.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event Action DataSetChanged;

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) =>
            throw new NotSupportedException("Required method instantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem((View)container, position, @object);
        /// <summary>
        /// Empty here; AndroidX throws unless one DestroyItem overload is overridden.
        /// </summary>
        public virtual void DestroyItem(View container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
    }

    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;

        readonly List<IOnPageChangeListener> _listeners = new();
        readonly Dictionary<int, Java.Lang.Object> _pages = new();
        IOnPageChangeListener _listener;
        PagerAdapter _adapter;
        bool _dirty;
        int _limit = 1;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public int CurrentItem { get; private set; }

        // the view of the page that is shown (the phone finds views there only)
        public View ShownPage => _pages.TryGetValue(CurrentItem, out var page) ? (page as AndroidX.Fragment.App.Fragment)?.View ?? page as View : null;

        public int OffscreenPageLimit
        {
            get => _limit;
            set { _limit = Math.Max(1, value); RequestPages(); }
        }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.DataSetChanged -= OnDataSetChanged;
                    foreach (var p in _pages) _adapter.DestroyItem(this, p.Key, p.Value);
                    _pages.Clear();
                    RemoveAllViews();
                }
                _adapter = value;
                CurrentItem = 0;
                if (value != null) value.DataSetChanged += OnDataSetChanged;
                RequestPages();
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);
        public void SetOnPageChangeListener(IOnPageChangeListener listener) => _listener = listener;

        /// <summary>
        /// smoothScroll is ignored and the change is instant; AndroidX can animate it, calling
        /// OnPageScrolled while the pages move.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            item = Math.Clamp(item, 0, _adapter.Count - 1);
            if (item == CurrentItem && _pages.Count > 0) return;
            bool changed = item != CurrentItem;
            CurrentItem = item;
            Populate();
            if (!changed) return;
            var all = _listeners.ToList();
            if (_listener != null) all.Add(_listener);
            foreach (var l in all) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            // the pages come to rest on the new item
            foreach (var l in all) l.OnPageScrolled(item, 0, 0);
        }

        // the user dragging the pages to `item`: the scroll states go dragging, then idle, around the page change
        public void Swipe(int item)
        {
            ScrollState(ScrollStateDragging);
            SetCurrentItem(item, true);
            ScrollState(ScrollStateIdle);
        }

        void ScrollState(int state)
        {
            foreach (var l in _listeners.ToList()) l.OnPageScrollStateChanged(state);
            _listener?.OnPageScrollStateChanged(state);
            PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(state));
        }

        /// <summary>
        /// A page whose GetItemPosition gives a new index stays under its old one here; AndroidX
        /// moves it to that index.
        /// </summary>
        void OnDataSetChanged()
        {
            foreach (var p in _pages.ToList())
                if (p.Key >= _adapter.Count || _adapter.GetItemPosition(p.Value) == PagerAdapter.PositionNone)
                {
                    _pages.Remove(p.Key);
                    _adapter.DestroyItem(this, p.Key, p.Value);
                }
            RequestPages();
        }

        void RequestPages()
        {
            if (_dirty) return;
            _dirty = true;
            Android.Host.Device.Post(EnsureLayout);
        }

        internal override void EnsureLayout()
        {
            if (!_dirty) return;
            _dirty = false;
            Populate();
        }

        /// <summary>
        /// No check for a Count changed without NotifyDataSetChanged here; AndroidX throws
        /// IllegalStateException then.
        /// </summary>
        void Populate()
        {
            _dirty = false;
            if (_adapter == null) return;
            int count = _adapter.Count;
            if (CurrentItem >= count) CurrentItem = Math.Max(0, count - 1);
            int from = Math.Max(0, CurrentItem - _limit), to = Math.Min(count - 1, CurrentItem + _limit);
            foreach (var p in _pages.Where(p => p.Key < from || p.Key > to).ToList())
            {
                _pages.Remove(p.Key);
                _adapter.DestroyItem(this, p.Key, p.Value);
            }
            for (int i = from; i <= to; i++)
                if (!_pages.ContainsKey(i)) _pages[i] = _adapter.InstantiateItem(this, i);
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageScrollStateChanged(int state);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }
    }
}

namespace AndroidX.Fragment.App
{
    using AndroidX.ViewPager.Widget;

    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        readonly FragmentManager _fm;
        readonly Dictionary<int, Fragment> _made = new();

        protected FragmentPagerAdapter(FragmentManager fm) { _fm = fm; }

        public abstract Fragment GetItem(int position);

        // a page's fragment is made once and its view made again when the page comes back
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // Fragments are cached per adapter instance here; AndroidX finds them in the
            // FragmentManager by tag, so a new adapter reuses them.
            if (!_made.TryGetValue(position, out var f)) _made[position] = f = GetItem(position);
            _fm.AttachTo(f, container, "android:switcher:" + container.Id + ":" + position);
            return f;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            if (@object is Fragment f) _fm.DestroyView(f);
        }
    }

    public abstract class FragmentStatePagerAdapter : PagerAdapter
    {
        readonly FragmentManager _fm;

        protected FragmentStatePagerAdapter(FragmentManager fm) { _fm = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // GetItem runs each time a page is made and no state is saved on removal; AndroidX
            // keeps live fragments and restores a removed page's saved state.
            var f = GetItem(position);
            _fm.AttachTo(f, container, null);
            return f;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            if (@object is Fragment f) _fm.Remove(f);
        }
    }
}
