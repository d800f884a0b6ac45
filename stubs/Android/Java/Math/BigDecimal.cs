// Stand-in of the Android host (Mono.Android): Java.Math.BigDecimal parsed from its text.
using System.Globalization;

namespace Java.Math;

public class BigDecimal : Java.Lang.Object
{
    readonly decimal _value;

    public BigDecimal(string val) { _value = decimal.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture); }

    public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
}
