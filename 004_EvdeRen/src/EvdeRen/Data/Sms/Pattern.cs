/*
 * Row for one bank's SMS pattern, keyed by Uid, with Purpose classifying the Value text and
 * Deleted plus Timestamp marking removal.
 */
using Evderen.Services.CommonLogic.Sms.Parser;
using SQLite;

namespace EvdeRen.Data.Sms
{
    public class Pattern
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string BankUid { get; set; }
        public PatternPurpose Purpose { get; set; }
        public string Value { get; set; }
        public long Timestamp { get; set; }
        public bool Deleted { get; set; }
    }
}
