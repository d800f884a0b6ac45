// Stand-in for AndroidX.RecyclerView.Widget: rows are made through the adapter's own OnCreateViewHolder + OnBindViewHolder, so they exist and can be clicked; no scrolling or animation.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget;

public class RecyclerView : ViewGroup
{
    public const int NoPosition = -1;
    public const long NoId = -1;

    readonly List<ViewHolder> _holders = new();
    readonly List<OnScrollListener> _scrollListeners = new();
    Adapter _adapter;
    LayoutManager _layout;
    bool _dirty;

    // the helper attached to this list: the phone's `swipe` goes through it
    public ItemTouchHelper TouchHelper { get; internal set; }

    public RecyclerView(Context context) : base(context) { }
    public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }


    public void SetAdapter(Adapter adapter)
    {
        if (_adapter != null) _adapter.Observers.Remove(this);
        _adapter = adapter;
        if (adapter != null)
        {
            adapter.Observers.Add(this);
            adapter.OnAttachedToRecyclerView(this);
        }
        RequestRows();
    }

    public void SetLayoutManager(LayoutManager layout)
    {
        _layout = layout;
        if (layout != null) layout.Recycler = this;
    }

    /// <summary>
    /// The animator and ScrollToPosition do nothing here; AndroidX animates changes and scrolls the
    /// list.
    /// </summary>
    public void SetItemAnimator(ItemAnimator animator) { }
    public void ScrollToPosition(int position) { }
    public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);

    /// <summary>
    /// Here every position below the item count has a holder once layout runs; AndroidX returns
    /// null for rows not laid out.
    /// </summary>
    public ViewHolder FindViewHolderForAdapterPosition(int position)
    {
        EnsureLayout();
        return _holders.FirstOrDefault(h => h.AdapterPosition == position);
    }

    internal void RequestRows()
    {
        if (_dirty) return;
        _dirty = true;
        Android.Host.Device.Post(EnsureLayout);
    }

    /// <summary>
    /// Every item gets a new holder, none reused; AndroidX creates only enough for the visible rows
    /// and recycles them.
    /// </summary>
    internal override void EnsureLayout()
    {
        if (!_dirty) return;
        _dirty = false;
        foreach (var h in _holders) h.AdapterPosition = NoPosition;
        _holders.Clear();
        RemoveAllViews();
        if (_adapter == null) return;
        for (int i = 0; i < _adapter.ItemCount; i++)
        {
            var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(i));
            holder.AdapterPosition = i;
            _adapter.OnBindViewHolder(holder, i);
            _holders.Add(holder);
            (holder.ItemView.Parent as ViewGroup)?.RemoveView(holder.ItemView);
            AddView(holder.ItemView);
        }
    }

    public abstract class Adapter : Java.Lang.Object
    {
        internal readonly List<RecyclerView> Observers = new();

        public abstract int ItemCount { get; }
        public virtual long GetItemId(int position) => NoId;
        public virtual int GetItemViewType(int position) => 0;
        public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
        public abstract void OnBindViewHolder(ViewHolder holder, int position);
        public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }

        public void NotifyDataSetChanged() => Changed();
        /// <summary>
        /// Item-level notifications rebuild every row here; AndroidX updates only the affected
        /// rows, with animation.
        /// </summary>
        public void NotifyItemInserted(int position) => Changed();
        public void NotifyItemRemoved(int position) => Changed();
        public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed();

        void Changed()
        {
            foreach (var rv in Observers) rv.RequestRows();
        }
    }

    public abstract class ViewHolder : Java.Lang.Object
    {
        protected ViewHolder(View itemView)
        {
            ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null");
        }

        public View ItemView { get; }
        public int AdapterPosition { get; internal set; } = NoPosition;
    }

    public abstract class LayoutManager : Java.Lang.Object
    {
        internal RecyclerView Recycler;
        public int ItemCount => Recycler?._adapter?.ItemCount ?? 0;
    }

    public abstract class ItemAnimator : Java.Lang.Object
    {
    }

    public abstract class OnScrollListener : Java.Lang.Object
    {
        public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
    }
}

public class LinearLayoutManager : RecyclerView.LayoutManager
{
    public const int Horizontal = 0;
    public const int Vertical = 1;

    public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
    /// <summary>
    /// Orientation and reverse layout are ignored here; AndroidX lays rows out by them.
    /// </summary>
    public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }

    // every row is laid out, so the first visible one is the first row
    public int FindFirstVisibleItemPosition() => ItemCount > 0 ? 0 : RecyclerView.NoPosition;
}

public class DefaultItemAnimator : RecyclerView.ItemAnimator
{
}

public class ItemTouchHelper : Java.Lang.Object
{
    public const int ActionStateSwipe = 1;
    public const int Start = 16;
    public const int End = 32;

    readonly Callback _callback;
    RecyclerView _recyclerView;

    public ItemTouchHelper(Callback callback) { _callback = callback; }

    public void AttachToRecyclerView(RecyclerView recyclerView)
    {
        _recyclerView = recyclerView;
        recyclerView.TouchHelper = this;
    }

    // A finished swipe of a row (Start or End): false when the callback does not allow that direction for the row.
    public bool Swipe(RecyclerView.ViewHolder holder, int direction)
    {
        if (_callback is SimpleCallback simple && (simple.GetSwipeDirs(_recyclerView, holder) & direction) == 0) return false;
        _callback.OnSwiped(holder, direction);
        return true;
    }

    public abstract class Callback : Java.Lang.Object
    {
        public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
        public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
        public virtual long GetAnimationDuration(RecyclerView recyclerView, int animationType, float animateDx, float animateDy) => 250;
        public virtual float GetSwipeEscapeVelocity(float defaultValue) => defaultValue;
        public virtual float GetSwipeThreshold(RecyclerView.ViewHolder viewHolder) => 0.5f;
        public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }
    }

    public abstract class SimpleCallback : Callback
    {
        readonly int _swipeDirs;

        /// <summary>
        /// Drag directions are dropped here, so no row can be dragged; AndroidX keeps them for
        /// drag-to-move.
        /// </summary>
        protected SimpleCallback(int dragDirs, int swipeDirs) { _swipeDirs = swipeDirs; }

        public virtual int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => _swipeDirs;
    }
}
