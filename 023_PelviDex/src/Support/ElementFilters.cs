using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Support
{
    public static class ElementFilters
    {
        /// <summary>A fabrication item number as its text and its trailing number: "H-12" gives "H-" and "12".</summary>
        public static List<string> SplitItemNumber(string itemNumber)
        {
            Match m = Regex.Match(itemNumber ?? "", @"^(.*?)(\d*)$");
            return new List<string> { m.Groups[1].Value, m.Groups[2].Value };
        }
    }
}
