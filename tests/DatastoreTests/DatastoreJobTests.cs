/*
 * Runs one scripted job against each back-end and checks every step of it: creating a table, a key
 * and an added column, running batched scripts, saving DataTable edits through UpdateDB, binding
 * row values to parameters, looking up the schema, and using transactions. RunJob holds all the
 * steps. The two facts only build the store and pass in what differs between back-ends: whether
 * the bracketed batch is skipped, and the text expected in the unknown-table error. The Firebird
 * fact reads its host, folder and credentials from environment variables and drops its databases
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EvroLia;
using EvroLia.Datastores;
using EvroLia.DataStores;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace DatastoreTests
{
    // Creates a table, adds a column and an index, runs scripts and transactions, and reads rows back: the same steps on the Firebird server and on the SQL Server Compact stand-in.
    public class DatastoreJobTests
    {
        /// <summary>
        /// Shorthand for a column passed to CreateTable, which gets the table name separately, so
        /// TableName stays unset here.
        /// </summary>
        static DBTableColumn Col(string name, DBTableColumnType tp, int size = 0, bool notNull = false, string dflt = null)
        {
            return new DBTableColumn { Name = name, Tp = tp, Size = size, NotNull = notNull, DefaultValue = dflt };
        }

        /// <summary>
        /// Returns the ID of each row in the order the query gives. When a transaction is passed,
        /// the read runs inside it, so rows inserted but not yet committed are visible; the
        /// rollback check relies on this.
        /// </summary>
        static int[] Ids(Datastore ds, string sql = "select * from ITEMS order by ID", object txn = null)
        {
            DataTable dt = txn == null ? ds.CreateAndLoadDatatable("ITEMS", sql) : ds.CreateAndLoadDatatable("ITEMS", sql, txn);
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"])).ToArray();
        }

        /// <summary>
        /// The steps must run in this order, because each assertion depends on the rows left by the
        /// step before it.
        /// </summary>
        static void RunJob(Datastore ds, bool skipsScripts, string unknownTableMessage)
        {
            ds.CreateDB();
            ds.CreateTable("ITEMS", new[] { Col("ID", DBTableColumnType.ctInt32, notNull: true), Col("NAME", DBTableColumnType.ctTextUnicode, 40), Col("PRICE", DBTableColumnType.ctDouble) });
            ds.CreateIndex(new DBTableKey { TableName = "ITEMS", KeyName = "PK_ITEMS", IsPrimary = true, Clmns = new List<string> { "ID" } });
            // The column is added after the key as NOT NULL with default 7, so row 1, whose insert
            // never names QTY, reads back QTY = 7.
            ds.AddColumns(new[] { new DBTableColumn { TableName = "ITEMS", Name = "QTY", Tp = DBTableColumnType.ctInt32, NotNull = true, DefaultValue = "7" } });

            // ExecScript returns the number of rows changed.
            Assert.Equal(1, ds.ExecScript("insert into ITEMS (ID, NAME, PRICE) values (1, 'one', 1.5)"));
            // The bracketed delete is skipped on Firebird (which has no [ ] quoting); Compact runs every batch.
            ds.ExecMultipleScripts("insert into ITEMS (ID, NAME) values (2, 'two')\nGO\n-- a comment\ninsert into ITEMS (ID, NAME) values (3, 'three') GO\ndelete from [ITEMS] where ID = 2",
                new[] { "DELETEFROMITEMS" });
            // A GO at the end of a line also ends a batch, so the single text runs as three
            // inserts and deletes, and the comment line between them is dropped.
            Assert.Equal(skipsScripts ? new[] { 1, 2, 3 } : new[] { 1, 3 }, Ids(ds));

            DataTable dt = ds.CreateAndLoadDatatable("ITEMS", "select * from ITEMS order by ID");
            DataRow one = dt.Rows[0];
            Assert.Equal("one", one["NAME"]);
            Assert.Equal(1.5, Convert.ToDouble(one["PRICE"]));
            Assert.Equal(7, Convert.ToInt32(one["QTY"]));
            // Changing the key of a loaded row makes UpdateDB match the row on its old ID 1, so it
            // is updated in place rather than inserted.
            one["ID"] = 10;
            one["NAME"] = "ten";
            // The values follow the column order ID, NAME, PRICE, QTY.
            dt.Rows.Add(4, "four", 4.25, 1);
            // Rows.Count - 2 picks the last loaded row, ID 3, on both stores. On Firebird the rows
            // are 1,2,3 plus the new 4, so index 2 is ID 3; on Compact they are 1,3 plus 4, so
            // index 1 is ID 3.
            dt.Rows[dt.Rows.Count - 2].Delete();
            // GetCommands with key ID builds the insert, update and delete texts, and UpdateDB
            // applies whichever one each row's state calls for.
            ds.UpdateDB(dt, "ITEMS", ds.GetCommands(dt, "ITEMS", "ID"), null, null, null);
            Assert.Equal(skipsScripts ? new[] { 2, 4, 10 } : new[] { 4, 10 }, Ids(ds));
            Assert.Equal("ten", ds.CreateAndLoadDatatable("X", "select NAME from ITEMS where ID = 10").Rows[0][0]);
            // A row's _OLD parameter takes its original value; a doubled quote is one quote of the text.
            one["ID"] = 11;
            // Only the row now holding ID 10 can match, so the count of 1 shows that UpdateDB left
            // 10 as the row's original value, and @ID_OLD binds that 10 while @ID binds 11.
            Assert.Equal(1, ds.ExecScript("update ITEMS set ID = @ID, NAME = 'O''Neil' where ID = @ID_OLD", one, "ITEMS", null));
            Assert.Equal("O'Neil", ds.CreateAndLoadDatatable("X", "select NAME from ITEMS where ID = 11").Rows[0][0]);

            // The schema tables are cleared first, so the checks below look up the current schema,
            // including the QTY column added above.
            ds.ClearSchemaTables();
            Assert.True(ds.TableExists("ITEMS"));
            Assert.True(ds.ColumnExists("ITEMS", "QTY"));
            Assert.False(ds.ColumnExists("ITEMS", "NOPE"));
            Assert.False(ds.TableExists("NOPE"));

            // The transaction is an opaque object, and every call that should join it has to be
            // given it.
            object txn = ds.StartTransaction();
            ds.ExecMultipleScripts("insert into ITEMS (ID, NAME) values (20, 'twenty') GO", txn);
            ds.ExecScript("insert into ITEMS (ID, NAME) values (21, 'twenty-one')", txn);
            // This read runs inside the open transaction, so it sees row 20.
            Assert.Contains(20, Ids(ds, txn: txn));
            ds.RollbackTransaction(txn);
            // The rollback undoes both the batch insert and the single insert made in the
            // transaction.
            Assert.DoesNotContain(20, Ids(ds));
            Assert.DoesNotContain(21, Ids(ds));
            txn = ds.StartTransaction();
            // This text has no GO, so it runs as one batch.
            ds.ExecMultipleScripts("insert into ITEMS (ID, NAME) values (20, 'twenty')", txn);
            ds.CommitTransaction(txn);
            Assert.Contains(20, Ids(ds));

            // The failure comes back as toException, and its message keeps the back-end's own
            // wording, which differs by store.
            toException ex = Assert.Throws<toException>(() => ds.ExecScript("insert into NOPE (ID) values (1)"));
            Assert.Contains(unknownTableMessage, ex.Message);
        }

        [Fact]
        public void Firebird_Job()
        {
            // Without these environment variables the test uses the local host and the temp
            // folder.
            string host = Environment.GetEnvironmentVariable("FIREBIRD_HOST") ?? "127.0.0.1";
            string dir = Environment.GetEnvironmentVariable("FIREBIRD_DB_DIR") ?? Path.GetTempPath();
            // A GUID in the file name gives each run its own database, so runs do not collide.
            var spec = new DatastoreSpecBase { ServerName = host, DBName = Path.Combine(dir, "dstest_" + Guid.NewGuid().ToString("N") + ".fdb"),
                ServerUserId = Environment.GetEnvironmentVariable("ISC_USER"), ServerPassword = Environment.GetEnvironmentVariable("ISC_PASSWORD") };
            string conStr = FirebirdDataStore.PrepareConnectionString(spec);
            Datastore ds = Datastores.CreateDatastore(conStr, ConnectionType.FirebirdServer);
            Assert.IsType<FirebirdDataStore>(ds);
            // The spec is reused for a second database, so from here on spec.DBName names that
            // second file, which the cleanup checks.
            spec.DBName = Path.Combine(dir, "dstest_" + Guid.NewGuid().ToString("N") + ".fdb");
            Datastore other = Datastores.CreateDatastore(FirebirdDataStore.PrepareConnectionString(spec), ConnectionType.FirebirdServer);
            try
            {
                // Firebird skips the bracketed delete.
                RunJob(ds, true, "Table unknown");
                // Another database has its own schema.
                other.CreateDB();
                Assert.False(other.TableExists("ITEMS"));
            }
            finally
            {
                ds.ClearSchemaTables();
                // Pooled connections are closed first, since an open connection would keep
                // DropDatabase from removing the file.
                FbConnection.ClearAllPools();
                FbConnection.DropDatabase(conStr);
                // The second database is dropped only if its file exists, because it is created
                // inside the try block and an earlier failure leaves no file.
                if (File.Exists(spec.DBName)) FbConnection.DropDatabase(other.conString);
            }
        }

        [Fact]
        public void Compact_Job()
        {
            // WithStore places the .sdf file in a fresh temp folder and deletes the folder when
            // the job is done.
            SharedRulesTests.WithStore("job.sdf", ds =>
            {
                Assert.IsType<CompactSQLServerDatastore>(ds);
                // Compact runs every batch, including the bracketed delete.
                RunJob(ds, false, "no such table: NOPE");
            });
        }
    }
}
