// Stand-in for Android.Views.Animations interpolators (Mono.Android).
using Android.Animation;

namespace Android.Views.Animations;

public interface IInterpolator : ITimeInterpolator
{
}

public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
{
    public float GetInterpolation(float input) => input * input;
}
