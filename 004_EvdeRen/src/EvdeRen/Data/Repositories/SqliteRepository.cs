/*
 * Base for the repositories. It reads the connection from the IDbManager on every access and
 * offers key lookups, raw queries and writes by primary key.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace EvdeRen.Data.Repositories
{
    // Common CRUD over one sqlite-net table; rows are keyed by the entity's [PrimaryKey].
    public abstract class SqliteRepository<T> where T : new()
    {
        protected readonly IDbManager dbManager;

        protected SqliteRepository(IDbManager dbManager)
        {
            this.dbManager = dbManager;
        }

        protected SQLiteConnection Db => dbManager.Connection;

        protected TableQuery<T> Table => Db.Table<T>();

        protected T Find(object primaryKey)
        {
            // A null key gives null for reference types without touching the database.
            return primaryKey == null ? default(T) : Db.Find<T>(primaryKey);
        }

        protected List<T> Query(string sql, params object[] args)
        {
            return Db.Query<T>(sql, args);
        }

        public virtual void Insert(T item)
        {
            // Insert is an upsert: a row with the same key is replaced.
            Db.InsertOrReplace(item);
        }

        public virtual void Update(T item)
        {
            Db.Update(item);
        }

        public virtual void Delete(T item)
        {
            Db.Delete(item);
        }

        public virtual void Clear()
        {
            Db.DeleteAll<T>();
        }

        protected static string Placeholders(ICollection<string> values)
        {
            // Example: three values give "?,?,?", and an empty collection gives an empty string.
            return string.Join(",", values.Select(_ => "?"));
        }
    }
}
