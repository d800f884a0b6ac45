/*
 * Produces per-period income statistics and a net-income series, which is income minus expenses
 * for each period. Both go through LoadStatistics with the same flags. The net series is sorted by
 * period start and can be extended with forecast points appended after the actual values.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Logic.ColumnStats;

namespace EvdeRen.Logic
{
    public partial class OldStatisticsService
    {
        public ExpensesStatistics GetAllIncomesStatistics()
        {
            var fullStats = LoadStatistics(
                di => _statisticsManager.GetAllIncomesStatistics(di, null), true, true);

            return new ExpensesStatistics { Values = fullStats.GetAll().ToList() };
        }

        public ExpensesStatistics GetNetIncomeStatistics(ForecastLength forecastBasis, ForecastLength forecastLength)
        {
            // Each period's value is incomes minus expenses, so 1000 in and 750 out gives 250, and
            // overspending gives a negative value.
            var stats = LoadStatistics(
                di => new OneValueStatistics
                {
                    Value = _statisticsManager.GetAllIncomesStatistics(di, null).Value
                            - _statisticsManager.GetAllExpensesStatistics(di, null).Value
                }, true, true);

            var values = stats.GetAll().OrderBy(s => s.PeriodStartDate).ToList();
            // A forecast is added only when both lengths fall numerically within Month1..Month36;
            // otherwise only actual periods are returned.
            if (IsForecastLength(forecastBasis) && IsForecastLength(forecastLength))
            {
                var forecast = GetNetIncomeForecast(stats.FullStats.OrderBy(s => s.PeriodStartDate).ToList(), forecastBasis, forecastLength);
                values.AddRange(forecast);
            }

            return new ExpensesStatistics { Values = values };
        }

        private static bool IsForecastLength(ForecastLength length)
        {
            // The check relies on the enum's numeric order, so any member declared between Month1
            // and Month36 counts.
            return length >= ForecastLength.Month1 && length <= ForecastLength.Month36;
        }
    }
}
