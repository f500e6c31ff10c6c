/*
 * Tests Datastore rules that do not depend on the back-end, through a Compact store. They cover
 * splitting scripts into batches, building insert, update and delete text from a DataTable,
 * picking a section of a script, the NULL and DEFAULT text of a column, and copying and moving
 * database specs. Tests that only compare text use Store with a path they never create. Tests that
 * touch a database go through WithStore, which DatastoreJobTests uses as well. Changed
 * ilAppSettings values are restored in finally blocks.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvroLia;
using EvroLia.Datastores;
using EvroLia.DataStores;
using Xunit;

namespace DatastoreTests
{
    // Rules every back-end shares, run through the SQL Server Compact store.
    public class SharedRulesTests
    {
        /// <summary>
        /// The default path is used only by tests that build text, so no file needs to exist there.
        /// </summary>
        static Datastore Store(string file = "/tmp/none.sdf")
        {
            return Datastores.CreateDatastore(CompactSQLServerDatastore.PrepareConnectionString(file), ConnectionType.CompactSQLServer);
        }

        // Runs body on a Compact store whose file lies in a fresh temp folder, deleted afterwards.
        internal static void WithStore(string fileName, Action<Datastore> body)
        {
            string dir = Path.Combine(Path.GetTempPath(), "dstest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The folder and everything in it are deleted even when body throws.
            try { body(Store(Path.Combine(dir, fileName))); }
            finally { Directory.Delete(dir, true); }
        }

        static string Norm(string sql)
        {
            // Runs of whitespace, line breaks included, become single spaces, so the comparison
            // ignores how the generated text is laid out.
            return Regex.Replace(sql, @"\s+", " ").Trim();
        }

        static DataTable Items()
        {
            DataTable dt = new DataTable();
            // ID is AutoIncrement, so it is left out of inserts and updated columns. STAMP is
            // ReadOnly, so it is left out of every command.
            dt.Columns.Add("ID", typeof(int)).AutoIncrement = true;
            dt.Columns.Add("NAME", typeof(string));
            dt.Columns.Add("PRICE", typeof(double));
            dt.Columns.Add("STAMP", typeof(string)).ReadOnly = true;
            return dt;
        }

        [Fact]
        public void PrepareScripts_SplitsOnGo_DropsComments()
        {
            string script = "-- header\r\n/* one line */\r\n/*\r\n drop table A\r\nGO\r\n*/\r\nCREATE TABLE A (X int)\r\n  go  \r\n\r\n" +
                "ALTER TABLE A ADD Y int GO\nselect * from CARGO\n  insert into A values (1)  \ninsert into A values (2)";
            // In the first script the -- line, the one-line block comment and the multi-line block
            // hiding a GO are all dropped. A GO padded with spaces on its own line, or at the end
            // of a line, ends a batch; CARGO does not. The remaining lines are trimmed and joined
            // with CRLF.
            Assert.Equal(new[] { "CREATE TABLE A (X int)", "ALTER TABLE A ADD Y int", "select * from CARGO\r\ninsert into A values (1)\r\ninsert into A values (2)" },
                Store().PrepareScripts(script));
            // A comment closed after text, or with code after it on its line, ends there.
            Assert.Equal(new[] { "CREATE TABLE B (X int)", "/* one */ insert into B values (1)\r\ninsert into B values (2)" },
                Store().PrepareScripts("/* note\r\n ends here */\r\nCREATE TABLE B (X int)\r\nGO\r\n/* one */ insert into B values (1)\r\n/*\r\n two */ insert into B values (2)"));
        }

        [Fact]
        public void GetCommands_KeysAutoIncrementAndReadOnly()
        {
            // The keys come as a comma-separated list, and cmds[0], cmds[1] and cmds[2] are the
            // insert, update and delete.
            string[] cmds = Store().GetCommands(Items(), "T", "ID,NAME");
            Assert.Equal("Insert Into T ([NAME],[PRICE]) values (@NAME,@PRICE)", cmds[0]);
            // The update still sets the key NAME but matches each key on its _OLD parameter. The
            // delete matches on the plain parameters.
            Assert.Equal("Update T Set [NAME] = @NAME,[PRICE] = @PRICE Where ([ID] = @ID_OLD) and ([NAME] = @NAME_OLD)", Norm(cmds[1]));
            Assert.Equal("Delete From T Where ([ID] = @ID) and ([NAME] = @NAME)", Norm(cmds[2]));
            // Keys are whole names: key PID does not make ID a key.
            DataTable dt = Items();
            dt.Columns.Add("PID", typeof(int));
            // With PID as the only key, ID is an ordinary column in the update and is missing from
            // the delete's Where clause.
            Assert.EndsWith("Where ([PID] = @PID_OLD)", Norm(Store().GetCmnd(dt, "T", "PID", "U", "", "")));
            Assert.Equal("Delete From T Where ([PID] = @PID)", Norm(Store().GetCmnd(dt, "T", "PID", "D", "", "")));
        }

        [Fact]
        public void DatastoreSpec_IsSame_ComparesCompactFile()
        {
            var a = new DatastoreSpec { AppMode = ApplicationMode.exnSQLServerCompact, Filename = "/tmp/a.sdf" };
            // A duplicate counts as the same store, while a different Compact file does not.
            Assert.True(a.IsSame(a.Duplicate()));
            Assert.False(a.IsSame(new DatastoreSpec { AppMode = ApplicationMode.exnSQLServerCompact, Filename = "/tmp/b.sdf" }));
        }

        [Fact]
        public void GetCommands_FieldFlagsAndExtension_BindOnUpdate()
        {
            WithStore("ext.sdf", ds =>
            {
                DataTable dt = Items();
                dt.Columns["ID"].AutoIncrement = false;
                // IncludeFields matches names regardless of case (id selects ID), ExcludeFields
                // then removes PRICE, and the extension 2 turns each parameter into _EXT_2. ID is
                // no longer AutoIncrement, so it is inserted.
                string[] cmds = ds.GetCommands(dt, "T", "ID", "IncludeFields=id,NAME,PRICE;ExcludeFields=price", "2");
                Assert.Equal("Insert Into T ([ID],[NAME]) values (@ID_EXT_2,@NAME_EXT_2)", cmds[0]);
                Assert.Equal("Update T Set [ID] = @ID_EXT_2,[NAME] = @NAME_EXT_2 Where ([ID] = @ID_EXT_2_OLD)", Norm(cmds[1]));
                Assert.Equal("Delete From T Where ([ID] = @ID_EXT_2)", Norm(cmds[2]));

                ds.CreateDB();
                // The table has PRICE and STAMP, but the commands never write them.
                ds.ExecScript("CREATE TABLE T ([ID] int NOT NULL, [NAME] nvarchar(20) NULL, [PRICE] float NULL, [STAMP] nvarchar(20) NULL)");
                dt.Rows.Add(1, "one", 1.5, "s");
                dt.Rows.Add(2, "two", 2.5, "s");
                // The first UpdateDB inserts both added rows.
                ds.UpdateDB(dt, "T", cmds, null, null, null);
                // AcceptChanges makes the next round see one modified row and one deleted row
                // instead of two added rows.
                dt.AcceptChanges();
                dt.Rows[0]["ID"] = 3;
                dt.Rows[1].Delete();
                // The update finds row 1 through @ID_EXT_2_OLD = 1 and sets its ID to 3, and row 2
                // is deleted, so a single row is left.
                ds.UpdateDB(dt, "T", cmds, null, null, null);
                DataRow row = ds.CreateAndLoadDatatable("T", "select * from T").Rows.Cast<DataRow>().Single();
                // PRICE is null because it was excluded, and STAMP is null because it is
                // read-only.
                Assert.Equal(new object[] { 3, "one", DBNull.Value, DBNull.Value }, row.ItemArray);
                // Any command kind other than the three known letters returns an empty string.
                Assert.Equal("", ds.GetCmnd(dt, "T", "ID", "X", "", ""));
            });
        }

        [Fact]
        public void GetCmnd_ForRow_FollowsRowState()
        {
            DataTable dt = Items();
            DataRow row = dt.Rows.Add(1, "a", 1.0, "s");
            Datastore ds = Store();
            // The command follows the row's state: Added gives an insert, Modified after
            // AcceptChanges gives an update, and Deleted gives a delete.
            Assert.StartsWith("Insert Into T", ds.GetCmnd(row, "T", "ID", "", ""));
            dt.AcceptChanges();
            row["NAME"] = "b";
            Assert.StartsWith("Update T", ds.GetCmnd(row, "T", "ID", "", ""));
            row.Delete();
            Assert.StartsWith("Delete From T", ds.GetCmnd(row, "T", "ID", "", ""));
        }

        [Fact]
        public void GetScriptPart_FromStartLineToEndLine()
        {
            string script = "GO\r\nCREATE TABLE A (X int)\r\nGO\r\n-- Part B\r\ninsert into A values (1)\r\ninsert into A values (2)\r\ngo\r\ninsert into A values (3)";
            Datastore ds = Store();
            // The start marker matches a line once spaces and case are ignored ("-- Part B"
            // against "--PARTB"). The part runs from that line up to the line before the next GO,
            // which is itself excluded.
            Assert.Equal("-- Part B\r\ninsert into A values (1)\r\ninsert into A values (2)", ds.GetScriptPart(script, "--PARTB", "GO"));
            // The marker may sit anywhere in a line. With no GO after the part, it runs to the end
            // of the script.
            Assert.Equal("insert into A values (3)", ds.GetScriptPart(script, "values(3)", "GO"));
            // An unknown marker gives an empty string.
            Assert.Equal("", ds.GetScriptPart(script, "--PARTC", "GO"));
        }

        [Fact]
        public void DBTableColumn_NullAndDefaultText()
        {
            // A column is NULL unless NotNull is set. A text default is quoted with its inner
            // quote doubled, while a number goes in bare, and a column without a default gives an
            // empty string.
            var col = new DBTableColumn { Tp = DBTableColumnType.ctVarchar, DefaultValue = "O'Neil" };
            Assert.Equal("NULL", col.NullStr);
            Assert.Equal("DEFAULT 'O''Neil'", col.DefaultStr);
            col = new DBTableColumn { Tp = DBTableColumnType.ctInt32, NotNull = true, DefaultValue = "0" };
            Assert.Equal("NOT NULL", col.NullStr);
            Assert.Equal("DEFAULT 0", col.DefaultStr);
            Assert.Equal("", new DBTableColumn { Tp = DBTableColumnType.ctGuid }.DefaultStr);
        }

        [Fact]
        public void DatastoreSpecBase_Duplicate_CopiesEveryProperty()
        {
            // Every property gets a value other than its default, so a property Duplicate does not
            // copy would show up as a mismatch.
            var spec = new DatastoreSpecBase { ServerName = "s", DBName = "d", Port = 3051, ServerUserId = "u", ServerPassword = "p",
                SQLServerAuthentication = SQLServerAuthenticationMode.WindowsAuthentication, ProjectsDBPassword = "pp", Filename = "f",
                OriginalFilename = "o", ServiceSpecificFlags = "x=1" };
            var into = new DatastoreSpecBase();
            // Duplicate(into) fills the given object and returns that same object.
            Assert.Same(into, spec.Duplicate(into));
            DatastoreSpecBase dup = spec.Duplicate();
            // The loop checks every public property by reflection, so the test covers any property
            // the class has.
            foreach (var p in typeof(DatastoreSpecBase).GetProperties())
            {
                Assert.Equal(p.GetValue(spec), p.GetValue(into));
                Assert.Equal(p.GetValue(spec), p.GetValue(dup));
            }
        }

        [Fact]
        public void DatastoreSpecBase_MoveDB_WorksOnTempCopy()
        {
            string file = Path.Combine(Path.GetTempPath(), "dstest_" + Guid.NewGuid().ToString("N") + ".sdf");
            // The file contents tell the main file and its temp copy apart.
            File.WriteAllText(file, "first");
            var spec = new DatastoreSpecBase { Filename = file };
            int setting = ilAppSettings.AppSettings.WorkOnTempProjectFile;
            try
            {
                ilAppSettings.AppSettings.WorkOnTempProjectFile = 0;
                // With the setting at 0, moving to a temp copy is refused.
                Assert.False(spec.MoveDB(true));
                ilAppSettings.AppSettings.WorkOnTempProjectFile = 1;
                // With the setting at 1, moving back fails while no temp copy is in use.
                Assert.False(spec.MoveDB(false));

                // Moving to temp points Filename at a copy, while OriginalFilename and
                // GetMainFilename keep the main file.
                Assert.True(spec.MoveDB(true));
                string temp = spec.Filename;
                Assert.NotEqual(file, temp);
                Assert.Equal(file, spec.OriginalFilename);
                Assert.Equal(file, spec.GetMainFilename());
                Assert.Equal("first", File.ReadAllText(temp));

                File.WriteAllText(temp, "second");
                // Moving back copies the edited temp file over the main one, deletes the temp file
                // and clears OriginalFilename.
                Assert.True(spec.MoveDB(false));
                Assert.Equal(file, spec.Filename);
                Assert.Null(spec.OriginalFilename);
                Assert.False(File.Exists(temp));
                Assert.Equal("second", File.ReadAllText(file));
            }
            finally
            {
                // The setting is shared, so it is put back, and the main file is removed.
                ilAppSettings.AppSettings.WorkOnTempProjectFile = setting;
                File.Delete(file);
            }
        }
    }
}
