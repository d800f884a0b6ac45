/*
 * Declares building an SmsMetaInfoModel from a message text, a phone number, a bank uid and a
 * category uid.
 */
using Services.CommonLogic.Common;

namespace Evderen.Services.CommonLogic.Sms.Factory
{
    public interface ISmsMetaInfoFactory
    {
        SmsMetaInfoModel Create(string message, string phoneNumber, string bankUid, string categoryUid);
    }
}
