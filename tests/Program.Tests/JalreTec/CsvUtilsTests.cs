using Xunit;
using JalreTec;

namespace Program.Tests.JalreTecTests
{
    public class CsvUtilsTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
