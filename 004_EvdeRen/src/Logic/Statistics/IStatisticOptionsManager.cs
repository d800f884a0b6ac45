/*
 * Holds chart and statistic display options: the chart type, the additional statistic type, the
 * period type, the statistic type and a detailed flag. It also holds settable reload callbacks for
 * statistics and the feed. UpdateByCategory derives options from a category, and PieChartAvalible
 * can only be read.
 */
using System;
using Data.Statistics;
using EvdeRen.Data;

namespace Logic.Statistics
{
    public interface IStatisticOptionsManager
    {
        Action ShouldReloadStatistics { get; set; }

        Action ShouldReloadFeed { get; set; }

        ChartType ChartType { get; set; }

        AdditionalStatisticType AdditionalStatisticType { get; set; }

        StatisticPeriodType StatisticPeriodType { get; set; }

        StatisticType StatisticType { get; set; }

        void UpdateByCategory(Category category);

        void Reset(bool silent);

        bool PieChartAvalible { get; }

        bool Detailed { get; set; }
    }
}
