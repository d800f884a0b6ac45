/*
 * Builds an SmsMetaInfoModel from one SMS by running each injected parser on the whole message
 * text. Merchant and type lookups are per bank, while amount and currency are not. The date is the
 * current time from the date-time service, not a time read from the SMS.
 */
using Evderen.Services.CommonLogic.Sms.Factory;
using Evderen.Services.CommonLogic.Sms.Parser;
using Services.CommonLogic.Common;

namespace EvdeRen.Logic.Sms
{
    public class SmsMetaInfoFactory : ISmsMetaInfoFactory
    {
        private readonly IAmountParser amountParser;
        private readonly ICurrencyParser currencyParser;
        private readonly IMerchantParser merchantParser;
        private readonly ITypeParser typeParser;
        private readonly IDateTimeService dateTimeService;

        public SmsMetaInfoFactory(IAmountParser amountParser, ICurrencyParser currencyParser, IMerchantParser merchantParser,
            ITypeParser typeParser, IDateTimeService dateTimeService)
        {
            this.amountParser = amountParser;
            this.currencyParser = currencyParser;
            this.merchantParser = merchantParser;
            this.typeParser = typeParser;
            this.dateTimeService = dateTimeService;
        }

        public SmsMetaInfoModel Create(string message, string phoneNumber, string bankUid, string categoryUid)
        {
            var model = new SmsMetaInfoModel
            {
                Message = message,
                PhoneNumber = phoneNumber,
                BankUid = bankUid,
                CategoryUid = categoryUid,
                Amount = amountParser.Parse(message),
                Currency = currencyParser.Parse(message),
                Merchant = merchantParser.Parse(message, bankUid),
                Type = typeParser.Parse(message, bankUid),
                Date = dateTimeService.Now,
            };
            // Recognized needs both a non-zero amount and a non-empty currency; for example,
            // amount 0 with currency "USD" gives Fail. Merchant and type never affect the status.
            model.Status = model.Amount != 0 && !string.IsNullOrEmpty(model.Currency) ? SmsParsingStatus.Recognized : SmsParsingStatus.Fail;
            return model;
        }
    }
}
