/*
 * App-wide event hub with three events to subscribe to and three methods to call. Progress travels
 * as a float, and updated categories arrive as uid sequences.
 */
using System;
using System.Collections.Generic;

namespace Logic.EventBus
{
    public interface IEventBus
    {
        event Action<float> SyncProgressChanged;

        event Action<IEnumerable<string>> CategoriesUpdated;

        event Action SyncRequired;

        void UpdateMainScreen();

        void ProgressChanged(float progress);

        void SyncStateChanged();
    }
}
