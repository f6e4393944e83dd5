/*
 * Seeds addresses, work orders, dealers and trips through the fixture, then checks the Trips
 * lookups: dealer pickups, the trip list and its geocoding, daily job-size totals, calendar rows
 * and per-tech records, plus the two distance formulas. Every test uses its own address codes,
 * invoices and dates because the database is shared and nothing here deletes rows.
 */
namespace SOLMEREN.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using SOLMEREN.Google;
    using SOLMEREN.Trips;
    using Xunit;

    [Collection("db")]
    public class TripsTests
    {
        /// <summary>
        /// Invoice 0 with a dealer code is what getDealerPickUpRequests reports. NOTE becomes "note
        /// " plus the dealer, and window hours default to null.
        /// </summary>
        private static void Trip(long invoice, string tripDate, string tech, int jobSize = 0, string dealer = null, object start = null, object end = null)
        {
            DatabaseFixture.Exec("insert into tabTRIP (INVOICE, DEALERCODE, TRIPDATE, TECH, JOBSIZE, NOTE, STARTWINDOWTIME, ENDWINDOWTIME) values (?, ?, ?, ?, ?, ?, ?, ?)",
                invoice, dealer, tripDate, tech, jobSize, "note " + dealer, start, end);
        }

        private static void WorkOrder(long invoice, long ownerCode)
        {
            // Owner and customer are both the address code, and the category is always WASHER,
            // which is where trips[1].category comes from.
            DatabaseFixture.Exec("insert into tabWORKORDER (INVOICE, OWNERCODE, CUSTCODE, CATEGORY) values (?, ?, ?, 'WASHER')", invoice, ownerCode, ownerCode);
        }

        [Fact]
        public void DealerPickUpsAreUninvoicedDealerTripsInTheRangeWithTheirWeekdayIcon()
        {
            DatabaseFixture.Address(200, "62701", "39.1", "-89.1");
            DatabaseFixture.Address(201, "90210");
            DatabaseFixture.Exec("insert into tabDEALERS values ('D200', 200), ('D201', 201)");
            // March 4, 2013 is a Monday and March 10 a Sunday. The 17:30 trip on the end date is
            // still expected, the 3/11 trip is outside the range, and invoice 7 is already
            // invoiced.
            Trip(0, "2013-03-04 09:00:00", "AB", dealer: "D200");
            Trip(0, "2013-03-10 17:30:00", "CD", dealer: "D201");
            Trip(0, "2013-03-11 09:00:00", "AB", dealer: "D200");
            Trip(7, "2013-03-05 09:00:00", "AB", dealer: "D200");

            List<DealerPickUpRequest> all = Trips.getDealerPickUpRequests(new DateTime(2013, 3, 4), new DateTime(2013, 3, 10), "*");

            Assert.Equal(new[] { "D200", "D201" }, all.Select(d => d.Dealername).OrderBy(d => d));
            DealerPickUpRequest monday = all.Single(d => d.Dealername == "D200");
            Assert.Equal(("39.1", "../icons/dealerMonday.png", "AB", "note D200", "Springfield"), (monday.Latitude, monday.imagePath, monday.tech, monday.note, monday.City));
            DealerPickUpRequest sunday = all.Single(d => d.Dealername == "D201");
            // A Sunday pickup gets no icon.
            Assert.Null(sunday.imagePath);
            // The dealer's address had no coordinates: geocoded at its ZIP's centre, and saved.
            Assert.Equal("34.0901", sunday.Latitude);
            Assert.Equal("34.0901", DatabaseFixture.Scalar("select LATITUDE from tabADDRESS where CODE = 201"));

            // With tech AB, only D200's trip is left.
            Assert.Equal(new[] { "D200" }, Trips.getDealerPickUpRequests(new DateTime(2013, 3, 4), new DateTime(2013, 3, 10), "AB").Select(d => d.Dealername));
        }

        [Fact]
        public void ListOfTripsGeocodesAddressesWithoutCoordinatesAndReportsThoseItCannotPlace()
        {
            DatabaseFixture.Address(210, "62701", "39.5", "-89.5");
            DatabaseFixture.Address(211, "90210");
            DatabaseFixture.Address(212, "00001");
            WorkOrder(300, 210);
            WorkOrder(301, 211);
            WorkOrder(302, 212);
            Trip(300, "2013-04-02 10:00:00", "AB", 60);
            Trip(301, "2013-04-01 08:00:00", "CD", 30);
            Trip(302, "2013-04-03 08:00:00", "AB", 30);
            // This uninvoiced dealer trip must not appear in the trip list.
            Trip(0, "2013-04-02 08:00:00", "AB", dealer: "D200");
            List<string> unknown = new List<string>();

            List<currentTrips> trips = Trips.getListOfTrips(new DateTime(2013, 4, 1), new DateTime(2013, 4, 7), "*", unknown);

            // Trips come back by trip date: 301 on 4/1, 300 on 4/2, then 302 on 4/3.
            Assert.Equal(new long[] { 301, 300, 302 }, trips.Select(t => t.invoice));
            // trips[1] is invoice 300 on Tuesday 4/2. Its job size comes back as the string "60",
            // and its address is the fixture's "210 Main St".
            Assert.Equal(("39.5", DayOfWeek.Tuesday, "../icons/tuesday.png", "WASHER", "Springfield", "210 Main St", "60"),
                (trips[1].Latitude, trips[1].dayOfWeek, trips[1].imagePath, trips[1].category, trips[1].City, trips[1].address, trips[1].jobSize));
            Assert.Equal(("34.0901", "-118.4065"), (trips[0].Latitude, trips[0].Longitude));
            Assert.Equal("34.0901", DatabaseFixture.Scalar("select LATITUDE from tabADDRESS where CODE = 211"));
            // ZIP 00001 cannot be placed, so the latitude stays null and the invoice is reported
            // in unknown as "302 ...".
            Assert.Null(trips[2].Latitude);
            Assert.StartsWith("302 ", Assert.Single(unknown));

            // The unknown list is reused here, and only the invoices returned are checked.
            Assert.Equal(new long[] { 301 }, Trips.getListOfTrips(new DateTime(2013, 4, 1), new DateTime(2013, 4, 7), "CD", unknown).Select(t => t.invoice));
        }

        [Fact]
        public void JobSizeSumsTheMinutesOfEachTripDay()
        {
            DatabaseFixture.Address(220, "62701", "39.5", "-89.5");
            WorkOrder(310, 220);
            WorkOrder(311, 220);
            WorkOrder(312, 220);
            Trip(310, "2013-05-06 08:00:00", "AB", 90);
            Trip(311, "2013-05-06 13:00:00", "AB", 60);
            // On 5/6, AB's 90 and 60 minutes add up to 150, which is "02:30:00". The 23:00 trip
            // stays on 5/7 with "00:30:00". Dates are MM/dd/yyyy strings.
            Trip(312, "2013-05-07 23:00:00", "CD", 30);

            List<Trips.JobSizeInfo> sizes = Trips.getJobSize(new DateTime(2013, 5, 6), new DateTime(2013, 5, 7), "*");

            Assert.Equal(new[] { ("05/06/2013", "02:30:00"), ("05/07/2013", "00:30:00") }, sizes.Select(s => (s.TripDate, s.jobSize)).OrderBy(s => s));
            // CD has trips only on 5/7.
            Assert.Equal(new[] { "05/07/2013" }, Trips.getJobSize(new DateTime(2013, 5, 6), new DateTime(2013, 5, 7), "CD").Select(s => s.TripDate));
        }

        [Fact]
        public void CalendarRowsTakeTheWindowHoursOrTheJobSize()
        {
            DatabaseFixture.Address(230, "62701", "39.5", "-89.5");
            WorkOrder(320, 230);
            WorkOrder(321, 230);
            WorkOrder(322, 230);
            // A window of 8 to 3 gives 8:00 to 15:00, so end hour 3 is expected as 3 PM. The
            // trip's 00:00 time is not used.
            Trip(320, "2013-06-03 00:00:00", "AB", 60, start: 8, end: 3);
            // With no window and a job size of 0, the expected end is 10:10, which is 40 minutes
            // after 9:30.
            Trip(321, "2013-06-04 09:30:00", "AB", 0);
            // An end hour of 0 makes the window ignored. The trip runs from its 11:00 trip time
            // for 75 minutes, ending at 12:15.
            Trip(322, "2013-06-04 11:00:00", "CD", 75, start: 9, end: 0);

            // getCalendarTrips reads every trip in the shared database, so the rows are filtered
            // by id. Ids are strings here.
            DataRow[] rows = Trips.getCalendarTrips().Select("id in ('320', '321', '322')", "id");

            Assert.Equal(new DateTime(2013, 6, 3, 8, 0, 0), rows[0]["start"]);
            Assert.Equal(new DateTime(2013, 6, 3, 15, 0, 0), rows[0]["end"]);
            // The name is "Invoice", the invoice, "JobSize:" and the size, then the tech and the
            // city. column1 carries the tech.
            Assert.Equal("Invoice 320 JobSize:60 AB Springfield", rows[0]["name"]);
            Assert.Equal("AB", rows[0]["column1"]);
            Assert.Equal(new DateTime(2013, 6, 4, 10, 10, 0), rows[1]["end"]);
            Assert.Equal(new DateTime(2013, 6, 4, 11, 0, 0), rows[2]["start"]);
            Assert.Equal(new DateTime(2013, 6, 4, 12, 15, 0), rows[2]["end"]);
        }

        [Fact]
        public void RecordsCoverTheDaysFromStartForOneTech()
        {
            DatabaseFixture.Address(240, "62701", "39.5", "-89.5");
            WorkOrder(330, 240);
            WorkOrder(331, 240);
            WorkOrder(332, 240);
            Trip(330, "2013-07-01 08:00:00", "AB", 30, start: 10, end: 14);
            Trip(331, "2013-07-02 08:00:00", "CD", 30);
            Trip(332, "2013-07-04 08:00:00", "AB", 30);

            // 332 on 7/4 is outside the two days from 7/1, and tech AB rules out 331. The window
            // hours 10 and 14 become 10:00 and 14:00.
            DataTable records = Trips.getRecords(new DateTime(2013, 7, 1), 2, "AB");

            DataRow row = Assert.Single(records.Rows.Cast<DataRow>());
            Assert.Equal(("330", new DateTime(2013, 7, 1, 10, 0, 0), new DateTime(2013, 7, 1, 14, 0, 0)), (row["id"], row["start"], row["end"]));
            // With "*", both 330 and 331 are counted.
            Assert.Equal(2, Trips.getRecords(new DateTime(2013, 7, 1), 2, "*").Rows.Count);
        }

        [Fact]
        public void DistanceIsInKilometres()
        {
            // One degree of latitude along a meridian is about 111.19 km. The precision argument 2
            // rounds both values to two decimals before comparing.
            Assert.Equal(111.19, Distance.getDistance(new LatandLong { Latitude = 0, Longitude = 0 }, new LatandLong { Latitude = 1, Longitude = 0 }), 2);
        }

        [Fact]
        public void GoogleDistanceIsInMiles()
        {
            // The same degree is expected as about 69.08 miles, again compared at two decimals.
            Assert.Equal(69.08, GoogleDistance.distFrom(0, 0, 1, 0), 2);
        }
    }
}
