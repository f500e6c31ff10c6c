// Declared in System and System.Data: the callers (ObjectDeserializer, DataTableExtensions) import only those.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace System
{
    public static class ilStringExtensions
    {
        /// <summary>A number in the user's format (current culture).</summary>
        public static bool ToDoubleEx(this string s, out double d)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
        }

        public static bool IsEqual(this string s, string other)
        {
            return string.Equals(s, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace System.Data
{
    public static class ilDataRowExtensions
    {
        public static bool IsModified(this DataRow dr)
        {
            return dr.RowState == DataRowState.Added || dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Deleted;
        }

        /// <summary>Columns whose current and original values differ in any of the rows; a missing version counts as DBNull.</summary>
        public static IEnumerable<DataColumn> GetChangedColumns(this IEnumerable<DataRow> rows)
        {
            return rows.SelectMany(dr => dr.Table.Columns.Cast<DataColumn>().Where(c => !Equals(Value(dr, c, DataRowVersion.Original), Value(dr, c, DataRowVersion.Current)))).Distinct();
        }

        static object Value(DataRow dr, DataColumn c, DataRowVersion v)
        {
            return dr.HasVersion(v) ? dr[c, v] : DBNull.Value;
        }
    }
}
