/*
 * Supplies the three history pages (statistics, incomes and expenses) to a fragment pager. The
 * constructor loads the all-income and all-expenses statistics once. Every GetItem call hands
 * those same two objects to the page it returns. Each page is created at most once and reused
 * afterwards.
 */
using System;
using AndroidX.Fragment.App;
using Java.Lang;

namespace EvdeRen.Droid
{
	public class HistoryPagerAdapter : FragmentPagerAdapter
	{
        /// <summary>
        /// Titles are read once, when the adapter is built. Their order must match the cases in
        /// GetItem, and Count follows from their length.
        /// </summary>
        private string[] Titles = { Data.Text.Current.Statistics, Data.Text.Current.Incomes.ToUpper(), Data.Text.Current.Expenses.ToUpper() };
		private GeneralFragment _generalFragment;
		private ExpensesFragment _expensesFragment;
		private IncomesFragment _incomesFragment;
		private EvdeRen.Logic.ColumnStats.ExpensesStatistics _incomeStatistics;
		private EvdeRen.Logic.ColumnStats.ExpensesStatistics _expensesStatistics;

		public HistoryPagerAdapter(FragmentManager fm) : base(fm)
		{
			_expensesStatistics = EvdeRen.Logic.IoCContainer.Container.Resolve<EvdeRen.Logic.IOldStatisticsService>().GetAllExpensesStatistics();
			_incomeStatistics = EvdeRen.Logic.IoCContainer.Container.Resolve<EvdeRen.Logic.IOldStatisticsService>().GetAllIncomesStatistics();
		}

		public override ICharSequence GetPageTitleFormatted(int position)
		{
			return new Java.Lang.String(Titles[position]);
		}

		public override int Count => Titles.Length;

		public override Fragment GetItem(int position)
		{
			switch (position)
			{
				case 0:
					if (_generalFragment == null)
					{
						_generalFragment = GeneralFragment.NewInstance();
					}
					System.Console.WriteLine( " HistoryPagerAdapter :: GetItem " );
					// Pages receive the statistics on every request, even when reused, so they
					// share the adapter's objects instead of loading their own.
					_generalFragment.UpdateStatistics(_expensesStatistics,_incomeStatistics);
					return _generalFragment;
				case 1:
					if (_incomesFragment == null)
					{
						_incomesFragment = IncomesFragment.NewInstance();
					}
					_incomesFragment.UpdateStatistics(_expensesStatistics, _incomeStatistics);
					return _incomesFragment; 
				case 2:
					if (_expensesFragment == null)
					{
						_expensesFragment = ExpensesFragment.NewInstance();
					}
					_expensesFragment.UpdateStatistics(_expensesStatistics, _incomeStatistics);
					return _expensesFragment; 
			}

			// Any position outside 0 to 2 falls back to the statistics page.
			if (_generalFragment == null)
			{
				_generalFragment = GeneralFragment.NewInstance();
			}
			_generalFragment.UpdateStatistics(_expensesStatistics, _incomeStatistics);
			return _generalFragment;
		}
    }
}
