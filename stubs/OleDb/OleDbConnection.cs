// Stand-in for the Access OLE DB provider: System.Data.OleDb's connection, handing the work to
// SQLite through Microsoft.Data.Sqlite. The connection string's Data Source names the SQLite file;
// its Provider is ignored.
namespace System.Data.OleDb
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using Microsoft.Data.Sqlite;

    public class OleDbConnection
    {
        internal SqliteConnection Sqlite;

        public string ConnectionString { get; set; }

        public ConnectionState State
        {
            get { return Sqlite == null ? ConnectionState.Closed : Sqlite.State; }
        }

        public void Open()
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            // As with an Access file, a database that is not there fails to open.
            SqliteConnectionStringBuilder target = new SqliteConnectionStringBuilder { DataSource = (string)given["Data Source"], Mode = SqliteOpenMode.ReadWrite };
            Sqlite = new SqliteConnection(target.ToString());
            Sqlite.Open();
            // The Access functions the project's queries use. Yes/no values are -1 and 0, as in Access.
            Sqlite.CreateFunction(AccessSql.IsNullFunction, (object value) => IsNull(value) ? -1 : 0);
            Sqlite.CreateFunction("DateDiff", (string interval, object from, object to) =>
                IsNull(from) || IsNull(to) ? null : (object)(long)(ToDate(to).Date - ToDate(from).Date).TotalDays);
            Sqlite.CreateFunction("Now", () => DateTime.Now.ToString(AccessSql.StoredDate, CultureInfo.InvariantCulture), false);
            Sqlite.CreateFunction("Format", (object value, string format) =>
                IsNull(value) ? null : ToDate(value).ToString(format.Replace("mm", "MM"), CultureInfo.InvariantCulture));
        }

        public void Close()
        {
            if (Sqlite != null)
                Sqlite.Close();
        }

        private static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        private static DateTime ToDate(object value)
        {
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }
    }
}
