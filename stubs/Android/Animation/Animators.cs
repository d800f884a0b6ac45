// Stand-in for Android.Animation (Mono.Android): no time passes here, so Start jumps to the end value and raises the listeners at once.
using System.Reflection;
using Android.Content;

namespace Android.Animation;

public interface ITimeInterpolator
{
    float GetInterpolation(float input);
}

public abstract class Animator : Java.Lang.Object, Java.Lang.ICloneable
{
    public event EventHandler AnimationStart;
    public event EventHandler AnimationEnd;

    public bool IsRunning { get; private set; }
    public Java.Lang.Object Target { get; private set; }

    /// <summary>
    /// The interpolator is ignored in this stub, unlike Android, where it shapes how elapsed time
    /// maps to the animated fraction.
    /// </summary>
    public virtual void SetInterpolator(ITimeInterpolator value) { }
    public virtual void SetTarget(Java.Lang.Object target) => Target = target;

    public void Start()
    {
        IsRunning = true;
        AnimationStart?.Invoke(this, EventArgs.Empty);
        RunToEnd();
        End();
    }

    /// <summary>
    /// When the animator is not running, End does nothing in this stub, unlike Android's
    /// ValueAnimator, whose end() on an animator that has not started first starts it, sets the end
    /// value and raises both start and end.
    /// </summary>
    public void End()
    {
        if (!IsRunning) return;
        IsRunning = false;
        AnimationEnd?.Invoke(this, EventArgs.Empty);
    }

    internal virtual void RunToEnd() { }
}

public class ValueAnimator : Animator
{
    readonly List<IAnimatorUpdateListener> _listeners = new();
    protected float[] Values = Array.Empty<float>();

    public event EventHandler<AnimatorUpdateEventArgs> Update;

    public Java.Lang.Object AnimatedValue { get; private set; }

    public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { Values = values };

    /// <summary>
    /// The duration is ignored in this stub, unlike Android, which stores it and spreads the frames
    /// over that time.
    /// </summary>
    public Animator SetDuration(long duration) => this;

    public void AddUpdateListener(IAnimatorUpdateListener listener) => _listeners.Add(listener);

    internal override void RunToEnd()
    {
        if (Values.Length == 0) return;
        // the first frame at the start value, the last at the end value
        foreach (var v in new[] { Values[0], Values[^1] })
        {
            AnimatedValue = v;
            Apply(v);
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            foreach (var l in _listeners.ToArray()) l.OnAnimationUpdate(this);
        }
    }

    internal virtual void Apply(float value) { }

    public interface IAnimatorUpdateListener
    {
        void OnAnimationUpdate(ValueAnimator animation);
    }

    public class AnimatorUpdateEventArgs : EventArgs
    {
        public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
        public ValueAnimator Animation { get; }
    }
}

public sealed class ObjectAnimator : ValueAnimator
{
    string _property;

    public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
    {
        var a = new ObjectAnimator { _property = propertyName, Values = values };
        a.SetTarget(target);
        return a;
    }

    public new ObjectAnimator SetDuration(long duration) => this;

    // sets the target's property (alpha, translationX, scaleY ...) through its setter, as the platform does
    internal override void Apply(float value)
    {
        if (Target == null || string.IsNullOrEmpty(_property)) return;
        var name = char.ToUpperInvariant(_property[0]) + _property.Substring(1);
        var type = Target.GetType();
        var prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        if (prop != null && prop.CanWrite && prop.PropertyType == typeof(float)) { prop.SetValue(Target, value); return; }
        type.GetMethod("Set" + name, new[] { typeof(float) })?.Invoke(Target, new object[] { value });
    }
}

public class AnimatorInflater : Java.Lang.Object
{
    // the animator files are not read: an animator with no values that still raises its start and end
    public static Animator LoadAnimator(Context context, int id) => new ValueAnimator();
}
