// Stand-in for System.Data.OleDb. The OLE DB provider for Access database files (Jet) exists on
// Windows only, so these classes keep the names that src/ uses, with only the members it calls, and
// hand the work on to Microsoft.Data.Sqlite. Of the OLE DB connection string only Data Source is
// read: the provider and password keywords are not, since the bundled SQLite has no encryption.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection inner;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = (string)builder["Data Source"];
            inner = new SqliteConnection(sqlite.ConnectionString);
        }

        public ConnectionState State
        {
            get { return inner.State; }
        }

        public void Open()
        {
            inner.Open();
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(inner.BeginTransaction());
        }
    }

    public class OleDbTransaction
    {
        internal readonly SqliteTransaction inner;

        internal OleDbTransaction(SqliteTransaction transaction)
        {
            inner = transaction;
        }

        public void Commit()
        {
            inner.Commit();
        }

        public void Rollback()
        {
            inner.Rollback();
        }
    }

    public class OleDbCommand
    {
        private readonly SqliteCommand inner;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            inner = new SqliteCommand(cmdText, connection.inner);
        }

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction)
        {
            inner = new SqliteCommand(cmdText, connection.inner, transaction.inner);
        }

        public int ExecuteNonQuery()
        {
            return inner.ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(inner.ExecuteReader(behavior));
        }
    }

    public class OleDbDataReader : IDisposable
    {
        private readonly SqliteDataReader inner;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            inner = reader;
        }

        public bool HasRows
        {
            get { return inner.HasRows; }
        }

        public int FieldCount
        {
            get { return inner.FieldCount; }
        }

        public bool Read()
        {
            return inner.Read();
        }

        public string GetName(int ordinal)
        {
            return inner.GetName(ordinal);
        }

        public object GetValue(int ordinal)
        {
            return inner.GetValue(ordinal);
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
