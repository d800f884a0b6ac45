/*
 * Reports whether an account filter or a custom time-period filter is active for a pie statistics
 * screen, by reading two injected filter objects. It exposes the selected account uids as a
 * filter, resets both filters together, and formats the custom period as a start-to-end date
 * title.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Logic.ScreenControllers;
using EvdeRen.Data;
using EvdeRen.Data.Budgets;

namespace EvdeRen.Logic.ScreenControllers
{
    public class PieStatisticScreenController : IPieStatisticScreenController
    {
        private IAccountFilter _accountFilter;
        private ITimePeriodFilter _timePeriodFilter;

        public bool IsFilterApplied
        {
            get { return _accountFilter.IsAccountFilterApplied || IsTimePeriodFilterApplied; }
        }

        public bool IsTimePeriodFilterApplied
        {
            get { return _timePeriodFilter.IsCustomPeriodEnabled; }
        }

        /// <summary>
        /// Null, not an empty sequence, means no account filter is applied. The Select is deferred,
        /// so SelectedAccounts is read again each time the result is enumerated.
        /// </summary>
        protected IEnumerable<string> UidsFilter
        {
            get
            {
                IEnumerable<string> result = null;

                if (_accountFilter.IsAccountFilterApplied)
                {
                    result = _accountFilter.SelectedAccounts.Select(c => c.Uid);
                }

                return result;
            }
        }

        public PieStatisticScreenController(IAccountFilter accountFilter, ITimePeriodFilter timeFilter)
        {
            _accountFilter = accountFilter;
            _timePeriodFilter = timeFilter;
        }

        public void ResetAllFilters()
        {
            _accountFilter.ResetAccountFilter();
            _timePeriodFilter.ResetTimePeriodFilter();
        }

        /// <summary>
        /// ToShortDateString formats both ends in the current culture's short date pattern. The
        /// start and end are joined by a spaced dash.
        /// </summary>
        private string GetPieTitleWithTimePeriodFilter()
        {
            return _timePeriodFilter.CustomPeriodStartDateInclusive.ToShortDateString()
                + " - "
                + _timePeriodFilter.CustomPeriodEndDateInclusive.ToShortDateString();
        }
    }
}
