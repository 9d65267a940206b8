/*
 * Tests the local database service against files in a temporary folder: settings, file creation,
 * connecting, single and batched statements with rollback, reading rows and teardown of the shared
 * instance. xUnit builds a new class instance for each test, so each test gets its own empty
 * folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using ICSharpCode.Core;
using Xunit;

namespace TORTAVIA.NetView.LocalDBService.Tests
{
    public class LocalDBServiceTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp path keeps tests from sharing files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LocalDBServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private LocalDBApplocation Connected()
        {
            // A new instance rather than Instance, so these tests don't share the singleton's
            // connection.
            LocalDBApplocation db = new LocalDBApplocation();
            db.Connect(Path.Combine(folder, "test.mdb"));
            // Id is a primary key so a test can force a failure by inserting a duplicate Id.
            db.ExeCommandNoQuery("CREATE TABLE Station (Id INTEGER PRIMARY KEY, Name TEXT)");
            return db;
        }

        private static string Count(LocalDBService db)
        {
            // The cast holds because the reader returns values as text, so a count of two reads
            // "2".
            return (string)db.ExeCommandReader("SELECT COUNT(*) AS N FROM Station").Rows[0]["N"];
        }

        [Fact]
        public void SettingsComeFromTheEmbeddedResource()
        {
            Assert.Equal("LocalFileDB.mdb", BasicDBService.FileName);
            Assert.Equal("", BasicDBService.DBPassword);
            Assert.Null(BasicDBService.GetString("NoSuchKey"));
        }

        [Fact]
        public void InitDataBaseWritesAMissingFileAndFolderAndLeavesAnExistingFile()
        {
            ResourceService.Language = "en-US";
            BasicDBService.InitDataBase(Path.Combine(folder, "en.mdb"));
            Assert.True(File.Exists(Path.Combine(folder, "en.mdb")));
            // The second language is tried with a path whose "new" folder doesn't exist yet, so
            // InitDataBase must create it.
            ResourceService.Language = "zh-CN";
            string path = Path.Combine(folder, "new", "a.mdb");
            BasicDBService.InitDataBase(path);
            Assert.True(File.Exists(path));

            // Marker text shows that a later call leaves an existing file untouched.
            File.WriteAllText(path, "kept");
            BasicDBService.InitDataBase(path);
            Assert.Equal("kept", File.ReadAllText(path));
        }

        [Fact]
        public void ConnectCreatesTheFileAndOpensItUnderThatNameOnly()
        {
            string path = Path.Combine(folder, "test.mdb");
            LocalDBApplocation db = new LocalDBApplocation();
            db.Connect(path);
            Assert.True(File.Exists(path));
            Assert.True(db.CheckedConnected(path));
            // A different path counts as not connected even while a connection is open.
            Assert.False(db.CheckedConnected(Path.Combine(folder, "other.mdb")));

            db.Terminate();
            Assert.False(db.CheckedConnected(path));
        }

        [Fact]
        public void OneStatementIsLoggedAndCommittedOrRolledBackAndRethrown()
        {
            LocalDBApplocation db = Connected();
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            // LoggingService.Debug writes to Trace, so a listener on a StringWriter captures the
            // logged statement.
            Trace.Listeners.Add(listener);
            try
            {
                Assert.Equal(2, db.ExeCommandNoQuery("INSERT INTO Station (Id, Name) VALUES (1, 'North'), (2, 'South')"));
            }
            finally
            {
                // Removed in finally so a failing insert doesn't leave the listener attached.
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("Exec SQL:INSERT INTO Station", log.ToString());

            // Row 3 is valid but Id 1 already exists; the count staying "2" shows row 3 was rolled
            // back too.
            Assert.ThrowsAny<Exception>(() => db.ExeCommandNoQuery("INSERT INTO Station (Id) VALUES (3), (1)"));
            Assert.Equal("2", Count(db));
        }

        [Fact]
        public void BatchSumsItsCountsOrRollsBackWhole()
        {
            LocalDBApplocation db = Connected();
            // The result sums each statement's affected rows: 2 + 3 = 5.
            Assert.Equal(5, db.ExeCommandNoQuery(new List<string> {
                "INSERT INTO Station (Id) VALUES (1), (2)",
                "INSERT INTO Station (Id) VALUES (3), (4), (5)" }));

            // Id 6 alone would succeed, but the duplicate Id 1 rolls back the whole batch, so the
            // count stays 5.
            Assert.ThrowsAny<Exception>(() => db.ExeCommandNoQuery(new List<string> {
                "INSERT INTO Station (Id) VALUES (6)",
                "INSERT INTO Station (Id) VALUES (1)" }));
            Assert.Equal("5", Count(db));
            // An empty batch runs nothing and returns 0.
            Assert.Equal(0, db.ExeCommandNoQuery(new List<string>()));
        }

        [Fact]
        public void ReaderGivesTheRowsAsTextOrNullWhenNoneMatch()
        {
            LocalDBApplocation db = Connected();
            db.ExeCommandNoQuery("INSERT INTO Station (Id, Name) VALUES (7, 'North')");

            DataTable table = db.ExeCommandReader("SELECT Id, Name FROM Station");
            Assert.Equal("result", table.TableName);
            Assert.Equal("Id", table.Columns[0].ColumnName);
            // The integer column also comes back as the string "7".
            Assert.Equal("7", table.Rows[0]["Id"]);
            Assert.Equal("North", table.Rows[0]["Name"]);
            // No matching row yields null, not an empty table.
            Assert.Null(db.ExeCommandReader("SELECT Id FROM Station WHERE Id = 8"));
        }

        [Fact]
        public void DestroyInstanceClosesItRaisesLocalDBClosedOnceAndStartsANewOne()
        {
            string path = Path.Combine(folder, "test.mdb");
            LocalDBApplocation first = LocalDBApplocation.Instance;
            Assert.Same(first, LocalDBApplocation.Instance);
            int raised = 0, removedRaised = 0;
            EventHandler removed = delegate { removedRaised++; };
            first.LocalDBClosed += delegate { raised++; };
            first.LocalDBClosed += removed;
            // A handler removed before teardown must not run, so removedRaised stays 0.
            first.LocalDBClosed -= removed;
            first.Connect(path);

            LocalDBApplocation.DestroyInstance();
            Assert.Equal(1, raised);
            Assert.Equal(0, removedRaised);
            Assert.False(first.CheckedConnected(path));
            // After destruction Instance builds a new object, which starts unconnected.
            Assert.NotSame(first, LocalDBApplocation.Instance);
            Assert.False(LocalDBApplocation.Instance.CheckedConnected(path));
        }
    }
}
