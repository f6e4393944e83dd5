/*
 * Looks up an address with the Google Geocoding XML API and stores the returned coordinates on an
 * address row in the database. setAddressGeoCode drives the usual path: getGeoCode builds and
 * sends the request, then walks the XML response with XPath into a GeoCodeStruct.
 * addAddressGeoCode then writes latitude and longitude through the shared DataBaseConnection.
 * AddressToLongitudeLatitude is a separate path that builds a request to the same endpoint and
 * returns whatever DataTable Resources.DownloadXML produces from it.
 */
namespace SOLMEREN.Google
{
    using System;
    using System.Xml.XPath;
    using System.Net;
    using System.Data;

    public static class GeoCodes
    {
        /// <summary>
        /// Converts the address to its long and longitude 
        /// </summary>
        /// <remarks>Use this to geocode Address codes which are part of the fullmonty object IFF you have an address code. 
        /// if you dont, use getGeoCode !!!!!!!!!!!
        /// </remarks>
        /// <param name="address"></param>
        /// <returns>datatable two records. one record for longitude one record for latitude. </returns>
        public static DataTable AddressToLongitudeLatitude(string address)
        {
            string Location = "http://maps.googleapis.com/maps/api/geocode/xml?address=";
            // The address is appended as given, without escaping, so any characters with meaning
            // in a query string must already be encoded by the caller.
            Location += address;
            Location += "&sensor=false";

            return Resources.DownloadXML(Location);
        }
        /// <summary>
        /// Returns a GeoCodeStruct filled from the response. Any exception, including a non-OK
        /// status, is written to the console and not rethrown. The struct then keeps only the
        /// fields set before the failure, which is none for a network error or a bad status, so
        /// callers test its fields instead of catching.
        /// </summary>
        public static GeoCodeStruct getGeoCode(string address)
        {
            GeoCodeStruct gcode = new GeoCodeStruct();
            WebResponse wr = null;

            string sURL;
            sURL = "http://maps.googleapis.com/maps/api/geocode/xml?address=";
            // Same request as AddressToLongitudeLatitude, but here the XML is parsed directly into
            // a GeoCodeStruct. The plain address text is escaped, so a '&' or '#' in it stays in
            // the address.
            sURL = sURL + Uri.EscapeDataString(address) + "&sensor=false";

            try
            {

                HttpWebRequest wrGETURL = (HttpWebRequest)WebRequest.Create(sURL);

                wrGETURL.Method = "GET";
                // For an HTTP error status, GetResponse throws rather than returning, and that
                // exception ends up in the catch below.
                wr = wrGETURL.GetResponse();

                if (wr != null)
                {
                    XPathDocument doc = new XPathDocument(wr.GetResponseStream());

                    XPathNavigator nav = doc.CreateNavigator();
                    // Select the status node
                    XPathNodeIterator statusIterator = nav.Select("/GeocodeResponse/status");
                    while (statusIterator.MoveNext())
                    {
                        // Any status other than "OK" throws GeoCodeLocationNotFoundException, but
                        // the catch below swallows it, so it never reaches the caller.
                        if (statusIterator.Current.Value != "OK")
                        {
                            Console.WriteLine("Error: response status = '" + statusIterator.Current.Value + "'");
                            throw new GeoCodeLocationNotFoundException(statusIterator.Current.Value);
                        }
                    }

                    // Select the result nodes
                    XPathNodeIterator resultIterator = nav.Select("/GeocodeResponse/result");
                    // Each result is visited and overwrites the same fields, so when the response
                    // holds several matches the struct ends up with the last one's lat, lng and
                    // location_type. Values are kept as the response text, not parsed into
                    // numbers.
                    while (resultIterator.MoveNext())
                    {
                        Console.WriteLine("Result: ");

                        XPathNodeIterator addressIterator = resultIterator.Current.Select("formatted_address");
                        while (addressIterator.MoveNext())
                        {
                            Console.WriteLine(" formatted_address: " + addressIterator.Current.Value);
                        }
                        XPathNodeIterator geomIterator = resultIterator.Current.Select("geometry");
                        while (geomIterator.MoveNext())
                        {
                            Console.WriteLine(" geometry: ");

                            XPathNodeIterator locIterator = geomIterator.Current.Select("location");
                            while (locIterator.MoveNext())
                            {
                                Console.WriteLine("     location: ");

                                XPathNodeIterator latIterator = locIterator.Current.Select("lat");
                                while (latIterator.MoveNext())
                                {
                                    Console.WriteLine("         lat: " + latIterator.Current.Value);
                                    gcode.Latitude = latIterator.Current.Value;
                                }
                                XPathNodeIterator longIterator = locIterator.Current.Select("lng");
                                while (longIterator.MoveNext())
                                {
                                    Console.WriteLine("         lng: " + longIterator.Current.Value);
                                    gcode.Longitude = longIterator.Current.Value;
                                }
                            }
                            XPathNodeIterator locationTypeIterator = geomIterator.Current.Select("location_type");
                            while (locationTypeIterator.MoveNext())
                            {
                                Console.WriteLine("         location_type: " + locationTypeIterator.Current.Value);
                                gcode.locationType = locationTypeIterator.Current.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is printed; the method goes on to return gcode as it stands.
                Console.WriteLine(e.Message);
            }
            finally
            {
                Console.WriteLine("Clean up");

                // This runs on success and on failure, so the response is closed whether or not
                // parsing finished.
                if (wr != null)
                {
                    wr.Close();
                    wr = null;
                }
            }
            return gcode;
        }
        public static void setAddressGeoCode(string fullAddress, long addressID)
        {
            // A failed lookup fills nothing, so it updates nothing and the stored coordinates stay.
            GeoCodeStruct gcode = getGeoCode(fullAddress);
            gcode.solmerenAddressID = addressID;
            if (gcode.Latitude != null)
                addAddressGeoCode(gcode);
        }
        public static void addAddressGeoCode(GeoCodeStruct geoInfo)
        {
            // OleDb binds "?" placeholders by position, not by name, so the three parameters below
            // must stay in this order: latitude, longitude, then the address ID matched against
            // CODE.
            System.Data.OleDb.OleDbCommand        itemCommand = new System.Data.OleDb.OleDbCommand();
                        itemCommand.Connection = SOLMEREN.Database.DataBaseConnection.MyConn;
                        itemCommand.CommandText = "update tabADDRESS set LATITUDE = ?, LONGITUDE = ? where CODE = ?";
                        // A null latitude or longitude is written as an empty string rather than
                        // as a database null.
                        itemCommand.Parameters.AddWithValue("?", geoInfo.Latitude ?? string.Empty);
                        itemCommand.Parameters.AddWithValue("?", geoInfo.Longitude ?? string.Empty);
                        itemCommand.Parameters.Add("?", System.Data.OleDb.OleDbType.Decimal).Value = geoInfo.solmerenAddressID;
                        // When no tabADDRESS row has that CODE, the update simply affects no rows
                        // and raises no error.
                        itemCommand.ExecuteNonQuery();
            
            
        }
    }
}
