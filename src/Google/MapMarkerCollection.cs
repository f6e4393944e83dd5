namespace SOLMEREN.Google
{
    using System.Collections.Generic;

    /// <summary>
    /// The markers one lookup puts on the dispatch map, in the order they were added.
    /// </summary>
    public class MapMarkerCollection<T> : List<T>
    {
    }
}
