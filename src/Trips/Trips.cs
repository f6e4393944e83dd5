/*
 * Builds map markers, job-size totals and calendar rows from trip records in an Access-style
 * database, using the shared DataBaseConnection.MyConn. Each query selects trips between a start
 * date and the end of an end date, then narrows them to one tech unless the tech is "*". Map
 * queries fill in missing address coordinates by geocoding and save them with
 * GeoCodes.addAddressGeoCode, so later runs read them from tabADDRESS. Calendar queries turn trip
 * time windows or job sizes into start and end DateTime values. Distance gives a straight-line
 * distance between two coordinate pairs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using SOLMEREN.Database;
using SOLMEREN.Google;
using SOLMEREN.Customer;
using System.Threading;

namespace SOLMEREN.Trips
{
    /// <summary>
    /// Holds a miles value and a minutes value as plain properties; the static getDistance neither
    /// reads nor sets them.
    /// </summary>
    public class Distance{

        //lets make two properties  here
        private double d_miles;
        public double D_miles { 
            get { return d_miles;}
            set { d_miles = value;}
        }
        private double d_minutes;
        public double D_minutes { 
            get {return d_minutes;}
            set {d_minutes = value;}
        }
        /// <summary>
        /// Returns the great-circle distance in kilometres, using the spherical law of cosines and
        /// a mean Earth radius of 6371 km.
        /// </summary>
        public static double getDistance(LatandLong start, LatandLong end){
            double fDistance;
            double radlat1 = Math.PI * start.Latitude / 180;
            double radlong1 = Math.PI * start.Longitude / 180;
            double radlat2 = Math.PI * end.Latitude / 180;
            double radlong2 = Math.PI * end.Longitude / 180;
            // This is cos(lat1)cos(lat2)cos(long1 - long2) + sin(lat1)sin(lat2), with the
            // longitude difference expanded through cos(a - b) = cos a cos b + sin a sin b.
            double cosine = Math.Cos(radlat1) * Math.Cos(radlat2) * Math.Cos(radlong1) * Math.Cos(radlong2) + Math.Cos(radlat1) * Math.Sin(radlong1) * Math.Cos(radlat2) * Math.Sin(radlong2) + Math.Sin(radlat1) * Math.Sin(radlat2);
            // Rounding can put the cosine for two equal points just above 1, where Acos gives NaN.
            double angle = Math.Acos(Math.Min(1, cosine));
            // Example: two points one degree of latitude apart on the same meridian give an angle
            // of about 0.01745 radians, so 6371 * 0.01745 is about 111.2 km.
            fDistance = 6371 * angle;
            return fDistance;
        }
    }

    public class Trips
    {

        /// <summary>
        /// Filled only by getJobSize: TripDate holds the day as text and jobSize holds that day's
        /// summed job size as a TimeSpan string.
        /// </summary>
        public struct JobSizeInfo
        {
            public string TripDate;
            public string jobSize;

        }

        /// <summary>
        /// Returns markers for dealer trips that have no invoice yet (INVOICE = 0) in the date
        /// range, located at the dealer's address. The dealer address comes through
        /// tabDEALERS.ADDCODE and its city and state through tabZIP. Because the joins are inner
        /// joins, a trip whose dealer, address or zip is missing yields no marker.
        /// </summary>
        public static MapMarkerCollection<DealerPickUpRequest> getDealerPickUpRequests(DateTime startDate, DateTime endDate, string tech = null)
        {
            MapMarkerCollection<DealerPickUpRequest> myListOfMapMarkers = new MapMarkerCollection<DealerPickUpRequest>();

            //set datetime to end of day or the trips start at 12:01 am  in sqlqeruy end date
            DateTime myEndDateTime = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);
            // With the time fixed at 23:59:59, the unpadded "HH:m:s" pattern still prints
            // 23:59:59; the start date prints without a time, which Access reads as midnight.
            string myEndDate = String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:m:s}", myEndDateTime);

            // The WHERE clause ends with its outermost parenthesis still open; both branches below
            // must close it, and the tech branch adds its condition before closing.
            string SQLString = @"SELECT tabTRIP.TRIPDATE, tabTRIP.JOBSIZE, tabTRIP.TECH, tabADDRESS.LATITUDE, 
tabADDRESS.LONGITUDE, tabADDRESS.CODE AS CODE, tabTRIP.DEALERCODE, tabADDRESS.ADDR, tabZIP.CITY, tabZIP.STATE, 
tabZIP.ZIPCODE, tabTRIP.NOTE
FROM tabZIP INNER JOIN ((tabTRIP INNER JOIN tabDEALERS ON tabTRIP.DEALERCODE = tabDEALERS.CODE) INNER JOIN tabADDRESS 
ON tabDEALERS.ADDCODE = tabADDRESS.CODE) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
WHERE (((tabTRIP.INVOICE)=0) AND ((tabTRIP.TRIPDATE) Between #"+String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy}",startDate)+"# And #"+myEndDate+"#)";
            // A null tech is not taken as "*": it takes this branch and matches trips whose TECH
            // equals an empty string.
            if (tech != "*")
            {
                SQLString = SQLString + "AND ((tabTRIP.TECH)=?))";
            }
            else
            {
                SQLString = SQLString + ")";
            }
            OleDbCommand myCommand = new OleDbCommand(SQLString, DataBaseConnection.MyConn);
            if (tech != "*")
                myCommand.Parameters.AddWithValue("?", tech ?? "");
            OleDbDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read()){
                DealerPickUpRequest myDealer = new DealerPickUpRequest();
                //Could do a OuterJoin here, but will leave this in as a test location to see of a location lat and long are there for Dealer, if not add it to the 
                //table
                if (myReader["LATITUDE"].ToString() == "")
                {
                    // The geocoding query is built from the address line, city, state and zip read
                    // in this row, joined with spaces.
                    GeoCodeStruct GeoCode = GeoCodes.getGeoCode(myReader["ADDR"].ToString() + " " + myReader["City"].ToString() + " " + myReader["State"].ToString() + " " + myReader["ZipCode"].ToString());
                    GeoCode.solmerenAddressID = Convert.ToInt32(myReader["CODE"]);
                    // Saving the result under the address CODE lets the next query for this dealer
                    // take the else branch and skip geocoding.
                    GeoCodes.addAddressGeoCode(GeoCode);
                    myDealer.Latitude = GeoCode.Latitude;
                    myDealer.Longitude = GeoCode.Longitude;
                }
                else
                {
                    myDealer.Latitude = myReader["LATITUDE"].ToString();
                    myDealer.Longitude = myReader["LONGITUDE"].ToString();
                }
                //save delaernum...not sure if needed
                myDealer.Dealername = myReader["DEALERCODE"].ToString();
                myDealer.Address = myReader["ADDR"].ToString();
                myDealer.City = myReader["City"].ToString();
                myDealer.ZipCode = myReader["ZipCode"].ToString();
                myDealer.State = myReader["State"].ToString();
                // NOTE is stored twice, as ContentDescription and as note.
                myDealer.ContentDescription = myReader["NOTE"].ToString();
                DateTime tripDate = Convert.ToDateTime(myReader["TRIPDATE"]);
                myDealer.tripDate = tripDate;
                myDealer.tech = myReader["TECH"].ToString();
                myDealer.note = myReader["NOTE"].ToString();
                // The icon depends on the trip's weekday; a Sunday trip keeps imagePath at its
                // default.
                switch (tripDate.DayOfWeek)
                {
                    case DayOfWeek.Friday:
                        myDealer.imagePath = "../icons/dealerFriday.png";
                        break;
                    case DayOfWeek.Monday:
                        myDealer.imagePath = "../icons/dealerMonday.png";
                        break;
                    case DayOfWeek.Saturday:
                        myDealer.imagePath = "../icons/dealerSaturday.png";
                        break;
                    case DayOfWeek.Sunday:
                        break;
                    case DayOfWeek.Thursday:
                        myDealer.imagePath = "../icons/dealerThursday.png";
                        break;
                    case DayOfWeek.Tuesday:
                        myDealer.imagePath = "../icons/dealerTuesday.png";
                        break;
                    case DayOfWeek.Wednesday:
                        myDealer.imagePath = "../icons/dealerWednesday.png";
                        break;

                }
                myListOfMapMarkers.Add(myDealer);
            }
            myReader.Close();
            return myListOfMapMarkers;
        }

        /// <summary>
        /// Returns markers for invoiced trips (INVOICE &gt; 0) in the range, ordered by trip date
        /// and placed at the work order owner's address. Invoices whose address could not be
        /// geocoded after two tries are added to listOfUnKnownGeoCodes, which the caller must
        /// supply. The list must not be null once such a failure happens.
        /// </summary>
        public static MapMarkerCollection<currentTrips> getListOfTrips(DateTime startDate, DateTime endDate, string tech, List<string> listOfUnKnownGeoCodes )
        {
            DateTime myEndDateTime = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);
            string myEndDate = String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:m:s}", myEndDateTime);

            // The RIGHT JOIN from tabWORKORDER to tabTRIP keeps every trip, even one without a
            // work order. The LEFT JOIN to tabADDRESS may leave CODE null, and the WHERE clause
            // then drops that row, so only trips with a known address remain.
            string SQLString = @"SELECT tabTRIP.INVOICE, tabTRIP.TRIPDATE, tabTRIP.JOBSIZE, tabTRIP.TECH, tabWORKORDER.CATEGORY, tabWORKORDER.MODEL, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabADDRESS.CODE AS CODE, tabADDRESS.ADDR, tabZIP.ZIPCODE, tabZIP.CITY,tabZIP.STATE
FROM tabZIP RIGHT JOIN ((tabWORKORDER RIGHT JOIN tabTRIP ON tabWORKORDER.INVOICE = tabTRIP.INVOICE) LEFT JOIN tabADDRESS ON tabWORKORDER.OWNERCODE = tabADDRESS.CODE) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
            WHERE ( ((tabTRIP.INVOICE)>0) AND
            ( (tabADDRESS.CODE) is not null) AND 
            ( (tabTRIP.TRIPDATE) Between #" + String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy}", startDate) + "# And #" + myEndDate + "#) ";

            if (tech != "*")
            {
                SQLString = SQLString + "AND ((tabTRIP.TECH)=?)) ORDER BY tabTRIP.TRIPDATE";
            }
            else
            {
                SQLString = SQLString + ") ORDER BY tabTRIP.TRIPDATE";
            }
            OleDbCommand myCommand = new OleDbCommand(SQLString, DataBaseConnection.MyConn);
            if (tech != "*")
                myCommand.Parameters.AddWithValue("?", tech ?? "");
            OleDbDataReader myReader = myCommand.ExecuteReader();
            MapMarkerCollection<currentTrips> myCurrentTrips = new MapMarkerCollection<currentTrips>();
            while (myReader.Read())
            {
                currentTrips myTrip = new currentTrips();
                myTrip.invoice = Convert.ToInt32(myReader["INVOICE"]);
                // For a missing latitude, the full address is loaded through Address by CODE
                // rather than taken from the joined columns.
                if (myReader["LATITUDE"].ToString() == "")
                {
                    SOLMEREN.Customer.Address newAddress = new SOLMEREN.Customer.Address(Convert.ToInt32(myReader["CODE"]));
                    GeoCodeStruct myGeoCode= new GeoCodeStruct();
                    // Up to two geocoding attempts: a result with a latitude breaks out at once. A
                    // failure on the first pass (i = 0) leads to a pause and a second try. Only a
                    // failure on the second pass (i = 1) records "invoice Exception Message: ..."
                    // in the caller's list.
                    for (int i = 0; i < 2;i++ )
                    {
                        try
                        {
                            myGeoCode = GeoCodes.getGeoCode(newAddress.CustAddress + " " + newAddress.City + " " + newAddress.State + " " + newAddress.ZipCode);
                            if (myGeoCode.Latitude != null)
                                break;
                            // getGeoCode swallows its own failures, so one that found nothing is raised here.
                            throw new SOLMEREN.Google.GeoCodeLocationNotFoundException("no location for address " + myReader["CODE"]);
                        }
                        catch(SOLMEREN.Google.GeoCodeLocationNotFoundException e)
                        {
                            if (i == 1)
                                listOfUnKnownGeoCodes.Add(myTrip.invoice + " Exception Message: " + e.Message);

                        }
                        catch(Exception ex)
                        {
                            if(i == 1)
                                listOfUnKnownGeoCodes.Add(myTrip.invoice + " Exception Message: " + ex.Message);
                                
                        }

                        // The 2-second pause runs only between the first and second attempt, never
                        // after the last one.
                        if(i != 1)
                            Thread.Sleep(2000);
                    }

                    // This runs whether or not geocoding succeeded. After two failures myGeoCode
                    // keeps the last value returned, or the default struct if every call threw.
                    // That value is saved for the address and copied to the marker.
                    myGeoCode.solmerenAddressID = Convert.ToInt32(myReader["CODE"]);
                    GeoCodes.addAddressGeoCode(myGeoCode);
                    myTrip.Latitude = myGeoCode.Latitude;
                    myTrip.Longitude = myGeoCode.Longitude;
                }
                else
                {
                    myTrip.Latitude = myReader["LATITUDE"].ToString();
                    myTrip.Longitude = myReader["LONGITUDE"].ToString();
                }

                // The trip's weekday is kept both in dayOfWeek and in the choice of icon below.
                DateTime tripDate = Convert.ToDateTime(myReader["TRIPDATE"]);
                myTrip.dayOfWeek = tripDate.DayOfWeek;
                myTrip.tripDate = tripDate;
                myTrip.tech = myReader["TECH"].ToString();
                myTrip.category = myReader["CATEGORY"].ToString();
                myTrip.City = myReader["CITY"].ToString();
                myTrip.Zip = myReader["ZipCode"].ToString();
                myTrip.state = myReader["State"].ToString();
                myTrip.address = myReader["addr"].ToString();
                myTrip.jobSize = myReader["JobSize"].ToString();
                switch (tripDate.DayOfWeek)
                {
                    case DayOfWeek.Friday:
                        myTrip.imagePath = "../icons/friday.png";
                        break;
                    case DayOfWeek.Monday:
                        myTrip.imagePath = "../icons/monday.png";
                        break;
                    case DayOfWeek.Saturday:
                        myTrip.imagePath = "../icons/saturday.png";
                        break;
                    case DayOfWeek.Sunday:
                        break;
                    case DayOfWeek.Thursday:
                        myTrip.imagePath = "../icons/thursday.png";
                        break;
                    case DayOfWeek.Tuesday:
                        myTrip.imagePath = "../icons/tuesday.png";
                        break;
                    case DayOfWeek.Wednesday:
                        myTrip.imagePath = "../icons/wednesday.png";
                        break;

                }
                myCurrentTrips.Add(myTrip);
            }

            myReader.Close();


            return myCurrentTrips;
        }

        /// <summary>
        /// Sums JOBSIZE per trip day over the same trips as getListOfTrips and returns one entry
        /// per day. Each day's total is shown as a duration, with JOBSIZE counted in minutes.
        /// </summary>
        public static List<JobSizeInfo> getJobSize(DateTime startDate, DateTime endDate, string tech)
        {
            List<JobSizeInfo> listOfJobSize = new List<JobSizeInfo>();

            DateTime myEndDateTime = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);
            string myEndDate = String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:m:s}", myEndDateTime);
            // Grouping on the date formatted as text puts every trip of one day into a single
            // group, whatever its time of day.
            string SQLString = "SELECT Sum(tabTRIP.JOBSIZE) AS SumOfJOBSIZE1, Format([TRIPDATE],\"mm/dd/yyyy\") AS TRIPDATE1";
            SQLString += " FROM tabZIP RIGHT JOIN ((tabWORKORDER RIGHT JOIN tabTRIP ON tabWORKORDER.INVOICE = tabTRIP.INVOICE) LEFT JOIN tabADDRESS ON tabWORKORDER.OWNERCODE = tabADDRESS.CODE) ON tabZIP.ZIPCODE = tabADDRESS.ZIP";
            SQLString += " WHERE ( ((tabTRIP.INVOICE)>0) AND ( (tabADDRESS.CODE) is not null) AND ( (tabTRIP.TRIPDATE) Between #" + String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy}", startDate) + "# And #" + myEndDate + "#) ";
            if (tech != "*")
            {
                SQLString = SQLString + "AND ((tabTRIP.TECH)=?)) GROUP BY Format([TRIPDATE],\"mm/dd/yyyy\") ";
            }
            else
            {
                SQLString = SQLString + ") GROUP BY Format([TRIPDATE],\"mm/dd/yyyy\"); ";
            }
            OleDbCommand myCommand = new OleDbCommand(SQLString, DataBaseConnection.MyConn);
            if (tech != "*")
                myCommand.Parameters.AddWithValue("?", tech ?? "");
            OleDbDataReader myReader = myCommand.ExecuteReader();

            while (myReader.Read())
            {
                JobSizeInfo myJobSizes = new JobSizeInfo();
                // The summed JOBSIZE is taken as minutes: a total of 150 becomes "02:30:00". A
                // total above 32767 makes Convert.ToInt16 throw OverflowException.
                TimeSpan jobTime = new TimeSpan(0, Convert.ToInt16(myReader["sumOfJobSize1"]), 0);
                myJobSizes.jobSize = jobTime.ToString();
                // TRIPDATE1 already comes back as text, and a string ignores format specifiers, so
                // the query's formatted day passes through unchanged.
                myJobSizes.TripDate = String.Format("{0:MM/dd/yyyy}", myReader["TRIPDATE1"]);
                listOfJobSize.Add(myJobSizes);
            }


            myReader.Close();

            return listOfJobSize;

        }

        /// <summary>
        /// Builds a calendar table with start, end, name, column1 (the tech) and id (the invoice).
        /// It covers invoiced trips with a known address in a fixed date range, for every tech.
        /// </summary>
        public static DataTable getCalendarTrips()
        {
            DataTable myTable = new DataTable();
            myTable.Columns.Add("start", typeof(DateTime));
            myTable.Columns.Add("end", typeof(DateTime));
            myTable.Columns.Add("name", typeof(string));
            myTable.Columns.Add("column1", typeof(string));
            myTable.Columns.Add("id", typeof(string));
            // The range is fixed in code; the end date has no time part, so only the first moment
            // of that day is included.
            DateTime startDate = new DateTime(2012, 1, 1);
            DateTime endDate = new DateTime(2014, 1, 1);
            string tech = "*";
            string SQLString = @"SELECT tabTRIP.INVOICE, tabTRIP.STARTWINDOWTIME ,tabTRIP.ENDWINDOWTIME , tabTRIP.JOBSIZE, tabTRIP.TRIPDATE, tabTRIP.JOBSIZE, tabTRIP.TECH, tabWORKORDER.CATEGORY, tabWORKORDER.MODEL, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabADDRESS.CODE AS CODE, tabZIP.ZIPCODE, tabZIP.CITY
FROM tabZIP RIGHT JOIN ((tabWORKORDER RIGHT JOIN tabTRIP ON tabWORKORDER.INVOICE = tabTRIP.INVOICE) LEFT JOIN tabADDRESS ON tabWORKORDER.OWNERCODE = tabADDRESS.CODE) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
            WHERE ( ((tabTRIP.INVOICE)>0) AND
            ( (tabADDRESS.CODE) is not null) AND 
            ( (tabTRIP.TRIPDATE) Between #" + String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy}", startDate) + "# And #" + String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy}", endDate) + "#) ";

            if (tech != "*")
            {
                SQLString = SQLString + "AND ((tabTRIP.TECH)='" + tech + "'))";
            }
            else
            {
                SQLString = SQLString + ")";
            }

            try
            {

                OleDbConnection myConn = DataBaseConnection.MyConn;
                OleDbCommand myCommand = new OleDbCommand(SQLString, myConn);
                OleDbDataReader myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    DataRow myRow = myTable.NewRow();
                    DateTime myTripDate = Convert.ToDateTime(myReader["TRIPDATE"]);
                    // A missing or zero time window falls back to the trip date itself as the
                    // start, with the job size in minutes added for the end.
                    if (Convert.IsDBNull(myReader["ENDWINDOWTIME"]) || Convert.IsDBNull(myReader["STARTWINDOWTIME"]) || Convert.ToInt16(myReader["STARTWINDOWTIME"]) == 0 || Convert.ToInt16(myReader["ENDWINDOWTIME"]) == 0)
                    {
                        myRow["start"] = myTripDate;
                        int jobSize = Convert.ToInt16(myReader["JOBSIZE"]);
                        // A JOBSIZE of 0 gives a default 40-minute slot: a trip at 09:00 ends at
                        // 09:40.
                        if (jobSize == 0)
                            myRow["end"] = myTripDate.AddMinutes(40).ToString();
                        else
                            myRow["end"] = myTripDate.AddMinutes(Convert.ToInt16(myReader["JOBSIZE"]));
                    }
                    else
                    {
                        int startTime = Convert.ToInt16(myReader["STARTWINDOWTIME"]);
                        int endTime;
                        // End-window values 1 to 5 are taken as afternoon hours and shifted by 12,
                        // so 3 becomes 15:00. Values 6 and above are used as the hour as they
                        // stand; the start window is never shifted.
                        if (Convert.ToInt16(myReader["ENDWINDOWTIME"]) < 1 || Convert.ToInt16(myReader["ENDWINDOWTIME"]) > 5)
                            endTime = Convert.ToInt16(myReader["ENDWINDOWTIME"]);
                        else
                            endTime = Convert.ToInt16(myReader["ENDWINDOWTIME"]) + 12;

                        // Windows are whole hours on the trip's day. An hour outside 0 to 23 makes
                        // the DateTime constructor throw ArgumentOutOfRangeException.
                        DateTime startDateTime = new DateTime(myTripDate.Year, myTripDate.Month, myTripDate.Day, startTime, 0, 0);
                        DateTime endDateTime = new DateTime(myTripDate.Year, myTripDate.Month, myTripDate.Day, endTime, 0, 0);
                        myRow["start"] = startDateTime;
                        myRow["end"] = endDateTime;
                    }
                    myRow["id"] = myReader["INVOICE"];
                    // Example: invoice 512 with JOBSIZE 60 gives "Invoice 512 JobSize:60 "
                    // followed by the tech and the city, each separated by a space.
                    myRow["name"] = "Invoice " + myReader["INVOICE"] + " JobSize:" + myReader["JOBSIZE"] + " " + myReader["TECH"] + " " + myReader["CITY"];
                    myRow["column1"] = myReader["TECH"].ToString();
                    myTable.Rows.Add(myRow);
                }
                myReader.Close();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
            }
            return myTable;
        }

        /// <summary>
        /// Same row building as getCalendarTrips, but for a range given as a start plus a number of
        /// days, with an optional tech filter. There is no column1.
        /// </summary>
        public static DataTable getRecords(DateTime start, int days, string tech = null)
        {
            DataTable myTable = new DataTable();
            myTable.Columns.Add("start", typeof(DateTime));
            myTable.Columns.Add("end", typeof(DateTime));
            myTable.Columns.Add("name", typeof(string));
            myTable.Columns.Add("id", typeof(string));
            // The range runs from midnight of start up to start.AddDays(days) at start's own time
            // of day. With start at midnight and days = 7, it ends at midnight seven days later
            // ("00:0:0"), and Between includes that instant.
            string SQLString = @"SELECT tabTRIP.INVOICE, tabTRIP.STARTWINDOWTIME ,tabTRIP.ENDWINDOWTIME , tabTRIP.JOBSIZE, tabTRIP.TRIPDATE, tabTRIP.JOBSIZE, tabTRIP.TECH, tabWORKORDER.CATEGORY, tabWORKORDER.MODEL, tabADDRESS.LATITUDE, tabADDRESS.LONGITUDE, tabADDRESS.CODE AS CODE, tabZIP.ZIPCODE, tabZIP.CITY
FROM tabZIP RIGHT JOIN ((tabWORKORDER RIGHT JOIN tabTRIP ON tabWORKORDER.INVOICE = tabTRIP.INVOICE) LEFT JOIN tabADDRESS ON tabWORKORDER.OWNERCODE = tabADDRESS.CODE) ON tabZIP.ZIPCODE = tabADDRESS.ZIP
            WHERE ( ((tabTRIP.INVOICE)>0) AND
            ( (tabADDRESS.CODE) is not null) AND 
            ( (tabTRIP.TRIPDATE) Between #" + String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy}", start) + "# And #" + String.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:m:s}", start.AddDays(days)) + "#) ";

            if (tech != "*")
            {
                // As in the other queries, a null tech takes this branch and filters on an empty
                // TECH value.
                SQLString = SQLString + "AND ((tabTRIP.TECH)=?))";
            }
            else
            {
                SQLString = SQLString + ")";
            }

            try
            {
                OleDbCommand myCommand = new OleDbCommand(SQLString, DataBaseConnection.MyConn);
                if (tech != "*")
                    myCommand.Parameters.AddWithValue("?", tech ?? "");
                OleDbDataReader myReader = myCommand.ExecuteReader();
                while (myReader.Read())
                {
                    DataRow myRow = myTable.NewRow();
                    DateTime myTripDate = Convert.ToDateTime(myReader["TRIPDATE"]);
                    // A missing or zero window gives a row starting at the trip date, ending
                    // JOBSIZE minutes later or 40 minutes later when JOBSIZE is 0. Otherwise the
                    // window hours are used, with end values 1 to 5 moved to the afternoon.
                    if (Convert.IsDBNull(myReader["ENDWINDOWTIME"]) || Convert.IsDBNull(myReader["STARTWINDOWTIME"]) || Convert.ToInt16(myReader["STARTWINDOWTIME"]) == 0 || Convert.ToInt16(myReader["ENDWINDOWTIME"]) == 0)
                    {
                        myRow["start"] = myTripDate;
                        int jobSize = Convert.ToInt16(myReader["JOBSIZE"]);
                        if (jobSize == 0)
                            myRow["end"] = myTripDate.AddMinutes(40).ToString();
                        else
                            myRow["end"] = myTripDate.AddMinutes(Convert.ToInt16(myReader["JOBSIZE"]));
                    }
                    else
                    {
                        int startTime = Convert.ToInt16(myReader["STARTWINDOWTIME"]);
                        int endTime;
                        if (Convert.ToInt16(myReader["ENDWINDOWTIME"]) < 1 || Convert.ToInt16(myReader["ENDWINDOWTIME"]) > 5)
                            endTime = Convert.ToInt16(myReader["ENDWINDOWTIME"]);
                        else
                            endTime = Convert.ToInt16(myReader["ENDWINDOWTIME"]) + 12;

                        DateTime startDateTime = new DateTime(myTripDate.Year, myTripDate.Month, myTripDate.Day, startTime, 0, 0);
                        DateTime endDateTime = new DateTime(myTripDate.Year, myTripDate.Month, myTripDate.Day, endTime, 0, 0);
                        myRow["start"] = startDateTime;
                        myRow["end"] = endDateTime;
                    }
                    myRow["id"] = myReader["INVOICE"];
                    myRow["name"] = "Invoice " + myReader["INVOICE"] + " JobSize:" + myReader["JOBSIZE"] + " " + myReader["TECH"] + " " + myReader["CITY"];
                    myTable.Rows.Add(myRow);
                }
                myReader.Close();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
            }
            return myTable;
        }
    }


}
