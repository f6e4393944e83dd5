// Stand-in for the Access OLE DB provider: turns the Access SQL the project sends into SQLite's.
// Text inside quotes and brackets is left alone.
namespace System.Data.OleDb
{
    using System;
    using System.Globalization;
    using System.Text;

    internal static class AccessSql
    {
        internal const string StoredDate = "yyyy-MM-dd HH:mm:ss";

        // ISNULL is an operator in SQLite, so Access's IsNull function goes by this name.
        internal const string IsNullFunction = "AccessIsNull";

        private static readonly string[] accessDates = { "M/d/yyyy", "M/d/yyyy H:m:s", "M/d/yyyy h:m:s tt" };

        internal static string ToSqlite(string sql)
        {
            StringBuilder result = new StringBuilder();
            int marker = 0;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '[')
                {
                    int end = sql.IndexOf(c == '[' ? ']' : '\'', i + 1);
                    result.Append(sql, i, end + 1 - i);
                    i = end + 1;
                }
                else if (c == '"' || c == '#')
                {
                    int end = sql.IndexOf(c, i + 1);
                    string text = sql.Substring(i + 1, end - i - 1);
                    if (c == '#')
                        text = DateTime.ParseExact(text.Trim(), accessDates, CultureInfo.InvariantCulture, DateTimeStyles.None).ToString(StoredDate, CultureInfo.InvariantCulture);
                    result.Append('\'').Append(text.Replace("'", "''")).Append('\'');
                    i = end + 1;
                }
                else if (c == '?')
                {
                    // Markers bind in the order the parameters were added.
                    result.Append("@p").Append(marker++);
                    i++;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
                        i++;
                    // DISTINCTROW is dropped here, so rows come back as a plain SELECT gives them.
                    // Access removes rows that duplicate whole underlying records.
                    string word = sql.Substring(start, i - start);
                    if (word.Equals("True", StringComparison.OrdinalIgnoreCase))
                        result.Append("-1");
                    else if (word.Equals("False", StringComparison.OrdinalIgnoreCase))
                        result.Append('0');
                    else if (word.Equals("IsNull", StringComparison.OrdinalIgnoreCase))
                        result.Append(IsNullFunction);
                    else if (!word.Equals("DISTINCTROW", StringComparison.OrdinalIgnoreCase))
                        result.Append(word);
                }
                else
                {
                    result.Append(c);
                    i++;
                }
            }
            return result.ToString();
        }
    }
}
