/*
 * Immutable red-green-blue color. ToString gives a hex string, e.g. (255,128,0) becomes #FF8000.
 */
namespace EvdeRen.Data.Common
{
    public class Color
    {
        public Color(int r, int g, int b)
        {
            Red = r;
            Green = g;
            Blue = b;
        }

        public int Red { get; }
        public int Green { get; }
        public int Blue { get; }

        public override string ToString()
        {
            return $"#{Red:X2}{Green:X2}{Blue:X2}";
        }
    }
}
