using SQLite;

namespace EvdeRen.Data.Sms
{
    public class Bank
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public long Timestamp { get; set; }
    }
}
