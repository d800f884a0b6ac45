/*
 * Writes synchronized repeating transactions into the repository, updating those whose Id already
 * exists and inserting the rest. Each item runs in its own try block, so a failure is reported to
 * the logger and the loop moves on.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Exceptions;
using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace Evderen.Logic.Synchronization.Mergers
{
    public class RepeatingMerger : IMerger<RepeatingTransaction>
    {
        private readonly IRepeatingTransactionRepository repeatingRepository;
        private readonly ILogger logger;

        public RepeatingMerger(IRepeatingTransactionRepository repeatingRepository, ILogger logger)
        {
            this.logger = logger;
            this.repeatingRepository = repeatingRepository;
        }

        public void Merge(IEnumerable<RepeatingTransaction> entities, Action itemProcessedCallback = null)
        {
            foreach (var repeatingTransaction in entities)
            {
                try
                {
                    // The lookup only decides between Update and Insert; the stored copy is
                    // replaced by the incoming one, and none of its fields are kept.
                    var existingRepeatings = repeatingRepository.Get(repeatingTransaction.Id);
                    if (existingRepeatings != null)
                        repeatingRepository.Update(repeatingTransaction);
                    else
                        repeatingRepository.Insert(repeatingTransaction);
                }
                catch (Exception exception)
                {
                    logger.Report(new SynchronizationMergeException(exception.Message));
                }
            }
        }
    }
}
