/*
 * Labels what a parsing pattern is for, from transaction kinds to the amount, currency and
 * merchant fields. Values start at 1.
 */
namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public enum PatternPurpose
    {
        Income = 1,
        TransferIn = 2,
        TransferOut = 3,
        Expense = 4,
        Amount = 5,
        Currency = 6,
        Merchant = 7,
        Service = 8,
        GenericCurrency = 9,
        AmountDigit = 10,
    }
}
