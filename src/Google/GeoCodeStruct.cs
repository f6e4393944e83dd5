/*
 * Value type pairing string coordinates and a location type with an address identifier.
 */
#region Imports


#endregion Imports

namespace SOLMEREN.Google
{
    public struct GeoCodeStruct
    {
        public string Latitude;
        public string Longitude;
        public string locationType;
        public long solmerenAddressID;
    }
}
