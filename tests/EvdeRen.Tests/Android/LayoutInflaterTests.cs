using Android.App;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xunit;

namespace EvdeRen.Tests.Android
{
    public class BadgeView : TextView
    {
        public BadgeView(Context context, IAttributeSet attrs) : base(context, attrs) { Attrs = attrs; }
        public IAttributeSet Attrs { get; }
    }

    [Collection("Android device")]
    public class LayoutInflaterTests : IDisposable
    {
        static class TestResource
        {
            public static class Id { public const int title = 1, badge = 2, ok = 3, rows = 4; }
            public static class Layout { public const int screen = 10, buttons = 11; }
            public static class String { public const int hello = 20; }
        }

        readonly string _dir = Path.Combine(Path.GetTempPath(), "evderen-layout-" + Guid.NewGuid().ToString("N"));
        readonly string _oldDir = Device.ResourcesDir;
        readonly Type _oldClass = Device.ResourceClass;

        public LayoutInflaterTests()
        {
            const string ns = "xmlns:android=\"http://schemas.android.com/apk/res/android\"";
            Directory.CreateDirectory(Path.Combine(_dir, "layout"));
            Directory.CreateDirectory(Path.Combine(_dir, "values"));
            File.WriteAllText(Path.Combine(_dir, "values", "strings.xml"), "<resources><string name=\"hello\">Hello</string></resources>");
            File.WriteAllText(Path.Combine(_dir, "layout", "screen.xml"), $@"<LinearLayout {ns} android:orientation=""vertical"">
  <TextView android:id=""@+id/title"" android:text=""@string/hello"" />
  <EvdeRen.Tests.Android.BadgeView android:id=""@+id/badge"" android:text=""3"" android:visibility=""gone"" />
  <include layout=""@layout/buttons"" />
  <ListView android:id=""@+id/rows"" />
</LinearLayout>");
            File.WriteAllText(Path.Combine(_dir, "layout", "buttons.xml"), $@"<merge {ns}><Button android:id=""@+id/ok"" android:text=""OK"" /></merge>");
            Device.Reset();
            Device.ResourcesDir = _dir;
            Device.ResourceClass = typeof(TestResource);
        }

        public void Dispose()
        {
            Device.ResourcesDir = _oldDir;
            Device.ResourceClass = _oldClass;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Inflate_BuildsTheTreeWithTheIdsTheCodeLooksUp()
        {
            var root = LayoutInflater.From(Application.Context).Inflate(TestResource.Layout.screen, null);

            Assert.Equal("Hello", root.FindViewById<TextView>(TestResource.Id.title).Text);
            var badge = root.FindViewById<BadgeView>(TestResource.Id.badge);
            Assert.NotNull(badge.Attrs);
            Assert.Equal(("3", ViewStates.Gone), (badge.Text, badge.Visibility));
            Assert.Same(root, root.FindViewById<Button>(TestResource.Id.ok).Parent);
            Assert.IsType<ListView>(root.FindViewById(TestResource.Id.rows));
        }
    }
}
