/*
 * Value type describing one part by number, description, in date, state and location.
 */
#region Imports

using System;

#endregion Imports

namespace SOLMEREN.PoItems
{
    public struct Part
    {
        public string sPartNumber;
        public string sPartDescription;
        public DateTime dInDate;
        public string sState;
        public string sPartLocation;
    }
}
