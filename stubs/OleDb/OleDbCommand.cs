// Stand-in for the Access OLE DB provider: System.Data.OleDb's command and its parameters, run on
// SQLite through Microsoft.Data.Sqlite.
namespace System.Data.OleDb
{
    using System.Collections.Generic;
    using System.Data;
    using Microsoft.Data.Sqlite;

    /// <summary>
    /// This stub defines only Decimal. System.Data.OleDb's OleDbType has many more members.
    /// </summary>
    public enum OleDbType
    {
        Decimal = 14
    }

    public class OleDbParameter
    {
        public object Value { get; set; }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();

        // OLE DB binds by position, so the name and type are not needed to bind the value.
        public OleDbParameter Add(string name, OleDbType type)
        {
            OleDbParameter parameter = new OleDbParameter();
            Items.Add(parameter);
            return parameter;
        }

        public OleDbParameter AddWithValue(string name, object value)
        {
            OleDbParameter parameter = new OleDbParameter { Value = value };
            Items.Add(parameter);
            return parameter;
        }
    }

    public class OleDbCommand
    {
        public OleDbCommand()
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public OleDbConnection Connection { get; set; }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        /// <summary>
        /// Only CloseConnection is acted on here. Other behaviors, such as SingleRow or SchemaOnly,
        /// are ignored, unlike in System.Data.OleDb.
        /// </summary>
        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader(), behavior == CommandBehavior.CloseConnection ? Connection : null);
        }

        public int ExecuteNonQuery()
        {
            return ToSqlite().ExecuteNonQuery();
        }

        private SqliteCommand ToSqlite()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            SqliteCommand command = Connection.Sqlite.CreateCommand();
            command.CommandText = AccessSql.ToSqlite(CommandText);
            for (int i = 0; i < Parameters.Items.Count; i++)
                command.Parameters.AddWithValue("@p" + i, Parameters.Items[i].Value ?? DBNull.Value);
            return command;
        }
    }
}
