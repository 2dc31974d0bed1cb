// Stand-in for the Evvinor host's database manager over the podcast database: commits and saves tables, and knows the last inserted row.
using System;
using System.Data;
using Evvinor.Interface.Database;

namespace Evvinor.Host
{
    public class CoreDBManager : IDBManager
    {
        private readonly PodcastDB database;
        private long lastInsertRowId;

        public CoreDBManager(PodcastDB database)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database");
            }
            this.database = database;
        }

        public void UpdateTable(string tableName)
        {
            Remember(database.Commit(database.GetTable(tableName), null));
        }

        public void UpdateTable(string tableName, DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }
            Remember(database.Commit(database.GetTable(tableName), row));
        }

        public object CommandExecuteScalar(string sql)
        {
            string query = sql == null ? string.Empty : sql.Trim().TrimEnd(';').Trim();
            if (string.Equals(query, "Select last_insert_rowid()", StringComparison.OrdinalIgnoreCase))
            {
                return lastInsertRowId;
            }
            throw new NotSupportedException("The stand-in podcast database answers only \"Select last_insert_rowid()\", not: " + sql);
        }

        private void Remember(long? inserted)
        {
            if (inserted.HasValue)
            {
                lastInsertRowId = inserted.Value;
            }
        }
    }
}
