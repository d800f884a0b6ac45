/*
 * Storage contracts for SMS import data: parsed messages, banks, parsing patterns and account
 * linkings. All four declare Get by uid, a whole-table read, Insert, Update, Delete and Clear.
 * Beyond that, each adds lookups by its own keys: phone number for banks, bank and purpose for
 * patterns, category or bank for linkings.
 */
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Data.Sms
{
    public interface ISmsMetaInfoRepository
    {
        SmsMetaInfo Get(string uid);
        bool Exists(string uid);
        IList<SmsMetaInfo> GetAll();
        IEnumerable<SmsMetaInfo> GetRecognizedSms();
        /// <summary>
        /// The recognized messages narrowed to one account, identified by its category uid.
        /// </summary>
        IEnumerable<SmsMetaInfo> GetRecognizedSmsForAccount(string categoryUid);
        void Insert(SmsMetaInfo smsMetaInfo);
        void Update(SmsMetaInfo smsMetaInfo);
        void Delete(SmsMetaInfo smsMetaInfo);
        void Clear();
    }

    public interface IBankRepository
    {
        Bank Get(string uid);
        Bank GetByPhoneNumber(string phoneNumber);
        bool Exists(string bankUid);
        IEnumerable<Bank> GetAll();
        void Insert(Bank bank);
        void Update(Bank bank);
        void Delete(Bank bank);
        void Clear();
    }

    public interface IPatternRepository
    {
        Pattern Get(string uid);
        bool Exists(string patternUid);
        IEnumerable<Pattern> GetAll();
        IEnumerable<Pattern> SelectByBank(string bankUid);
        /// <summary>
        /// Narrows a bank's patterns to one PatternPurpose.
        /// </summary>
        IEnumerable<Pattern> SelectByBankWithPurpose(string bankUid, PatternPurpose purpose);
        void Insert(Pattern amountPattern);
        void Update(Pattern valuePattern);
        void Delete(Pattern pattern);
        void Clear();
    }

    public interface ILinkingRepository
    {
        Linking Get(string linkingUid);
        IEnumerable<Linking> GetAll();
        IEnumerable<Linking> SelectByCategory(string categoryUid);
        IEnumerable<Linking> SelectByBank(string bankUid);
        /// <summary>
        /// Whether any linking exists at all.
        /// </summary>
        bool IsAny();
        void Insert(Linking linking);
        void Update(Linking linking);
        void Delete(Linking linking);
        void Clear();
    }
}
