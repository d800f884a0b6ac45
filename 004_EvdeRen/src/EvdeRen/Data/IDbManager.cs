/*
 * Contract for database access: the shared SQLite connection, nesting transaction calls, raw SQL
 * helpers, schema creation and purging of soft-deleted rows.
 */
using SQLite;

namespace EvdeRen.Data
{
    public interface IDbManager
    {
        SQLiteConnection Connection { get; }
        void BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();
        void ExecuteNonQuery(string sql);
        T FindOne<T>(string sql) where T : new();
        void CreateTable<T>();
        void CreateIndexes();
        void ClearDeletedObjects();
    }
}
