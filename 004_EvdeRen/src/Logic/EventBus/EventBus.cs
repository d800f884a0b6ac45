/*
 * Relays sync progress, sync-required signals and pooled category updates to subscribers through
 * three events. Each event starts with an empty handler, so it is never null when raised.
 * UpdateMainScreen drains the injected pool: it publishes the pooled strings only when there are
 * any, then clears the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Logic;
using Logic.Categories;

namespace Logic.EventBus{
    public class EventBus : IEventBus{
        private readonly IUpdatedCategoryPool updatedCategoryPool;
        public event Action<float> SyncProgressChanged = a => { };

        public event Action<IEnumerable<string>> CategoriesUpdated = (a) => { };

        public event Action SyncRequired = () => { };

        public EventBus(IUpdatedCategoryPool updatedCategoryPool)
        {
            this.updatedCategoryPool = updatedCategoryPool;
        }

        public void ProgressChanged(float progress){
            SyncProgressChanged.SafeRaise(progress);
        }

        public void UpdateMainScreen(){
            var res = updatedCategoryPool.GetAll();
            if (res.Any()){
                // Clear runs after Invoke, so if a handler throws, the pool keeps its contents for
                // the next call.
                CategoriesUpdated.Invoke(res);
                updatedCategoryPool.Clear();
            }
        }

        public void SyncStateChanged(){
            SyncRequired.Invoke();
        }
    }
}
