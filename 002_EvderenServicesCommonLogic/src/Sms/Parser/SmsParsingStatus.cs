/*
 * Progress states for a parsed SMS. Fail is zero and is therefore the enum's default value.
 */
namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public enum SmsParsingStatus
    {
        Fail = 0,
        Recognized = 1,
        Accepted = 2,
        Declined = 3,
        Fullrecognized = 4,
        AddedToCategory = 5
    }
}
