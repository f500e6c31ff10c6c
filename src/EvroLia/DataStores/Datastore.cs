/*
 * Provides a base for database back ends in which the database-specific work, such as filling
 * tables, reading schema, running scripts and handling transactions, is virtual and here only
 * throws through ilLIB or returns an empty default. The shared logic is built on those hooks.
 * GetDbColumns and GetDbViews each cache one schema table until ClearSchemaTables drops it, and
 * GetDBType, TableExists, ColumnExists, Column and ViewExists all filter those cached tables.
 * PrepareScripts splits script text into batches at GO lines, and AddColumns, CreateTable and
 * CreateIndex compose script text and pass it to ExecMultipleScripts. GetCmnd and GetCommands
 * build parameterised Insert, Update and Delete statements from a DataTable's columns.
 */
using DevExpress.XtraEditors;
using ILStandardLIB;
using EvroLia.DataStores;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace EvroLia.Datastores
{
    /// <summary>
    /// Base class for one named connection; a derived store overrides the hooks that throw or
    /// return defaults here.
    /// </summary>
    public class Datastore
    {
        public const string InitialCatalog = "Initial catalog";
        /// <summary>
        /// Value the base Version property returns, for a store that reports no version of its own.
        /// </summary>
        public const int DBVersionUndefined = -1;

        /// <summary>
        /// Cached columns schema, filled on the first GetDbColumns(aConn) call; null means it is
        /// not loaded yet or ClearSchemaTables has dropped it.
        /// </summary>
        protected DataTable m_Columns = null;
        /// <summary>
        /// Cached views schema, filled and cleared in the same way through GetDbViews.
        /// </summary>
        protected DataTable m_Views = null;

        protected OnRowUpdating m_OnRowUpdating = null;
        protected OnRowUpdated m_OnRowUpdated = null;

        protected object m_UpdateDbTxn = null;

        /// <summary>
        /// Raw connection string, written only by SetConnectionString and AssignConnectionString
        /// and read back through conString.
        /// </summary>
        private string m_ConString = "";

        public Datastore()
        {
        }

        /// <summary>
        /// The name is stored upper-cased. The string goes through the virtual SetConnectionString,
        /// so a derived override runs here, before the derived constructor body.
        /// </summary>
        public Datastore(string cName, string cString, ConnectionType cType)
        {
            conName = cName.ToUpper();
            SetConnectionString(cString);
            conType = cType;
        }

        /// <summary>
        /// The base store has no schema version, so it always reports DBVersionUndefined (-1).
        /// </summary>
        public virtual int Version
        {
            get
            {
                return DBVersionUndefined;
            }
        }

        public virtual void CreateDB() { }

        public virtual string StrProthema { get { return ""; } }

        public virtual int ExecScript(string ScriptStr, object txn = null)
        {
            return (0);
        }

        public virtual int ExecScript(string ScriptStr, DataRow dr, string aTableName, object txn)
        {
            return (0);
        }

        public string conName { get; set; }
        public string conString
        {
            get
            {
                return (m_ConString);
            }
        }

        /// <summary>
        /// Virtual so that a derived store can react to a new connection string;
        /// AssignConnectionString stores the text without going through any override.
        /// </summary>
        public virtual void SetConnectionString(string conStr)
        {
            m_ConString = conStr;
        }

        public void AssignConnectionString(string conStr)
        {
            m_ConString = conStr;
        }
        
        public ConnectionType conType { get; set; }
        
        /// <summary>
        /// aConn is used only when the cache is empty. Later calls return the cached table whatever
        /// connection is passed, until ClearSchemaTables runs.
        /// </summary>
        public DataTable GetDbColumns(object aConn)
        {
            if (m_Columns == null)
                m_Columns = GetSchema(aConn, "Columns");
            return (m_Columns);
        }

        public virtual DataTable GetDbColumns()
        {
            ilLIB.ThrowExceptionNIY("");
            return (null);
        }

        /// <summary>
        /// Works like GetDbColumns but for the views schema, and is cached separately.
        /// </summary>
        public DataTable GetDbViews(object aConn)
        {
            if (m_Views == null)
                m_Views = GetSchema(aConn, "Views");
            return (m_Views);
        }

        public virtual DataTable GetSchema(object aConn, string What2Get)
        {
            ilLIB.ThrowExceptionNIY("");
            return (null);
        }

        protected virtual void FillDataTable(object aConn, DataTable aDataTable, string aSelectStatement, bool GetSchema, bool DoClear)
        {
            ilLIB.ThrowExceptionNIY("");
        }

        public virtual void FillDataTable(object txn, DataTable aDataTable, string aSelectStatement) 
        {
            ilLIB.ThrowExceptionNIY("");
        }

        public virtual void SetCommandParameters(object aConn, DataTable dt, string aTableName, object cmnd, DataRow dr, string cmndText= null, bool collectPrms= false)
        {
            ilLIB.ThrowExceptionNIY("");
        }

        public List<object> CommandParams= new List<object>();

        /// <summary>
        /// Disposes and nulls both caches, so the next lookup reloads the schema from the database,
        /// for example after tables or columns were added.
        /// </summary>
        public virtual void ClearSchemaTables()
        {
            if (m_Columns != null)
            {
                m_Columns.Dispose();
                m_Columns = null;
            }
            if (m_Views != null)
            {
                m_Views.Dispose();
                m_Views = null;
            }
        }

        /// <summary>
        /// Maps a column's DATA_TYPE string from the columns schema to a SqlDbType value. A miss is
        /// retried once against freshly loaded schema, and no match, several matches or an unknown
        /// type name end in ThrowExceptionSNH.
        /// </summary>
        public System.Data.SqlDbType GetDBType(object aConn, string tablename, string columnname)
        {
            DataRow[] columns = GetDbColumns(aConn).Select(String.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tablename, columnname));
            // The cached schema may predate a newly created table or column, so the cache is
            // dropped and reloaded once before giving up.
            if (columns.Length == 0)
            {
                ClearSchemaTables();
                columns = GetDbColumns(aConn).Select(String.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tablename, columnname));
            }

            if (columns.Length == 0)
                ilLIB.ThrowExceptionSNH(String.Format("Column not found {0}.{1}", tablename, columnname));

            if (columns.Length > 1)
                ilLIB.ThrowExceptionSNH(String.Format("More than one columns found {0}.{1}", tablename, columnname));

            // The DATA_TYPE text is compared with each SqlDbType name through ilLIB.IsEqual, and
            // the first enum member that matches is returned.
            foreach (SqlDbType sqlType in System.Enum.GetValues(typeof(System.Data.SqlDbType)))
                if (ilLIB.IsEqual(sqlType.ToString(), columns[0]["DATA_TYPE"].ToString()))
                    return (sqlType);
            ilLIB.ThrowExceptionSNH(String.Format("Type of column not found {0}.{1}/{2}", tablename, columnname, columns[0]["DATA_TYPE"].ToString()));
            return (SqlDbType.BigInt);
        }
            
        public virtual void UpdateDB(System.Data.DataTable dt, string aTableName, string[] Commands, object txn, OnRowUpdating updatingEventHandler, OnRowUpdated updatedEventHandler)
        {
            ilLIB.ThrowExceptionNIY("");
        }

        /// <summary>
        /// Fills through the protected overload with no connection, asking for schema and clearing
        /// first, then lets SetColumnTextSize adjust the new table, which it leaves unchanged in
        /// the base class.
        /// </summary>
        public System.Data.DataTable CreateAndLoadDatatable(string aTableName, string aSelectStatement)
        {
            DataTable dt = new DataTable();
            dt.TableName = aTableName;
            FillDataTable(null, dt, aSelectStatement, true, true);
            SetColumnTextSize(dt);
            return (dt);
        }

        /// <summary>
        /// Goes through the transaction-aware FillDataTable overload instead, so the load can take
        /// part in txn; SetColumnTextSize then runs the same way.
        /// </summary>
        public System.Data.DataTable CreateAndLoadDatatable(string aTableName, string aSelectStatement, object txn)
        {
            DataTable dt = new DataTable();
            dt.TableName = aTableName;
            FillDataTable(txn, dt, aSelectStatement);
            SetColumnTextSize(dt);
            return (dt);
        }

        public virtual void SetColumnTextSize(DataTable dt)
        {

        }

        /// <summary>
        /// The columns schema holds one row per column, so any count of at least one means the
        /// table exists.
        /// </summary>
        public bool TableExists(string aTableName)
        {
            DataRow[] columns = GetDbColumns(null).Select(String.Format("TABLE_NAME = '{0}'", aTableName));
            return ((columns.Length >= 1));
        }

        /// <summary>
        /// Exactly one matching row is required; a zero or duplicate match both give false.
        /// </summary>
        public bool ColumnExists(string aTableName, string aColumnName)
        {
            DataRow[] columns = GetDbColumns(null).Select(String.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", aTableName, aColumnName));
            return ((columns.Length == 1));
        }

        /// <summary>
        /// Returns the schema row describing the column, or null unless exactly one row matches.
        /// </summary>
        public DataRow Column(string aTableName, string aColumnName)
        {
            DataRow[] columns = GetDbColumns(null).Select(String.Format("TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", aTableName, aColumnName));
            if (columns.Length == 1)
                return (columns[0]);
            else
                return (null);
        }

        /// <summary>
        /// Looks in the views schema, whose rows are also filtered by TABLE_NAME, and needs exactly
        /// one match.
        /// </summary>
        public bool ViewExists(string viewName)
        {
            DataRow[] columns = GetDbViews(null).Select(String.Format("TABLE_NAME = '{0}'", viewName));
            return ((columns.Length == 1));
        }

        public virtual bool DBExists(string dbName)
        {
            return (false);
        }

        public virtual List<string> GetDatabases(string filter)
        {
            return (null);
        }

        /// <summary>
        /// Splits script text into batches at GO separators, dropping comment lines. For example
        /// "create table A (x int)", "GO", "insert into A values (1) GO" gives two batches, the
        /// second being "insert into A values (1)". Text after the last GO becomes a final batch.
        /// </summary>
        public List<string> PrepareScripts(string scriptStr)
        {
            List<string> result = new List<string>();
            // Splitting on both CR and LF with empty entries removed handles CRLF and LF line ends
            // alike, and blank lines vanish.
            string[] lines = scriptStr.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string script = "";

            bool inComment = false;

            foreach (string aline in lines)
            {
                string line = aline.Trim();
                if (string.IsNullOrEmpty(line))
                    continue;

                // Only lines that begin with "--" are dropped, so a trailing "--" comment stays
                // part of its line.
                if (line.StartsWith("--"))
                    continue;
                // A block comment that opens and closes on one line is dropped whole. Otherwise
                // inComment stays set until a later line contains the closing marker.
                if (line.StartsWith("/*"))
                {
                    if (line.EndsWith("*/"))
                        continue;
                    // A comment closed on its own first line is kept with the code after it.
                    inComment = line.IndexOf("*/", 2) < 0;
                }
                else if (line == "*/" || inComment && line.Contains("*/"))
                {
                    // Text after the closing marker stays in the batch.
                    inComment = false;
                    line = line.Substring(line.IndexOf("*/") + 2).Trim();
                    if (line == "")
                        continue;
                }
 
                // Lines inside an open block comment are skipped until the closing line is seen
                // above.
                if (inComment)
                    continue;

                // A batch ends on a line that is GO by ilLIB.Compare or on a line ending in " GO"
                // in any case; the leading space keeps words such as "ERGO" from counting.
                if (ilLIB.Compare(line, "GO") == 0 || line.EndsWith(" GO",StringComparison.OrdinalIgnoreCase))
                {
                    // For a line such as "Alter Table T Add C int GO", the text before the marker,
                    // "Alter Table T Add C int", is added to the batch before the batch closes.
                    if(line.EndsWith(" GO",StringComparison.OrdinalIgnoreCase))
                        script += "\r\n" + line.Substring(0, line.Length - 3).Trim();
                    // Consecutive GO lines produce no empty batches, and leading and trailing CR
                    // and LF are trimmed from each batch.
                    if (script != "")
                        result.Add(script.Trim(new char[] { '\r', '\n' }));
                    script = "";
                }
                else
                {
                    script += "\r\n" + line;
                }
            }
            // The last batch needs no closing GO.
            if (script != "")
                result.Add(script.Trim(new char[] { '\r', '\n' }));
            return (result);
        }
        

        /// <summary>
        /// Reports whether the script contains any skip pattern. Spaces and square brackets are
        /// removed from the script first, so "DROP TABLE [Foo]" becomes "DROPTABLEFoo" and matches
        /// the pattern "droptablefoo" case-insensitively. Patterns must therefore be written
        /// without spaces or brackets; a null list skips nothing.
        /// </summary>
        protected bool SkipScript(string scriptStr,string[] skipScripts)
        {
            if(skipScripts != null)
            {
                string noSpaceScriptStr = scriptStr.Replace(" ", "").Replace("[", "").Replace("]", "");
                foreach (string skipScript in skipScripts)
                    if (noSpaceScriptStr.IndexOf(skipScript,StringComparison.InvariantCultureIgnoreCase) >= 0)
                        return (true);
            }

            return (false);
        }


        public virtual void ExecMultipleScripts(string scriptStr, string[] skipScripts= null)
        {
            ilLIB.ThrowExceptionNIY("ExecMultipleScripts - should be implemented below");
        }

        public virtual void ExecMultipleScripts(string scriptStr, object txn)
        {
            ilLIB.ThrowExceptionNIY("ExecMultipleScripts with transaction - should be implemented below");
        }

        public virtual object StartTransaction()
        {
            return (null);
        }

        public virtual void CommitTransaction(object txn)
        {
        }

        public virtual void RollbackTransaction(object txn)
        {
        }

        /// <summary>
        /// Chooses the command from the row state: Added gives an insert, Modified an update, and
        /// every other state, Unchanged included, a delete.
        /// </summary>
        public string GetCmnd(System.Data.DataRow dr, string tblName, string tblKeys, string flags, string prmExtension)
        {
            return (GetCmnd(dr.Table, tblName, tblKeys,
                dr.RowState == DataRowState.Added ? "I" : dr.RowState == DataRowState.Modified ? "U" : "D", flags, prmExtension));
        }

        /// <summary>
        /// Builds one SQL statement from the table's columns. cmnd "I" gives an insert, "U" an
        /// update keyed on tblKeys and "D" a delete keyed on tblKeys. Parameter names are the
        /// column names with an optional suffix, and update keys add _OLD. flags may carry
        /// IncludeFields and ExcludeFields lists, which ilLIB.ReadToken reads with ";" as the
        /// separator.
        /// </summary>
        public string GetCmnd(System.Data.DataTable dt, string tblName, string tblKeys, string cmnd, string flags, string prmExtension)
        {
            string cond = "";

            string includeFieldListStr = ilLIB.ReadToken("IncludeFields", flags, ";");
            // Wrapping the list in commas lets a name be matched whole: "A,B" becomes ",A,B,",
            // which contains ",A," but not ",AB,".
            if (includeFieldListStr != "") includeFieldListStr = "," + includeFieldListStr + ",";

            string excludeFieldListStr = ilLIB.ReadToken("ExcludeFields", flags, ";");
            if (excludeFieldListStr != "") excludeFieldListStr = "," + excludeFieldListStr + ",";

            // Key names are matched whole in the same way, so key "ID" does not match a column
            // such as "PID".
            string keyListStr = "," + tblKeys + ",";

            // With prmExtension "2", column Name is bound as @Name_EXT_2, and as @Name_EXT_2_OLD
            // when it is an update key.
            string prmName = String.IsNullOrEmpty(prmExtension) ? "" : "_EXT_" + prmExtension;

            switch (cmnd)
            {
                case "I":
                    string fields = "";
                    string values = "";
                    foreach (System.Data.DataColumn col in dt.Columns)
                    {
                        // Read-only and auto-increment columns are never inserted. A column must
                        // also be in the include list, when one is given, and must not be in the
                        // exclude list.
                        if (!col.ReadOnly && !col.AutoIncrement)
                            if (string.IsNullOrEmpty(includeFieldListStr) || (includeFieldListStr.IndexOf("," + col.ColumnName + ",", StringComparison.InvariantCultureIgnoreCase) >= 0))
                                if ((string.IsNullOrEmpty(excludeFieldListStr)) || (excludeFieldListStr.IndexOf("," + col.ColumnName + ",", StringComparison.InvariantCultureIgnoreCase) < 0))
                                {
                                    fields += string.Format(",[{0}]", col.ColumnName);
                                    values += string.Format(",@{0}{1}", col.ColumnName, prmName);
                                }
                    }
                    // At least one column must pass the filters, since Remove(0, 1) on an empty
                    // string throws ArgumentOutOfRangeException; otherwise this removes the
                    // leading comma.
                    fields = fields.Remove(0, 1);
                    values = values.Remove(0, 1);
                    return (string.Format("Insert Into {0} ({1}) values ({2})", tblName, fields, values));

                case "U":
                    string fieldList = "";  // comma seperated entries of the form fld = @fld
                    foreach (System.Data.DataColumn col in dt.Columns)
                    {
                        if (!col.ReadOnly && !col.AutoIncrement)
                            if (string.IsNullOrEmpty(includeFieldListStr) ||(includeFieldListStr.IndexOf("," + col.ColumnName + ",", StringComparison.InvariantCultureIgnoreCase) >= 0))
                                if((string.IsNullOrEmpty(excludeFieldListStr)) ||(excludeFieldListStr.IndexOf("," + col.ColumnName + ",",StringComparison.InvariantCultureIgnoreCase) < 0))
                                    fieldList += string.Format(",[{0}] = @{0}{1}", col.ColumnName, prmName);
                                  
                        // Key columns are the whole comma-separated names in tblKeys. Keys are
                        // matched even when the column itself is read-only or excluded.
                        if (keyListStr.IndexOf("," + col.ColumnName + ",", StringComparison.OrdinalIgnoreCase) >= 0)
                            cond = string.Format(" {0} {1} ([{2}] = @{2}{3}_OLD) ", cond, cond == "" ? "" : " and ", col.ColumnName, prmName);
                    }
                    fieldList = fieldList.Remove(0, 1);

                    // With keys "Id,Ver" the Where part reads ([Id] = @Id_OLD) and ([Ver] =
                    // @Ver_OLD), with extra spaces around each term. It binds the row's old key
                    // values, so an update can change a key column.
                    return (string.Format("Update {0} Set {1} Where {2}", tblName, fieldList, cond));

                // Delete keys bind the plain parameter names, without _OLD.
                case "D":
                    foreach (System.Data.DataColumn col in dt.Columns)
                        if (keyListStr.IndexOf("," + col.ColumnName + ",", StringComparison.OrdinalIgnoreCase) >= 0)
                            cond = string.Format(" {0} {1} ([{2}] = @{2}{3}) ", cond, cond == "" ? "" : " and ", col.ColumnName, prmName);
                    return (string.Format("Delete From {0} Where {1}", tblName, cond));
            }
            // Any cmnd other than "I", "U" or "D" gives an empty string.
            return ("");
        }

        /// <summary>
        /// Returns the insert, update and delete statements at indexes 0, 1 and 2, all with the
        /// same parameter suffix.
        /// </summary>
        public string[] GetCommands(System.Data.DataTable dt, string tblName, string tblKeys, string flags= "", string prmExtension= "")
        {
            string[] result = new string[3];
            result[0] = GetCmnd(dt, tblName, tblKeys, "I", flags, prmExtension);
            result[1] = GetCmnd(dt, tblName, tblKeys, "U", flags, prmExtension);
            // Delete statements use only key columns, so no field flags are passed.
            result[2] = GetCmnd(dt, tblName, tblKeys, "D", "", prmExtension);
            return (result);
        }

        /// <summary>
        /// Returns the lines from the first line containing startLine up to, but not including, the
        /// next line equal to endLine (compared case-insensitively). Lines are joined with CRLF,
        /// and the result is empty if startLine never occurs.
        /// </summary>
        public string GetScriptPart(string scriptStr, string startLine, string endLine)
        {
            string[] scriptLines = scriptStr.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string returnSubscript = "";

            foreach (string scriptLine in scriptLines)
            {
                // Spaces are removed from the script line before the search, so startLine should
                // be written without spaces; an endLine seen before the start is ignored.
                if (returnSubscript == "" && scriptLine.Replace(" ", "").IndexOf(startLine, StringComparison.OrdinalIgnoreCase) >= 0)
                    returnSubscript = scriptLine;
                else if (string.Compare(endLine, scriptLine,true) == 0)
                {
                    if (returnSubscript != "")
                        break;
                }
                else if(returnSubscript != "")
                    returnSubscript += "\r\n" + scriptLine;
            }

            return (returnSubscript);
        }

        protected bool IsValidScript(string scriptStr)
        {
            if (scriptStr.Trim() == "")
                return (false);
            else
                return (true);
        }

        public virtual void DropFieldConstraint(string tableName, string fieldName)
        {
        }

        public virtual object UpdateCommand(string tblName, DataRow dr, object cmnd, string cmndStr)
        {
            ilLIB.ThrowExceptionSNH(string.Format("Should be implemented in derived classes :  (UpdateCommand) ({0})",conName));
            return (null);
        }

        public virtual int ExecCommand(object cmnd, object txn)
        {
            ilLIB.ThrowExceptionSNH(string.Format("Should be implemented in derived classes :  (ExecCommand) ({0})", conName));
            return (0);
        }

        public virtual void AddCommand(List<object> cmnds, ref object cmnd)
        {
            ilLIB.ThrowExceptionSNH(string.Format("Should be implemented in derived classes :  (AddCommand)"));
        }

        /// <summary>
        /// Each column becomes "Alter Table T Add &lt;spec&gt; GO" on its own line, and the
        /// trailing " GO" is the marker PrepareScripts treats as a batch end.
        /// </summary>
        public void AddColumns(DBTableColumn[] clmns)
        {
            string script = "";
            foreach (DBTableColumn clmnSpec in clmns)
                script += string.Format("Alter Table {0} Add {1} GO\n", clmnSpec.TableName, ColumnSpec(clmnSpec));

            ExecMultipleScripts(script);
        }

        public virtual string ColumnSpec(DBTableColumn clmn)
        {
            ilLIB.ThrowExceptionSNH("Should be implemented in derived classes : ColumnSpec");
            return (null);
        }

        public virtual string GetTableName(string tableName)
        {
            ilLIB.ThrowExceptionSNH("Should be implemented in derived classes : GetTableName");
            return (null);
        }

        public virtual string GetItemName(string clmnName)
        {
            ilLIB.ThrowExceptionSNH("Should be implemented in derived classes : GetItemName");
            return (null);
        }

        public virtual System.Text.StringBuilder GetCreateTableHeader()
        {
            return (new System.Text.StringBuilder());
        }

        /// <summary>
        /// Builds CREATE TABLE text after whatever GetCreateTableHeader supplies, with one
        /// ColumnSpec per line and a comma before every column after the first.
        /// </summary>
        public void CreateTable(string tableName, DBTableColumn[] clmns)
        {
            System.Text.StringBuilder ans = GetCreateTableHeader();

            ans.AppendLine("CREATE TABLE " + GetTableName(tableName));
            ans.AppendLine("(");

            for (int i = 0; i < clmns.Length; i++)
            {
                // Sets TableName on the caller's column objects, so ColumnSpec sees the table and
                // the passed array is changed.
                clmns[i].TableName = tableName;
                ans.AppendLine((i > 0 ? "," : "") + ColumnSpec(clmns[i]));
            }
            ans.AppendLine(")");

            ExecMultipleScripts(ans.ToString());
        }

        /// <summary>
        /// A primary key is added to the existing table as a named constraint; any other key
        /// becomes CREATE INDEX, with UNIQUE when IsUnique is set.
        /// </summary>
        public virtual string GetCreateIndexHeader(DBTableKey keySpec)
        {
            string det = "";
            if (keySpec.IsPrimary)
                det = string.Format("ALTER TABLE {0} ADD  CONSTRAINT {1} PRIMARY KEY ",
                    GetTableName(keySpec.TableName),
                    GetItemName(keySpec.KeyName));
            else
                det = string.Format("CREATE {0} INDEX {1} ON {2}",
                    (keySpec.IsUnique ? "UNIQUE" : ""),
                    GetItemName(keySpec.KeyName),
                    GetTableName(keySpec.TableName)
                    );
            return (det);
        }

        public virtual string GetCreateIndexFooter(DBTableKey keySpec)
        {
            return (null);
        }

        /// <summary>
        /// Combines the header, the key columns named through GetItemName in parentheses, one per
        /// line, and an optional footer; an empty header or footer is left out.
        /// </summary>
        public void CreateIndex(DBTableKey keySpec)
        {
            System.Text.StringBuilder cmnd = new System.Text.StringBuilder();
            string det;

            if (!string.IsNullOrEmpty(det = GetCreateIndexHeader(keySpec)))
                cmnd.Append(det);

            cmnd.AppendLine("(");

            for (int i = 0; i < keySpec.Clmns.Count; i++)
            {
                cmnd.AppendLine((i > 0 ? "," : "") + GetItemName(keySpec.Clmns[i]));
            }

            cmnd.AppendLine(")");

            if (!string.IsNullOrEmpty(det = GetCreateIndexFooter(keySpec)))
                cmnd.Append(det);

            ExecMultipleScripts(cmnd.ToString());
        }

        /// <summary>
        /// Table and column names are inserted as given, with no quoting or name mapping.
        /// </summary>
        public virtual void DropColumn(string tableName, string columnName)
        {
            ExecScript(String.Format("Alter Table {0} Drop Column {1}", tableName, columnName));
        }

        public virtual void PrepareIdentityField(string tableName, string fieldName)
        {
            
        }

        public virtual void DropConstraint(string tableName, string constraintName)
        {
        }

        public virtual void AddPrimaryKey(string tableName, string constraintName, string fieldNames)
        {
        }
    }

}
