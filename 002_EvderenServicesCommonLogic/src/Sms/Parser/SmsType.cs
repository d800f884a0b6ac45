/*
 * Kinds of SMS that a type parser returns, numbered from 0.
 */
namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public enum SmsType
    {
        Income = 0,
        Transferin = 1,
        Transferout = 2,
        Expense = 3,
        Service = 4,
        CheckOfF = 5
    }
}
