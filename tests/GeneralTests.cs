namespace SOLMEREN.Tests
{
    using System.Data;
    using System.Linq;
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
        public void CategoryListIsStarThenEachCategoryOnce()
        {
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
            Assert.Equal(new[] { "*", "AB", "CD" }, Tech.Tech.getListOfTechInitials().OrderBy(name => name));
        }
    }
}
