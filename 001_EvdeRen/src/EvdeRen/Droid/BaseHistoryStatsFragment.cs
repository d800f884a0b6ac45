/*
 * Base fragment for the history statistics screens. OnCreate gets the statistics service from the
 * IoC container and turns on the options menu. The menu then builds the stats-switch item, whose
 * icon follows the current StatisticsType.
 */
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Data.Statistics;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using EvdeRen.Data;

namespace EvdeRen.Droid
{
    public class BaseHistoryStatsFragment : Fragment
    {
        protected IOldStatisticsService StatisticsService;
        protected StatisticType StatisticsType;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StatisticsService = IoCContainer.Container.Resolve<IOldStatisticsService>();
			// Without this flag Android never calls OnCreateOptionsMenu for the fragment, so the
			// switch item would not appear.
			HasOptionsMenu = true;
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			inflater.Inflate (Resource.Menu.History, menu);
			menu.FindItem(Resource.Id.action_switch_stats).SetTitle(Text.Current.StatisticsModeSwitch);
			base.OnCreateOptionsMenu (menu, inflater);
		}

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            // Week or Month shows ic_calendar, and any other type shows ic_calendar_week.
            menu.FindItem(Resource.Id.action_switch_stats)
                .SetIcon(StatisticsType == StatisticType.Week || StatisticsType == StatisticType.Month
                    ? Resource.Drawable.ic_calendar 
                    : Resource.Drawable.ic_calendar_week);
            base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Only stores the new type. The icon changes the next time the menu is prepared.
        /// </summary>
        public virtual void SwitchStatisticType(StatisticType type)
        {
            StatisticsType = type;
        }
    }
}
