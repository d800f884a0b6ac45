/*
 * Registers the app's services with Microsoft.Extensions.DependencyInjection from two hand-kept
 * type lists. Each singleton class is registered once under its own type, and each project
 * interface it implements is forwarded to that same registration, so one instance serves all of
 * them. Transient classes are registered only under their interfaces, giving a new instance on
 * every resolve. The database manager is registered separately because it needs a file path from
 * the app's files directory. ServiceInterfaces decides which interfaces count, and it consults the
 * singleton list so a subclass is not registered again under interfaces its listed base class
 * already owns.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace EvdeRen.Droid
{
    public partial class CKApp
    {
        /// <summary>
        /// Concrete classes that live as long as the container. Every type is written with global::
        /// because this code sits in EvdeRen.Droid, where a bare name such as Data.CashFlow or
        /// Logic.Tags would first be looked up against EvdeRen.Data or EvdeRen.Logic.
        /// ServiceInterfaces also reads this list, so adding a base class here changes which
        /// interfaces its subclasses are registered under. Order matters when two listed classes
        /// share an interface: a single resolve returns the one listed later, while resolving
        /// IEnumerable returns both.
        /// </summary>
        private static readonly Type[] SingletonServices =
        {
            typeof(global::Data.CashFlow.CashFlowRepository),
            typeof(global::Data.Statistics.StatisticsRepository),
            typeof(global::EvdeRen.Common.FabricLogger),
            typeof(global::EvdeRen.Data.IdFactory),
            typeof(global::EvdeRen.Data.OldStatisticsManager),
            typeof(global::EvdeRen.Data.Repositories.BankRepository),
            typeof(global::EvdeRen.Data.Repositories.CategoryRepository),
            typeof(global::EvdeRen.Data.Repositories.DebtPaymentRepository),
            typeof(global::EvdeRen.Data.Repositories.LinkingRepository),
            typeof(global::EvdeRen.Data.Repositories.PatternRepository),
            typeof(global::EvdeRen.Data.Repositories.PhoneNumberRepository),
            typeof(global::EvdeRen.Data.Repositories.PromoSnippetsRepository),
            typeof(global::EvdeRen.Data.Repositories.RecurringTransactionRepository),
            typeof(global::EvdeRen.Data.Repositories.RepeatingTransactionRepository),
            typeof(global::EvdeRen.Data.Repositories.SmsMetaInfoRepository),
            typeof(global::EvdeRen.Data.Repositories.TagFavoriteRepository),
            typeof(global::EvdeRen.Data.Repositories.TagRepository),
            typeof(global::EvdeRen.Data.Repositories.TagRepositoryNew),
            typeof(global::EvdeRen.Data.Repositories.TransactionRepository),
            typeof(global::EvdeRen.Data.Repositories.TransactionTagLinkRepository),
            typeof(global::EvdeRen.Data.Sms.Factory.BankFactory),
            typeof(global::EvdeRen.Data.Sms.Factory.LinkingFactory),
            typeof(global::EvdeRen.Data.Sms.Factory.PatternFactory),
            typeof(global::EvdeRen.Data.Transactions.Factories.DebtTransactionFactory),
            typeof(global::EvdeRen.Data.Transactions.Factories.RepeatingTransactionFactory),
            typeof(global::EvdeRen.Data.Transactions.Factories.TransactionFactory),
            typeof(global::EvdeRen.Data.Transactions.RepeatingTransactions.RepeatingModelConverter),
            typeof(global::EvdeRen.Droid.AndroidNotificationService),
            typeof(global::EvdeRen.Droid.Classes.Premium.Experiments.PriceDiscriminationManager),
            typeof(global::EvdeRen.Droid.Classes.Premium.InAppProviders.InAppProviderHalloweenSale),
            typeof(global::EvdeRen.Droid.Classes.Premium.InAppProviders.InAppProviderInnerSale),
            typeof(global::EvdeRen.Droid.Classes.Premium.InAppProviders.InAppProviderRegularSale),
            typeof(global::EvdeRen.Droid.Classes.Premium.InAppProviders.InAppProviderWallet),
            typeof(global::EvdeRen.Droid.Classes.Premium.PlatinumPitchFactory),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.BasePremiumTextFormatter),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PlatinumTextFormatterInnerSale),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PlatinumTextFormatterRegularSale),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PlatinumTextFormatterStandard),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PlatinumTextFormatterUpgradeFromPremium),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PlatinumTextFormatterWallet),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PremiumTextFormatterInnerSale),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PremiumTextFormatterRegularSale),
            typeof(global::EvdeRen.Droid.Classes.Premium.TextFormatters.PremiumTextFormatterWallet),
            typeof(global::EvdeRen.Droid.Classes._Activities.PremiumScreens.PremiumButtonsViewHelper),
            typeof(global::EvdeRen.Droid.MailSender),
            typeof(global::EvdeRen.Droid.Premium.InAppProviders.InAppProviderStandard),
            typeof(global::EvdeRen.Droid.Premium.PremiumActivityIntentFactory),
            typeof(global::EvdeRen.Droid.Promo.PromoManager),
            typeof(global::EvdeRen.Droid.Referral.InstallReferrer),
            typeof(global::EvdeRen.Droid.Social.Vk.VkUtils),
            typeof(global::EvdeRen.Droid.TextFormatters.PremiumTextFormatterStandard),
            typeof(global::EvdeRen.Droid.Utils.AndroidUtils),
            typeof(global::EvdeRen.Droid.Utils.AppBackgroundDetector),
            typeof(global::EvdeRen.Logic.ABTesting.AbTestingService),
            typeof(global::EvdeRen.Logic.AccountFilter),
            typeof(global::EvdeRen.Logic.AmountValidator),
            typeof(global::EvdeRen.Logic.AndroidAnalyticsService),
            typeof(global::EvdeRen.Logic.AndroidProfilesStorage),
            typeof(global::EvdeRen.Logic.AndroidSettingsStorage),
            typeof(global::EvdeRen.Logic.ApplicationController),
            typeof(global::EvdeRen.Logic.Authorization.AuthController),
            typeof(global::EvdeRen.Logic.BudgetController),
            typeof(global::EvdeRen.Logic.Categories.CategoryService),
            typeof(global::EvdeRen.Logic.Categories.CategoryUiController),
            typeof(global::EvdeRen.Logic.Categories.Factories.CategoryFactory),
            typeof(global::EvdeRen.Logic.CategoryTagBindingMerger),
            typeof(global::EvdeRen.Logic.DebtService),
            typeof(global::EvdeRen.Logic.DumpService),
            typeof(global::EvdeRen.Logic.EmailsCollectionService),
            typeof(global::EvdeRen.Logic.ExportService),
            typeof(global::EvdeRen.Logic.License.CryptService),
            typeof(global::EvdeRen.Logic.License.LicenseManager),
            typeof(global::EvdeRen.Logic.License.LicenseRepository),
            typeof(global::EvdeRen.Logic.LocationService),
            typeof(global::EvdeRen.Logic.MigrationService),
            typeof(global::EvdeRen.Logic.MobileCurrencyRateService),
            typeof(global::EvdeRen.Logic.NotificationServiceSettings),
            typeof(global::EvdeRen.Logic.OldStatisticsService),
            typeof(global::EvdeRen.Logic.ProtoConverter),
            typeof(global::EvdeRen.Logic.Purchases.PurchaseProtocol),
            typeof(global::EvdeRen.Logic.Purchases.UnconfirmedPurchasesStorage),
            typeof(global::EvdeRen.Logic.RecentlyDeletedTransactionController),
            typeof(global::EvdeRen.Logic.SaleService),
            typeof(global::EvdeRen.Logic.SearchEngine.SearchIndexController),
            typeof(global::EvdeRen.Logic.Serialization.JsonSerializer),
            typeof(global::EvdeRen.Logic.Services.CurrencyService),
            typeof(global::EvdeRen.Logic.SettingsService),
            typeof(global::EvdeRen.Logic.Sms.AmountParser),
            typeof(global::EvdeRen.Logic.Sms.BankService),
            typeof(global::EvdeRen.Logic.Sms.Converter.BankConverter),
            typeof(global::EvdeRen.Logic.Sms.Converter.SmsProtocolConverter),
            typeof(global::EvdeRen.Logic.Sms.CurrencyParser),
            typeof(global::EvdeRen.Logic.Sms.LinkingService),
            typeof(global::EvdeRen.Logic.Sms.MerchantParser),
            typeof(global::EvdeRen.Logic.Sms.PatternService),
            typeof(global::EvdeRen.Logic.Sms.Protocol.SmsProtocol),
            typeof(global::EvdeRen.Logic.Sms.RegexParser),
            typeof(global::EvdeRen.Logic.Sms.SmsMetaInfoFactory),
            typeof(global::EvdeRen.Logic.Sms.SmsParser),
            typeof(global::EvdeRen.Logic.Sms.SmsService),
            typeof(global::EvdeRen.Logic.Sms.TypeParser),
            typeof(global::EvdeRen.Logic.Synchronization.LocalDataEraser),
            typeof(global::EvdeRen.Logic.Synchronization.Mergers.TagMergerNew),
            typeof(global::EvdeRen.Logic.Synchronization.SyncBuilder),
            typeof(global::EvdeRen.Logic.Synchronization.SyncHandler),
            typeof(global::EvdeRen.Logic.SynchronizationService),
            typeof(global::EvdeRen.Logic.Tags.TagControllerNew),
            typeof(global::EvdeRen.Logic.Tags.TagService),
            typeof(global::EvdeRen.Logic.TimePeriodFilter),
            typeof(global::EvdeRen.Logic.TransactionController),
            typeof(global::EvdeRen.Logic.TransactionHistoryService),
            typeof(global::EvdeRen.Logic.Transactions.Repeating.RepeatingTransactionService),
            typeof(global::EvdeRen.Logic.UpsaleManager),
            typeof(global::Evderen.Logic.CashFlow.CashFlowDataFactory),
            typeof(global::Evderen.Logic.Services.CurrencyValuesStorage),
            typeof(global::Evderen.Logic.Synchronization.Mergers.CategoryMerger),
            typeof(global::Evderen.Logic.Synchronization.Mergers.RepeatingMerger),
            typeof(global::Evderen.Logic.Synchronization.Mergers.TransactionMerger),
            typeof(global::Evderen.Logic.Transactions.TransactionAmountValidator),
            typeof(global::Evderen.Logic.Transactions.TransactionDistributor),
            typeof(global::Evderen.Logic.Transactions.TransactionService),
            typeof(global::Evderen.Logic.Transactions.TransactionTypeResolver),
            typeof(global::Evderen.Services.CommonLogic.Budgeting.BudgetAmountService),
            typeof(global::Evderen.Services.CommonLogic.Budgeting.BudgetingPeriodService),
            typeof(global::Evderen.Services.CommonLogic.Categories.CategoryBudgetHelper),
            typeof(global::Evderen.Services.CommonLogic.Categories.CategoryColorManager),
            typeof(global::Evderen.Services.CommonLogic.Common.DateSpanCalculator),
            typeof(global::Evderen.Services.CommonLogic.Currencies.CurrencyFormatService),
            typeof(global::Evderen.Services.CommonLogic.Currencies.CurrencyKeyStorage),
            typeof(global::Logic.CashFlow.CashFlowService),
            typeof(global::Logic.Categories.AccountAmountValidator),
            typeof(global::Logic.Categories.AccountIconNames),
            typeof(global::Logic.Categories.AccountLimits),
            typeof(global::Logic.Categories.CategoryAmountManager),
            typeof(global::Logic.Categories.CategoryAmountValidatorsFactory),
            typeof(global::Logic.Categories.CategoryIconNamesFactory),
            typeof(global::Logic.Categories.CategoryIconsService),
            typeof(global::Logic.Categories.CategoryLimitsFactory),
            typeof(global::Logic.Categories.CategoryNameValidator),
            typeof(global::Logic.Categories.ExpenseAmountValidator),
            typeof(global::Logic.Categories.ExpenseIconNames),
            typeof(global::Logic.Categories.ExpenseLimits),
            typeof(global::Logic.Categories.GoalAmountValidator),
            typeof(global::Logic.Categories.GoalService),
            typeof(global::Logic.Categories.IncomeAmountValidator),
            typeof(global::Logic.Categories.IncomeIconNames),
            typeof(global::Logic.Categories.IncomeLimits),
            typeof(global::Logic.Categories.UpdatedCategoryPool),
            typeof(global::Logic.Denomination.DenominationManager),
            typeof(global::Logic.EventBus.EventBus),
            typeof(global::Logic.Export.CsvFormatter),
            typeof(global::Logic.Feed.Builders.CategoryEditingCardsBuilder),
            typeof(global::Logic.Feed.Builders.FeedSnippetsCardsBuilder),
            typeof(global::Logic.Feed.Builders.GoalManagmentCardsBuilder),
            typeof(global::Logic.Feed.Builders.StatisticsCardsBuilder),
            typeof(global::Logic.Feed.Builders.TransactionsCardsBuider),
            typeof(global::Logic.Feed.FeedService),
            typeof(global::Logic.Feed.Snippets.AndroidFbAdsService),
            typeof(global::Logic.Feed.Snippets.PromoCardsService),
            typeof(global::Logic.HalloweenSale.HalloweenSaleManager),
            typeof(global::Logic.Promo.Protocol.WebGiftProtocol),
            typeof(global::Logic.Promo.WebGiftManager),
            typeof(global::Logic.RemoteConfig.Protocol.RemoteConfigProtocol),
            typeof(global::Logic.RemoteConfig.RemoteConfigService),
            typeof(global::Logic.RemoteConfig.Settings.AutoRenewableABTestPercentSetting),
            typeof(global::Logic.RemoteConfig.Settings.LastSnippetTrialABTestPercentSetting),
            typeof(global::Logic.RemoteConfig.Settings.SaleSetting),
            typeof(global::Logic.RemoteConfig.Settings.WebGiftSetting),
            typeof(global::Logic.SaleSpace.SaleManager),
            typeof(global::Logic.Sms.Converter.SmsMetaInfoConverter),
            typeof(global::Logic.Socials.AndroidSocialAccountsStorage),
            typeof(global::Logic.Statistics.ColorGenerator),
            typeof(global::Logic.Statistics.StatisticFiltersManager),
            typeof(global::Logic.Statistics.StatisticOptionsManager),
            typeof(global::Logic.Statistics.StatisticValueConverter),
            typeof(global::Logic.Statistics.StatisticsController),
            typeof(global::Logic.Statistics.StatisticsService),
            typeof(global::Logic.Tags.TagServiceNew),
            typeof(global::MainScreen.Coins.Factory.CoinProgressFactory),
            typeof(global::Services.CommonLogic.Common.DateTimeService),
            typeof(global::Utils.BitmapProcessor.BitmapByteArrayProcessor),
            typeof(global::Utils.BitmapProcessor.BitmapCache),
        };

        /// <summary>
        /// Classes that get a fresh instance on every resolve. They are not registered under their
        /// own type, so only their project interfaces can be resolved. A class here with no such
        /// interface is not registered at all.
        /// </summary>
        private static readonly Type[] TransientServices =
        {
            typeof(global::Feed.Adapter.FeedAdapterDataManager),
            typeof(global::Feed.Mapper.FeedDataMapper),
        };

        /// <summary>
        /// File name only; RegisterServices joins it with the app's private files directory.
        /// </summary>
        private const string DatabaseFileName = "evderen.db";

        /// <summary>
        /// FilesDir must be available when this runs, because the database path is read here rather
        /// than when the manager is first resolved.
        /// </summary>
        private void RegisterServices(IServiceCollection services)
        {
            // For example, a files directory of <files> gives <files>/evderen.db. The factory
            // below captures this string, so the path is fixed at registration time.
            var databasePath = System.IO.Path.Combine(FilesDir.AbsolutePath, DatabaseFileName);
            // Registered through a factory because DbManager takes the path as a constructor
            // argument the container cannot supply. The factory runs on the first IDbManager
            // resolve, and the object it returns is kept as the single instance.
            services.AddSingleton<global::EvdeRen.Data.IDbManager>(provider => new global::EvdeRen.Data.DbManager(databasePath));
            // Every listed type goes through the same two steps. Apart from the database manager,
            // adding a singleton only means appending it to the list.
            foreach (var implementation in SingletonServices)
            {
                // The concrete type holds the one real singleton registration. The container
                // builds it on first request and resolves its constructor parameters from this
                // same collection.
                services.AddSingleton(implementation);
                // Interfaces are computed per class. A class left with none after filtering can
                // only be resolved by its concrete type.
                foreach (var service in ServiceInterfaces(implementation))
                {
                    // Each interface is forwarded to the concrete registration instead of being
                    // registered as AddSingleton(service, implementation). Without the forwarding,
                    // the container would build a separate instance per interface, and their state
                    // would not be shared. With it, for a class C implementing IA and IB,
                    // resolving IA, IB or C returns the same C instance.
                    services.AddSingleton(service, provider => provider.GetRequiredService(implementation));
                }
            }
            // Transients skip the concrete registration. ServiceInterfaces still checks their base
            // type against the singleton list, not against this one.
            foreach (var implementation in TransientServices)
            {
                // A transient whose base class is a listed singleton loses the base's interfaces
                // here too, so those interfaces keep resolving to the singleton.
                foreach (var service in ServiceInterfaces(implementation))
                {
                    // Registering with the implementation type lets the container construct a new
                    // object for each resolve of each interface.
                    services.AddTransient(service, implementation);
                }
            }
        }

        // the project's own interfaces a class implements (framework interfaces such as IDisposable are not services);
        // a subclass of a registered class is not registered again under its base class's interfaces
        private static Type[] ServiceInterfaces(Type implementation)
        {
            // Only the immediate base type is checked. When it is a listed singleton, every
            // interface it implements is subtracted, including ones the subclass declares again
            // itself. Example: listed A implements IX, and listed B derives from A and adds IY.
            // GetInterfaces on B returns IX and IY, and the Except leaves only IY, so IX is not
            // registered for both classes, where the one listed later would win. If B instead
            // derived from an unlisted C that derives from A, IX would be registered for B as
            // well.
            var inherited = SingletonServices.Contains(implementation.BaseType) ? implementation.BaseType.GetInterfaces() : Type.EmptyTypes;
            // GetInterfaces includes interfaces inherited through base classes and base
            // interfaces. The filter drops only interfaces defined in the core library
            // (typeof(object)'s assembly) or in the assembly that defines Java.Lang.Object.
            // Interfaces from any other library pass through and get registered. Except also
            // removes duplicates, so each interface appears once.
            return implementation.GetInterfaces()
                .Where(i => i.Assembly != typeof(object).Assembly && i.Assembly != typeof(Java.Lang.Object).Assembly)
                .Except(inherited)
                .ToArray();
        }
    }
}
