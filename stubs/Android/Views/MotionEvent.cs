// Stand-in for Android.Views.MotionEvent and KeyEvent (Mono.Android): plain event records, made by the phone or a test.
namespace Android.Views;

public sealed class MotionEvent : Java.Lang.Object
{
    float _x, _y;

    MotionEvent() { }

    public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
        new MotionEvent { Action = action, _x = x, _y = y, RawX = x, RawY = y };

    public MotionEventActions Action { get; set; }
    /// <summary>
    /// PointerCount is fixed at 1 here, unlike Android, which reports each pointer that is down.
    /// </summary>
    public int PointerCount => 1;
    public float RawX { get; private set; }
    public float RawY { get; private set; }
    public float GetX() => _x;
    public float GetY() => _y;
    public float GetX(int pointerIndex) => _x;
    public float GetY(int pointerIndex) => _y;
}

public class KeyEvent : Java.Lang.Object
{
    public KeyEvent(KeyEventActions action, Keycode code) { Action = action; }

    public KeyEventActions Action { get; }
}
