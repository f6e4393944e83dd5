namespace SOLMEREN.Tests
{
    using System.Data;
    using SOLMEREN.Google;
    using Xunit;

    [Collection("db")]
    public class GeocodeTests
    {
        [Fact]
        public void GeoCodeOfAnAddressWithAKnownZipIsThatZipsCentre()
        {
            GeoCodeStruct code = GeoCodes.getGeoCode("1 Main St Springfield IL 62701");

            Assert.Equal("39.8", code.Latitude);
            Assert.Equal("-89.6495", code.Longitude);
            Assert.Equal("APPROXIMATE", code.locationType);
        }

        [Fact]
        public void GeoCodeTheServiceCannotPlaceFillsNothing()
        {
            GeoCodeStruct code = GeoCodes.getGeoCode("1 Main St Nowhere");

            // The fields are null, not empty strings, when the answer has no location.
            Assert.Null(code.Latitude);
            Assert.Null(code.Longitude);
            Assert.Null(code.locationType);
        }

        [Fact]
        public void AddressToLongitudeLatitudeGivesATableWithLatAndLng()
        {
            DataTable location = GeoCodes.AddressToLongitudeLatitude("9 Rodeo Dr Beverly Hills CA 90210");

            // ReadXml without a schema makes every column a string, so lat and lng are compared as
            // text.
            Assert.Equal("34.0901", location.Rows[0]["lat"]);
            Assert.Equal("-118.4065", location.Rows[0]["lng"]);
        }

        [Fact]
        public void SetAddressGeoCodeSavesTheCoordinatesOnThatAddress()
        {
            // Code 100 is used by no other test in the shared database.
            DatabaseFixture.Exec("insert into tabADDRESS (CODE, ADDR, ZIP) values (100, '1 Main St', '62701')");

            GeoCodes.setAddressGeoCode("1 Main St Springfield IL 62701", 100);

            Assert.Equal("39.8", DatabaseFixture.Scalar("select LATITUDE from tabADDRESS where CODE = 100"));
            Assert.Equal("-89.6495", DatabaseFixture.Scalar("select LONGITUDE from tabADDRESS where CODE = 100"));

            // An address the service cannot place keeps the coordinates it had.
            GeoCodes.setAddressGeoCode("1 Main St Nowhere", 100);

            // The second call could not place its address, so the first call's value must still be
            // there.
            Assert.Equal("39.8", DatabaseFixture.Scalar("select LATITUDE from tabADDRESS where CODE = 100"));
        }
    }
}
