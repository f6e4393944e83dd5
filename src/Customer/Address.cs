/*
 * Loads one customer address by its CODE through the shared connection in the constructor, taking
 * the first matching row.
 */
namespace SOLMEREN.Customer
{
    using System;
    using System.Data.OleDb;
    using SOLMEREN.Database;

    /// <summary>
    /// A customer address as stored in tabADDRESS, with the City and State of its ZIP from tabZIP.
    /// </summary>
    public class Address
    {
        public string CustAddress;
        public string City;
        public string State;
        public string ZipCode;

        public Address(long code)
        {
            // LEFT JOIN keeps an address whose ZIP is missing from tabZIP. City and State then
            // come back as DBNull, which ToString turns into "".
            string Query_str = "SELECT tabADDRESS.ADDR, tabADDRESS.ZIP, tabZIP.CITY, tabZIP.STATE FROM tabADDRESS LEFT JOIN tabZIP ON tabADDRESS.ZIP = tabZIP.ZIPCODE WHERE tabADDRESS.CODE = ?";
            OleDbCommand cmmd = new OleDbCommand(Query_str, DataBaseConnection.MyConn);
            cmmd.Parameters.Add("?", OleDbType.Decimal).Value = code;
            OleDbDataReader reader = cmmd.ExecuteReader();
            // When no row matches, all four fields stay null.
            if (reader.Read())
            {
                CustAddress = reader["ADDR"].ToString();
                ZipCode = reader["ZIP"].ToString();
                City = reader["CITY"].ToString();
                State = reader["STATE"].ToString();
            }
            reader.Close();
        }
    }
}
