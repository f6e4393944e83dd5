/*
 * Checks the shared connection and the three pick lists against the rows the fixture seeds. The
 * connection must be open, reused on each access, and reopened on the next access after a failed
 * open. Each list must hold "*" plus every name exactly once. These tests run in the "db"
 * collection and so share one database with the other test classes.
 */
namespace SOLMEREN.Tests
{
    using System.Data;
    using System.Data.OleDb;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using SOLMEREN.Database;
    using SOLMEREN.General;
    using Xunit;

    [Collection("db")]
    public class GeneralTests
    {
        [Fact]
        public void SharedConnectionIsOpenAndAlwaysTheSame()
        {
            Assert.Equal(ConnectionState.Open, DataBaseConnection.MyConn.State);
            Assert.Same(DataBaseConnection.MyConn, DataBaseConnection.MyConn);
        }

        [Fact]
        public void AFailedOpenIsReportedAndTheNextUseOpensTheDatabase()
        {
            string file = DatabaseFixture.DatabaseFile;
            // The old connection is kept so it can be closed at the end. Clearing the field leaves
            // it open but no longer reachable through MyConn.
            OleDbConnection before = DataBaseConnection.MyConn;
            // First use again, with the database file away for a moment.
            typeof(DataBaseConnection).GetField("conn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // With the file gone, the stub opens in ReadWrite mode and fails rather than creating
            // a new file.
            File.Move(file, file + ".away");
            try
            {
                Assert.Throws<DatabaseConnectionException>(() => DataBaseConnection.MyConn);
            }
            finally
            {
                // The file is restored in finally so that a failed assertion cannot leave the
                // other tests without their database.
                File.Move(file + ".away", file);
            }

            // The failed open left the field unset, so this access opens a new connection.
            Assert.Equal(ConnectionState.Open, DataBaseConnection.MyConn.State);
            before.Close();
        }

        [Fact]
        public void CategoryListIsStarThenEachCategoryOnce()
        {
            // The list is sorted because its order is not part of the check. DRYER and WASHER
            // share a department, yet each category appears once.
            Assert.Equal(new[] { "*", "DRYER", "OVEN", "WASHER" }, Categories.getListOfCategories().OrderBy(name => name));
        }

        [Fact]
        public void DepartmentListIsStarThenEachDepartmentOnce()
        {
            Assert.Equal(new[] { "*", "COOKING", "LAUNDRY" }, Departments.getDepartmentList().OrderBy(name => name));
        }

        [Fact]
        public void TechListIsStarThenActiveWorkersOnly()
        {
            // EF is seeded with an active flag of 0 and must be left out.
            Assert.Equal(new[] { "*", "AB", "CD" }, Tech.Tech.getListOfTechInitials().OrderBy(name => name));
        }
    }
}
