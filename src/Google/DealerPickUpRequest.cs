/*
 * Value type pairing a dealer's location text and string coordinates with trip fields.
 */
#region Imports

using System;

#endregion Imports

namespace SOLMEREN.Google
{
    public struct DealerPickUpRequest
    {
        public string Latitude;
        public string Longitude;
        public string Dealername;
        public string Address;
        public string ZipCode;
        public string City;
        public string State;
        public string ContentDescription;
        /// <summary>
        /// When left unassigned, this holds DateTime.MinValue, the default for a struct field.
        /// </summary>
        public DateTime tripDate;
        public string tech;
        public string imagePath;
        public string note;
    }
}
