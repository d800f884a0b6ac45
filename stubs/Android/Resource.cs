// Stand-in of the Android host (Mono.Android): the framework's own resource ids and manifest permission names.
namespace Android;

public sealed class Resource : Java.Lang.Object
{
    public sealed class Attribute : Java.Lang.Object
    {
        public const int StateChecked = 16842912;
    }

    public sealed class Id : Java.Lang.Object
    {
        public const int SelectAll = 16908319;
        public const int Cut = 16908320;
        public const int Copy = 16908321;
        public const int Home = 16908332;
    }

    public sealed class Layout : Java.Lang.Object
    {
        public const int SimpleListItem1 = 17367043;
    }
}

public sealed class Manifest : Java.Lang.Object
{
    public sealed class Permission : Java.Lang.Object
    {
        public const string ReadSms = "android.permission.READ_SMS";
        public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
    }
}
