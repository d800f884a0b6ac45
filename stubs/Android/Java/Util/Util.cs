// Stand-in of the Android host (Mono.Android): Java.Util.Calendar (local time) and Locale (the machine's culture).
using System.Globalization;

namespace Java.Util;

public sealed class Calendar : Java.Lang.Object
{
    DateTime _local = DateTime.Now;

    Calendar() { }

    public static Calendar Instance => new Calendar();

    public long TimeInMillis => new DateTimeOffset(DateTime.SpecifyKind(_local, DateTimeKind.Local)).ToUnixTimeMilliseconds();

    public void Set(int year, int month, int date, int hourOfDay, int minute, int second) =>
        _local = new DateTime(year, 1, 1, hourOfDay, minute, second, _local.Millisecond, DateTimeKind.Local).AddMonths(month).AddDays(date - 1);
}

public sealed class Locale : Java.Lang.Object
{
    readonly CultureInfo _culture;

    Locale(CultureInfo culture) { _culture = culture; }

    public static Locale Default => new(CultureInfo.CurrentCulture);

    /// <summary>
    /// The invariant culture, named iv, reports en here; a Java Locale has no invariant form.
    /// </summary>
    public string Language => _culture.TwoLetterISOLanguageName == "iv" ? "en" : _culture.TwoLetterISOLanguageName;
}
