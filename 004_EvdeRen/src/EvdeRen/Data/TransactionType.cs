/*
 * Lists the kinds of transaction stored in Transaction.TransactionType. The values are numbered in
 * declaration order from Income = 0, so reordering or inserting names changes the number behind
 * each later name.
 */
namespace EvdeRen.Data
{
    public enum TransactionType
    {
        Income,
        Expense,
        Transfer,
        AccountToB2C,
        IncomeToB2C,
        B2CToAccount,
        B2CExpence,
        B2CTransfer,
        AccountToB2B,
        B2BToAccount,
        B2CToB2B,
        B2BToB2C,
        B2BExpence,
        IncomeToB2B,
        B2BTransfer,
        VirtualCreditToExpenceCategory,
        VirtualDebitFromExpenceCategory,
        WrongTransaction
    }
}
