/*
 * Finds the merchant name in an SMS by trying the bank's Merchant-purpose regex patterns in the
 * order the repository returns them. The first pattern that matches decides the result, and null
 * means no pattern matched.
 */
using EvdeRen.Data.Sms;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Logic.Sms
{
    // The merchant is what the bank's Merchant pattern captures (group "merchant", else the first group).
    public class MerchantParser : IMerchantParser
    {
        private readonly IPatternRepository patternRepository;
        private readonly IRegexParser regexParser;

        public MerchantParser(IPatternRepository patternRepository, IRegexParser regexParser)
        {
            this.patternRepository = patternRepository;
            this.regexParser = regexParser;
        }

        public string Parse(string message, string bankUid)
        {
            foreach (var pattern in patternRepository.SelectByBankWithPurpose(bankUid, PatternPurpose.Merchant))
            {
                var match = regexParser.ParseWithPattern(message, pattern.Value, true);
                if (!match.Success)
                {
                    continue;
                }

                // A group name missing from the regex yields an unsuccessful Group in .NET, so
                // this falls back to group 1 when a capture group exists, or else to the whole
                // match (group 0).
                var group = match.Groups["merchant"].Success ? match.Groups["merchant"] : match.Groups[match.Groups.Count > 1 ? 1 : 0];
                return group.Value.Trim();
            }

            // Also reached when the bank has no Merchant patterns at all.
            return null;
        }
    }
}
