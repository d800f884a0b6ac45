/*
 * Answers statistics questions from the transactions that TransactionService.GetForPeriod returns
 * for a period. That call already leaves out deleted and virtual transactions and keeps the start
 * inclusive and the end exclusive. Here the transactions are counted per category uid, expenses
 * are summed in their default-currency amount, and a period is listed as ITransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Repositories;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using Evderen.Services.CommonLogic.Transactions;

namespace Evderen.Logic.Transactions
{
    public class TransactionDistributor : ITransactionDistributor
    {
        private readonly ITransactionService transactionService;
        private readonly ICategoryRepository categoryRepository;

        public TransactionDistributor(ITransactionService transactionService, ICategoryRepository categoryRepository)
        {
            this.transactionService = transactionService;
            this.categoryRepository = categoryRepository;
        }

        public Dictionary<string, int> CountTransactions(string[] uids, DateTime fromDate, DateTime beforeDate)
        {
            var transactions = transactionService.GetForPeriod(fromDate, beforeDate);
            // Distinct keeps ToDictionary from failing on a repeated uid. A transfer between two
            // listed accounts is counted once for each of them.
            return uids.Distinct().ToDictionary(uid => uid,
                uid => transactions.Count(t => t.SourceUid == uid || TransactionRepository.Destination(t) == uid));
        }

        public decimal GetAllExpensesStatistics(DateInterval dateInterval)
        {
            var expenses = new HashSet<string>(categoryRepository.GetAll().Where(c => c.IsExpenseType).Select(c => c.Uid));
            // A transaction whose IsComplete is null counts as complete. Only those whose resolved
            // destination is an expense category add their DefaultAmount. With no matches the sum
            // is 0.
            return transactionService.GetForPeriod(dateInterval.StartDateInclude, dateInterval.EndDateExclude)
                .Where(t => t.IsComplete != false && expenses.Contains(TransactionRepository.Destination(t)))
                .Sum(t => t.DefaultAmount);
        }

        public IList<ITransaction> SelectForPeriod(DateTime fromDate, DateTime beforeDate)
        {
            return transactionService.GetForPeriod(fromDate, beforeDate).Cast<ITransaction>().ToList();
        }
    }
}
