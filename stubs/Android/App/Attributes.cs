// Stand-in of the Android host (Mono.Android): the manifest attributes of components; the stand-in device reads
// [BroadcastReceiver]/[IntentFilter] to route broadcasts and [Activity] for launch modes.
using Android.Content.PM;
using Android.Views;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class ActivityAttribute : Attribute
{
    public ConfigChanges ConfigurationChanges { get; set; }
    public bool Exported { get; set; }
    public string Icon { get; set; }
    public string Label { get; set; }
    public LaunchMode LaunchMode { get; set; }
    public bool MainLauncher { get; set; }
    public string Name { get; set; }
    public Type ParentActivity { get; set; }
    public ScreenOrientation ScreenOrientation { get; set; }
    public string Theme { get; set; }
    public SoftInput WindowSoftInputMode { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class ApplicationAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class BroadcastReceiverAttribute : Attribute
{
    public bool Enabled { get; set; }
    public bool Exported { get; set; }
    public string Label { get; set; }
    public string Name { get; set; }
    public string Permission { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class ServiceAttribute : Attribute
{
    public bool Exported { get; set; }
    public string Name { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
public sealed class IntentFilterAttribute : Attribute
{
    public IntentFilterAttribute(string[] actions) { Actions = actions; }

    public string[] Actions { get; }
    public string[] Categories { get; set; }
    public string DataScheme { get; set; }
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
public sealed class MetaDataAttribute : Attribute
{
    public MetaDataAttribute(string name) { Name = name; }

    public string Name { get; }
    public string Resource { get; set; }
    public string Value { get; set; }
}
