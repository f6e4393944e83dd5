/*
 * Builds map-marker lists of work orders from the OLE DB database reached through the shared
 * DataBaseConnection.MyConn, and offers a customer-code lookup and an age update. Each list method
 * runs one query and reads its rows in order. For each row it takes the stored LATITUDE/LONGITUDE,
 * or geocodes the address when LATITUDE is blank and passes the result to
 * GeoCodes.addAddressGeoCode. It then builds an HTML table for the marker's ContentDescription,
 * with values escaped through htmlText and the bill code fetched per invoice from BillingHelper.
 * Department and category filters are applied in C# with passes after rows come back, not in the
 * SQL. The two parameterless reader overloads hand back the open OleDbDataReader, leaving reading
 * and closing to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SOLMEREN.Google;
using System.Data.OleDb;
using System.Net;
using SOLMEREN.Database;
using System.Data;
using SOLMEREN.PoItems;
using SOLMEREN.Billing;

namespace SOLMEREN.WorkOrders
{
    public class WorkOrder
    {

        /// <summary>
        /// WorkOrder has no base class here, so this returns object's reference-based hash.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Convert.ToString turns null and DBNull into "", so an empty database column becomes an
        /// empty cell rather than an error. The result is then HTML-encoded so text such as
        /// "A&amp;B" or "&lt;" in notes shows as text inside the popup table, e.g. "A&amp;B"
        /// becomes "A&amp;amp;B".
        /// </summary>
        private static string htmlText(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// "*" (the first entry of the department and category lists) or an empty filter lets
        /// every value through; any other filter only its own value.
        /// </summary>
        private static bool passes(string filter, object value)
        {
            // The comparison is exact and case-sensitive. A DBNull column becomes "" through
            // ToString, so such a row passes only an empty or "*" filter. Example: filter "X"
            // keeps a row whose value is "X" and skips one whose value is "x".
            return String.IsNullOrEmpty(filter) || filter == "*" || filter == value.ToString();
        }

        /// <summary>
        /// Returns 0 when no work order has this invoice. If several rows match, the value from the
        /// last row read is kept. A DBNull CUSTCODE makes Convert.ToInt64 throw.
        /// </summary>
        public static long getCustCode(long invoice)
        {
            long custcode = 0;
            string cmdText = "SELECT CUSTCODE from tabWORKORDER where INVOICE = " + invoice;
            OleDbCommand query = new OleDbCommand(cmdText, DataBaseConnection.MyConn);
            // A plain reader: closing it leaves the shared DataBaseConnection.MyConn open for the
            // lookups after it.
            OleDbDataReader reader = query.ExecuteReader();
            while (reader.Read())
            {
                custcode = Convert.ToInt64(reader.GetValue(0));
            }
            reader.Close();
            return custcode;


        }



        /// <summary>
        /// Selects on-site work orders that have checked-in parts (MinOfCHECKEDIN above 0), no trip
        /// on or after the latest part in-date, a status other than PICKED-UP and NOSERVICE false.
        /// Results are ordered by PRIORITY, then INVOICE, and xIn and the returned collection
        /// receive every marker in that order.
        /// </summary>
        public static MapMarkerCollection<WOONsitePartsReceived> getWOOnsitePartsReceived(out List<WOONsitePartsReceived> xIn)
        {
            // TripScheduled is 'N' when there is no trip date. It is 'Y' when the latest trip date
            // is on or after the latest part in-date. For example, a trip on the 10th with a part
            // in on the 12th gives 'N', so the row is kept. TAT counts days from RECEIVEDATE to
            // PICKEDUP, or to now while PICKEDUP is null; an order received 5 days ago and not
            // picked up gives 5.
            string cmdTxt = "\r\n" +
@"SELECT DISTINCTROW tabWORKORDER.INVOICE, tabZIP.CITY, tabADDRESS.ZIP, tabWORKORDER.PartsReceivedNotes, tabWORKORDER.RESEARCHTECH, qryWOOnsitePartsInDate.MinOfCHECKEDIN, qryWOOnsitePartsInDate.MaxOfINDATE,
qryWOOnsitePartsInDate.MaxOfTRIPDATE, IIf(IsNull([MaxOfTRIPDATE]),'N',IIf([MaxOfTRIPDATE]>=[MaxOfINDATE],'Y','N')) AS TripScheduled, tabCAT.DEPARTMENT, tabADDRESS.LASTNAME, tabWOASSIGNED.TECH, tabWORKORDER.BILLCODE, 
tabWORKORDER.BRAND, tabWORKORDER.CATEGORY, tabWORKORDER.MODEL, tabWORKORDER.REQUESTDATE, tabWORKORDER.SERVICECODE, tabWORKORDER.STATCODE, qryWOBillToCompanies.CODE AS BillToCode, qryWOOnsitePartsInDate.MinOfTRIPDATE, 
IIf(IsNull([PICKEDUP]),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],Now()),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],[PICKEDUP])) AS TAT, tabWORKORDER.WOSIZE, tabWORKORDER.JOBSIZE,tabWORKORDER.CUSTCODE, tabADDRESS.LATITUDE,
tabADDRESS.ADDR, tabADDRESS.LONGITUDE, tabZIP.STATE
FROM (((((tabADDRESS INNER JOIN tabWORKORDER ON tabADDRESS.CODE = tabWORKORDER.CUSTCODE) LEFT JOIN tabWOASSIGNED ON tabWORKORDER.INVOICE = tabWOASSIGNED.INVOICE) LEFT JOIN qryWOBillToCompanies
ON tabWORKORDER.INVOICE = qryWOBillToCompanies.INVOICE) LEFT JOIN tabCAT ON tabWORKORDER.CATEGORY = tabCAT.CAT) LEFT JOIN qryWOOnsitePartsInDate ON tabWORKORDER.INVOICE = qryWOOnsitePartsInDate.ORDFOR) 
LEFT JOIN tabZIP ON tabADDRESS.ZIP = tabZIP.ZIPCODE
WHERE (((qryWOOnsitePartsInDate.MinOfCHECKEDIN) Is Not Null And (qryWOOnsitePartsInDate.MinOfCHECKEDIN)>0) AND ((IIf(IsNull([MaxOfTRIPDATE]),'N',IIf([MaxOfTRIPDATE]>=[MaxOfINDATE],'Y','N')))<>'Y') AND
((tabWORKORDER.SERVICECODE)='ON-SITE') AND ((tabWORKORDER.STATCODE)<>'PICKED-UP') AND ((tabWORKORDER.NOSERVICE)=False))
ORDER BY tabWORKORDER.PRIORITY, tabWORKORDER.INVOICE;";



            OleDbCommand query = new OleDbCommand(cmdTxt, DataBaseConnection.MyConn);
            OleDbDataReader reader = query.ExecuteReader();

            string cmdTxt2 = (
@"
SELECT DISTINCTROW tabNotesTwo.PartsReceived, tabWORKORDER.INVOICE,
tabZIP.CITY, tabADDRESS.ZIP, tabWORKORDER.PartsReceivedNotes, tabWORKORDER.RESEARCHTECH, 
qryWOOnsitePartsInDate.SumOfCHECKEDIN, qryWOOnsitePartsInDate.SumOfQUANT, qryWOOnsitePartsInDate.MaxOfINDATE,
qryWOOnsitePartsInDate.MaxOfTRIPDATE, IIf(IsNull([MaxOfTRIPDATE]),'N',IIf([MaxOfTRIPDATE]>=[MaxOfINDATE],'Y','N')) AS TripScheduled,
tabCAT.DEPARTMENT,
tabADDRESS.LASTNAME, tabWOASSIGNED.TECH, tabWORKORDER.BILLCODE, tabWORKORDER.BRAND, 
tabWORKORDER.CATEGORY, tabWORKORDER.MODEL, tabWORKORDER.REQUESTDATE, tabWORKORDER.SERVICECODE, tabWORKORDER.STATCODE, qryWOBillToCompanies.CODE AS BillToCode,
qryWOOnsitePartsInDate.MinOfTRIPDATE, IIf(IsNull([PICKEDUP]),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],Now()),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],[PICKEDUP])) AS TAT,
tabWORKORDER.WOSIZE, tabWORKORDER.JOBSIZE, tabWORKORDER.CUSTCODE, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabADDRESS.ADDR, tabZIP.STATE
FROM ((((((tabADDRESS INNER JOIN tabWORKORDER ON tabADDRESS.CODE = tabWORKORDER.CUSTCODE) LEFT JOIN tabWOASSIGNED ON tabWORKORDER.INVOICE = tabWOASSIGNED.INVOICE) LEFT JOIN qryWOBillToCompanies ON tabWORKORDER.INVOICE = qryWOBillToCompanies.INVOICE) LEFT JOIN tabCAT ON tabWORKORDER.CATEGORY = tabCAT.CAT) LEFT JOIN qryWOOnsitePartsInDate ON tabWORKORDER.INVOICE = qryWOOnsitePartsInDate.ORDFOR) LEFT JOIN 
tabZIP ON tabADDRESS.ZIP = tabZIP.ZIPCODE) LEFT JOIN tabNotesTwo ON tabWORKORDER.INVOICE = tabNotesTwo.WorkorderID
");
            xIn = new List<WOONsitePartsReceived>();
            MapMarkerCollection<WOONsitePartsReceived> mapMarkerCollection = new MapMarkerCollection<WOONsitePartsReceived>();
            // The reader stays open for the whole loop, while each row also calls GeoCodes,
            // BillingHelper and PoItemsHelper.
            while (reader.Read())
            {
                WOONsitePartsReceived tempMarker = new WOONsitePartsReceived();

                // A null LATITUDE reads as "", which means no stored coordinate. The full address
                // "ADDR City State Zip" is then geocoded and saved under the row's CUSTCODE. Only
                // LATITUDE is tested; LONGITUDE is taken as stored whenever LATITUDE is present.
                if (reader["LATITUDE"].ToString() == "")
                {
                    GeoCodeStruct tempGeoCode = GeoCodes.getGeoCode(reader["ADDR"].ToString() + " " + reader["City"].ToString() + " " + reader["State"].ToString() + " " + reader["Zip"].ToString());
                    // Convert.ToInt32 throws on a DBNull or a CUSTCODE beyond int range.
                    tempGeoCode.solmerenAddressID = Convert.ToInt32(reader["CUSTCODE"]);
                    GeoCodes.addAddressGeoCode(tempGeoCode);
                    tempMarker.Latitude = tempGeoCode.Latitude;
                    tempMarker.Longitude = tempGeoCode.Longitude;
                }
                else
                {
                    tempMarker.Latitude = reader["LATITUDE"].ToString();
                    tempMarker.Longitude = reader["LONGITUDE"].ToString();
                }
                // INVOICE must be non-null and fit in an int, or Convert.ToInt32 throws and the
                // loop stops with the reader still open.
                tempMarker.invoice = Convert.ToInt32(reader["INVOICE"]);
                tempMarker.address = reader["ADDR"].ToString();
                // Names such as "City", "Zip" and "MaxOFTripDate" still find CITY, ZIP and
                // MaxOfTRIPDATE, because the reader's name lookup falls back to a case-insensitive
                // match.
                tempMarker.City = reader["City"].ToString();
                tempMarker.State = reader["State"].ToString();
                tempMarker.Zip = reader["Zip"].ToString();
                tempMarker.TAT = reader["TAT"].ToString();
                tempMarker.BillToCode = reader["BillToCode"].ToString();
                tempMarker.Brand = reader["Brand"].ToString();
                tempMarker.Model = reader["Model"].ToString();
                tempMarker.RequestDate = reader["RequestDate"].ToString();
                tempMarker.Tech = reader["Tech"].ToString();
                tempMarker.BillCode = reader["BillCode"].ToString();
                tempMarker.CAT = reader["CATEGORY"].ToString();
                tempMarker.Dept = reader["Department"].ToString();
                tempMarker.LastName = reader["LastName"].ToString();
                tempMarker.partsReceivedNotes = reader["PartsReceivedNotes"].ToString();
                tempMarker.MaxOfTripDate = reader["MaxOFTripDate"].ToString();
                tempMarker.jobSize = reader["JobSize"].ToString();



                // Every text cell goes through htmlText; only the invoice, an int, is appended as
                // is. Department, category, brand and model are read again from the reader rather
                // than from the marker.
                StringBuilder markerContentDesc = new StringBuilder();
                markerContentDesc.Append("<table border=\"1\" cellpadding=\"1\">");
                markerContentDesc.Append("<tr><td colspan = \"2\"><b>On Site Part Received</b> </td> </tr>");
                markerContentDesc.Append("<tr><td><b>WO: " + tempMarker.invoice + " </b> </td><td>TAT: " + htmlText(tempMarker.TAT) + " </td></tr>");
                markerContentDesc.Append("<tr><td>Department: " + htmlText(reader["Department"].ToString()) + " </td><td>Category: " + htmlText(reader["CATEGORY"].ToString()) + "</td></tr>");
                markerContentDesc.Append("<tr><td>City: " + htmlText(tempMarker.City) + "</td><td>Zip: " + htmlText(tempMarker.Zip) + "</td></tr>");

                markerContentDesc.Append("<tr><td>Brand: " + htmlText(reader["Brand"].ToString()) + "</td><td>Model: " + htmlText(reader["Model"].ToString()) + "</td></tr>");
                markerContentDesc.Append("<tr><td>JobSize: " + htmlText(reader["jobSize"].ToString()) + " </td><td>RequestDate: " + htmlText(reader["RequestDate"].ToString()) + " </td></tr>");
                markerContentDesc.Append("<tr><td colspan = \"2\">PartsReceivedNotes: " + htmlText(reader["PartsReceivedNotes"].ToString()) + " </td></tr>");
                // The bill code comes from a separate BillingHelper lookup by invoice, not from
                // the BILLCODE column this query already returns, so there is one extra lookup per
                // marker.
                markerContentDesc.Append("<tr><td>BillCode: " + htmlText(BillingHelper.getBillCode(tempMarker.invoice))+ "</td><td> </td></tr>");
                markerContentDesc.Append("<tr><td colspan = \"2\"><u><b>Parts Connected to WO </u></b></td></tr>");


                // One PoItemsHelper call per marker. Each part adds three table rows, and an empty
                // list leaves only the "Parts Connected to WO" header.
                List<Part> openParts = PoItemsHelper.getWOParts(tempMarker.invoice);
                foreach (Part tempPart in openParts)
                {
                    markerContentDesc.Append("<tr><td>Part: " + htmlText(tempPart.sPartNumber) + " </td><td>Desc: " + htmlText(tempPart.sPartDescription) + " </td></tr>");
                    markerContentDesc.Append("<tr><td>Loc: " + htmlText(tempPart.sPartLocation) + " </td><td>State: " + htmlText(tempPart.sState) + " </td></tr>");
                    markerContentDesc.Append("<tr><td>InDate: " + htmlText(tempPart.dInDate) + " </td><td>   </td></tr>");

                }

                markerContentDesc.Append("<tr><td><a href=\"www.google.com\" target=\"_blank\">Create Trip</a> </td><td></td></tr>");
                markerContentDesc.Append("</table>");
                tempMarker.ContentDescription = markerContentDesc.ToString();
                xIn.Add(tempMarker);
                mapMarkerCollection.Add(tempMarker);
            }
            reader.Close();

            return mapMarkerCollection;
           
           




        }




        /// <summary>
        /// Selects orders with NeedMoreInfo 'YES', TECHRESEARCH -1 (the value Access stores for a
        /// true Yes/No field), no DATEDROPPED and no PICKEDUP. Because tabTECHRESEARCH is LEFT
        /// JOINed, an order with no research row also has a null DATEDROPPED and passes. The
        /// default department "" keeps every row.
        /// </summary>
        public static MapMarkerCollection<UnitsRequiringMoreInfo> getUnitsRequiringMoreInfo(out List<UnitsRequiringMoreInfo> xIn, string department = "")
        {
            

            // The two * selections bring columns such as RECEIVEDATE, STATCODE, shelf and
            // billingUnitsTroubleshoot that are read by name below. Several columns come back
            // twice under names differing only in case, with equal values, so either match gives
            // the same result. TAT here always counts to now, since the WHERE requires PICKEDUP to
            // be null.
            string cmdTxt = 
@"
SELECT DISTINCTROW tabNotesTwo.*, tabWORKORDER.*, tabADDRESS.LASTNAME, tabADDRESS.FIRSTNAME, tabADDRESS.PHONE, tabADDRESS.PHONE2, tabCAT.DEPARTMENT, tabWOASSIGNED.TECH, tabTECHRESEARCH.RESEARCHER, tabTECHRESEARCH.DATEPICKEDUP, tabTECHRESEARCH.DATEDROPPED, tabWORKORDER.NeedMoreInfo,tabWORKORDER.CATEGORY as Category, tabADDRESS.ZIP as ZipCode, tabADDRESS.ADDR as Address, tabCAT.DEPARTMENT as Department, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabZIP.CITY, tabZIP.STATE,DateDiff('d',[tabWORKORDER].[RECEIVEDATE],Now()) AS TAT
FROM tabZIP INNER JOIN (((((tabADDRESS INNER JOIN tabWORKORDER ON tabADDRESS.CODE = tabWORKORDER.CUSTCODE) INNER JOIN tabCAT ON tabWORKORDER.CATEGORY = tabCAT.CAT) LEFT JOIN tabWOASSIGNED ON tabWORKORDER.INVOICE = tabWOASSIGNED.INVOICE) LEFT JOIN tabTECHRESEARCH ON tabWORKORDER.INVOICE = tabTECHRESEARCH.INVOICE) LEFT JOIN tabNotesTwo ON tabWORKORDER.INVOICE = tabNotesTwo.WorkorderID) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
WHERE (((tabWORKORDER.NeedMoreInfo)='YES') AND ((tabWORKORDER.TECHRESEARCH)=-1) AND ((IsNull([tabTECHRESEARCH].[DATEDROPPED]))=True) AND ((tabWORKORDER.PICKEDUP) Is Null))
ORDER BY tabWORKORDER.PRIORITY, tabWORKORDER.INVOICE;
";
            


            OleDbCommand query = new OleDbCommand(cmdTxt, DataBaseConnection.MyConn);
            OleDbDataReader reader = query.ExecuteReader();
            MapMarkerCollection<UnitsRequiringMoreInfo> mapMarkerCollection = new MapMarkerCollection<UnitsRequiringMoreInfo>();








            xIn = new List<UnitsRequiringMoreInfo>();
            while (reader.Read())
            {
                // Filtering happens before geocoding and the bill-code lookup, so rows from other
                // departments cost neither call. Those rows are still fetched from the database.
                if (!passes(department, reader["Department"]))
                    continue;
                UnitsRequiringMoreInfo tempMarker = new UnitsRequiringMoreInfo();
                tempMarker.invoice = Convert.ToInt32(reader["INVOICE"]);

                // Same coordinate fallback as the on-site list, but with the aliased Address and
                // ZipCode columns.
                if (reader["LATITUDE"].ToString() == "")
                {
                    GeoCodeStruct tempGeoCode = GeoCodes.getGeoCode(reader["Address"].ToString() + " " + reader["City"].ToString() + " " + reader["State"].ToString() + " " + reader["ZipCode"].ToString());
                    tempGeoCode.solmerenAddressID = Convert.ToInt32(reader["CUSTCODE"]);
                    GeoCodes.addAddressGeoCode(tempGeoCode);
                    tempMarker.Latitude = tempGeoCode.Latitude;
                    tempMarker.Longitude = tempGeoCode.Longitude;
                }
                else
                {
                    tempMarker.Latitude = reader["LATITUDE"].ToString();
                    tempMarker.Longitude = reader["LONGITUDE"].ToString();
                }


                tempMarker.Address = reader["Address"].ToString();
                tempMarker.ZipCode = reader["ZipCode"].ToString();
                tempMarker.City = reader["City"].ToString();
                tempMarker.State = reader["State"].ToString();
                tempMarker.TAT = reader["TAT"].ToString();
                




                // The popup is built from reader values and the marker's address fields, so it
                // does not depend on the fields assigned after it.
                StringBuilder markerContentDesc = new StringBuilder();
                markerContentDesc.Append("<table border=\"1\" cellpadding=\"1\">");
                markerContentDesc.Append("<tr><td colspan = \"2\"><b>Unit Needing More Info</b></td> </tr>");
                markerContentDesc.Append("<tr><td><b>WO: " + tempMarker.invoice + " </b> </td><td>TAT: " + htmlText(tempMarker.TAT) + " </td></tr>");
                markerContentDesc.Append("<tr><td>Department: " + htmlText(reader["Department"].ToString()) + " </td><td>Category: " + htmlText(reader["Category"].ToString()) + "</td></tr>");
                markerContentDesc.Append("<tr><td>City: " + htmlText(tempMarker.City) + "</td><td>Zip: " + htmlText(tempMarker.ZipCode) + "</td></tr>");

                markerContentDesc.Append("<tr><td>Brand: " + htmlText(reader["brand"].ToString()) + "</td><td>Model: " + htmlText(reader["model"].ToString()) + "</td></tr>");
                markerContentDesc.Append("<tr><td>JobSize: " + htmlText(reader["jobSize"].ToString()) + " </td><td>ReceivedDate: " + htmlText(reader["RECEIVEDATE"].ToString()) + " </td></tr>");
                markerContentDesc.Append("<tr><td>BillCode: " + htmlText(BillingHelper.getBillCode(tempMarker.invoice)) + "</td><td> </td></tr>");
                markerContentDesc.Append("</table>");

                tempMarker.ContentDescription = markerContentDesc.ToString();

                tempMarker.brand = reader["brand"].ToString();
                tempMarker.model = reader["model"].ToString();
                tempMarker.receivedate = reader["RECEIVEDATE"].ToString();
                // RESEARCHER and DATEPICKEDUP come from the LEFT JOINed tabTECHRESEARCH and become
                // "" when an order has no research row.
                tempMarker.researchTech = reader["RESEARCHER"].ToString();
                tempMarker.dateAssignedToTech = reader["DATEPICKEDUP"].ToString();
                tempMarker.billCode = reader["billcode"].ToString();
                tempMarker.status = reader["statcode"].ToString();

                tempMarker.category = reader["category"].ToString();
                tempMarker.shelf =    reader["shelf"].ToString();
                tempMarker.lastName =  reader["lastname"].ToString();
                tempMarker.department =  reader["department"].ToString();
                tempMarker.firstname = reader["firstName"].ToString();
                tempMarker.notes =     reader["billingUnitsTroubleshoot"].ToString();
                tempMarker.jobSize = reader["jobSize"].ToString();


                xIn.Add(tempMarker);
                mapMarkerCollection.Add(tempMarker);

               
                
            }
            reader.Close();
            return mapMarkerCollection;




        }

        /// <summary>
        /// Runs the same SQL as the filtered overload above, so changes to one query text should be
        /// matched in the other. The reader is returned open on the shared connection, and the
        /// caller must read and close it. No department filter or geocoding is applied.
        /// </summary>
        public static OleDbDataReader getUnitsRequiringMoreInfo()
        {
           
            string cmdTxt = 
@"
SELECT DISTINCTROW tabNotesTwo.*, tabWORKORDER.*, tabADDRESS.LASTNAME, tabADDRESS.FIRSTNAME, tabADDRESS.PHONE, tabADDRESS.PHONE2, tabCAT.DEPARTMENT, tabWOASSIGNED.TECH, tabTECHRESEARCH.RESEARCHER, tabTECHRESEARCH.DATEPICKEDUP, tabTECHRESEARCH.DATEDROPPED, tabWORKORDER.NeedMoreInfo,tabWORKORDER.CATEGORY as Category, tabADDRESS.ZIP as ZipCode, tabADDRESS.ADDR as Address, tabCAT.DEPARTMENT as Department, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabZIP.CITY, tabZIP.STATE,DateDiff('d',[tabWORKORDER].[RECEIVEDATE],Now()) AS TAT
FROM tabZIP INNER JOIN (((((tabADDRESS INNER JOIN tabWORKORDER ON tabADDRESS.CODE = tabWORKORDER.CUSTCODE) INNER JOIN tabCAT ON tabWORKORDER.CATEGORY = tabCAT.CAT) LEFT JOIN tabWOASSIGNED ON tabWORKORDER.INVOICE = tabWOASSIGNED.INVOICE) LEFT JOIN tabTECHRESEARCH ON tabWORKORDER.INVOICE = tabTECHRESEARCH.INVOICE) LEFT JOIN tabNotesTwo ON tabWORKORDER.INVOICE = tabNotesTwo.WorkorderID) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
WHERE (((tabWORKORDER.NeedMoreInfo)='YES') AND ((tabWORKORDER.TECHRESEARCH)=-1) AND ((IsNull([tabTECHRESEARCH].[DATEDROPPED]))=True) AND ((tabWORKORDER.PICKEDUP) Is Null))
ORDER BY tabWORKORDER.PRIORITY, tabWORKORDER.INVOICE;
            ";

           

            OleDbCommand query = new OleDbCommand(cmdTxt, DataBaseConnection.MyConn);
            OleDbDataReader reader = query.ExecuteReader();
            return reader;
        }

        /// <summary>
        /// Selects purchase-order items due 0 to 7 days from now, not yet in (INDATE null), not
        /// SUBSTITUTED, on SHOPPED or ON-SITE orders that are not picked up. Example: EXPECTED
        /// three days ahead gives ExpectedPartInDays 3 and is kept; yesterday gives -1 and is
        /// dropped. This text aliases PORDFOR as INVOICE and DESC as description, and unlike the
        /// filtered overload it has no BRAND or JOBSIZE. The open reader goes to the caller.
        /// </summary>
        public static OleDbDataReader getPartsIn7orLessDays()
        {

            // The extra "Is Null" test is needed because a null STATE makes "<> 'SUBSTITUTED'"
            // unknown, which would drop items that have no state yet.
            string cmdTxt = 
   @"
            SELECT tabPOITEM.PORDFOR as INVOICE, tabPO.PONUM, DateDiff('d',Now(),[EXPECTED]) AS ExpectedPartInDays, tabWORKORDER.CATEGORY,tabWORKORDER.CUSTCODE, tabPOITEM.PART, tabPOITEM.DESC as description, tabPO.EXPECTED, tabWORKORDER.SERVICECODE, tabWORKORDER.MODEL, tabCAT.DEPARTMENT as Department, tabCAT.CAT as Category, tabADDRESS.FIRSTNAME, tabADDRESS.LASTNAME, tabADDRESS.ADDR as Address, tabADDRESS.ZIP as ZipCode, IIf(IsNull([PICKEDUP]),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],Now()),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],[PICKEDUP])) AS TAT, tabWORKORDER.DispatchNum, tabPOITEM.INDATE, tabPOITEM.STATE, tabWORKORDER.STATCODE, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabZIP.CITY, tabZIP.STATE as CustState
            FROM tabZIP INNER JOIN (tabADDRESS INNER JOIN (tabCAT INNER JOIN (tabWORKORDER INNER JOIN (tabPO INNER JOIN tabPOITEM ON tabPO.PONUM = tabPOITEM.PONUM) ON tabWORKORDER.INVOICE = tabPOITEM.PORDFOR) ON tabCAT.CAT = tabWORKORDER.CATEGORY) ON tabADDRESS.CODE = tabWORKORDER.CUSTCODE) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
            WHERE (
            ((DateDiff('d',Now(),[EXPECTED])) Between 0 And 7) 
            AND ((tabWORKORDER.SERVICECODE)='SHOPPED' Or (tabWORKORDER.SERVICECODE)='ON-SITE') 
            AND ((tabPOITEM.INDATE) Is Null) AND
            ((tabPOITEM.STATE)<>'SUBSTITUTED' Or (tabPOITEM.STATE) Is Null) AND 
            ((tabWORKORDER.STATCODE)<>'PICKED-UP'))
            ORDER BY DateDiff('d',[tabWORKORDER].[RECEIVEDATE],[PICKEDUP]) DESC ;";
           

            OleDbCommand query = new OleDbCommand(cmdTxt, DataBaseConnection.MyConn);
            OleDbDataReader reader = query.ExecuteReader();
            return reader;
        
        }


        /// <summary>
        /// Same selection as the reader overload, filtered in C# by department and category; null,
        /// "" or "*" keeps every value. The result is one marker per purchase-order item, so a work
        /// order with two qualifying parts yields two markers at the same place, each showing its
        /// own part.
        /// </summary>
        public static List<PartsIn7orLessDays> getPartsIn7orLessDays(string department, string category)
        {
            string cmdTxt = 
@"
SELECT tabPOITEM.PORDFOR, tabPO.PONUM, DateDiff('d',Now(),[EXPECTED]) AS ExpectedPartInDays, tabWORKORDER.CATEGORY,tabWORKORDER.CUSTCODE, tabPOITEM.PART, tabPOITEM.DESC, tabPO.EXPECTED, tabWORKORDER.SERVICECODE, tabWORKORDER.BRAND, tabWORKORDER.MODEL, tabCAT.DEPARTMENT as Department, tabCAT.CAT as Category, tabADDRESS.FIRSTNAME, tabADDRESS.LASTNAME, tabADDRESS.ADDR as Address, tabADDRESS.ZIP as ZipCode, IIf(IsNull([PICKEDUP]),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],Now()),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],[PICKEDUP])) AS TAT, tabWORKORDER.DispatchNum, tabPOITEM.INDATE, tabPOITEM.STATE, tabWORKORDER.STATCODE,tabWORKORDER.JOBSIZE, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabZIP.CITY, tabZIP.STATE as CustState
FROM tabZIP INNER JOIN (tabADDRESS INNER JOIN (tabCAT INNER JOIN (tabWORKORDER INNER JOIN (tabPO INNER JOIN tabPOITEM ON tabPO.PONUM = tabPOITEM.PONUM) ON tabWORKORDER.INVOICE = tabPOITEM.PORDFOR) ON tabCAT.CAT = tabWORKORDER.CATEGORY) ON tabADDRESS.CODE = tabWORKORDER.CUSTCODE) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
WHERE (
((DateDiff('d',Now(),[EXPECTED])) Between 0 And 7) 
AND ((tabWORKORDER.SERVICECODE)='SHOPPED' Or (tabWORKORDER.SERVICECODE)='ON-SITE') 
AND ((tabPOITEM.INDATE) Is Null) AND
((tabPOITEM.STATE)<>'SUBSTITUTED' Or (tabPOITEM.STATE) Is Null) AND 
((tabWORKORDER.STATCODE)<>'PICKED-UP'))
ORDER BY DateDiff('d',[tabWORKORDER].[RECEIVEDATE],[PICKEDUP]) DESC ;";
            OleDbCommand query = new OleDbCommand(cmdTxt, DataBaseConnection.MyConn);
            OleDbDataReader reader = query.ExecuteReader();
           
            List<PartsIn7orLessDays> Parts7 = new List<PartsIn7orLessDays>();
            while (reader.Read())
            {
                if (!passes(department, reader["Department"]) || !passes(category, reader["Category"]))
                    continue;
                PartsIn7orLessDays tempMarker = new PartsIn7orLessDays();
                // PORDFOR is the work order invoice, by the join tabWORKORDER.INVOICE =
                // tabPOITEM.PORDFOR.
                tempMarker.invoice = Convert.ToInt32(reader["PORDFOR"]);
                if (reader["LATITUDE"].ToString() == "")
                {
                    // CustState is used because tabPOITEM.STATE is also selected. The alias keeps
                    // the customer's state apart from the part's state.
                    GeoCodeStruct tempGeoCode = GeoCodes.getGeoCode(reader["Address"].ToString() + " " + reader["City"].ToString() + " " + reader["CustState"].ToString() + " " + reader["ZipCode"].ToString());
                    tempGeoCode.solmerenAddressID = Convert.ToInt32(reader["CUSTCODE"]);
                    GeoCodes.addAddressGeoCode(tempGeoCode);
                    tempMarker.Latitude = tempGeoCode.Latitude;
                    tempMarker.Longitude = tempGeoCode.Longitude;
                }
                else
                {
                    tempMarker.Latitude = reader["LATITUDE"].ToString();
                    tempMarker.Longitude = reader["LONGITUDE"].ToString();
                }


                tempMarker.Address = reader["Address"].ToString();
                tempMarker.ZipCode = reader["ZipCode"].ToString();
                tempMarker.City = reader["City"].ToString();
                tempMarker.State = reader["CustState"].ToString();
                tempMarker.TAT = reader["TAT"].ToString();
                
           


                StringBuilder markerContentDesc = new StringBuilder();
                markerContentDesc.Append("<table border=\"1\" cellpadding=\"1\">");
                markerContentDesc.Append("<tr><td colspan = \"2\"><b>Part In 7 or Less Days</b> </td> </tr>");
                markerContentDesc.Append("<tr><td><b>WO: " + tempMarker.invoice + " </b> </td><td>TAT: " + htmlText(tempMarker.TAT) + " </td></tr>");
                markerContentDesc.Append("<tr><td>Department: " + htmlText(reader["Department"].ToString()) + " </td><td>Category: " + htmlText(reader["Category"].ToString()) + "</td></tr>");
                markerContentDesc.Append("<tr><td>City: " + htmlText(tempMarker.City) + "</td><td>Zip: " + htmlText(tempMarker.ZipCode) + "</td></tr>");

                markerContentDesc.Append("<tr><td>Brand: " + htmlText(reader["brand"].ToString()) + "</td><td>Model: " + htmlText(reader["model"].ToString()) + "</td></tr>");
                // EXPECTED is the purchase order's expected date from tabPO, the same date that
                // sets the 0-to-7-day window.
                markerContentDesc.Append("<tr><td>JobSize: " + htmlText(reader["jobSize"].ToString()) + " </td><td>Expected: " + htmlText(reader["EXPECTED"].ToString()) + " </td></tr>");
                markerContentDesc.Append("<tr><td>BillCode: " + htmlText(BillingHelper.getBillCode(tempMarker.invoice)) + "</td><td> </td></tr>");
                markerContentDesc.Append("<tr><td bgcolor=\"rgb(0, 0, 255)\" colspan = \"2\">Part Information </td></tr>");
                // DESC and Part describe this row's purchase-order item, the only thing that
                // distinguishes markers of the same work order.
                markerContentDesc.Append("<tr><td>Desc: " + htmlText(reader["DESC"].ToString()) + "</td><td>Part:" + htmlText(reader["Part"].ToString()) + "</td></tr>");
                markerContentDesc.Append("</table>");

                tempMarker.ContentDescription = markerContentDesc.ToString();

                Parts7.Add(tempMarker);

            }
            reader.Close();
            return Parts7;








        }

        /// <summary>
        /// Returns a plain list, not a MapMarkerCollection, with no out list or filter. Rows are
        /// ordered by PRIORITY, then INVOICE.
        /// </summary>
        public static List<ShoppedUnit> getShoppedUnits()
        {
            List<ShoppedUnit> shopped = new List<ShoppedUnit>();
            // Units in the shop and not yet picked up, with TAT as the other lookups compute it.
            string cmdTxt =
@"
SELECT tabWORKORDER.INVOICE, tabWORKORDER.CUSTCODE, tabWORKORDER.CATEGORY as Category, tabWORKORDER.BRAND, tabWORKORDER.MODEL, tabWORKORDER.JOBSIZE, tabWORKORDER.RECEIVEDATE, tabCAT.DEPARTMENT as Department, tabADDRESS.ADDR as Address, tabADDRESS.ZIP as ZipCode, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabZIP.CITY, tabZIP.STATE, IIf(IsNull([PICKEDUP]),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],Now()),DateDiff('d',[tabWORKORDER].[RECEIVEDATE],[PICKEDUP])) AS TAT
FROM ((tabADDRESS INNER JOIN tabWORKORDER ON tabADDRESS.CODE = tabWORKORDER.CUSTCODE) LEFT JOIN tabCAT ON tabWORKORDER.CATEGORY = tabCAT.CAT) LEFT JOIN tabZIP ON tabADDRESS.ZIP = tabZIP.ZIPCODE
WHERE (((tabWORKORDER.SERVICECODE)=?) AND ((tabWORKORDER.STATCODE)<>?))
ORDER BY tabWORKORDER.PRIORITY, tabWORKORDER.INVOICE;";
            OleDbCommand query = new OleDbCommand(cmdTxt, DataBaseConnection.MyConn);
            // OleDb binds "?" placeholders by position, not by name. The first value fills
            // SERVICECODE and the second STATCODE, so swapping these two lines would swap the
            // filters.
            query.Parameters.AddWithValue("?", "SHOPPED");
            query.Parameters.AddWithValue("?", "PICKED-UP");
            OleDbDataReader reader = query.ExecuteReader();
            while (reader.Read())
            {
                ShoppedUnit tempMarker = new ShoppedUnit();
                tempMarker.invoice = Convert.ToInt32(reader["INVOICE"]);
                // Same coordinate fallback, keyed on the row's CUSTCODE.
                if (reader["LATITUDE"].ToString() == "")
                {
                    GeoCodeStruct tempGeoCode = GeoCodes.getGeoCode(reader["Address"].ToString() + " " + reader["City"].ToString() + " " + reader["State"].ToString() + " " + reader["ZipCode"].ToString());
                    tempGeoCode.solmerenAddressID = Convert.ToInt32(reader["CUSTCODE"]);
                    GeoCodes.addAddressGeoCode(tempGeoCode);
                    tempMarker.Latitude = tempGeoCode.Latitude;
                    tempMarker.Longitude = tempGeoCode.Longitude;
                }
                else
                {
                    tempMarker.Latitude = reader["LATITUDE"].ToString();
                    tempMarker.Longitude = reader["LONGITUDE"].ToString();
                }
                tempMarker.Address = reader["Address"].ToString();
                tempMarker.ZipCode = reader["ZipCode"].ToString();
                tempMarker.City = reader["City"].ToString();
                tempMarker.State = reader["State"].ToString();
                tempMarker.TAT = reader["TAT"].ToString();

                StringBuilder markerContentDesc = new StringBuilder();
                markerContentDesc.Append("<table border=\"1\" cellpadding=\"1\">");
                markerContentDesc.Append("<tr><td colspan = \"2\"><b>Shopped Unit</b></td> </tr>");
                markerContentDesc.Append("<tr><td><b>WO: " + tempMarker.invoice + " </b> </td><td>TAT: " + htmlText(tempMarker.TAT) + " </td></tr>");
                // The raw reader values go straight into htmlText, which turns DBNull into an
                // empty cell.
                markerContentDesc.Append("<tr><td>Department: " + htmlText(reader["Department"]) + " </td><td>Category: " + htmlText(reader["Category"]) + "</td></tr>");
                markerContentDesc.Append("<tr><td>City: " + htmlText(tempMarker.City) + "</td><td>Zip: " + htmlText(tempMarker.ZipCode) + "</td></tr>");
                markerContentDesc.Append("<tr><td>Brand: " + htmlText(reader["brand"]) + "</td><td>Model: " + htmlText(reader["model"]) + "</td></tr>");
                markerContentDesc.Append("<tr><td>JobSize: " + htmlText(reader["jobSize"]) + " </td><td>ReceivedDate: " + htmlText(reader["RECEIVEDATE"]) + " </td></tr>");
                markerContentDesc.Append("<tr><td>BillCode: " + htmlText(BillingHelper.getBillCode(tempMarker.invoice)) + "</td><td> </td></tr>");
                markerContentDesc.Append("</table>");
                tempMarker.ContentDescription = markerContentDesc.ToString();
                shopped.Add(tempMarker);
            }
            reader.Close();
            return shopped;
        }


        /// <summary>
        /// Saves each work order's age in days in AGE, by the TAT rule of the queries above: days
        /// from RECEIVEDATE to PICKEDUP, or to now while PICKEDUP is null.
        /// </summary>
        public static void updateWorkOrdersAge()
        {
            // Updates every work order, since there is no WHERE clause. Example: an order picked
            // up 10 days after it was received gets AGE 10 and keeps it. An open order's AGE
            // reflects only the day of the last call.
            OleDbCommand update = new OleDbCommand("UPDATE tabWORKORDER SET AGE = IIf(IsNull([PICKEDUP]),DateDiff('d',[RECEIVEDATE],Now()),DateDiff('d',[RECEIVEDATE],[PICKEDUP]))", DataBaseConnection.MyConn);
            update.ExecuteNonQuery();
        }


    }
}
