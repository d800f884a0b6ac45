/*
 * Row for one bank SMS: the raw Message alongside the values taken from it, which are date,
 * amount, currency, type, status, card, merchant and a category.
 */
using System;
using Evderen.Services.CommonLogic.Sms.Parser;
using SQLite;

namespace EvdeRen.Data.Sms
{
    // A bank SMS recognised by the parser, waiting to become a transaction.
    public class SmsMetaInfo
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public SmsType Type { get; set; }
        public SmsParsingStatus Status { get; set; }
        public string BankUid { get; set; }
        public string CardNumber { get; set; }
        public string Merchant { get; set; }
        public string CategoryUid { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// The Chosen* fields hold a second category, uid, name and type, kept apart from
        /// CategoryUid and CategoryName.
        /// </summary>
        public string ChosenCategoryUid { get; set; }
        public string ChosenCategoryName { get; set; }
        public string ChosenCategoryType { get; set; }
        public string TagNames { get; set; }
    }
}
