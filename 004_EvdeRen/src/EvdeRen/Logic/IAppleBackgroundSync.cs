using System;
using Proto;

namespace EvdeRen.Logic
{
    /// <summary>
    /// This interface will be implemented only in the Apple native project: background sync isn't possible
    /// in the shared code.
    /// </summary>
    public interface IAppleBackgroundSync
    {
        /// <summary>
        /// The callback is optional. With the null default, no completion notification is
        /// requested.
        /// </summary>
        void Synchronize(Action<SyncCompletedEventArgs> onCompleted = null);
    }
}
