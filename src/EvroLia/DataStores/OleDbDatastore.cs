/*
 * Runs queries, scripts, schema lookups and batched DataTable saves against an Access-style
 * database file through OLE DB. Methods given a connection or transaction reuse it and leave it
 * open, while those given none open a connection from conString and close it themselves.
 * ExecScript with a DataRow and UpdateDB bind parameters through SetCommandParameters, which
 * parses @-names from the command text and asks GetOleDBType for each column's provider type from
 * the cached column schema. UpdateDB keeps the transaction and the caller's row handlers in fields
 * while the adapter runs, so the private RowUpdating and RowUpdated handlers can forward them.
 */
using ILStandardLIB;
using EvroLia.DataStores;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace EvroLia.Datastores
{
  public class OleDbDatastore : Datastore
  {
    /// <summary>
    /// The provider depends on process bitness: ACE 12.0 in 64-bit mode, Jet 4.0 otherwise. An
    /// empty file name is rejected before formatting, and the password is inserted as given.
    /// </summary>
    public static string PrepareConnectionString(string fileName, string password)
    {
      if (fileName == "") ilLIB.ThrowExceptionSNH("oledb : filename is empty");
      return string.Format(
        "Provider={0};Data Source={1};User Id=;Jet OLEDB:Database Password={2}",
        ilStandardLIB.Is64BitMode ? "Microsoft.ACE.OLEDB.12.0" : "Microsoft.Jet.OLEDB.4.0", fileName, password);
    }

    public OleDbDatastore(string cName, string cString, ConnectionType cType)
      : base(cName, cString, cType)
    {
    }


    //========================GetSchema==============================
    public override DataTable GetSchema(object aConn, string What2Get)
    {
      // A connection passed in is opened if needed and left open; otherwise a temporary one is
      // created here and closed in the finally block.
      bool HasConn = aConn is OleDbConnection;
      OleDbConnection ilConn = HasConn ? (aConn as OleDbConnection) : new OleDbConnection(conString);
      try
      {
        if (ilConn.State != ConnectionState.Open) ilConn.Open();
        // Four null restrictions mean no filtering by catalog, schema, table or column, so the
        // rowset lists every column of every table.
        return ilConn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, null, null });
      }
      catch (OleDbException e)
      {
        ilLIB.ThrowException(e.Message);
      }
      finally
      {
        if (!HasConn) ilConn.Close();
      }
      // Reached only when ilLIB.ThrowException returns without throwing.
      return null;
    }

    //========================GetSchemaColumns==============================
    public override DataTable GetDbColumns()
    {
      // The first call reads the schema through a temporary connection, and later calls return the
      // cached table until m_Columns is reset.
      if (m_Columns == null)
        m_Columns = GetSchema(null, "Columns");
      return m_Columns;
    }

    //========================FillDataTable==============================
    protected override void FillDataTable(object aConn, DataTable aDataTable,
      string aSelectStatement, bool GetSchema, bool DoClear)
    {
      bool HasConn = aConn is OleDbConnection;
      OleDbConnection ilConn = HasConn ? (aConn as OleDbConnection) : new OleDbConnection(conString);
      // Clearing happens before the connection opens, so the table is already empty even if the
      // fill then fails.
      if (DoClear) aDataTable.Clear();
      try
      {
        if (ilConn.State != ConnectionState.Open) ilConn.Open();
        OleDbDataAdapter odda = new OleDbDataAdapter(aSelectStatement, ilConn);
        odda.Fill(aDataTable);
        // FillSchema runs after Fill on the same table, adding key and constraint metadata to the
        // rows already loaded.
        if (GetSchema) odda.FillSchema(aDataTable, SchemaType.Mapped);
      }
      catch (OleDbException ex)
      {
        ilLIB.ThrowException(ex.Message + "\n" + aSelectStatement);
      }
      finally
      {
        if (!HasConn) ilConn.Close();
      }
    }

    public override void FillDataTable(object txn, DataTable aDataTable, string aSelectStatement)
    {
      // Without an OleDbTransaction, the call goes to the protected overload with no connection,
      // no schema and no clearing. With one, the select must be enlisted in the transaction,
      // because OLE DB refuses commands on a connection that has a pending transaction unless they
      // carry it.
      if (txn as OleDbTransaction == null)
        FillDataTable(null, aDataTable, aSelectStatement, false, false);
      else
      {
        OleDbDataAdapter odda = new OleDbDataAdapter(aSelectStatement, (txn as OleDbTransaction).Connection);
        odda.SelectCommand.Transaction = txn as OleDbTransaction;
        odda.Fill(aDataTable);
      }
    }

    //========================ExecScript==============================
    public override int ExecScript(string ScriptStr, object txn = null)
    {
      // Returns 0 for scripts that IsValidScript rejects, and 1 after a successful run whatever
      // the number of affected rows.
      if (!IsValidScript(ScriptStr)) return 0;

      // With a transaction the statement runs on its connection, which is left open for the caller.
      bool HasTxn = txn as OleDbTransaction != null;
      OleDbConnection ilConn = HasTxn ? (txn as OleDbTransaction).Connection : new OleDbConnection(conString);
      OleDbCommand sqlcmn = new OleDbCommand(ScriptStr, ilConn, txn as OleDbTransaction);
      try
      {
        if (!HasTxn) ilConn.Open();
        sqlcmn.ExecuteNonQuery();
      }
      catch (OleDbException ex)
      {
        ilLIB.ThrowException(ex.Message + "\n" + ScriptStr);
      }
      finally
      {
        sqlcmn.Dispose();
        if (!HasTxn) ilConn.Close();
      }
      return 1;
    }

    //========================ExecScript==============================
    public override int ExecScript(string ScriptStr, DataRow dr, string aTableName, object txn)
    {
      // Unlike the other overload, this one returns the affected row count reported by
      // ExecuteNonQuery.
      if (!IsValidScript(ScriptStr)) return 0;

      OleDbConnection ilConn = null;
      OleDbCommand sqlcmn = null;
      bool HasTxn = txn as OleDbTransaction != null;
      int rslt = 0;
      try
      {
        if (HasTxn)
        {
          ilConn = (txn as OleDbTransaction).Connection;
          sqlcmn = new OleDbCommand(ScriptStr, ilConn, txn as OleDbTransaction);

        }
        else
        {
          ilConn = new OleDbConnection(conString);
          sqlcmn = new OleDbCommand(ScriptStr, ilConn);
         ilConn.Open();
        }

        // Parameters are bound only when a row is given; its table supplies the columns and its
        // values fill the parameters.
        if(dr != null)
          SetCommandParameters(ilConn, dr.Table, aTableName, sqlcmn, dr);
        rslt = sqlcmn.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        ilLIB.ThrowException(ex.Message + "\n" + ScriptStr);
      }
      finally
      {
        sqlcmn.Dispose();
        if(!HasTxn) ilConn.Close();
      }
      return rslt;
    }

    public override void ExecMultipleScripts(string scriptStr, string[] skipScripts = null)
    {
      // PrepareScripts splits the script into pieces that all run in one transaction on this
      // connection. Commit happens only after every piece succeeds; a failure leaves the using
      // block first, so the transaction is disposed uncommitted.
      OleDbConnection ilConn = new OleDbConnection(conString);
      try
      {
        ilConn.Open();
        using (OleDbTransaction ilTxn = ilConn.BeginTransaction())
        {
          List<string> cmndLst = PrepareScripts(scriptStr);
          foreach (string cmndStr in cmndLst)
            ExecScript(cmndStr, null, "", ilTxn);
          ilTxn.Commit();
        }
      }
      catch (OleDbException e)
      {
        ilLIB.ThrowException(e.Message);
      }
      finally
      {
        ilConn.Close();
      }
    }

    public override void ExecMultipleScripts(string scriptStr, object txn)
    {
      OleDbTransaction odbTxn = txn as OleDbTransaction;
      // A null or non-OLE DB transaction falls back to the self-managed overload; otherwise the
      // pieces run in the caller's transaction, and committing is left to the caller.
      if (odbTxn == null)
      {
        ExecMultipleScripts(scriptStr);
        return;
      }
      List<string> cmndLst = PrepareScripts(scriptStr);
      foreach (string cmndStr in cmndLst)
        ExecScript(cmndStr, null, "", txn);
    }


    private OleDbType GetOleDBType(object aConn, string tablename, string columnname)
    {
      DataRow[] rows = GetDbColumns(aConn).Select(
          string.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tablename, columnname));
      // If the column is missing, the schema tables are cleared and read again once, so a column
      // added after the schema was cached can still be found.
      if (rows.Length == 0)
      {
        ClearSchemaTables();

        rows = GetDbColumns(aConn).Select(
            string.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tablename, columnname));
      }

      if (rows.Length == 0)
        ilLIB.ThrowExceptionSNH(
          string.Format("Column not found {0}.{1}", tablename, columnname));
      if (rows.Length > 1)
        ilLIB.ThrowExceptionSNH(
          string.Format("More than one columns found {0}.{1}", tablename, columnname));
      // DATA_TYPE holds the OLE DB type code, and OleDbType members use the same numeric codes, so
      // matching on the integer value gives the enum member.
      foreach (OleDbType tp in Enum.GetValues(typeof(OleDbType)))
        if ((int)tp == Convert.ToInt32(rows[0]["DATA_TYPE"].ToString()))
          return tp;
      ilLIB.ThrowExceptionSNH(string.Format("Type of column not found {0}.{1}/{2}",
        tablename, columnname, rows[0]["DATA_TYPE"].ToString()));
      return OleDbType.BigInt;
    }

    //=================SetCommandParameters==========================
    public override void SetCommandParameters(object aConn, DataTable dt,
      string aTableName, object cmnd, DataRow dr, string cmndText = null, bool collectPrms = false)
    {
      // Each placeholder name is mapped to a DataTable column. For example, "@ID_OLD" binds column
      // ID with its original value, "@TOTAL_OUT" becomes an output parameter for TOTAL, and
      // "@NAME_EXT_2" binds column NAME under its own parameter name.
      string scriptStr = (cmnd as OleDbCommand).CommandText;
      int i;
      while (true)
      {
        // Each pass removes the text up to and including the next @, so the loop ends once no @
        // remains.
        i = scriptStr.IndexOf("@");
        if (i < 0) return;
        scriptStr = scriptStr.Remove(0, i + 1);
        scriptStr = scriptStr.Trim();

        //Skip name
        string rootName = "";
        for (i = 0; i < scriptStr.Length; i++)
          if (!(char.IsLetterOrDigit(scriptStr, i) || scriptStr[i] == '_'))
          {
            rootName = scriptStr.Substring(0, i);
            break;
          }
        // A name that runs to the end of the text takes the whole remainder.
        if (rootName == "") rootName = scriptStr;

        // An @ followed by a character that cannot start a name yields an empty name and is
        // skipped.
        if (rootName == "") continue;

        // A name that appears more than once is bound only once.
        if ((cmnd as OleDbCommand).Parameters.IndexOf("@" + rootName) >= 0)
          continue;

        bool isOldVersion = false;
        bool isOut = false;
        string colName = rootName;
        bool haveSpe = false;
        // The suffix is checked only on names longer than four characters, and only at the very
        // end of the name.
        if (colName.Length > 4)
        {
          haveSpe = isOut = colName.IndexOf("_OUT", StringComparison.OrdinalIgnoreCase) == colName.Length - 4;
          if (!haveSpe)
            haveSpe = isOldVersion = colName.IndexOf("_OLD", StringComparison.OrdinalIgnoreCase) == colName.Length - 4;
        }
        if (haveSpe)
          colName = colName.Remove(colName.Length - 4, 4);
        if ((i = colName.IndexOf("_EXT_", StringComparison.OrdinalIgnoreCase)) > 0)
          colName = colName.Remove(i, colName.Length - i);

        DataColumn dcMod = dt.Columns[colName];
        // Placeholders with no matching column are left unbound.
        if (dcMod == null) continue;

        OleDbParameter parm;
        // MaxLength is -1 for columns without a length limit, so the size is clamped to 0. The
        // source column lets the adapter read each row's value during Update.
        parm = (cmnd as OleDbCommand).Parameters.Add("@" + rootName,
          GetOleDBType(aConn, aTableName, dcMod.ColumnName), Math.Max(0, dcMod.MaxLength), dcMod.ColumnName);
        // A deleted row has only original values, so its parameters read that version.
        if (isOldVersion || (dr != null && dr.RowState == DataRowState.Deleted))
          parm.SourceVersion = DataRowVersion.Original;
        if (isOut) parm.Direction = ParameterDirection.Output;
        // Added rows use their current value, modified rows use the version chosen by the _OLD
        // suffix, and rows in any other state use the original value.
        if (dr != null)
          parm.Value = dr.RowState == DataRowState.Added ?
            dr[colName] : dr.RowState == DataRowState.Modified ?
            dr[colName, isOldVersion ? DataRowVersion.Original : DataRowVersion.Current] : dr[colName, DataRowVersion.Original];

      }
    }

    public override void UpdateDB(DataTable dt, string aTableName, string[] Commands, object txn,
      OnRowUpdating updatingEventHandler, OnRowUpdated updatedEventHandler)
    {
      // Commands holds the insert, update and delete text in that order, and an empty entry leaves
      // that command unset. A transaction opened here is committed after a successful Update and
      // rolled back on any exception, while a caller's transaction is left for the caller.
      if (dt == null) return;

      bool isNewTxn = txn as OleDbTransaction == null;
      OleDbConnection ilConn = null;
      OleDbTransaction ilTxn = null;

      try
      {
        if (isNewTxn)
        {
          ilConn = new OleDbConnection(conString);
          ilConn.Open();
          ilTxn = ilConn.BeginTransaction();
        }
        else
        {
          ilTxn = txn as OleDbTransaction;
          ilConn = ilTxn.Connection;
        }

        using (OleDbDataAdapter oda = new OleDbDataAdapter())
        {
          try
          {
            if (Commands[0] != "")
            {
              oda.InsertCommand = new OleDbCommand(Commands[0], ilConn, ilTxn);
              SetCommandParameters(ilConn, dt, aTableName, oda.InsertCommand, null);
            }

            if (Commands[1] != "")
            {
              oda.UpdateCommand = new OleDbCommand(Commands[1], ilConn, ilTxn);
              SetCommandParameters(ilConn, dt, aTableName, oda.UpdateCommand, null);
            }

            if (Commands[2] != "")
            {
              oda.DeleteCommand = new OleDbCommand(Commands[2], ilConn, ilTxn);
              SetCommandParameters(ilConn, dt, aTableName, oda.DeleteCommand, null);
            }

            oda.RowUpdated += new OleDbRowUpdatedEventHandler(sda_RowUpdated);
            oda.RowUpdating += new OleDbRowUpdatingEventHandler(sda_RowUpdating);
            // These instance fields are set just before Update and cleared in the inner finally,
            // so the handlers forward only during this call.
            m_OnRowUpdating = updatingEventHandler;
            m_OnRowUpdated = updatedEventHandler;
            m_UpdateDbTxn = ilTxn;

              oda.Update(dt);
          }
          finally
          {
            m_UpdateDbTxn = null;
            oda.RowUpdated -= new OleDbRowUpdatedEventHandler(sda_RowUpdated);
            oda.RowUpdating -= new OleDbRowUpdatingEventHandler(sda_RowUpdating);
            m_OnRowUpdating = null;
            m_OnRowUpdated = null;
            oda.Dispose();
          }

          if (isNewTxn) ilTxn.Commit();
        }
      }
      catch
      {
        // ilTxn is still null if opening the connection or beginning the transaction failed.
        if (isNewTxn && ilTxn != null) ilTxn.Rollback();
        throw;
      }
      finally
      {
        if (isNewTxn) ilConn.Close();
      }
    }

    private void sda_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
    {
      // Passes the update's transaction with the event, so the handler can run further statements
      // inside the same transaction.
      if (m_OnRowUpdated != null) m_OnRowUpdated(e, m_UpdateDbTxn);
    }

    void sda_RowUpdating(object sender, OleDbRowUpdatingEventArgs e)
    {
      if (m_OnRowUpdating != null) m_OnRowUpdating(e, m_UpdateDbTxn);
    }

    public override bool DBExists(string dbName)
    {
      // Always returns false; this store performs no existence check.
      return false;
    }

    public override List<string> GetDatabases(string filter)
    {
      return null;
    }

    public override object StartTransaction()
    {
      // The caller owns the returned transaction, and its connection stays open until
      // CommitTransaction or RollbackTransaction closes it.
      OleDbConnection olIlCnn = new OleDbConnection(conString);
      olIlCnn.Open();
      return olIlCnn.BeginTransaction();
    }

    public override void CommitTransaction(object txn)
    {
      if (txn != null)
      {
        // The connection is captured first because a completed transaction no longer reports its
        // connection.
        OleDbConnection aConn = (txn as OleDbTransaction).Connection;
        (txn as OleDbTransaction).Commit();
        aConn.Close();
      }
    }

    public override void RollbackTransaction(object txn)
    {
      if (txn != null)
      {
        // Captured before the rollback for the same reason as in CommitTransaction.
        OleDbConnection aConn = (txn as OleDbTransaction).Connection;
        (txn as OleDbTransaction).Rollback();
        aConn.Close();
      }
    }

    public override string ColumnSpec(DBTableColumn clmn)
    {
      // Maps a column description to Jet DDL. For example, an Int32 identity column named Id gives
      // "[Id] Counter" followed by its null clause, and a Unicode text column with MaxSize gives a
      // memo column.
      switch (clmn.Tp)
      {
        case DBTableColumnType.ctTextUnicode:
          if (clmn.MaxSize)
            return string.Format("[{0}] memo {1} {2}", clmn.Name, clmn.NullStr, clmn.DefaultStr);
          else
            return string.Format("[{0}] text({1}) {2}", clmn.Name, clmn.Size, clmn.NullStr);
        case DBTableColumnType.ctInt16: return string.Format("[{0}] smallint {1}", clmn.Name, clmn.NullStr);
        case DBTableColumnType.ctInt32: return string.Format("[{0}] {1} {2}",
          clmn.Name, clmn.Identity ? "Counter" : "integer", clmn.NullStr);
        case DBTableColumnType.ctDouble: return string.Format("[{0}] double {1}", clmn.Name, clmn.NullStr);
        case DBTableColumnType.ctGuid: return string.Format("[{0}] guid {1}", clmn.Name, clmn.NullStr);
        // Binary columns always become nullable OLE objects, whatever the column's null setting.
        case DBTableColumnType.ctBinary: return string.Format("[{0}] oleobject NULL", clmn.Name);
        case DBTableColumnType.ctDateTime: return string.Format("[{0}] datetime {1}", clmn.Name, clmn.NullStr);
      }
      // Types without a case here raise an error.
      ilLIB.ThrowExceptionSNH("ColumnSpec type not defined");
      return null;
    }

    public override string GetTableName(string tableName)
    {
      // Brackets let table names that contain spaces or reserved words appear in Jet SQL.
      return "[" + tableName + "]";
    }

    public override string GetItemName(string clmnName)
    {
      // Column names are bracketed the same way as table names.
      return "[" + clmnName + "]";
    }
  }
}
