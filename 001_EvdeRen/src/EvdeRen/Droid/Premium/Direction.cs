/*
 * Two-valued enum with explicit values: Left is 0 and Right is 1.
 */
namespace EvdeRen.Droid.Premium
{
    public enum Direction
    {
        Left = 0,
        Right = 1
    }
}
