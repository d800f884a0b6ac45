/*
 * One statistics result: an amount for a period, tied to a category or tag name when grouped.
 */
using Evderen.Services.CommonLogic.Common;

namespace Data.Statistics
{
    public class StatisticValueDBWrapper
    {
        public decimal Amount { get; set; }
        public DateInterval Period { get; set; }
        public string CategoryUid { get; set; }
        public string TagName { get; set; }
    }
}
