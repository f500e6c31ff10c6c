/*
 * Implements the Firebird side of the Datastore contract: it builds connection strings, runs SQL
 * scripts, fills DataTables, writes DataTable changes back through an FbDataAdapter, manages
 * transactions and emits Firebird DDL. Every command is built by GetCommand, which turns each
 * quoted literal in the SQL into an @prmN parameter before it reaches the server. A transaction
 * travels between calls as a plain object; when it is an FbTransaction its connection is used and
 * left open, otherwise the method opens and closes its own connection. Column and view schemas are
 * cached in two fields until ClearSchemaTables runs. UpdateDB keeps the caller's row handlers and
 * the active transaction in fields only while the adapter runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security;
using FirebirdSql.Data.FirebirdClient;
using System.Data.Common;
using EvroLia.Datastores;

namespace EvroLia.DataStores {
	/// <summary>
	/// Data store backed by a Firebird database.
	/// </summary>
	[SecuritySafeCritical]
	public class FirebirdDataStore: Datastore {

		/// <summary>
		/// Values are inserted as given, with no quoting; a Port of 0 becomes the default 3050, so
		/// Port 0 gives "port=3050" while Port 3051 gives "port=3051".
		/// </summary>
		public static string PrepareConnectionString( DatastoreSpecBase dsSpec) {
			return string.Format( "Data Source={0};Initial Catalog={1};User ID={2};Password={3};server type=Default;port={4}",
				dsSpec.ServerName,  dsSpec.DBName,  dsSpec.ServerUserId,  dsSpec.ServerPassword,  dsSpec.Port == 0? 3050: dsSpec.Port);
		}
		/// <summary>
		/// Cached "Columns" schema collection; null means it is not loaded yet or was cleared.
		/// </summary>
		DataTable m_LclColumns;
		/// <summary>
		/// Cached result for any other collection name asked of GetSchema.
		/// </summary>
		DataTable m_LclViews;

		public FirebirdDataStore( string cName, string cString, ConnectionType cType): base( cName, cString, cType) {
		}

		[SecuritySafeCritical]
		public override void CreateDB() {
			// Creates the database file named by the connection string with a 4096-byte page size.
			FirebirdSql.Data.FirebirdClient.FbConnection.CreateDatabase( conString, 4096, true, false);
		}

		[SecuritySafeCritical]
		public override int ExecScript(string ScriptStr, object txn = null) {
			// Scripts that IsValidScript rejects return 0 without opening a connection.
			if( !IsValidScript( ScriptStr)) return 0;
			// A caller's transaction is used, with its connection left open.
			if( txn is FbTransaction) return ExecScript( ScriptStr, null, "", txn);
			int retVal = 0;
			// With no caller transaction, each call opens its own connection and closes it
			// afterwards; the result is the affected-row count from ExecuteNonQuery.
			using( FbConnection aConn = new FbConnection(conString)) {
				FbCommand aCommand = GetCommand( ScriptStr, aConn);
				aCommand.CommandTimeout = ilAppSettings.AppSettings.SQLServerCommandTimeout;
				try {
					aConn.Open();
					retVal = aCommand.ExecuteNonQuery();
				} catch (FbException fb) {
					ilLIB.ThrowException( fb.Message);
				} finally {
					aCommand.Dispose();
					aConn.Close();
				}
			}
			return retVal;
		}

		[SecuritySafeCritical]
		public override int ExecScript( string ScriptStr, DataRow dr, string aTableName, object txn) {
			if( !IsValidScript( ScriptStr)) return 0;
			FbConnection aConn = null;
			FbCommand aCommand = null;
			bool hasTransaction = txn is FbTransaction;
			int retVal = 0;
			try {
				if( hasTransaction) {
					aConn = (txn as FbTransaction).Connection;
					aCommand = GetCommand( ScriptStr, aConn, (FbTransaction)txn);
				} else {
					aConn = new FbConnection(conString);
					aCommand = GetCommand( ScriptStr, aConn);
					aConn.Open();
				}

				// When a row is given, each @name in the script is bound to that row's value,
				// using the columns of the row's own table and aTableName for the database types.
				if( dr != null) SetCommandParameters( aConn, dr.Table, aTableName, aCommand, dr);

				retVal = aCommand.ExecuteNonQuery();
			} catch (FbException fb) {
				ilLIB.ThrowException( fb.Message);
			} finally {
				aCommand.Dispose();
				if( !hasTransaction) aConn.Close();
			}
			return retVal;
		}

		[SecuritySafeCritical]
		public override void ExecMultipleScripts( string scriptStr, string [] skipScripts = null) {
			FbConnection aConn = new FbConnection( conString);
			try {
				aConn.Open();
				using( FbTransaction txn = aConn.BeginTransaction()) {
					var prepedScripts = PrepareScripts( scriptStr);
					foreach( var prepedScript in prepedScripts) {
						// Pieces matched by SkipScript against skipScripts are not run.
						if( SkipScript( prepedScript, skipScripts)) continue;
						ExecScript( prepedScript, null, "", txn);
					}
					txn.Commit();
				}
			} catch (FbException fb) {
				ilLIB.ThrowException( fb.Message);
			} finally {
				aConn.Close();
			}
		}

		[SecuritySafeCritical]
		public override void ExecMultipleScripts( string scriptStr, object txn) {
			FbTransaction aTxn = txn as FbTransaction;
			if( aTxn == null) {
				ExecMultipleScripts( scriptStr);
				return;
			}
			var prepedScripts = PrepareScripts( scriptStr);
			foreach( var prepedScript in prepedScripts) {
				ExecScript( prepedScript, null, "", txn);
			}
		}


		/// <summary>
		/// Disposes both local caches after the base clear, so the next GetSchema or column lookup
		/// reloads from the database.
		/// </summary>
		public override void ClearSchemaTables() {
			base.ClearSchemaTables();
			if( m_LclColumns != null) {
				m_LclColumns.Dispose();
				m_LclColumns = null;
			}
			if( m_LclViews != null) {
				m_LclViews.Dispose();
				m_LclViews = null;
			}
		}

		[SecuritySafeCritical]
		public override DataTable GetSchema( object fConn, string What2Get) {
			// The comparison ignores case, so "columns" also reads and fills the column cache.
			bool isColumns = string.Compare( What2Get, "Columns", true) == 0;
			// Columns and views are cached per instance, so each database keeps its own. Any
			// What2Get other than "Columns" lands in the views cache, whatever it asked for.
			// ClearSchemaTables resets both.
			if( (isColumns && m_LclColumns == null) || (!isColumns && m_LclViews == null)) {
				FbConnection aConn = new FbConnection(conString);
				try {
					aConn.Open();
					if( isColumns) m_LclColumns = aConn.GetSchema( What2Get);
					else m_LclViews = aConn.GetSchema( What2Get);
				} catch (FbException fb) {
					ilLIB.ThrowException( SQLError( fb));
				} finally {
					aConn.Close();
				}
			}
			return isColumns? m_LclColumns: m_LclViews;
		}

		[SecuritySafeCritical]
		protected override void FillDataTable( object aConn, DataTable aDataTable, string aSelectStatement, bool GetSchema, bool DoClear) {
			// connIsProvided is true when the caller supplied the connection; only a connection
			// created here is closed.
			bool connIsProvided = aConn is FbConnection;
			FbConnection dbConn = connIsProvided? aConn as FbConnection: new FbConnection( conString);
			if( DoClear) aDataTable.Clear();
			try {
				if( dbConn.State != ConnectionState.Open) dbConn.Open();
				using( FbCommand selCommand = GetCommand( aSelectStatement, dbConn))
				using( FbDataAdapter aDataAdapter = new FbDataAdapter( selCommand)) {
					aDataAdapter.SelectCommand.CommandTimeout = ilAppSettings.AppSettings.SQLServerCommandTimeout;
					aDataAdapter.Fill( aDataTable);
					if( GetSchema) aDataAdapter.FillSchema( aDataTable, SchemaType.Mapped);
				}
			} catch (FbException fb) {
				ilLIB.ThrowException( SQLError( fb));
			} finally {
				if( !connIsProvided) dbConn.Close();
			}
		}

		[SecuritySafeCritical]
		public override void FillDataTable( object txn, DataTable aDataTable, string aSelectStatement) {
			try {
				FbTransaction aTxn = txn as FbTransaction;
				// With no transaction, a null connection makes the inner overload open and close
				// its own, with no clearing and no schema.
				if( aTxn == null) FillDataTable( null, aDataTable, aSelectStatement, false, false);
				else {
					// Inside a transaction the fill uses that transaction's connection, and rows
					// are appended because the table is not cleared.
					using( FbCommand selCommand = GetCommand( aSelectStatement, aTxn.Connection, aTxn))
					using( FbDataAdapter aDataAdapter = new FbDataAdapter( selCommand)) {
						aDataAdapter.SelectCommand.CommandTimeout = ilAppSettings.AppSettings.SQLServerCommandTimeout;
						aDataAdapter.Fill( aDataTable);
					}
				}
			} catch (FbException fb) {
				ilLIB.ThrowException( SQLError( fb));
			}
		}

		/// <summary>
		/// Looks up the column in the cached column schema; on a miss the cache is cleared and
		/// reloaded once, so columns created after caching are still found. The type text is then
		/// matched to an FbDbType name, and three Firebird spellings are mapped by hand: "DOUBLE
		/// PRECISION" becomes Double, "blob" becomes Binary and "blob sub_type 1" becomes VarChar.
		/// </summary>
		FbDbType FbGetDBType( object aConn, string tablename, string columnname) {
			// Table and column names go into the filter expression inside single quotes.
			DataRow[] schemaDRs = GetDbColumns( aConn).Select( string.Format( "TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tablename, columnname));
			if( schemaDRs.Length == 0) {
				ClearSchemaTables();
				schemaDRs = GetDbColumns( aConn).Select( string.Format( "TABLE_NAME = '{0}' and COLUMN_NAME = '{1}'", tablename, columnname));
			}
			if( schemaDRs.Length == 0) ilLIB.ThrowExceptionSNH( string.Format( "Column not found {0}.{1}", tablename, columnname));
			if( schemaDRs.Length > 1) ilLIB.ThrowExceptionSNH( string.Format( "More than one columns found {0}.{1}", tablename, columnname));

			string colType = schemaDRs[0]["COLUMN_DATA_TYPE"].ToString();
			foreach( FbDbType dbType in Enum.GetValues( typeof( FbDbType))) if( ilLIB.IsEqual( dbType.ToString(), colType)) return dbType;
			if( string.Compare( colType, "DOUBLE PRECISION", true) == 0) return FbDbType.Double;
			if( string.Compare( colType, "blob", true) == 0) return FbDbType.Binary;
			if( string.Compare( colType, "blob sub_type 1", true) == 0) return FbDbType.VarChar;
			ilLIB.ThrowExceptionSNH( string.Format( "Type of column not found {0}.{1}/{2}", tablename, columnname, schemaDRs[0]["COLUMN_DATA_TYPE"].ToString()));
			return FbDbType.BigInt;
		}

		[SecuritySafeCritical]
		public override void SetCommandParameters(object aConn, DataTable dt, string aTableName, object cmnd, DataRow dr, string cmndText = null, bool collectPrms = false) {
			FbCommand aCmnd = cmnd as FbCommand;

			string cmndStr = aCmnd.CommandText;
			while( true) { // DateRangeModify '@StartDate', '@EndDate', '@FldName'
				int iPos = cmndStr.IndexOf( "@");
				if( iPos < 0) break;

				// Each pass removes the text up to and including the '@' it found, so the loop
				// ends once no '@' is left.
				cmndStr = cmndStr.Remove( 0, iPos + 1);
				cmndStr = cmndStr.Trim();
				// Need to extract parameter name valid separators are all punctuataion characters but the '_' 
				string colName = "";
				for( iPos = 0; iPos < cmndStr.Length; iPos++) {
					if( char.IsLetterOrDigit( cmndStr, iPos) || cmndStr[iPos] == '_') continue;
					colName = cmndStr.Substring( 0, iPos);
					break;
				}
				// A name that runs to the end of the text takes the whole remainder.
				if( colName == "") colName = cmndStr;	
				if( colName != "") {
					// A name used twice, such as @Id in two places, gets only one parameter.
					bool addParam = aCmnd.Parameters.IndexOf( "@" + colName) < 0;
					if( addParam) {
						DataColumn dc = null;
						bool isOldParam = false;
						bool isOutParam = false;
						string realColName = colName;
						// "_OUT" is tested first, so a name ending in "_OUT" is never read as
						// "_OLD"; the suffix must follow at least one character.
						if( realColName.Length > 4 && (isOutParam = realColName.IndexOf( "_OUT", StringComparison.OrdinalIgnoreCase) == (realColName.Length - 4))) {
						} else {
							if( realColName.Length > 4 && (isOldParam = realColName.IndexOf( "_OLD", StringComparison.OrdinalIgnoreCase) == (realColName.Length - 4))) {
							}
						}
						if( isOldParam || isOutParam) realColName = realColName.Remove( realColName.Length - 4, 4);
					
						iPos = realColName.IndexOf( "_EXT_", StringComparison.OrdinalIgnoreCase);
						// Requiring iPos > 0 keeps a name that starts with "_EXT_" whole.
						if( iPos > 0)  {
							realColName = realColName.Remove( iPos, realColName.Length - iPos);
						}

						if( (dc = dt.Columns[realColName]) != null) {
							// MaxLength is -1 for unlimited columns, so Math.Max makes the size 0.
							FbParameter aParam = aCmnd.Parameters.Add( "@" + colName, FbGetDBType( aConn, aTableName, dc.ColumnName), Math.Max( 0, dc.MaxLength), dc.ColumnName);
							if( isOldParam || (dr != null && dr.RowState == DataRowState.Deleted))	aParam.SourceVersion = DataRowVersion.Original;
							if( isOutParam) aParam.Direction = ParameterDirection.Output;
							// Added rows use the current value and Modified rows use the Current
							// version, or the Original one for an _OLD name. Deleted and Unchanged
							// rows use the Original version, because a deleted row has no current
							// version.
							if( dr != null) aParam.Value = dr.RowState == DataRowState.Added? dr[realColName]: 
								   (dr.RowState == DataRowState.Modified? dr[realColName, isOldParam? DataRowVersion.Original: DataRowVersion.Current]: dr[realColName, DataRowVersion.Original]);
						}
					}
				}
			}
		}
		string AdjustCommand( string cmnd) {
			// Strips square brackets from identifiers, so "[Order]" becomes "Order".
			return cmnd.Replace( "[", "").Replace( "]", "");
		}

		[SecuritySafeCritical]
		public override void UpdateDB(DataTable dt, string aTableName, string[] Commands, object txn, OnRowUpdating updatingEventHandler, OnRowUpdated updatedEventHandler) {
			if( dt == null) return;

			// updating already started txn is present
			FbTransaction aTxn = txn as FbTransaction;
			bool OwnTxn = aTxn == null;
			FbTransaction fbTxn = null;
			FbConnection dbConn = null;
			try {
				if( OwnTxn) {
					dbConn = new FbConnection( conString);
					dbConn.Open();
					fbTxn = dbConn.BeginTransaction();
				} else {
					fbTxn = txn as FbTransaction;
					dbConn = fbTxn.Connection;
				}
				FbDataAdapter aDataAdapter = new FbDataAdapter();
				try {
					if( Commands[0] != "") {
						aDataAdapter.InsertCommand = new FbCommand( AdjustCommand( Commands[0]), dbConn, fbTxn);
						// dr is null here, so parameters carry only source columns and the adapter
						// fills their values for each row it sends.
						SetCommandParameters( dbConn, dt, aTableName, aDataAdapter.InsertCommand, null);
					}
					if( Commands[1] != "") {
						aDataAdapter.UpdateCommand = new FbCommand( AdjustCommand( Commands[1]), dbConn, fbTxn);
						SetCommandParameters( dbConn, dt, aTableName, aDataAdapter.UpdateCommand, null);
					}
					if( Commands[2] != "") {
						aDataAdapter.DeleteCommand = new FbCommand( AdjustCommand( Commands[2]), dbConn, fbTxn);
						SetCommandParameters( dbConn, dt, aTableName, aDataAdapter.DeleteCommand, null);
					}

					aDataAdapter.RowUpdated += sda_RowUpdated;
					aDataAdapter.RowUpdating += sda_RowUpdating;
					// These fields are read by the row event handlers, so UpdateDB must not
					// overlap with another UpdateDB on the same instance.
					m_OnRowUpdating = updatingEventHandler;
					m_OnRowUpdated = updatedEventHandler;
					m_UpdateDbTxn = fbTxn;
					aDataAdapter.Update( dt);
				} finally {
					// Clearing the fields and events in finally keeps later adapter calls from
					// reaching this call's handlers or transaction.
					m_UpdateDbTxn = null;
					aDataAdapter.RowUpdated -= sda_RowUpdated;
					aDataAdapter.RowUpdating -= sda_RowUpdating;
					m_OnRowUpdating = null;
					m_OnRowUpdated = null;
					aDataAdapter.Dispose();
    			}
				if( OwnTxn) fbTxn.Commit();
			} catch {
				if( OwnTxn && fbTxn != null) fbTxn.Rollback();
				throw;
			} finally {
				if( OwnTxn)  dbConn.Close();
			}
		}
		void sda_RowUpdating( object sender, FbRowUpdatingEventArgs e) {
			if( m_OnRowUpdating != null) m_OnRowUpdating( e, m_UpdateDbTxn);
		}

		void sda_RowUpdated( object sender, FbRowUpdatedEventArgs e) {
			// A delete that matched no row is skipped, so the adapter does not raise a concurrency
			// error for a row that is already gone; the caller's handler still runs afterwards.
			if( e.RecordsAffected == 0) {
				if( e.StatementType == StatementType.Delete) e.Status = UpdateStatus.SkipCurrentRow;
			}
			if( m_OnRowUpdated != null) m_OnRowUpdated( e, m_UpdateDbTxn);
		}

		public override bool DBExists( string dbName) {
			ilLIB.ThrowExceptionSNH("DBExists should not be called");
			return File.Exists( dbName);
		}

		[SecuritySafeCritical]
		public override object StartTransaction() {
			// The new connection stays open for the life of the transaction; CommitTransaction or
			// RollbackTransaction closes it.
			FbConnection aConn = new FbConnection( conString);
			aConn.Open();
			return aConn.BeginTransaction();
		}

		[SecuritySafeCritical]
		public override void CommitTransaction( object txn) {
			if( txn != null) {
				// The connection is taken from the transaction before Commit and closed after it,
				// ending the connection that StartTransaction opened.
				FbConnection aConn = (txn as FbTransaction).Connection;
				(txn as FbTransaction).Commit();
				aConn.Close();
			}
		}

		[SecuritySafeCritical]
		public override void RollbackTransaction( object txn) {
			if( txn != null) {
				FbConnection aConn = (txn as FbTransaction).Connection;
				(txn as FbTransaction).Rollback();
				aConn.Close();
			}
		}

		string SQLError( FbException e) {
			// Starts with the resource message, the error code and the message, then adds each
			// entry of Errors on its own line.
			string message = string.Format( ILStandardLIB.ilStandardLIB.RsrcMngr.rsrcGetMessage( "ErrorConnectingToDB") + " ({0})\n({1})\n", e.ErrorCode, e.Message);
			for( int i = 0; i < e.Errors.Count; i++) message += e.Errors.ToArray()[i].ToString() + "\n";
			return message;
		}

		string AdjustScript( string scriptStr, ref Dictionary<string, Guid> guidPrms, ref Dictionary<string, string> textPrms) {
			// Adjust script, convert guid strings to parameter
			int iPrm = 0;
			// A doubled quote inside a literal leaves an empty piece between two pieces of the
			// literal; they are joined back around one quote. Quoted text is never kept inline.
			string[] strs = scriptStr.Trim().Split( '\'');
			for( int i = 0; i < strs.Length; i++) {
				// Odd indexes, meaning pieces 1, 3 and 5, are the text between quotes.
				if( ((i + 1) % 2) == 0) {
					int j = i;
					for( ; j + 2 < strs.Length && strs[j + 1] == ""; j += 2) {
						strs[i] += "'" + strs[j + 2];
						strs[j + 1] = strs[j + 2] = "";
					}
					if( ilLIB.IsGuid( strs[i])) { //guid
						if( guidPrms == null) guidPrms =  new Dictionary<string, Guid>();
						// One counter serves both kinds, so every parameter name is unique within
						// the script.
						iPrm++;
						string prmName = "@prm" + iPrm.ToString();
						guidPrms.Add( prmName, new Guid( strs[i]));
						strs[i] = prmName;
					} else { // text
						if( textPrms == null) textPrms = new Dictionary<string, string>(); 
						iPrm++;
						string prmName = "@prm" + iPrm.ToString();
						textPrms.Add( prmName, strs[i]);
						strs[i] = prmName;
					}
					// j is odd, so the loop's increment moves on to the next piece outside quotes.
					i = j;
				}
			}
			return string.Join( "", strs);
		}

		void AddParameters( FbCommand ucmnd, Dictionary<string, Guid> guidPrms, Dictionary<string, string> textPrms) {
			if( guidPrms != null) {
				foreach( var prmValue in guidPrms) {
					// GUIDs are bound as 16-byte Char, matching the char(16) octets column that
					// ColumnSpec emits for ctGuid.
					ucmnd.Parameters.Add( prmValue.Key, FbDbType.Char, 16).Value = prmValue.Value;
				}
			}
			if( textPrms != null) {
				foreach( var prmValue in textPrms) {
					ucmnd.Parameters.Add( prmValue.Key, FbDbType.VarChar, 0).Value = prmValue.Value;
				}
			}
		}

		FbCommand GetCommand( string ScriptStr, FbConnection aConn, FbTransaction trans = null) {
			Dictionary<string, Guid> guidPrms = null;
			Dictionary<string, string> textPrms = null;

			FbCommand ucmnd = new FbCommand( AdjustScript( ScriptStr, ref guidPrms, ref textPrms), aConn, trans);
			AddParameters( ucmnd, guidPrms, textPrms);
			return ucmnd;
		}

		public override void SetColumnTextSize( DataTable dt) {
			if( dt == null) return;
			foreach( DataColumn dc in dt.Columns) {
				if( dc.DataType == Type.GetType("System.String")) {
					// Math.Min leaves an unlimited MaxLength of -1 as -1 and caps any larger
					// length at 4000.
					dc.MaxLength = Math.Min( dc.MaxLength, 4000);
				}
			}
		}

		public override string ColumnSpec( DBTableColumn clmn) {
			// Identity columns are always NOT NULL. An Int32 column "Qty" with NotNull and
			// DefaultStr "DEFAULT 0" gives "Qty integer DEFAULT 0 NOT NULL"; GUID, binary and date
			// columns take no default.
			string notNullStr = (clmn.NotNull || clmn.Identity)? "NOT NULL" : "";
			switch( clmn.Tp) {
				case DBTableColumnType.ctTextUnicode:
					// MaxSize picks an unbounded text BLOB; otherwise the column is a VARCHAR of
					// Size characters in UNICODE_FSS.
					return clmn.MaxSize? 
						string.Format( "{0} BLOB SUB_TYPE TEXT {2} {1}", clmn.Name, notNullStr, clmn.DefaultStr):
						string.Format( "{0} VARCHAR({1}) CHARACTER SET UNICODE_FSS {2} {3}", clmn.Name, clmn.Size, clmn.DefaultStr, notNullStr);

				case DBTableColumnType.ctInt16:
					return string.Format( "{0} smallint {2} {1}", clmn.Name, notNullStr, clmn.DefaultStr);
				case DBTableColumnType.ctInt32:
					return string.Format( "{0} integer {2} {1}", clmn.Name, notNullStr, clmn.DefaultStr);
				case DBTableColumnType.ctDouble:
					return string.Format( "{0} DOUBLE PRECISION {2} {1}", clmn.Name, notNullStr, clmn.DefaultStr);
				case DBTableColumnType.ctGuid:
					return string.Format( "{0} char(16) character set octets {1}", clmn.Name, notNullStr);

				case DBTableColumnType.ctBinary:
					return string.Format( "{0} BLOB {1}", clmn.Name, notNullStr);
				case DBTableColumnType.ctDateTime:
					return string.Format( "{0} TIMESTAMP {1}", clmn.Name, notNullStr);
			}
			ilLIB.ThrowExceptionSNH( "ColumnSpec type not defined");
			return null;
		}

		public override string GetTableName( string tableName) {
			// Table and column names are passed through unchanged and unquoted.
			return tableName;
		}
		public override string GetItemName( string clmnName) {
			return clmnName;
		}

		public override void DropColumn( string tableName, string columnName) {
			// Runs as a separate ExecScript on its own connection.
			ExecScript( string.Format( "Alter Table {0} Drop {1}", tableName, columnName));
		}

		public override void PrepareIdentityField( string tableName, string fieldName) {
			// For table Orders and field Id this creates generator Orders_Id and trigger
			// Orders_Before. The generator is created first because the trigger refers to it.
			string stmt = string.Format( "CREATE GENERATOR {0}_{1}", tableName, fieldName);
			ExecScript( stmt);

			// The trigger fills the field only when the inserted value is NULL, so explicit values
			// are kept.
			stmt = string.Format( "CREATE TRIGGER {0}_Before FOR {0} BEFORE INSERT AS BEGIN   IF(NEW.{1} IS NULL)     THEN NEW.{1} = GEN_ID({0}_{1}, 1); END", 
				tableName, fieldName);
			ExecScript( stmt);
		}

		public override void DropConstraint( string tableName, string constraintName) {
			string stmt = "ALTER TABLE " + tableName + " DROP CONSTRAINT " + constraintName;
			ExecScript( stmt);
		}

		public override void AddPrimaryKey( string tableName, string constraintName, string fieldNames) {
			// fieldNames is inserted as given, so several fields must already be comma-separated.
			string stmt = "ALTER TABLE " + tableName + " ADD CONSTRAINT " + constraintName + " PRIMARY KEY(" + fieldNames + ")";
			ExecScript( stmt);
		}
	}
}
