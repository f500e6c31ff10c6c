// Stand-in for System.Data.SqlServerCe (SQL Server Compact, Windows only, not served): only what this project calls, handing the work on to SQLite through Mono.Data.Sqlite.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
  public enum CommitMode { Immediate }

  public enum RepairOption { RecoverCorruptedRows }

  public class SqlCeException : DbException
  {
    public SqlCeException(string message, Exception inner = null) : base(message, inner) { }
  }

  internal static class SqlCe
  {
    // "Data Source"/"DataSource" names the file; Password, File Mode, flush interval etc. have no SQLite meaning and are dropped.
    internal static string FileOf(string connectionString)
    {
      DbConnectionStringBuilder b = new DbConnectionStringBuilder { ConnectionString = connectionString };
      object file;
      if (!b.TryGetValue("Data Source", out file)) b.TryGetValue("DataSource", out file);
      return file as string ?? "";
    }

    internal static T Run<T>(Func<T> work)
    {
      try
      {
        return work();
      }
      catch (SqliteException ex)
      {
        throw new SqlCeException(ex.Message, ex);
      }
    }
  }

  public sealed class SqlCeEngine
  {
    private readonly string conString;

    public SqlCeEngine(string connectionString) { conString = connectionString; }

    public void CreateDatabase()
    {
      string file = SqlCe.FileOf(conString);
      if (File.Exists(file)) throw new SqlCeException("The database file already exists. [ File name = " + file + " ]");
      SqliteConnection.CreateFile(file);
    }

    public bool Verify()
    {
      return "ok".Equals(Exec("PRAGMA integrity_check"));
    }

    // SQLite has no row recovery; VACUUM rebuilds the file in place from what it can read.
    public void Repair(string destConnectionString, RepairOption options)
    {
      Exec("VACUUM");
    }

    private object Exec(string sql)
    {
      using (SqlCeConnection conn = new SqlCeConnection(conString))
      {
        conn.Open();
        using (SqlCeCommand cmnd = new SqlCeCommand(sql, conn)) return cmnd.ExecuteScalar();
      }
    }
  }

  public sealed class SqlCeConnection : DbConnection
  {
    internal readonly SqliteConnection Sqlite = new SqliteConnection();
    private string conString;

    public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }

    public override string ConnectionString
    {
      get { return conString; }
      set
      {
        conString = value;
        Sqlite.ConnectionString = new DbConnectionStringBuilder { { "Data Source", SqlCe.FileOf(value) }, { "FailIfMissing", "True" } }.ConnectionString;
      }
    }

    public override string Database { get { return ""; } }
    public override string DataSource { get { return SqlCe.FileOf(conString); } }
    public override string ServerVersion { get { return Sqlite.ServerVersion; } }
    public override ConnectionState State { get { return Sqlite.State; } }

    public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
    public override void Open() { SqlCe.Run(() => { Sqlite.Open(); return 0; }); }
    public override void Close() { Sqlite.Close(); }

    public new SqlCeTransaction BeginTransaction() { return (SqlCeTransaction)BeginDbTransaction(IsolationLevel.Unspecified); }

    /// <summary>
    /// The requested isolation level is ignored, and IsolationLevel always answers ReadCommitted.
    /// SQL Server Compact also accepts RepeatableRead and Serializable.
    /// </summary>
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
      return SqlCe.Run(() => new SqlCeTransaction(this, Sqlite.BeginTransaction()));
    }

    protected override DbCommand CreateDbCommand() { return new SqlCeCommand(null, this); }

    protected override void Dispose(bool disposing)
    {
      if (disposing) Sqlite.Dispose();
      base.Dispose(disposing);
    }
  }

  public sealed class SqlCeTransaction : DbTransaction
  {
    private readonly SqlCeConnection conn;
    internal readonly SqliteTransaction Sqlite;

    internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction transaction)
    {
      conn = connection;
      Sqlite = transaction;
    }

    protected override DbConnection DbConnection { get { return conn; } }
    public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }

    public override void Commit() { SqlCe.Run(() => { Sqlite.Commit(); return 0; }); }
    /// <summary>
    /// mode is ignored, so this commits exactly like Commit(). In SQL Server Compact, Immediate
    /// flushes the commit to the database file at once instead of after the flush interval.
    /// </summary>
    public void Commit(CommitMode mode) { Commit(); }
    public override void Rollback() { SqlCe.Run(() => { Sqlite.Rollback(); return 0; }); }

    protected override void Dispose(bool disposing)
    {
      if (disposing) Sqlite.Dispose();
      base.Dispose(disposing);
    }
  }

  public sealed class SqlCeParameter : DbParameter
  {
    public override DbType DbType { get; set; }
    public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    public override bool IsNullable { get; set; }
    public override string ParameterName { get; set; }
    public override int Size { get; set; }
    public override string SourceColumn { get; set; }
    public override bool SourceColumnNullMapping { get; set; }
    public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
    public override object Value { get; set; }
    public override void ResetDbType() { DbType = DbType.Object; }
  }

  public sealed class SqlCeParameterCollection : DbParameterCollection
  {
    private readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

    // SQLite takes each value's type from the value itself, so the SqlDbType is not kept.
    public SqlCeParameter Add(string parameterName, SqlDbType dbType, int size, string sourceColumn)
    {
      SqlCeParameter prm = new SqlCeParameter { ParameterName = parameterName, Size = size, SourceColumn = sourceColumn };
      items.Add(prm);
      return prm;
    }

    public override int Add(object value) { items.Add((SqlCeParameter)value); return items.Count - 1; }
    public override void AddRange(Array values) { foreach (object value in values) Add(value); }
    public override void Clear() { items.Clear(); }
    public override bool Contains(object value) { return IndexOf(value) >= 0; }
    public override bool Contains(string value) { return IndexOf(value) >= 0; }
    public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
    public override int Count { get { return items.Count; } }
    public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }
    public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    public override int IndexOf(object value) { return items.IndexOf(value as SqlCeParameter); }
    public override int IndexOf(string parameterName) { return items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
    public override void Insert(int index, object value) { items.Insert(index, (SqlCeParameter)value); }
    public override void Remove(object value) { items.Remove(value as SqlCeParameter); }
    public override void RemoveAt(int index) { items.RemoveAt(index); }
    public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
    protected override DbParameter GetParameter(int index) { return items[index]; }
    protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
    protected override void SetParameter(int index, DbParameter value) { items[index] = (SqlCeParameter)value; }
    protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (SqlCeParameter)value; }
  }

  public sealed class SqlCeCommand : DbCommand
  {
    private readonly SqlCeParameterCollection prms = new SqlCeParameterCollection();

    public SqlCeCommand(string commandText, SqlCeConnection connection)
    {
      CommandText = commandText;
      Connection = connection;
    }

    public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction) : this(commandText, connection)
    {
      Transaction = transaction;
    }

    public override string CommandText { get; set; }
    public override int CommandTimeout { get; set; }
    public override CommandType CommandType { get; set; } = CommandType.Text;
    public override bool DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;
    public new SqlCeParameterCollection Parameters { get { return prms; } }
    protected override DbConnection DbConnection { get; set; }
    protected override DbParameterCollection DbParameterCollection { get { return prms; } }
    protected override DbTransaction DbTransaction { get; set; }

    public override void Cancel() { }
    public override void Prepare() { }
    protected override DbParameter CreateDbParameter() { return new SqlCeParameter(); }

    public override int ExecuteNonQuery()
    {
      return SqlCe.Run(() => { using (SqliteCommand cmnd = ToSqlite()) return cmnd.ExecuteNonQuery(); });
    }

    public override object ExecuteScalar()
    {
      return SqlCe.Run(() => { using (SqliteCommand cmnd = ToSqlite()) return cmnd.ExecuteScalar(); });
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return SqlCe.Run(() => ToSqlite().ExecuteReader(behavior));
    }

    private SqliteCommand ToSqlite()
    {
      SqliteCommand cmnd = new SqliteCommand(SqlCeSql.Translate(CommandText), ((SqlCeConnection)Connection).Sqlite);
      if (Transaction != null) cmnd.Transaction = ((SqlCeTransaction)Transaction).Sqlite;
      // Only each parameter's name and value reach SQLite, with a null value sent as DBNull.
      // DbType, Size and Direction are dropped, whereas in SQL Server Compact setting a
      // parameter's DbType also sets its SqlDbType.
      foreach (SqlCeParameter prm in prms) cmnd.Parameters.Add(new SqliteParameter(prm.ParameterName, prm.Value ?? DBNull.Value));
      return cmnd;
    }
  }

  public delegate void SqlCeRowUpdatingEventHandler(object sender, SqlCeRowUpdatingEventArgs e);
  public delegate void SqlCeRowUpdatedEventHandler(object sender, SqlCeRowUpdatedEventArgs e);

  public sealed class SqlCeRowUpdatingEventArgs : RowUpdatingEventArgs
  {
    public SqlCeRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
      : base(row, command, statementType, tableMapping) { }
  }

  public sealed class SqlCeRowUpdatedEventArgs : RowUpdatedEventArgs
  {
    public SqlCeRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
      : base(row, command, statementType, tableMapping) { }
  }

  public sealed class SqlCeDataAdapter : DbDataAdapter
  {
    public SqlCeDataAdapter() { }

    public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
    {
      SelectCommand = new SqlCeCommand(selectCommandText, selectConnection);
    }

    public event SqlCeRowUpdatingEventHandler RowUpdating;
    public event SqlCeRowUpdatedEventHandler RowUpdated;

    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    {
      return new SqlCeRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
    {
      return new SqlCeRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override int Fill(DataTable[] dataTables, IDataReader dataReader, int startRecord, int maxRecords)
    {
      if (dataTables.Length == 1) AddInt32Columns(dataTables[0], dataReader);
      return base.Fill(dataTables, dataReader, startRecord, maxRecords);
    }

    protected override DataTable FillSchema(DataTable dataTable, SchemaType schemaType, IDataReader dataReader)
    {
      AddInt32Columns(dataTable, dataReader);
      return base.FillSchema(dataTable, schemaType, dataReader);
    }

    // SQLite reads its INTEGER (the IDENTITY key) as Int64; SQL Server Compact's int is Int32, so a new table gets its columns first.
    private static void AddInt32Columns(DataTable dataTable, IDataReader dataReader)
    {
      // Columns are added only when the table has none yet, and Fill calls this only for a single
      // table. A table that already has columns keeps Int64 for an INTEGER column. The loop stops
      // at the first name the table already holds.
      if (dataTable.Columns.Count > 0) return;
      for (int i = 0; i < dataReader.FieldCount && !dataTable.Columns.Contains(dataReader.GetName(i)); i++)
        dataTable.Columns.Add(dataReader.GetName(i), dataReader.GetDataTypeName(i) == "INTEGER" ? typeof(int) : dataReader.GetFieldType(i));
    }

    protected override void OnRowUpdating(RowUpdatingEventArgs value) { RowUpdating?.Invoke(this, (SqlCeRowUpdatingEventArgs)value); }
    protected override void OnRowUpdated(RowUpdatedEventArgs value) { RowUpdated?.Invoke(this, (SqlCeRowUpdatedEventArgs)value); }
  }
}
