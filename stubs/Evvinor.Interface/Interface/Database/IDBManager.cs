// Stand-in for the Evvinor host's database manager: writes a table's changes and answers scalar queries.
using System.Data;

namespace Evvinor.Interface.Database
{
    public interface IDBManager
    {
        void UpdateTable(string tableName);

        void UpdateTable(string tableName, DataRow row);

        object CommandExecuteScalar(string sql);
    }
}
