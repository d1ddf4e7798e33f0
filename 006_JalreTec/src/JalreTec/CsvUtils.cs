/*
 * Encodes, decodes and splits single CSV lines. encode quotes a field only when it holds a quote
 * or comma, and doubles the inner quotes. parse walks a line field by field and keeps each quoted
 * field with its quotes, then runs every field through decode to strip and unescape it.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;


namespace JalreTec
{
    public class CsvUtils
    {
        // from: https://stackoverflow.com/questions/769621/dealing-with-commas-in-a-csv-file/12496743#12496743

        public static string encode(String value)
        {
            // For example, 1,5 becomes "1,5" and say "hi" becomes "say ""hi""", while text with
            // neither character is returned unchanged.
            if (!value.Contains('"') && !value.Contains(','))
                return value;
            else
                return '"' + value.Replace("\"", "\"\"") + '"';
        }

        public static string decode(string value)
        {
            // The length check keeps a lone quote character from counting as both the opening and
            // the closing quote, so it is returned as is.
            if (value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\""))
                return value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
            else
                return value;
        }

        public static List<string> parse(string csv)
        {
            List<string> values = new List<string>();

            for (int i = 0; i < csv.Length; i++)
            {
                if (csv[i] == '"')
                {
                    int start = i;
                    i++;
                    while (true)
                    {
                        // The pattern finds the next run of quotes directly followed by a comma,
                        // so commas inside the field with no quote before them are skipped over.
                        Match m = Regex.Match(csv.Substring(i), "\"+,");
                        if (!m.Success)
                        {
                            // A quoted field with no quote-comma after it, such as the last field
                            // of the line, takes the rest of the line.
                            values.Add(csv.Substring(start));
                            i = csv.Length;
                            break;
                        }
                        else
                        {
                            // m.Value includes the comma, so an even length means an odd number of
                            // quotes, the last of which closes the field; in a,"b,c",d the match
                            // is ", with length 2.
                            if 
                                ( m.Value.Length % 2 == 0 ) //Odd number of quotes before the comma means not escaped and at the end of the field
                            {
                                // end_of_string counts from start up to and including the comma,
                                // so the Substring length drops the comma but keeps the closing
                                // quote; for "b,c" with start 2, i 3 and m.Index 3, this gives 6
                                // and adds the five characters "b,c".
                                int end_of_string = i - start + m.Index + m.Value.Length;
                                values.Add(csv.Substring(start, end_of_string - 1));
                                // Moves i onto the comma, so the for loop's increment begins the
                                // next field just after it.
                                i += m.Index + m.Value.Length - 1;
                                break;
                            }
                            else
                                i += m.Index + m.Value.Length - 1;
                        }
                    }
                }
                else
                {
                    // An unquoted field runs to the next comma, or to the end of the line when no
                    // comma remains.
                    Match m = Regex.Match(csv.Substring(i), ",");
                    if (!m.Success)
                    {
                        values.Add(csv.Substring(i));
                        i = csv.Length;
                    }
                    else
                    {
                        values.Add(csv.Substring(i, m.Index));
                        // Leaves i on the comma.
                        i += m.Index;
                    }
                }
                // Both branches leave i on the comma that ends a field (or past the end); a
                // trailing comma adds the final empty field.
                if (i == csv.Length - 1)
                    values.Add("");
            }
            // Each raw field, such as "b,c" with its quotes, is unwrapped here; an empty input
            // string yields an empty list.
            return values.Select(decode).ToList();
        }
    }
}
