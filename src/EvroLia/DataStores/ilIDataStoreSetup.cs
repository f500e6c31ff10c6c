/*
 * Holds column and key descriptions as plain data; a column turns its nullability and default into
 * SQL fragments through NullStr and DefaultStr, while DBTableKey only carries a key's table, name,
 * flags and column names.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace EvroLia.DataStores
{
    public class DBTableColumn
    {
        public string TableName { get; set; }

        public DBTableColumnType Tp { get; set; }

        public bool Identity { get; set; }

        public string Name { get; set; }
        public int Size { get; set; }
        public bool MaxSize { get; set; }

        public bool NotNull { get; set; }
        public string DefaultValue { get; set; }

        public DBTableColumn()
        {
            TableName = "";
            Tp = DBTableColumnType.ctNone;
            Identity = false;
            Name = "";
            Size = 0;
            MaxSize = false;
            NotNull = false;
            DefaultValue = null;
        }

        /// <summary>
        /// Decides whether DefaultStr quotes the default; every other type, ctNone included, gets
        /// it verbatim.
        /// </summary>
        private bool DefaultIsString
        {
            get
            {
                return Tp == DBTableColumnType.ctTextASCII || Tp == DBTableColumnType.ctTextUnicode || Tp == DBTableColumnType.ctVarchar || Tp == DBTableColumnType.ctGuid;
            }
        }

        public string NullStr
        {
            get
            {
                return NotNull ? "NOT NULL" : "NULL";
            }
        }

        public string DefaultStr
        {
            get
            {
                if (DefaultValue == null)
                {
                    return "";
                }

                // Inner quotes are doubled: "O'Neil" on a ctVarchar column gives DEFAULT
                // 'O''Neil', "0" on a non-text type gives DEFAULT 0, and a null DefaultValue gives
                // no clause at all.
                return "DEFAULT " + (DefaultIsString ? "'" + DefaultValue.Replace("'", "''") + "'" : DefaultValue);
            }
        }

    }

    public class DBTableKey
    {
        public string TableName { get; set; }
        public string KeyName { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsUnique { get; set; }

        /// <summary>
        /// Null until assigned, as no constructor creates it.
        /// </summary>
        public List<string> Clmns { get; set; }
   
    }
}
