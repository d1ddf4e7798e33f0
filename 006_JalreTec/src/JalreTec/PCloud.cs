/*
 * Copies a space-separated point file line by line, shifting the first three numbers of each line
 * by subtracting the given X, Y and Z offsets. All other fields, and every line that does not
 * parse, are written out unchanged. Any exception while opening, reading or writing makes
 * TransformPtsFile return false; otherwise it returns true.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;

namespace JalreTec
{
    public class PCloud
    {
        public static bool TransformPtsFile(
            string inFile,
            string outFile,
            decimal ofstX,
            decimal ofstY,
            decimal ofstZ)
        {

            try
            {
                using (var fileIn = new FileStream(inFile, FileMode.Open))
                {
                    var readerStream = new StreamReader(fileIn);

                    // FileMode.Create replaces any existing output file, and the output is opened
                    // only after the input opened successfully.
                    using (var fileOut = new FileStream(outFile, FileMode.Create))
                    {
                        var writeStream = new StreamWriter(fileOut);

                        while (!readerStream.EndOfStream)
                        {
                            // pts file always has x,y,z as the first 3 fields
                            string line = readerStream.ReadLine();
                            if (line != null)
                            {
                                // Splitting on single spaces turns repeated or leading spaces into
                                // empty fields, so such lines fail the parse below and are copied
                                // unchanged.
                                string[] lineArray = Regex.Split(line, " ");

                                // The invariant culture and the float style accept a dot as the
                                // decimal separator, and exponents, whatever the machine's locale.
                                if (lineArray.Length >= 3 &&
                                   decimal.TryParse(lineArray[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) &&
                                   decimal.TryParse(lineArray[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y) &&
                                   decimal.TryParse(lineArray[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var z))
                                {
                                    x -= ofstX;
                                    y -= ofstY;
                                    z -= ofstZ;

                                    lineArray[0] = x.ToString(CultureInfo.InvariantCulture);
                                    lineArray[1] = y.ToString(CultureInfo.InvariantCulture);
                                    lineArray[2] = z.ToString(CultureInfo.InvariantCulture);

                                    line = String.Join(" ", lineArray);

                                    writeStream.WriteLine(line);
                                }
                                else
                                {
                                    writeStream.WriteLine(line);
                                }
                            }


                        }
                        // The writer is never disposed, so this flush is what pushes its buffered
                        // lines into the file before the FileStream closes.
                        writeStream.Flush();
                    }
                }

            }

            catch
            {
                return false;
            }
            return true;
        }
    }
}
