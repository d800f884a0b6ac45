/*
 * Names three toggle positions: left, middle and right.
 */
namespace EvdeRen.Droid.Premium
{
    public enum ToggleState
    {
        Left,
        Middle,
        Right
    }
}
