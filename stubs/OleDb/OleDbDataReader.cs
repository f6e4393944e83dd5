// Stand-in for the Access OLE DB provider: System.Data.OleDb's data reader over a SQLite reader.
namespace System.Data.OleDb
{
    using System;
    using System.Text.RegularExpressions;
    using Microsoft.Data.Sqlite;

    public class OleDbDataReader
    {
        private readonly SqliteDataReader reader;
        private readonly OleDbConnection closeWith;

        internal OleDbDataReader(SqliteDataReader reader, OleDbConnection closeWith)
        {
            this.reader = reader;
            this.closeWith = closeWith;
        }

        public object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        // A column is found by its exact name first, then ignoring case; the first of a name wins.
        // SQLite names a column that a parenthesized join repeats NAME:1; Access names it NAME.
        public object this[string name]
        {
            get
            {
                foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
                    for (int i = 0; i < reader.FieldCount; i++)
                        if (string.Equals(Regex.Replace(reader.GetName(i), ":[0-9]+$", ""), name, comparison))
                            return GetValue(i);
                throw new IndexOutOfRangeException(name);
            }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public object GetValue(int ordinal)
        {
            return reader.IsDBNull(ordinal) ? DBNull.Value : reader.GetValue(ordinal);
        }

        public void Close()
        {
            reader.Close();
            if (closeWith != null)
                closeWith.Close();
        }
    }
}
