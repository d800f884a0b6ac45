/*
 * Brings the local database and settings up from the logic version that SettingsService records to
 * the latest one, running each pending step in ascending order on a thread-pool thread.
 * MakeMigration checks CurrentLogicVersion against each threshold, calls the matching
 * MigrateToVersionN and then stores that number, so a run that stops part-way resumes at the first
 * unfinished step. Steps change the schema through AddColumn, RenameTable, CreateTable and raw
 * SQL. They also reshape data (debt payments, recurring transactions into repeating ones, old tags
 * into TagNew rows) through injected repositories or through services resolved from IoCContainer
 * when used. Many steps catch and log or ignore their own exceptions, so a failed step still
 * advances the stored version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using EvdeRen.Data;
using EvdeRen.Data.ActivityReportModel;
using EvdeRen.Data.Common;
using EvdeRen.Data.Repositories;
using EvdeRen.Data.Sms;
using EvdeRen.Data.Sms.Repositories;
using EvdeRen.Data.Tags;
using EvdeRen.Data.Transactions.Factories;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic.Authorization;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.SearchEngine;
using EvdeRen.Logic.Sms;
using EvdeRen.Logic.Tags;
using EvdeRen.Logic.Transactions.Repeating;
using LorsaTec.Data.Transactions.Factories;
using Data.CashFlow;
using Logic.CashFlow;
using Logic.Feed.Snippets;
using Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using Evderen.Services.CommonLogic.Categories;
using EvdeRen.Data.ActivityReportModel.Abstraction;
using System.Threading;

namespace EvdeRen.Logic
{
    public class MigrationService : IMigrationService
    {
        /// <summary>
        /// Only MigrateToVersion60 raises this, with a percentage from 0 to 100. The empty default
        /// handler lets it be invoked even when nobody has subscribed.
        /// </summary>
        public event Action<int> MigrationProgressChanged = (a) => { };
        /// <summary>
        /// Shared by every step for DDL, raw SQL and the BeginTransaction/CommitTransaction pairs
        /// that wrap some steps.
        /// </summary>
        private readonly IDbManager dbManager;
        private readonly ITransactionService transactionService;

        private readonly IDebtPaymentRepository debtRepository;
        private readonly IDebtTransactionFactory debtFactory;
        private readonly ICategoryRepository categoryRepository;
        private readonly IRepeatingTransactionService repeatingService;
        private readonly ISearchIndexController searchController;
        private readonly ITransactionFactory transactionFactory;
        private readonly ICurrencyService currencyService;
        private readonly IDateTimeService dateTimeService;
        private readonly IRepeatingTransactionFactory repeatingFactory;
        private readonly ITransactionRepository transactionRepository;
        private readonly IRecurringTransactionRepository recurringRepository;
        private readonly ILogger logger;
        private readonly IDebtService debtService;
        private readonly ITagService tagService;
        private readonly ITagServiceNew tagServiceNew;
        private readonly ITagRepository tagRepository;
        private readonly ITagRepositoryNew tagRepositoryNew;

        /// <summary>
        /// These three properties ask the container again on every read instead of capturing an
        /// instance in the constructor, so each check and assignment in MakeMigration performs a
        /// fresh Resolve.
        /// </summary>
        private ITransactionController transactionController => IoCContainer.Container.Resolve<ITransactionController>();
        private ISettingsService SettingsService => IoCContainer.Container.Resolve<ISettingsService>();
        private INotificationServiceSettings NotificationServiceSettings => IoCContainer.Container.Resolve<INotificationServiceSettings>();
        
        /// <summary>
        /// Only stores the dependencies. No database work happens until Migrate is called.
        /// </summary>
        public MigrationService(IDbManager dbManager,
            ITransactionService transactionService,
            IDebtPaymentRepository debtRepository,
            IDebtTransactionFactory debtFactory,
            ICategoryRepository categoryRepository,
            IRepeatingTransactionService repeatingService,
            ISearchIndexController searchController,
            ITransactionFactory transactionFactory,
            ICurrencyService currencyService,
            IDateTimeService dateTimeService,
            IRepeatingTransactionFactory repeatingFactory,
            ITransactionRepository transactionRepository,
            IRecurringTransactionRepository recurringRepository,
            IDebtService debtService,
            ITagService tagService,
            ITagServiceNew tagServiceNew,
            ITagRepository tagRepository,
            ITagRepositoryNew tagRepositoryNew,
            ILogger logger)
        {
            this.tagRepositoryNew = tagRepositoryNew;
            this.tagRepository = tagRepository;
            this.tagServiceNew = tagServiceNew;
            this.tagService = tagService;
            this.debtService = debtService;
            this.logger = logger;
            this.recurringRepository = recurringRepository;
            this.searchController = searchController;
            this.transactionRepository = transactionRepository;
            this.repeatingFactory = repeatingFactory;
            this.dateTimeService = dateTimeService;
            this.currencyService = currencyService;
            this.transactionFactory = transactionFactory;
            this.repeatingService = repeatingService;
            this.categoryRepository = categoryRepository;
            this.debtFactory = debtFactory;
            this.debtRepository = debtRepository;
            this.transactionService = transactionService;
            this.dbManager = dbManager;
        }

        /// <summary>
        /// Returns at once. The whole migration and the callback run on a thread-pool worker, not
        /// on the caller's thread. If MakeMigration throws, the exception leaves the work item
        /// before migrationCompleted is invoked, so the callback is not called.
        /// </summary>
        public void Migrate(Action migrationCompleted)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                MakeMigration();
                
                migrationCompleted?.Invoke();
            });
        }

        /// <summary>
        /// Each block runs only when the stored version is below its number, so a stored 44 skips
        /// every block up to 44 and then runs 45 onward. The version is written right after each
        /// step, so a step that throws part-way is run again on the next launch. For that reason
        /// AddColumn swallows failures such as a column that already exists.
        /// </summary>
        private void MakeMigration()
        {
            if (SettingsService.CurrentLogicVersion < 25)
            {
                MigrateToVersion25();
                SettingsService.CurrentLogicVersion = 25;
            }

            // No block checks for 26, so a stored 25 or 26 goes straight into this one.
            if (SettingsService.CurrentLogicVersion < 27)
            {
                MigrateToVersion27();
                SettingsService.CurrentLogicVersion = 27;
            }

            if (SettingsService.CurrentLogicVersion < 28)
            {
                MigrateToVersion28();
                SettingsService.CurrentLogicVersion = 28;
            }

            if (SettingsService.CurrentLogicVersion < 29)
            {
                MigrateToVersion29();
                SettingsService.CurrentLogicVersion = 29;
            }

            if (SettingsService.CurrentLogicVersion < 30)
            {
                MigrateToVersion30();
                SettingsService.CurrentLogicVersion = 30;
            }

            if (SettingsService.CurrentLogicVersion < 31)
            {
                MigrateToVersion31();
                SettingsService.CurrentLogicVersion = 31;
            }

            if (SettingsService.CurrentLogicVersion < 32)
            {
                MigrateToVersion32();
                SettingsService.CurrentLogicVersion = 32;
            }

            if (SettingsService.CurrentLogicVersion < 33)
            {
                MigrateToVersion33();
                SettingsService.CurrentLogicVersion = 33;
            }

            if (SettingsService.CurrentLogicVersion < 34)
            {
                MigrateToVersion34();
                SettingsService.CurrentLogicVersion = 34;
            }

            if (SettingsService.CurrentLogicVersion < 35)
            {
                MigrateToVersion35();
                SettingsService.CurrentLogicVersion = 35;
            }

            if (SettingsService.CurrentLogicVersion < 36)
            {
                MigrateToVersion36();
                SettingsService.CurrentLogicVersion = 36;
            }

            if (SettingsService.CurrentLogicVersion < 37)
            {
                MigrateToVersion37();
                SettingsService.CurrentLogicVersion = 37;
            }

            if (SettingsService.CurrentLogicVersion < 38)
            {
                MigrateToVersion38();
                SettingsService.CurrentLogicVersion = 38;
            }

            if (SettingsService.CurrentLogicVersion < 39)
            {
                MigrateToVersion39();
                SettingsService.CurrentLogicVersion = 39;
            }

            if (SettingsService.CurrentLogicVersion < 40)
            {
                MigrateToVersion40();
                SettingsService.CurrentLogicVersion = 40;
            }

            if (SettingsService.CurrentLogicVersion < 41)
            {
                MigrateToVersion41();
                SettingsService.CurrentLogicVersion = 41;
            }

            if (SettingsService.CurrentLogicVersion < 42)
            {
                MigrateToVersion42();
                SettingsService.CurrentLogicVersion = 42;
            }

            if (SettingsService.CurrentLogicVersion < 43)
            {
                MigrateToVersion43();
                SettingsService.CurrentLogicVersion = 43;
            }

            if (SettingsService.CurrentLogicVersion < 44)
            {
                MigrateToVersion44();
                SettingsService.CurrentLogicVersion = 44;
            }

            if (SettingsService.CurrentLogicVersion < 45)
            {
                MigrateToVersion45();
                SettingsService.CurrentLogicVersion = 45;
            }

            if (SettingsService.CurrentLogicVersion < 46)
            {
                // Migration to version 46 is dummy
                SettingsService.CurrentLogicVersion = 46;
            }

            if (SettingsService.CurrentLogicVersion < 47)
            {
                MigrateToVersion47();
                SettingsService.CurrentLogicVersion = 47;
            }

            if (SettingsService.CurrentLogicVersion < 48)
            {
                MigrateToVersion48();
                SettingsService.CurrentLogicVersion = 48;
            }

            if (SettingsService.CurrentLogicVersion < 49)
            {
                MigrateToVersion49();
                SettingsService.CurrentLogicVersion = 49;
            }

            if (SettingsService.CurrentLogicVersion < 50)
            {
                MigrateToVersion50();
                SettingsService.CurrentLogicVersion = 50;
            }

            if (SettingsService.CurrentLogicVersion < 51)
            {
                MigrateToVersion51();
                SettingsService.CurrentLogicVersion = 51;
            }

            if (SettingsService.CurrentLogicVersion < 52)
            {
                MigrateToVersion52();
                SettingsService.CurrentLogicVersion = 52;
            }

            if (SettingsService.CurrentLogicVersion < 53)
            {
                MigrateToVersion53();
                SettingsService.CurrentLogicVersion = 53;
            }

            // The version 54 block calls MigrateToVersion53 again before MigrateToVersion54. Promo
            // cards are removed a second time before the search index is rebuilt.
            if (SettingsService.CurrentLogicVersion < 54)
            {
                MigrateToVersion53();
                MigrateToVersion54();
                SettingsService.CurrentLogicVersion = 54;
            }
            
            if (SettingsService.CurrentLogicVersion < 55)
            {
                MigrateToVersion55();
                SettingsService.CurrentLogicVersion = 55;
            }

            if (SettingsService.CurrentLogicVersion < 56)
            {
                MigrateToVersion56();
                SettingsService.CurrentLogicVersion = 56;
            }

            if (SettingsService.CurrentLogicVersion < 57)
            {
                MigrateToVersion57();
                SettingsService.CurrentLogicVersion = 57;
            }

            if (SettingsService.CurrentLogicVersion < 58)
            {
                MigrateToVersion58();
                SettingsService.CurrentLogicVersion = 58;
            }

            if (SettingsService.CurrentLogicVersion < 59)
            {
                MigrateToVersion59();
                SettingsService.CurrentLogicVersion = 59;
            }

            if (SettingsService.CurrentLogicVersion < 60)
            {
                MigrateToVersion60();
                SettingsService.CurrentLogicVersion = 60;
            }

            if (SettingsService.CurrentLogicVersion < 61)
            {
                MigrateToVersion61();
                SettingsService.CurrentLogicVersion = 61;
            }

            if (SettingsService.CurrentLogicVersion < 62)
            {
                MigrateToVersion62();
                SettingsService.CurrentLogicVersion = 62;
            }

            if (SettingsService.CurrentLogicVersion < 63)
            {
                MigrateToVersion63();
                SettingsService.CurrentLogicVersion = 63;
            }

            // No block checks for 64, so a stored 63 or 64 both come here and run
            // MigrateToVersion65.
            if (SettingsService.CurrentLogicVersion < 65)
            {
                MigrateToVersion65();
                SettingsService.CurrentLogicVersion = 65;
            }

            // Indexes are rebuilt after all steps, so tables created above are covered. The
            // version is then set to LastLogicVersion whatever that value is, even one above 65
            // that has no step here.
            dbManager.CreateIndexes();
            SettingsService.CurrentLogicVersion = SettingsService.LastLogicVersion;
        }

        #region Versions
        private void MigrateToVersion25()
        {
            // Boolean columns are added with DEFAULT FALSE, so existing Category rows read as
            // false for the new flag.
            AddColumn("IsDefaultAccount", "Category", ColumnType.Boolean);
        }

        private void MigrateToVersion27()
        {
            AddColumn("ExceptFromBalance", "Category", ColumnType.Boolean);
        }

        private void MigrateToVersion28()
        {
        }

        /// <summary>
        /// Creates indexes and the SMS-related tables and adds BankUid to Category. Any exception,
        /// such as a table or column that already exists, is ignored inside this method.
        /// MigrateToVersion36 calls this again.
        /// </summary>
        private void MigrateToVersion29()
        {
            try
            {
                // для SMS данных
                dbManager.CreateIndexes();
                AddColumn("BankUid", "Category", ColumnType.Varchar);
                dbManager.CreateTable<SmsMetaInfo>();
                dbManager.CreateTable<Bank>();
                dbManager.CreateTable<Pattern>();
            }
            catch (Exception ex)
            {
                // ignored
            }
        }

        /// <summary>
        /// Used by MigrateToVersion44 after the phone-number table is renamed.
        /// </summary>
        private const string SqlDropPatternChainTable = "DROP TABLE IF EXISTS \"PatternChain\"";

        private void MigrateToVersion30()
        {
            // AccountsAnalytic and AccountInfo are emptied before their columns are added.
            // ColumnType.Default adds CurrencyId with no declared type, because AddColumn leaves
            // the type clause empty for it.
            dbManager.ExecuteNonQuery("DELETE FROM [AccountsAnalytic]");
            dbManager.ExecuteNonQuery("DELETE FROM [AccountInfo]");

            AddColumn("CurrencyId", "AccountInfo", ColumnType.Default);
            AddColumn("ExceptFromBalance", "AccountInfo", ColumnType.Boolean);
        }

        private void MigrateToVersion31()
        {
            // CardNumber goes on both Category and SmsMetaInfo.
            AddColumn("CardNumber", "Category", ColumnType.Varchar);
            AddColumn("CardNumber", "SmsMetaInfo", ColumnType.Varchar);
        }

        private void MigrateToVersion32()
        {
            // MigrateToVersion34 repeats these two columns. The repeat only relies on AddColumn
            // catching the failure when they already exist.
            AddColumn("Draft", "Bank", ColumnType.Boolean);
            AddColumn("WithoutCardNumber", "Bank", ColumnType.Boolean);
        }

        private void MigrateToVersion33()
        {
            // Debt data is stored on Transaction rows: counterpart and linked payment as untyped
            // columns, deadline and payment date as DATETIME.
            AddColumn("DebtorCreditor", "Transaction", ColumnType.Default);
            AddColumn("DebtPaymentTransactionId", "Transaction", ColumnType.Default);
            AddColumn("DebtDeadLine", "Transaction", ColumnType.DateTime);
            AddColumn("DebtPaymentDate", "Transaction", ColumnType.DateTime);
        }

        private void MigrateToVersion34()
        {
            // Only re-issues the Bank columns from version 32.
            MigrateToVersion32();
        }

        private void MigrateToVersion35()
        {
            // bf0799c6-aeb9-4bec-85ae-e147c2a2141e
            try
            {
                // Looks up one pattern by a fixed uid and replaces its Value with the alternation
                // expression below. If no pattern has that uid, nothing changes. Any exception is
                // ignored, and the version still advances.
                Pattern valuePattern = IoCContainer.Container.Resolve<IPatternRepository>().Get("bf0799c6-aeb9-4bec-85ae-e147c2a2141e");

                if (valuePattern != null)
                {
                    valuePattern.Value = "rub|rur|руб|рубль|рублей|рубли|р\\.|р\\s";
                    IoCContainer.Container.Resolve<IPatternRepository>().Update(valuePattern);
                }
            }
            catch (Exception ex)
            {
                // ignored
            }
        }

        /// <summary>
        /// Re-runs the steps for 29, 34 (which in turn runs 32) and 35. Each of these tolerates
        /// work that has already been done.
        /// </summary>
        private void MigrateToVersion36()
        {
            MigrateToVersion29();
            MigrateToVersion34();
            MigrateToVersion35();
        }

        private void MigrateToVersion37()
        {
            // Debt payments and the old tag columns share one try block. If CreateDebtPayments
            // throws, TagsMigration is skipped and the error is dropped.
            try
            {
                CreateDebtPayments();
                TagsMigration();
            }
            catch (Exception exception)
            {
                /* ignored */
            }

            // The braces only group the calls. Because AddColumn catches its own failures, the
            // commit is reached even when the Category columns added by versions 29 and 31 already
            // exist.
            dbManager.BeginTransaction();
            {
                AddColumn("Deleted", "Tag", ColumnType.Boolean);
                AddColumn("BankUid", "Category", ColumnType.Varchar);
                AddColumn("CardNumber", "Category", ColumnType.Varchar);
            }
            dbManager.CommitTransaction();
        }

        private void MigrateToVersion38()
        {
        }

        private void MigrateToVersion39()
        {
            // Adds the same three columns as TagsMigration, inside one database transaction.
            dbManager.BeginTransaction();
            {
                // Transaction
                AddColumn("DestinationUidVer2", "Transaction", ColumnType.Default);
                AddColumn("TagLine", "Transaction", ColumnType.Default);

                // RecurringTransaction
                AddColumn("TagLine", "RecurringTransaction", ColumnType.Default);
            }
            dbManager.CommitTransaction();
        }

        private void MigrateToVersion40()
        {
            // Creates the table for FeedSnippet from the Data.Feed namespace, distinct from the
            // Logic.Feed.Snippets import.
            dbManager.CreateTable<Data.Feed.FeedSnippet>();
        }

        /// <summary>
        /// We don't use compatiblity service anymore
        /// </summary>
        [Obsolete("We don't use compatiblity service anymore")]
        private void MigrateToVersion41()
        {

        }

        private void MigrateToVersion42()
        {
            // Collects every transaction from GetAll(true) whose DestinationUidVer2 and
            // DestinationUid are both null or empty. ToList fixes the set before any delete runs,
            // so removing rows does not disturb the enumeration.
            dbManager.BeginTransaction();

            // delete all transaction that went to deleted category
            IList<Transaction> transactions = transactionService.GetAll(true)
                .Where(transaction =>
                            string.IsNullOrEmpty(transaction.DestinationUidVer2) &&
                            string.IsNullOrEmpty(transaction.DestinationUid))
                .ToList();

            foreach (Transaction transaction in transactions)
            {
                // Deletes through the controller by uid rather than the repository, so the
                // controller's own delete handling applies to each row.
                transactionController.Delete(transaction.Uid);
            }

            dbManager.CommitTransaction();
        }

        private void MigrateToVersion43()
        {
            // Reads the sync email directly from the container. A null or empty value ends the
            // step with nothing saved.
            string emailId = IoCContainer.Container.Resolve<ISettingsService>().EmailForSync;
            if (string.IsNullOrEmpty(emailId))
            {
                return;
            }

            // Stores a profile keyed by the sync email with a fixed literal as the second
            // argument.
            IoCContainer.Container.Resolve<IProfilesStorage>().SaveProfile(emailId, "password");
        }

        private void MigrateToVersion44()
        {
            // The order matters. The table is renamed before ConvertBanks reads numbers through
            // IPhoneNumberRepository. Linking is created before CreateLinkingForCategories inserts
            // into it. Categories are read before the Bank table is dropped.
            dbManager.BeginTransaction();

            RenameTable("TelephoneNumber", "PhoneNumber");
            dbManager.ExecuteNonQuery(SqlDropPatternChainTable);

            AddColumn("Merchant", "SmsMetaInfo", ColumnType.Varchar);
            dbManager.CreateTable<Linking>();
            // Pattern is dropped and recreated empty, so all existing pattern rows are discarded
            // here.
            dbManager.ExecuteNonQuery(SqlDropPatternTable);
            dbManager.CreateTable<Pattern>();

            // Only categories not marked Deleted get a Linking and keep their bank.
            List<Category> categoriesWithBanks = IoCContainer.Container.Resolve<ICategoryService>()
                .GetCategoriesWithBanks()
                .Where(x => !x.Deleted)
                .ToList();

            CreateLinkingForCategories(categoriesWithBanks);
            // The projection is lazy, but it reads a materialized list, so every Contains check
            // inside ConvertBanks sees the same bank uids. Duplicates, such as two categories on
            // one bank, are harmless to Contains.
            ConvertBanks(categoriesWithBanks.Select(x => x.BankUid));

            dbManager.CommitTransaction();
        }

        private void MigrateToVersion45()
        {
            // Creates the table backing cash-flow data. Versions 47, 50 and 59 later clear it
            // through ICashFlowService.
            dbManager.CreateTable<CashFlowData>();
        }

        private void MigrateToVersion47()
        {
            // GoalTutorialFinished becomes true only when all three flags are true. If accounts
            // and expenses are done but news was never offered, the result is false.
            SettingsService.GoalTutorialFinished = SettingsService.AccountsTutorialFinished
                                                    && SettingsService.ExpensesTutorialFinished
                                                    && SettingsService.SubscriptionForNewsOffered;

            // Cash-flow data is cleared before account limits are recalculated below.
            IoCContainer.Container.Resolve<ICashFlowService>().Clear();

            // Selects account-type categories that count toward the balance. Envelop accounts have
            // LimitAmount reset to 0 before the periodized limit is recomputed from the current
            // period length, and all of them are saved in one Update call.
            List<Category> accounts = IoCContainer.Container
                .Resolve<ICategoryService>().GetAll(false, true)
                .Where(c => c.IsAccountType && !c.ExceptFromBalance)
                .ToList();

            foreach (Category category in accounts)
            {
                if (category.CategoryType == CategoryType.Envelop)
                {
                    category.LimitAmount = 0;
                }

                category.UpdatePeriodizedLimitAmount(IoCContainer.Container.Resolve<ISettingsService>().DurationOfPeriod);
            }

            IoCContainer.Container.Resolve<ICategoryService>().Update(accounts);
        }

        private void MigrateToVersion48()
        {
            // The passcode delay is set to 180 seconds, overwriting any value the user chose.
            SettingsService.PasscodeDelaySeconds = 180;
            AddColumn("Platform", "FeedSnippet", ColumnType.Int);
            IoCContainer.Container.Resolve<IPromoCardsService>().RemovePromoCards();
        }

        private void MigrateToVersion49()
        {
            // Repeats version 48's column and promo-card removal without the passcode change. The
            // column add fails silently in AddColumn if 48 already created it.
            AddColumn("Platform", "FeedSnippet", ColumnType.Int);
            IoCContainer.Container.Resolve<IPromoCardsService>().RemovePromoCards();
        }

        private void MigrateToVersion50()
        {
            // Clears cash-flow data again, as in versions 47 and 59.
            IoCContainer.Container.Resolve<ICashFlowService>().Clear();
        }

        private void MigrateToVersion51()
        {
        }

        private void MigrateToVersion52()
        {
            // Resets all notification settings to their defaults.
            NotificationServiceSettings.ToDefault();
        }

        private void MigrateToVersion53()
        {
            IoCContainer.Container.Resolve<IPromoCardsService>().RemovePromoCards();
        }

        private void MigrateToVersion54()
        {
            // ToList loads every transaction from GetAll(false) before indexing, then adds each
            // one to the search index one at a time.
            foreach (Transaction tr in transactionService.GetAll(false).ToList())
            {
                searchController.AddTransaction(tr);
            }
        }
        
        private void MigrateToVersion55()
        {
            try
            {
                // Creates the new repeating-transaction table, then adds the columns that link
                // generated transactions to their series and track completion.
                dbManager.CreateTable<RepeatingTransaction>();

                // new field "RepeatingParentId" - some kind of FK
                AddColumn("RepeatingParentId", "Transaction", ColumnType.Varchar);

                // new field "isComplete" - boolean type ( OneTimeTransaction: true, Debit\Debt: false )
                AddColumn("IsComplete", "Transaction", ColumnType.Boolean);

                AddColumn("Counter", "Transaction", ColumnType.Int);

                // The cutoff is midnight at the start of tomorrow. If now is 10 March 15:00, the
                // cutoff is 11 March 00:00, so every transaction dated 10 March or earlier is
                // marked complete and later ones keep the column's value.
                string sql = "UPDATE [Transaction] SET IsComplete = 1 WHERE Date < \"";
                dbManager.ExecuteNonQuery(sql +
                                            DbHelper.ToSqlDateString(dateTimeService.Now.AddDays(1).Date) + "\"");
                
                // Future debt becomes complete
                IEnumerable<Transaction> futureDebts = transactionService.GetDebtTransactions().Where(dt => dt.Date.Date > dateTimeService.Now.Date && this.debtService.IsDebt(dt.SourceUid, string.IsNullOrEmpty(dt.DestinationUidVer2) ? dt.DestinationUid : dt.DestinationUidVer2));
                foreach(Transaction futureDebt in futureDebts)
                {
                    futureDebt.IsComplete = true;
                    this.transactionService.Update(futureDebt);
                }

                // Each old recurring record becomes a RepeatingTransaction built around a
                // prototype transaction. The prototype takes its amount from currencyService using
                // both categories' currencies, its date from LastRecurred and its type from the
                // category pair.
                IList<RecurringTransaction> recurring = recurringRepository.GetAll();
                foreach (RecurringTransaction recur in recurring)
                {
                    // The per-record try block catches a failure and moves on to the next record.
                    // A failure can be a missing category, which throws when CurrencyId is read,
                    // or an unmapped RecuringType, which throws ArgumentOutOfRangeException from
                    // ConvertToRepeatingOptions.
                    try
                    {
                    // I don't know how it's worked before, so I'll just copy logis as is.
                    Category sourceCategory = categoryRepository.Get(recur.SourceUid);
                    Category destinationCategory = categoryRepository.Get(recur.DestinationUid);
                    decimal amount = currencyService.DefaultAmountForTransaction(recur.SourceAmount, sourceCategory.CurrencyId, recur.DestinationAmount, destinationCategory.CurrencyId);
                    Transaction transaction = transactionFactory.CreateFromRecurring(recur, amount, recur.LastRecurred, dateTimeService.Ticks, recur.TagLine);
                    transaction.TransactionType = IoCContainer.Container.Resolve<ITransactionTypeResolver>().Resolve(sourceCategory, destinationCategory);
                    Tuple<int, RepeatingPeriod> frequencyAndPeriod = ConvertToRepeatingOptions(recur);

                    // Weekly and TwoWeekly series repeat on LastRecurred's weekday, while other
                    // periods get no day list. Past occurrences are not generated, and the series
                    // ends ten years from now.
                    var repeating = repeatingFactory.CreateFrom(new RepeatingTransactionModel
                    {
                        Frequency = frequencyAndPeriod.Item1,
                        Period = frequencyAndPeriod.Item2,
                        LastRepeatDate = recur.LastRecurred,
                        Prototype = transaction,
                        RepeatingDays = frequencyAndPeriod.Item2 == RepeatingPeriod.Week
                            ? new[] { recur.LastRecurred.DayOfWeek }
                            : new DayOfWeek[0],
                        RepeatPastTransaction = false,
                        RepeatUntil = dateTimeService.Now.AddYears(10)
                    });

                    // It's extremely importand to keep the uid
                    repeating.Id = recur.Uid;
                    // The series keeps the old record's uid before insert, so
                    // RemoveRecurrenceFor(recur.Uid) below acts on the same id.
                    repeatingService.Insert(repeating);

                    // For some reason logic of copying creates duplicate from existing transaction, so I copied
                    // the way how it does and I need to remove original transaction.
                    this.transactionRepository.RemoveRecurrenceFor(recur.Uid);
                    }
                    catch (Exception ex)
                    {
                        logger.Report(ex, "MigrateToVersion55 recurring error");
                    }
                }

                // clear old table
                this.recurringRepository.Clear();
            }
            catch (Exception e)
            {
                // A failure outside the per-record catch is only logged. MakeMigration still marks
                // 55 as done.
                logger.Report(e, "MigrateToVersion55 error");
            }
        }

        private void MigrateToVersion56()
        {
            // Versions 56, 57 and 58 each call CreateGeneralBank once more.
            IoCContainer.Container.Resolve<IBankService>().CreateGeneralBank();
        }

        private void MigrateToVersion57()
        {
            IoCContainer.Container.Resolve<IBankService>().CreateGeneralBank();
        }

        private void MigrateToVersion58()
        {
            IoCContainer.Container.Resolve<IBankService>().CreateGeneralBank();
        }

        private void MigrateToVersion59()
        {
            // Clears cash-flow data again.
            IoCContainer.Container.Resolve<ICashFlowService>().Clear();
        }

        /// <summary>
        /// Also reached through ExecuteTagMigration. The three tag tables and indexes are created
        /// before BeginTransaction, and all tag and transaction rewriting happens inside one
        /// database transaction.
        /// </summary>
        protected void MigrateToVersion60()
        {
            // Create tag tables if needed
            try
            {
                dbManager.CreateTable<TagNew>();
                dbManager.CreateTable<CategoryTagBinding>();
                dbManager.CreateTable<TransactionTagLink>();
                dbManager.CreateIndexes();

                dbManager.BeginTransaction();

                long currentTime = DbHelper.CurrentTimestamp;

                // Get email
                string userId = SettingsService.EmailForSync;

                // *** Migrate tags ***//

                // Get all old-fashion tags
                var tagsName = tagService.GetAllNames();
                var oldTags = tagRepository.GetAllExcludeDeleted();
                // Get all transactions with tags.
                var transactions = transactionRepository.GetTransactionWithTags();

                // The total covers all three loops, so progress climbs from 0 to 100 across the
                // whole step. If any of the three collections is null, the total stays 0.
                int totalCount = 0;

                if (tagsName != null && oldTags != null && transactions != null)
                {
                    totalCount = tagsName.Count + oldTags.Count() + transactions.Count();
                }

                int processedCount = 0;

                // The GetByName check skips names that already have a TagNew, so running this step
                // twice creates no duplicates.
                foreach (var name in tagsName)
                {
                    // if tag with this name does not exist - create one
                    if (tagRepositoryNew.GetByName(name) == null)
                    {
                        try
                        {
                            tagRepositoryNew.Insert(new TagNew
                                                    {
                                                        Uid = string.IsNullOrEmpty(userId)
                                                                   ? DbHelper.GenerateUid()
                                                                   : TagMigrationHelper.FixTagName(name, userId), 
                                                        Name = name,
                                                        Timestamp = DbHelper.CurrentTimestamp,
                                                        Deleted = false
                                                    });    
                        }
                        catch (Exception e)
                        {
                            logger.Report(e, "Can't create new tag, oldName = " + name);
                        }
                    }

                    processedCount++;
                    // Progress is a float ratio truncated to int. With 3 names, 2 old tags and 5
                    // transactions the total is 10, so after the fourth item the event receives
                    // 40.
                    MigrationProgressChanged((int)((float)processedCount / totalCount * 100f));
                }

                // set new tags to favorite
                foreach (var oldTag in oldTags)
                {
                    // Only favourite old tags are carried over, each to the TagNew with the same
                    // name, keeping its owner and order.
                    if (oldTag.IsFavourite)
                    {
                        var newTag = tagRepositoryNew.GetByName(oldTag.Name);

                        if (newTag == null)
                        {
                            Console.WriteLine("New Tags seems to be ");
                            var error = new Exception("New tag name = " + oldTag.Name + " haven't been created");
                            logger.Report(error, "");
                        }
                        else
                        {
                            tagServiceNew.SetFavorite(newTag.Uid, oldTag.OwnerUId, oldTag.Order);
                        }
                    }

                    processedCount++;
                    MigrationProgressChanged((int)((float)processedCount / totalCount * 100f));
                }

                // change old tag uids to new uids
                foreach (var transaction in transactions)
                {
                    try
                    {
                        // Each old tag uid is mapped through the old tag's name to the new tag's
                        // uid. Uids with no old tag are dropped. If the new tag is missing,
                        // newTag.Uid throws, which the per-transaction catch logs, and that
                        // transaction is left unchanged.
                        var tagUids = transaction.GetTagUIds();
                        var newTagUids = new List<string>();

                        foreach (var tagUid in tagUids)
                        {
                            var oldTag = tagRepository.Get(tagUid);
                            if (oldTag != null)
                            {
                                var newTag = tagRepositoryNew.GetByName(oldTag.Name);
                                newTagUids.Add(newTag.Uid);
                            }
                        }

                        // TagLine is cleared before SetTagUids writes the new uids. Every updated
                        // transaction receives the same timestamp, captured once before the loops.
                        transaction.TagLine = string.Empty;
                        transaction.SetTagUids(newTagUids);
                        transaction.Timestamp = currentTime;
                        transactionRepository.Update(transaction);
                    }
                    catch (Exception e)
                    {
                        logger.Report(e, "Can't update transaction");
                    }

                    processedCount++;
                    MigrationProgressChanged((int)((float)processedCount / totalCount * 100f));
                }

                dbManager.CommitTransaction();
            }
            catch (Exception e)
            {
                // Any exception that escapes the per-item catches rolls back the work done since
                // BeginTransaction and logs the error. MakeMigration still records 60 as done.
                dbManager.RollbackTransaction();
                logger.Report(e, "");
            }
        }


        protected void MigrateToVersion61()
        {
            // Adds four SmsMetaInfo columns inside one database transaction.
            dbManager.BeginTransaction();
            
            string tableName = "SmsMetaInfo";

            AddColumn("ChosenCategoryName", tableName, ColumnType.Varchar);
            AddColumn("ChosenCategoryType", tableName, ColumnType.Varchar);
            AddColumn("CategoryName", tableName, ColumnType.Varchar);
            AddColumn("TagNames", tableName, ColumnType.Varchar);
            
            dbManager.CommitTransaction();
        }

        protected void MigrateToVersion62()
        {
            string tableName = "SmsMetaInfo";

            // ChosenCategoryName is attempted before the tables are ensured and again afterwards.
            // A duplicate attempt only prints an error inside AddColumn.
            AddColumn("ChosenCategoryName", tableName, ColumnType.Varchar);

            // Analytics
            try
            {
                // Each table creation has its own try, so a failure on one still lets the others
                // run.
                dbManager.CreateTable<SmsMetaInfo>();
            }
            catch (Exception e)
            {
                Console.WriteLine($"MigrateToVersion62::{e}");
            }

            // Bank
            try
            {
                dbManager.CreateTable<Bank>();
            }
            catch (Exception e)
            {
                Console.WriteLine($"MigrateToVersion62::{e}");
            }

            // Pattern
            try
            {
                dbManager.CreateTable<Pattern>();
            }
            catch (Exception e)
            {
                Console.WriteLine($"MigrateToVersion62::{e}");
            }

            AddColumn("ChosenCategoryName", tableName, ColumnType.Varchar);
            AddColumn("ChosenCategoryType", tableName, ColumnType.Varchar);
            AddColumn("CategoryName", tableName, ColumnType.Varchar);
            AddColumn("TagNames", tableName, ColumnType.Varchar);
        }

        protected void MigrateToVersion63()
        {
            try
            {
                string tableName = "Category";
                // Both amount columns are DECIMAL(16, 2). AddColumn already catches SQL failures
                // itself, so this outer catch only sees errors that happen outside that call.
                AddColumn("CurrentAmount", tableName, ColumnType.Decimal);
                AddColumn("CalculatedAmount", tableName, ColumnType.Decimal);
            }
            catch (Exception exception)
            {
                logger.Report(exception, "Cant create CurrentAmount and CalculatedAmount new columns for category because: " + exception.Message);
            }
        }

        protected void MigrateToVersion65()
        {
            try
            {
                string tableName = "Category";
                // Re-adds the same two columns as version 63. This is the step run for stored
                // versions 63 and 64.
                AddColumn("CurrentAmount", tableName, ColumnType.Decimal);
                AddColumn("CalculatedAmount", tableName, ColumnType.Decimal);
            }
            catch (Exception exception)
            {
                //ignored
                Console.WriteLine("Cant create CurrentAmount and CalculatedAmount new columns for category because: " + exception.Message);
            }
        }
        #endregion

        /// <summary>
        /// Turns an old recurrence kind into a count and unit. Daily becomes 1 Day, Quarterly 3
        /// Month, ThreeMonthly 4 Month, TwoWeekly 2 Week and Yearly 1 Year. Any other value throws
        /// ArgumentOutOfRangeException, which MigrateToVersion55 catches per record.
        /// </summary>
        private Tuple<int, RepeatingPeriod> ConvertToRepeatingOptions(RecurringTransaction recurring)
        {
            switch (recurring.RecuringType)
            {
                case RecurringType.Daily:
                    return new Tuple<int, RepeatingPeriod>(1, RepeatingPeriod.Day);
                case RecurringType.Monthly:
                    return new Tuple<int, RepeatingPeriod>(1, RepeatingPeriod.Month);
                case RecurringType.Quarterly:
                    return new Tuple<int, RepeatingPeriod>(3, RepeatingPeriod.Month);
                case RecurringType.ThreeMonthly:
                    return new Tuple<int, RepeatingPeriod>(4, RepeatingPeriod.Month);
                case RecurringType.Weekly:
                    return new Tuple<int, RepeatingPeriod>(1, RepeatingPeriod.Week);
                case RecurringType.TwoWeekly:
                    return new Tuple<int, RepeatingPeriod>(2, RepeatingPeriod.Week);
                case RecurringType.Yearly:
                    return new Tuple<int, RepeatingPeriod>(1, RepeatingPeriod.Year);
                default:
                    throw new ArgumentOutOfRangeException(nameof(recurring));
            }
        }

        private void ConvertBanks(IEnumerable<string> usedBankUids)
        {
            // Banks are read before the table is dropped and rebuilt. The general bank is created
            // first, and then only some old banks are re-inserted.
            IEnumerable<Bank> bankIpps = IoCContainer.Container.Resolve<IBankService>().SelectAll();

            dbManager.ExecuteNonQuery(SqlDropBankTable);
            dbManager.CreateTable<Bank>();

            // General bank should be created first
            IoCContainer.Container.Resolve<IBankService>().CreateGeneralBank();

            foreach (Bank bank in bankIpps)
            {
                // Takes the first phone number stored for the bank. A bank that is not used by any
                // category, or that has no number, is not re-inserted.
                string phoneNumber = IoCContainer.Container.Resolve<IPhoneNumberRepository>()
                    .GetForBank(bank.Uid).Select(s => s.Value).FirstOrDefault();

                if (!string.IsNullOrEmpty(phoneNumber) && usedBankUids.Contains(bank.Uid))
                {
                    // Name and PhoneNumber are both set to that number. A used bank with two
                    // stored numbers takes the first one for both fields.
                    bank.Name = phoneNumber;
                    bank.PhoneNumber = phoneNumber;
                    IoCContainer.Container.Resolve<IBankService>().Insert(bank);
                }
            }
        }

        private const string SqlDropBankTable = "DROP TABLE IF EXISTS \"Bank\"";
        private const string SqlDropPatternTable = "DROP TABLE IF EXISTS \"Pattern\"";

        /// <summary>
        /// Creates one Linking per category with a fresh uid, copying the category's bank uid and
        /// card number. The repository is resolved again on each insert.
        /// </summary>
        private void CreateLinkingForCategories(IList<Category> categoriesWithBanks)
        {
            foreach (Category category in categoriesWithBanks)
            {
                Linking linking = new Linking
                {
                    Uid = Data.DbHelper.GenerateUid(),
                    CategoryUid = category.Uid,
                    BankUid = category.BankUid,
                    Number = category.CardNumber,
                };

                IoCContainer.Container.Resolve<ILinkingRepository>().Insert(linking);
            }
        }

        /// <summary>
        /// Default maps to no type clause in AddColumn, so such columns are added untyped.
        /// </summary>
        private enum ColumnType
        {
            Boolean,
            Varchar,
            Default,
            DateTime,
            Int,
            Decimal
        }
        /// <summary>
        /// Builds SQL such as ALTER TABLE [Category] ADD [IsDefaultAccount] BOOLEAN DEFAULT FALSE.
        /// Any exception, such as a column that already exists, is only written to the console.
        /// This lets steps re-add the same column without stopping.
        /// </summary>
        private void AddColumn(string columnName, string tableName, ColumnType type)
        {
            try
            {
                string typesql = "";
                switch (type)
                {
                    case ColumnType.Boolean:
                        typesql = " BOOLEAN DEFAULT FALSE";
                        break;
                    case ColumnType.Varchar:
                        typesql = " VARCHAR";
                        break;
                    case ColumnType.DateTime:
                        typesql = " DATETIME";
                        break;
                    case ColumnType.Int:
                        typesql = " INT";
                        break;
                    case ColumnType.Decimal:
                        typesql = " DECIMAL(16, 2)";
                        break;
                }

                string executeThis = string.Format("ALTER TABLE [{0}] ADD [{1}]{2}", tableName, columnName, typesql);
                dbManager.ExecuteNonQuery(executeThis);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void RenameTable(string tableName, string newTableName)
        {
            // Unlike AddColumn, failures here are not caught and propagate out of
            // MigrateToVersion44.
            string execute = string.Format("ALTER TABLE [{0}] RENAME TO [{1}]", tableName, newTableName);
            dbManager.ExecuteNonQuery(execute);
        }

        private void CreateDebtPayments()
        {
            // After creating the table, each transaction that has a DebtPaymentTransactionId gets
            // one DebtPayment built from that id and the transaction's own uid.
            dbManager.CreateTable<DebtPayment>();

            foreach (Transaction transaction in transactionService.GetAll(true).Where(t => !string.IsNullOrEmpty(t.DebtPaymentTransactionId)))
            {
                DebtPayment debtPayment = debtFactory.Create(transaction.DebtPaymentTransactionId, transaction.Uid);
                debtRepository.Insert(debtPayment);
                
            }
        }

        #region Tag Migration 

        // Should be called to perform migration for local tags
        public void ExecuteTagMigration()
        {
            // Runs the same work as version 60 on the caller's thread without changing
            // CurrentLogicVersion. Repeated calls create no duplicate tags because of the name
            // check in that method.
            MigrateToVersion60();
        }

        #endregion

        #region Old tags migration (obsolete)

        /// <summary>
        /// Tags are reafactored. Use TagNew table instead
        /// </summary>
        [Obsolete("Tags are reafactored. Use TagNew table instead")]
        private void TagsMigration()
        {
            // Adds the same three columns as MigrateToVersion39 inside its own database
            // transaction. Only MigrateToVersion37 calls it.
            dbManager.BeginTransaction();
            {
                AddColumn("DestinationUidVer2", "Transaction", ColumnType.Default);
                AddColumn("TagLine", "Transaction", ColumnType.Default);
                AddColumn("TagLine", "RecurringTransaction", ColumnType.Default);
            }
            dbManager.CommitTransaction();
        }
        #endregion
    }
}
