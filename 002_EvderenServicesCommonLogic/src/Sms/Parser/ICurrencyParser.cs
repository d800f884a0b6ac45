/*
 * Declares extracting a currency, as a string, from an SMS message text.
 */
namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public interface ICurrencyParser
    {
        string Parse(string message);
    }
}
