/*
 * Shows the combined income and expenses chart together with the highest, average and lowest
 * income and expenses for one year. The pager normally supplies the statistics through
 * UpdateStatistics before the view is created. UpdateChart loads any that are still missing from
 * the statistics service, fills the six value fields for the current year and adds one chart line
 * per non-empty series. After that, each DateChanged event from the chart recomputes the six
 * values for the year of the new date, so the figures follow the chart rather than the clock.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using Data.Statistics;
using AndroidX.Core.View;
using AndroidX.Fragment.App;

namespace EvdeRen.Droid
{
    public class GeneralFragment : Fragment, IChartFragment
    {
        /// <summary>
        /// Value fields filled by UpdateMinAvgMaxStatistic. The title fields stay local to
        /// OnCreateView because their text is set only once.
        /// </summary>
        private TextView _maxIncomeValue;
        private TextView _averageIncomeValue;
        private TextView _minIncomeValue;
        private TextView _maxExpensesValue;
        private TextView _averageExpensesValue;
        private TextView _minExpensesValue;
        private EvdeRen.Logic.ColumnStats.ExpensesStatistics _incomeStatistics;
        private EvdeRen.Logic.ColumnStats.ExpensesStatistics _expensesStatistics;
        private ChartView _chartView;

        public static GeneralFragment NewInstance()
        {
            System.Console.WriteLine(" GeneralFragment :: NewInstance" );
            return new GeneralFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            System.Console.WriteLine(" GeneralFragment :: OnCreateView");
            var view = inflater.Inflate(Resource.Layout.generalFragment, container, false);
            _chartView = view.FindViewById<ChartView>(Resource.Id.historyChart);
            // Links chart navigation to the yearly figures through OnDateChanged.
            _chartView.DateChanged += OnDateChanged;

            var maxIncomeTitle = view.FindViewById<TextView>(Resource.Id.maxIncomeTitle);
            var averageIncomeTitle = view.FindViewById<TextView>(Resource.Id.averageIncomeTitle);
            var minIncomeTitle = view.FindViewById<TextView>(Resource.Id.minIncomeTitle);

            var maxExpensesTitle = view.FindViewById<TextView>(Resource.Id.maxExpensesTitle);
            var averageExpensesTitle = view.FindViewById<TextView>(Resource.Id.averageExpensesTitle);
            var minExpensesTitle = view.FindViewById<TextView>(Resource.Id.minExpensesTitle);

            maxIncomeTitle.Text = Text.Current.MaxIncome;
            averageIncomeTitle.Text = Text.Current.AverageIncome;
            minIncomeTitle.Text = Text.Current.MinIncome;

            maxExpensesTitle.Text = Text.Current.MaxExpenses;
            averageExpensesTitle.Text = Text.Current.AverageExpenses;
            minExpensesTitle.Text = Text.Current.MinExpenses;

            var robotoMedium = TypeFaces.GetTypeFace(Activity, "Roboto-Medium.ttf");
            // The chained assignment gives all three income titles the same medium face; the value
            // fields below get the regular face.
            averageIncomeTitle.Typeface = minIncomeTitle.Typeface = maxIncomeTitle.Typeface = robotoMedium;
            averageExpensesTitle.Typeface = minExpensesTitle.Typeface = maxExpensesTitle.Typeface  = robotoMedium;

            _maxIncomeValue = view.FindViewById<TextView>(Resource.Id.maxIncomeValue);
            _averageIncomeValue = view.FindViewById<TextView>(Resource.Id.averageIncomeValue);
            _minIncomeValue = view.FindViewById<TextView>(Resource.Id.minIncomeValue);

            _maxExpensesValue = view.FindViewById<TextView>(Resource.Id.maxExpensesValue);
            _averageExpensesValue = view.FindViewById<TextView>(Resource.Id.averageExpensesValue);
            _minExpensesValue = view.FindViewById<TextView>(Resource.Id.minExpensesValue);


            var robotoRegular = TypeFaces.GetTypeFace(Activity, "Roboto-Regular.ttf");
            _maxIncomeValue.Typeface = _averageIncomeValue.Typeface = _minIncomeValue.Typeface = robotoRegular;
            _maxExpensesValue.Typeface = _averageExpensesValue.Typeface = _minExpensesValue.Typeface = robotoRegular;

            ViewCompat.SetElevation(view, 50);

            // Must run after the six value fields are looked up, since UpdateChart fills them
            // through UpdateMinAvgMaxStatistic.
            UpdateChart();

            return view;
        }

        /// <summary>
        /// Requires both statistics fields to be non-null, which UpdateChart ensures before its
        /// first call. Each figure is formatted as money without a currency sign.
        /// </summary>
        private void UpdateMinAvgMaxStatistic(int year)
        {
            _maxIncomeValue.Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoneyWithoutCurrency(_incomeStatistics.GetMax(year));
            _averageIncomeValue.Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoneyWithoutCurrency(_incomeStatistics.GetAverage(year));
            _minIncomeValue.Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoneyWithoutCurrency(_incomeStatistics.GetMin(year));

            _maxExpensesValue.Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoneyWithoutCurrency(_expensesStatistics.GetMax(year));
            _averageExpensesValue.Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoneyWithoutCurrency(_expensesStatistics.GetAverage(year));
            _minExpensesValue.Text = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoneyWithoutCurrency(_expensesStatistics.GetMin(year));
        }

        /// <summary>
        /// Only stores the references; nothing is redrawn until UpdateChart runs, which
        /// OnCreateView does.
        /// </summary>
        public void UpdateStatistics(EvdeRen.Logic.ColumnStats.ExpensesStatistics expensesStatistics, EvdeRen.Logic.ColumnStats.ExpensesStatistics incomeStatistics)
        {
            _incomeStatistics = incomeStatistics;
            _expensesStatistics = expensesStatistics;
        }

        public void UpdateChart()
        {
            System.Console.WriteLine(" GeneralFragment :: UpdateChart");
            // Loads from the service only what the pager did not supply, so one series may come
            // from UpdateStatistics and the other from here.
            if (_incomeStatistics == null)
            {
                _incomeStatistics = IoCContainer.Container.Resolve<IOldStatisticsService>().GetAllIncomesStatistics();
            }

            if (_expensesStatistics == null)
            {
                _expensesStatistics = IoCContainer.Container.Resolve<IOldStatisticsService>().GetAllExpensesStatistics();
            }

            // The initial figures use the current calendar year; later ones come from
            // OnDateChanged.
            UpdateMinAvgMaxStatistic(DateTime.Now.Year);

            if (_incomeStatistics.Values.Count != 0)
            {
                // Empty series are skipped, so no empty line is drawn.
                _chartView.AddLine(_incomeStatistics.Values, LineType.Income, true, fitByYear: false);
            }

            if (_expensesStatistics.Values.Count != 0)
            {
                // The third argument is true only for the first line added: the income line when
                // it has values, otherwise the expenses line. For example, with no income data the
                // expenses call passes true.
                _chartView.AddLine(_expensesStatistics.Values, LineType.Expense, _incomeStatistics.Values.Count == 0, fitByYear: false);
            }
        }

        private void OnDateChanged(DateTime date)
        {
            // Only the year of the chart date matters; the chart lines are left unchanged.
            UpdateMinAvgMaxStatistic(date.Year);
        }

        public void SwitchStatisticType(StatisticType type)
        {
            System.Console.WriteLine("No need implementation");
        }
    }
}
