/*
 * Builds the daily bill screens. DailyBillActivity asks the statistics service for the dates that
 * have bills and hands them to a pager whose pages are DailyBillFragment instances. It also adds a
 * circle indicator and an empty-state label. Each fragment carries its date as year, month and day
 * in its arguments and rebuilds the date in OnCreate. OnCreateView then fetches that day's
 * statistics to fill the total, the income and expense row, and the transaction list. Colours and
 * visibility follow the sign and presence of the amounts.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace EvdeRen.Droid
{
	[Activity (Name = "com.torrovan.evderen.material.DailyBillActivity",
		Theme = "@style/ThemeLight",
		LaunchMode = LaunchMode.SingleTop,
		ParentActivity = typeof(MainScreenActivity),
		ScreenOrientation = ScreenOrientation.Portrait
		)]
	[MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
	public class DailyBillActivity : CustomActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView (Resource.Layout.dailybill);
			var toolbar = this.FindViewById<Toolbar> (Resource.Id.toolbar);
			this.SetSupportActionBar (toolbar);
			this.SupportActionBar.Title = Text.Current.SpendingsForDay;
			this.SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			var pager = this.FindViewById<ViewPager> (Resource.Id.dailyBillPager);
			var availableDates = IoCContainer.Container.Resolve<IOldStatisticsService> ().GetAvailableDatesForDailyBills();
			pager.Adapter = new DailyBillFragmentPagerAdapter (this.SupportFragmentManager,  availableDates);
			// Opens on the last date in the list, jumping there without animation. With three
			// dates this is position 2.
			pager.SetCurrentItem (availableDates.Count - 1, false);

			var indicator = this.FindViewById<CircleIndicatorHeap> (Resource.Id.dailyBillCircleIndicator);
			indicator.SetViewPager (pager);
			// The dots are hidden when there are zero or one pages, since there is nothing to
			// swipe between.
			indicator.Visibility = availableDates.Count < 2 ? ViewStates.Invisible : ViewStates.Visible;

			var noTransactionsView = this.FindViewById<TextView> (Resource.Id.noTransactionsTextView);
			noTransactionsView.Text = Text.Current.NoTransactions;
			// Shown only when no date has a bill, in which case the pager has no pages.
			noTransactionsView.Visibility = availableDates.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
		}
	}

	public class DailyBillFragment : Fragment
	{
		private DateTime _date;

		/// <summary>
		/// The date is stored in the arguments bundle, so it is still there when the fragment
		/// manager recreates the fragment. Only year, month and day are kept, so any time of day is
		/// dropped.
		/// </summary>
		public static DailyBillFragment NewInstancse (DateTime date)
		{
			var fragment = new DailyBillFragment { Arguments = new Bundle () };
			fragment.Arguments.PutInt ("daily_bill_year", date.Year);
			fragment.Arguments.PutInt ("daily_bill_month", date.Month);
			fragment.Arguments.PutInt ("daily_bill_day", date.Day);
			return fragment;
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// Arguments must hold the three keys set by NewInstancse. If they are missing, each
			// GetInt returns 0 and the DateTime constructor throws.
			_date = new DateTime (
				Arguments.GetInt ("daily_bill_year"),
				Arguments.GetInt ("daily_bill_month"),
				Arguments.GetInt ("daily_bill_day"));
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var currencyService = IoCContainer.Container.Resolve<ICurrencyService> ();
			var view = inflater.Inflate (Resource.Layout.dailybill_fragment, container, false);

			var dateView = view.FindViewById<TextView> (Resource.Id.dailyBillDate);
			var totalAmountView = view.FindViewById<TextView> (Resource.Id.dailyBillTotalAmount);
			var incomeLabelView = view.FindViewById<TextView> (Resource.Id.dailyBillIncomeLabel);
			var incomeAmountView = view.FindViewById<TextView> (Resource.Id.dailyBillIncomeAmount);
			var expenseLabelView = view.FindViewById<TextView> (Resource.Id.dailyBillExpenseLabel);
			var expenseAmountView = view.FindViewById<TextView> (Resource.Id.dailyBillExpenseAmount);

			dateView.Typeface = TypeFaces.GetTypeFace (Activity, "Roboto-Regular.ttf");
			totalAmountView.Typeface = incomeLabelView.Typeface = incomeAmountView.Typeface =
				expenseLabelView.Typeface = expenseAmountView.Typeface = TypeFaces.GetTypeFace (Activity, "Roboto-Medium.ttf");

			incomeLabelView.Text = Text.Current.Income2;
			expenseLabelView.Text = Text.Current.Expense2;

			var dayStatistics = IoCContainer.Container.Resolve<IOldStatisticsService> ().GetDayStatistics (_date);
			dateView.Text = _date.ToShortFullMonthDateStringCultured ();
			totalAmountView.Text = currencyService.FormatMoneyWithSign (dayStatistics.TotalAmount);
			// Zero counts as positive and is shown green. Only a negative total turns red.
			if (dayStatistics.TotalAmount >= 0)
			{
				totalAmountView.SetTextColor (Resources.GetColor (Resource.Color.primaryGreen));
			}
			else
			{
				totalAmountView.SetTextColor (Resources.GetColor (Resource.Color.dangerRed2));
			}

			var statsLayout = view.FindViewById<LinearLayout> (Resource.Id.dailyBillStatsLayout);
			var noTransactionsView = view.FindViewById<TextView> (Resource.Id.dailyBillNoTransactions);
			noTransactionsView.Text = Text.Current.NoTransactions;
			// An empty Stats list swaps the stats block for the no-transactions label.
			if (dayStatistics.Stats.Count == 0)
			{
				statsLayout.Visibility = ViewStates.Gone;
				noTransactionsView.Visibility = ViewStates.Visible;
			}
			else
			{
				statsLayout.Visibility = ViewStates.Visible;
				noTransactionsView.Visibility = ViewStates.Gone;
			}

			var incomeExpenseLayout = view.FindViewById<LinearLayout> (Resource.Id.dailyBillIncomeExpenseLayout);
			// The income and expense row appears only when the day has both. For example, income
			// 50 with expense 0 hides the row and leaves only the total.
			if (dayStatistics.IncomeAmount == 0 || dayStatistics.ExpenseAmount == 0)
			{
				incomeExpenseLayout.Visibility = ViewStates.Gone;
			}
			else
			{
				incomeAmountView.Text = currencyService.FormatMoneyWithSign (dayStatistics.IncomeAmount);
				expenseAmountView.Text = currencyService.FormatMoneyWithSign (dayStatistics.ExpenseAmount);
				incomeExpenseLayout.Visibility = ViewStates.Visible;
			}

			// Rows come from the same Stats list checked above, so an empty day gives an empty
			// list.
			view.FindViewById<ListView> (Resource.Id.dailyBillTransactionsList).Adapter = new DailyBillTransactionAdapter (dayStatistics.Stats);
			return view;
		}
	}
}
