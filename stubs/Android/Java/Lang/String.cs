// Stand-in of the Android host (Mono.Android): Java.Lang.String and ICharSequence.
using System.Collections;

namespace Java.Lang;

/// <summary>
/// Enumeration only; Mono.Android's ICharSequence also declares Length and CharAt.
/// </summary>
public interface ICharSequence : IEnumerable<char>
{
}

public sealed class String : Object, ICharSequence
{
    readonly string _value;

    public String(string s) { _value = s ?? ""; }

    public override string ToString() => _value;
    public override bool Equals(object obj) => obj is String s && s._value == _value;
    public override int GetHashCode() => _value.GetHashCode();
    public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
