using System;
using Proto;

namespace EvdeRen.Logic
{
    public interface ISynchronizationService
    {
        event Action SyncStateChanged;

        bool IsRunning { get; }

        /// <summary>
        /// PauseSync and UnpauseSync form a pair. IsRunning and SyncStateChanged report the current
        /// state.
        /// </summary>
        void PauseSync();

        void UnpauseSync();

        /// <summary>
        /// Deletes all local data persisting in client sqlite database and then performs synchronization process
        /// </summary>
        /// <param name="onCompleted">
        /// If you pass this parameter to the method you define which object should be notified when
        /// synchronization process completes: Java activity or other native code handling synchronization results.
        /// </param>
        void DeleteLocalDataAndSync(Action<SyncCompletedEventArgs> onCompleted = null, bool fromBalanceRecalculation = false);

        /// <summary>
        /// Synchronizes without the local data deletion that DeleteLocalDataAndSync performs. The
        /// callback is optional.
        /// </summary>
        void Synchronize(Action<SyncCompletedEventArgs> onCompleted = null);

        void ResetSyncSettings();
    }
}
