/*
 * Converts SMS patterns both ways between Pattern and SmsPatternProto; the overload is picked by
 * argument type.
 */
using Proto;
using EvdeRen.Data.Sms;

namespace EvdeRen.Logic.Sms.Converter
{
    public interface IPatternConverter
    {
        SmsPatternProto Convert(Pattern pattern);

        Pattern Convert(SmsPatternProto smsPattern);
    }
}
