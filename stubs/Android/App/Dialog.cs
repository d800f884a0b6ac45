// Stand-in of the Android host (Mono.Android): Dialog, AlertDialog, ProgressDialog and DatePickerDialog. A shown dialog is
// recorded on the stand-in device (Android.Host.Device.Dialogs); the phone reads its views and presses its buttons by text.
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace Android.App;

public class Dialog : Java.Lang.Object, IDialogInterface
{
    Window _window;
    bool _cancelable = true;

    public Dialog(Context context) { Context = context; }
    /// <summary>
    /// The theme resource is ignored in this stub, unlike Android, which styles the dialog with it.
    /// </summary>
    public Dialog(Context context, int themeResId) : this(context) { }

    public Context Context { get; }
    public Window Window => _window ??= new Window(Context);
    public bool IsShowing { get; private set; }

    public event EventHandler DismissEvent;
    public event EventHandler CancelEvent;

    public T FindViewById<T>(int id) where T : View => Window.FindViewById(id) as T;

    public void SetCancelable(bool flag) => _cancelable = flag;
    /// <summary>
    /// This stub ignores the flag, unlike Android, where it decides whether a touch outside the
    /// dialog cancels it.
    /// </summary>
    public void SetCanceledOnTouchOutside(bool cancel) { }

    public void Show()
    {
        if (IsShowing) return;
        IsShowing = true;
        OnShow();
        lock (Device.Dialogs)
        {
            Device.Dialogs.Remove(this);
            Device.Dialogs.Add(this);
        }
    }

    protected virtual void OnShow() { }

    public virtual void Dismiss()
    {
        if (!IsShowing) return;
        IsShowing = false;
        DismissEvent?.Invoke(this, EventArgs.Empty);
    }

    // Back pressed while the dialog is open: a cancelable dialog is cancelled (and dismissed).
    public void Cancel()
    {
        // A dialog that is not cancelable ignores Cancel in this stub, unlike Android, where
        // cancel() always raises the cancel event and dismisses; there the cancelable flag only
        // governs the back key and touches outside.
        if (!_cancelable || !IsShowing) return;
        CancelEvent?.Invoke(this, EventArgs.Empty);
        Dismiss();
    }

    // The phone's `dialog <button-text>`: clicks the dialog's view showing that text.
    internal virtual bool PressButton(string text)
    {
        var button = Window.DecorView.FindViewTraversal(v => v is TextView t && v.Visibility == ViewStates.Visible && string.Equals(t.Text, text, StringComparison.OrdinalIgnoreCase));
        return button != null && button.PerformClick();
    }
}

public class AlertDialog : Dialog
{
    protected AlertDialog(Context context) : base(context) { }
    protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

    public string Message { get; private set; }
    internal View CustomTitle { get; set; }
    internal View View { get; set; }

    TextView _messageView;

    public void SetMessage(string message)
    {
        Message = message;
        if (_messageView == null) return;
        _messageView.Text = message ?? "";
        _messageView.Visibility = message == null ? ViewStates.Gone : ViewStates.Visible;
    }

    public void SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());

    bool _built;

    protected override void OnShow()
    {
        if (_built) return;
        _built = true;
        var content = new LinearLayout(Context) { Orientation = Orientation.Vertical };
        if (CustomTitle != null) content.AddView(CustomTitle);
        _messageView = new TextView(Context) { Text = Message ?? "" };
        if (Message == null) _messageView.Visibility = ViewStates.Gone;
        content.AddView(_messageView);
        if (View != null) content.AddView(View);
        AddButtons(content);
        Window.SetContentView(content);
    }

    internal virtual void AddButtons(LinearLayout content) { }

    public class Builder : Java.Lang.Object
    {
        readonly Context _context;
        View _title, _view;

        public Builder(Context context) { _context = context; }

        public AlertDialog Create() => new(_context) { CustomTitle = _title, View = _view };
        public Builder SetCustomTitle(View customTitleView) { _title = customTitleView; return this; }
        public Builder SetView(View view) { _view = view; return this; }
    }
}

public class ProgressDialog : AlertDialog
{
    public ProgressDialog(Context context) : base(context) { }

    public bool Indeterminate { get; set; }
    public int Max { get; set; } = 100;
    public int Progress { get; set; }
    public ProgressDialogStyle Style { get; private set; }

    public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
}

public enum ProgressDialogStyle
{
    Spinner = 0,
    Horizontal = 1,
}

public class DatePickerDialog : AlertDialog, DatePicker.IOnDateChangedListener
{
    readonly EventHandler<DateSetEventArgs> _callBack;
    readonly IOnDateSetListener _listener;

    public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
        : this(context, 0, callBack, year, monthOfYear, dayOfMonth) { }

    public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
        : base(context, theme)
    {
        _callBack = callBack;
        DatePicker = NewPicker(context, year, monthOfYear, dayOfMonth);
    }

    public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
        : base(context, themeResId)
    {
        _listener = listener;
        DatePicker = NewPicker(context, year, monthOfYear, dayOfMonth);
    }

    DatePicker NewPicker(Context context, int year, int month, int day)
    {
        var picker = new DatePicker(context);
        picker.Init(year, month, day, this);
        View = picker;
        return picker;
    }

    public DatePicker DatePicker { get; }

    public virtual void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth) { }

    public virtual void OnClick(IDialogInterface dialog, int which)
    {
        if (which != (int)DialogButtonType.Positive) return;
        var p = DatePicker;
        _listener?.OnDateSet(p, p.Year, p.Month, p.DayOfMonth);
        _callBack?.Invoke(this, new DateSetEventArgs(p.Year, p.Month, p.DayOfMonth));
    }

    internal override void AddButtons(LinearLayout content)
    {
        foreach (var (text, which) in new[] { ("OK", DialogButtonType.Positive), ("Cancel", DialogButtonType.Negative) })
        {
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) =>
            {
                OnClick(this, (int)which);
                // Both buttons only dismiss here, so the Cancel button never raises CancelEvent,
                // unlike Android's DatePickerDialog, which cancels the dialog from its negative
                // button.
                Dismiss();
            };
            content.AddView(button);
        }
    }

    public class DateSetEventArgs : EventArgs
    {
        public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }

        public int Year { get; }
        public int MonthOfYear { get; }
        public int DayOfMonth { get; }
        public DateTime Date => new(Year, MonthOfYear + 1, DayOfMonth);
    }

    public interface IOnDateSetListener
    {
        void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
    }
}
