/*
 * Checks the SQL Server and OleDb stores without any running server. It covers connection strings,
 * both built from a spec and parsed from text, the DDL text for columns, tables and indexes, how
 * row values become command parameters, and how a failed connection is reported. SchemaSQLServer
 * presets the column schema, so parameters can be built without querying a database. The
 * absent-server test lowers the shared ilAppSettings timeout and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EvroLia;
using EvroLia.Datastores;
using EvroLia.DataStores;
using Xunit;

namespace DatastoreTests
{
    // SQL Server and the Access engine don't run here: their SQL text, and a call that reaches for the absent server.
    public class ServerlessStoreTests
    {
        /// <summary>
        /// The columns cover an identity key, sized text with NOT NULL and a default, max-size
        /// text, and binary, so Spec shows how each back-end maps every case.
        /// </summary>
        static readonly DBTableColumn[] Cols =
        {
            new DBTableColumn { Name = "ID", Tp = DBTableColumnType.ctInt32, Identity = true, NotNull = true },
            new DBTableColumn { Name = "NAME", Tp = DBTableColumnType.ctTextUnicode, Size = 40, NotNull = true, DefaultValue = "x" },
            new DBTableColumn { Name = "NOTE", Tp = DBTableColumnType.ctTextUnicode, MaxSize = true },
            new DBTableColumn { Name = "DATA", Tp = DBTableColumnType.ctBinary, NotNull = true },
        };
        /// <summary>
        /// Pk and Ix take the two index branches: a primary key is added as a constraint, a unique
        /// key is created as an index.
        /// </summary>
        static readonly DBTableKey Pk = new DBTableKey { TableName = "T", KeyName = "PK_T", IsPrimary = true, Clmns = new List<string> { "ID" } };
        static readonly DBTableKey Ix = new DBTableKey { TableName = "T", KeyName = "IX_T", IsUnique = true, Clmns = new List<string> { "NAME" } };

        // A store whose column schema is given up front, so parameters are built without a server.
        static DataTable Schema()
        {
            // The schema table has the shape the store reads: table name, column name and data
            // type. Only T.ID (int) is listed.
            DataTable dt = new DataTable();
            dt.Columns.Add("TABLE_NAME"); dt.Columns.Add("COLUMN_NAME"); dt.Columns.Add("DATA_TYPE");
            dt.Rows.Add("T", "ID", "int");
            return dt;
        }
        class SchemaSQLServer : SQLServerDatastore
        {
            /// <summary>
            /// m_Columns is set after the base constructor has run, so parameter building finds the
            /// schema already in place.
            /// </summary>
            public SchemaSQLServer() : base("S", "Data Source=srv;Initial Catalog=Db", ConnectionType.SQLServer) { m_Columns = Schema(); }
        }

        static string Spec(Datastore ds)
        {
            // The trimmed column specs are joined with | in the order of Cols, so one string
            // compares all four.
            return string.Join("|", Array.ConvertAll(Cols, c => ds.ColumnSpec(c).Trim()));
        }

        [Fact]
        public void SQLServer_ConnectionStrings()
        {
            // The expected strings embed the current timeout setting, so the test holds whatever
            // value is configured.
            int timeout = ilAppSettings.AppSettings.SQLServerConnectionTimeout;
            var spec = new DatastoreSpecBase { ServerName = "srv\\SQL", DBName = "Db", ServerUserId = "u", ServerPassword = "p" };
            string sqlAuth = string.Format("Data Source=srv\\SQL;Initial Catalog=Db;Persist Security Info=True;User ID=u;Password=p;Connect Timeout = {0}", timeout);
            // By default SQL authentication is used, and the user ID and password are written out.
            Assert.Equal(sqlAuth, SQLServerDatastore.PrepareConnectionString(spec));
            spec.SQLServerAuthentication = SQLServerAuthenticationMode.WindowsAuthentication;
            string trusted = string.Format("Data Source=srv\\SQL;Initial Catalog=Db;Persist Security Info=True;Trusted_Connection=True;Connect Timeout = {0}", timeout);
            Assert.Equal(trusted, SQLServerDatastore.PrepareConnectionString(spec));
            spec.ServerName = "";
            // An empty server name gives an empty string, not a partial one.
            Assert.Equal("", SQLServerDatastore.PrepareConnectionString(spec));

            // SetConnectionString keeps only the tokens it reads (any order, names ignore case) and the configured timeout.
            Datastore ds = Datastores.CreateDatastore("password=p; Workstation ID=w;user id=u;Connect Timeout=99;Data Source=srv\\SQL;initial catalog=Db", ConnectionType.SQLServer);
            Assert.IsType<SQLServerDatastore>(ds);
            Assert.Equal(sqlAuth, ds.conString);
            // trusted_connection=true switches to Windows authentication, and the user ID is then
            // left out.
            ds.SetConnectionString("Data Source=srv\\SQL;Initial Catalog=Db;trusted_connection=true;User ID=u");
            Assert.Equal(trusted, ds.conString);
            // The Server keyword is not read as a data source, so there is nothing to build and
            // the string comes out empty.
            ds.SetConnectionString("Server=srv;Initial Catalog=Db");
            Assert.Equal("", ds.conString);
        }

        [Fact]
        public void SQLServer_SqlText()
        {
            Datastore ds = Datastores.CreateDatastore("Data Source=srv;Initial Catalog=Db", ConnectionType.SQLServer);
            // The identity column gives NOT NULL followed by two spaces before IDENTITY(1,1). Text
            // and binary columns without a size become (max).
            Assert.Equal("[ID] [int] NOT NULL  IDENTITY(1,1)|[NAME] [nvarchar](40) NOT NULL DEFAULT 'x'|[NOTE] [nvarchar](max) NULL|[DATA] [varbinary](max) NULL", Spec(ds));
            // Table names get the dbo schema, while other names are only bracketed.
            Assert.Equal("[dbo].[T]", ds.GetTableName("T"));
            Assert.Equal("[C]", ds.GetItemName("C"));
            // The table header holds three SET statements, and PrepareScripts splits them into
            // separate batches.
            Assert.Equal(new[] { "SET ANSI_NULLS ON", "SET QUOTED_IDENTIFIER ON", "SET ANSI_PADDING ON" }, ds.PrepareScripts(ds.GetCreateTableHeader().ToString()));
            // The primary key is added as a clustered constraint, and the unique key becomes a
            // nonclustered index. Both footers carry the WITH options and the ON [PRIMARY]
            // filegroup.
            Assert.Equal("ALTER TABLE [dbo].[T] ADD  CONSTRAINT [PK_T] PRIMARY KEY CLUSTERED", ds.GetCreateIndexHeader(Pk));
            Assert.Equal("CREATE UNIQUE NONCLUSTERED INDEX [IX_T] ON [dbo].[T]", ds.GetCreateIndexHeader(Ix));
            Assert.StartsWith("WITH (PAD_INDEX  = OFF,", ds.GetCreateIndexFooter(Ix));
            Assert.EndsWith(") ON [PRIMARY]", ds.GetCreateIndexFooter(Pk));
        }

        [Fact]
        public void SQLServer_AbsentServer_ReportedThroughThrowException()
        {
            int timeout = ilAppSettings.AppSettings.SQLServerConnectionTimeout;
            // A 2-second timeout makes the connection attempt fail quickly. The setting is shared,
            // so the finally block puts it back.
            ilAppSettings.AppSettings.SQLServerConnectionTimeout = 2;
            try
            {
                var spec = new DatastoreSpecBase { ServerName = "127.0.0.1", DBName = "Db", ServerUserId = "u", ServerPassword = "p" };
                Datastore ds = Datastores.CreateDatastore(SQLServerDatastore.PrepareConnectionString(spec), ConnectionType.SQLServer);
                // The connection failure inside ExecScript comes back as toException with a
                // message.
                Assert.NotEmpty(Assert.Throws<toException>(() => ds.ExecScript("select 1")).Message);
            }
            finally
            {
                ilAppSettings.AppSettings.SQLServerConnectionTimeout = timeout;
            }
        }

        [Fact]
        public void SQLServer_RowParameters_OldNameTakesOriginal_RepeatedNameOnce()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            DataRow row = dt.Rows.Add(1);
            // After AcceptChanges the row's original ID is 1; the edit below makes its current ID
            // 2.
            dt.AcceptChanges();
            row["ID"] = 2;
            const string upd = "update T set ID = @ID where ID = @ID_OLD";

            var sql = new SchemaSQLServer();
            var cmd = new SqlCommand(upd);
            sql.SetCommandParameters(null, dt, "T", cmd, row);
            // @ID binds the current value 2 and @ID_OLD the original value 1, in the order they
            // appear in the text.
            Assert.Equal(new object[] { 2, 1 }, cmd.Parameters.Cast<SqlParameter>().Select(p => p.Value));
            object batch = sql.UpdateCommand("T", row, null, upd);
            // Passing the batch back adds the same text again, but parameter names already present
            // are not added twice.
            batch = sql.UpdateCommand("T", row, batch, upd);
            var cmds = new List<object>();
            // AddCommand moves the pending batch into the list through ref; the single command it
            // yields has each name once.
            sql.AddCommand(cmds, ref batch);
            Assert.Equal(new[] { "@ID", "@ID_OLD" }, ((SqlCommand)cmds.Single()).Parameters.Cast<SqlParameter>().Select(p => p.ParameterName));
        }

        [Fact]
        public void OleDb_SqlText()
        {
            // The regex accepts either provider, ACE 12.0 or Jet 4.0, since the string depends on
            // which one is found. The user ID is left empty.
            string cs = OleDbDatastore.PrepareConnectionString("/tmp/none.mdb", "pw");
            Assert.Matches("^Provider=Microsoft\\.(ACE\\.OLEDB\\.12|Jet\\.OLEDB\\.4)\\.0;Data Source=/tmp/none.mdb;User Id=;Jet OLEDB:Database Password=pw$", cs);
            Datastore ds = Datastores.CreateDatastore(cs, ConnectionType.mdbServer);
            Assert.IsType<OleDbDatastore>(ds);
            Assert.Equal(cs, ds.conString);
            // The OleDb mapping turns identity into Counter, sized text into text(40), max text
            // into memo and binary into oleobject. No DEFAULT clause appears for NAME.
            Assert.Equal("[ID] Counter NOT NULL|[NAME] text(40) NOT NULL|[NOTE] memo NULL|[DATA] oleobject NULL", Spec(ds));
            Assert.Equal("[T]", ds.GetTableName("T"));
            Assert.Equal("[C]", ds.GetItemName("C"));
            // OleDb has no header statements and no index footer, and its primary key is added
            // without CLUSTERED.
            Assert.Equal("", ds.GetCreateTableHeader().ToString());
            Assert.Equal("ALTER TABLE [T] ADD  CONSTRAINT [PK_T] PRIMARY KEY ", ds.GetCreateIndexHeader(Pk));
            Assert.Equal("CREATE UNIQUE INDEX [IX_T] ON [T]", ds.GetCreateIndexHeader(Ix));
            Assert.Null(ds.GetCreateIndexFooter(Ix));
        }
    }
}
