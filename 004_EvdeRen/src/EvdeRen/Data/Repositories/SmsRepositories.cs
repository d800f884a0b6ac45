/*
 * Repositories for SMS parsing data: parsed message metadata, banks, parsing patterns,
 * category-bank linkings and bank phone numbers. Each adds lookups on top of SqliteRepository and
 * returns materialised lists. BankRepository swaps the base upsert for a plain insert.
 * PhoneNumberRepository guards its reads and its clearing against the table not existing yet.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data.Sms;
using EvdeRen.Data.Sms.Repositories;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Data.Repositories
{
    public class SmsMetaInfoRepository : SqliteRepository<SmsMetaInfo>, ISmsMetaInfoRepository
    {
        public SmsMetaInfoRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public SmsMetaInfo Get(string uid) => Find(uid);

        public bool Exists(string uid) => Find(uid) != null;

        /// <summary>
        /// Newest message first.
        /// </summary>
        public IList<SmsMetaInfo> GetAll() => Table.OrderByDescending(s => s.Date).ToList();

        public IEnumerable<SmsMetaInfo> GetRecognizedSms()
        {
            // Both recognition statuses count; the newest message comes first.
            return Table.Where(s => s.Status == SmsParsingStatus.Recognized || s.Status == SmsParsingStatus.Fullrecognized)
                .OrderByDescending(s => s.Date).ToList();
        }

        public IEnumerable<SmsMetaInfo> GetRecognizedSmsForAccount(string categoryUid)
        {
            // Filters the recognized list in memory, keeping its newest-first order.
            return GetRecognizedSms().Where(s => s.CategoryUid == categoryUid).ToList();
        }
    }

    public class BankRepository : SqliteRepository<Bank>, IBankRepository
    {
        public BankRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        /// <summary>
        /// Queries by Uid and takes the first match instead of using a primary key Find.
        /// </summary>
        public Bank Get(string uid) => Table.Where(b => b.Uid == uid).FirstOrDefault();

        public Bank GetByPhoneNumber(string phoneNumber)
        {
            // Exact string match on the stored number; the result is null when no bank has it.
            return Table.Where(b => b.PhoneNumber == phoneNumber).FirstOrDefault();
        }

        public bool Exists(string bankUid) => Get(bankUid) != null;

        public override void Insert(Bank item)
        {
            // A plain insert rather than the base InsertOrReplace, so an existing row is never
            // overwritten.
            Db.Insert(item);
        }

        public IEnumerable<Bank> GetAll() => Table.ToList();
    }

    public class PatternRepository : SqliteRepository<Pattern>, IPatternRepository
    {
        public PatternRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public Pattern Get(string uid) => Find(uid);

        public bool Exists(string patternUid) => Find(patternUid) != null;

        public IEnumerable<Pattern> GetAll() => Table.ToList();

        public IEnumerable<Pattern> SelectByBank(string bankUid)
        {
            return Table.Where(p => p.BankUid == bankUid).ToList();
        }

        public IEnumerable<Pattern> SelectByBankWithPurpose(string bankUid, PatternPurpose purpose)
        {
            // Both the bank and the purpose must match.
            return Table.Where(p => p.BankUid == bankUid && p.Purpose == purpose).ToList();
        }
    }

    public class LinkingRepository : SqliteRepository<Linking>, ILinkingRepository
    {
        public LinkingRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public Linking Get(string linkingUid) => Find(linkingUid);

        public IEnumerable<Linking> GetAll() => Table.ToList();

        public IEnumerable<Linking> SelectByCategory(string categoryUid)
        {
            return Table.Where(l => l.CategoryUid == categoryUid).ToList();
        }

        public IEnumerable<Linking> SelectByBank(string bankUid)
        {
            return Table.Where(l => l.BankUid == bankUid).ToList();
        }

        /// <summary>
        /// True when the table has any row.
        /// </summary>
        public bool IsAny() => Table.Count() > 0;
    }

    public class PhoneNumberRepository : SqliteRepository<PhoneNumber>, IPhoneNumberRepository
    {
        public PhoneNumberRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        // The table exists once the migration to version 44 has renamed TelephoneNumber.
        private bool TableExists => Db.GetTableInfo(nameof(PhoneNumber)).Count > 0;

        public IEnumerable<PhoneNumber> GetForBank(string bankUid)
        {
            // The table info is read on every call, and without the table an empty list comes back
            // without querying.
            return TableExists ? Table.Where(p => p.BankUid == bankUid).ToList() : new List<PhoneNumber>();
        }

        public override void Clear()
        {
            // Clearing before the table exists does nothing.
            if (TableExists)
            {
                base.Clear();
            }
        }
    }
}
