using System;
using System.Linq;
using System.IO;

/**
 * Basic reader for reading in CSVs.
 * 
 * Does not decode comments, no particular idea about the newline delimiter encoding.
 * Added more support for ; type csv's, however.
 */


namespace DorroVex
{
    /// <summary>
    /// Reads a CSV file.
    /// </summary>
    public class CsvFileReader : StreamReader
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stream"></param>
        public CsvFileReader(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename"></param>
        public CsvFileReader(string filename)
            : base(filename)
        {
        }

        /// <summary>
        /// Reads a row of data from a CSV file
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool ReadRow(CsvRow row)
        {
            // Only the null line at end of stream returns false; an empty line gives one empty field.
            row.LineText = ReadLine();
            if (row.LineText == null)
                return false;

            int pos = 0;
            int rows = 0;
            // Field separator for this line only. Any ';' outside quotes switches it to ';'.
            char newline_character = ',';
            bool quoted = false;

            //Nasty: detect Chinese csv.
            for (int i = 0; i < row.LineText.Length; i++)
            {
                if (row.LineText[i] == '"')
                    quoted = !quoted;
                if (row.LineText[i] == ';' && !quoted)
                {
                    newline_character = ';';
                    break;
                }
            }

            while (pos < row.LineText.Length || rows == 0)
            {
                string value;

                // Special handling for quoted field
                if (pos < row.LineText.Length && row.LineText[pos] == '"')
                {
                    // Skip initial quote
                    pos++;

                    // Parse quoted value
                    int start = pos;
                    while (pos < row.LineText.Length)
                    {
                        // Test for quote character
                        if (row.LineText[pos] == '"')
                        {
                            // Found one
                            pos++;

                            // If two quotes together, keep one
                            // Otherwise, indicates end of value
                            if (pos >= row.LineText.Length || row.LineText[pos] != '"')
                            {
                                // Step back onto the closing quote; the skip loop below moves past
                                // it and anything else up to the separator.
                                pos--;
                                break;
                            }
                        }
                        pos++;
                    }
                    value = row.LineText.Substring(start, pos - start);
                    // Doubled quotes inside a quoted field become one, so "a""b" gives a"b.
                    value = value.Replace("\"\"", "\"");
                }
                else
                {
                    // Parse unquoted value
                    int start = pos;
                    while (pos < row.LineText.Length && row.LineText[pos] != newline_character)
                        pos++;
                    value = row.LineText.Substring(start, pos - start);
                }

                // Add field to list
                if (rows < row.Count)
                    row[rows] = value;
                else
                    row.Add(value);
                // Existing entries are overwritten and the surplus is removed below, so one CsvRow
                // can be reused for every line.
                rows++;

                // Eat up to and including next comma
                while (pos < row.LineText.Length && row.LineText[pos] != newline_character)
                    pos++;
                // A separator at the very end of the line produces no empty trailing field.
                if (pos < row.LineText.Length)
                    pos++;
            }
            // Delete any unused items
            while (row.Count > rows)
                row.RemoveAt(rows);

            // Return true if any columns read
            return (row.Count > 0);
        }

    }
}
