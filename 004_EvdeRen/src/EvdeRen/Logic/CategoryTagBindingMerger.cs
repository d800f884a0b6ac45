/*
 * Merges a batch of category-tag bindings into the tag favorite repository. Each binding is looked
 * up by its tag and category ids, then updated if a row is found and inserted otherwise. Errors
 * are logged, not thrown.
 */
using System;
using EvdeRen.Data.Common;
using EvdeRen.Data.Exceptions;
using EvdeRen.Data.Tags;
using Evderen.Logic.Synchronization.Mergers;

namespace EvdeRen.Logic
{
    public class CategoryTagBindingMerger : IMerger<CategoryTagBinding>
    {
        private readonly ITagFavoriteRepository favoriteRepository;
        private readonly ILogger logger;

        public CategoryTagBindingMerger(ITagFavoriteRepository favoriteRepository, ILogger logger)
        {
            this.logger = logger;
            this.favoriteRepository = favoriteRepository;
        }

        public void Merge(System.Collections.Generic.IEnumerable<CategoryTagBinding> entities, Action itemProcessedCallback = null)
        {
            try
            {
                foreach (CategoryTagBinding categoryTagBinding in entities)
                {
                    // Existence is decided only by the TagId and CategoryId pair.
                    if (favoriteRepository.Get(categoryTagBinding.TagId, categoryTagBinding.CategoryId) != null)
                    {
                        favoriteRepository.Update(categoryTagBinding);
                    }
                    else
                    {
                        favoriteRepository.Insert(categoryTagBinding);
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception on any binding ends the loop, so later bindings in the batch are
                // not merged. Only the message is carried into the reported exception.
                logger.Report(new SynchronizationMergeException(exc.Message), "");
            }
        }
    }
}
