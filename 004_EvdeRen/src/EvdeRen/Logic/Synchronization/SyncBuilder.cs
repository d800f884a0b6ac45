/*
 * Builds one sync request for the server from local state. It includes settings while they are not
 * all synchronized, session and version data, languages, and location when known. It also includes
 * every category, transaction, repeating transaction, tag and category-tag binding changed since
 * the local sync timestamp. Each change set comes from its repository's GetUpdates and is turned
 * into a protobuf message by the proto converter. The whole build is timed as an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Tags;

using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Logic.Synchronization
{
    public class SyncBuilder : ISyncBuilder
    {
        private readonly ISettingsService settingsService;
        private readonly ILocationService locationService;
        private readonly ICategoryRepository categoryRepository;
        private readonly ITransactionRepository transactionRepository;
        private readonly IDebtPaymentRepository debtRepository;
        private readonly ITagRepositoryNew tagRepository;
        private readonly ILogger logger;
        private readonly IAnalyticsService analyticService;
        private readonly IRepeatingTransactionRepository repeatingRepository;
        private readonly IProtoConverter protoConverter;
        private readonly ITagFavoriteRepository tagFavoriteRepository;
        
        public SyncBuilder(
            ISettingsService settingsService,
            ILocationService locationService,
            ICategoryRepository categoryRepository,
            ITransactionRepository transactionRepository,
            ITagRepositoryNew tagRepository,
            IDebtPaymentRepository debtRepository,
            ILogger logger,
            IAnalyticsService analyticService,
            IRepeatingTransactionRepository repeatingRepository,
            IProtoConverter protoConverter,
            ITagFavoriteRepository tagFavoriteRepository)
        {
            this.tagFavoriteRepository = tagFavoriteRepository;
            this.protoConverter = protoConverter;
            this.repeatingRepository = repeatingRepository;
            this.analyticService = analyticService;

            this.logger = logger;
            this.tagRepository = tagRepository;
            this.debtRepository = debtRepository;
            this.transactionRepository = transactionRepository;
            this.categoryRepository = categoryRepository;
            this.locationService = locationService;
            this.settingsService = settingsService;
        }

        public Proto.SyncRequest Build()
        {
            analyticService.StartTimedEvent(AnalyticEventEnum.SyncBuildRequestToServerDuration);
            var builder = Proto.SyncRequest.CreateBuilder();

            // Settings are sent only while not all of them are synchronized. Otherwise the request
            // carries no settings part.
            if (!settingsService.AllSettingsSynchronized)
            {
                var settingsProtoBuilder = Proto.SettingsProto.CreateBuilder();
                settingsProtoBuilder.SetDurationOfPeriod((int)settingsService.DurationOfPeriod);
                // PeriodStartsAt is sent as DateTime ticks, and DurationOfPeriod is cast to int.
                settingsProtoBuilder.SetPeriodStartsAt(settingsService.PeriodStartsAt.Ticks);
                settingsProtoBuilder.SetDefaultCurrency(settingsService.CurrencyId);

                builder.Settings = settingsProtoBuilder.BuildPartial();
            }

            builder.SetSessionKey(settingsService.SessionKeyForSync);
            builder.SetVersion(settingsService.CurrentLogicVersion);
            // Two different timestamps are used. The server sync timestamp is sent as the last
            // sync point, while the local one read below decides which local records count as
            // changed.
            builder.SetLastSyncTimestamp(settingsService.ServerSyncTimestamp);
            Console.WriteLine($"!!!!!THIS IS SYNC BITCH!!!!!! SetLastSyncTimestamp {new DateTime(settingsService.ServerSyncTimestamp)}");
            builder.SetOperatingSystem((int)settingsService.OperatingSystem);

            // The language code uk is sent as ru, for both the application and the system
            // language. Every other code passes through unchanged.
            builder.SetApplicationLanguage(settingsService.ApplicationLanguage == "uk" ? "ru" : settingsService.ApplicationLanguage);
            builder.SetSystemLanguage(settingsService.SystemLanguage == "uk" ? "ru" : settingsService.SystemLanguage);

            // With no known location, the request goes out without city, country and location.
            // Instead, an asynchronous lookup is started, so a later build may have a location to
            // send.
            if (locationService.GetCurrentLocation() != null)
            {
                builder.SetCity(locationService.GetCurrentLocation().City);
                builder.SetCountry(locationService.GetCurrentLocation().Country);
                builder.SetLocation(locationService.GetCurrentLocation().Loc);
                builder.SetCountry(locationService.GetCurrentLocation().Country);
            }
            else
            {
                locationService.GetCurrentLocationAsync();
            }
            
            
            var localSyncTimestamp = settingsService.LocalSyncTimestamp;
            Console.WriteLine($"!!!!!THIS IS SYNC BITCH!!!!!! Get updates from LocalSyncTimestamp {new DateTime(localSyncTimestamp)}");
            IList<Proto.CategoryProto> categoryProtoList = categoryRepository.GetUpdates(localSyncTimestamp)
                .Select(protoConverter.ToProto).ToList();
            var transactionProtoList = new List<Proto.TransactionProto>();

            var updatedTags = transactionRepository.GetUpdates(localSyncTimestamp);
            // Each changed transaction gets the uids of its debt payment transactions attached
            // before conversion. If that fails, the error is logged and only that transaction is
            // left out of the request.
            foreach( Data.Transaction t in updatedTags)
            {
                try
                {
                    t.DebtPaymentTransactionIds = debtRepository.GetByDebtTransactionUid(t.Uid).Select(d => d.DebtPaymentTransactionUid).ToList();
                    transactionProtoList.Add(protoConverter.ToProto(t));
                }
                catch (Exception e)
                {
                    logger.Report(e, "SyncBulder.Build transactions");
                }
            }
            // Unlike transactions, these conversions are not guarded per item. Because Select is
            // deferred, they actually run when the AddRange calls below enumerate them.
            IEnumerable<Proto.RepeatingProto> repeatingTransactionProtoList = 
                repeatingRepository.GetUpdates(localSyncTimestamp).Select(protoConverter.ToProto);

            IEnumerable<Proto.TagNewProto> tagProtoList = 
                tagRepository.GetUpdates(localSyncTimestamp).Select(protoConverter.ToProto);
            IEnumerable<Proto.CategoryTagBindingProto> categoryTagBindingProtoList =
                tagFavoriteRepository.GetUpdates(localSyncTimestamp).Select(protoConverter.ToProto);
            
            builder.SetAppVersion(settingsService.AppVersion);
            
            builder.AddRangeCategories(categoryProtoList);
            builder.AddRangeTransactions(transactionProtoList);
            builder.AddRangeTagsNew(tagProtoList);
            builder.AddRangeCategoryTagBinding(categoryTagBindingProtoList);
            builder.AddRangeRepeatings(repeatingTransactionProtoList);

            // BuildPartial builds the message without checking that required fields are set.
            Proto.SyncRequest result = builder.BuildPartial();
            analyticService.EndTimedEvent(AnalyticEventEnum.SyncBuildRequestToServerDuration);
            return result;
        }

    }
}
