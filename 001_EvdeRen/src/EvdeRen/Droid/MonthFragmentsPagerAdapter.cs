/*
 * Pages one MonthFragment per date interval, each loading its own statistics with the statistic
 * type fixed at construction; Count follows the list passed in, which is kept by reference.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Data.Statistics;
using Evderen.Services.CommonLogic.Common;

namespace EvdeRen.Droid
{
    public class MonthFragmentsPagerAdapter : FragmentStatePagerAdapter
    {
        private StatisticType _statType;

        public MonthFragmentsPagerAdapter (FragmentManager fm, StatisticType statType, List<DateInterval> items) : base (fm)
        {
            _statType = statType;
            Items = items;
        }

        private IList<DateInterval> Items;

        public override int Count
        {
            get { return Items.Count; }
        }

        public override Fragment GetItem (int position)
        {
            return MonthFragment.NewInstance (Items[position], _statType);
        }
    }
}
