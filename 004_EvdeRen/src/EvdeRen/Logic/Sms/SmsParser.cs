/*
 * Turns an incoming SMS into an SmsMetaInfo. It finds the sending bank by phone number, then picks
 * the first of that bank's linkings that CheckSmsForLinking accepts. It builds the record from the
 * body and that linking, and saves it when an amount and a currency are present. Any failed step
 * returns an empty SmsMetaInfo instead of null.
 */
using System.Linq;
using EvdeRen.Data.Sms;
using EvdeRen.Data.Sms.Factory;
using Evderen.Services.CommonLogic.Sms.Parser;
using Evderen.Services.CommonLogic.Sms.Factory;
using Logic.Sms.Converter;

namespace EvdeRen.Logic.Sms
{
    public class SmsParser : ISmsParser
    {
		private const string Tag = "SmsParser";

        private readonly ILinkingService _linkingService;
        private readonly ISmsService _smsService;
        private readonly ISettingsService _settingsService;
        private readonly IBankService _bankService;
        private readonly IRegexParser _regexParser;
        private readonly ISmsMetaInfoFactory smsMetaInfoFactory;
        private readonly ISmsMetaInfoConverter smsMetaInfoConverter;

        public SmsParser(ILinkingService linkingService,
            ISmsService smsService,
            ISettingsService settingsService,
            IBankService bankService,
            IRegexParser regexParser, ISmsMetaInfoFactory smsMetaInfoFactory, ISmsMetaInfoConverter smsMetaInfoConverter)
        {
            this.smsMetaInfoConverter = smsMetaInfoConverter;
            this.smsMetaInfoFactory = smsMetaInfoFactory;
            _linkingService = linkingService;
            _smsService = smsService;
            _settingsService = settingsService;
            _bankService = bankService;
            _regexParser = regexParser;
        }
        
        public SmsMetaInfo ParseSmsMessage(SmsMessageHolder sms)
        {
            var smsMetaInfo = new SmsMetaInfo();
			
			var bank = _bankService.FindByPhoneNumber(sms.PhoneNumber);

			// If the sender is not found as given, one retry is made. The two spellings of one
			// sender name, with and without a space, are tried against each other. Any other
			// number is retried with dashes removed, e.g. 8-800-100 becomes 8800100.
			if (bank == null)
			{
				if (sms.PhoneNumber == "Touch Bank")
				{
					bank = _bankService.FindByPhoneNumber("TouchBank");
				}
				else if (sms.PhoneNumber == "TouchBank")
				{
					bank = _bankService.FindByPhoneNumber("Touch Bank");
				}
				else
				{
					var number = sms.PhoneNumber.Replace("-", "");
					bank = _bankService.FindByPhoneNumber(number);
				}

				if (bank == null)
				{
					return smsMetaInfo;
				}
			}
			
            var linkings = _linkingService.SelectByBank(bank.Uid);

            if (linkings == null)
            {
                return smsMetaInfo;
            }

            // The first of the bank's linkings for which CheckSmsForLinking succeeds is used, in
            // the order the linking service returns them.
            var linking = linkings.FirstOrDefault(l => CheckSmsForLinking(sms, l));

            if (linking == null)
            {
                return smsMetaInfo;
            }

            // The factory builds a record from the body and the linking's number, bank uid and
            // category uid; the converter turns it into the SmsMetaInfo returned.
            smsMetaInfo = smsMetaInfoConverter.Convert(smsMetaInfoFactory.Create(sms.Body, linking.Number, linking.BankUid, linking.CategoryUid));

	        SaveIfParsed(smsMetaInfo);

	        return smsMetaInfo;
        }

        private void SaveIfParsed(SmsMetaInfo smsMetaInfo)
        {
            // Only a non-zero amount with a currency counts as parsed. Such a record is marked
            // Recognized and stored, and the flag to show the SMS transaction list is raised.
            // Otherwise the record is returned unsaved.
            if (smsMetaInfo.Amount != 0.0M && !string.IsNullOrEmpty(smsMetaInfo.Currency))
            {
                smsMetaInfo.Status = SmsParsingStatus.Recognized;
                _smsService.Add(smsMetaInfo);
                _settingsService.NeedShowSmsTransactionsList = true;
            }
        }

        private bool CheckSmsForLinking(SmsMessageHolder sms, Linking linking)
        {
            return _regexParser.ParseWithPatternEscape(sms.Body, linking.Number).Success;
        }
    }

    public class SmsMessageHolder
    {
        public string PhoneNumber { get; set; }
        public string Body { get; set; }

        /// <summary>
        /// True when either the phone number or the body is null or empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(PhoneNumber) || string.IsNullOrEmpty(Body); }
        }
    }

    public class CurrencyContainer
    {
        public int Index { get; set; }
        public string Currency { get; set; }
    }
}
