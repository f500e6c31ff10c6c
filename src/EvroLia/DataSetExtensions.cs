/*
 * Reports whether any table of a DataSet, apart from the named ones, has a modified row.
 */
using System;
using System.Data;

namespace EvroLia
{
    public static class DataSetExtensions
    {
        public static bool IsModified(this DataSet ds, string tables2ignore = null)
        {
            if (ds == null) return false;
            // Wrapping in semicolons matches whole names only: with A;B, table B is ignored but AB
            // is still checked.
            if (!string.IsNullOrEmpty(tables2ignore)) tables2ignore = ";" + tables2ignore + ";";

            foreach (DataTable dt in ds.Tables)
                if (string.IsNullOrEmpty(tables2ignore) || tables2ignore.IndexOf(";" + dt.TableName + ";") < 0)
                    if (dt.IsModified()) return true;

            return false;
        }
    }
}
