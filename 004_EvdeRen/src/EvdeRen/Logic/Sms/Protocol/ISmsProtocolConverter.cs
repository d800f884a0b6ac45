/*
 * Converts one way only, from Proto messages to data models for patterns and banks. It also turns
 * SmsMetaInfo into Proto.ServerSms. Fully qualified names are needed because both imported
 * namespaces contain a type named Bank.
 */
using EvdeRen.Data.Sms;
using Proto;

namespace EvdeRen.Logic.Sms.Protocol
{
    public interface ISmsProtocolConverter
    {
        global::EvdeRen.Data.Sms.Pattern FromPatternProto(global::Proto.SmsPatternProto patternProto);

        global::EvdeRen.Data.Sms.Bank FromBankProto(global::Proto.Bank bankProto);

        global::Proto.ServerSms FromSmsMetaInfo(SmsMetaInfo smsMetaInfo);
    }
}
