/*
 * Stores SMS Pattern records and keeps a settable long LastUpdateTimeStamp. Patterns are read by
 * uid, per bank, per bank and PatternPurpose, or all at once. CheckUpdates takes a set of bank
 * ids.
 */
using System.Collections.Generic;
using EvdeRen.Data.Sms;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Logic.Sms
{
    public interface IPatternService
    {
        long LastUpdateTimeStamp { get; set; }

        void Insert(Pattern pattern);

        void Update(Pattern pattern);

        void Delete(Pattern pattern);

        bool Exists(Pattern pattern);

        Pattern GetByUid(string uid);

        IEnumerable<Pattern> SelectByBank(string bankUid);

        IEnumerable<Pattern> SelectByBankWithPurpose(string bankUid, PatternPurpose purpose);

        IEnumerable<Pattern> SelectAll();

        void CheckUpdates(IEnumerable<string> bankIds);
    }
}
