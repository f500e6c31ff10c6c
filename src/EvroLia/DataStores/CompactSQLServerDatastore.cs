/*
 * Implements the Datastore operations for a SQL Server Compact database file through the
 * SqlServerCe provider: connection strings, verify and repair, reading into DataTables, running
 * scripts, saving DataTable changes and handling transactions. Most methods take an optional
 * transaction object. When it is a SqlCeTransaction they run on its connection and leave that
 * connection open; otherwise they open their own connection from conString and close it in a
 * finally block. UpdateDB builds adapter commands whose parameters SetCommandParameters derives
 * from the @names in the SQL text. During the adapter's Update it stores the caller's row handlers
 * and the transaction in instance fields, which the private event handlers read. StartTransaction
 * returns a transaction whose connection stays open until CommitTransaction or RollbackTransaction
 * closes it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using EvroLia.DataStores;


namespace EvroLia.Datastores
{  
  /// <summary>This class is used to create and manipulate the cSQL database.
  /// It implements a full set of functions for tables manipulation 
  /// and query execution.
  /// </summary>
  public class CompactSQLServerDatastore : Datastore
  {

    /// <summary>
    /// Returns true when the file passes Verify or the repair succeeds. It returns false only when
    /// Repair throws a SqlCeException, after the message is passed to ilLIB.MsgBox.
    /// </summary>
    public static bool RepairDB(string filename)
    {
      string conStr = PrepareConnectionString(filename);
      SqlCeEngine sqlceEngine = new SqlCeEngine(conStr);
      if (!sqlceEngine.Verify())
      {
        try
        {
          // Passing null as the connection string makes the engine repair the file named in the
          // connection string it was built with. RecoverCorruptedRows keeps the rows that can
          // still be read from damaged pages.
          sqlceEngine.Repair(null, RepairOption.RecoverCorruptedRows);
        }
        catch (SqlCeException ex)
        {
          ilLIB.MsgBox(ex.Message);
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Uses Exclusive file mode by default, so only one connection source can open the file. When
    /// the SQLServerCompactShared app setting is "1", it uses Read Write instead. flush interval=1
    /// writes committed transactions to disk every second.
    /// </summary>
    public static string PrepareConnectionString(string fileName)
    {
      // A null or empty name goes to ilLIB.ThrowExceptionSNH before any string is built.
      if (String.IsNullOrEmpty(fileName)) ilLIB.ThrowExceptionSNH("filename is empty");
      string pwd = "<db-password>";
      string result = string.Format("DataSource=\"{0}\";Password='{1}';File Mode=Exclusive;flush interval=1;", fileName, pwd);
      if (ilLIB.ConfigAppSetting("SQLServerCompactShared") == "1") result = string.Format("DataSource=\"{0}\";Password='{1}';File Mode=Read Write;flush interval=1;", fileName, pwd);
      return result;
    }

    public CompactSQLServerDatastore(string cName, string cString, ConnectionType cType) : base(cName, cString, cType) { }

    public override string StrProthema { get { return "N"; } }

    public override DataTable GetSchema(object aConn, string What2Get)
    {
      try
      {
        // What2Get names an INFORMATION_SCHEMA view such as TABLES or COLUMNS. Null becomes an
        // empty name, and each ] is doubled so the value stays inside the brackets; for example
        // a]b becomes [a]]b]. The fill clears the table first and loads no schema.
        string aSql = string.Format("SELECT * FROM INFORMATION_SCHEMA.[{0}]", (What2Get ?? "").Replace("]", "]]"));
        DataTable result = new DataTable();
        FillDataTable(aConn, result, aSql, false, true);
        return result;

      }
      catch (SqlCeException ex)
      {
        ilLIB.ThrowException(ex.Message);
      }
      // Reached only if ilLIB.ThrowException returns instead of throwing.
      return null;
    }

    public override void CreateDB()
    {
      // Creates the database file named in conString.
      SqlCeEngine engine = new SqlCeEngine(conString);
      engine.CreateDatabase();
    }

    protected override void FillDataTable(object aConn, DataTable aDataTable, string aSelectStatement, bool GetSchema, bool DoClear)
    {
      // A caller's SqlCeConnection is opened if needed and left open. Any other value, including
      // null, gets a private connection that the finally block closes.
      bool connIsProvided = aConn is SqlCeConnection;
      SqlCeConnection sConn = connIsProvided ? aConn as SqlCeConnection : new SqlCeConnection(conString);
      // Without DoClear, fetched rows are added to what the table already holds.
      if (DoClear) aDataTable.Clear();
      try
      {
        if (!(sConn.State == ConnectionState.Open)) sConn.Open();
        SqlCeDataAdapter sda = new SqlCeDataAdapter(aSelectStatement, sConn);
        sda.Fill(aDataTable);
        if (GetSchema)
        {
          sda.FillSchema(aDataTable, SchemaType.Mapped);
          // Only when there is more than one column and the first is ReadOnly are all columns made
          // writable, so later edits are not rejected. Any exception while doing so is ignored.
          if (aDataTable.Columns.Count > 1 && aDataTable.Columns[0].ReadOnly) //disable primary key - bug in FillSchema
          {
            try
            {
              foreach (DataColumn clmn in aDataTable.Columns) clmn.ReadOnly = false;
            }
            catch { }
          }
        }
      }
      catch (SqlCeException ex)
      {
        ilLIB.ThrowException(ex.Message);
      }
      finally
      {
        if (!connIsProvided) sConn.Close();
      }
    }

    public override void FillDataTable(object txn, DataTable aDataTable, string aSelectStatement)
    {
      // Without a transaction, this delegates to the protected overload with an automatic
      // connection, no schema and no clearing.
      if ((txn as SqlCeTransaction) == null) FillDataTable(null, aDataTable, aSelectStatement, false, false);
      else
      {
        SqlCeDataAdapter sda = new SqlCeDataAdapter(aSelectStatement, (txn as SqlCeTransaction).Connection as SqlCeConnection);
        // The select command must be enlisted in the transaction, because SqlCe rejects commands
        // on a connection that has an active transaction they are not part of.
        sda.SelectCommand.Transaction = txn as SqlCeTransaction;
        sda.Fill(aDataTable);
      }
    } //connection is null = automatic connection

    /// <summary>
    /// Returns 0 when IsValidScript rejects the text, otherwise 1, whatever number of rows the
    /// statement affected.
    /// </summary>
    public override int ExecScript(string ScriptStr, object txn = null)
    {
      if (!IsValidScript(ScriptStr)) return 0;
      SqlCeConnection sConn = txn == null ? new SqlCeConnection(conString) : (txn as SqlCeTransaction).Connection as SqlCeConnection;
      SqlCeCommand cmnd = txn == null ? new SqlCeCommand(ScriptStr, sConn) : new SqlCeCommand(ScriptStr, sConn, txn as SqlCeTransaction);
      try
      {
        if (txn == null) sConn.Open();
        cmnd.ExecuteNonQuery();
      }
      catch (SqlCeException ex)
      {
        ilLIB.ThrowException(ex.Message);
      }
      finally
      {
        cmnd.Dispose();
        if (txn == null) sConn.Close();
      }
      return 1;
    }

    /// <summary>
    /// Returns the row count from ExecuteNonQuery, or 0 for a rejected script. When a row is given,
    /// its values fill the parameters named in the script.
    /// </summary>
    public override int ExecScript(string ScriptStr, DataRow dr, string aTableName, object txn)
    {
      if (!IsValidScript(ScriptStr)) return 0;
      SqlCeConnection sConn = null;
      SqlCeCommand cmnd = null;
      bool isTrans = txn is SqlCeTransaction;
      int result = 0;
      try
      {
        if (isTrans)
        {
          sConn = (txn as SqlCeTransaction).Connection as SqlCeConnection;
          cmnd = new SqlCeCommand(ScriptStr, sConn, txn as SqlCeTransaction);
        }
        else
        {
          sConn = new SqlCeConnection(conString);
          cmnd = new SqlCeCommand(ScriptStr, sConn);
          sConn.Open();
        }
        if (dr != null) SetCommandParameters(sConn, dr.Table, aTableName, cmnd, dr);
        result = cmnd.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        // Any exception, not only SqlCeException, is passed on through ilLIB.ThrowException.
        ilLIB.ThrowException(ex.Message);
      }
      finally
      {
        cmnd.Dispose();
        if (!isTrans) sConn.Close();
      }
      return result;
    }

    /// <summary>
    /// Runs every statement from PrepareScripts in one new transaction and commits only after all
    /// of them succeed. If any statement throws, the using block disposes the uncommitted
    /// transaction, which rolls it back.
    /// </summary>
    public override void ExecMultipleScripts(string scriptStr, string[] skipScripts = null)
    {
      SqlCeConnection sConn = new SqlCeConnection(conString);
      try
      {
        sConn.Open();
        using (SqlCeTransaction sTran = sConn.BeginTransaction())
        {
          List<string> lst = PrepareScripts(scriptStr);
          foreach (string script in lst)
            ExecScript(script, null, "", sTran);
          sTran.Commit();
        }
      }
      catch (SqlCeException ex)
      {
        ilLIB.ThrowException(ex.Message);
      }
      finally
      {
        sConn.Close();
      }
    }

    public override void ExecMultipleScripts(string scriptStr, object txn)
    {
      SqlCeTransaction sTran = txn as SqlCeTransaction;
      // Without a SqlCeTransaction this falls back to the self-committing overload. Otherwise the
      // statements join the caller's transaction, and the caller must commit it.
      if (sTran == null) { ExecMultipleScripts(scriptStr); return; }
      List<string> lst = PrepareScripts(scriptStr);
      foreach (string script in lst)
        ExecScript(script, null, "", txn);
    }

    /// <summary>
    /// Scans CommandText for each @ and reads the name that follows, made of letters, digits and
    /// underscores. It adds one parameter per distinct name and stops when no @ is left. Names with
    /// no matching column in dt are skipped.
    /// </summary>
    public override void SetCommandParameters(object aConn, DataTable dt, string aTableName, object cmnd, DataRow dr, string cmndText = null, bool collectPrms = false)
    {
      SqlCeCommand scmd = cmnd as SqlCeCommand;
      string cmndStr = scmd.CommandText;
      int posStart;
      while (true)
      {
        posStart = cmndStr.IndexOf("@");
        if (posStart < 0) return;
        // Cuts the text up to and including the @, so the next search starts after this name. Trim
        // also drops spaces, so "@ x" yields the name x.
        cmndStr = cmndStr.Remove(0, posStart + 1);
        cmndStr = cmndStr.Trim();
        string pName = "";
        posStart = 0;
        for (; posStart < cmndStr.Length; posStart++)
          if (!(Char.IsLetterOrDigit(cmndStr, posStart) || cmndStr[posStart] == '_'))
          {
            pName = cmndStr.Substring(0, posStart);
            break;
          }
        // The loop breaks only on a non-name character. A name that runs to the end of the text
        // takes the whole remainder.
        if (pName == "") pName = cmndStr;

        if (pName != "")
        {
          bool notFound = (scmd.Parameters.IndexOf("@" + pName)) < 0;
          if (notFound)
          {
            bool isOld = false;
            bool isOut = false;
            string clmnKey = pName;
            // A name longer than four characters that ends in _OUT becomes an output parameter,
            // and one ending in _OLD reads the original version. The suffix is removed to find the
            // column, so @Price_OLD maps to Price.
            if (clmnKey.Length > 4 && ((isOut = clmnKey.IndexOf("_OUT", StringComparison.OrdinalIgnoreCase) == (clmnKey.Length - 4))) |
              (isOld = clmnKey.IndexOf("_OLD", StringComparison.OrdinalIgnoreCase) == (clmnKey.Length - 4))) clmnKey = clmnKey.Remove(clmnKey.Length - 4, 4);
            // Everything from an inner _EXT_ onward is dropped, so @Name_EXT_2 maps to column
            // Name. A leading _EXT_, at position 0, is kept.
            if ((posStart = clmnKey.IndexOf("_EXT_", StringComparison.OrdinalIgnoreCase)) > 0) clmnKey = clmnKey.Remove(posStart, clmnKey.Length - posStart);
            DataColumn clmn = dt.Columns[clmnKey];
            if (clmn != null)
            {
              // SourceColumn is set to the column name so the adapter fills the value for each
              // row. MaxLength is -1 for unlimited columns, so Math.Max clamps it to 0.
              SqlCeParameter prm = scmd.Parameters.Add("@" + pName, this.GetDBType(aConn, aTableName, clmn.ColumnName), Math.Max(0, clmn.MaxLength), clmn.ColumnName);
              // Deleted rows have no current version, so their parameters must read the original
              // values.
              if (isOld || dr != null && dr.RowState == DataRowState.Deleted) prm.SourceVersion = DataRowVersion.Original;
              if (isOut) prm.Direction = ParameterDirection.Output;
              // Added rows use the default version, modified rows the current value (the original
              // one for an _OLD name), and all other states the original value.
              if (dr != null) prm.Value = dr.RowState == DataRowState.Added ? dr[clmnKey] :
                (dr.RowState == DataRowState.Modified ? dr[clmnKey, isOld ? DataRowVersion.Original : DataRowVersion.Current] : dr[clmnKey, DataRowVersion.Original]);
            }
          }
        }
      }
    }

    /// <summary>
    /// Commands holds the insert, update and delete SQL in that order. An empty entry leaves that
    /// adapter command unset, so Update fails if a row needs it. Rows are saved in one transaction,
    /// either the caller's or one owned here.
    /// </summary>
    public override void UpdateDB(DataTable dt, string aTableName, string[] Commands, object txn, OnRowUpdating updatingEventHandler, OnRowUpdated updatedEventHandler)
    {
      if (dt == null) return;
      // This flag is true when no transaction was passed; only then does the method own the
      // connection and transaction, commit them and close them.
      bool ownTxn = (txn as SqlCeTransaction) == null;
      SqlCeConnection sConn = null;
      SqlCeTransaction sTran = null;
      try
      {
        if (ownTxn)
        {
          sConn = new SqlCeConnection(conString);
          sConn.Open();
          sTran = sConn.BeginTransaction();
        }
        else
        {
          sTran = txn as SqlCeTransaction;
          sConn = sTran.Connection as SqlCeConnection;
        }
        SqlCeDataAdapter sda = new SqlCeDataAdapter();
        try
        {
          if (Commands[0] != "")
          {
            sda.InsertCommand = new SqlCeCommand(Commands[0], sConn, sTran);
            SetCommandParameters(sConn, dt, aTableName, sda.InsertCommand, null, null, false);
          }
          if (Commands[1] != "")
          {
            sda.UpdateCommand = new SqlCeCommand(Commands[1], sConn, sTran);
            SetCommandParameters(sConn, dt, aTableName, sda.UpdateCommand, null, null, false);
          }
          if (Commands[2] != "")
          {
            sda.DeleteCommand = new SqlCeCommand(Commands[2], sConn, sTran);
            SetCommandParameters(sConn, dt, aTableName, sda.DeleteCommand, null, null, false);
          }
          sda.RowUpdated += new SqlCeRowUpdatedEventHandler(sda_RowUpdated);
          sda.RowUpdating += new SqlCeRowUpdatingEventHandler(sda_RowUpdating);
          m_OnRowUpdating = updatingEventHandler;
          m_OnRowUpdated = updatedEventHandler;
          // The fields are cleared in the inner finally, so the handlers never see a stale
          // transaction or stale callbacks after Update returns or throws.
          m_UpdateDbTxn = sTran; //this is needed in sda_RowUpdated
          sda.Update(dt);
        }
        finally
        {
          m_UpdateDbTxn = null;
          sda.RowUpdated -= new SqlCeRowUpdatedEventHandler(sda_RowUpdated);
          sda.RowUpdating -= new SqlCeRowUpdatingEventHandler(sda_RowUpdating);
          m_OnRowUpdating = null;
          m_OnRowUpdated = null;
          sda.Dispose();
        }
        // CommitMode.Immediate flushes to disk at once rather than waiting for the flush interval.
        if (ownTxn) sTran.Commit(CommitMode.Immediate);
      }
      catch
      {
        //onError - Roll back txn if provided and rethrow
        if (ownTxn && sTran != null) sTran.Rollback();
        // A caller's transaction is left untouched. Rolling it back is the caller's job after the
        // rethrow.
        throw;
      }
      finally
      {
        if (ownTxn) sConn.Close();
      }
    }

    /// <summary>Validate that the row update succeeded.
    /// If it didn't, and the action is to delete the source row, then 
    /// dont throw an exception.</summary>
    /// <param name="sender">Source</param>
    /// <param name="e">Event Arguments</param>
    private void sda_RowUpdated(object sender, SqlCeRowUpdatedEventArgs e)
    {
      // A delete that affects zero rows is skipped. Other statements that affect zero rows keep
      // their status, so the adapter raises a concurrency error for them.
      if (e.RecordsAffected == 0)
      {
        // Check if it deleted the row in the source table:
        if (e.StatementType == StatementType.Delete)
          // It did so it doesnt have to throw exception.
          e.Status = UpdateStatus.SkipCurrentRow;
      }
      // The caller's handler gets the event together with the transaction, so it can run more
      // statements inside the same save.
      if (m_OnRowUpdated != null) m_OnRowUpdated(e, m_UpdateDbTxn);
    }

    /// <summary>It gets raised once before the UpdateDB starts processing a row.
    /// </summary>
    /// <param name="sender">Source</param>
    /// <param name="e">Event Arguments</param>
    private void sda_RowUpdating(object sender, SqlCeRowUpdatingEventArgs e)
    {
      // Runs only during UpdateDB, while m_UpdateDbTxn holds that call's transaction.
      if (m_OnRowUpdating != null) m_OnRowUpdating(e, m_UpdateDbTxn);
    }

    public override bool DBExists(string dbName)
    {
      return false;
    }

    public override List<string> GetDatabases(string filter)
    {
      return null;
    }

    public override object StartTransaction()
    {
      // The connection stays open and is closed only by CommitTransaction or RollbackTransaction.
      SqlCeConnection sConn = new SqlCeConnection(conString);
      sConn.Open();
      return sConn.BeginTransaction();

    }

    public override void CommitTransaction(object txn)
    {
      if (txn != null)
      {
        // The connection is read from the transaction first so it can be closed after the commit.
        // A null transaction is ignored.
        SqlCeConnection sConn = (txn as SqlCeTransaction).Connection as SqlCeConnection;
        (txn as SqlCeTransaction).Commit();
        sConn.Close();
      }
    }

    public override void RollbackTransaction(object txn)
    {
      if (txn != null)
      {
        // As in CommitTransaction, the connection is captured before the rollback and then closed.
        SqlCeConnection sConn = (txn as SqlCeTransaction).Connection as SqlCeConnection;
        (txn as SqlCeTransaction).Rollback();
        sConn.Close();
      }
    }

    public override void SetColumnTextSize(DataTable dt)
    {
      if (dt == null) return;
      foreach (DataColumn clmn in dt.Columns)
        if (clmn.DataType == Type.GetType("System.String")) clmn.MaxLength = Math.Min(clmn.MaxLength, 4000);
    }

    public override string ColumnSpec(DBTableColumn clmn)
    {
      // For example, a text column named Code with Size 20 becomes "[Code] [nvarchar](20)"
      // followed by NullStr and DefaultStr. With MaxSize it becomes ntext instead. Binary columns
      // always become nullable image and ignore NullStr and DefaultStr. An unknown type goes to
      // ilLIB.ThrowExceptionSNH.
      switch (clmn.Tp)
      {
        case DBTableColumnType.ctTextUnicode: return clmn.MaxSize ? string.Format("[{0}] [ntext] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr) :
            string.Format("[{0}] [nvarchar]({1}) {2} {3}", clmn.Name, clmn.Size, clmn.NullStr, clmn.DefaultStr);
        case DBTableColumnType.ctInt16: return string.Format("[{0}] [smallint] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
        case DBTableColumnType.ctInt32: return string.Format("[{0}] [int] {1} {2} {3}", clmn.Name, clmn.NullStr, clmn.DefaultStr, clmn.Identity ? "IDENTITY(1,1)" : "");
        case DBTableColumnType.ctDouble: return string.Format("[{0}] [float] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
        case DBTableColumnType.ctGuid: return string.Format("[{0}] [uniqueidentifier] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
        case DBTableColumnType.ctBinary: return string.Format("[{0}] [image] NULL", clmn.Name);
        case DBTableColumnType.ctDateTime: return string.Format("[{0}] [datetime] {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
        default: ilLIB.ThrowExceptionSNH("ColumnSpec type not defined"); return null;
      }
    }
    //specific for sqlserver:
    public override string GetTableName(string tableName) { return "[" + tableName + "]"; }
    /// <summary>
    /// Brackets let reserved words or names with spaces be used as identifiers.
    /// </summary>
    public override string GetItemName(string clmnName) { return "[" + clmnName + "]"; }
  }
}
