/*
 * Two small repositories. One stores debt payments, keyed by payment transaction uid and looked up
 * by debt transaction. The other stores legacy recurring transactions, read whole or deleted per
 * category.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvdeRen.Data.Repositories
{
    public class DebtPaymentRepository : SqliteRepository<DebtPayment>, IDebtPaymentRepository
    {
        public DebtPaymentRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public DebtPayment Get(string debtPaymentTransactionUid)
        {
            return Find(debtPaymentTransactionUid);
        }

        public bool Exists(string debtPaymentUid)
        {
            return Find(debtPaymentUid) != null;
        }

        public IEnumerable<DebtPayment> GetByDebtTransactionUid(string debtTransactionUid)
        {
            // Every payment row that points at the debt transaction; the result may be empty.
            return Table.Where(p => p.DebtTransactionUid == debtTransactionUid).ToList();
        }
    }

    public class RecurringTransactionRepository : SqliteRepository<RecurringTransaction>, IRecurringTransactionRepository
    {
        public RecurringTransactionRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public IList<RecurringTransaction> GetAll()
        {
            return Table.ToList();
        }

        public void DeleteForCategory(string categoryUid)
        {
            // Rows are removed outright, whether the category is their source or their
            // destination.
            Db.Execute("DELETE FROM [RecurringTransaction] WHERE SourceUid = ? OR DestinationUid = ?", categoryUid, categoryUid);
        }
    }
}
