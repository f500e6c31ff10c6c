/*
 * A SQL Server implementation of Datastore. It finds local server instances, builds and normalizes
 * connection strings, and reads and caches the server's major version. It fills DataTables, runs
 * single or batched scripts, binds "@name" placeholders to DataTable columns, pushes DataTable
 * changes through SqlDataAdapter.Update, and emits T-SQL DDL fragments. With no SqlTransaction, a
 * method opens a fresh connection from conString and closes it afterwards; with one, it reuses the
 * transaction's connection and leaves it open. Catalogue methods switch Initial Catalog to master
 * and restore the saved string in finally. UpdateCommand collects parameters into CommandParams,
 * AddCommand attaches them, and ExecCommand runs the result.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using System.Data.Sql;

namespace EvroLia.Datastores
{
    public class SQLServerDatastore : Datastore
    {
        /// <summary>
        /// Static, so the version read through the first instance to query Version is returned by
        /// every instance afterwards, whichever server they point to.
        /// </summary>
        private static int m_Version = DBVersionUndefined;

        /// <summary>
        /// Matching goes through ilLIB.IsEqual against the instances GetAvailableSQLServers
        /// returns. Those are only instances on this machine, so a remote server name gives false.
        /// </summary>
        public static bool IsValidServer(string serverName)
        {
            List<string> servers = GetAvailableSQLServers();
            foreach (string s in servers)
            {
                if (ilLIB.IsEqual(s, serverName)) return true;
            }
            return false;
        }
        /// <summary>
        /// SqlDataSourceEnumerator returns every visible instance. Only rows whose ServerName
        /// equals Environment.MachineName (plain == comparison) are kept. A named instance becomes
        /// "ServerName\InstanceName", e.g. a row PC1/SQLEXPRESS gives "PC1\SQLEXPRESS". A default
        /// instance has a non-string InstanceName, so only the server name is added.
        /// </summary>
        public static List<string> GetAvailableSQLServers()
        {
            List<string> retLst = new List<string>();
            // The enumeration can block for a while, so a wait cursor is shown; the saved cursor
            // is put back in finally even if enumeration throws.
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                string thisMachineName = Environment.MachineName;
                System.Data.DataTable dt = SqlDataSourceEnumerator.Instance.GetDataSources();
                foreach (System.Data.DataRow r in dt.Rows)
                {
                    if (thisMachineName == r["ServerName"].ToString())
                    {
                        if (r["InstanceName"] is string)
                            retLst.Add(r["ServerName"].ToString() + "\\" + r["InstanceName"].ToString());
                        else
                            retLst.Add(r["ServerName"].ToString());
                    }
                }
            }
            finally
            {
                Cursor.Current = cur;
            }
            return retLst;
        }

        /// <summary>
        /// An empty ServerName yields "". Windows authentication produces a Trusted_Connection
        /// string; any other mode embeds ServerUserId and ServerPassword. Both take Connect Timeout
        /// from application settings.
        /// </summary>
        public static string PrepareConnectionString(DatastoreSpecBase dsSpec)
        {
            string conStr = "";
            if (dsSpec.ServerName != "")
            {
                if (dsSpec.SQLServerAuthentication == SQLServerAuthenticationMode.WindowsAuthentication)
                    conStr = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;Trusted_Connection=True;Connect Timeout = {2}", dsSpec.ServerName, dsSpec.DBName, ilAppSettings.AppSettings.SQLServerConnectionTimeout);
                else
                    conStr = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3};Connect Timeout = {4}", dsSpec.ServerName, dsSpec.DBName, dsSpec.ServerUserId, dsSpec.ServerPassword, ilAppSettings.AppSettings.SQLServerConnectionTimeout);
            }

            return conStr;
        }

        public SQLServerDatastore(string cName, string cString, ConnectionType cType)
            : base(cName, cString, cType)
        {
        }

        /// <summary>
        /// Lazy: a connection is opened only while m_Version is still undefined. The major part of
        /// conn.ServerVersion, taken up to the "." token, is parsed with 0 as fallback. The finally
        /// block closes the connection whether or not parsing succeeds.
        /// </summary>
        public override int Version
        {
            get
            {
                if (m_Version == DBVersionUndefined)
                {
                    SqlConnection conn = new SqlConnection(conString);
                    try
                    {
                        conn.Open();
                        string s = conn.ServerVersion;
                        m_Version = ILStandardLIB.ilStandardLIB.s2i(ILStandardLIB.ilStandardLIB.StrUpToToken(ref s, "."), 0);
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                return m_Version;
            }
        }
        /// <summary>
        /// Major version 10 is SQL Server 2008, so any earlier release gives true.
        /// </summary>
        public bool VersionLessThan2008
        {
            get { return Version < 10; }
        }
        public override string StrProthema => "N";

        /// <summary>
        /// Rebuilds the string from only Data Source, Initial Catalog and either Trusted_Connection
        /// (matched to "True" ignoring case) or User ID and Password; other keywords are dropped
        /// and Connect Timeout comes from settings. For example, "Data Source=s;Initial
        /// Catalog=d;Trusted_Connection=true;Pooling=false" loses Pooling. Input without a Data
        /// Source value passes "" to the base.
        /// </summary>
        public override void SetConnectionString(string conStr)
        {
            string dataSource = ilLIB.ReadToken("Data Source", conStr);
            if (dataSource != "")
            {
                if (String.Compare(ilLIB.ReadToken("Trusted_Connection", conStr), "True", true) == 0)
                    dataSource = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;Trusted_Connection=True;Connect Timeout = {2}",
                           dataSource, ilLIB.ReadToken(InitialCatalog, conStr), ilAppSettings.AppSettings.SQLServerConnectionTimeout);
                else
                    dataSource = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3};Connect Timeout = {4}", dataSource,
                        ilLIB.ReadToken(InitialCatalog, conStr), ilLIB.ReadToken("User ID", conStr), ilLIB.ReadToken("Password", conStr), ilAppSettings.AppSettings.SQLServerConnectionTimeout);
            }
            base.SetConnectionString(dataSource);
        }
        private bool ServerIsvalid()
        {
            return true;
        }
        /// <summary>
        /// fConn is not used; a private connection is opened for the schema query and closed in
        /// finally. A SqlException is turned into SQLError text and raised through
        /// ilLIB.ThrowException; null is returned only if that call returns.
        /// </summary>
        public override System.Data.DataTable GetSchema(object fConn, string What2Get)
        {
            SqlConnection conn = new SqlConnection(conString);
            try
            {
                conn.Open();
                return conn.GetSchema(What2Get);
            }
            catch (SqlException e)
            {
                ilLIB.ThrowException(SQLError(e));
            }
            finally
            {
                conn.Close();
            }
            return null;
        }
        /// <summary>
        /// The target database does not exist yet, so the command runs against master. The name
        /// read from Initial Catalog goes into a double-quoted identifier with embedded quotes
        /// doubled. The finally block restores the caller's connection string, catalog included,
        /// even when creation fails.
        /// </summary>
        public override void CreateDB()
        {
            string conSave = conString;
            try
            {
                string dbName = ilLIB.ReadToken(InitialCatalog, conString);
                SetConnectionString(ilLIB.WriteToken(InitialCatalog, conString, "master"));

                string script = string.Format("CREATE DATABASE \"{0}\"", (dbName ?? "").Replace("\"", "\"\""));
                ExecScript(script);
            }
            finally
            {
                SetConnectionString(conSave);
            }
        }
        /// <summary>
        /// DoClear empties the table before the query runs, so a failed query leaves it empty. A
        /// provided connection that is closed is opened here and left open; only a connection
        /// created here is closed. With GetSchema set, FillSchema adds Mapped schema (keys,
        /// constraints) after the rows are loaded.
        /// </summary>
        protected override void FillDataTable(object aConn, DataTable aDataTable, string aSelectStatement, bool GetSchema, bool DoClear)
        {
            // connIsProvided is true when the caller passed a SqlConnection; only a connection
            // created here is closed afterwards.
            bool connIsProvided = aConn is SqlConnection;
            SqlConnection conn = connIsProvided ? aConn as SqlConnection : new SqlConnection(conString);
            if (DoClear)
                aDataTable.Clear();

            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(aSelectStatement, conn);
                da.SelectCommand.CommandTimeout = ilAppSettings.AppSettings.SQLServerCommandTimeout;
                da.Fill(aDataTable);
                if (GetSchema)
                    da.FillSchema(aDataTable, System.Data.SchemaType.Mapped);
            }
            catch (SqlException e)
            {
                ilLIB.ThrowException(SQLError(e));
            }
            finally
            {
                if (!connIsProvided)
                    conn.Close();
            }
        }
        /// <summary>
        /// A txn that is not a SqlTransaction, null included, falls back to the protected overload
        /// with a new connection, no clearing and no schema. With a transaction, the adapter's
        /// command must be given that transaction, because SqlClient rejects commands on a
        /// connection that has a pending local transaction unless Transaction is set.
        /// </summary>
        public override void FillDataTable(object txn, DataTable aDataTable, string aSelectStatement)
        {
            try
            {
                if ((txn as SqlTransaction) == null)
                    FillDataTable(null, aDataTable, aSelectStatement, false, false);
                else
                {
                    SqlDataAdapter da = new SqlDataAdapter(aSelectStatement, (txn as SqlTransaction).Connection);
                    da.SelectCommand.CommandTimeout = ilAppSettings.AppSettings.SQLServerCommandTimeout;
                    da.SelectCommand.Transaction = txn as SqlTransaction;
                    da.Fill(aDataTable);
                }
            }
            catch (SqlException e)
            {

                ilLIB.ThrowException(SQLError(e));
            }
        }

        /// <summary>
        /// A script rejected by IsValidScript returns 0 without touching the database. Otherwise
        /// the result is ExecuteNonQuery's count of affected rows, which is -1 for statements such
        /// as DDL. A non-null txn is used as a SqlTransaction and its connection is neither opened
        /// nor closed here. Errors are raised with e.Message only, without SQLError's formatting.
        /// </summary>
        public override int ExecScript(string ScriptStr, object txn = null)
        {
            if (!IsValidScript(ScriptStr)) return 0;

            int rslt = 0;

            SqlConnection conn = (txn == null) ? new SqlConnection(conString) : (txn as SqlTransaction).Connection;
            SqlCommand sqlCmnd = (txn == null) ? new SqlCommand(ScriptStr, conn) : new SqlCommand(ScriptStr, conn, txn as SqlTransaction);
            try
            {
                if (txn == null)
                    conn.Open();
                rslt = sqlCmnd.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                ilLIB.ThrowException(e.Message);
            }
            finally
            {
                sqlCmnd.Dispose();
                if (txn == null)
                    conn.Close();
            }
            return rslt;
        }
        /// <summary>
        /// All scripts from PrepareScripts, minus those SkipScript matches against skipScripts, run
        /// in one transaction on one connection through the four-argument ExecScript. Commit
        /// happens only after the last script. If any script throws, the using block disposes the
        /// uncommitted transaction, which rolls it back.
        /// </summary>
        public override void ExecMultipleScripts(string scriptStr, string[] skipScripts = null)
        {
            SqlConnection conn = new SqlConnection(conString);
            try
            {
                conn.Open();
                using (SqlTransaction txn = conn.BeginTransaction())
                {
                    List<string> scripts = PrepareScripts(scriptStr);
                    foreach (string scrpt in scripts)
                        if (!SkipScript(scrpt, skipScripts))
                            ExecScript(scrpt, null, "", txn);
                    txn.Commit();
                }
            }
            catch (SqlException e)
            {
                ilLIB.ThrowException(e.Message);
            }
            finally
            {
                conn.Close();
            }
        }
        /// <summary>
        /// Without a SqlTransaction this delegates to the overload above, so the scripts get their
        /// own transaction and no skip list. With one, every prepared script runs inside the
        /// caller's transaction, nothing is skipped, and committing is left to the caller.
        /// </summary>
        public override void ExecMultipleScripts(string scriptStr, object txn)
        {
            SqlTransaction tx = txn as SqlTransaction;
            if (tx == null)
                ExecMultipleScripts(scriptStr);
            else
            {
                List<string> scripts = PrepareScripts(scriptStr);
                foreach (string scrpt in scripts)
                    ExecScript(scrpt, null, "", txn);
            }
        }

        /// <summary>
        /// When dr is given, placeholders in the script are bound to values of dr through
        /// SetCommandParameters, using dr.Table for column lookup; aTableName passes through for
        /// type lookup. The connection is opened before binding only when it is created here, and
        /// only then closed in finally.
        /// </summary>
        public override int ExecScript(string ScriptStr, DataRow dr, string aTableName, object txn)
        {
            if (!IsValidScript(ScriptStr)) return 0;

            SqlConnection conn = null;
            SqlCommand sqlCmnd = null;
            bool hasTransaction = txn is SqlTransaction;
            int rslt = 0;
            try
            {
                if (hasTransaction)
                {
                    conn = (txn as SqlTransaction).Connection;
                    sqlCmnd = new SqlCommand(ScriptStr, conn, txn as SqlTransaction);
                }
                else
                {
                    conn = new SqlConnection(conString);
                    sqlCmnd = new SqlCommand(ScriptStr, conn);
                    conn.Open();
                }
                if (dr != null)
                    SetCommandParameters(conn, dr.Table, aTableName, sqlCmnd, dr);
                rslt = sqlCmnd.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                ilLIB.ThrowException(e.Message);
            }
            finally
            {
                sqlCmnd.Dispose();
                if (!hasTransaction) conn.Close();
            }
            return rslt;
        }

        /// <summary>
        /// Scans the text for each "@" and binds the identifier after it to a DataTable column of
        /// the same name. Parameters go on the command, or into the shared CommandParams list when
        /// collectPrms is set. Names without a matching column are ignored.
        /// </summary>
        public override void SetCommandParameters(object aConn, DataTable dt, string aTableName, object cmnd, DataRow dr, string cmndText = null, bool collectPrms = false)
        {
            (cmnd as SqlCommand).CommandTimeout = ilAppSettings.AppSettings.SQLServerCommandTimeout;
            // PARAMS is either CommandText or optioanl string
            string Params = string.IsNullOrEmpty(cmndText) ? (cmnd as SqlCommand).CommandText : cmndText;

            // Each pass consumes the text up to and including one "@", so the loop ends once no
            // "@" remains.
            while (true)
            {
                int index = Params.IndexOf("@");
                if (index < 0) break;

                // Remove processed part of string x
                Params = Params.Remove(0, index + 1);
                // Trimming lets an identifier separated from "@" by spaces still be read.
                Params = Params.Trim();

                string prm = "";

                // The identifier ends at the first character that is not a letter, digit or
                // underscore.
                for (index = 0; index < Params.Length; index++)
                    if (!char.IsLetterOrDigit(Params, index) && Params[index] != '_')
                    {
                        prm = Params.Substring(0, index);
                        break;
                    }
                // No terminator was found, meaning the identifier runs to the end of the text,
                // e.g. "WHERE ID = @ID" gives "ID".
                if (prm == "")
                    prm = Params;

                if (prm != "")
                {
                    //Check for double-parametrization, among the collected parameters too
                    if ((cmnd as SqlCommand).Parameters.IndexOf("@" + prm) < 0 &&
                        !(collectPrms && CommandParams.Exists(p => string.Compare((p as SqlParameter).ParameterName, "@" + prm, true) == 0)))
                    {
                        // A suffix needs at least one character before it, hence the length test.
                        // _OUT is checked first, so a name ending in _OUT is never also treated as
                        // _OLD.
                        bool IsOld = false;
                        bool IsOut = false;
                        string s = prm;
                        if (s.Length > 4)
                        {
                            IsOut = s.IndexOf("_OUT", StringComparison.OrdinalIgnoreCase) == s.Length - 4;
                            if (!IsOut)
                                IsOld = s.IndexOf("_OLD", StringComparison.OrdinalIgnoreCase) == s.Length - 4;
                        }
                        // Worked example: "@Price_EXT_2_OLD" ends in _OLD, so IsOld is set and s
                        // becomes "Price_EXT_2". _EXT_ is found at index 5, so s becomes "Price".
                        // The parameter keeps its full name but binds to column Price.
                        if (IsOut || IsOld) s = s.Remove(s.Length - 4, 4);
                        // _EXT_ at index 0 is not stripped, because the test is > 0.
                        if ((index = s.IndexOf("_EXT_", StringComparison.OrdinalIgnoreCase)) > 0)
                            s = s.Remove(index, s.Length - index);
                        DataColumn dc = dt.Columns[s];
                        if (dc != null)
                        {
                            // Setting the source column lets SqlDataAdapter.Update pull each row's
                            // value when no DataRow is given. GetDBType supplies the SqlDbType,
                            // and dc.MaxLength is the size, which is -1 for non-string columns.
                            SqlParameter param = new SqlParameter("@" + prm, GetDBType(aConn, aTableName, dc.ColumnName), dc.MaxLength, dc.ColumnName);

                            if (collectPrms) CommandParams.Add(param); else (cmnd as SqlCommand).Parameters.Add(param);
                            // A deleted row has only original values, so its parameters must read
                            // DataRowVersion.Original.
                            if (IsOld || dr != null && dr.RowState == DataRowState.Deleted)
                                param.SourceVersion = DataRowVersion.Original;
                            if (IsOut)
                                param.Direction = System.Data.ParameterDirection.Output;
                            // if datarow is defined
                            if (dr != null)
                                param.Value = dr.RowState == DataRowState.Added ? dr[s] : // this is an insert so just take the value from the DataRow 
                                    dr.RowState == DataRowState.Modified ? dr[s, IsOld ? DataRowVersion.Original : DataRowVersion.Current] : // this is an update so take the current value of a modified record, or the original one for an _OLD name
                                    dr[s, DataRowVersion.Original]; // this must be a delete so take the original value of the record to be deleted
                            // from the datarow.
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Message is the resource text for "ErrorConnectingToDB", the error number in parentheses,
        /// then each SqlError on its own line. Only GetSchema and the protected FillDataTable use
        /// it; the script paths report e.Message.
        /// </summary>
        private string SQLError(SqlException e)
        {
            string er = string.Format(ILStandardLIB.ilStandardLIB.RsrcMngr.rsrcGetMessage("ErrorConnectingToDB") + " ({0})\n", e.Number);
            for (int i = 0; i < e.Errors.Count; i++)
                er += e.Errors[i].ToString() + "\n";
            return er;
        }

        /// <summary>
        /// Commands holds insert, update and delete text at indexes 0, 1 and 2. An empty entry
        /// leaves that adapter command unset, and Update then fails if the table holds rows needing
        /// it. Without a SqlTransaction the method opens its own connection and transaction: it
        /// commits after Update, rolls back on any exception and closes the connection. A caller's
        /// transaction is never committed, rolled back or closed here.
        /// </summary>
        public override void UpdateDB(DataTable dt, string aTableName, string[] Commands, object txn, OnRowUpdating updatingEventHandler, OnRowUpdated updatedEventHandler)
        {
            if (dt == null) return;
            bool ownTxn = !(txn is SqlTransaction);
            SqlTransaction dbTxn = null;
            SqlConnection conn = null;
            try
            {
                if (ownTxn)
                {
                    conn = new SqlConnection(conString);
                    conn.Open();
                    dbTxn = conn.BeginTransaction();
                }
                else
                {
                    dbTxn = txn as SqlTransaction;
                    conn = dbTxn.Connection;
                }
                using (SqlDataAdapter sda = new SqlDataAdapter())
                {
                    try
                    {
                        if (Commands[0] != "")
                        {
                            sda.InsertCommand = new SqlCommand(Commands[0], conn, dbTxn);
                            SetCommandParameters(conn, dt, aTableName, sda.InsertCommand, null);
                        }
                        if (Commands[1] != "")
                        {
                            sda.UpdateCommand = new SqlCommand(Commands[1], conn, dbTxn);
                            SetCommandParameters(conn, dt, aTableName, sda.UpdateCommand, null);
                        }
                        if (Commands[2] != "")
                        {
                            sda.DeleteCommand = new SqlCommand(Commands[2], conn, dbTxn);
                            SetCommandParameters(conn, dt, aTableName, sda.DeleteCommand, null);
                        }
                        sda.RowUpdated += new SqlRowUpdatedEventHandler(sda_RowUpdated);
                        sda.RowUpdating += new SqlRowUpdatingEventHandler(sda_RowUpdating);
                        // The forwarders read these fields while Update runs, so they must be set
                        // before sda.Update. Since they are instance fields, one instance serves
                        // one UpdateDB at a time.
                        m_OnRowUpdating = updatingEventHandler;
                        m_OnRowUpdated = updatedEventHandler;
                        m_UpdateDbTxn = dbTxn;
                        sda.Update(dt);
                    }
                    finally
                    {
                        m_UpdateDbTxn = null;
                        // Removing a new delegate instance works because delegates compare equal
                        // by target and method.
                        sda.RowUpdated -= new SqlRowUpdatedEventHandler(sda_RowUpdated);
                        sda.RowUpdating -= new SqlRowUpdatingEventHandler(sda_RowUpdating);
                        m_OnRowUpdating = null;
                        m_OnRowUpdated = null;
                        sda.Dispose();
                    }
                    if (ownTxn)
                        dbTxn.Commit();
                }
            }
            catch
            {
                if (ownTxn && dbTxn != null)
                    dbTxn.Rollback();
                throw;
            }
            finally
            {
                if (ownTxn)
                    conn.Close();
            }
        }

        /// <summary>
        /// Forwards to the caller's handler together with the active transaction, so the handler
        /// can run extra commands inside it.
        /// </summary>
        void sda_RowUpdating(object sender, SqlRowUpdatingEventArgs e)
        {
            if (m_OnRowUpdating != null)
                m_OnRowUpdating(e, m_UpdateDbTxn);
        }

        /// <summary>
        /// An unchanged Status on a zero-row statement makes the adapter raise
        /// DBConcurrencyException. SkipCurrentRow suppresses that only for deletes, so deleting a
        /// row already missing from the database is not an error, while a zero-row update still
        /// fails. The caller's handler runs afterwards and may change Status again.
        /// </summary>
        void sda_RowUpdated(object sender, SqlRowUpdatedEventArgs e)
        {
            if (e.RecordsAffected == 0)
            {
                if (e.StatementType == System.Data.StatementType.Delete)
                    e.Status = UpdateStatus.SkipCurrentRow;
            }
            if (m_OnRowUpdated != null)
                m_OnRowUpdated(e, m_UpdateDbTxn);
        }

        /// <summary>
        /// Queries master for the name, with single quotes doubled, and is true only for exactly
        /// one row. Any exception is swallowed and gives false, and the connection string is
        /// restored in finally.
        /// </summary>
        public override bool DBExists(string dbName)
        {
            string sSave = conString;
            try
            {
                SetConnectionString(ilLIB.WriteToken(InitialCatalog, conString, "master"));
                System.Data.DataTable dt = CreateAndLoadDatatable("DB", string.Format("SELECT name FROM sys.databases Where name = '{0}'", (dbName ?? "").Replace("'", "''")));
                return dt.Rows.Count == 1;
            }
            catch
            {

            }
            finally
            {
                SetConnectionString(sSave);
            }
            return false;
        }
        /// <summary>
        /// Lists every database except master, model, msdb and tempdb, compared uppercase inside
        /// ";...;" delimiters so partial names don't match. A non-empty filter is run as a query in
        /// each database, which is kept only if the query returns exactly one row; a database where
        /// the query fails is silently left out. The finally block restores the original connection
        /// string.
        /// </summary>
        public override List<string> GetDatabases(string filter)
        {
            List<string> databaseNames = new List<string>();
            string conSave = conString;
            try
            {
                SetConnectionString(ilLIB.WriteToken(InitialCatalog, conString, "master"));
                System.Data.DataTable dt = CreateAndLoadDatatable("DB", "SELECT name FROM sys.databases");
                string skipList = ";MASTER;MODEL;MSDB;TEMPDB;";
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    string s = dr["name"].ToString();
                    if (skipList.IndexOf(";" + s.ToUpper() + ";") >= 0)
                        continue;
                    if (filter != "")
                    {
                        SetConnectionString(ilLIB.WriteToken(InitialCatalog, conString, s));

                        try
                        {
                            // Reassigning dt does not disturb the foreach, which already holds the
                            // enumerator over the sys.databases rows.
                            dt = CreateAndLoadDatatable("filter", filter);
                            if (dt.Rows.Count == 1)
                                databaseNames.Add(s);
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        databaseNames.Add(s);
                    }
                }
            }
            finally
            {
                SetConnectionString(conSave);
            }
            return databaseNames;
        }
        /// <summary>
        /// The returned transaction owns a new open connection; it must be finished with
        /// CommitTransaction or RollbackTransaction, which close that connection.
        /// </summary>
        public override object StartTransaction()
        {
            SqlConnection conn = new SqlConnection(conString);
            conn.Open();
            return conn.BeginTransaction();
        }

        /// <summary>
        /// The connection is captured first because a SqlTransaction's Connection property is null
        /// after Commit. A null txn is ignored.
        /// </summary>
        public override void CommitTransaction(object txn)
        {
            if (txn != null)
            {
                SqlConnection conn = (txn as SqlTransaction).Connection;
                (txn as SqlTransaction).Commit();
                conn.Close();
            }
        }

        /// <summary>
        /// Same ordering as CommitTransaction: the connection is read before Rollback clears it.
        /// </summary>
        public override void RollbackTransaction(object txn)
        {
            if (txn != null)
            {
                SqlConnection conn = (txn as SqlTransaction).Connection;
                (txn as SqlTransaction).Rollback();
                conn.Close();
            }
        }

        /// <summary>
        /// Looks up every default constraint on the column by joining sys.default_constraints to
        /// sys.tables and sys.columns, then drops each one; a column with none leaves nothing to
        /// do. Names in the lookup have single quotes doubled.
        /// </summary>
        public override void DropFieldConstraint(string tableName, string fieldName)
        {
            string cmndStr = string.Format("select sys.default_constraints.name as ConstraintName from sys.default_constraints inner join sys.tables on sys.tables.object_id = sys.default_constraints.parent_object_id " +
                "inner join sys.columns on sys.columns.column_id = sys.default_constraints.parent_column_id and sys.default_constraints.parent_object_id = sys.columns.object_id " +
                "where sys.tables.name = '{0}' and sys.columns.name = '{1}'", (tableName ?? "").Replace("'", "''"), (fieldName ?? "").Replace("'", "''"));
            DataTable dt = CreateAndLoadDatatable("temp", cmndStr);
            foreach (DataRow dr in dt.Rows)
                ExecScript(string.Format("Alter Table {0} Drop Constraint {1}", tableName, dr["ConstraintName"].ToString()));
        }

        /// <summary>
        /// Builds a batch: each call appends cmndStr to the command text, separated by ";" when
        /// text already exists, and a null cmnd starts a new command. Parameters are collected for
        /// the appended part only, into CommandParams, with values from dr. A name already
        /// collected is skipped, so it keeps the value from its first occurrence. AddCommand later
        /// attaches the collected parameters.
        /// </summary>
        public override object UpdateCommand(string tblName, DataRow dr, object cmnd, string cmndStr)
        {
            if (cmnd == null)
            {
                cmnd = new SqlCommand();
                (cmnd as SqlCommand).CommandType = System.Data.CommandType.Text;
            }
            (cmnd as SqlCommand).CommandText = (cmnd as SqlCommand).CommandText + (string.IsNullOrEmpty((cmnd as SqlCommand).CommandText) ? "" : ";") + cmndStr;
            SetCommandParameters(null, dr.Table, tblName, cmnd as SqlCommand, dr, cmndStr, true);
            return cmnd;
        }
        /// <summary>
        /// Requires a SqlTransaction: the command is bound to its connection and transaction before
        /// running, and the affected-row count is returned.
        /// </summary>
        public override int ExecCommand(object cmnd, object txn)
        {
            SqlCommand command = cmnd as SqlCommand;
            SqlTransaction sqlTxn = txn as SqlTransaction;
            command.CommandTimeout = ilAppSettings.AppSettings.SQLServerCommandTimeout;
            command.Connection = sqlTxn.Connection;
            command.Transaction = sqlTxn;
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// A null or empty command is ignored and CommandParams is kept. Otherwise the collected
        /// parameters move onto the command, which is added to cmnds. The list is cleared and cmnd
        /// nulled, so the next UpdateCommand starts a new command.
        /// </summary>
        public override void AddCommand(List<object> cmnds, ref object cmnd)
        {
            if (cmnd == null || string.IsNullOrEmpty((cmnd as SqlCommand).CommandText)) return;
            (cmnd as SqlCommand).Parameters.AddRange(CommandParams.ToArray());
            cmnds.Add(cmnd);
            CommandParams.Clear();
            cmnd = null;
        }

        /// <summary>
        /// Maps the column type to a T-SQL column definition with bracketed name. For example, Name
        /// Qty, ctInt32 and Identity give "[Qty] [int] NullStr DefaultStr IDENTITY(1,1)". Text uses
        /// "max" when MaxSize is set. Binary is always varbinary(max) NULL, ignoring NullStr and
        /// DefaultStr. Unlisted types go to ThrowExceptionSNH, and null is returned only if that
        /// call returns.
        /// </summary>
        public override string ColumnSpec(EvroLia.DataStores.DBTableColumn clmn)
        {
            switch (clmn.Tp)
            {
                case EvroLia.DataStores.DBTableColumnType.ctTextUnicode:
                    return string.Format("[{0}] [nvarchar]({1}) {2} {3}", clmn.Name, clmn.MaxSize ? "max" : clmn.Size.ToString(), clmn.NullStr, clmn.DefaultStr);
                case EvroLia.DataStores.DBTableColumnType.ctInt16:
                    return string.Format("[{0}] [smallint] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
                case EvroLia.DataStores.DBTableColumnType.ctInt32:
                    return string.Format("[{0}] [int] {1} {2} {3}", clmn.Name, clmn.NullStr, clmn.DefaultStr, clmn.Identity ? "IDENTITY(1,1)" : "");
                case EvroLia.DataStores.DBTableColumnType.ctDouble:
                    return string.Format("[{0}] [float] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
                case EvroLia.DataStores.DBTableColumnType.ctGuid:
                    return string.Format("[{0}] [uniqueidentifier] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
                case EvroLia.DataStores.DBTableColumnType.ctBinary:
                    return string.Format("[{0}] [varbinary](max) NULL", clmn.Name);
                case EvroLia.DataStores.DBTableColumnType.ctDateTime:
                    return string.Format("[{0}] [datetime] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
                default:
                    ilLIB.ThrowExceptionSNH("ColumnSpec type not defined");
                    return null;
            }
        }

        /// <summary>
        /// Always qualifies with the dbo schema, e.g. "Orders" becomes "[dbo].[Orders]".
        /// </summary>
        public override string GetTableName(string tableName)
        {
            return "[dbo].[" + tableName + "]";
        }

        public override string GetItemName(string clmnName)
        {
            return "[" + clmnName + "]";
        }

        /// <summary>
        /// GO lines are batch separators for client tools, not T-SQL, so SqlCommand does not accept
        /// this text unsplit.
        /// </summary>
        public override StringBuilder GetCreateTableHeader()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SET ANSI_NULLS ON");
            sb.AppendLine("GO");
            sb.AppendLine("SET QUOTED_IDENTIFIER ON");
            sb.AppendLine("GO");
            sb.AppendLine("SET ANSI_PADDING ON");
            sb.AppendLine("GO");
            return sb;
        }

        /// <summary>
        /// A primary key becomes a clustered constraint added by ALTER TABLE. Any other key becomes
        /// CREATE INDEX, with UNIQUE NONCLUSTERED when unique; otherwise no keyword, and SQL Server
        /// defaults to nonclustered. Example: unique key IX_A on T gives "CREATE UNIQUE
        /// NONCLUSTERED INDEX [IX_A] ON [dbo].[T]".
        /// </summary>
        public override string GetCreateIndexHeader(EvroLia.DataStores.DBTableKey keySpec)
        {
            string header = "";
            if (keySpec.IsPrimary)
                header = string.Format("ALTER TABLE {0} ADD  CONSTRAINT {1} PRIMARY KEY CLUSTERED", GetTableName(keySpec.TableName), GetItemName(keySpec.KeyName));
            else
                header = string.Format("CREATE {0} INDEX {1} ON {2}", keySpec.IsUnique ? "UNIQUE NONCLUSTERED" : "", GetItemName(keySpec.KeyName), GetTableName(keySpec.TableName));
            return header;
        }

        /// <summary>
        /// keySpec is not used; every index gets the same fixed options and goes on the PRIMARY
        /// filegroup.
        /// </summary>
        public override string GetCreateIndexFooter(EvroLia.DataStores.DBTableKey keySpec)
        {
            return "WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
        }
    }
}
