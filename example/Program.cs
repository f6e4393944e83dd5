// An example caller of the SOLMEREN library, as a page of the dispatch site calls it:
//   example [start date] [end date] [tech]   (defaults: this week, Sunday to Saturday, and "*")
using System;
using System.Collections.Generic;
using System.Globalization;
using SOLMEREN.General;
using SOLMEREN.Google;
using SOLMEREN.Tech;
using SOLMEREN.Trips;
using SOLMEREN.WorkOrders;

// With no arguments the start is this week's Sunday: DayOfWeek counts Sunday as 0, so on a
// Wednesday (3) it goes back 3 days. Given dates are parsed with the invariant culture, so
// "3/4/2013" is March 4.
DateTime start = args.Length > 0 ? DateTime.Parse(args[0], CultureInfo.InvariantCulture) : DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
// The default end is six days after the start, which makes it Saturday. An end date that is given
// is used as it is.
DateTime end = args.Length > 1 ? DateTime.Parse(args[1], CultureInfo.InvariantCulture) : start.AddDays(6);
string tech = args.Length > 2 ? args[2] : "*";

Console.WriteLine("Categories: " + string.Join(", ", Categories.getListOfCategories()));
Console.WriteLine("Departments: " + string.Join(", ", Departments.getDepartmentList()));
Console.WriteLine("Techs: " + string.Join(", ", Tech.getListOfTechInitials()));

// The call below fills this list while it runs, and the test shows entries such as "302 ...". That
// is why the list is printed only after the trip loop.
List<string> notPlaced = new List<string>();
foreach (currentTrips trip in Trips.getListOfTrips(start, end, tech, notPlaced))
    Console.WriteLine($"Trip: invoice {trip.invoice} {trip.tripDate:ddd MM/dd/yyyy} {trip.tech} {trip.City}");
foreach (string invoice in notPlaced)
    Console.WriteLine("Trip not placed: " + invoice);
foreach (Trips.JobSizeInfo day in Trips.getJobSize(start, end, tech))
    Console.WriteLine($"Job time: {day.TripDate} {day.jobSize}");
foreach (DealerPickUpRequest pickUp in Trips.getDealerPickUpRequests(start, end, tech))
    Console.WriteLine($"Dealer pickup: {pickUp.Dealername} {pickUp.tripDate:ddd MM/dd/yyyy} {pickUp.tech} {pickUp.City}");

List<WOONsitePartsReceived> onSite;
// The list comes back through the out parameter. It is declared first because it cannot be
// declared inline in this call.
WorkOrder.getWOOnsitePartsReceived(out onSite);
foreach (WOONsitePartsReceived marker in onSite)
    Marker("On-site parts received", marker.invoice, marker.City, marker.Latitude, marker.Longitude);
List<UnitsRequiringMoreInfo> moreInfo;
// This call and the two below take "*" rather than the tech argument, so the marker lists do not
// follow the tech given on the command line.
WorkOrder.getUnitsRequiringMoreInfo(out moreInfo, "*");
foreach (UnitsRequiringMoreInfo marker in moreInfo)
    Marker("Needs more info", marker.invoice, marker.City, marker.Latitude, marker.Longitude);
foreach (PartsIn7orLessDays marker in WorkOrder.getPartsIn7orLessDays("*", "*"))
    Marker("Part due in 7 days", marker.invoice, marker.City, marker.Latitude, marker.Longitude);
foreach (ShoppedUnit marker in WorkOrder.getShoppedUnits())
    Marker("Shopped unit", marker.invoice, marker.City, marker.Latitude, marker.Longitude);

// This is a local function of the top-level statements, which is why the loops above can call it
// before its declaration. Coordinates stay strings, as the marker structs hold them, and are
// printed unchanged.
static void Marker(string kind, long invoice, string city, string latitude, string longitude)
{
    Console.WriteLine($"{kind}: invoice {invoice} {city} ({latitude}, {longitude})");
}
