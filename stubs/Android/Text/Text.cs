// Stand-in for Android.Text (Mono.Android): spannable strings keep their text (spans are checked, nothing is drawn); Html.FromHtml keeps the text without tags.
using System.Collections;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text;

[Flags]
public enum InputTypes { Null = 0, ClassText = 1, TextFlagMultiLine = 131072 }

public enum SpanTypes { ExclusiveExclusive = 33 }

public interface ISpanned : Java.Lang.ICharSequence
{
}

public interface ISpannable : ISpanned
{
    void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
}

public class SpannableString : Java.Lang.Object, ISpannable
{
    readonly string _text;

    public SpannableString(string source) { _text = source ?? ""; }
    public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString()) { }

    public int Length() => _text.Length;

    /// <summary>
    /// Only checks the range and keeps no span, whereas Android stores the span on the text.
    /// </summary>
    public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
    {
        if (start < 0 || end > _text.Length || start > end)
            throw new IndexOutOfRangeException($"setSpan ({start} ... {end}) ends beyond length {_text.Length}");
    }

    public override string ToString() => _text;
    public IEnumerator<char> GetEnumerator() => _text.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class Html : Java.Lang.Object
{
    public static ISpanned FromHtml(string source)
    {
        var text = Regex.Replace(source ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, "<[^>]+>", "");
        return new SpannableString(WebUtility.HtmlDecode(text));
    }
}

public class TextChangedEventArgs : EventArgs
{
    public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
    {
        Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
    }

    public IEnumerable<char> Text { get; }
    public int Start { get; }
    public int BeforeCount { get; }
    public int AfterCount { get; }
}
