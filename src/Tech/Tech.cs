/*
 * Lists the initials of workers marked ACTIVE in tabWORKERS, read over the shared connection. A
 * "*" entry comes first in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLMEREN.Tech
{
    public static class Tech
    {
        public static List<string> getListOfTechInitials()
        {
            List<string> myTechList = new List<string>();
            string sqlCommand = "select INITIALS from tabWORKERS where ACTIVE = true";
            try{
                System.Data.OleDb.OleDbConnection myConn = Database.DataBaseConnection.MyConn;
                System.Data.OleDb.OleDbCommand MyCommand = new System.Data.OleDb.OleDbCommand(sqlCommand, myConn);
                System.Data.OleDb.OleDbDataReader myReader = MyCommand.ExecuteReader();
                // "*" comes before the real initials; the Trips queries take "*" as "no tech
                // filter", so it can serve as an all-techs choice.
                myTechList.Add("*");
                while (myReader.Read()){
                    myTechList.Add(myReader[0].ToString());
                }
                myReader.Close();
            }catch(Exception){
                throw;
            }
            return myTechList;
        }
    }
}
