/*
 * Produces a SyncRequest from a call that takes no arguments.
 */
using Proto;

namespace EvdeRen.Logic.Synchronization
{
    public interface ISyncBuilder
    {
        SyncRequest Build();
    }
}
