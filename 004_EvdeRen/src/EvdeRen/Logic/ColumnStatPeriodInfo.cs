/*
 * Pairs a date interval with a column statistics period type value.
 */
using Evderen.Services.CommonLogic.Common;

namespace EvdeRen.Logic
{
    public class ColumnStatPeriodInfo
    {
        public DateInterval DateInterval { get; set; }
        public ColumnStatPeriodType NetStatType { get; set; }
    }
}
