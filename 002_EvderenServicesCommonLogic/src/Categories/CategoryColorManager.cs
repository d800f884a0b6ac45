/*
 * Assigns each category a traffic-light color for the budgeting period that contains a given date,
 * by comparing how much of its periodized limit has been spent with how much of the period has
 * elapsed. The budgeting period service supplies the period number, its date interval and its day
 * counts. The transaction distributor supplies per-category transaction counts for that interval.
 * All of these are fetched once, before the loop over categories.
 */
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Categories;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using Evderen.Services.CommonLogic.Transactions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evderen.Services.CommonLogic.Categories
{
    /// <inheritdoc cref="ICategoryColorManager" />
    public class CategoryColorManager : ICategoryColorManager
    {
        private readonly IBudgetingPeriodService budgetingPeriodService;
        private readonly ITransactionDistributor transactionDistributor;

        public CategoryColorManager(IBudgetingPeriodService budgetingPeriodService, ITransactionDistributor transactionDistributor)
        {
            this.budgetingPeriodService = budgetingPeriodService;
            this.transactionDistributor = transactionDistributor;
        }

        /// <summary>
        /// Returns a map from category Uid to color. If two categories share a Uid, the later one
        /// overwrites the earlier entry.
        /// </summary>
        public Dictionary<string, ExpenseColor> ColorForExpenseFromService(DateTime fromDate, DurationOfPeriod durationOfPeriod, DateTime periodStartsAt, IEnumerable<ICategory> categories)
        {
            Dictionary<string, ExpenseColor> colorsForCategories = new();
            int periodNumber = budgetingPeriodService.GetPeriodNumber(periodStartsAt, fromDate, durationOfPeriod);

            Services.CommonLogic.Common.DateInterval dateInterval = budgetingPeriodService.CreateBudgetingDateInterval(
                periodNumber, durationOfPeriod, periodStartsAt);

            string[] categoriesIds = categories.Select(c => c.Uid).ToArray();

            // Counts cover the half-open interval [StartDateInclude, EndDateExclude). A category
            // missing from the result is treated as having zero transactions.
            Dictionary<string, int> transactionsCounts = transactionDistributor.CountTransactions(categoriesIds, dateInterval.StartDateInclude,dateInterval.EndDateExclude); 

            // Despite its name, this is the period's total length in days and is the denominator
            // of the elapsed-time fraction.
            int dayNumberInPeriod = budgetingPeriodService.GetNumberOfDaysInPeriod(periodNumber, durationOfPeriod, periodStartsAt);
            int numberOfDaysFromPeriodStart = budgetingPeriodService.GetNumberOfDaysFromPeriodStart(fromDate, durationOfPeriod, periodStartsAt);
            // Resolved before the loop, so an unsupported duration throws ArgumentException even
            // when no category is an expense.
            int minTransactionCountForRedColor = GetMinTransactionCountForRedColor(durationOfPeriod);

            foreach (ICategory category in categories)
            {
                if (category.CategoryType != CategoryType.Expense)
                {
                    colorsForCategories[category.Uid] = ExpenseColor.Green;
                    continue;
                }

                // Share of the limit already spent: Amount 70 against a limit of 100 gives 0.7. A
                // zero limit yields 1 here, but such a category is made green below.
                float consumptionPercent = category.PeriodizedLimitAmount == 0M ? 1 : (float)(category.Amount / category.PeriodizedLimitAmount);

                int countOfDaysForCategory;
                // A category created inside the period is judged only on the days it has existed.
                // Created 10 days after the start with 15 days elapsed, it gets 5 days. Created
                // after fromDate, it gets a negative count.
                if (category.CreatedDate >= dateInterval.StartDateInclude)
                {
                    int dateDifferenceBetweenStartDateAndExpenseCategoryCreationDate = (int)Math.Round((category.CreatedDate - dateInterval.StartDateInclude).TotalDays);
                    countOfDaysForCategory = numberOfDaysFromPeriodStart - dateDifferenceBetweenStartDateAndExpenseCategoryCreationDate;
                }
                else
                {
                    countOfDaysForCategory = numberOfDaysFromPeriodStart;
                }

                // A zero-length period would divide by zero below, and a negative day count means
                // the category did not exist yet, so both cases are green.
                if (dayNumberInPeriod == 0 || countOfDaysForCategory < 0)
                {
                    colorsForCategories[category.Uid] = ExpenseColor.Green;
                }
                else
                {
                    if (category.PeriodizedLimitAmount == 0)
                    {
                        colorsForCategories[category.Uid] = ExpenseColor.Green;
                    }
                    else
                    {
                        float temporalConsumptionCoefficient = (float)countOfDaysForCategory / dayNumberInPeriod;
                        int transactionsCount = transactionsCounts.ContainsKey(category.Uid) ? transactionsCounts[category.Uid] : 0; 

                        // Example for a Month period: 15 of 30 days gives 0.5 elapsed, and 0.7 is
                        // spent. Since 0.7 / 1.2 ≈ 0.58 > 0.5, the category is red with at least 6
                        // transactions and orange otherwise. Spending over 100% is red regardless
                        // of the transaction count.
                        if (consumptionPercent > 1)
                        {
                            colorsForCategories[category.Uid] = ExpenseColor.Red;
                        }
                        else if (temporalConsumptionCoefficient < consumptionPercent / 1.2f && transactionsCount >= minTransactionCountForRedColor)
                        {
                            // consumes more than it is expected to be based on the current time
                            colorsForCategories[category.Uid] = ExpenseColor.Red;
                        }
                        else if (temporalConsumptionCoefficient >= consumptionPercent)
                        {
                            // appropriate consumption
                            colorsForCategories[category.Uid] = ExpenseColor.Green;
                        }
                        else if (temporalConsumptionCoefficient < consumptionPercent)
                        {
                            // consumes less than it is expected to be based on the current time
                            colorsForCategories[category.Uid] = ExpenseColor.Orange;
                        }
                        else
                        {
                            colorsForCategories[category.Uid] = ExpenseColor.Green;
                        }
                    }
                }
            }

            return colorsForCategories;
        }

        /// <summary>
        /// Minimum number of in-period transactions before over-pacing spending turns red, growing
        /// with period length. FourWeeks shares the Month value.
        /// </summary>
        public int GetMinTransactionCountForRedColor(DurationOfPeriod durationOfPeriod)
        {
            switch (durationOfPeriod)
            {
                case DurationOfPeriod.Day:
                    return 1;
                case DurationOfPeriod.Week:
                    return 2;
                case DurationOfPeriod.TwoWeeks:
                    return 4;
                case DurationOfPeriod.FourWeeks:
                case DurationOfPeriod.Month:
                    return 6;
                case DurationOfPeriod.Quarter:
                    return 18;
                case DurationOfPeriod.Year:
                    return 36;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
