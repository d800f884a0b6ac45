/*
 * Converts a stored SMS metadata model into an SmsMetaInfo through a single call.
 */
using EvdeRen.Data.Sms;
using Services.CommonLogic.Common;

namespace Logic.Sms.Converter
{
    public interface ISmsMetaInfoConverter
    {
        SmsMetaInfo Convert(SmsMetaInfoModel smsModel);
    }
}
