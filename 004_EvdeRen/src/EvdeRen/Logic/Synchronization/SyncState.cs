/*
 * Call state for a sync request: its completion callback and local timestamp.
 */
using System;

namespace EvdeRen.Logic.Synchronization
{
    public class SyncState
    {
        public Action<Proto.SyncCompletedEventArgs> Callback { get; set; }

        public long LocalSyncTimestamp { get; set; }
    }
}
