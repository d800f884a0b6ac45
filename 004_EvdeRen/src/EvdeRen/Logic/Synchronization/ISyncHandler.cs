/*
 * Applies a server SyncResult, given the local sync timestamp as a long.
 */
using Proto;

namespace EvdeRen.Logic.Synchronization
{
    public interface ISyncHandler
    {
        void Handle(SyncResult response, long localSyncTimestamp);
    }
}
