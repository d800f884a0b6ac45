/*
 * Shows income history as a chart above an expandable list, and redraws the chart when a group is
 * chosen. OnCreateView wires the adapter and list events, then draws all-income statistics. A
 * group click expands only that group, toggles its line in the adapter and calls
 * OnCategorySelected. Positions 0 and 1 take the forecast path and draw net income or net worth;
 * any other selection draws one category's statistics, or the cached all-income statistics when no
 * uid is given. The options item switches between total and in-budget statistics, which resets the
 * list and chart.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using EvdeRen.Data;
using EvdeRen.Droid.Intro;
using EvdeRen.Logic;
using EvdeRen.Logic.ColumnStats;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Serialization;

namespace EvdeRen.Droid
{
    public class IncomesFragment : BaseHistoryStatsFragment, IChartFragment
    {
        /// <summary>
        /// Holds the all-income statistics. UpdateStatistics sets it, or OnCategorySelected fetches
        /// it on first need, and the value is then reused.
        /// </summary>
        private EvdeRen.Logic.ColumnStats.ExpensesStatistics _incomeStatistics;
        private ChartView _chartView;
        private ExpandableListView _listView;
        private IncomesDataAdapter _adapter;

        public static IncomesFragment NewInstance()
        {
            return new IncomesFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // OnCreate runs before OnCreateView, so the adapter built there starts with total
            // statistics.
            StatisticsType = global::Data.Statistics.StatisticType.Total;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_history_stats_incomes, container, false);

            _chartView = view.FindViewById<ChartView>(Resource.Id.chart);
            _listView = view.FindViewById<ExpandableListView>(Resource.Id.list);
            
            _adapter = new IncomesDataAdapter(Activity, StatisticsType);
            // The adapter reports forecast lengths and income type through this event, and the
            // handler redraws the chart with them.
            _adapter.ForecastValueChanged += OnForecastValueChanged;

            // Passing null removes the default expand/collapse indicator from the groups.
            _listView.SetGroupIndicator(null);
            _listView.SetAdapter(_adapter);
            _listView.GroupClick += OnListGroupClick;
            _listView.ChildClick += OnListChildClick;

            // Null uid and name with the default position -1 take the all-income path, so the
            // chart shows every income on first display.
            OnCategorySelected(null, null);
            ViewCompat.SetElevation(view, 50f);


            return view;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_showstats)
            {
                // The two statistic types alternate, and the icon changes to match the new type;
                // SwitchStatisticType then reloads the adapter and chart.
                if (StatisticsType == global::Data.Statistics.StatisticType.Total)
                {
                    StatisticsType = global::Data.Statistics.StatisticType.InBudgetOnly;
                    item.SetIcon(Resource.Drawable.ic_statistic_excluded_from_budget);
                }
                else
                {
                    StatisticsType = global::Data.Statistics.StatisticType.Total;
                    item.SetIcon(Resource.Drawable.ic_statistic_total);
                }
                SwitchStatisticType(StatisticsType);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void OnListChildClick(object sender, ExpandableListView.ChildClickEventArgs e)
        {
            Console.WriteLine(" ********** IncomesFragment :: OnListChildClick ********");
        }

        private void OnListGroupClick(object sender, ExpandableListView.GroupClickEventArgs e)
        {
            var listView = sender as ExpandableListView;
            // The tapped group is expanded and every other group collapsed, so at most one group
            // stays open after a click.
            listView.ExpandGroup(e.GroupPosition);
            for (int i = 0; i < _adapter.GroupCount; i++)
            {
                if (i != e.GroupPosition)
                {
                    listView.CollapseGroup(i);
                }
            }

            if (_adapter != null)
            {
                string uid = _adapter.GetHistoryItemAtIndex(e.GroupPosition).Uid;
                string name = _adapter.GetHistoryItemAtIndex(e.GroupPosition).Name;
                _adapter.ToggleLine(e.GroupPosition);
                // The position is passed on so that rows 0 and 1 go to the forecast chart instead
                // of a category lookup.
                OnCategorySelected(uid, name, e.GroupPosition);
            }
        }

        public void UpdateStatistics(ExpensesStatistics expensesStatistics, ExpensesStatistics incomeStatistics)
        {
            // Only incomeStatistics is stored. It replaces the cache that the no-uid path of
            // OnCategorySelected reads.
            _incomeStatistics = incomeStatistics;
        }

        private void OnForecastValueChanged(ForecastLength baseLength, ForecastLength length, IncomeType type)
        {
            // Any type other than NetIncome draws net worth.
            bool isNetIncomeType = type == IncomeType.NetIncome;
            var statistics = isNetIncomeType ? 
                StatisticsService.GetNetIncomeStatistics(baseLength, length) : 
                StatisticsService.GetNetWorthStatistics(baseLength, length);

            _chartView.TitleWithText = true;
            _chartView.Title = isNetIncomeType ? Text.Current.NetIncome : Text.Current.NetWorth;
            _chartView.AddLine(statistics.Values, LineType.Income, true, true);
        }

        private void OnCategorySelected(string uid, string name, int position = -1)
        {   
            // The default -1 and positions from 2 upward fall through to the category path below.
            if (position == 0 || position == 1)
            {
                OnForecastValueChanged(
                    _adapter.GetBaseLength(position),
                    _adapter.GetLength(position),
                    IncomesDataAdapter.GetTypeByPosition(position));
                return;
            }

            ExpensesStatistics expensesStatistics;
            if (string.IsNullOrEmpty(uid))
            {
                // The service is queried only while the cache is null. Once set, the value is
                // reused on every later no-uid call.
                _incomeStatistics = _incomeStatistics ??
                                    IoCContainer.Container.Resolve<IOldStatisticsService>().GetAllIncomesStatistics();
                expensesStatistics = _incomeStatistics;
            }
            else
            {
                expensesStatistics = StatisticsService.GetCategoryStatistics(uid, StatisticsType);
            }

            // A null or empty name falls back to the all-income title.
            string title = string.IsNullOrEmpty(name) ? Text.Current.AllIncome : name;

            _chartView.TitleWithText = true;
            _chartView.Title = title;
            _chartView.AddLine(expensesStatistics.Values, LineType.Income, true, false);
        }

        // Интерфейс IChartFragment
        public void UpdateChart()
        {
        }

        public override void SwitchStatisticType(global::Data.Statistics.StatisticType type)
        {
            base.SwitchStatisticType(type);

            // Groups 0 and 1 are collapsed before the adapter reloads for the new type, and the
            // chart then returns to all incomes.
            _listView.CollapseGroup(0);
            _listView.CollapseGroup(1);
            _adapter.UpdateData(StatisticsType);
            OnCategorySelected(null, null);
        }
    }
}
