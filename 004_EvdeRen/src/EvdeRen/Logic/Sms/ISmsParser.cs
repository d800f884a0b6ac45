/*
 * Parses one SmsMessageHolder into an SmsMetaInfo result.
 */
using EvdeRen.Data.Sms;

namespace EvdeRen.Logic.Sms
{
    public interface ISmsParser
    {
        SmsMetaInfo ParseSmsMessage(SmsMessageHolder sms);
    }
}
