extern alias revit;

using System.Collections.Generic;
using revit::Support;
using Xunit;

namespace Program.Tests.Revit.AddPoints
{
    /// <summary>The fabrication point commands behind their licence checks.</summary>
    public class FabricationPtsTests
    {
        [Fact]
        public void ItemNumber_SplitsIntoTextAndTrailingNumber()
        {
            Assert.Equal(new List<string> { "H-", "12" }, ElementFilters.SplitItemNumber("H-12"));
            Assert.Equal(new List<string> { "", "7" }, ElementFilters.SplitItemNumber("7"));
            Assert.Equal(new List<string> { "A1B", "" }, ElementFilters.SplitItemNumber("A1B"));
        }
    }
}
