namespace SOLMEREN.Database
{
    using System;
    using System.Data;
    using System.Configuration;
    using System.Data.OleDb;

    /// <summary>
    /// This is a singleton which should be shared amongst all pieces so that we have a single database connection.
    /// </summary>
    public static class DataBaseConnection
    {
        #region static fields

        private static OleDbConnection conn;
        #endregion

        #region static properties

        public static OleDbConnection MyConn
        {
            get
            {
                // The connection is created and opened on first use. Once open, every later caller
                // gets this same instance for the life of the process; one that failed to open is
                // not kept, so the next caller opens a new one.
                if (conn == null)
                {
                    conn = new OleDbConnection();
                    // Requires a connection string named "db" in the application configuration.
                    conn.ConnectionString = ConfigurationManager.ConnectionStrings["db"].ConnectionString;
                    try
                    {
                        conn.Open();
                        // A connection still closed after Open is treated the same as a failed
                        // Open.
                        if (conn.State == ConnectionState.Closed)
                            throw new Exception();
                    }
                    catch (Exception ex)
                    {
                        conn = null;
                        // Callers see one exception type for any open failure, with the original
                        // kept as the inner exception.
                        throw new DatabaseConnectionException(ex.Message, ex);
                    }
                }
                return conn;
            }
        }
        #endregion
    }
}
