using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvroLia
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Renumera da una posizione una colonna
        /// </summary>
        /// <param name="dt">DataTable da rinumerare</param>
        /// <param name="fieldName">Nome colonna</param>
        /// <param name="startFrom">Posizione di partenza</param>
        public static void Renumber(this DataTable dt, string fieldName, int startFrom = 0)
        {
            // Only current rows are taken, sorted ascending; numbering begins at startFrom + 1,
            // e.g. startFrom 0 gives 1, 2, 3.
            DataRow[] drs = dt.Select(null, string.Format("{0} asc", fieldName), DataViewRowState.CurrentRows);
            int i = startFrom;

            foreach (DataRow dr in drs)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                i++;
                // Writes only differing values so rows already numbered right are not marked
                // modified. A DBNull value here throws.
                if (Convert.ToInt32(dr[fieldName]) != i)
                    dr[fieldName] = i;
            }
        }

        /// <summary>
        /// Restituisce il max di una colonna
        /// </summary>
        /// <param name="dt">DataTable su cui calcolare il max</param>
        /// <param name="fieldName">Nome dei campo</param>
        /// <returns>Il max</returns>
        public static int GetMax(this DataTable dt, string fieldName)
        {
            // Returns the value of the last row in ascending order, or 0 with no current rows.
            DataRow[] drs = dt.Select(null, string.Format("{0} asc", fieldName), DataViewRowState.CurrentRows);
            if (drs.Length > 0)
                return Convert.ToInt32(drs[drs.Length-1][fieldName]);
            
            return 0;
        }

        /// <summary>
        /// cancella le righe nel datatbale che sono state semplicemente cancellate e non segnate come deleted
        /// </summary>
        /// <param name="dt"></param>
        public static void DeleteRows(this DataTable dt)
        {
            int i = 0;

            while (i < dt.Rows.Count)
            {
                if (dt.Rows[i].RowState != DataRowState.Deleted)
                    dt.Rows[i].Delete();
                else i++;
            }
        }

        public static IEnumerable<DataColumn> GetChangedColumns(this DataTable table)
        {
            // GetChanges returns null when nothing changed, and this call then throws.
            return table.GetChanges().Rows.Cast<DataRow>().GetChangedColumns();
        }

        public static bool IsModified(this DataTable dt)
        {
            foreach (DataRow dr in dt.Rows)
                if (dr.IsModified())
                    return true;

            return false;
        }
    }
}
