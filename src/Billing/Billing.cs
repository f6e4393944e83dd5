namespace SOLMEREN.Billing
{
    using System;
    using System.Data.OleDb;
    using System.Linq;
    using SOLMEREN.Database;

    /// <summary>
    /// This is the data portion of the billing code
    /// this queries the datafile for our home grown billing system
    /// </summary>
    public class Billing : IBilling
    {
        /// <summary>
        /// This booger straight queries the file.
        /// I dont much like this, but because of how the stupid internals
        /// to this code, its necessary to access via the invoice rather than
        /// the key.
        /// I wouldnt much call this a good return value.
        /// </summary>
        /// <param name="invoice">Invoice of the actual item to request</param>
        /// <returns>the actual data</returns>
        public static OleDbDataReader getBillingInfo(long invoice)
        {
            // OLE DB ignores parameter names and binds by position, so each "?" takes the next
            // added parameter; the long invoice is sent as Decimal.
            string Query_str = "select * from tabBilling where invoice = ?";
            OleDbCommand cmmd = new OleDbCommand(Query_str, DataBaseConnection.MyConn);
            cmmd.Parameters.Add("?", OleDbType.Decimal).Value = invoice;
            // The reader comes back open on the shared connection, so the caller owns it and must
            // close it.
            OleDbDataReader bill = cmmd.ExecuteReader();
            return bill;
        }
    }
}
