/*
 * Listener contract with a single parameterless OnTouch callback that returns nothing.
 */
namespace EvdeRen.Droid.Premium
{
    public interface IPitchPageTouchListener
    {
        void OnTouch();
    }
}
