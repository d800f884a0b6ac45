/*
 * Copies a bank's uid, name, phone number and timestamp between the stored Bank model and its
 * protocol message, in both directions, with the proto's Id mapped to Uid.
 */
using EvdeRen.Data.Sms;

namespace EvdeRen.Logic.Sms.Converter
{
    public class BankConverter : IBankConverter
    {
        public Bank Convert(Proto.Bank bankProto)
        {
            return new Bank
            {
                Uid = bankProto.Id,
                Name = bankProto.Name,
                PhoneNumber = bankProto.PhoneNumber,
                Timestamp = bankProto.Timestamp
            };
        }

        public Proto.Bank Convert(Bank bank)
        {
            var builder = Proto.Bank.CreateBuilder();

            builder.SetId(bank.Uid);
            builder.SetName(bank.Name);
            builder.SetPhoneNumber(bank.PhoneNumber);
            builder.SetTimestamp(bank.Timestamp);

            // BuildPartial returns the message without checking that required fields are set.
            return builder.BuildPartial();
        }
    }
}
