/*
 * Computes daily balances and caches them in a cash-flow repository, one value per day. Today's
 * balance is the sum of account categories not excluded from balance, in the default currency. Any
 * past day is derived by stepping day by day from the nearest cached value and applying that day's
 * transaction totals, storing each day it computes. GetBalanceAsync runs this under a static lock
 * and maps any exception to zero. GetDailyBalanceStatistic fills every day back to the earliest
 * transaction, sets the flag read by Loaded, and returns the cache sorted by date.
 */
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using Evderen.Logic.CashFlow;
using Evderen.Services.CommonLogic.Enums;
using Data.CashFlow;
using Logic.Extensions;
using Logic.Statistics;
using Services.CommonLogic.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Logic.CashFlow
{
    public class CashFlowService : ICashFlowService
    {
        private readonly ITransactionRepository _transactionRepository;
        private readonly ICategoryRepository _categoryRepository;
        private readonly ICurrencyService _currencyService;
        /// <summary>
        /// Daily balance cache keyed by the Ticks of each day's midnight, so times of day never
        /// create separate entries.
        /// </summary>
        private readonly ICashFlowRepository _repository;
        private readonly ISettingsService _settingsService;
        private readonly ICashFlowDataFactory cashFlowFactory;
        private readonly IDateTimeService dateTimeService;
        public CashFlowService(ITransactionRepository transactionRepository,
                               ICategoryRepository categoryRepository,
                               ICurrencyService currencyService,
                               ISettingsService settingsService,
                               ICashFlowRepository repository, 
                               ICashFlowDataFactory cashFlowFactory, 
                               IDateTimeService dateTimeService)
        {
            this.dateTimeService = dateTimeService;
            this.cashFlowFactory = cashFlowFactory;
            _transactionRepository = transactionRepository;
            _categoryRepository = categoryRepository;
            _currencyService = currencyService;
            _repository = repository;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Reads a settings flag that GetDailyBalanceStatistic sets after filling the cache, so the
        /// flag outlives this instance.
        /// </summary>
        public bool Loaded
        {
            get { return _settingsService.CashFlowLoaded; }
        }

        public void Remove(DateTime fromDate)
        {
            // Drops cached balances from fromDate onward; the upper bound, a day past the current
            // moment, lies beyond today's midnight key, and dropped days are recomputed on their
            // next request.
            _repository.DeleteTicksRange(fromDate, DateTime.Now.AddDays(1));
        }

        /// <summary>
        /// Static, so GetBalanceAsync calls are serialized across every instance of this service,
        /// not only within one.
        /// </summary>
        private static object lockObject = new object(); 

        public async Task<decimal> GetBalanceAsync(DateTime date)
        {
            return await Task.Run(() => GetBalanceThreadSafeAsync(date));
        }

        private decimal GetBalanceThreadSafeAsync(DateTime date)
        {
            lock (lockObject)
            {
                try
                {
                    return GetBalance(date);
                }
                catch (Exception)
                {
                    // Any failure yields zero, so callers cannot tell an error from a real zero
                    // balance.
                    return 0m;
                }
            }
        }

        private decimal GetBalance(DateTime date)
        {
            // Any cached day after today wipes the whole cache, so the lookups below start again
            // from current account totals.
            if (_repository.AnyLaterThan(DateTime.Now.Date.Ticks))
                Clear();

            if (date.Date > DateTime.Now.Date)
                return decimal.Zero;

            if (_repository.Exist(date.Date.Ticks))
                return _repository.Get(date.Date.Ticks).Value;

            if (date.Date == DateTime.Now.Date)
                return GetCurrentBalance();


            // No cached day precedes date, so nothing can be rolled forward; instead the value is
            // derived backward from the first cached day after date, or from today.
            if (!_repository.AnyEarlierThan(date.Date.Ticks))
            {
                var resultAmount = 0m;
                var loadingCashFlowDate = new DateTime(date.Date.Ticks);

                while (loadingCashFlowDate.Date < DateTime.Now.Date && !_repository.Exist(loadingCashFlowDate.Date.Ticks))
                    loadingCashFlowDate = loadingCashFlowDate.AddDays(1);

                // Walks back one day at a time down to date; each step reads the next day's value,
                // which the step before has put in the cache.
                while (loadingCashFlowDate.Date >= date.Date)
                {
                    if (loadingCashFlowDate.Date == DateTime.Now.Date)
                        resultAmount = GetCurrentBalance();
                    else
                    {
                        // The following day's transactions, [day+1, day+2), are the ones to undo
                        // to get this day's closing balance.
                        var records = _transactionRepository.GetForPeriod(loadingCashFlowDate.Date.AddDays(1), loadingCashFlowDate.Date.AddDays(2));

                        decimal incomesAmount; decimal expensesAmount; decimal virtualsAmount;

                        CalculateAmounts(records, out incomesAmount, out expensesAmount, out virtualsAmount);

                        // Undoes the next day: expenses are added back, incomes and virtual
                        // amounts are taken off. Example: next day 1000, expenses 200, incomes 50
                        // gives 1150.
                        resultAmount = _repository.Get(loadingCashFlowDate.AddDays(1).Date.Ticks).Value + expensesAmount - incomesAmount - virtualsAmount;

                        var cashFlowData = cashFlowFactory.Create(loadingCashFlowDate.Date.Ticks, resultAmount);

                        if (!_repository.Exist(loadingCashFlowDate.Date.Ticks))
                            _repository.Insert(cashFlowData);
                    }

                    loadingCashFlowDate = loadingCashFlowDate.AddDays(-1);
                }


                return resultAmount;
            }

            decimal amount = 0;
            var newDate = new DateTime(date.Date.Ticks);

            // Finds the nearest cached day before date; one exists, because this branch runs only
            // when the repository reports an earlier entry.
            while (!_repository.Exist(newDate.Date.Ticks))
                newDate = newDate.AddDays(-1);

            newDate = newDate.AddDays(1);

            // Starts the day after that cached day and rolls forward through date inclusive, using
            // each day's own transactions.
            for (; newDate.Date <= date.Date; newDate = newDate.AddDays(1))
            {
                var records = _transactionRepository.GetForPeriod(newDate.Date, newDate.Date.AddDays(1));

                decimal incomesAmount; decimal expensesAmount; decimal virtualsAmount;

                CalculateAmounts(records, out incomesAmount, out expensesAmount, out virtualsAmount);

                // Reverse of the backward walk: 1150 - 200 expenses + 50 incomes + 0 virtual =
                // 1000.
                amount = _repository.Get(newDate.Date.AddDays(-1).Date.Ticks).Value - expensesAmount + incomesAmount + virtualsAmount;

                var cashflowData = cashFlowFactory.Create(newDate.Date.Ticks, amount);

                if (!_repository.Exist(newDate.Date.Ticks))
                    _repository.Insert(cashflowData);
            }

            return amount;
        }

        /// <summary>
        /// Totals one day's transactions as incomes, expenses and virtual amounts; only
        /// transactions with both a source and a destination uid count, and each adds its
        /// DestinationAmount converted from the destination category's currency.
        /// </summary>
        private void CalculateAmounts(IEnumerable<Transaction> transactions, out decimal incomesAmount, out decimal expensesAmount, out decimal virtualsAmount)
        {
            incomesAmount = 0m;
            expensesAmount = 0m;
            virtualsAmount = 0m;

            foreach (var record in transactions)
            {
                if (!string.IsNullOrWhiteSpace(record.DestinationUidVer2) && !string.IsNullOrWhiteSpace(record.SourceUid))
                {
                    var destinationCategory = _categoryRepository.Get(record.DestinationUidVer2);

                    // Virtual transactions are totalled before the ExceptFromBalance check, so
                    // they count even when a category is excluded.
                    if (record.Virtual)
                    {
                        var amount = _currencyService.ConvertToDefault(record.DestinationAmount, destinationCategory.CurrencyId);
                        virtualsAmount += amount;
                    }
                    else
                    {
                        var sourceCategory = _categoryRepository.Get(record.SourceUid);

                        if (!sourceCategory.ExceptFromBalance && !destinationCategory.ExceptFromBalance)
                        {
                            // A transaction whose destination is expense-type counts as expense;
                            // otherwise one whose source is an income category counts as income;
                            // any other adds to no total.
                            if (destinationCategory != null && destinationCategory.IsExpenseType)
                            {
                                var amount = _currencyService.ConvertToDefault(record.DestinationAmount, destinationCategory.CurrencyId);
                                expensesAmount += amount;
                            }
                            else if (sourceCategory != null &&
                                sourceCategory.CategoryType ==
                                CategoryType.Income)
                            {
                                var amount = _currencyService.ConvertToDefault(record.DestinationAmount, destinationCategory.CurrencyId);
                                incomesAmount += amount;
                            }
                        }
                    }
                }
            }
        }

        private decimal GetCurrentBalance()
        {
            // Today's balance is the PeriodizedLimitAmount of every non-deleted account category
            // not excluded from balance, each converted to the default currency.
            var accountsCategories = _categoryRepository.GetAllExcludeDeleted().Where(c => c.IsAccountType && !c.ExceptFromBalance);
            decimal amount = 0;

            foreach (var accountCategory in accountsCategories)
                amount += _currencyService.ConvertToDefault(accountCategory.PeriodizedLimitAmount, accountCategory.CurrencyId);

            var cashflowData = cashFlowFactory.Create(DateTime.Now.Date.Ticks, amount);
            if (!_repository.Exist(DateTime.Now.Date.Ticks))
                _repository.Insert(cashflowData);
            return amount;
        }

        private int GetTransactionSignForBalance(Transaction transaction)
        {
            try
            {
                if (string.IsNullOrEmpty(transaction.SourceUid) ||
                    _categoryRepository.Get(transaction.SourceUid).CategoryType ==
                    CategoryType.Income)
                    return -1;
                return 1;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return 1;
            }       
        }

        public IList<OneValueStatistics> GetDailyBalanceStatistic()
        {

            // Walks from today back to the earliest transaction date inclusive; the MinValue guard
            // keeps AddDays(-1) from stepping below DateTime.MinValue and throwing.
            for (DateTime date = DateTime.Now.Date, earliestDate = _transactionRepository.GetEarliestTransactionDate(); date > DateTime.MinValue 
                                                           && date >= earliestDate; 
                                                           date = date.AddDays(-1))
            {
                // Called directly, without the lock GetBalanceAsync takes; the result is discarded
                // because only the cache filling matters here.
                GetBalance(date);
            }

            _settingsService.CashFlowLoaded = true;

            return _repository.GetAll().Select(c => new OneValueStatistics
                                          {
                                              PeriodStartDate = new DateTime(c.Date),
                                              Value = c.Value
                                          }).OrderBy(s => s.PeriodStartDate).ToList();
        }

        public void Clear()
        {
            _repository.Clear();
        }

        public IEnumerable<Statistic> GetAccountsStatistic(Filter statisticFilter)
        {
            var statistics = new List<Statistic>();
            return statistics;
        }
    }
}
