/*
 * Value type grouping street address text parts with a numeric address identifier.
 */
#region Imports


#endregion Imports

namespace SOLMEREN.Google
{
    public struct Address
    {
        public string address;
        public string city;
        public string state;
        public string zipcode;
        public long addressID;
    }
}
