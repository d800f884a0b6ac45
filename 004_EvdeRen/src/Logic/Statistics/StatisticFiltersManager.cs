/*
 * Keeps the current statistics selection (an optional interval, category ids and tag names) and
 * signals two reload callbacks when it changes. Most changes signal at once. The resets and
 * AddCategoryUId take a silent flag that suppresses the signal, and AddCategoryUId defaults to
 * silent. Adds ignore duplicates.
 */
using System;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;

namespace Logic.Statistics
{
    public class StatisticFiltersManager : IStatisticFiltersManager
    {
        /// <summary>
        /// Both callbacks start as empty lambdas so every method can invoke them without a null
        /// check.
        /// </summary>
        public Action ShouldReloadStatistics { get; set; } = () => { };
        public Action ShouldReloadFeed { get; set; } = () => { };

        private DateInterval? interval;

        private readonly List<string> categoryUIds = new List<string>();

        private readonly List<string> tagNames = new List<string>();

        public StatisticFiltersManager()
        {
            // Passing silent as true means no reload fires during construction, before any handler
            // is assigned.
            Reset(true);
        }

        public void Reset(bool silent)
        {
            interval = null;
            tagNames.Clear();
            categoryUIds.Clear();
            if (!silent)
            {
                ShouldReloadStatistics();
                ShouldReloadFeed();
            }
        }

        public void ResetCategories(bool silent)
        {
            categoryUIds.Clear();
            if (!silent)
            {
                ShouldReloadStatistics();
                ShouldReloadFeed();
            }
        }

        public void ResetTags(bool silent)
        {
            tagNames.Clear();
            if (!silent)
            {
                ShouldReloadStatistics();
                ShouldReloadFeed();
            }
        }

        /// <summary>
        /// Returns the live list, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<string> TagNames
        {
            get { return tagNames; }
        }
        
        public IEnumerable<string> CategoryUIds
        {
            get { return categoryUIds; }
        }

        public DateInterval? Interval
        {
            get { return interval; }
            // Signals both reloads on every assignment, even when the value is unchanged.
            set
            {
                interval = value;
                ShouldReloadStatistics();
                ShouldReloadFeed();
            }
        }

        /// <summary>
        /// Unlike AddTagName, this defaults to silent and does not signal unless the caller passes
        /// false.
        /// </summary>
        public void AddCategoryUId(string uid, bool silent = true)
        {
            if (!this.categoryUIds.Contains(uid))
            {
                this.categoryUIds.Add(uid);
            }
            if (!silent)
            {
                ShouldReloadStatistics();
                ShouldReloadFeed();
            }
        }

        public void RemoveCategoryUId(string uid)
        {
            // The reloads fire even when the uid was not in the list and nothing was removed.
            this.categoryUIds.Remove(uid);
            
            ShouldReloadStatistics();
            ShouldReloadFeed();
        }

        public void AddTagName(string name)
        {
            if (!this.tagNames.Contains(name))
            {
                this.tagNames.Add(name);
            }

            ShouldReloadStatistics();
            ShouldReloadFeed();
        }

        public void RemoveTagName(string name)
        {
            this.tagNames.Remove(name);

            ShouldReloadStatistics();
            ShouldReloadFeed();
        }
    }
}
