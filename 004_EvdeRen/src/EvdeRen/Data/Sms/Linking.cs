using SQLite;

namespace EvdeRen.Data.Sms
{
    // Account (category) linked to a bank and a card number, for SMS import.
    public class Linking
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string CategoryUid { get; set; }
        public string BankUid { get; set; }
        public string Number { get; set; }
    }
}
