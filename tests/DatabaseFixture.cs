namespace SOLMEREN.Tests
{
    using System;
    using System.Configuration;
    using System.Data.Common;
    using System.Data.OleDb;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using Microsoft.Data.Sqlite;
    using SOLMEREN.Database;
    using Xunit;

    /// <summary>
    /// A fresh database from db/schema.sql at the "db" connection string's Data Source, with the
    /// rows every part shares, and the geocoder stand-in on a free port behind the HTTP proxy.
    /// </summary>
    public class DatabaseFixture : IDisposable
    {
        /// <summary>The "db" connection string's Data Source: the test database's file.</summary>
        public static readonly string DatabaseFile = (string)new DbConnectionStringBuilder { ConnectionString = ConfigurationManager.ConnectionStrings["db"].ConnectionString }["Data Source"];

        private readonly Process geocoder;

        public DatabaseFixture()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "db", "schema.sql")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));

            File.Delete(DatabaseFile);
            using (SqliteConnection schema = new SqliteConnection("Data Source=" + DatabaseFile + ";Pooling=False"))
            {
                schema.Open();
                SqliteCommand create = schema.CreateCommand();
                create.CommandText = File.ReadAllText(Path.Combine(root, "db", "schema.sql"));
                create.ExecuteNonQuery();
            }
            Exec("insert into tabZIP values ('62701', 'Springfield', 'IL'), ('90210', 'Beverly Hills', 'CA'), ('00001', 'Nowhere', 'ZZ')");
            Exec("insert into tabCAT values ('WASHER', 'LAUNDRY'), ('DRYER', 'LAUNDRY'), ('OVEN', 'COOKING')");
            Exec("insert into tabWORKERS values ('AB', -1), ('CD', -1), ('EF', 0)");

            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            geocoder = Process.Start(new ProcessStartInfo("node", "server.js " + port)
            {
                WorkingDirectory = Path.Combine(root, "stubs", "geocode"),
                RedirectStandardOutput = true,
            });
            geocoder.StandardOutput.ReadLine();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        /// <summary>Runs SQL on the library's own connection, values bound to its ? markers in order.</summary>
        public static void Exec(string sql, params object[] values)
        {
            Command(sql, values).ExecuteNonQuery();
        }

        /// <summary>An address CODE at "CODE Main St" in that ZIP, with or without coordinates.</summary>
        public static void Address(long code, string zip, string latitude = null, string longitude = null)
        {
            Exec("insert into tabADDRESS (CODE, ADDR, ZIP, LATITUDE, LONGITUDE) values (?, ?, ?, ?, ?)", code, code + " Main St", zip, latitude, longitude);
        }

        /// <summary>The first value the query gives, or null.</summary>
        public static object Scalar(string sql, params object[] values)
        {
            OleDbDataReader reader = Command(sql, values).ExecuteReader();
            object result = reader.Read() ? reader[0] : null;
            reader.Close();
            return result;
        }

        private static OleDbCommand Command(string sql, object[] values)
        {
            OleDbCommand command = new OleDbCommand(sql, DataBaseConnection.MyConn);
            foreach (object value in values)
                command.Parameters.AddWithValue("?", value);
            return command;
        }

        public void Dispose()
        {
            geocoder.Kill();
            geocoder.Dispose();
        }
    }

    [CollectionDefinition("db")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
