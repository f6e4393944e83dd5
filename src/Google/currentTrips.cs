#region Imports

using System;

#endregion Imports

namespace SOLMEREN.Google
{
    /// <summary>
    /// One invoiced trip on the map. Coordinates are strings, as in the other markers.
    /// </summary>
    public struct currentTrips
    {
        public string Latitude;
        public string Longitude;
        public long invoice;
        public DayOfWeek dayOfWeek;
        public DateTime tripDate;
        public string tech;
        public string category;
        public string City;
        public string Zip;
        public string state;
        public string address;
        public string jobSize;
        public string imagePath;
    }
}
