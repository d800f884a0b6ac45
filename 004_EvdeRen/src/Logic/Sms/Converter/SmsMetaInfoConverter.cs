using EvdeRen.Data;
using EvdeRen.Data.Sms;
using Services.CommonLogic.Common;

namespace Logic.Sms.Converter
{
    // The factory gets the linking's card number where the model says PhoneNumber (SmsParser passes linking.Number).
    public class SmsMetaInfoConverter : ISmsMetaInfoConverter
    {
        public SmsMetaInfo Convert(SmsMetaInfoModel smsModel)
        {
            // Each call generates a new Uid, so converting the same model twice gives two records
            // with different identities.
            return new SmsMetaInfo
            {
                Uid = DbHelper.GenerateUid(),
                Message = smsModel.Message,
                Date = smsModel.Date,
                Amount = smsModel.Amount,
                Currency = smsModel.Currency,
                Type = smsModel.Type,
                Status = smsModel.Status,
                BankUid = smsModel.BankUid,
                CardNumber = smsModel.PhoneNumber,
                Merchant = smsModel.Merchant,
                CategoryUid = smsModel.CategoryUid,
            };
        }
    }
}
