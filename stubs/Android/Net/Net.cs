// Stand-in of the Android host (Mono.Android): Android.Net (Uri as text; the phone counts as connected).
namespace Android.Net;

public sealed class Uri : Java.Lang.Object, OS.IParcelable
{
    readonly string _text;

    Uri(string text) { _text = text; }

    public static Uri Parse(string uriString) => new(uriString);
    public static Uri FromParts(string scheme, string ssp, string fragment) =>
        new(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));

    public override string ToString() => _text;
    public override bool Equals(object obj) => obj is Uri u && u._text == _text;
    public override int GetHashCode() => _text?.GetHashCode() ?? 0;

    int OS.IParcelable.DescribeContents() => 0;
    void OS.IParcelable.WriteToParcel(OS.Parcel dest, OS.ParcelableWriteFlags flags) => dest.WriteString(_text);

    public sealed class Builder : Java.Lang.Object
    {
        string _path = "";

        public Builder Path(string path) { _path = path; return this; }
        public Uri Build() => new(_path);
    }
}

public class ConnectivityManager : Java.Lang.Object
{
    /// <summary>
    /// Never null and always connected here, whereas Android gives null when no network is active
    /// and reports the network's real state.
    /// </summary>
    public NetworkInfo ActiveNetworkInfo { get; } = new();
}

public class NetworkInfo : Java.Lang.Object
{
    public bool IsConnected => true;
}
