/*
 * Coordinates the statistics screen. It exposes the options manager and the filters manager, the
 * current period, the loaded statistics, and two events that signal changes to the statistics
 * filter and the feed filter. Reloading is offered both as a void call and as a Task that yields a
 * bool, and CancelReloading stops a reload in progress. GetFeedFilter builds the filter used for
 * the feed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Statistics
{
    public interface IStatisticsController
    {
        event Action StatisticsFilterChanged;

        event Action FeedFilterChanged;

        IEnumerable<Statistic> CurrentStatistics { get; } 

        DurationOfPeriod DurationOfPeriod { get; }

        IStatisticOptionsManager OptionsManager { get; }

        IStatisticFiltersManager FiltersManager { get; }

        DateInterval CurrentPeriod { get; set; }

        bool TagStatisticAvailable { get; }

        void ReloadStatistics();

        void CancelReloading();

        /// <summary>
        /// Reset all filters except period. Period remains current.
        /// </summary>
        void ToDefault();

        /// <summary>
        /// Same reset as ToDefault, with a category UId passed along.
        /// </summary>
        void ToDefaultWithCategory(string categoryUid);

        /// <summary>
        /// Lets callers raise StatisticsFilterChanged and FeedFilterChanged from outside the
        /// implementing class.
        /// </summary>
        void InvokeStatisticsFilterChanged();

        void InvokeFeedFilterChanged();

        Task<bool> ReloadStatisticsAsync();

        FeedFilter GetFeedFilter();
    }
}
