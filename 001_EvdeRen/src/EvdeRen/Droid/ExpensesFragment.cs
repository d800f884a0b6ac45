/*
 * Shows an expenses chart above a list of categories that can be selected one at a time. The list
 * adapter's first row stands for all expenses. Tapping a row marks it and redraws the chart with
 * one of two data sets: the shared all-expenses statistics, or one category's statistics for the
 * current month/year mode. The pager normally hands the all-expenses data in through
 * UpdateStatistics before the view is built. It is loaded from the statistics service only if it
 * is still missing. The options menu flips between month and year mode, which reloads the list and
 * resets the chart to all expenses.
 */
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using Data.Statistics;

namespace EvdeRen.Droid
{
    public class ExpensesFragment : BaseHistoryStatsFragment, IChartFragment
    {
        /// <summary>
        /// Cached all-expenses statistics shared with the other pages, reused by every all-expenses
        /// redraw.
        /// </summary>
        private EvdeRen.Logic.ColumnStats.ExpensesStatistics _expensesStatistics;
        private ChartView _chartView;
        private ListView _listView;
        private ExpensesListViewAdapter _adapter;

        public static ExpensesFragment NewInstance()
        {
            return new ExpensesFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before OnCreateView runs, so the adapter is first built in month mode.
            StatisticsType = StatisticType.Month;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.expensesFragment, container, false);
            _chartView = view.FindViewById<ChartView>(Resource.Id.historyChart);
            _listView = view.FindViewById<ListView>(Resource.Id.expensesList);
            _adapter = new ExpensesListViewAdapter(Activity, StatisticsType);
            _listView.Adapter = _adapter;
            _listView.ItemClick += OnListItemClick;

            // Draws the initial all-expenses line, matching row 0, which the adapter checks when
            // it is created.
            OnCategorySelected(null, null);
            ViewCompat.SetElevation(view, 50);
            return view;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.chart_type_icon)
            {
                if (StatisticsType == StatisticType.Month)
                {
                    StatisticsType = StatisticType.Year;
                    item.SetIcon(Resource.Drawable.stat_year);
                }
                else
                {
                    StatisticsType = StatisticType.Month;
                    item.SetIcon(Resource.Drawable.stat_month);
                }
                
                // Reloads the list for the new mode and resets the chart to all expenses, through
                // the override below.
                SwitchStatisticType(StatisticsType);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var adapter = (sender as ListView)?.Adapter as ExpensesListViewAdapter;
            if (adapter != null)
            {
                // Row 0 comes back from the adapter indexer with an empty uid and name, so tapping
                // it takes the all-expenses path in OnCategorySelected.
                var uid = adapter[e.Position].Uid;
                var name = adapter[e.Position].Name;
                adapter.ToggleLine(e.Position);

                OnCategorySelected(uid, name);
            }
        }

        public void UpdateStatistics(EvdeRen.Logic.ColumnStats.ExpensesStatistics expensesStatistics, EvdeRen.Logic.ColumnStats.ExpensesStatistics incomeStatistics)
        {
            _expensesStatistics = expensesStatistics;
        }

        public void UpdateChart()
        {}

        public void SwitchStatisticMode(StatisticType type)
        {
            StatisticsType = type;
        }

        private void OnCategorySelected(string uid, string name)
        {
            EvdeRen.Logic.ColumnStats.ExpensesStatistics statistic;

            // A null or empty uid means all expenses. That path ignores StatisticsType and reuses
            // the cached statistics.
            if (string.IsNullOrEmpty(uid))
            {
                if (_expensesStatistics == null)
                {
                    _expensesStatistics = IoCContainer.Container.Resolve<IOldStatisticsService>().GetAllExpensesStatistics();
                }
                statistic = _expensesStatistics;
            }
            else
            {
                statistic = StatisticsService.GetCategoryStatistics(uid, StatisticsType);
            }

            var title = string.IsNullOrEmpty(name) ? Text.Current.AllExpenses : name;
            _chartView.TitleWithText = true;
            _chartView.Title = title;
            _chartView.AddLine(statistic.Values, LineType.Expense, true, false);
        }

        public override void SwitchStatisticType(StatisticType type)
        {
            base.SwitchStatisticType(type);
            // The adapter exists only after OnCreateView, so a switch before that changes only the
            // base state.
            if (_adapter != null)
            {
                _adapter.UpdateData(StatisticsType);
                OnCategorySelected(null, null);
            }
        }
    }
}
