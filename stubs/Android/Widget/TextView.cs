// Stand-in for Android.Widget.TextView and its kin (EditText, Button, CompoundButton, CheckBox, RadioButton) of Mono.Android: text and checked state kept, changes raise their events.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;


namespace Android.Widget;

public class TextView : View
{
    string _text = "";
    Java.Lang.ICharSequence _formatted;

    public TextView(Context context) : base(context) { }
    public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { ReadAttributes(attrs); }
    public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { ReadAttributes(attrs); }
    protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    void ReadAttributes(IAttributeSet attrs)
    {
        _text = XmlAttributeSet.Text(attrs, "text") ?? "";
        Hint = XmlAttributeSet.Text(attrs, "hint");
    }

    public event EventHandler<TextChangedEventArgs> TextChanged;
    public event EventHandler<EditorActionEventArgs> EditorAction;

    public string Text
    {
        get => _text;
        set => SetText(value, null, null);
    }

    public Java.Lang.ICharSequence TextFormatted
    {
        get => _formatted ?? new Java.Lang.String(_text);
        set => SetText(value?.ToString(), value, null);
    }

    public void SetText(string text, BufferType type) => SetText(text, null, type);
    public void SetText(Java.Lang.ICharSequence text, BufferType type) => SetText(text?.ToString(), text, type);

    void SetText(string text, Java.Lang.ICharSequence formatted, BufferType type)
    {
        text ??= "";
        var before = _text;
        _text = text;
        _formatted = formatted;
        SelectionStart = SelectionEnd = text.Length;
        // The event fires only when the text differs; Android notifies its text watchers on every
        // setText, even with the same text.
        if (before != text) TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
    }

    public string Hint { get; set; }
    public Typeface Typeface { get; set; }
    public GravityFlags Gravity { get; set; }
    public InputTypes InputType { get; set; }
    public int SelectionStart { get; protected set; }
    public int SelectionEnd { get; protected set; }
    public bool ShowSoftInputOnFocus { get; set; } = true;
    public int CompoundDrawablePadding { get; set; }
    public ActionMode.ICallback CustomSelectionActionModeCallback { get; set; }

    public int Length() => _text.Length;
    /// <summary>
    /// Most setters from here down to SetTextSize do nothing in this stub, while Android applies
    /// each to the shown text.
    /// </summary>
    public void SetAllCaps(bool allCaps) { }
    public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
    public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
    public void SetCursorVisible(bool visible) { }
    public void SetMaxLines(int maxLines) { }
    public void SetRawInputType(InputTypes type) => InputType = type;
    public void SetTextAppearance(Context context, int resId) { }
    public void SetTextColor(Color color) { }
    public void SetTextIsSelectable(bool selectable) { }
    public void SetTextSize(ComplexUnitType unit, float size) { }

    /// <summary>
    /// The style argument is dropped and only the typeface is kept; Android applies the style,
    /// synthesizing bold or italic if the typeface lacks it.
    /// </summary>
    public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

    public sealed class BufferType : Java.Lang.Object
    {
        BufferType() { }
        public static BufferType Normal { get; } = new();
        public static BufferType Spannable { get; } = new();
    }

    public class EditorActionEventArgs : EventArgs
    {
    }
}

public class EditText : TextView
{
    public EditText(Context context) : base(context) { }
    public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public void SetSelection(int index)
    {
        // Throws .NET's IndexOutOfRangeException, whereas Android throws
        // Java.Lang.IndexOutOfBoundsException.
        if (index < 0 || index > Length()) throw new IndexOutOfRangeException("setSelection(" + index + ") out of bounds");
        SelectionStart = SelectionEnd = index;
    }
}

public class Button : TextView
{
    public Button(Context context) : base(context) { }
    public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
}

public interface ICheckable
{
    bool Checked { get; set; }
    void Toggle();
}

public abstract class CompoundButton : Button, ICheckable
{
    bool _checked;

    protected CompoundButton(Context context) : base(context) { }
    protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { _checked = XmlAttributeSet.Raw(attrs, "checked") == "true"; }
    protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { _checked = XmlAttributeSet.Raw(attrs, "checked") == "true"; }

    public event EventHandler<CheckedChangeEventArgs> CheckedChange;

    public bool Checked
    {
        get => _checked;
        set
        {
            if (_checked == value) return;
            _checked = value;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
        }
    }

    public virtual void Toggle() => Checked = !Checked;

    public override bool PerformClick()
    {
        Toggle();
        base.PerformClick();
        return true;
    }

    public class CheckedChangeEventArgs : EventArgs
    {
        public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
        public bool IsChecked { get; }
    }
}

public class CheckBox : CompoundButton
{
    public CheckBox(Context context) : base(context) { }
    public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class RadioButton : CompoundButton
{
    public RadioButton(Context context) : base(context) { }
    public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

    // a checked radio button stays checked when clicked again
    public override void Toggle()
    {
        if (!Checked) Checked = true;
    }
}
