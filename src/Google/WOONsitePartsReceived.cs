/*
 * Holds one on-site work order whose parts arrived, as a map marker with address, billing and trip
 * details. The example caller prints its invoice, City and coordinates from
 * WorkOrder.getWOOnsitePartsReceived.
 */
#region Imports


#endregion Imports

namespace SOLMEREN.Google
{
    /// <summary>
    /// An on-site work order whose parts came in. Coordinates and TAT are strings.
    /// </summary>
    public struct WOONsitePartsReceived
    {
        public string Latitude;
        public string Longitude;
        /// <summary>
        /// This is the only numeric field. The request date and MaxOfTripDate are strings, not
        /// DateTime.
        /// </summary>
        public long invoice;
        public string address;
        public string City;
        public string State;
        public string Zip;
        public string TAT;
        public string BillToCode;
        public string Brand;
        public string Model;
        public string RequestDate;
        public string Tech;
        public string BillCode;
        public string CAT;
        public string Dept;
        public string LastName;
        public string partsReceivedNotes;
        public string MaxOfTripDate;
        public string jobSize;
        public string ContentDescription;
    }
}
