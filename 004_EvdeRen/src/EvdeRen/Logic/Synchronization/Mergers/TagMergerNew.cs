/*
 * Applies tags received from the server to the local tag store one at a time, matching them by
 * Uid. A deleted server tag removes the local copy, and a live one updates or inserts it. A
 * deleted tag with no local copy is skipped. If one tag fails, the failure is reported through the
 * logger and the loop continues with the next tag.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Exceptions;
using EvdeRen.Data.Backups;

using EvdeRen.Data.Tags;
using Evderen.Logic.Synchronization.Mergers;

namespace EvdeRen.Logic.Synchronization.Mergers
{
    public class TagMergerNew : IMerger<TagNew>
    {
        private readonly ITagRepositoryNew tagRepos;
        private readonly ILogger logger;
        private readonly ITransactionRepository transactionRepository;
        private readonly ITagFavoriteRepository tagFavoriteRepository;

        public TagMergerNew(ITagRepositoryNew tagRepos, ILogger logger, ITransactionRepository transactionRepository, ITagFavoriteRepository tagFavoriteRepository)
        {
            this.tagFavoriteRepository = tagFavoriteRepository;
            this.transactionRepository = transactionRepository;
            this.logger = logger;
            this.tagRepos = tagRepos;
        }


        public void Merge(IEnumerable<TagNew> entities, Action itemProcessedCallback = null)
        {
            // Deleted records are checked by is_deleted flag.
            foreach (var serverTag in entities)
            {
                try
                {
                    // A tag without a Uid cannot be matched to a local record, so it is skipped.
                    if (string.IsNullOrEmpty(serverTag.Uid)) continue;

                    var localTag = this.tagRepos.Get(serverTag.Uid);

                    if (localTag != null)
                    {
                        if (serverTag.Deleted)
                        {
                            this.tagRepos.Delete(localTag);
                        }
                        else
                        {
                            // The server object itself is written, so its fields replace the local
                            // ones. localTag only decides the branch and serves as the object to
                            // delete.
                            this.tagRepos.Update(serverTag);
                        }
                    }
                    else
                    {
                        if (!serverTag.Deleted)
                        {
                            this.tagRepos.Insert(serverTag);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only the original message is kept in the reported exception, and processing
                    // moves on to the next tag.
                    this.logger.Report(new SynchronizationMergeException(e.Message));
                }
            }
        }

        
    }
}
