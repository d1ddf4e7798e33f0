using System.Collections.Generic;
using JalreTec;
using Xunit;

namespace Program.Tests.JalreTec
{
    public class TextUtilsTests
    {
        [Fact]
        public void Csv_EncodedFieldsParseBack()
        {
            var fields = new[] { "P1", "plain", "a,b", "say \"hi\"", "\"", "x\"\",y" };
            var line = string.Join(",", System.Array.ConvertAll(fields, CsvUtils.encode));
            Assert.Equal("P1,plain,\"a,b\",\"say \"\"hi\"\"\",\"\"\"\",\"x\"\"\"\",y\"", line);
            Assert.Equal(fields, CsvUtils.parse(line));
        }

        [Theory]
        [InlineData("\"a,b\",c", new[] { "a,b", "c" })]
        [InlineData("a,\"b,c\"", new[] { "a", "b,c" })]
        [InlineData("\"a\"\"\",b", new[] { "a\"", "b" })]
        [InlineData("a,,b", new[] { "a", "", "b" })]
        [InlineData("a,\"b,c", new[] { "a", "\"b,c" })]
        [InlineData("a,b,", new[] { "a", "b", "" })]
        [InlineData("a,\"b\",", new[] { "a", "b", "" })]
        public void Csv_ParseRules(string line, string[] expected)
        {
            Assert.Equal(expected, CsvUtils.parse(line));
        }

        [Fact]
        public void Csv_DecodeKeepsUnquotedAndLoneQuote()
        {
            Assert.Equal("\"", CsvUtils.decode("\""));
            Assert.Equal("a\"b", CsvUtils.decode("a\"b"));
        }

        [Fact]
        public void PointsJson_ToCsvLine()
        {
            var json = new Dictionary<string, string> { { "Point prefix", "PT" }, { "Numeric point", "12" }, { "X", "1.5" }, { "Y", "2" }, { "description", "wall, north" } };
            Assert.Equal("PT12,1.5,2,0,\"wall, north\"", AccUtils.points_json_to_csv_string(json));
            Assert.Equal(",0,0,0,", AccUtils.points_json_to_csv_string(new Dictionary<string, string>()));
        }

        [Fact]
        public void Dictionary_MergeLeftWins_GetOrElse()
        {
            var merged = DictionaryUtils<string, int>.Merge(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, new Dictionary<string, int> { { "b", 3 }, { "c", 4 } });
            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 }, { "c", 4 } }, merged);
            Assert.Equal(4, DictionaryUtils<string, int>.getOrElse(9, "c", merged));
            Assert.Equal(9, DictionaryUtils<string, int>.getOrElse(9, "z", merged));
            Assert.Equal(9, DictionaryUtils<string, int>.getOrElse<string, int>(9, null, merged));
        }
    }
}
