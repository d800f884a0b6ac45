/*
 * Declares classifying an SMS message into an SmsType, given a bank uid.
 */
namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public interface ITypeParser
    {
        SmsType Parse(string message, string bankUid);
    }
}
