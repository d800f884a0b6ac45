/*
 * Wipes the locally stored finance data by calling Clear on each injected repository, then raises
 * LocalDataDeleted and marks all settings as synchronized. DeleteLocalData does all the work. Its
 * flag decides whether the SMS-parsing data (linking, banks, patterns, SMS meta info and phone
 * numbers) is wiped too or kept. The repositories come in through the constructor and are held for
 * the object's lifetime, so every call clears the same stores.
 */
using System;
using Data.CashFlow;
using EvdeRen.Data;
using EvdeRen.Data.Repositories;
using EvdeRen.Data.Repositories.Interfaces;
using EvdeRen.Data.Sms;
using EvdeRen.Data.Sms.Repositories;
using EvdeRen.Data.Tags;
using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Logic.Synchronization
{
    public class LocalDataEraser : ILocalDataEraser
    {
        /// <summary>
        /// Starts with an empty handler, so the raise at the end of DeleteLocalData never meets a
        /// null delegate, even when nobody has subscribed.
        /// </summary>
        public event Action LocalDataDeleted = () => { };

        private readonly ICategoryRepository categoryRepository;
        private readonly ITransactionRepository transactionRepository;
        private readonly IDebtPaymentRepository debtRepository;
        private readonly ITagRepositoryNew tagRepository;
        private readonly ICashFlowRepository cashFlowRepository;
        private readonly ILinkingRepository linkingRepository;
        private readonly IBankRepository bankRepository;
        private readonly IPatternRepository patternRepository;
        private readonly ISmsMetaInfoRepository smsRepository;
        private readonly IPhoneNumberRepository phoneNumberRepository;
        private readonly ISettingsService settingsService;
        private readonly IRepeatingTransactionRepository repeatingTransactionRepository;
        private readonly ITagFavoriteRepository favoriteRepository;
        private readonly ITransactionTagLinkRepository transactionTagLink;

        public LocalDataEraser(ITransactionRepository transactionRepository,
            ICategoryRepository categoryRepository,
            IDebtPaymentRepository debtRepository, 
            ITagRepositoryNew tagRepository,
            ILinkingRepository linkingRepository,
            IBankRepository bankRepository,
            IPatternRepository patternRepository,
            ISmsMetaInfoRepository smsRepository,
            IPhoneNumberRepository phoneNumberRepository,
            ICashFlowRepository cashFlowRepository,
            ISettingsService settingsService,
            IRepeatingTransactionRepository repeatingTransactionRepository,
            ITagFavoriteRepository favoriteRepository,
            ITransactionTagLinkRepository transactionTagLink)
        {
            this.transactionTagLink = transactionTagLink;
            this.favoriteRepository = favoriteRepository;
            this.repeatingTransactionRepository = repeatingTransactionRepository;
            this.settingsService = settingsService;
            this.phoneNumberRepository = phoneNumberRepository;
            this.smsRepository = smsRepository;
            this.patternRepository = patternRepository;
            this.bankRepository = bankRepository;
            this.linkingRepository = linkingRepository;
            this.cashFlowRepository = cashFlowRepository;
            this.tagRepository = tagRepository;
            this.debtRepository = debtRepository;
            this.transactionRepository = transactionRepository;
            this.categoryRepository = categoryRepository;
            this.transactionTagLink = transactionTagLink;
        }

        /// <summary>
        /// With fromBalanceRecalculation true, only categories, transactions, debts, tags, cash
        /// flow, repeating transactions, favourites and tag links are cleared, and the SMS-related
        /// stores are left as they are. Both paths end with the event and the settings flag.
        /// </summary>
        public void DeleteLocalData(bool fromBalanceRecalculation = false)
        {
            categoryRepository.Clear();

            transactionRepository.Clear();

            debtRepository.Clear();

            tagRepository.Clear();

            cashFlowRepository.Clear();

            repeatingTransactionRepository.Clear();

            tagRepository.Clear();

            favoriteRepository.Clear();

            transactionTagLink.Clear();

            // Skipped on a balance recalculation, which keeps the bank, pattern, SMS and
            // phone-number records and their links intact.
            if (!fromBalanceRecalculation)
            {
                linkingRepository.Clear();

                bankRepository.Clear();

                patternRepository.Clear();

                smsRepository.Clear();

                phoneNumberRepository.Clear();
            }

            // Subscribers are notified only after every Clear call has returned, so any handler
            // that reads the repositories sees them already emptied.
            LocalDataDeleted();

            // Set last, after subscribers have run, so the settings are flagged as synchronized
            // only once the whole wipe has finished without throwing.
            settingsService.AllSettingsSynchronized = true;
        }
    }
}
