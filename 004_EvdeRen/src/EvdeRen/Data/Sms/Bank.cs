using SQLite;

namespace EvdeRen.Data.Sms
{
    public class Bank
    {
        // the row's own key: BankService.UpdateBank gives a bank the server's uid and updates it
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public string Uid { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public long Timestamp { get; set; }
    }
}
