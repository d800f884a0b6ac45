/*
 * Converts a category's stored limit into the amount shown for a budget period, and converts it
 * back. For Expense and Income categories, LimitAmount holds a monthly figure.
 * CalculatePeriodizedLimitAmount scales that figure by a fixed factor for the period, and
 * SetPeriodizedLimitAmount applies the inverse factor to store it again. For account-like
 * categories the period is ignored, and the periodized figure is the remaining balance: Amount or
 * CurrentAmount minus the limit. Both methods branch on CategoryType in the same order, so a
 * change to one branch must be mirrored in the other.
 */
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;

namespace Evderen.Services.CommonLogic.Categories
{
    public class CategoryBudgetHelper : ICategoryBudgetHelper
    {
        #region consts

        /// <summary>
        /// Days per month, used to scale a monthly limit down to one day, so 300 becomes 10.
        /// </summary>
        private const int periodizationCoefficientForDay = 30;

        /// <summary>
        /// Weeks counted per month. FourWeeks is not scaled and counts the same as a month.
        /// </summary>
        private const int periodizationCoefficientForWeek = 4;

        private const int periodizationCoefficientForTwoWeeks = 2;

        /// <summary>
        /// The quarter and year coefficients multiply rather than divide: a monthly limit of 100
        /// gives 300 per quarter and 1200 per year.
        /// </summary>
        private const int periodizationCoefficientForQuarter = 3;

        private const int periodizationCoefficientForYear = 12;

        #endregion

        /// <summary>
        /// Only Expense and Income go through the switch. Every other type takes the balance
        /// branches and ignores durationOfPeriod.
        /// </summary>
        public decimal CalculatePeriodizedLimitAmount(ICategory category, DurationOfPeriod durationOfPeriod)
        {
            if (category.CategoryType == CategoryType.Expense || category.CategoryType == CategoryType.Income)
            {
                decimal result;
                switch (durationOfPeriod)
                {
                    case DurationOfPeriod.Day:
                        {
                            result = category.LimitAmount / periodizationCoefficientForDay;
                            break;
                        }
                    case DurationOfPeriod.Week:
                        {
                            result = category.LimitAmount / periodizationCoefficientForWeek;
                            break;
                        }
                    case DurationOfPeriod.TwoWeeks:
                        {
                            result = category.LimitAmount / periodizationCoefficientForTwoWeeks;
                            break;
                        }
                    case DurationOfPeriod.FourWeeks:
                    case DurationOfPeriod.Month:
                        {
                            result = category.LimitAmount;
                            break;
                        }
                    case DurationOfPeriod.Quarter:
                        {
                            result = category.LimitAmount * periodizationCoefficientForQuarter;
                            break;
                        }
                    case DurationOfPeriod.Year:
                        {
                            result = category.LimitAmount * periodizationCoefficientForYear;
                            break;
                        }
                    default:
                        {
                            // Reached for any DurationOfPeriod value not listed above, and only
                            // for Expense or Income categories.
                            throw new ArgumentException();
                        }
                }

                // Rounded to two decimals because the day, week and two-week divisions can give
                // long fractions, e.g. 100 / 30 = 3.33.
                return Math.Round(result, 2);
            }
            else if (category.CategoryType == CategoryType.Account ||
            (category.CategoryType == CategoryType.ClassicGoal && !category.GoalClosed) ||
            category.CategoryType == CategoryType.DebtAccount)
            {
                // A closed ClassicGoal skips this branch and falls through to the final else,
                // which returns the plain limit.
                return category.Amount - category.LimitAmount;
            }
            else if (category.CategoryType == CategoryType.BankAccount)
            {
                return category.CurrentAmount - category.LimitAmount;
            }
            else
            {
                return category.LimitAmount;
            }
        }

        /// <summary>
        /// The inverse of CalculatePeriodizedLimitAmount, but without rounding, so entering 3.33
        /// for Day stores 99.9 rather than 100.
        /// </summary>
        public void SetPeriodizedLimitAmount(ICategory category, decimal periodizedLimitAmount, DurationOfPeriod durationOfPeriod)
        {
            // Assigned first because the non-Expense branches below read PeriodizedLimitAmount
            // back as the new limit.
            category.PeriodizedLimitAmount = periodizedLimitAmount;

            if (category.CategoryType == CategoryType.Expense || category.CategoryType == CategoryType.Income)
            {
                switch (durationOfPeriod)
                {
                    case DurationOfPeriod.Day:
                        {
                            category.LimitAmount = periodizedLimitAmount * periodizationCoefficientForDay;
                            break;
                        }
                    case DurationOfPeriod.Week:
                        {
                            category.LimitAmount = periodizedLimitAmount * periodizationCoefficientForWeek;
                            break;
                        }
                    case DurationOfPeriod.TwoWeeks:
                        {
                            category.LimitAmount = periodizedLimitAmount * periodizationCoefficientForTwoWeeks;
                            break;
                        }
                    case DurationOfPeriod.FourWeeks:
                    case DurationOfPeriod.Month:
                        {
                            category.LimitAmount = periodizedLimitAmount;
                            break;
                        }
                    case DurationOfPeriod.Quarter:
                        {
                            category.LimitAmount = periodizedLimitAmount / periodizationCoefficientForQuarter;
                            break;
                        }
                    case DurationOfPeriod.Year:
                        {
                            category.LimitAmount = periodizedLimitAmount / periodizationCoefficientForYear;
                            break;
                        }
                    default:
                        {
                            throw new ArgumentException();
                        }
                }
            }
            else if (category.CategoryType == CategoryType.Account ||
            (category.CategoryType == CategoryType.ClassicGoal && !category.GoalClosed) ||
            category.CategoryType == CategoryType.DebtAccount)
            {
                // The entered value becomes the limit, and then PeriodizedLimitAmount is
                // overwritten with the remaining balance, matching what
                // CalculatePeriodizedLimitAmount returns. Swapping these two lines would compute
                // the balance from the old limit.
                category.LimitAmount = category.PeriodizedLimitAmount;
                category.PeriodizedLimitAmount = category.Amount - category.LimitAmount;
            }
            else if (category.CategoryType == CategoryType.BankAccount)
            {
                category.LimitAmount = category.PeriodizedLimitAmount;
                category.PeriodizedLimitAmount = category.CurrentAmount - category.LimitAmount;
            }
            else
            {
                category.LimitAmount = category.PeriodizedLimitAmount;
            }
        }
    }
}
