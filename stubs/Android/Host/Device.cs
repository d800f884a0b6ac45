// Stand-in of the Android host: the phone's side of the stand-in (data folder, UI loop, activity stack, and what the
// system shows or keeps: toasts, dialogs, notifications, alarms, the SMS inbox).
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Host;

public static class Device
{
    static string _dataDir;
    static string _resourcesDir;
    static Type _resourceClass;
    static readonly Queue<Action> _loop = new();
    static readonly List<Activity> _activities = new();

    public static string DataDir
    {
        get => _dataDir ??= Path.GetFullPath(System.Environment.GetEnvironmentVariable("EVDEREN_DATA") ?? "phone-data");
        set { _dataDir = Path.GetFullPath(value); Preferences.Clear(); }
    }

    public static string FilesDir => Folder("files");
    public static string ExternalStorageDir => Folder("sdcard");

    static string Folder(string name)
    {
        var path = Path.Combine(DataDir, name);
        Directory.CreateDirectory(path);
        return path;
    }

    public static string ResourcesDir => _resourcesDir ??= Path.Combine(AppContext.BaseDirectory, "Resources");

    public static Type ResourceClass => _resourceClass ??= AppTypes().FirstOrDefault(t => t.FullName == "EvdeRen.Droid.Resource");

    public const string PackageName = "com.torrovan.evderen.material";

    public static Application Application { get; internal set; }

    internal static readonly Dictionary<string, SharedPreferences> Preferences = new();

    // The types of the app's own assemblies (everything loaded that is neither the framework nor this stand-in).
    internal static IEnumerable<Type> AppTypes()
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            var name = assembly.GetName().Name;
            if (assembly == typeof(Device).Assembly || assembly.IsDynamic || name.StartsWith("System") || name.StartsWith("Microsoft")
                || name.StartsWith("xunit") || name == "mscorlib" || name == "netstandard") continue;
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types) yield return t;
        }
    }

    // ---- the UI loop: RunOnUiThread, Handler.Post, View.Post and awaits on the UI thread queue here; the phone
    // drains it after each command.

    static int _uiThread;

    public static void Post(Action action)
    {
        if (_appWork.Value is { } run && run != _run) return;   // from a run of the app that a new start ended
        lock (_loop)
        {
            if (_inAction && !OnUiThread) _arrived.Add(action);
            else _loop.Enqueue(action);
            Monitor.PulseAll(_loop);
        }
    }

    // What other threads post (a server's answer, a timer) while the UI thread runs an action queues after what that action
    // posts itself: on a phone the network is slower than the rest of the action that sent the request.
    static readonly List<Action> _arrived = new();
    static bool _inAction;

    // Runs one action of the UI thread: a command the phone plays, or what the loop holds.
    public static void RunAction(Action action)
    {
        bool outer;
        lock (_loop) (outer, _inAction) = (_inAction, true);
        try { action(); }
        finally { EndAction(outer); }
    }

    static void EndAction(bool outer)
    {
        lock (_loop)
        {
            _inAction = outer;
            if (outer) return;
            foreach (var action in _arrived) _loop.Enqueue(action);
            _arrived.Clear();
        }
    }

    // The calling thread becomes the phone's UI thread: awaits on it come back through the loop (unless the thread
    // already has a context of its own, as a test runner's thread does).
    public static void ClaimUiThread()
    {
        // as many pool threads as a phone's executors give the app at once: its work starts at once, so Drain sees it running
        ThreadPool.GetMinThreads(out var workers, out var io);
        if (workers < 16) ThreadPool.SetMinThreads(16, io);
        _uiThread = System.Environment.CurrentManagedThreadId;
        if (SynchronizationContext.Current == null) SynchronizationContext.SetSynchronizationContext(UiContext);
    }

    public static bool OnUiThread => System.Environment.CurrentManagedThreadId == _uiThread;

    internal static void RunOnUiThread(Action action)
    {
        if (OnUiThread) action();
        else Post(action);
    }

    // Runs what is queued until the loop is empty and, when `quietMillis` is given, nothing more arrives for that long
    // while no work of the app is under way off the loop (a server call, a thread-pool item, a task or timer callback it
    // started: they post back when done). Returns the number of actions run.
    public static int Drain(int quietMillis = 0)
    {
        ClaimUiThread();
        int ran = 0;
        bool outer;
        lock (_loop) outer = _inAction;
        EndAction(false);   // the loop turns: what arrived during the action that drains it comes now
        RunAsUi(() =>
        {
            while (true)
            {
                Action next;
                lock (_loop)
                {
                    // quiet: for quietMillis nothing posted and no app work under way that could still post (measured on the
                    // monotonic clock: the wall clock may be set back meanwhile)
                    var quietUntil = System.Environment.TickCount64 + quietMillis;
                    while (_loop.Count == 0 && quietMillis > 0)
                    {
                        if (WorkUnderWay)
                        {
                            Monitor.Wait(_loop, quietMillis);
                            quietUntil = System.Environment.TickCount64 + quietMillis;
                        }
                        else if (System.Environment.TickCount64 < quietUntil) Monitor.Wait(_loop, (int)Math.Max(1, quietUntil - System.Environment.TickCount64));
                        else break;
                    }
                    if (_loop.Count == 0) break;
                    next = _loop.Dequeue();
                }
                RunAction(next);
                ran++;
            }
        });
        lock (_loop) _inAction = outer;
        return ran;
    }

    // What the UI thread starts off the loop carries the app's run in its execution context (thread-pool items, tasks, timer
    // callbacks and threads take the context of the code that started them); a thread counts while it runs such work.
    // A new start of the phone is a new run: what the old one still does (its timers) no longer reaches the screen.
    sealed class AppRun
    {
        public int Running, Pending;
    }

    static AppRun _run = new();
    static readonly AsyncLocal<AppRun> _appWork = new(OnAppWorkContext);

    static void OnAppWorkContext(AsyncLocalValueChangedArgs<AppRun> e)
    {
        if (!e.ThreadContextChanged) return;
        lock (_loop)
        {
            if (e.PreviousValue != null && --e.PreviousValue.Running == 0) Monitor.PulseAll(_loop);
            if (e.CurrentValue != null) e.CurrentValue.Running++;
        }
    }

    // The commands the phone plays run as the UI thread's work: what they start is tracked as the loop's is.
    public static void RunAsUi(Action action)
    {
        var outer = _appWork.Value;
        _appWork.Value = _run;
        try { action(); }
        finally { _appWork.Value = outer; }
    }

    static bool WorkUnderWay => _run.Pending > 0 || _run.Running > 0;

    // The app's requests to its server, from whatever thread it sends them: one under way keeps Drain waiting
    // (HttpClient reports each request it sends and its end to the process's diagnostic listeners).
    static readonly IDisposable _httpWatch = DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly ConditionalWeakTable<object, AppRun> _requests = new();

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value);
            if (request == null) return;
            lock (_loop)
            {
                if (e.Key.EndsWith(".Start") && _appWork.Value is { } run)
                {
                    run.Pending++;
                    _requests.AddOrUpdate(request, run);
                }
                else if (e.Key.EndsWith(".Stop") && _requests.TryGetValue(request, out var sent))
                {
                    _requests.Remove(request);
                    sent.Pending--;
                    Monitor.PulseAll(_loop);
                }
            }
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }

    // The UI thread's context: posts go to the loop (server calls under way keep Drain waiting through HttpWatch).
    public static readonly SynchronizationContext UiContext = new LoopContext();

    sealed class LoopContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnUiThread) { d(state); return; }
            if (_appWork.Value is { } run && run != _run) return;   // the run that asks has ended
            using var done = new ManualResetEventSlim();
            Device.Post(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    // ---- activities

    public static IReadOnlyList<Activity> Activities => _activities;
    public static Activity CurrentActivity => _activities.LastOrDefault(a => !a.IsDestroyed);

    // Intents no activity of the app answers (a browser, a mail app, the store, the settings screen ...).
    public static List<Intent> ExternalIntents { get; } = new();

    internal static void StartActivity(Context from, Intent intent, int requestCode)
    {
        var caller = from as Activity;
        Post(() => Launch(caller, new Intent(intent), requestCode));
    }

    static void Launch(Activity caller, Intent intent, int requestCode)
    {
        var type = intent.ComponentType;
        if (type == null || !typeof(Activity).IsAssignableFrom(type))
        {
            ExternalIntents.Add(intent);
            return;
        }
        var top = CurrentActivity;
        var launchMode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? Content.PM.LaunchMode.Multiple;
        var existing = _activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
        bool clearTop = intent.Flags.HasFlag(ActivityFlags.ClearTop) || launchMode == Content.PM.LaunchMode.SingleTask || launchMode == Content.PM.LaunchMode.SingleInstance;
        bool singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || launchMode != Content.PM.LaunchMode.Multiple;
        if (existing != null && clearTop)
        {
            foreach (var above in _activities.Skip(_activities.IndexOf(existing) + 1).Reverse().ToList())
                Destroy(above, deliverResult: false, resumeNext: false);
            if (!singleTop) Destroy(existing, deliverResult: false, resumeNext: false);
        }
        if (existing != null && !existing.IsDestroyed && existing == CurrentActivity && singleTop)
        {
            if (existing.IsResumed) existing.PerformPause();
            existing.Intent = intent;
            if (!existing.IsStarted) existing.PerformStart();
            existing.PerformResume();
            return;
        }

        top = CurrentActivity;
        if (top is { IsResumed: true }) top.PerformPause();
        var activity = (Activity)Activator.CreateInstance(type, true);
        activity.Attach(caller, intent, requestCode);
        _activities.Add(activity);
        activity.PerformCreate();
        if (activity.IsFinishing)
        {
            Destroy(activity, deliverResult: true);
            return;
        }
        activity.PerformStart();
        activity.PerformResume();
        if (top != null && !top.IsDestroyed) top.PerformStop();
    }

    internal static void Finish(Activity activity) => Post(() => { if (!activity.IsDestroyed) Destroy(activity, deliverResult: true); });

    static void Destroy(Activity activity, bool deliverResult, bool resumeNext = true)
    {
        bool wasTop = activity == CurrentActivity;
        if (activity.IsResumed) activity.PerformPause();
        _activities.Remove(activity);
        var caller = activity.Caller;
        if (deliverResult && activity.RequestCode >= 0 && caller != null && !caller.IsDestroyed)
            caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
        var next = CurrentActivity;
        if (wasTop && resumeNext && next != null)
        {
            if (!next.IsStarted) next.PerformStart();
            if (!next.IsResumed) next.PerformResume();
        }
        if (activity.IsStarted) activity.PerformStop();
        activity.PerformDestroy();
    }

    // `back`: cancels the open dialog, else the activity's own OnBackPressed (which finishes it unless overridden).
    public static void Back()
    {
        if (OpenDialog is { } dialog) dialog.Cancel();
        else CurrentActivity?.OnBackPressed();
    }

    // ---- services

    static readonly Dictionary<Type, Service> _services = new();
    static int _startId;

    internal static ComponentName StartService(Context from, Intent intent)
    {
        var type = intent.ComponentType;
        if (type == null || !typeof(Service).IsAssignableFrom(type)) return null;
        Post(() =>
        {
            if (!_services.TryGetValue(type, out var service) || service.Stopped)
            {
                service = (Service)Activator.CreateInstance(type, true);
                _services[type] = service;
                service.PerformCreate();
            }
            service.PerformStartCommand(new Intent(intent), ++_startId);
        });
        return new ComponentName(from, type.FullName);
    }

    // ---- broadcasts: receivers declared with [BroadcastReceiver]+[IntentFilter].

    public static int SendBroadcast(Intent intent)
    {
        var context = (Context)Application ?? Android.App.Application.Context;
        var targets = new List<BroadcastReceiver>();
        var explicitType = intent.ComponentType;
        if (explicitType != null)
        {
            if (typeof(BroadcastReceiver).IsAssignableFrom(explicitType)) targets.Add((BroadcastReceiver)Activator.CreateInstance(explicitType, true));
        }
        else if (intent.Action != null)
        {
            foreach (var type in AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                         && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null))
                if (type.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                    targets.Add((BroadcastReceiver)Activator.CreateInstance(type, true));
        }
        foreach (var receiver in targets) receiver.OnReceive(context, new Intent(intent));
        return targets.Count;
    }

    // ---- what the system shows

    public static List<string> Toasts { get; } = new();
    public static List<Dialog> Dialogs { get; } = new();
    // the shown dialog on top: one of the current screen (a dialog of an activity underneath is hidden behind it)
    public static Dialog OpenDialog => Dialogs.LastOrDefault(d => d.IsShowing && (d.Context is not Activity owner || owner == CurrentActivity));

    // `dialog <button-text>`: clicks the open dialog's view that shows that text.
    public static bool PressDialogButton(string text) => OpenDialog?.PressButton(text) ?? false;

    // the items of the current screen's options menus (those of its fragments that have one; of a view pager's pages, the shown
    // one's), as the overflow menu lists them
    public static IEnumerable<Android.Views.IMenuItem> MenuItems =>
        CurrentActivity is AndroidX.Fragment.App.FragmentActivity activity
            ? activity.SupportFragmentManager.Fragments.Where(f => f.Menu != null && (f.View?.Parent is not AndroidX.ViewPager.Widget.ViewPager pager || pager.ShownPage == f.View))
                .SelectMany(f => Enumerable.Range(0, f.Menu.Size()).Select(f.Menu.GetItem)).ToList()
            : Enumerable.Empty<Android.Views.IMenuItem>();

    public static Dictionary<int, Notification> Notifications { get; } = new();

    public static List<Alarm> Alarms { get; } = new();

    // `alarm`: fires the alarms due at `nowMillis` (default: now), delivering their PendingIntents.
    public static int FireAlarms(long? nowMillis = null)
    {
        var now = nowMillis ?? Java.Lang.JavaSystem.CurrentTimeMillis();
        List<Alarm> due;
        lock (Alarms)
        {
            due = Alarms.Where(a => a.TriggerAtMillis <= now).ToList();
            Alarms.RemoveAll(due.Contains);
        }
        foreach (var alarm in due) alarm.Operation.Send();
        Drain();
        return due.Count;
    }

    // ---- SMS

    public const string SmsReceivedAction = "android.provider.Telephony.SMS_RECEIVED";

    public static List<InboxSms> SmsInbox { get; } = new();

    // A received SMS: it joins the inbox and reaches the receivers of SMS_RECEIVED with its PDUs in the "pdus" extra.
    public static int DeliverSms(string sender, string text)
    {
        var date = Java.Lang.JavaSystem.CurrentTimeMillis();
        SmsInbox.Add(new InboxSms(SmsInbox.Count + 1, sender, text, date));
        var pdus = Telephony.SmsMessage.ToPdus(sender, text);
        var extras = new Bundle();
        extras.PutObject("pdus", new Runtime.JavaArray(pdus));
        extras.PutString("format", "3gpp");
        var intent = new Intent(SmsReceivedAction);
        intent.PutExtras(extras);
        var count = SendBroadcast(intent);
        Drain();
        return count;
    }

    // Forgets everything the device holds in memory (a new stand-in instance); the data folder stays as it is.
    public static void Reset()
    {
        _run = new AppRun();
        lock (_loop) _loop.Clear();
        _activities.Clear();
        _services.Clear();
        Preferences.Clear();
        Toasts.Clear();
        Dialogs.Clear();
        Notifications.Clear();
        Alarms.Clear();
        SmsInbox.Clear();
        ExternalIntents.Clear();
        Application = null;
    }
}

public sealed record Alarm(AlarmType Type, long TriggerAtMillis, PendingIntent Operation);

public sealed record InboxSms(long Id, string Address, string Body, long Date);
