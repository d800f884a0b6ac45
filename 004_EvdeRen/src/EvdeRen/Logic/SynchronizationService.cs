/*
 * Runs one sync with the server at a time on top of the SyncServiceClient base. Synchronize checks
 * its preconditions, marks the service running and starts the request on a worker thread.
 * OnSyncCompleted, subscribed in the constructor to SyncCompleted, applies a valid response and
 * then either starts a queued rerun or records the result and raises callbacks. The _syncStatus
 * and _newSyncQueued flags are shared by these two paths. Pausing hides the stored credentials,
 * which makes Synchronize return early.
 */
using System;
using System.Threading.Tasks;
using EvdeRen.Data;
using EvdeRen.Logic.License;
using EvdeRen.Logic.SearchEngine;
using EvdeRen.Logic.Synchronization;
using Evderen.Logic.Synchronization.Mergers;
using Logic.Denomination;
using Logic.EventBus;
using Logic.Feed.Snippets;
using Proto;
using Services;
using Services.CommonLogic.Common;

namespace EvdeRen.Logic
{
    public class SynchronizationService : SyncServiceClient, ISynchronizationService
    {
        private readonly ISettingsService settingsService;
        private readonly ILicenseManager licenseManager;
        private readonly IDateTimeService dateTimeService;
        private readonly IDbManager dbManager;
        private readonly ISyncBuilder syncBuilder;
        private readonly ISyncHandler syncHandler;
        private readonly IEventBus eventBus;
        private readonly ILocalDataEraser localDataEraser;
        private readonly IDenominationManager denominationManager;
        private readonly IAnalyticsService analyticService;
        private readonly IPromoCardsService promoSnippetsService;
        private readonly ISearchIndexController searchController;

        private bool _syncStatus;
        private string _emailForSync;
        private string _sessionKeyForSync;
        /// <summary>
        /// Set when Synchronize is called during a run; any number of such calls collapse into one
        /// rerun.
        /// </summary>
        private bool _newSyncQueued;

        public bool IsRunning
        {
            get { return _syncStatus; }
        }
        public event Action SyncStateChanged = () => {};

        public SynchronizationService(
            ISettingsService settingsService,
            IDateTimeService dateTimeService,
            IDbManager dbManager,
            ISyncBuilder syncBuilder,
            ISyncHandler syncHandler,
            IEventBus eventBus,
            ILicenseManager licenseManager,
            ILocalDataEraser localDataEraser,
            IDenominationManager denominationManager,
            IAnalyticsService analyticService,
            IPromoCardsService promoSnippetsService,
            ISearchIndexController searchController)
        {
            this.searchController = searchController;
            this.promoSnippetsService = promoSnippetsService;
            this.analyticService = analyticService;
            this.denominationManager = denominationManager;
            this.localDataEraser = localDataEraser;
            this.licenseManager = licenseManager;
            this.syncHandler = syncHandler;
            this.syncBuilder = syncBuilder;
            this.eventBus = eventBus;
            this.dbManager = dbManager;
            this.dateTimeService = dateTimeService;
            this.settingsService = settingsService;
            SyncCompleted += OnSyncCompleted;
        }

        /// <summary>
        /// Local data and the search index are erased and both sync timestamps reset to zero before
        /// the sync starts, so that sync begins from zero timestamps.
        /// </summary>
        public void DeleteLocalDataAndSync(Action<SyncCompletedEventArgs> onCompleted = null, bool fromBalanceRecalcualtion = false)
        {
            settingsService.DenominationCompleted = false;
            localDataEraser.DeleteLocalData(fromBalanceRecalcualtion);
            searchController.DropIndex();
            ResetSyncSettings();
            Synchronize(onCompleted);
        }

        public void Synchronize(
            Action<SyncCompletedEventArgs> onCompleted = null)
        {
            // Promo cards are loaded on every call, even when a check below ends the call.
            promoSnippetsService.LoadPromoCards();

            if (denominationManager.ConvertationInProgress)
            {
                return;
            }

            if (!licenseManager.HasLicense || string.IsNullOrEmpty(settingsService.SessionKeyForSync))
            {
                return;
            }

            // A call made while a sync runs only queues a rerun. Its onCompleted is not kept, and
            // the rerun uses the running sync's callback.
            if (_syncStatus)
            {
                _newSyncQueued = true;
                return;
            }

            _syncStatus = true;
            SyncStateChanged();

            var state = new SyncState { Callback = onCompleted, LocalSyncTimestamp = dateTimeService.UtcTicks };
            // Not awaited: the call returns at once and the outcome arrives through
            // OnSyncCompleted.
            SyncTask(state);
        }

        private async Task SyncTask(object state)
        {
            await Task.Run(() =>
            {
                SyncAsync(syncBuilder.Build(), state);
                // The request timer starts after SyncAsync is called and stops at the top of
                // OnSyncCompleted.
                analyticService.StartTimedEvent(AnalyticEventEnum.SyncRequestToServerDuration);
            });
        }

        private void OnSyncCompleted(object sender, SyncCompletedEventArgs e)
        {
            analyticService.EndTimedEvent(AnalyticEventEnum.SyncRequestToServerDuration);

            // UserState is the SyncState passed to SyncAsync, holding the caller's callback and
            // the local timestamp taken when the sync began.
            var syncState = e.UserState as SyncState;
            bool isValid = ResponseValidator.IsValid(e);
            if (isValid)
            {
                analyticService.StartTimedEvent(AnalyticEventEnum.SyncHandleResponseDuration);

                syncHandler.Handle(e.Response, syncState.LocalSyncTimestamp);
                
                if (settingsService.TagsDuplicatesProcessed)
                {
                    settingsService.TagsDuplicatesProcessed = false;
                    // _syncStatus is still true here, so this call only sets _newSyncQueued, and
                    // the rerun is started by the queue check below.
                    Synchronize((obj) =>
                    {
                        Console.WriteLine("Retry sync Success");
                    });
                }

                analyticService.EndTimedEvent(AnalyticEventEnum.SyncHandleResponseDuration);
            }
            
            _syncStatus = false;

            // A rerun returns before SuccessfullLastSync is stored and before the callback and
            // SyncStateChanged are raised, leaving those to the rerun's completion.
            if (_newSyncQueued)
            {
                _newSyncQueued = false;
                Synchronize(syncState.Callback);
                return;
            }

            settingsService.SuccessfullLastSync = isValid;
            if (isValid)
            {
                settingsService.AllChangesSynchronized = true;
                eventBus.UpdateMainScreen();
                dbManager.ClearDeletedObjects();
            }
            syncState.Callback.SafeRaise(e);
            SyncStateChanged.SafeRaise();
        }

        /// <summary>
        /// Keeps the credentials in fields and blanks them in settings. With an empty session key,
        /// Synchronize returns before starting.
        /// </summary>
        public void PauseSync()
        {
            _emailForSync = settingsService.EmailForSync;
            _sessionKeyForSync = settingsService.SessionKeyForSync;
            settingsService.EmailForSync = string.Empty;
            settingsService.SessionKeyForSync = string.Empty;
        }

        /// <summary>
        /// Restores each value only if its setting is still empty, so credentials set during the
        /// pause are kept.
        /// </summary>
        public void UnpauseSync()
        {
            if (string.IsNullOrEmpty(settingsService.EmailForSync))
                settingsService.EmailForSync = _emailForSync;
            if (string.IsNullOrEmpty(settingsService.SessionKeyForSync))
                settingsService.SessionKeyForSync = _sessionKeyForSync;
        }

        public void ResetSyncSettings()
        {
            settingsService.LocalSyncTimestamp = default(long);
            settingsService.ServerSyncTimestamp = default(long);
        }
    }
}
