/*
 * Collects filter settings one setter at a time and turns them into an immutable Filter. Each
 * setter overwrites the earlier value, and nothing is checked until Build. Settings never set fall
 * back to empty lists for collections and to default values for the interval, period duration and
 * start date.
 */
using System;
using System.Collections.Generic;

using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Statistics
{
    public class FilterBuilder
    {
        private IEnumerable<string> expenseUIds;

        private IEnumerable<string> incomeUIds;

        private IEnumerable<string> accountUIds;

        private IEnumerable<string> goalUIds;

        private IEnumerable<string> tagNames;
        
        private DateInterval interval;

        private DurationOfPeriod periodDuration;

        private DateTime periodStartDate;

        public void SetExpenseUIds(IEnumerable<string> uids)
        {
            this.expenseUIds = uids;
        }

        public void SetIncomeUIds(IEnumerable<string> uids)
        {
            this.incomeUIds = uids;
        }

        public void SetAccountUIds(IEnumerable<string> uids)
        {
            this.accountUIds = uids;
        }

        public void SetGoalUIds(IEnumerable<string> uids)
        {
            this.goalUIds = uids;
        }

        /// <summary>
        /// The parameter is named uids, but it fills the tag names list.
        /// </summary>
        public void SetTagNames(IEnumerable<string> uids)
        {
            this.tagNames = uids;
        }

        public void SetInterval(DateInterval interval)
        {
            this.interval = interval;
        }

        public void SetPeriodDuration(DurationOfPeriod duration)
        {
            this.periodDuration = duration;
        }

        public void SetPeriodStartDate(DateTime date)
        {
            this.periodStartDate = date;
        }

        /// <summary>
        /// Every unset collection gets a fresh empty list on each call, so a reused builder never
        /// shares one empty list between Filters. Sequences passed to the setters are handed to the
        /// Filter as the same references.
        /// </summary>
        public Filter Build()
        {
            var finalExpenseUids = this.expenseUIds ?? new List<string>();
            var finalIncomeUids = this.incomeUIds ?? new List<string>();
            var finalAccountUids = this.accountUIds ?? new List<string>();
            var finalGoalUids = this.goalUIds ?? new List<string>();
            var finalTags = this.tagNames ?? new List<string>();

            return new Filter(
                    finalExpenseUids,
                    finalIncomeUids,
                    finalAccountUids,
                    finalGoalUids,
                    finalTags,
                    this.interval,
                    this.periodDuration,
                    this.periodStartDate);
        }
    }
}
