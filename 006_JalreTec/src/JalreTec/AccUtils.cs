/*
 * Turns one point record, held as a string dictionary, into a single CSV line. The prefix and
 * numeric point are joined into the first field. X, Y and Z follow, each "0" when its key is
 * missing, and the description comes last, "" when absent. Every field then passes through
 * CsvUtils.encode.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;


namespace JalreTec
{
    public class AccUtils
    {


        // transform point dictionary to a CSV line with these fieldnames
        public static string points_json_to_csv_string(Dictionary<string, string> json_data)
        {
            // ['Point prefix' + 'Numeric point', 'X', 'Y', 'Z', 'description']

            Func<string, string, Dictionary<string, string>, string> dictionaryValueOrElse = DictionaryUtils<string, string>.getOrElse;

            string[] fields = { dictionaryValueOrElse("", "Point prefix", json_data) + dictionaryValueOrElse("", "Numeric point", json_data),
                                 dictionaryValueOrElse("0", "X", json_data),
                                 dictionaryValueOrElse("0", "Y", json_data),
                                 dictionaryValueOrElse("0", "Z", json_data),
                                 dictionaryValueOrElse("", "description", json_data)
                               };

            // For example, {Point prefix: P, Numeric point: 12, X: 1.5} yields P12,1.5,0,0, with
            // an empty last field.
            var csv_line = string.Join(",", fields.ToList().Select(CsvUtils.encode));

            return csv_line;


        }
    }

}
