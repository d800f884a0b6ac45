/*
 * Hosts the pie statistics screen with Expenses and Incomes buttons. Each press, and every
 * OnCreate, calls ShowStatistics. That method loads the available date intervals for the chosen
 * type and swaps in a MonthTabFragment opened at the last interval in the list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Data.Statistics;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Common;
using Text = EvdeRen.Data.Text;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.PieStatActivity", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(MainScreenActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class PieStatActivity : CustomActivity
    {
        private Button _expensesBtn;
        private Button _incomesBtn;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.pie_stat);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Text.Current.Statistics;

            _expensesBtn = FindViewById<Button>(Resource.Id.pie_stat_expenses_btn);
            _incomesBtn = FindViewById<Button>(Resource.Id.pie_stat_incomes_btn);
            _expensesBtn.Text = Text.Current.Expenses;
            _incomesBtn.Text = Text.Current.Incomes;
            _expensesBtn.Click += (sender, e) => ShowStatistics(StatisticType.Expenses);
            _incomesBtn.Click += (sender, e) => ShowStatistics(StatisticType.Incomes);

            ShowStatistics(StatisticType.Expenses);
        }

        private void ShowStatistics(StatisticType statisticType)
        {
            // The button for the type now shown is disabled, so it reads as the active tab and
            // cannot fire again for the same view.
            _expensesBtn.Enabled = statisticType != StatisticType.Expenses;
            _incomesBtn.Enabled = statisticType != StatisticType.Incomes;

            var statisticsService = IoCContainer.Container.Resolve<IOldStatisticsService>();
            List<DateInterval> intervals = (statisticType == StatisticType.Expenses
                ? statisticsService.GetAvailableIntervalsForExpenses()
                : statisticsService.GetAvailableIntervalsForIncome()).ToList();

            // The start index is the last interval, and Max keeps it at 0 when there are none. For
            // example, 5 intervals give index 4, and 0 intervals give 0 rather than -1.
            var fragment = MonthTabFragment.NewInstance(statisticType, intervals, System.Math.Max(intervals.Count - 1, 0));
            // Replace discards whatever fragment the container held, so switching types never
            // stacks fragments.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragment_container, fragment)
                .Commit();
        }
    }
}
