/*
 * Exception that carries its message plus a LogException flag, which is set in the constructor.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using FirebirdSql.Data.FirebirdClient;
using ILStandardLIB;

namespace EvroLia
{
    public class toException : System.Exception
    {
        public toException(string aMessage, bool logException) : base(aMessage)
        {
            LogException = logException;
        }

        /// <summary>
        /// The public setter lets code change the flag after the exception is created.
        /// </summary>
        public bool LogException { get; set; }
    }
}
