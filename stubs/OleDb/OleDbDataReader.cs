// Stand-in for the Access OLE DB provider: System.Data.OleDb's data reader over a SQLite reader.
namespace System.Data.OleDb
{
    using System;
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
        public object this[string name]
        {
            get
            {
                foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
                    for (int i = 0; i < reader.FieldCount; i++)
                        if (string.Equals(reader.GetName(i), name, comparison))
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
