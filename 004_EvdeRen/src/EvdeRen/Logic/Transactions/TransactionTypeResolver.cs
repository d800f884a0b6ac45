/*
 * Maps the category types at both ends of a transaction to a TransactionType. Virtual transactions
 * are decided only by whether a source exists. All others are matched against a fixed list of
 * source and destination type pairs, and any pair not listed yields WrongTransaction.
 */
using EvdeRen.Data;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Enums;

namespace Evderen.Logic.Transactions
{
    public class TransactionTypeResolver : ITransactionTypeResolver
    {
        /// <summary>
        /// Each listed pair appears once, so the order of the checks does not change the result.
        /// AccountTypeVer2 matches AccountType as the destination of income and as the source
        /// toward expense, B2C and itself. B2C to AccountTypeVer2, any B2B pair with
        /// AccountTypeVer2, and the mixed AccountType and AccountTypeVer2 pairs are not listed. For
        /// example, Income to AccountTypeVer2 gives Income, and B2C to B2B gives B2CToB2B.
        /// </summary>
        public TransactionType Resolve(Category source, Category destination, bool isVirtual)
        {
            // The destination is not read here: a null source gives VirtualCreditToExpenceCategory
            // and any other source gives VirtualDebitFromExpenceCategory. Past this branch both
            // source and destination are dereferenced, so neither may be null.
            if (isVirtual)
            {
                return source == null
                    ? TransactionType.VirtualCreditToExpenceCategory
                    : TransactionType.VirtualDebitFromExpenceCategory;
            }

            //inc->acc
            if (source.CategoryType == CategoryType.IncomeType &&
                destination.CategoryType == CategoryType.AccountType)
                return TransactionType.Income;

            //acc->exp
            if (source.CategoryType == CategoryType.AccountType &&
                destination.CategoryType == CategoryType.ExpenseType)
                return TransactionType.Expense;

            //acc->b2c
            if (source.CategoryType == CategoryType.AccountType &&
                destination.CategoryType == CategoryType.B2CType)
                return TransactionType.AccountToB2C;

            //acc->acc
            if (source.CategoryType == CategoryType.AccountType &&
                destination.CategoryType == CategoryType.AccountType)
                return TransactionType.Transfer;

            //inc->acc2
            if (source.CategoryType == CategoryType.IncomeType &&
                destination.CategoryType == CategoryType.AccountTypeVer2)
                return TransactionType.Income;

            //acc2->exp
            if (source.CategoryType == CategoryType.AccountTypeVer2 &&
                destination.CategoryType == CategoryType.ExpenseType)
                return TransactionType.Expense;

            //acc2->b2c
            if (source.CategoryType == CategoryType.AccountTypeVer2 &&
                destination.CategoryType == CategoryType.B2CType)
                return TransactionType.AccountToB2C;

            //acc2->acc2
            if (source.CategoryType == CategoryType.AccountTypeVer2 &&
                destination.CategoryType == CategoryType.AccountTypeVer2)
                return TransactionType.Transfer;

            //inc->b2c
            if (source.CategoryType == CategoryType.IncomeType &&
                destination.CategoryType == CategoryType.B2CType)
                return TransactionType.IncomeToB2C;

            //b2c->acc
            if (source.CategoryType == CategoryType.B2CType &&
                destination.CategoryType == CategoryType.AccountType)
                return TransactionType.B2CToAccount;

            //b2c->exp
            if (source.CategoryType == CategoryType.B2CType &&
                destination.CategoryType == CategoryType.ExpenseType)
                return TransactionType.B2CExpence;

            //b2c->b2c
            if (source.CategoryType == CategoryType.B2CType &&
                destination.CategoryType == CategoryType.B2CType)
                return TransactionType.B2CTransfer;

            //acc->b2b
            if (source.CategoryType == CategoryType.AccountType &&
                destination.CategoryType == CategoryType.B2BType)
                return TransactionType.AccountToB2B;

            //b2b->acc
            if (source.CategoryType == CategoryType.B2BType &&
                destination.CategoryType == CategoryType.AccountType)
                return TransactionType.B2BToAccount;

            //b2c->b2b
            if (source.CategoryType == CategoryType.B2CType &&
                destination.CategoryType == CategoryType.B2BType)
                return TransactionType.B2CToB2B;

            //b2b->b2c
            if (source.CategoryType == CategoryType.B2BType &&
                destination.CategoryType == CategoryType.B2CType)
                return TransactionType.B2BToB2C;

            //b2b->exp
            if (source.CategoryType == CategoryType.B2BType &&
                destination.CategoryType == CategoryType.ExpenseType)
                return TransactionType.B2BExpence;

            //inc->b2b
            if (source.CategoryType == CategoryType.IncomeType &&
                destination.CategoryType == CategoryType.B2BType)
                return TransactionType.IncomeToB2B;

            //b2b->b2b
            if (source.CategoryType == CategoryType.B2BType &&
                destination.CategoryType == CategoryType.B2BType)
                return TransactionType.B2BTransfer;

            // Reached for every pair not listed, for example any expense-type source, or
            // AccountTypeVer2 to B2BType.
            return TransactionType.WrongTransaction;
        }
    }
}
