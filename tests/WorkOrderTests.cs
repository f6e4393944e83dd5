/*
 * Tests for the billing, PO item and work-order queries against a live database reached through
 * DatabaseFixture. Each test inserts rows under its own invoice and customer range (400s, 410s, up
 * to 480s), calls one query and asserts on the result. Where a query returns rows from the whole
 * table, the test keeps only its own range. The Order and PartDue helpers build work-order and PO
 * rows. Invoices drains a reader that a query returns.
 */
namespace SOLMEREN.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Linq;
    using SOLMEREN.Billing;
    using SOLMEREN.Google;
    using SOLMEREN.PoItems;
    using SOLMEREN.WorkOrders;
    using Xunit;

    /// <summary>
    /// xUnit runs tests in the same named collection one at a time, so these tests do not write to
    /// the shared tables in parallel.
    /// </summary>
    [Collection("db")]
    public class WorkOrderTests
    {
        /// <summary>
        /// Gives a timestamp relative to the run's clock, e.g. -10 is ten days before now.
        /// Date-window queries (TAT, due within seven days, age) then give the same result on any
        /// run date.
        /// </summary>
        private static string DaysFromNow(int days)
        {
            return DateTime.Now.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// OWNERCODE is set to the customer code. By default the order is OPEN, WASHER, priority 1
        /// and received 2013-01-01 08:00, which later age checks rely on.
        /// </summary>
        private static void Order(long invoice, long custCode, string service, string stat = "OPEN", string category = "WASHER", string pickedUp = null, int priority = 1, string received = "2013-01-01 08:00:00")
        {
            DatabaseFixture.Exec("insert into tabWORKORDER (INVOICE, CUSTCODE, OWNERCODE, SERVICECODE, STATCODE, CATEGORY, PICKEDUP, PRIORITY, RECEIVEDATE, BRAND, MODEL, JOBSIZE) values (?, ?, ?, ?, ?, ?, ?, ?, ?, 'ACME', 'M1', 45)",
                invoice, custCode, custCode, service, stat, category, pickedUp, priority, received);
        }

        /// <summary>
        /// The PO number equals the invoice, and the single WO line item is ordered for that
        /// invoice. Its part number is 'P' followed by the invoice, e.g. P460. A non-null inDate
        /// marks it received, and state sets its status.
        /// </summary>
        private static void PartDue(long invoice, int expectedInDays, string inDate = null, string state = null)
        {
            DatabaseFixture.Exec("insert into tabPO (PONUM, EXPECTED) values (?, ?)", invoice, DaysFromNow(expectedInDays));
            DatabaseFixture.Exec("insert into tabPOITEM (PONUM, PORDTYPE, PORDFOR, ORDFOR, PART, DESC, INDATE, STATE) values (?, 'WO', ?, ?, 'P' || ?, 'valve', ?, ?)", invoice, invoice, invoice, invoice, inDate, state);
        }

        /// <summary>
        /// Values are kept as the provider's boxed objects, so callers cast or use Convert.ToInt64.
        /// The reader is closed once drained.
        /// </summary>
        private static List<object> Invoices(OleDbDataReader reader)
        {
            List<object> invoices = new List<object>();
            while (reader.Read())
                invoices.Add(reader["INVOICE"]);
            reader.Close();
            return invoices;
        }

        [Fact]
        public void BillingInfoReadsTheInvoicesRows()
        {
            // The 401 row checks that rows of other invoices are left out.
            DatabaseFixture.Exec("insert into tabBilling values (400, 'A1'), (400, 'B2'), (401, 'C3')");

            OleDbDataReader bill = Billing.getBillingInfo(400);
            List<string> codes = new List<string>();
            while (bill.Read())
                codes.Add(bill["CODE"].ToString());
            bill.Close();

            Assert.Equal(new[] { "A1", "B2" }, codes);
        }

        [Fact]
        public void BillCodeJoinsTheCodesInOrderLeavingNullsOut()
        {
            // The NULL code sits between two codes, so the expected "A1B2" shows nulls skipped and
            // order kept.
            DatabaseFixture.Exec("insert into tabBilling values (410, 'A1'), (410, NULL), (410, 'B2')");

            Assert.Equal("A1B2", BillingHelper.getBillCode(410));
            // An invoice with no billing rows gives an empty string.
            Assert.Equal("", BillingHelper.getBillCode(411));
        }

        [Fact]
        public void WOPartsAreTheOrdersWOItemsAndAPendingPartHasNoInDate()
        {
            // P3 has type PO and P4 belongs to another order, so neither should appear.
            DatabaseFixture.Exec(@"insert into tabPOITEM (PORDTYPE, ORDFOR, PART, INDATE, LOC) values
                ('WO', 420, 'P1', '2013-01-02 00:00:00', 'SHELF 4'), ('WO', 420, 'P2', NULL, NULL), ('PO', 420, 'P3', NULL, NULL), ('WO', 421, 'P4', NULL, NULL)");

            List<Part> parts = PoItemsHelper.getWOParts(420);

            // A NULL INDATE maps to DateTime.MinValue and a NULL LOC maps to an empty location.
            Assert.Equal(new[] { ("P1", new DateTime(2013, 1, 2), "SHELF 4"), ("P2", DateTime.MinValue, "") }, parts.Select(p => (p.sPartNumber, p.dInDate, p.sPartLocation)));
        }

        [Fact]
        public void CustCodeIsReadAndLeavesTheSharedConnectionOpen()
        {
            Order(430, 530, "ON-SITE");

            Assert.Equal(530, WorkOrder.getCustCode(430));
            // An invoice with no work order gives 0.
            Assert.Equal(0, WorkOrder.getCustCode(439));
        }

        [Fact]
        public void OnSitePartsReceivedListsOrdersWithPartsInAndNoTripSince()
        {
            DatabaseFixture.Address(540, "62701");
            foreach (long invoice in new long[] { 440, 441, 442 })
            {
                // Invoice 442 is PICKED-UP, so it drops out even though its part is in.
                Order(invoice, 540, "ON-SITE", invoice == 442 ? "PICKED-UP" : "OPEN");
                DatabaseFixture.Exec("insert into tabPOITEM (PORDTYPE, ORDFOR, PART, CHECKEDIN, QUANT, INDATE) values ('WO', ?, 'P' || ?, 1, 1, '2013-02-05 00:00:00')", invoice, invoice);
            }
            DatabaseFixture.Exec("update tabWORKORDER set PartsReceivedNotes = 'Fragile & <heavy>' where INVOICE = 440");
            // The trip for 440 is before its parts arrived on 2013-02-05. The trip for 441 is on
            // that day, so only 440 still needs a trip.
            DatabaseFixture.Exec("insert into tabTRIP (INVOICE, TRIPDATE, TECH) values (440, '2013-02-03 09:00:00', 'AB'), (441, '2013-02-05 09:00:00', 'AB')");

            List<WOONsitePartsReceived> list;
            MapMarkerCollection<WOONsitePartsReceived> markers = WorkOrder.getWOOnsitePartsReceived(out list);

            WOONsitePartsReceived marker = Assert.Single(markers, m => m.invoice >= 440 && m.invoice <= 442);
            Assert.Equal(440, marker.invoice);
            // The out list holds the same markers the method returns.
            Assert.Equal(markers, list);
            Assert.Equal("39.8", marker.Latitude);
            Assert.Contains("Part: P440 ", marker.ContentDescription);
            // The notes appear HTML-encoded in the marker text.
            Assert.Contains("PartsReceivedNotes: Fragile &amp; &lt;heavy&gt; ", marker.ContentDescription);
        }

        [Fact]
        public void UnitsRequiringMoreInfoAreUnitsInResearchAndFollowTheDepartment()
        {
            DatabaseFixture.Address(550, "62701", "39.5", "-89.5");
            Order(450, 550, "SHOPPED");
            Order(451, 550, "SHOPPED", category: "OVEN");
            Order(452, 550, "SHOPPED");
            Order(453, 550, "SHOPPED", pickedUp: "2013-03-01 08:00:00");
            // All four orders are marked as needing more info. The research rows then decide which
            // ones stay.
            DatabaseFixture.Exec("update tabWORKORDER set NeedMoreInfo = 'YES', TECHRESEARCH = -1, shelf = 'B2' where INVOICE between 450 and 453");
            // 452 has a DATEDROPPED and 453 has no research row but is picked up, so only 450 and
            // 451 qualify.
            DatabaseFixture.Exec("insert into tabTECHRESEARCH (INVOICE, RESEARCHER, DATEDROPPED) values (450, 'AB', NULL), (451, 'CD', NULL), (452, 'AB', '2013-02-01 00:00:00')");

            List<UnitsRequiringMoreInfo> laundry;
            // "LAUNDRY" keeps only WASHER orders such as 450. "*" also takes the OVEN order 451.
            WorkOrder.getUnitsRequiringMoreInfo(out laundry, "LAUNDRY");
            List<UnitsRequiringMoreInfo> all;
            WorkOrder.getUnitsRequiringMoreInfo(out all, "*");

            UnitsRequiringMoreInfo unit = Assert.Single(laundry, u => u.invoice >= 450 && u.invoice <= 453);
            Assert.Equal((450L, "AB", "B2", "LAUNDRY"), (unit.invoice, unit.researchTech, unit.shelf, unit.department));
            Assert.Equal(new long[] { 450, 451 }, all.Select(u => u.invoice).Where(i => i >= 450 && i <= 453));
            // The overload without parameters returns a reader over the same set.
            Assert.Equal(new object[] { 450L, 451L }, Invoices(WorkOrder.getUnitsRequiringMoreInfo()).Where(i => (long)i >= 450 && (long)i <= 453));
        }

        [Fact]
        public void PartsDueWithinSevenDaysFollowTheDepartmentAndCategory()
        {
            DatabaseFixture.Address(560, "62701", "39.5", "-89.5");
            Order(460, 560, "SHOPPED");
            Order(461, 560, "ON-SITE", category: "OVEN");
            Order(462, 560, "SHOPPED");
            Order(463, 560, "SHOPPED");
            Order(464, 560, "SHOPPED");
            // Expected today (460) and in seven days (461) are inside the window. 462 is due in
            // eight days, 463 is already received and 464 is SUBSTITUTED, so those three are left
            // out.
            PartDue(460, 0);
            PartDue(461, 7);
            PartDue(462, 8);
            PartDue(463, 3, inDate: DaysFromNow(0));
            PartDue(464, 3, state: "SUBSTITUTED");
            // Sorts and keeps only this test's invoices, since rows from other tests may also
            // match.
            Func<IEnumerable<long>, long[]> mine = invoices => invoices.Where(i => i >= 460 && i <= 464).OrderBy(i => i).ToArray();

            // Empty department and category strings filter nothing.
            Assert.Equal(new long[] { 460, 461 }, mine(WorkOrder.getPartsIn7orLessDays("", "").Select(p => p.invoice)));
            // LAUNDRY with any category drops the OVEN order 461.
            Assert.Equal(new long[] { 460 }, mine(WorkOrder.getPartsIn7orLessDays("LAUNDRY", "*").Select(p => p.invoice)));
            Assert.Equal(new long[] { 461 }, mine(WorkOrder.getPartsIn7orLessDays("*", "OVEN").Select(p => p.invoice)));
            Assert.Equal(new long[] { 460, 461 }, mine(Invoices(WorkOrder.getPartsIn7orLessDays()).Select(Convert.ToInt64)));
        }

        [Fact]
        public void ShoppedUnitsAreUnitsInTheShopNotPickedUpByPriority()
        {
            DatabaseFixture.Address(570, "90210");
            // 470 has priority 2 and was received ten days ago. 472 is picked up and 473 is
            // on-site, so neither is shopped.
            Order(470, 570, "SHOPPED", priority: 2, received: DaysFromNow(-10));
            Order(471, 570, "SHOPPED", priority: 1);
            Order(472, 570, "SHOPPED", "PICKED-UP");
            Order(473, 570, "ON-SITE");

            List<ShoppedUnit> units = WorkOrder.getShoppedUnits().Where(u => u.invoice >= 470 && u.invoice <= 473).ToList();

            // Priority 1 (471) comes before priority 2 (470).
            Assert.Equal(new long[] { 471, 470 }, units.Select(u => u.invoice));
            // TAT counts days since receipt, so 470 received ten days ago shows "10".
            Assert.Equal(("34.0901", "Beverly Hills", "10"), (units[1].Latitude, units[1].City, units[1].TAT));
            // After the call, the latitude returned for the unit is also stored on the customer's
            // address row.
            Assert.Equal("34.0901", DatabaseFixture.Scalar("select LATITUDE from tabADDRESS where CODE = 570"));
            Assert.Contains("<b>Shopped Unit</b>", units[1].ContentDescription);
            Assert.Contains("Department: LAUNDRY ", units[1].ContentDescription);
        }

        [Fact]
        public void WorkOrdersAgeIsDaysToPickUpOrToNow()
        {
            // Received 2013-01-01 08:00 and picked up 2013-01-11 17:00 gives an age of 10. The
            // extra nine hours are not counted.
            Order(480, 580, "SHOPPED", pickedUp: "2013-01-11 17:00:00");
            // Not picked up, so age runs to now: five days.
            Order(481, 580, "SHOPPED", received: DaysFromNow(-5));

            WorkOrder.updateWorkOrdersAge();

            Assert.Equal(10L, DatabaseFixture.Scalar("select AGE from tabWORKORDER where INVOICE = 480"));
            Assert.Equal(5L, DatabaseFixture.Scalar("select AGE from tabWORKORDER where INVOICE = 481"));
        }
    }
}
