/*
 * Value type holding string coordinates, an invoice number, address text, a content description
 * and a TAT string.
 */
#region Imports


#endregion Imports

namespace SOLMEREN.Google
{
    public struct PartsIn7orLessDays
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
