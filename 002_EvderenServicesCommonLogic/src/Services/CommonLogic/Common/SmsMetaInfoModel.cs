/*
 * Plain data holder for one SMS and what was parsed from it: sender number, bank and category ids,
 * amount, currency, merchant, message type, parsing status and date.
 */
using System;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace Services.CommonLogic.Common
{
    public class SmsMetaInfoModel
    {
        public string Message { get; set; }
        public string PhoneNumber { get; set; }
        public string BankUid { get; set; }
        public string CategoryUid { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Merchant { get; set; }
        public SmsType Type { get; set; }
        public SmsParsingStatus Status { get; set; }
        public DateTime Date { get; set; }
    }
}
