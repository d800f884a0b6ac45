// Plays the phone's part: launches the app on the Android stand-in, turns each command line into what a user (or the
// system: an SMS, a push, an alarm, another app's intent) does on the phone, and prints the screen after it.
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using EvdeRen.Droid;
using Google.Android.Material.TextField;

namespace Phone;

public sealed class Handset
{
    const string Help = "commands: screen | tap <id-name|text|menu item> | tap notification <id> | tap coin <name> | tap widget | longtap <id-name|text> | drop <source coin> <destination coin> | type <id-name|picker> <text|value> | item <list-id-name> <n> | swipe <list-id-name> <n> start|end | back"
        + " | dialog <button-text> | start <ActivityClass> [key=value ...] | sms <sender> <text> | push <json> | alarm | notifications | quit";

    readonly TextWriter _out;
    readonly Dictionary<int, string> _idNames = new();
    readonly Dictionary<string, int> _ids = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<int, Notification> _shownNotifications = new();
    int _shownToasts, _shownIntents;
    string _shownWidget;

    public Handset(TextWriter output)
    {
        _out = output;
        foreach (var f in typeof(EvdeRen.Droid.Resource.Id).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
        {
            var id = (int)f.GetValue(null);
            _idNames.TryAdd(id, f.Name);
            _ids[f.Name] = id;
        }
    }

    // How long the phone waits for the app to go quiet after a command (work on other threads posts back to the UI loop).
    public int QuietMillis { get; set; } = 1200;

    public Activity CurrentActivity => Device.CurrentActivity;

    // A new start of the phone: the stand-in forgets what it held in memory, the data folder stays.
    public void Start(string dataDir)
    {
        Device.Reset();
        _shownToasts = _shownIntents = 0;
        Device.DataDir = dataDir;
        Guard(() =>
        {
            var app = new CKApp();
            app.OnCreate();
            var launch = new Intent(app, typeof(LauncherActivity));
            launch.SetAction("android.intent.action.MAIN");
            app.StartActivity(launch);
        });
        // the launcher runs the app's own start on a thread of its own: wait until it hands over to a screen
        var until = DateTime.UtcNow.AddSeconds(60);
        do Guard(Settle); while (CurrentActivity is LauncherActivity && DateTime.UtcNow < until);
        PrintScreen();
    }

    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
            if (!Execute(line)) break;
    }

    // Runs one command and prints the screen; false once the phone is told to quit.
    public bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith('#')) return true;
        var (command, rest) = Split(line);
        if (command == "quit") return false;
        _out.WriteLine("> " + line);
        Guard(() =>
        {
            Device.Drain();
            var known = true;
            Device.RunAction(() => known = Perform(command.ToLowerInvariant(), rest));
            if (!known) _out.WriteLine(Help);
            Settle();
        });
        PrintScreen();
        return true;
    }

    // What the app throws on the UI thread is shown, with its stack on stderr; the phone goes on.
    void Guard(Action action)
    {
        var context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(Device.UiContext);   // what the app starts now answers on the UI loop
        try
        {
            Device.RunAsUi(action);
        }
        catch (Exception e)
        {
            _out.WriteLine($"! {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }

    bool Perform(string command, string rest)
    {
        switch (command)
        {
            case "tap" when rest.StartsWith("notification ", StringComparison.OrdinalIgnoreCase):
                return TapNotification(rest["notification ".Length..]);
            case "tap" when rest.StartsWith("coin ", StringComparison.OrdinalIgnoreCase):
                return TapCoin(rest["coin ".Length..]);
            case "tap" when rest.Equals("widget", StringComparison.OrdinalIgnoreCase):
                // the home screen sends the widget's click intent
                if (AppWidgetManager.GetInstance(null).Views?.ClickIntents.Values.FirstOrDefault() is not { } click) return Say("no widget on the home screen");
                click.Send();
                return true;
            case "screen":
                return true;
            case "tap":
            case "longtap":
            {
                var view = Find(rest);
                if (view == null && command == "tap" && MenuItem(rest) is { } menuItem)
                    return Say(CurrentActivity.OnOptionsItemSelected(menuItem) ? null : "(the menu item does nothing)");
                if (view == null) return Say($"no view '{rest}' on the screen");
                var pressed = Press(view, command == "tap");
                if (command == "tap") return true;
                // a long press: the finger stays down past the long-press time, the long click fires (on a list's row: the list's
                // item long-click), the press ends without a click
                Device.Drain(700);
                if (RowOf(view) is ({ } list, { } row)) list.PerformItemLongClick(row, list.IndexOfChild(row), ItemId(list, list.IndexOfChild(row)));
                else (pressed.taker ?? view).PerformLongClick();
                foreach (var v in pressed.views) v.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Cancel, 0, 0, 0));
                return true;
            }
            case "drop":
                return Drop(rest);
            case "type":
            {
                // a text field, or a picker (by id name, else by its type as printed) set as a user's scroll sets it
                var (name, text) = Split(rest);
                text = Unquote(text);
                switch (Find(name) ?? Roots().SelectMany(Walk).FirstOrDefault(v => v.GetType().Name == name))
                {
                    case DatePicker date when DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day):
                        date.UpdateDate(day.Year, day.Month - 1, day.Day);
                        return true;
                    case NumberPicker number when int.TryParse(text, out var value):
                        number.Turn(value);
                        return true;
                    case TextView field:
                        field.RequestFocus();
                        field.Text = text;
                        return true;
                    default:
                        return Say($"no text field '{name}' on the screen, nor a picker taking '{text}'");
                }
            }
            case "item":
            {
                var (name, n) = Split(rest);
                if (!int.TryParse(n, out var position)) return false;
                return Say(Find(name) switch
                {
                    AdapterView list when list.GetChildAt(position) is View row => list.PerformItemClick(row, position, ItemId(list, position)) ? null : "(nothing answers the item click)",
                    RecyclerView recycler when recycler.FindViewHolderForAdapterPosition(position) is { } holder => holder.ItemView.PerformClick() ? null : "(the row does nothing)",
                    ViewPager pager => Swipe(pager, position),
                    null => $"no list '{name}' on the screen",
                    _ => $"'{name}' has no row {position}",
                });
            }
            case "swipe":
            {
                var (name, more) = Split(rest);
                var (n, side) = Split(more);
                if (!int.TryParse(n, out var position) || side is not ("start" or "end")) return false;
                if (Find(name) is not RecyclerView { TouchHelper: { } helper } recycler) return Say($"no swipeable list '{name}' on the screen");
                if (recycler.FindViewHolderForAdapterPosition(position) is not { } holder) return Say($"'{name}' has no row {position}");
                return Say(helper.Swipe(holder, side == "start" ? ItemTouchHelper.Start : ItemTouchHelper.End) ? null : "(the row does not swipe that way)");
            }
            case "back":
                if (Device.OpenDialog is { } open) open.Cancel();
                else Device.Back();
                return true;
            case "dialog":
                return Say(Device.PressDialogButton(Unquote(rest)) ? null : $"no button '{rest}' in an open dialog");
            case "start":
                return StartIntent(rest);
            case "sms":
            {
                var (sender, text) = Split(rest);
                return Say($"SMS delivered to {Device.DeliverSms(sender, Unquote(text))} receiver(s)");
            }
            case "push":
                return Say($"push delivered to {Device.SendBroadcast(PushIntent(rest))} receiver(s)");
            case "alarm":
                return Say($"{Device.FireAlarms()} alarm(s) fired");
            case "notifications":
                lock (Device.Notifications)
                    foreach (var n in Device.Notifications) _out.WriteLine($"notification {n.Key}: {n.Value}");
                return true;
            default:
                return false;
        }
    }

    // the finger goes down on the view (for a tap, it comes up on the same view); a press the view doesn't take goes on to its
    // parents, as on the phone. The views pressed, and the one that took the press (null: none)
    static (List<View> views, View taker) Press(View view, bool tap)
    {
        var views = new List<View>();
        for (var v = view; v != null; v = v.Parent as View)
        {
            views.Add(v);
            var taken = v.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0)) || v.HasOnClickListeners;
            if (tap) v.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));
            if (taken) return (views, v);
        }
        return (views, null);
    }

    // the list and the row of it that holds the view, if the view sits in an AdapterView's row
    static (AdapterView, View) RowOf(View view)
    {
        for (var v = view; v?.Parent is View parent; v = parent)
            if (parent is AdapterView list) return (list, v);
        return (null, null);
    }

    // `drop <source coin> <destination coin>`: what CoinEventDispatcher does once the coin under the finger is known (the
    // stand-in lays nothing out, so there is no hit-test by position): the destination's OnCoinOver, OnCoinDropping, OnCoinDropped
    bool Drop(string rest)
    {
        for (var i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
            if (Coin(rest[..i]) is { } source && Coin(rest[(i + 1)..], source) is { } destination)
            {
                var args = new CoinEventArgs { source = source };
                destination.OnCoinOver(args);
                if (destination.OnCoinDropping(args)) destination.OnCoinDropped(args);
                else Say("(the coin is not taken)");
                return true;
            }
        return Say($"no two coins '{rest}' on the screen");
    }

    // `tap coin <name>`: the finger on the coin's picture, not on its name under it (a selectable coin takes only that); the
    // stand-in lays nothing out, so the containers' hit-test by position is left out, as for `drop`
    bool TapCoin(string name)
    {
        if (Coin(name) is not { } coin) return Say($"no coin '{name}' on the screen");
        Press(Walk(coin).OfType<BaseCoinView>().First(), true);
        return true;
    }

    // a coin (an income, account, expense or SMS coin) by the name it shows, other than the one given (a drop's source)
    BaseItemView Coin(string name, BaseItemView other = null) => Roots().SelectMany(Walk).OfType<TextView>()
        .Where(t => string.Equals(t.Text, Unquote(name), StringComparison.OrdinalIgnoreCase))
        .Select(ItemViewOf).FirstOrDefault(coin => coin != null && coin != other);

    static BaseItemView ItemViewOf(View view)
    {
        for (var v = view; v != null; v = v.Parent as View)
            if (v is BaseItemView item) return item;
        return null;
    }

    bool Say(string message)
    {
        if (message != null) _out.WriteLine(message);
        return true;
    }

    // `tap notification <id>`: the shade sends the notification's content intent
    bool TapNotification(string id)
    {
        Notification notification = null;
        lock (Device.Notifications)
            if (!int.TryParse(id, out var n) || !Device.Notifications.TryGetValue(n, out notification)) return Say($"no notification {id}");
        notification.ContentIntent.Send();
        return true;
    }

    static long ItemId(AdapterView list, int position) =>
        list is ListView { Adapter: { } adapter } && position < adapter.Count ? adapter.GetItemId(position) : position;

    static string Swipe(ViewPager pager, int position)
    {
        pager.Swipe(position);
        return null;
    }

    // `start`: an intent naming an activity of the app, as another app or a notification would send it
    bool StartIntent(string rest)
    {
        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return false;
        var type = typeof(CKApp).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0] && typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);
        if (type == null) return Say($"no activity '{parts[0]}' in the app");
        var intent = new Intent(Android.App.Application.Context, type);
        intent.AddFlags(ActivityFlags.NewTask);
        foreach (var extra in parts.Skip(1))
        {
            var eq = extra.IndexOf('=');
            if (eq <= 0) return Say($"extra '{extra}' is not key=value");
            var (key, value) = (extra[..eq], extra[(eq + 1)..]);
            if (int.TryParse(value, out var i)) intent.PutExtra(key, i);
            else if (bool.TryParse(value, out var b)) intent.PutExtra(key, b);
            else intent.PutExtra(key, value);
        }
        Android.App.Application.Context.StartActivity(intent);
        return true;
    }

    // `push`: what Google Play services hands the app's receiver: the message's fields as string extras
    static Intent PushIntent(string json)
    {
        var intent = new Intent("com.google.android.c2dm.intent.RECEIVE");
        using var doc = JsonDocument.Parse(json);
        foreach (var p in doc.RootElement.EnumerateObject())
            intent.PutExtra(p.Name, p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
        intent.PutExtra("from", "gcm");
        return intent;
    }

    void Settle() => Device.Drain(QuietMillis);

    // ---- finding views: the open dialog first (it is on top), then the activity's action bar and content

    IEnumerable<View> Roots()
    {
        if (Device.OpenDialog is { } dialog) yield return dialog.Window.DecorView;
        if (ActionBarView(CurrentActivity) is { } bar) yield return bar;
        if (CurrentActivity is { } activity) yield return activity.Window.DecorView;
    }

    // the action bar's custom view, unless it sits in the content already (in a Toolbar)
    static View ActionBarView(Activity activity) =>
        activity is AppCompatActivity { SupportActionBar.CustomView: { } bar } && bar.RootView != activity.Window.DecorView ? bar : null;

    // By id name, else by the text a shown view displays.
    public View Find(string nameOrText)
    {
        nameOrText = Unquote(nameOrText);
        _ids.TryGetValue(nameOrText.TrimStart('#'), out var id);
        foreach (var root in Roots())
        {
            var found = Walk(root).FirstOrDefault(v => id != 0 && v.Id == id)
                ?? Walk(root).FirstOrDefault(v => v is TextView t && string.Equals(t.Text, nameOrText, StringComparison.OrdinalIgnoreCase));
            if (found != null) return found;
        }
        return null;
    }

    // an item of the screen's options menu, by id name or title
    IMenuItem MenuItem(string nameOrTitle)
    {
        nameOrTitle = Unquote(nameOrTitle);
        _ids.TryGetValue(nameOrTitle, out var id);
        return Device.MenuItems.FirstOrDefault(i => (id != 0 && i.ItemId == id) || string.Equals(i.Title, nameOrTitle, StringComparison.OrdinalIgnoreCase));
    }

    static IEnumerable<View> Walk(View view)
    {
        if (view.Visibility != ViewStates.Visible) yield break;
        yield return view;
        if (view is ViewPager { Adapter: not null } pager)
        {
            if (pager.ShownPage is { } page)
                foreach (var v in Walk(page))
                    yield return v;
        }
        else if (view is ViewGroup group)
            for (int i = 0; i < group.ChildCount; i++)
                foreach (var v in Walk(group.GetChildAt(i)))
                    yield return v;
    }

    // ---- the screen

    public void PrintScreen()
    {
        var s = new StringBuilder();
        var activity = CurrentActivity;
        if (activity == null) s.AppendLine("== (no activity: the home screen)");
        else
        {
            var title = (activity as AppCompatActivity)?.SupportActionBar.Title;
            s.AppendLine("== " + activity.GetType().Name + (string.IsNullOrEmpty(title) ? "" : $" \"{title}\""));
            if (ActionBarView(activity) is { } bar) Tree(s, bar, 1);
            Children(s, activity.Window.DecorView, 1);
        }
        foreach (var item in Device.MenuItems)
            s.AppendLine($"-- menu \"{item.Title}\"" + (_idNames.TryGetValue(item.ItemId, out var itemName) ? " #" + itemName : ""));
        if (Device.OpenDialog is { } dialog)
        {
            s.AppendLine("-- dialog " + dialog.GetType().Name);
            Children(s, dialog.Window.DecorView, 1);
        }
        lock (Device.Toasts)
        {
            foreach (var toast in Device.Toasts.Skip(_shownToasts)) s.AppendLine($"-- toast: {toast}");
            _shownToasts = Device.Toasts.Count;
        }
        // what the app hands to another app (a browser, a mail app, the store ...): none of it is played here
        foreach (var intent in Device.ExternalIntents.Skip(_shownIntents)) s.AppendLine($"-- to another app: {intent}");
        _shownIntents = Device.ExternalIntents.Count;
        lock (Device.Notifications)
            foreach (var n in Device.Notifications.Where(n => !_shownNotifications.TryGetValue(n.Key, out var seen) || seen != n.Value).ToList())
            {
                s.AppendLine($"-- notification {n.Key}: {n.Value}");
                _shownNotifications[n.Key] = n.Value;
            }
        // the home screen's widget as the app last set it, when that changed: each label with its figure (drawn as a picture)
        if (AppWidgetManager.GetInstance(null).Views is { } widget
            && string.Join(", ", widget.Texts.Values.Zip(widget.Bitmaps.Values, (label, figure) => $"{label} {string.Concat(figure.DrawnText)}")) is var shown
            && shown != _shownWidget)
            s.AppendLine("-- widget: " + (_shownWidget = shown));
        _out.Write(s.ToString());
        _out.Flush();
    }

    void Children(StringBuilder s, View view, int depth)
    {
        if (view is ViewGroup group)
            for (int i = 0; i < group.ChildCount; i++) Tree(s, group.GetChildAt(i), depth);
    }

    void Tree(StringBuilder s, View view, int depth)
    {
        s.Append(' ', depth * 2).Append(view.GetType().Name);
        if (_idNames.TryGetValue(view.Id, out var name)) s.Append(" #").Append(name);
        if (view is TextView text) s.Append(" \"").Append(text.Text?.Replace("\n", "\\n")).Append('"');
        if (view is TextInputLayout { Error: { Length: > 0 } error }) s.Append(" error \"").Append(error).Append('"');
        if (view is ICheckable checkable) s.Append(checkable.Checked ? " [x]" : " [ ]");
        if (view is ViewPager { Adapter: { Count: > 0 } pages } pager) s.Append($" page {pager.CurrentItem + 1}/{pages.Count}");
        if (!view.Enabled) s.Append(" (disabled)");
        if (view.Visibility != ViewStates.Visible)
        {
            s.AppendLine(" (hidden)");
            return;
        }
        s.AppendLine();
        Children(s, view, depth + 1);
    }

    static (string, string) Split(string text)
    {
        var i = text.IndexOf(' ');
        return i < 0 ? (text, "") : (text[..i], text[(i + 1)..].Trim());
    }

    static string Unquote(string text) => text.Length >= 2 && text[0] == '"' && text[^1] == '"' ? text[1..^1] : text;
}
