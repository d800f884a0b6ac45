/*
 * Pairs a percent value with the colour used to draw it.
 */
using EvdeRen.Data.Common;

namespace EvdeRen.Logic
{
    public class PieStatisticsValue
    {
        public decimal Percent { get; set; }

        public Color Color { get; set; }
    }
}
