/*
 * Shows a pie chart of spending by category for one period, with the period name and formatted
 * total in the middle and a category list below. It is set up in one of two modes. In the first it
 * gets ready-made items (single-month mode). In the second it gets a date interval and statistic
 * type, and loads the pie items, total and period name from the statistics service. In interval
 * mode, OnSaveInstanceState stores the type and the interval as JSON, and RestoreState reloads
 * everything from them in OnCreateView. Tapping a category opens SingleMonthStatActivity with its
 * name, amount and substatistics as parcelables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Droid.Intro;
using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;
using EvdeRen.Logic.Services;
using Data.Statistics;
using Evderen.Services.CommonLogic.Common;

namespace EvdeRen.Droid
{
    public class MonthFragment : AndroidX.Fragment.App.Fragment
    {
        private string _periodName;
        private string _totalAmount;
        private IEnumerable<CategoryPeriodStatistics> _dataItems;
        private MonthCategoriesListViewAdapter _adapter;
        private bool _singleMonthActivity;
        private StatisticType _statType;
        private DateInterval _dateInterval;
        /// <summary>
        /// Resolved when the instance is created, before either SetupData runs, because the
        /// interval path and RestoreState both call it.
        /// </summary>
        private IOldStatisticsService _statisticService = IoCContainer.Container.Resolve<IOldStatisticsService>();

        /// <summary>
        /// In single-month mode the items come from the caller, and only the mode flag is written
        /// to saved state.
        /// </summary>
        public static MonthFragment NewInstance(List<CategoryPeriodStatistics> dataItems, string periodName, decimal amount)
        {
            var fragment = new MonthFragment();
            fragment.SetupData(dataItems, periodName, amount);
            
            return fragment;
        }

        public static MonthFragment NewInstance(DateInterval dateInterval, StatisticType statType)
        {
            var fragment = new MonthFragment();
            fragment.SetupData(dateInterval, statType);
            return fragment;
        }
        
        public void SetupData(List<CategoryPeriodStatistics> dataItems, string periodName, decimal amount) {
            _dataItems = dataItems;
            _periodName = periodName;
            _totalAmount = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoney(amount);
            _singleMonthActivity = true;
        }
        
        private void SetupData(DateInterval dateInterval, StatisticType statType, bool singleMonthActivity = false)
        {
            _dateInterval = dateInterval;
            // _statType must be assigned before GetTotalAmount and GetPieStatistics run, because
            // both pass it to the service.
            _statType = statType;

            _periodName = GetPeriodName(dateInterval);
            _totalAmount = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoney(GetTotalAmount(dateInterval));
            _singleMonthActivity = singleMonthActivity;
            _dataItems = GetPieStatistics(dateInterval);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // These keys must match the ones read in RestoreState.
            outState.PutBoolean("pie_stat_state_single_activity", _singleMonthActivity);
            if (!_singleMonthActivity)
            {
                outState.PutInt("pie_stat_state_stat_type", (int)_statType);
                // The DateInterval is stored as a JSON string because Bundle has no slot for that
                // type.
                outState.PutString("pie_stat_state_date_interval", IoCContainer.Container.Resolve<IJsonSerializer>().SerializeObject(_dateInterval));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_month, container, false);

            var contentView = view.FindViewById<LinearLayout> (Resource.Id.layout_content);
            var monthPieView = view.FindViewById<PieView> (Resource.Id.month_pie_view);
            var monthList = view.FindViewById<ListView> (Resource.Id.month_list_view);
            var monthTitle = view.FindViewById<TextView>(Resource.Id.month_pie_title);
			var monthAmount = view.FindViewById<TextView>(Resource.Id.month_pie_sum);
            var monthPieViewLayout = view.FindViewById<RelativeLayout>(Resource.Id.month_pieview_layout);

            monthTitle.Typeface = monthAmount.Typeface = TypeFaces.GetTypeFace(Activity, "Roboto-Regular.ttf");

            // Once measured sizes exist after layout, this places the title at 43% and the total
            // at 51% of the pie layout height. A layout 400 px tall gives top margins of 172 and
            // 204 px.
            var globalLayoutListener = new GlobalLayoutListener();
            globalLayoutListener.GlobalLayout += () =>
            {

                var height = monthPieViewLayout.MeasuredHeight;
                var marginT = 0.43f * height;

				var monthTitleParams = new RelativeLayout.LayoutParams(monthTitle.MeasuredWidth, monthTitle.MeasuredHeight);            
                monthTitleParams.TopMargin = (int)marginT;
                monthTitle.LayoutParameters = monthTitleParams;

				var monthAmountParams = new RelativeLayout.LayoutParams(monthAmount.MeasuredWidth, monthAmount.MeasuredHeight);
                var marginT2 = 0.51f * height;
                monthAmountParams.TopMargin = (int)marginT2;
                monthAmount.LayoutParameters = monthAmountParams;

                // After one run the listener asks to be removed; the SDK check picks the
                // deprecated call on versions before 16.
                if ((int)Android.OS.Build.VERSION.SdkInt < 16)
                {
                    #pragma warning disable 618
                    monthPieViewLayout.ViewTreeObserver.RemoveGlobalOnLayoutListener(globalLayoutListener);
                    #pragma warning restore 618
                }
                else
                {
                    monthPieViewLayout.ViewTreeObserver.RemoveOnGlobalLayoutListener(globalLayoutListener);
                }
            };
            view.ViewTreeObserver.AddOnGlobalLayoutListener(globalLayoutListener);
            
            // This runs after the NewInstance setup, so saved values replace that setup when the
            // fragment is recreated with state.
            RestoreState(savedInstanceState);

            if (_singleMonthActivity)
            {
                // Single-month mode adds top padding equal to the margin dimension.
                contentView.SetPadding (0, (int)Resources.GetDimension (Resource.Dimension.margin), 0, 0);
            }

            // Null or empty items show the no-transactions message and hide the content, so no
            // adapter or click handler is attached in that case.
            if (_dataItems == null || (_dataItems != null && !_dataItems.Any()))
            {
                var textViewNoData = view.FindViewById<TextView> (Resource.Id.no_data);
                textViewNoData.Text = Text.Current.NoTransactions;
                textViewNoData.Visibility = ViewStates.Visible;
                contentView.Visibility = ViewStates.Gone;
            }
            else
            {
				monthTitle.Text = _periodName;
                monthAmount.Text = _totalAmount;

                monthPieView.SetData(_dataItems);

                _adapter = new MonthCategoriesListViewAdapter(Activity, _dataItems);
                monthList.Adapter = _adapter;
                monthList.ItemClick += OnListItemClick;
            }
            return view;
        }

        private IList<CategoryPeriodStatistics> GetPieStatistics(DateInterval interval)
        {
            return _statisticService.GetPieStatistic(interval, _statType);
        }

        private decimal GetTotalAmount(DateInterval interval)
        {
            return _statisticService.GetSpendingsAmount(interval, _statType);
        }

        private string GetPeriodName(DateInterval dateInterval)
        {
            var timePeriods = IoCContainer.Container.Resolve<ITimePeriodFilter>();
            if (timePeriods.IsCustomPeriodEnabled)
            {
                return timePeriods.CustomPeriodStartDateInclusive.ToShortDateString() + " - " + timePeriods.CustomPeriodEndDateInclusive.ToShortDateString();
            }
            
            return IoCContainer.Container.Resolve<IOldStatisticsService>().GetPeriodNameForPieStatistics(dateInterval);
        }

        private void RestoreState(Bundle savedInstanceState)
        {
            if (savedInstanceState != null)
            {
                _singleMonthActivity = savedInstanceState.GetBoolean("pie_stat_state_single_activity");
                if (!_singleMonthActivity)
                {
                    _statType = (StatisticType)savedInstanceState.GetInt("pie_stat_state_stat_type");
                    _dateInterval = IoCContainer.Container.Resolve<IJsonSerializer>().DeserializeObject<DateInterval>(savedInstanceState.GetString("pie_stat_state_date_interval"));
                    _periodName = GetPeriodName(_dateInterval);
                    _totalAmount = IoCContainer.Container.Resolve<ICurrencyService>().FormatMoney(GetTotalAmount(_dateInterval));
                    _dataItems = GetPieStatistics(_dateInterval);
                }
            }
        }

        private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // _adapter is set at this point, because the click handler is attached only in the
            // branch that creates it.
            var item = _adapter[e.Position]; 

            var subStat = item.SubStatistics;

            var intent = new Android.Content.Intent (Activity, typeof(SingleMonthStatActivity));
            intent.PutExtra ("statistic_month_substat_name", item.Name);
            // The amount travels as a double extra, and the substatistics as an IParcelable array
            // that ToCategoryList can turn back into a list.
            intent.PutExtra ("statistic_month_substat_total_amount", Convert.ToDouble(item.Amount));
            intent.PutExtra ("statistic_month_substat_array_of_parcelables", CategoryPeriodStatisticsParcelable.ToParcelableArray (subStat));
            Activity.StartActivity (intent);
        }
    }
}
