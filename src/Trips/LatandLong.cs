/*
 * Value type holding latitude and longitude as doubles, where the other structs use strings.
 */
#region Imports


#endregion Imports

namespace SOLMEREN.Trips
{
    public struct LatandLong
    {
        public double Latitude;
        public double Longitude;
    }
}
