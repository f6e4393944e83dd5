namespace SOLMEREN.Google
{
    using System.Data;
    using System.Net;

    public static class Resources
    {
        /// <summary>
        /// Reads the XML at url into a DataSet and returns its location table, which holds the
        /// lat and lng of the geocode answer; null when the answer has no location.
        /// </summary>
        public static DataTable DownloadXML(string url)
        {
            DataSet ds = new DataSet();
            using (WebResponse wr = WebRequest.Create(url).GetResponse())
                ds.ReadXml(wr.GetResponseStream());
            return ds.Tables["location"];
        }
    }
}
