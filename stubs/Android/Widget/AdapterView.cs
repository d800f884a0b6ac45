// Stand-in for the Android.Widget adapter views and adapters of Mono.Android (ListView, ExpandableListView, AutoCompleteTextView, BaseAdapter ...): rows are built through the adapter's own GetView, so they exist and can be clicked.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public interface IListAdapter
{
    int Count { get; }
    Java.Lang.Object GetItem(int position);
    long GetItemId(int position);
    View GetView(int position, View convertView, ViewGroup parent);
    bool IsEnabled(int position);
}

public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
{
    internal event Action DataSetChanged;

    public abstract int Count { get; }
    public abstract Java.Lang.Object GetItem(int position);
    public abstract long GetItemId(int position);
    public abstract View GetView(int position, View convertView, ViewGroup parent);
    public virtual bool IsEnabled(int position) => true;
    public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
}

public abstract class BaseAdapter<T> : BaseAdapter
{
    public abstract T this[int position] { get; }
    public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
}

public class ArrayAdapter<T> : BaseAdapter<T>
{
    readonly Context _context;
    readonly int _resource;
    readonly List<T> _objects;

    public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
    {
        _context = context;
        _resource = textViewResourceId;
        _objects = new List<T>(objects);
    }

    public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects) { }

    public override int Count => _objects.Count;
    public override T this[int position] => _objects[position];
    public override long GetItemId(int position) => position;

    /// <summary>
    /// When the id names no layout, a bare TextView is made here, and for an inflated layout the
    /// first TextView found is filled. Android always inflates the resource and requires the root
    /// to be a TextView when no field id is given.
    /// </summary>
    public override View GetView(int position, View convertView, ViewGroup parent)
    {
        var view = convertView;
        if (view == null)
            view = AppResources.Name("layout", _resource) == null
                ? new TextView(_context)
                : LayoutInflater.From(_context).Inflate(_resource, parent, false);
        var text = view as TextView ?? FirstTextView(view);
        if (text != null) text.Text = _objects[position]?.ToString();
        return view;
    }

    static TextView FirstTextView(View v)
    {
        if (v is TextView t) return t;
        if (v is ViewGroup g)
            for (int i = 0; i < g.ChildCount; i++)
                if (FirstTextView(g.GetChildAt(i)) is TextView found) return found;
        return null;
    }
}

public abstract class AdapterView : ViewGroup
{
    protected AdapterView(Context context) : base(context) { }
    protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public event EventHandler<ItemClickEventArgs> ItemClick;
    public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

    public virtual bool PerformItemClick(View view, int position, long id) => ItemClicked(view, position, id);

    // a long press on a row: the list's item long-click, as AbsListView's long-press check raises it
    public bool PerformItemLongClick(View view, int position, long id)
    {
        if (ItemLongClick == null) return false;
        ItemLongClick(this, new ItemLongClickEventArgs(this, view, position, id));
        return true;
    }

    internal bool ItemClicked(View view, int position, long id)
    {
        if (ItemClick == null) return false;
        ItemClick(this, new ItemClickEventArgs(this, view, position, id));
        return true;
    }

    public interface IOnItemClickListener
    {
        void OnItemClick(AdapterView parent, View view, int position, long id);
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
        {
            Parent = parent; View = view; Position = position; Id = id;
        }

        public AdapterView Parent { get; }
        public View View { get; }
        public int Position { get; }
        public long Id { get; }
    }

    public class ItemLongClickEventArgs : ItemClickEventArgs
    {
        public ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
    }
}

public abstract class AbsListView : AdapterView
{
    IListAdapter _adapter;
    bool _dirty;

    protected AbsListView(Context context) : base(context) { }
    protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

    public IListAdapter Adapter
    {
        get => _adapter;
        set
        {
            if (_adapter is BaseAdapter old) old.DataSetChanged -= RequestRows;
            _adapter = value;
            if (value is BaseAdapter b) b.DataSetChanged += RequestRows;
            RequestRows();
        }
    }

    /// <summary>
    /// This does nothing here, unlike Android, which scrolls the list.
    /// </summary>
    public void SmoothScrollToPosition(int position) { }

    internal void RequestRows()
    {
        if (_dirty) return;
        _dirty = true;
        Android.Host.Device.Post(EnsureLayout);
    }

    internal override void EnsureLayout()
    {
        if (!_dirty) return;
        _dirty = false;
        BuildRows();
    }

    internal virtual void BuildRows()
    {
        RemoveAllViews();
        AddRows();
    }

    internal void AddRows()
    {
        if (_adapter == null) return;
        // Every position gets a view here, always with a null convertView, so nothing is recycled.
        // Android creates only the rows that fit on screen.
        for (int i = 0; i < _adapter.Count; i++) AddView(_adapter.GetView(i, null, this));
    }

    // a disabled row (IsEnabled false) does not answer clicks
    internal bool RowEnabled(int row) => _adapter == null || row < 0 || row >= _adapter.Count || _adapter.IsEnabled(row);

    /// <summary>
    /// A direct call on a disabled row returns false here. Android's PerformItemClick does not
    /// check IsEnabled; only its touch handling does.
    /// </summary>
    public override bool PerformItemClick(View view, int position, long id) =>
        RowEnabled(position) && base.PerformItemClick(view, position, id);
}

public class ListView : AbsListView
{
    readonly List<View> _headers = new();

    public ListView(Context context) : base(context) { }
    public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

    public void AddHeaderView(View v)
    {
        _headers.Add(v);
        RequestRows();
    }

    internal override void BuildRows()
    {
        RemoveAllViews();
        foreach (var h in _headers) AddView(h);
        AddRows();
    }

    public override bool PerformItemClick(View view, int position, long id) =>
        RowEnabled(position - _headers.Count) && ItemClicked(view, position, id);
}

public class GridView : AbsListView
{
    public GridView(Context context) : base(context) { }
    public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public interface IExpandableListAdapter
{
    int GroupCount { get; }
    bool HasStableIds { get; }
    int GetChildrenCount(int groupPosition);
    Java.Lang.Object GetGroup(int groupPosition);
    Java.Lang.Object GetChild(int groupPosition, int childPosition);
    long GetGroupId(int groupPosition);
    long GetChildId(int groupPosition, int childPosition);
    View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
    View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    bool IsChildSelectable(int groupPosition, int childPosition);
}

public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
{
    internal event Action DataSetChanged;

    public abstract int GroupCount { get; }
    public abstract bool HasStableIds { get; }
    public abstract int GetChildrenCount(int groupPosition);
    public abstract Java.Lang.Object GetGroup(int groupPosition);
    public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
    public abstract long GetGroupId(int groupPosition);
    public abstract long GetChildId(int groupPosition, int childPosition);
    public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
    public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    public abstract bool IsChildSelectable(int groupPosition, int childPosition);
    public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
}

public class ExpandableListView : ListView
{
    readonly HashSet<int> _expanded = new();
    readonly List<(int group, int child)> _rows = new();
    IExpandableListAdapter _adapter;

    public ExpandableListView(Context context) : base(context) { }
    public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public event EventHandler<GroupClickEventArgs> GroupClick;
    public event EventHandler<ChildClickEventArgs> ChildClick;

    public void SetGroupIndicator(Drawable groupIndicator) { }

    public void SetAdapter(IExpandableListAdapter adapter)
    {
        if (_adapter is BaseExpandableListAdapter old) old.DataSetChanged -= RequestRows;
        _adapter = adapter;
        if (adapter is BaseExpandableListAdapter b) b.DataSetChanged += RequestRows;
        RequestRows();
    }

    public bool ExpandGroup(int groupPos)
    {
        if (!_expanded.Add(groupPos)) return false;
        RequestRows();
        return true;
    }

    public bool CollapseGroup(int groupPos)
    {
        if (!_expanded.Remove(groupPos)) return false;
        RequestRows();
        return true;
    }

    /// <summary>
    /// Header views from AddHeaderView are dropped here, and positions start at the first group.
    /// Android shows headers before the groups.
    /// </summary>
    internal override void BuildRows()
    {
        RemoveAllViews();
        _rows.Clear();
        if (_adapter == null) return;
        for (int g = 0; g < _adapter.GroupCount; g++)
        {
            bool open = _expanded.Contains(g);
            _rows.Add((g, -1));
            AddView(_adapter.GetGroupView(g, open, null, this));
            if (!open) continue;
            int n = _adapter.GetChildrenCount(g);
            for (int c = 0; c < n; c++)
            {
                _rows.Add((g, c));
                AddView(_adapter.GetChildView(g, c, c == n - 1, null, this));
            }
        }
    }

    public override bool PerformItemClick(View view, int position, long id)
    {
        EnsureLayout();
        if (position < 0 || position >= _rows.Count) return false;
        var (group, child) = _rows[position];
        if (child < 0)
        {
            var e = new GroupClickEventArgs(group);
            GroupClick?.Invoke(this, e);
            if (GroupClick == null || !e.Handled)
            {
                if (!CollapseGroup(group)) ExpandGroup(group);
            }
            return true;
        }
        if (!_adapter.IsChildSelectable(group, child)) return false;
        // These args carry no group, child, view or id here, unlike Xamarin's ChildClickEventArgs.
        var ce = new ChildClickEventArgs();
        ChildClick?.Invoke(this, ce);
        return ChildClick != null && ce.Handled;
    }

    public class GroupClickEventArgs : EventArgs
    {
        public GroupClickEventArgs(int groupPosition) { GroupPosition = groupPosition; }

        public bool Handled { get; set; } = true;
        public int GroupPosition { get; }
    }

    public class ChildClickEventArgs : EventArgs
    {
        public bool Handled { get; set; } = true;
    }
}

public class AutoCompleteTextView : EditText
{
    public AutoCompleteTextView(Context context) : base(context) { }
    public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    /// <summary>
    /// The adapter is only stored here: no dropdown is shown and ItemClick is never raised. Android
    /// filters the adapter as the user types.
    /// </summary>
    public IListAdapter Adapter { get; set; }
    public int DropDownHorizontalOffset { get; set; }
    public int DropDownWidth { get; set; }
    public int Threshold { get; set; } = 2;

    public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
}
