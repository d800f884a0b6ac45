/*
 * Translates between the app's SMS data objects and their protocol-buffer messages. Patterns go
 * both ways through the two Convert overloads, and FromPatternProto reuses the proto-to-Pattern
 * one. Banks are handed to the injected bank converter, and parsed SMS meta info becomes a
 * ServerSms message in one direction only.
 */
using EvdeRen.Data.Sms;
using EvdeRen.Logic.Sms.Protocol;
using Evderen.Services.CommonLogic.Sms.Parser;
using Proto;

namespace EvdeRen.Logic.Sms.Converter
{
    public class SmsProtocolConverter : ISmsProtocolConverter, IPatternConverter
    {
        private readonly IBankConverter bankConverter;

        public SmsProtocolConverter(IBankConverter bankConverter)
        {
            this.bankConverter = bankConverter;
        }

        public global::EvdeRen.Data.Sms.Pattern FromPatternProto(SmsPatternProto patternProto)
        {
            return Convert(patternProto);
        }

        public global::EvdeRen.Data.Sms.Bank FromBankProto(global::Proto.Bank bankProto)
        {
            return bankConverter.Convert(bankProto);
        }

        /// <summary>
        /// Null bank, text, currency and merchant strings become empty strings. The amount is
        /// narrowed from decimal to double, the status enum is sent as its int value and the date
        /// as DateTime ticks. BuildPartial builds the message without checking that required fields
        /// are set.
        /// </summary>
        public ServerSms FromSmsMetaInfo(SmsMetaInfo smsMetaInfo)
        {
            return ServerSms.CreateBuilder()
                .SetId(smsMetaInfo.Uid)
                .SetBankId(smsMetaInfo.BankUid ?? string.Empty)
                .SetText(smsMetaInfo.Message ?? string.Empty)
                .SetAmount((double)smsMetaInfo.Amount)
                .SetCurrency(smsMetaInfo.Currency ?? string.Empty)
                .SetMerchant(smsMetaInfo.Merchant ?? string.Empty)
                .SetStatus((int)smsMetaInfo.Status)
                .SetDate(smsMetaInfo.Date.Ticks)
                .BuildPartial();
        }

        /// <summary>
        /// Unlike FromSmsMetaInfo, this copies strings as they are, with no null-to-empty
        /// substitution.
        /// </summary>
        public SmsPatternProto Convert(global::EvdeRen.Data.Sms.Pattern pattern)
        {
            return SmsPatternProto.CreateBuilder()
                .SetId(pattern.Uid)
                .SetValue(pattern.Value)
                .SetBankId(pattern.BankUid)
                .SetPurpose((int)pattern.Purpose)
                .BuildPartial();
        }

        /// <summary>
        /// The int purpose is cast straight to PatternPurpose, so a number with no matching enum
        /// member stays as that raw value.
        /// </summary>
        public global::EvdeRen.Data.Sms.Pattern Convert(SmsPatternProto smsPattern)
        {
            return new global::EvdeRen.Data.Sms.Pattern
            {
                Uid = smsPattern.Id,
                Value = smsPattern.Value,
                BankUid = smsPattern.BankId,
                Purpose = (PatternPurpose)smsPattern.Purpose,
            };
        }
    }
}
