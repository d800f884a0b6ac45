/*
 * Build new Bank, Pattern and Linking rows. Each one gets a fresh uid from DbHelper.GenerateUid,
 * except through the Bank overload that is given a uid.
 */
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Data.Sms.Factory
{
    public interface IBankFactory
    {
        Bank Create(string uid, string name, string phoneNumber);
        Bank Create(string number);
    }

    public interface IPatternFactory
    {
        Pattern Create(string value, string bankUid, PatternPurpose purpose, long timestamp, bool deleted);
    }

    public interface ILinkingFactory
    {
        Linking Create(string categoryUid, string bankUid, string cardNumber);
    }

    public class BankFactory : IBankFactory
    {
        public Bank Create(string uid, string name, string phoneNumber)
        {
            // Timestamp is the current time, whereas PatternFactory takes its timestamp from the
            // caller.
            return new Bank { Uid = uid, Name = name, PhoneNumber = phoneNumber, Timestamp = DbHelper.CurrentTimestamp };
        }

        // A bank known only by the number its SMS come from.
        public Bank Create(string number)
        {
            // Both the name and the phone number are set to the sender number.
            return Create(DbHelper.GenerateUid(), number, number);
        }
    }

    public class PatternFactory : IPatternFactory
    {
        /// <summary>
        /// The uid is always new; the timestamp and deleted flag are copied from the caller.
        /// </summary>
        public Pattern Create(string value, string bankUid, PatternPurpose purpose, long timestamp, bool deleted)
        {
            return new Pattern
            {
                Uid = DbHelper.GenerateUid(),
                Value = value,
                BankUid = bankUid,
                Purpose = purpose,
                Timestamp = timestamp,
                Deleted = deleted
            };
        }
    }

    public class LinkingFactory : ILinkingFactory
    {
        public Linking Create(string categoryUid, string bankUid, string cardNumber)
        {
            // The card number is stored in Linking.Number.
            return new Linking { Uid = DbHelper.GenerateUid(), CategoryUid = categoryUid, BankUid = bankUid, Number = cardNumber };
        }
    }
}
