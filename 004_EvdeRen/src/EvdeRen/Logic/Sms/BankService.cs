/*
 * Manages locally stored banks and, through an SMS protocol, gives each one the server's identity
 * and downloads its SMS patterns. Pending work is kept in settings storage as two string arrays,
 * so it survives restarts. One holds phone numbers of banks still awaiting server details, and the
 * other holds bank uids still awaiting patterns. Entries leave these queues only inside the
 * completion callbacks. Construction sends pattern requests for every queued uid and makes sure a
 * built-in general bank with amount and currency patterns exists. A bank created from an unknown
 * number is inserted at once, queued and requested. When the reply comes, the bank is re-keyed to
 * the server id and renamed, and its linkings move with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Common;
using EvdeRen.Data.Sms;
using Evderen.Services.CommonLogic.Currencies;
using EvdeRen.Logic.Sms.Protocol;
using Evderen.Services.CommonLogic.Sms.Parser;
using EvdeRen.Data.Sms.Factory;

namespace EvdeRen.Logic.Sms
{
    public class BankService : IBankService
    {
        /// <summary>
        /// These are the settings keys of the two persistent queues. Their values are string arrays
        /// that the settings helpers below read and write as a whole.
        /// </summary>
        private const string TempBankNumbersArray = "bank_service_temp_banks_ids";
        private const string BankIdsToGetPatterns = "bank_service_get_patterns_banks_ids";
        /// <summary>
        /// Regular expression for an amount: a separator or sign character, then digit runs
        /// optionally split by a space, apostrophe, comma or dot, then up to two further digits.
        /// </summary>
        private const string AmountPattern = "[\\s|;|,|.|:|=|-|+|-|~]([0-9]+(\\s|\\'|\\,|\\.)?)+[0-9]{0,2}";
        /// <summary>
        /// Fixed uid of the built-in general bank. CreateGeneralBank looks the bank up by this uid
        /// to choose between creating and refreshing it.
        /// </summary>
        private const string GeneralBankUid = "d097f461-9c51-4ef0-9912-4e722a948692";
        private const string GeneralBankName = "GeneralBankCK";

        private readonly IBankRepository bankRepository;
        private readonly IPatternService patternService;
        private readonly ISettingsStorage settingsStorage;
        private readonly ISmsProtocol smsProtocol;
        private readonly ISmsProtocolConverter smsProtocolConverter;
        private readonly IBankFactory bankFactory;
        private readonly ILinkingService linkingService;
        private readonly IPatternFactory patternFactory;
        private readonly IPatternRepository patternRepository;

        public BankService(
            IBankRepository bankRepository,
            IBankFactory bankFactory,
            IPatternService patternService,
            ISettingsStorage settingsStorage,
            ISmsProtocol smsProtocol,
            ISmsProtocolConverter smsProtocolConverter,
            ILinkingService linkingService,
            IPatternFactory patternFactory,
            IPatternRepository patternRepository)
        {
            this.patternRepository = patternRepository;
            this.patternFactory = patternFactory;
            this.linkingService = linkingService;
            this.bankFactory = bankFactory;
            this.bankRepository = bankRepository;
            this.patternService = patternService;
            this.settingsStorage = settingsStorage;
            this.smsProtocol = smsProtocol;
            this.smsProtocolConverter = smsProtocolConverter;
            // Pending pattern requests go out before the general bank check. Both run inside the
            // constructor, so building a BankService already touches the repositories, settings
            // storage and the SMS protocol.
            this.SelectPatternsFromServer();
            this.CreateGeneralBank();
        }

        public void Insert(Bank bank)
        {
            this.bankRepository.Insert(bank);
        }

        public void Update(Bank bank)
        {
            this.bankRepository.Update(bank);
        }

        public void Delete(Bank bank)
        {
            this.bankRepository.Delete(bank);
        }

        public bool Exists(Bank bank)
        {
            // A null bank gives false without a repository call. Otherwise existence is judged by
            // Uid alone.
            return bank != null && this.bankRepository.Exists(bank.Uid);
        }

        public Bank CreateBankIfNeeded(string phoneNumber)
        {
            // Only a miss on the phone number creates a bank. Repeated calls with the same number
            // return the stored bank after the first call.
            return this.FindByPhoneNumber(phoneNumber) ?? this.CreateBank(phoneNumber);
        }

        /// <summary>
        /// Retries the server lookup for every queued phone number. Each reply goes to OnGetBank,
        /// which dequeues the number only on a successful answer.
        /// </summary>
        public void GetBanksFromServer()
        {
            foreach (var bankNumber in this.GetTempBankNumbers())
            {
                this.smsProtocol.GetBank(bankNumber, this.OnGetBank);
            }
        }

        public Bank FindByPhoneNumber(string phoneNumber)
        {
            return this.bankRepository.GetByPhoneNumber(phoneNumber);
        }

        public Bank FindByUid(string uid)
        {
            return this.bankRepository.Get(uid);
        }

        /// <summary>
        /// Only queues the numbers for a later GetBanksFromServer and sends no request itself.
        /// Empty strings and duplicates are dropped by SaveTempStringToStorage.
        /// </summary>
        public void SaveBankNumbersToUpdateFromServer(IList<string> bankNumbers)
        {
            foreach (var bankNumber in bankNumbers)
            {
                this.SaveTempStringToStorage(BankService.TempBankNumbersArray, bankNumber);
            }
        }

        public IEnumerable<Bank> SelectAll()
        {
            return this.bankRepository.GetAll();
        }

        /// <summary>
        /// The bank is inserted before the server call, so it exists locally even if no reply
        /// arrives. The number is queued so GetBanksFromServer can retry the lookup.
        /// </summary>
        private Bank CreateBank(string number)
        {
            Bank bank = this.bankFactory.Create(number);
            this.bankRepository.Insert(bank);
            this.SaveTempStringToStorage(BankService.TempBankNumbersArray, number);
            this.smsProtocol.GetBank(bank.PhoneNumber, this.OnGetBank);

            return bank;
        }

        /// <summary>
        /// Empty uids are skipped. Each reply goes to OnSelectPatterns, which removes the uid named
        /// in the response from the queue.
        /// </summary>
        private void SelectPatternsFromServer()
        {
            foreach (var bankId in this.GetBankIdsToSelectPatterns())
            {
                if (string.IsNullOrEmpty(bankId))
                {
                    continue;
                }

                this.smsProtocol.SelectPatterns(bankId, this.OnSelectPatterns);
            }
        }

        /// <summary>
        /// Returns silently when there is no response, the result is not Ok, or no bank is present.
        /// In all of these cases the phone number stays queued for a retry. A server bank whose
        /// phone number matches no local bank is also ignored.
        /// </summary>
        private void OnGetBank(Proto.GetBankCompletedEventArgs eventArgs)
        {
            if (!eventArgs.HasResponse)
            {
                return;
            }

            if (eventArgs.Response.Result != Proto.RequestResult.Ok)
            {
                return;
            }

            if (!eventArgs.Response.HasBank)
            {
                return;
            }

            Proto.Bank serverBank = eventArgs.Response.Bank;
            Bank localBank = this.FindByPhoneNumber(serverBank.PhoneNumber);
            if (localBank == null)
            {
                return;
            }

            // Linkings must move before UpdateBank, because they are matched by the bank's old
            // local Uid. Once the bank is re-keyed to the server id, that lookup would find
            // nothing.
            this.UpdateExistingLinkings(serverBank, localBank);
            this.UpdateBank(localBank, serverBank);
            // The phone number is dequeued and the new server uid is queued before the pattern
            // request is sent. If the pattern reply is lost, the constructor's
            // SelectPatternsFromServer asks again on the next construction.
            this.DeleteTempStringFromStorage(BankService.TempBankNumbersArray, serverBank.PhoneNumber);
            this.SaveTempStringToStorage(BankService.BankIdsToGetPatterns, localBank.Uid);
            this.smsProtocol.SelectPatterns(localBank.Uid, this.OnSelectPatterns);
        }

        private void UpdateExistingLinkings(Proto.Bank serverBank, Bank localBank)
        {
            // Every linking is loaded, then filtered in memory by the bank's current local Uid.
            var suitableLinkings = this.linkingService.SelectAll().Where(x => x.BankUid == localBank.Uid);

            foreach (Linking linking in suitableLinkings)
            {
                linking.BankUid = serverBank.Id;
                this.linkingService.Update(linking);
            }
        }

        private void UpdateBank(Bank localBank, Proto.Bank serverBank)
        {
            // The server id replaces the local Uid. From here on, FindByUid and linkings refer to
            // this bank by the server id.
            localBank.Uid = serverBank.Id;
            localBank.Name = serverBank.Name;
            this.Update(localBank);
        }

        /// <summary>
        /// A converted pattern is inserted only when patternService reports it absent, so a
        /// repeated reply adds no duplicates. The uid removed from the queue is the one carried in
        /// the response.
        /// </summary>
        private void OnSelectPatterns(Proto.SelectPatternsCompletedEventArgs eventArgs)
        {
            if (!eventArgs.HasResponse)
            {
                return;
            }

            if (eventArgs.Response.Result != Proto.RequestResult.Ok)
            {
                return;
            }

            foreach (var pattern in eventArgs.Response.PatternsList)
            {
                var localPattern = this.smsProtocolConverter.FromPatternProto(pattern);

                if (!this.patternService.Exists(localPattern))
                {
                    this.patternService.Insert(localPattern);
                }
            }

            this.DeleteTempStringFromStorage(BankService.BankIdsToGetPatterns, eventArgs.Response.BankId);
        }

        #region settings methods

        private IList<string> GetTempBankNumbers()
        {
            // ToList copies the stored array. Callbacks that rewrite the array during a loop over
            // this list therefore do not change the iteration.
            return this.settingsStorage.GetStringArray(BankService.TempBankNumbersArray).ToList();
        }

        private IList<string> GetBankIdsToSelectPatterns()
        {
            return this.settingsStorage.GetStringArray(BankService.BankIdsToGetPatterns).ToList();
        }

        /// <summary>
        /// Treats the array under the key as a set. Empty strings and exact duplicates are ignored,
        /// and a missing array is created with one element. Example: with [a, b] stored, adding b
        /// changes nothing, while adding c stores [a, b, c].
        /// </summary>
        private void SaveTempStringToStorage(string key, string tempString)
        {
            if (string.IsNullOrEmpty(tempString))
            {
                return;
            }

            var tempStrings = this.settingsStorage.GetStringArray(key);

            if (tempStrings != null)
            {
                var stringList = tempStrings.ToList();

                if (stringList.FindIndex(str => str == tempString) != -1)
                {
                    return;
                }

                stringList.Add(tempString);
                this.settingsStorage.SetStringArray(key, stringList.ToArray());
            }
            else
            {
                this.settingsStorage.SetStringArray(key, new[] { tempString });
            }
        }

        /// <summary>
        /// Removes only the first exact match. An empty string, a missing array or an absent value
        /// leaves storage untouched. Example: [a, b, a] minus a stores [b, a].
        /// </summary>
        private void DeleteTempStringFromStorage(string key, string tempString)
        {
            if (string.IsNullOrEmpty(tempString))
            {
                return;
            }

            var tempStrings = this.settingsStorage.GetStringArray(key);
            if (tempStrings == null)
            {
                return;
            }
            
            var stringList = tempStrings.ToList();

            int index = stringList.FindIndex(str => str == tempString);
            if (index == -1)
            {
                return;
            }

            stringList.RemoveAt(index);
            this.settingsStorage.SetStringArray(key, stringList.ToArray());
        }
        #endregion

        #region general bank methods
        /// <summary>
        /// The first run creates the general bank together with its two patterns. Later runs keep
        /// the bank and rewrite the pattern values, so the current currency list and AmountPattern
        /// replace what was stored.
        /// </summary>
        public void CreateGeneralBank()
        {
            var banki = this.bankRepository.Get(GeneralBankUid);
            if(banki == null)
            {
                var generalBank = this.bankFactory.Create(GeneralBankUid, GeneralBankName, GeneralBankName);
                this.Insert(generalBank);
                this.CreateGeneralPatterns();
            }
            else
            {
                this.UpdateGeneralPatterns();
            }
        }

        private void UpdateGeneralPatterns()
        {
            // Only the first matching pattern for each purpose is rewritten. If none exists,
            // nothing is created here, because patterns are only created together with the bank.
            var currencyPatternList = this.patternRepository.GetAll().Where(bank => bank.Purpose == PatternPurpose.GenericCurrency && bank.BankUid == GeneralBankUid).ToList();
            if (currencyPatternList != null && currencyPatternList.Any())
            {
                var currencyPattern = currencyPatternList.First();
                // The currency alias keys are joined into one alternation. For example, keys A, B
                // and C become A|B|C.
                currencyPattern.Value = string.Join("|", Evderen.Services.CommonLogic.Currencies.CurrencyCodes.CurrencyAliases.Keys);
                this.patternRepository.Update(currencyPattern);
            }

            var amountPatternList = this.patternRepository.GetAll().Where(bank => bank.Purpose == PatternPurpose.AmountDigit  && bank.BankUid == GeneralBankUid).ToList();
            if (amountPatternList != null && amountPatternList.Any())
            {
                var amountPattern = amountPatternList.First();
                amountPattern.Value = AmountPattern;
                this.patternRepository.Update(amountPattern);
            }
        }

        private void CreateGeneralPatterns()
        {
            // Both patterns are created for the general bank uid, each with the current UTC tick
            // count as its time argument.
            var amountPattern = this.patternFactory.Create(AmountPattern, GeneralBankUid, PatternPurpose.AmountDigit, DateTime.UtcNow.Ticks, false);
            this.patternRepository.Insert(amountPattern);

            var currency = string.Join("|", Evderen.Services.CommonLogic.Currencies.CurrencyCodes.CurrencyAliases.Keys);
            var currencyPattern = this.patternFactory.Create(currency, GeneralBankUid, PatternPurpose.GenericCurrency, DateTime.UtcNow.Ticks, false);

            this.patternRepository.Insert(currencyPattern);
        }
        #endregion

    }
}
