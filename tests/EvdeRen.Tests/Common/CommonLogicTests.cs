/*
 * Tests for the shared budgeting, period, date, formatting, conversion and limit logic. Each test
 * builds its service straight from its collaborators. Budgets run against a fake distributor that
 * records the period it was asked for. Conversions go through one static CurrencyRateService over
 * the fixed rates of the Rates fake, so the expected amounts can be traced by hand. ThrowingLogger
 * is passed wherever a logger is needed, so an error the code logs fails the test instead of
 * passing quietly.
 */
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Categories;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Currencies;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using Evderen.Services.CommonLogic.Transactions;
using EvdeRen.Data;
using Xunit;

namespace EvdeRen.Tests.Common
{
    public class CommonLogicTests
    {
        /// <summary>
        /// Hand-made ITransactionDistributor. SelectForPeriod stores the bounds it was called with
        /// in From and Before and returns the Transactions list as it is, so a test sees both the
        /// period the service picked and how it treated each transaction. CountTransactions throws,
        /// so a budget that reached it would fail the test, and the expense statistics are always
        /// 0.
        /// </summary>
        class Distributor : ITransactionDistributor
        {
            public List<ITransaction> Transactions = new();
            public DateTime From, Before;

            public Dictionary<string, int> CountTransactions(string[] uids, DateTime fromDate, DateTime beforeDate) => throw new NotSupportedException();
            public decimal GetAllExpensesStatistics(DateInterval dateInterval) => 0;
            public IList<ITransaction> SelectForPeriod(DateTime fromDate, DateTime beforeDate)
            {
                From = fromDate;
                Before = beforeDate;
                return Transactions;
            }
        }

        /// <summary>
        /// Static, so all tests of the class share it. The fake rates make 1 USD = 0.5 EUR = 100
        /// RUB, so 25 EUR is 50 USD and 1 EUR is 200 RUB.
        /// </summary>
        static readonly CurrencyRateService rates = new CurrencyRateService(new Rates());

        [Fact]
        public void BudgetOfCurrentPeriodSumsExpensesBalanceAndPlans()
        {
            // Wallet and euroCard count toward the balance, and hidden does not, being
            // ExceptFromBalance. The expense categories carry limits and the amounts spent so far,
            // and salary carries the income budget.
            var wallet = new Category { Uid = "w", CategoryType = CategoryType.Account, PeriodizedLimitAmount = 300, CurrencyId = "USD" };
            var euroCard = new Category { Uid = "e", CategoryType = CategoryType.Account, PeriodizedLimitAmount = 50, CurrencyId = "EUR" };
            var hidden = new Category { Uid = "h", CategoryType = CategoryType.Account, PeriodizedLimitAmount = 999, ExceptFromBalance = true, CurrencyId = "USD" };
            var food = new Category { Uid = "f", CategoryType = CategoryType.Expense, LimitAmount = 200, PeriodizedLimitAmount = 200, Amount = 120, CurrencyId = "USD" };
            var cafe = new Category { Uid = "c", CategoryType = CategoryType.Expense, LimitAmount = 50, PeriodizedLimitAmount = 50, Amount = 80, CurrencyId = "USD" };
            var salary = new Category { Uid = "s", CategoryType = CategoryType.Income, PeriodizedLimitAmount = 1000, CurrencyId = "USD" };
            // For transaction 2 the destination amount is twice the source amount, matching the
            // 0.5 EUR per USD rate, so either side gives 50 USD.
            var distributor = new Distributor
            {
                Transactions =
                {
                    new Transaction { Uid = "1", SourceUid = "w", DestinationUidVer2 = "f", SourceAmount = 70, DestinationAmount = 70 },
                    new Transaction { Uid = "2", SourceUid = "e", DestinationUidVer2 = "c", SourceAmount = 25, DestinationAmount = 50 },
                    new Transaction { Uid = "3", SourceUid = "w", DestinationUidVer2 = "f", SourceAmount = 5, DestinationAmount = 5, IsComplete = false },
                    new Transaction { Uid = "4", SourceUid = "w", DestinationUidVer2 = "f", SourceAmount = 9, DestinationAmount = 9, Deleted = true },
                    new Transaction { Uid = "5", SourceUid = "s", DestinationUidVer2 = "w", SourceAmount = 500, DestinationAmount = 500 },
                }
            };
            var service = new BudgetAmountService(rates, new BudgetingPeriodService(new DateSpanCalculator()), new ThrowingLogger(), distributor);
            // Periods are anchored to the 10th of the month, since the start is 2020-01-10.
            var periodStart = new DateTime(2020, 1, 10);

            var budget = service.GetBudget(new DateTime(2024, 3, 5), periodStart.Ticks, new ICategory[] { wallet, euroCard, hidden, food, cafe, salary }, "USD", DurationOfPeriod.Month);

            // With monthly periods on the 10th, 2024-03-05 falls in the period from 2024-02-10 up
            // to 2024-03-10, and these are the bounds the distributor must have been asked for.
            Assert.Equal(new DateTime(2024, 2, 10), distributor.From);
            Assert.Equal(new DateTime(2024, 3, 10), distributor.Before);
            Assert.Equal(120m, budget.CurrentSpendings);     // 70 + the cafe's 50 USD side; incomplete, deleted and income left out
            Assert.Equal(400m, budget.CurrentBalance);       // 300 + 50 EUR as 100 USD
            Assert.Equal(80m, budget.RestExpenseBudget);     // food 200-120, cafe overspent counts 0
            // 200 + 50, the limits of food and cafe; the limits of accounts and income are not
            // part of it.
            Assert.Equal(250m, budget.TotalExpensesBudget);
            // The periodized limit of salary, the one income category.
            Assert.Equal(1000m, budget.IncomeBudget);
        }

        [Fact]
        public void BudgetingPeriodsFollowTheStartDay()
        {
            var periods = new BudgetingPeriodService(new DateSpanCalculator());
            // With monthly periods starting on the 15th, each period runs to the 14th of the next
            // month. Quarters from 2024-01-15 put 2025-03-01 in the one started 2025-01-15, index
            // 4. 2024-01-29 is 14 days in, the start of week index 2.
            var start = new DateTime(2024, 1, 15);

            Assert.Equal(0, periods.GetPeriodNumber(start, new DateTime(2024, 2, 14), DurationOfPeriod.Month));
            Assert.Equal(1, periods.GetPeriodNumber(start, new DateTime(2024, 2, 15), DurationOfPeriod.Month));
            Assert.Equal(4, periods.GetPeriodNumber(start, new DateTime(2025, 3, 1), DurationOfPeriod.Quarter));
            Assert.Equal(2, periods.GetPeriodNumber(start, new DateTime(2024, 1, 29), DurationOfPeriod.Week));
            // The month holding 2024-02-20 runs from 2024-02-15 to 2024-03-15, which is 29 days in
            // a leap year. The next assert expects 6, counting Feb 15 through Feb 20 with the
            // start day included.
            Assert.Equal(29, periods.GetNumberOfDaysInPeriod(new DateTime(2024, 2, 20), DurationOfPeriod.Month, start));
            Assert.Equal(6, periods.GetNumberOfDaysFromPeriodStart(new DateTime(2024, 2, 20), DurationOfPeriod.Month, start));
            // A period value outside the enum is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => periods.GetPeriodNumber(start, start, (DurationOfPeriod)99));
        }

        [Fact]
        public void TotalMonthCountsWholeMonthsAcrossYears()
        {
            var calculator = new DateSpanCalculator();

            // Only whole months count: 2023-12-05 to 2025-01-05 is 13, one day less drops the last
            // month to 12, and a span inside one month is 0.
            Assert.Equal(13, calculator.TotalMonth(new DateTime(2023, 12, 5), new DateTime(2025, 1, 5)));
            Assert.Equal(12, calculator.TotalMonth(new DateTime(2023, 12, 5), new DateTime(2025, 1, 4)));
            Assert.Equal(0, calculator.TotalMonth(new DateTime(2024, 5, 1), new DateTime(2024, 5, 31)));
        }

        [Fact]
        public void MoneyIsFormattedWithSignRoundingAndUnits()
        {
            var format = new CurrencyFormatService(new ThrowingLogger(), new CurrencyKeyStorage());
            // Invariant culture keeps the expected strings independent of the machine. They show
            // the symbol before the number for USD and after it for RUB, with a left-to-right mark
            // U+200E beside it, spaces as group separators, two decimals for 1234.5 and none for
            // whole amounts, and 1 500 000 shortened to 1 500k when no currency is shown.
            var invariant = System.Globalization.CultureInfo.InvariantCulture;

            Assert.Equal("$\u200E 1 234.50", format.Format(1234.5m, invariant, "USD"));
            Assert.Equal("- 12\u200E ₽", format.Format(-12m, invariant, "RUB"));
            Assert.Equal(" 1 500k", format.FormatMoneyWithoutCurrency(1500000m, invariant));
            Assert.Equal("+$\u200E 5", format.FormatMoneyWithSign(5m, invariant, "USD"));
            // An unknown code gives no symbol but keeps the mark and spacing, while a null code
            // throws ArgumentNullException.
            Assert.Equal(" 7\u200E ", format.Format(7m, invariant, "XYZ"));
            Assert.Throws<ArgumentNullException>(() => format.Format(1m, invariant, null));
        }

        [Fact]
        public void CurrencyConversionGoesThroughRatesOrTheTransactionsOwnSides()
        {
            // 1 EUR is 2 USD, which is 200 RUB, and 10 EUR is 20 USD.
            Assert.Equal(200m, rates.ConvertToAnotherCurrency(1m, "EUR", "RUB", "USD"));
            Assert.Equal(20m, rates.ConvertToDefault(10m, "EUR", "USD"));
            Assert.Equal(10m, rates.ConvertToDefault(10m, "GBP", "USD"));   // no rate: left as it is
            // When one side of the transaction is already in the default currency it is taken as
            // it is (7 USD). Otherwise the side with a known rate is converted: GBP has none, so 3
            // EUR = 6 USD = 600 RUB.
            Assert.Equal(7m, rates.DefaultAmountForTransaction(3m, "EUR", 7m, "USD", "USD"));
            Assert.Equal(600m, rates.DefaultAmountForTransaction(3m, "EUR", 7m, "GBP", "RUB"));
            Assert.Equal(2m, rates.GetReverseCrossRate(10m, "USD", 5m, "EUR", "EUR", "USD"));
            Assert.Equal(200m, rates.GetReverseCrossRate(10m, "GBP", 5m, "EUR", "GBP", "RUB"));
        }

        [Fact]
        public void PeriodizedLimitsScaleWithThePeriodAndRoundTrip()
        {
            // A LimitAmount of 100 acts as the monthly figure. A week is a quarter of it, a day
            // matches 100/30 rounded to 3.33, and a year is twelve times it.
            var helper = new CategoryBudgetHelper();
            var food = new Category { CategoryType = CategoryType.Expense, LimitAmount = 100, CurrencyId = "USD" };
            var account = new Category { CategoryType = CategoryType.Account, Amount = 500, LimitAmount = 100, CurrencyId = "USD" };

            Assert.Equal(25m, helper.CalculatePeriodizedLimitAmount(food, DurationOfPeriod.Week));
            Assert.Equal(3.33m, helper.CalculatePeriodizedLimitAmount(food, DurationOfPeriod.Day));
            Assert.Equal(1200m, helper.CalculatePeriodizedLimitAmount(food, DurationOfPeriod.Year));
            // For an account the periodized value is Amount minus LimitAmount, 500 - 100 = 400,
            // whatever the period.
            Assert.Equal(400m, helper.CalculatePeriodizedLimitAmount(account, DurationOfPeriod.Week));

            // Setting works the other way. 90 per quarter stores a monthly 30, and for the account
            // 50 becomes the limit while 500 - 50 = 450 becomes the periodized amount.
            helper.SetPeriodizedLimitAmount(food, 90m, DurationOfPeriod.Quarter);
            Assert.Equal(30m, food.LimitAmount);
            helper.SetPeriodizedLimitAmount(account, 50m, DurationOfPeriod.Month);
            Assert.Equal((50m, 450m), (account.LimitAmount, account.PeriodizedLimitAmount));
        }
    }
}
