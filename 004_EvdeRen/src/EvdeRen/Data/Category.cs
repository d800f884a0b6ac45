/*
 * SQLite row for a category, the one type used for accounts, income and expense categories and
 * goals, which CategoryType tells apart. The properties marked [Ignore] are computed rather than
 * stored, and they classify the type through static helpers that StatisticsRepository uses to
 * filter transactions. Copy makes a shallow clone, and IsEqualsToAnotherCategory compares a chosen
 * subset of fields.
 */
using System;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using SQLite;

namespace EvdeRen.Data
{
    public class Category : ICategory
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string ParentUid { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public CategoryType CategoryType { get; set; }
        public int Order { get; set; }
        public string CurrencyId { get; set; }
        public decimal Amount { get; set; }
        public decimal LimitAmount { get; set; }
        public decimal PeriodizedLimitAmount { get; set; }
        public decimal CurrentAmount { get; set; }
        public decimal CalculatedAmount { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime GoalClosedDate { get; set; }
        public bool GoalClosed { get; set; }
        public bool ExceptFromBalance { get; set; }
        public bool Free { get; set; }
        public bool IsDefaultAccount { get; set; }
        public string BankUid { get; set; }
        public string CardNumber { get; set; }
        public long CreatedTimestamp { get; set; }
        public long Timestamp { get; set; }
        public bool Deleted { get; set; }
        public bool DeletedWithTransactions { get; set; }

        [Ignore]
        public bool IsParentExists => !string.IsNullOrEmpty(ParentUid);

        [Ignore]
        public bool IsIncomeType => IsIncome(CategoryType);

        [Ignore]
        public bool IsAccountType => IsAccount(CategoryType);

        [Ignore]
        public bool IsExpenseType => IsExpense(CategoryType);

        /// <summary>
        /// Only Income counts as income.
        /// </summary>
        public static bool IsIncome(CategoryType type)
        {
            return type == CategoryType.Income;
        }

        /// <summary>
        /// Six kinds count as accounts. Every other value, including members added to CategoryType
        /// later, falls to default and gives false.
        /// </summary>
        public static bool IsAccount(CategoryType type)
        {
            switch (type)
            {
                case CategoryType.Account:
                case CategoryType.BankAccount:
                case CategoryType.DebtAccount:
                case CategoryType.B2CType:
                case CategoryType.B2BType:
                case CategoryType.Envelop:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Goals count as expenses, so money moved into a goal shows up in the expense statistics.
        /// </summary>
        public static bool IsExpense(CategoryType type)
        {
            switch (type)
            {
                case CategoryType.Expense:
                case CategoryType.Goal:
                case CategoryType.ClassicGoal:
                    return true;
                default:
                    return false;
            }
        }

        public Category Copy()
        {
            // Every property is a value type or an immutable string, so the copy can be changed
            // without touching the original.
            return (Category)MemberwiseClone();
        }

        public bool IsEqualsToAnotherCategory(Category other)
        {
            // False for null. Dates, CurrentAmount, CalculatedAmount, BankUid, CardNumber, the
            // timestamps, IsDefaultAccount and DeletedWithTransactions are not compared, so
            // categories that differ only there count as equal.
            return other != null && Uid == other.Uid && Name == other.Name && Icon == other.Icon
                   && CategoryType == other.CategoryType && Order == other.Order && CurrencyId == other.CurrencyId
                   && Amount == other.Amount && LimitAmount == other.LimitAmount
                   && PeriodizedLimitAmount == other.PeriodizedLimitAmount && GoalClosed == other.GoalClosed
                   && ExceptFromBalance == other.ExceptFromBalance && Free == other.Free && Deleted == other.Deleted
                   && ParentUid == other.ParentUid;
        }
    }
}
