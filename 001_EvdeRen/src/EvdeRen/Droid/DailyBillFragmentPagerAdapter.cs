/*
 * Pager adapter that turns a list of dates into one DailyBillFragment per page. Each fragment
 * rebuilds its page from its date argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Fragment.App;

namespace EvdeRen.Droid
{
	public class DailyBillFragmentPagerAdapter : FragmentStatePagerAdapter
	{
		private List<DateTime> _dates;

		public DailyBillFragmentPagerAdapter (FragmentManager fm, IList<DateTime> dates) : base (fm)
		{
			_dates = dates.ToList();
		}

		public override int Count
		{
			get { return _dates.Count; }
		}

		public override Fragment GetItem (int position)
		{
			return DailyBillFragment.NewInstancse (_dates [position]);
		}
	}
}
