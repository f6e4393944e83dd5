namespace SOLMEREN.Billing
{
    using System;
    using System.Data.OleDb;
    using System.Linq;
    using System.Text;
    using SOLMEREN.Database;

    public class BillingHelper
    {
        /// <summary>
        /// This is a way to extract the data from the bill in the table.
        /// Im not sure why this happens, but its what we have.
        /// </summary>
        /// <param name="invoice">number of the invoice we are looking at here</param>
        /// <returns>A concatenated string containing the bill code for the invoice</returns>
        public static string getBillCode(long invoice)
        {

            StringBuilder code = new StringBuilder();

            // Null codes are filtered in the query, so every row read adds text.
            string Query_str = "select CODE from tabBilling where CODE is not null and invoice = ?";
            OleDbCommand cmmd = new OleDbCommand(Query_str, DataBaseConnection.MyConn);
            cmmd.Parameters.Add("?", OleDbType.Decimal).Value = invoice;
            OleDbDataReader bill = cmmd.ExecuteReader();
            while (bill.Read())
            {
                // Codes are joined with no separator, so rows "A1" and "B2" give "A1B2". No
                // matching rows give an empty string.
                code.Append(bill["CODE"].ToString());

            }
            bill.Close();

            return code.ToString();
        }
    }
}
