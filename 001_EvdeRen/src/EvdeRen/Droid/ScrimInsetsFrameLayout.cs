/*
 * A FrameLayout subclass with only the JNI-handle and XML-inflation constructors, adding no
 * behaviour.
 */
namespace EvdeRen.Droid
{
    public class ScrimInsetsFrameLayout : FrameLayout
    {
        public ScrimInsetsFrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScrimInsetsFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

    }
}
