/*
 * Pair of amount and currency, both kept as raw text.
 */
namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public class AmountCurrency
    {
        public string Amount { get; set; }
        public string Currency { get; set; }
    }
}
