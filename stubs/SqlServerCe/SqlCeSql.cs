// Stand-in for System.Data.SqlServerCe (SQL Server Compact): turns the SQL Server Compact text this project sends into SQLite's.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
  internal static class SqlCeSql
  {
    private const string UserTables = "sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\'";

    // INFORMATION_SCHEMA views answered from SQLite's catalogue; DATA_TYPE is the declared type's name without its size.
    private static readonly Dictionary<string, string> Views = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { "VIEWS", "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'view')" },
      { "COLUMNS", "(SELECT TABLE_NAME, COLUMN_NAME, CASE t WHEN 'integer' THEN 'int' ELSE t END AS DATA_TYPE" +
        " FROM (SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, lower(trim(substr(p.type, 1, instr(p.type || '(', '(') - 1))) AS t" +
        " FROM (SELECT name FROM " + UserTables + ") m, pragma_table_info(m.name) p))" },
    };

    private static readonly Regex InfoSchema = new Regex(@"INFORMATION_SCHEMA\s*\.\s*\[?(\w+)\]?", RegexOptions.IgnoreCase);
    private static readonly Regex Ddl = new Regex(@"\b(CREATE|ALTER)\s+TABLE\b", RegexOptions.IgnoreCase);
    // [nvarchar](50) would keep its brackets in SQLite's declared type, so type names lose them.
    private static readonly Regex BracketType = new Regex(@"(?<=[\w\]]\s+)\[(nvarchar|ntext|int|smallint|float|datetime|uniqueidentifier|image)\]", RegexOptions.IgnoreCase);
    private static readonly Regex Identity = new Regex(@"\bint\s+([^,]*?)\s*\bIDENTITY\b(\s*\(\s*\d+\s*,\s*\d+\s*\))?", RegexOptions.IgnoreCase);
    private static readonly Regex PrimaryKey = new Regex(@"ALTER\s+TABLE\s+(\S+)\s+ADD\s+CONSTRAINT\s+(\S+)\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase);
    // String literals are matched whole so that an N inside one stays; N'text' loses its N.
    private static readonly Regex UnicodeLiteral = new Regex(@"'(?:[^']|'')*'|(?<!\w)[Nn](?=')");

    internal static string Translate(string sql)
    {
      if (string.IsNullOrEmpty(sql)) return sql;
      sql = InfoSchema.Replace(sql, m => Views.TryGetValue(m.Groups[1].Value, out string view) ? view : m.Value);
      sql = UnicodeLiteral.Replace(sql, m => m.Value[0] == '\'' ? m.Value : "");
      if (Ddl.IsMatch(sql))
      {
        sql = BracketType.Replace(sql, "$1");
        // An IDENTITY int becomes SQLite's auto-numbered rowid key.
        sql = Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT $1");
        // SQLite cannot add a constraint to a table; a unique index keeps the key's rule.
        sql = PrimaryKey.Replace(sql, "CREATE UNIQUE INDEX $2 ON $1 ");
      }
      return sql;
    }
  }
}
