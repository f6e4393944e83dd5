/*
 * Holds one unit waiting on research as a map marker: its coordinates, address and work-order
 * details. WorkOrder.getUnitsRequiringMoreInfo returns these, and the example caller prints
 * invoice, City and the coordinates of each.
 */
#region Imports


#endregion Imports

namespace SOLMEREN.Google
{
    /// <summary>
    /// A unit waiting on research. Coordinates and TAT are strings.
    /// </summary>
    public struct UnitsRequiringMoreInfo
    {
        public string Latitude;
        public string Longitude;
        /// <summary>
        /// This is the only numeric field. Dates, tech and job size are all kept as strings.
        /// </summary>
        public long invoice;
        public string Address;
        public string ZipCode;
        public string City;
        public string State;
        public string ContentDescription;
        public string TAT;
        public string brand;
        public string model;
        public string receivedate;
        public string researchTech;
        public string dateAssignedToTech;
        public string billCode;
        public string status;
        public string category;
        public string shelf;
        public string lastName;
        public string department;
        public string firstname;
        public string notes;
        public string jobSize;
    }
}
