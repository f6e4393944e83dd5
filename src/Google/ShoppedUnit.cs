#region Imports


#endregion Imports

namespace SOLMEREN.Google
{
    /// <summary>
    /// A unit in the shop. Coordinates and TAT are strings, as in PartsIn7orLessDays.
    /// </summary>
    public struct ShoppedUnit
    {
        public string Latitude;
        public string Longitude;
        public long invoice;
        public string Address;
        public string ZipCode;
        public string City;
        public string State;
        public string ContentDescription;
        public string TAT;
    }
}
