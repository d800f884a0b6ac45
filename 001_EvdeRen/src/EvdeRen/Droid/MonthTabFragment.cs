/*
 * Hosts a pager of per-interval month pages with a page indicator, opening on a given page index.
 * The setup values must be set before the view is created, because OnCreateView builds the pager
 * adapter from them under ChildFragmentManager. Each page change updates the stored index and
 * raises OnCurrentPageChanged with the new position. The indicator is hidden when there is only
 * one interval.
 */
using System;
using System.Collections.Generic;
using AndroidX.ViewPager.Widget;
using EvdeRen.Logic;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Data.Statistics;
using Evderen.Services.CommonLogic.Common;

namespace EvdeRen.Droid
{
    public class MonthTabFragment : AndroidX.Fragment.App.Fragment
    {
        private StatisticType _statisticsType;
        private List<DateInterval> _items;
        private int _currentPageIdnex;

        public static MonthTabFragment NewInstance (StatisticType statType, List<DateInterval> items, int index)
        {
            MonthTabFragment fragment = new MonthTabFragment();
            fragment.SetupData (statType, items, index);

            return fragment;
        }

        public void SetupData(StatisticType statType, List<DateInterval> items, int index)
        {
            _statisticsType = statType;
            _items = items;
            _currentPageIdnex = index;
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_monthpager, container, false);

            var pager = view.FindViewById<ViewPager> (Resource.Id.view_pager_fragments);
            pager.Adapter = new MonthFragmentsPagerAdapter(ChildFragmentManager, _statisticsType, _items);
            
            // Passing false jumps to the start page without animation.
            pager.SetCurrentItem (_currentPageIdnex, false);
            pager.PageSelected += (sender, e) => {
                _currentPageIdnex = e.Position;
                OnCurrentPageChanged (e.Position);
            };

            var circlePageIndicator = view.FindViewById<CircleIndicatorHeap>(Resource.Id.indicator);
            circlePageIndicator.SetViewPager (pager);

            circlePageIndicator.Visibility = _items.Count == 1 ? ViewStates.Invisible : ViewStates.Visible;

            return view;
        }

        public StatisticType GetMonthStatisticType() {
            return _statisticsType;
        }

        /// <summary>
        /// A no-op handler is set up front so the event can be raised without a null check.
        /// </summary>
        public event Action<int> OnCurrentPageChanged = (b) => {};
    }
}
