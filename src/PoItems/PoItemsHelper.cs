/*
 * Reads the parts recorded against one work order from tabPOitem into a list of Part objects. It
 * filters on PORDTYPE 'WO', and ORDFOR equal to the given number. It reads from the shared
 * Database.DataBaseConnection.MyConn connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;


namespace SOLMEREN.PoItems
{
    public class PoItemsHelper
    {
        public static List<Part> getWOParts(long woNum)
        {
            List<Part> myListOfParts = new List<Part>();
            // woNum is a long, so the concatenation puts only digits into the SQL text.
            string sqlString = "select DESC, PART, INDATE, STATE, LOC from tabPOitem where PORDTYPE = 'WO' and ORDFOR = "+woNum;
            OleDbCommand myCommand = new OleDbCommand(sqlString, Database.DataBaseConnection.MyConn);
            OleDbDataReader myReader = myCommand.ExecuteReader();
            while(myReader.Read())
            {
                Part myPart =new Part();
                // A part not yet in has no INDATE and keeps dInDate unset (DateTime.MinValue).
                if (!Convert.IsDBNull(myReader["INDATE"]))
                    myPart.dInDate = Convert.ToDateTime(myReader["INDATE"]);
                // A NULL column read through ToString gives an empty string, so these fields are
                // never null.
                myPart.sPartDescription = myReader["DESC"].ToString();
                myPart.sPartLocation = myReader["LOC"].ToString();
                myPart.sPartNumber = myReader["PART"].ToString();
                myPart.sState = myReader["STATE"].ToString();
                myListOfParts.Add(myPart);
            }
            myReader.Close();
            return myListOfParts;
        }
    }
}
