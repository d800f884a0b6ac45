// Stand-in for AndroidX.Fragment.App (Fragment, DialogFragment, FragmentActivity, FragmentManager, FragmentTransaction): transactions run the fragment lifecycle and attach its view.
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App;

public class Fragment : Java.Lang.Object
{
    internal IMenu Menu;

    public Fragment() { }

    public FragmentActivity Activity { get; internal set; }
    public Bundle Arguments { get; set; }
    public Context Context => Activity;
    public FragmentManager FragmentManager { get; internal set; }
    internal FragmentManager ChildManager;
    public FragmentManager ChildFragmentManager => ChildManager ??= new FragmentManager(RequireActivity());
    public bool HasOptionsMenu { get; set; }
    public Resources Resources => Activity?.Resources ?? throw new InvalidOperationException($"Fragment {GetType().Name} not attached to a context.");
    public string Tag { get; internal set; }
    public int Id { get; internal set; }
    public View View { get; internal set; }
    public bool IsAdded => Activity != null && FragmentManager != null;

    public virtual void OnCreate(Bundle savedInstanceState) { }
    public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    public virtual void OnActivityCreated(Bundle savedInstanceState) { }
    public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
    public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
    public virtual void OnPrepareOptionsMenu(IMenu menu) { }
    public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    public virtual void OnSaveInstanceState(Bundle outState) { }
    public virtual void OnDestroyView() { }
    public virtual void OnDestroy() { }

    public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

    public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityFromFragment(this, intent, requestCode);

    FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException($"Fragment {GetType().Name} not attached to Activity");
}

public class FragmentActivity : Activity
{
    readonly Dictionary<int, Fragment> _resultFragments = new();
    FragmentManager _fragmentManager;
    int _lastRequest;

    public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this);

    public void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
    {
        if (requestCode < 0) { StartActivity(intent); return; }
        // the fragment's request goes out under a code of its own (high bits), as the platform does
        _lastRequest = _lastRequest % 0x7fff + 1;
        // A request code above 16 bits is silently masked here. AndroidX rejects it with an
        // exception.
        int code = (_lastRequest << 16) | (requestCode & 0xffff);
        _resultFragments[code] = fragment;
        StartActivityForResult(intent, code);
    }

    // the options menus of the fragments that have one are built again
    public void SupportInvalidateOptionsMenu()
    {
        foreach (var f in SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu)) SupportFragmentManager.CreateMenu(f);
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
        if (_resultFragments.Remove(requestCode, out var fragment))
        {
            fragment.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
            return;
        }
        base.OnActivityResult(requestCode, resultCode, data);
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        foreach (var f in SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu).ToList())
            if (f.OnOptionsItemSelected(item)) return true;
        return base.OnOptionsItemSelected(item);
    }

    protected override void OnDestroy()
    {
        _fragmentManager?.DestroyAll();
        base.OnDestroy();
    }
}

public class FragmentManager : Java.Lang.Object
{
    readonly FragmentActivity _activity;
    readonly List<Fragment> _fragments = new();

    internal FragmentManager(FragmentActivity activity) { _activity = activity; }

    public IList<Fragment> Fragments => _fragments.AsReadOnly();

    public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

    internal void Attach(Fragment f, int containerViewId, string tag)
    {
        ViewGroup container = null;
        if (containerViewId != 0)
        {
            // Child managers look up containers in the activity, not in the parent fragment's view
            // as AndroidX does.
            container = _activity.FindViewById(containerViewId) as ViewGroup
                ?? throw new InvalidOperationException($"No view found for id 0x{containerViewId:x} for fragment {f.GetType().Name}");
            if (f is DialogFragment d) d.ShowsDialog = false;
        }
        AttachTo(f, container, tag);
        f.Id = containerViewId;
    }

    internal void AttachTo(Fragment f, ViewGroup container, string tag)
    {
        f.Activity = _activity;
        f.FragmentManager = this;
        f.Id = container?.Id ?? 0;
        f.Tag = tag ?? f.Tag;
        if (!_fragments.Contains(f))
        {
            _fragments.Add(f);
            // Lifecycle calls here always get a null bundle, and OnSaveInstanceState is never
            // called. AndroidX restores saved state.
            f.OnCreate(null);
        }
        if (f.View == null) AttachView(f, container);
        else if (container != null && f.View.Parent == null) container.AddView(f.View);
    }

    internal void AttachView(Fragment f, ViewGroup container)
    {
        if (f is DialogFragment d && d.ShowsDialog) { d.CreateDialog(); return; }
        f.View = f.OnCreateView(LayoutInflater.From(_activity), container, null);
        if (f.View != null && container != null)
        {
            (f.View.Parent as ViewGroup)?.RemoveView(f.View);
            container.AddView(f.View);
        }
        f.OnActivityCreated(null);
        if (f.HasOptionsMenu) CreateMenu(f);
    }

    internal void CreateMenu(Fragment f)
    {
        var menu = new Android.Views.Menu();
        f.OnCreateOptionsMenu(menu, new MenuInflater(_activity));
        f.OnPrepareOptionsMenu(menu);
        f.Menu = menu;
    }

    internal void DestroyView(Fragment f)
    {
        if (f.View == null) return;
        f.OnDestroyView();
        (f.View.Parent as ViewGroup)?.RemoveView(f.View);
        f.View = null;
        f.Menu = null;   // a detached fragment's menu goes with its view (made again when it comes back)
    }

    internal void Remove(Fragment f)
    {
        if (!_fragments.Remove(f)) return;
        if (f is DialogFragment { Dialog.IsShowing: true } d) d.Dialog.Dismiss();
        f.ChildManager?.DestroyAll();
        DestroyView(f);
        f.OnDestroy();
        f.Activity = null;
        f.FragmentManager = null;
    }

    internal void DestroyAll()
    {
        foreach (var f in _fragments.ToArray()) Remove(f);
    }
}

public class FragmentTransaction : Java.Lang.Object
{
    readonly FragmentManager _manager;
    readonly List<Action> _ops = new();
    bool _committed;

    internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

    public FragmentTransaction Add(Fragment fragment, string tag)
    {
        _ops.Add(() => _manager.Attach(fragment, 0, tag));
        return this;
    }

    public FragmentTransaction Add(int containerViewId, Fragment fragment)
    {
        _ops.Add(() => _manager.Attach(fragment, containerViewId, null));
        return this;
    }

    public FragmentTransaction Replace(int containerViewId, Fragment fragment)
    {
        _ops.Add(() =>
        {
            foreach (var f in _manager.Fragments.Where(f => f.Id == containerViewId && f != fragment).ToList()) _manager.Remove(f);
            _manager.Attach(fragment, containerViewId, null);
        });
        return this;
    }

    public FragmentTransaction Remove(Fragment fragment)
    {
        _ops.Add(() => _manager.Remove(fragment));
        return this;
    }

    // as on the platform, a commit runs on the UI loop, after the code that made it
    public int Commit()
    {
        if (_committed) throw new InvalidOperationException("commit already called");
        _committed = true;
        Android.Host.Device.Post(() => { foreach (var op in _ops) op(); });
        return -1;
    }

    /// <summary>
    /// This stub has no saved-state check, so both commits behave alike. In AndroidX, Commit throws
    /// once state is saved.
    /// </summary>
    public int CommitAllowingStateLoss() => Commit();
}

public class DialogFragment : Fragment
{
    bool _cancelable = true;

    public Dialog Dialog { get; private set; }
    public bool ShowsDialog { get; set; } = true;

    public bool Cancelable
    {
        get => _cancelable;
        set { _cancelable = value; Dialog?.SetCancelable(value); }
    }

    public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
    public virtual void OnCancel(IDialogInterface dialog) { }
    public virtual void OnDismiss(IDialogInterface dialog)
    {
        if (IsAdded) FragmentManager.Remove(this);
    }

    public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

    public int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();

    public void Dismiss()
    {
        if (Dialog != null && Dialog.IsShowing) Dialog.Dismiss();
        else if (IsAdded) FragmentManager.Remove(this);
    }

    internal void CreateDialog()
    {
        var dialog = Dialog = OnCreateDialog(null);
        View = OnCreateView(LayoutInflater.From(Activity), null, null);
        if (View != null) dialog.Window.SetContentView(View);
        dialog.SetCancelable(_cancelable);
        dialog.CancelEvent += (s, e) => OnCancel(dialog);
        dialog.DismissEvent += (s, e) => OnDismiss(dialog);
        OnActivityCreated(null);
        dialog.Show();
    }
}
