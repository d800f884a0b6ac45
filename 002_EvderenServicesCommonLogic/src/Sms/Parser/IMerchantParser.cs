/*
 * Declares extracting a merchant string from an SMS message, given a bank uid.
 */
namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public interface IMerchantParser
    {
        string Parse(string message, string bankUid);
    }
}
