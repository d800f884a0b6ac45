// Stand-in for AndroidX.Interpolator.View.Animation.FastOutSlowInInterpolator.
using Android.Views.Animations;

namespace AndroidX.Interpolator.View.Animation;

public class FastOutSlowInInterpolator : Java.Lang.Object, IInterpolator
{
    // the cubic-bezier(0.4, 0, 0.2, 1) curve, solved for x by bisection
    public float GetInterpolation(float input)
    {
        float lo = 0, hi = 1, t = input;
        for (int i = 0; i < 20; i++)
        {
            t = (lo + hi) / 2;
            if (Bezier(t, 0.4f, 0.2f) < input) lo = t; else hi = t;
        }
        return Bezier(t, 0f, 1f);
    }

    static float Bezier(float t, float p1, float p2) => 3 * (1 - t) * (1 - t) * t * p1 + 3 * (1 - t) * t * t * p2 + t * t * t;
}
