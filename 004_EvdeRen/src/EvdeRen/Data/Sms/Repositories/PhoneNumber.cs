using System.Collections.Generic;
using SQLite;

namespace EvdeRen.Data.Sms.Repositories
{
    // Sender number of a bank (legacy table TelephoneNumber, renamed to PhoneNumber).
    public class PhoneNumber
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string BankUid { get; set; }
        public string Value { get; set; }
    }

    public interface IPhoneNumberRepository
    {
        IEnumerable<PhoneNumber> GetForBank(string bankUid);
        void Clear();
    }
}
