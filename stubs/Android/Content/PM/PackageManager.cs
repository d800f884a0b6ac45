// Stand-in of the Android host (Mono.Android): PackageManager answering for the app itself (version and meta-data from
// its AndroidManifest.xml beside Resources/, activities from their [IntentFilter]s); no other app is installed.
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.Content.PM;

public sealed class PackageManager : Java.Lang.Object
{
    internal static readonly PackageManager Instance = new();

    static XElement Manifest()
    {
        var file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Device.ResourcesDir.TrimEnd('/', '\\')) ?? "", "AndroidManifest.xml");
        return File.Exists(file) ? XElement.Load(file) : null;
    }

    public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
    {
        if (packageName != Device.PackageName) throw new NameNotFoundException(packageName);
        // Without a manifest or its versionName, this stub reports "1.0"; Android gives null when
        // the manifest sets none.
        return new PackageInfo { VersionName = (string)Manifest()?.Attribute(LayoutInflater.AndroidNs + "versionName") ?? "1.0" };
    }

    public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
    {
        if (packageName != Device.PackageName) throw new NameNotFoundException(packageName);
        var info = new ApplicationInfo { MetaData = new Bundle() };
        foreach (var m in Manifest()?.Element("application")?.Elements("meta-data") ?? Enumerable.Empty<XElement>())
        {
            var value = (string)m.Attribute(LayoutInflater.AndroidNs + "value");
            info.MetaData.PutObject((string)m.Attribute(LayoutInflater.AndroidNs + "name"), int.TryParse(value, out var i) ? i : value);
        }
        return info;
    }

    /// <summary>
    /// Only the action is matched, and only against this app's activities; each ResolveInfo is
    /// empty. Android also matches category and data.
    /// </summary>
    public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
        Device.AppTypes()
            .Where(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
            .Select(t => new ResolveInfo())
            .ToList();

    public class NameNotFoundException : System.Exception
    {
        public NameNotFoundException(string name) : base(name) { }
    }
}

public class ApplicationInfo : Java.Lang.Object
{
    public Bundle MetaData { get; internal set; }
}

public class PackageInfo : Java.Lang.Object
{
    public string VersionName { get; internal set; }
}

public class ResolveInfo : Java.Lang.Object
{
}

[Flags]
public enum PackageInfoFlags
{
    Activities = 1,
    MetaData = 128,
    MatchDefaultOnly = 65536,
}

[Flags]
public enum ConfigChanges
{
    KeyboardHidden = 32,
    Orientation = 128,
    ScreenSize = 1024,
}

public enum LaunchMode
{
    Multiple = 0,
    SingleTop = 1,
    SingleTask = 2,
    SingleInstance = 3,
}

public enum Permission
{
    Denied = -1,
    Granted = 0,
}

public enum ScreenOrientation
{
    Unspecified = -1,
    Portrait = 1,
}
