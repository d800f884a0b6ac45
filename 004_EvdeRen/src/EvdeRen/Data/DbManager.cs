/*
 * Opens the SQLite database, builds its schema and wraps the connection for the rest of the data
 * layer. The constructor runs CreateSchema, which creates each mapped table, then the legacy
 * tables the migrations expect, then the indexes. BeginTransaction and CommitTransaction nest
 * through a shared depth counter, so only the outermost pair reaches SQLite, while
 * RollbackTransaction abandons the whole group. ClearDeletedObjects runs its purge inside that
 * grouping.
 */
using System;
using Data.CashFlow;
using EvdeRen.Data.Feed;
using EvdeRen.Data.Sms;
using EvdeRen.Data.Tags;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using SQLite;

namespace EvdeRen.Data
{
    public class DbManager : IDbManager, IDisposable
    {
        /// <summary>
        /// Tables whose rows carry a Deleted flag; ClearDeletedObjects purges the flagged rows from
        /// each one.
        /// </summary>
        private static readonly string[] SyncedTables = { "Category", "Transaction", "TagNew", "CategoryTagBinding", "RepeatingTransaction" };

        /// <summary>
        /// Each entry is Table(Column), which CreateIndexes splits, so "Category(ParentUid)"
        /// becomes index IX_Category_ParentUid on Category.ParentUid.
        /// </summary>
        private static readonly string[] Indexes =
        {
            "Transaction(SourceUid)", "Transaction(DestinationUidVer2)", "Transaction(Date)", "Transaction(Timestamp)",
            "Category(ParentUid)", "TransactionTagLink(TransactionUid)", "TransactionTagLink(TagUid)",
            "CategoryTagBinding(CategoryId)", "DebtPayment(DebtTransactionUid)", "Pattern(BankUid)", "Linking(CategoryUid)"
        };

        private readonly object transactionLock = new object();
        /// <summary>
        /// Current nesting level of BeginTransaction calls, guarded by transactionLock; zero means
        /// no SQLite transaction is open.
        /// </summary>
        private int transactionDepth;

        public SQLiteConnection Connection { get; }

        public DbManager(string databasePath)
        {
            // FullMutex opens SQLite in serialized mode, so the one connection can be shared
            // across threads; false stores DateTime values as text in DbHelper.DateFormat rather
            // than as ticks.
            var connectionString = new SQLiteConnectionString(databasePath,
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                false, dateTimeStringFormat: DbHelper.DateFormat);
            Connection = new SQLiteConnection(connectionString);
            // The project's SQL writes string literals in double quotes ("...", as in the migrations):
            // let this SQLite build accept them (SQLITE_DBCONFIG_DQS_DML).
            SQLitePCL.raw.sqlite3_db_config(Connection.Handle, 1013, 1, out _);
            CreateSchema();
        }

        private void CreateSchema()
        {
            CreateTable<Category>();
            CreateTable<Transaction>();
            CreateTable<DebtPayment>();
            CreateTable<RecurringTransaction>();
            CreateTable<RepeatingTransaction>();
            CreateTable<Tag>();
            CreateTable<TagNew>();
            CreateTable<CategoryTagBinding>();
            CreateTable<TransactionTagLink>();
            CreateTable<FeedSnippet>();
            CreateTable<CashFlowData>();
            CreateTable<SmsMetaInfo>();
            CreateTable<Bank>();
            CreateTable<Pattern>();
            CreateTable<Linking>();
            CreateLegacyTables();
            CreateIndexes();
        }

        // A new database still runs the logic migrations from the start (MigrationService): the tables
        // they clear or rename must be there. TelephoneNumber becomes PhoneNumber in the migration to version 44.
        private void CreateLegacyTables()
        {
            Connection.Execute("CREATE TABLE IF NOT EXISTS [AccountsAnalytic] (Uid VARCHAR PRIMARY KEY)");
            Connection.Execute("CREATE TABLE IF NOT EXISTS [AccountInfo] (Uid VARCHAR PRIMARY KEY)");
            // GetTableInfo returns no columns for a missing table, so the old table is made only
            // while PhoneNumber is absent and is not recreated after the rename.
            if (Connection.GetTableInfo("PhoneNumber").Count == 0)
            {
                Connection.Execute("CREATE TABLE IF NOT EXISTS [TelephoneNumber] (Uid VARCHAR PRIMARY KEY, BankUid VARCHAR, Value VARCHAR)");
            }
        }

        public void BeginTransaction()
        {
            lock (transactionLock)
            {
                // Only the outermost call opens a SQLite transaction and nested calls just raise
                // the count: Begin, Begin leaves depth 2 with one open transaction.
                if (transactionDepth++ == 0)
                {
                    Connection.BeginTransaction();
                }
            }
        }

        public void CommitTransaction()
        {
            lock (transactionLock)
            {
                // A commit with nothing open is ignored, which also covers outer callers still
                // unwinding after a rollback reset the depth.
                if (transactionDepth == 0)
                {
                    return;
                }
                // Inner commits only decrement: at depth 2 the first commit leaves 1, and the
                // second writes everything.
                if (--transactionDepth == 0)
                {
                    Connection.Commit();
                }
            }
        }

        public void RollbackTransaction()
        {
            lock (transactionLock)
            {
                if (transactionDepth == 0)
                {
                    return;
                }
                // A rollback at any level undoes the whole outer transaction and resets the depth,
                // so the outer callers' later commits do nothing.
                transactionDepth = 0;
                Connection.Rollback();
            }
        }

        public void ExecuteNonQuery(string sql)
        {
            Connection.Execute(sql);
        }

        public T FindOne<T>(string sql) where T : new()
        {
            return Connection.Query<T>(sql).FirstOrDefault();
        }

        public void CreateTable<T>()
        {
            Connection.CreateTable(typeof(T));
        }

        public void CreateIndexes()
        {
            foreach (var index in Indexes)
            {
                var table = index.Substring(0, index.IndexOf('('));
                var column = index.Substring(table.Length + 1).TrimEnd(')');
                Connection.Execute($"CREATE INDEX IF NOT EXISTS [IX_{table}_{column}] ON [{table}] ([{column}])");
            }
        }

        public void ClearDeletedObjects()
        {
            BeginTransaction();
            foreach (var table in SyncedTables)
            {
                // Flagged rows go first, so the two orphan sweeps below also catch links and
                // payments whose transactions were just removed.
                Connection.Execute($"DELETE FROM [{table}] WHERE Deleted = 1");
            }
            Connection.Execute("DELETE FROM [TransactionTagLink] WHERE TransactionUid NOT IN (SELECT Uid FROM [Transaction])");
            Connection.Execute("DELETE FROM [DebtPayment] WHERE DebtTransactionUid NOT IN (SELECT Uid FROM [Transaction])");
            CommitTransaction();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
