/*
 * Merges a sequence of T; a callback may be passed for each processed item.
 */
using System;
using System.Collections.Generic;

namespace Evderen.Logic.Synchronization.Mergers
{
    public interface IMerger<T>
    {
        void Merge(IEnumerable<T> entities, Action itemProcessedCallback = null);
    }
}
