/*
 * Wraps a single OleDb connection to a local database file and runs SQL text against it. Connect
 * must be called first. It closes any previous connection, makes sure the file exists through
 * BasicDBService.InitDataBase, and opens a new connection built from resource strings. The
 * non-query methods run inside a transaction that is committed on success or rolled back on
 * failure before the exception is rethrown. The reader method copies its results into a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using ICSharpCode.Core;
namespace TORTAVIA.NetView.LocalDBService
{
    public class LocalDBService
    {
        public void Connect(string fileName)
        {
            this.CloseConnect();
            this.file = fileName;
            // This runs before the connection opens, so a missing file is first copied out of the
            // resources.
            BasicDBService.InitDataBase(fileName);
            string password = BasicDBService.GetString("DBPassword");            
            // The ConnectionString resource is a format string: {0} receives the file path and {1}
            // the password.
            string connectString = string.Format(BasicDBService.GetString("ConnectionString"), fileName, password);
            Console.WriteLine("连接数据库：" + fileName);
            this.connection = new OleDbConnection(connectString);
            this.connection.Open();
        }
        /// <summary>
        /// 检查本地数据库是否连接
        /// </summary>
        /// <returns></returns>
        public bool CheckedConnected(string fileName)
        {
            // Returns true only while the same path is still open. A different path, a service
            // that never connected, or a connection in any state other than Open all return false,
            // which tells the caller to use Connect.
            if (this.file == fileName && this.connection != null && this.connection.State == System.Data.ConnectionState.Open)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 关闭本地数据库连接
        /// </summary> 
        protected void CloseConnect()
        {
            // A connection that is already Closed is skipped, so calling this before Connect or a
            // second time does nothing.
            if (this.connection != null && this.connection.State != System.Data.ConnectionState.Closed)
            {
                this.connection.Close();
                this.connection.Dispose();
                Console.WriteLine("关闭本地数据库连接");
            }
        }        
        /// <summary>
        /// 执行无需返回结果的命令
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public int ExeCommandNoQuery(string cmdText)
        {
            // Each call gets its own transaction, opened before the try block, so an exception
            // from BeginTransaction leads to no rollback attempt.
            OleDbTransaction tran = this.connection.BeginTransaction();
            OleDbCommand command = new OleDbCommand(cmdText, this.connection,tran);
            try
            {
                Console.WriteLine("执行的SQL语句：" + cmdText);
                LoggingService.Debug("Exec SQL:"+cmdText);

                int rowsAffected = command.ExecuteNonQuery();
                tran.Commit();
                return rowsAffected;
            }
            catch (Exception)
            {
                // A failing rollback is swallowed so that the rethrow below reports the original
                // command error.
                try
                {
                    tran.Rollback();
                }
                catch (Exception)
                {
                }
                throw;
            }                                        
        }
        /// <summary>
        /// Runs every command in one transaction, so either all of them take effect or none do. The
        /// return value is the sum of row counts: for example, commands affecting 2, 0 and 3 rows
        /// give 5. An empty list commits an empty transaction and returns 0.
        /// </summary>
        public int ExeCommandNoQuery(List<string> cmdArr )
        {        
            OleDbTransaction tran = this.connection.BeginTransaction();
            try
            {
                int rowsAffected = 0;
                foreach (string cmdText in cmdArr)
                {
                    OleDbCommand command = new OleDbCommand(cmdText, this.connection, tran);
                    Console.WriteLine("执行的SQL语句：" + cmdText);
                    rowsAffected += command.ExecuteNonQuery();
                }
                
                tran.Commit();
                return rowsAffected;
            }
            catch (Exception)
            {
                try
                {
                    tran.Rollback();
                }
                catch
                {
                }
                throw;
            }                                        
        }      
        /// <summary>
        /// 执行命令，返回DataTable
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public DataTable ExeCommandReader(string cmdText)
        {
            OleDbCommand command = new OleDbCommand(cmdText, this.connection);
            Console.WriteLine("执行的SQL语句：" + cmdText);
            using OleDbDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.SingleResult);

            // A query with no rows returns null rather than an empty table, so callers must check
            // for null.
            if (reader.HasRows)
            {
                DataTable dt = new DataTable("result");
                int fieldCount = 0;

                while (reader.Read())
                {
                    // Column names are taken once, from the first row read, and fieldCount then
                    // stays fixed for every later row.
                    if (dt.Columns.Count <= 0)
                    {
                        fieldCount = reader.FieldCount;
                        for (int i = 0; i < fieldCount; i++)
                        {
                            dt.Columns.Add(reader.GetName(i));
                        }
                    }

                    DataRow r = dt.NewRow();

                    for (int i = 0; i < fieldCount; i++)
                    {
                        r[i] = reader.GetValue(i);
                    }                    

                    dt.Rows.Add(r);
                }

                reader.Close();
                return dt;
            }
            Console.WriteLine("SQL查询无记录");
            reader.Close();
            return null;
        }

        /// <summary>
        /// Empty until Connect sets it; CheckedConnected compares it with the requested path.
        /// </summary>
        string file = "";
        OleDbConnection connection;
    }
}
