namespace SOLMEREN.General
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using SOLMEREN.Database;
    /// <summary>
    /// This class handles the returning of the different categories. It is used for various purposes currently just to provide the list of categories.
    /// </summary>
    public static class Categories
    {
        /// <summary>
        /// The returns the list of categories
        /// </summary>
        /// <returns></returns>
        public static List<string> getListOfCategories()
        {
            List<string> cat = new List<string>();
            // DISTINCT keeps duplicate category names out of the list.
            string queryString = "SELECT DISTINCT [CAT] FROM tabCAT";
            try
            {
                OleDbCommand command = new OleDbCommand(queryString, DataBaseConnection.MyConn);
                OleDbDataReader reader = command.ExecuteReader();
                // "*" is always the first entry, even for an empty table. It is only added once
                // the query has run.
                cat.Add("*");
                while (reader.Read())
                    cat.Add(reader[0].ToString());
                reader.Close();
            }
            catch (Exception)
            {
                throw;
            }

            return cat;
        }
    }
}
