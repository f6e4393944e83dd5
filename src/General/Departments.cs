namespace SOLMEREN.General
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using SOLMEREN.Database;

    /// <summary>
    /// This class handles the returning of the different department names. We use this for various things currently just providing the department names
    /// </summary>
    public static class Departments
    {
        /// <summary>
        /// This method returns the names of the deparments.
        /// </summary>
        /// <returns></returns>
        public static List<string> getDepartmentList()
        {
            List<string> list = new List<string>();
            // Departments are read from the category table, and DISTINCT drops the repeats that
            // several categories would give.
            string queryString = "SELECT DISTINCT [DEPARTMENT] FROM tabCAT";
            try
            {
                OleDbCommand command = new OleDbCommand(queryString, DataBaseConnection.MyConn);
                OleDbDataReader reader = command.ExecuteReader();
                // "*" is always the first entry, even for an empty table. It is only added once
                // the query has run.
                list.Add("*");
                while (reader.Read())
                    list.Add(reader[0].ToString());
                reader.Close();
            }
            catch (Exception)
            {
                throw;
            }

            return list;
        }
    }
}
