// Stand-in for AndroidX.Core (ContextCompat, FileProvider, GravityCompat, ViewCompat).
using Android.Content;
using Android.Content.PM;
using Android.Views;

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
    }

    public class FileProvider : Java.Lang.Object
    {
        // a content: link in place of the file's path, as the app's provider would give it to another app
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/" + System.IO.Path.GetFileName(file.AbsolutePath));
    }
}

namespace AndroidX.Core.View
{
    public sealed class GravityCompat : Java.Lang.Object
    {
        public const int Start = 8388611;
    }

    public class ViewCompat : Java.Lang.Object
    {
        public static void SetElevation(Android.Views.View view, float elevation) { }
    }
}
