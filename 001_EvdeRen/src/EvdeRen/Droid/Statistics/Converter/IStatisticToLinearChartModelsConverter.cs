/*
 * Contract turning a sequence of Statistic items into LinearChartModel lists, with a separate
 * conversion for volume charts.
 */
namespace EvdeRen.Droid.Statistics.Converter
{
    using global::Logic.Statistics;
    using System.Collections.Generic;
    using Models;

    public interface IStatisticToLinearChartModelsConverter
    {
        List<LinearChartModel> Convert(IEnumerable<Statistic> statisticList);

        List<LinearChartModel> ConvertForVolumeChart(IEnumerable<Statistic> statisticList);
    }
}
