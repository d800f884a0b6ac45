// Stand-in for Android.Widget.NumberPicker and DatePicker (Mono.Android): values kept; changes raise the picker's event or listener.
using Android.Content;
using Android.Util;

namespace Android.Widget;

public class NumberPicker : LinearLayout
{
    int _value;

    public NumberPicker(Context context) : base(context) { }
    public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public event EventHandler<ValueChangeEventArgs> ValueChanged;

    int _min, _max;

    // as on the platform, moving a bound brings the value inside it
    public int MinValue
    {
        get => _min;
        set { _min = value; if (_max < value) _max = value; _value = Math.Max(_value, value); }
    }

    public int MaxValue
    {
        get => _max;
        set { _max = value; if (_min > value) _min = value; _value = Math.Min(_value, value); }
    }

    public void SetDisplayedValues(string[] displayedValues) { }

    public int Value
    {
        get => _value;
        set => _value = Math.Clamp(value, _min, _max);
    }

    // the user turning the wheel to a value: the app hears of the change, as it does of a scroll on the platform
    public void Turn(int value)
    {
        var old = _value;
        Value = value;
        if (_value != old) ValueChanged?.Invoke(this, new ValueChangeEventArgs(_value));
    }

    public class ValueChangeEventArgs : EventArgs
    {
        public ValueChangeEventArgs(int newVal) { NewVal = newVal; }
        public int NewVal { get; }
    }
}

public class DatePicker : FrameLayout
{
    IOnDateChangedListener _listener;

    public DatePicker(Context context) : base(context) { }
    public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public int Year { get; private set; }
    public int Month { get; private set; }
    public int DayOfMonth { get; private set; }

    public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
    {
        Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth;
        _listener = onDateChangedListener;
    }

    public void UpdateDate(int year, int month, int dayOfMonth)
    {
        if (year == Year && month == Month && dayOfMonth == DayOfMonth) return;
        Year = year; Month = month; DayOfMonth = dayOfMonth;
        _listener?.OnDateChanged(this, year, month, dayOfMonth);
    }

    public interface IOnDateChangedListener
    {
        void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
    }
}
