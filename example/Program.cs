/*
 * Opens the database file given as the first argument, or the default file name, through the
 * shared instance. It then creates and fills a Station table in one batch, prints each row, and
 * destroys the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TORTAVIA.NetView.LocalDBService;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : BasicDBService.FileName;
            LocalDBApplocation db = LocalDBApplocation.Instance;
            db.LocalDBClosed += delegate { Console.WriteLine("LocalDBClosed"); };
            db.Connect(path);
            db.ExeCommandNoQuery(new List<string> {
                "CREATE TABLE Station (Id INTEGER, Name TEXT)",
                "INSERT INTO Station (Id, Name) VALUES (1, 'North'), (2, 'South')" });
            DataTable table = db.ExeCommandReader("SELECT Id, Name FROM Station");
            foreach (DataRow row in table.Rows)
            {
                Console.WriteLine(row["Id"] + " " + row["Name"]);
            }
            // Closes the connection and raises LocalDBClosed, so the handler above prints once.
            LocalDBApplocation.DestroyInstance();
        }
    }
}
