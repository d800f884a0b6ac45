/*
 * Forwards each global layout callback to the GlobalLayout delegate, which defaults to a no-op.
 */
using Java.Lang;
using System;

namespace EvdeRen.Droid;

public class GlobalLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
{
    public Action GlobalLayout = () => { };

    public void OnGlobalLayout()
    {
        GlobalLayout();
    }
}
