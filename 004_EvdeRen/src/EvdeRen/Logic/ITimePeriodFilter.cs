/*
 * Declares a custom time period filter with inclusive start and end dates. The dates can be set
 * together or one at a time, and the filter has a reset and an enabled flag.
 */
using System;

namespace EvdeRen.Logic
{
    public interface ITimePeriodFilter
    {
        bool IsCustomPeriodEnabled { get; }

        DateTime CustomPeriodStartDateInclusive { get; }

        DateTime CustomPeriodEndDateInclusive { get; }

        void SetTimePeriodFilter(DateTime startDateInclusive, DateTime endDateInclusive);

        void SetTimePeriodFilterStartDate(DateTime startDateInclusive);

        void SetTimePeriodFilterEndDate(DateTime endDateInclusive);

        void ResetTimePeriodFilter();
    }
}
