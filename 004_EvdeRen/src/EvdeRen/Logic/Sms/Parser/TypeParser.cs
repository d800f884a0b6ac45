/*
 * Classifies an SMS as income, transfer, expense or service from the bank's regex patterns.
 * Patterns whose purpose is not a key of Types are skipped, and patterns are tried in repository
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data.Sms;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Logic.Sms
{
    // The SMS type is the purpose of the first of the bank's type patterns that matches; an expense otherwise.
    public class TypeParser : ITypeParser
    {
        /// <summary>
        /// Maps pattern purposes to SMS types. Any purpose absent here, such as Merchant, is never
        /// used for classification.
        /// </summary>
        private static readonly Dictionary<PatternPurpose, SmsType> Types = new Dictionary<PatternPurpose, SmsType>
        {
            { PatternPurpose.Income, SmsType.Income },
            { PatternPurpose.TransferIn, SmsType.Transferin },
            { PatternPurpose.TransferOut, SmsType.Transferout },
            { PatternPurpose.Expense, SmsType.Expense },
            { PatternPurpose.Service, SmsType.Service },
        };

        private readonly IPatternRepository patternRepository;
        private readonly IRegexParser regexParser;

        public TypeParser(IPatternRepository patternRepository, IRegexParser regexParser)
        {
            this.patternRepository = patternRepository;
            this.regexParser = regexParser;
        }

        public SmsType Parse(string message, string bankUid)
        {
            // LINQ runs lazily, so FirstOrDefault stops at the first matching pattern and later
            // patterns are never evaluated.
            var pattern = patternRepository.SelectByBank(bankUid)
                .Where(p => Types.ContainsKey(p.Purpose))
                .FirstOrDefault(p => regexParser.ParseWithPattern(message, p.Value, true).Success);
            // With no match, or no type patterns for the bank, the SMS defaults to Expense.
            return pattern == null ? SmsType.Expense : Types[pattern.Purpose];
        }
    }
}
