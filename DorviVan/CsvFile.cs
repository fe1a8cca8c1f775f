using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;

using System.Text;
using System.Globalization;
using System.Threading;

namespace DorviVan
{
    // Contains one row of values
    public class CsvRow : List<string>
    {
        public string LineText { get; set; }
    };

    // Writes a CSV file -
    public class CsvFileWriter : StreamWriter
    {
        public CsvFileWriter(Stream stream)
            : base(stream)
        {
        }

        public CsvFileWriter(string filename)
            : base(filename)
        {
        }

        public void WriteRow(CsvRow row)
        {
            char delimeter = ',';       // by default, it's commas

            CultureInfo inf = Thread.CurrentThread.CurrentCulture;
            string cult = Convert.ToString(inf);

            // The delimiter follows the two-letter language prefix of the culture name, so "en-US"
            // and "en-GB" give commas while "de-DE" or "fr-FR" give semicolons.
            string lang = cult.Length >= 2 ? cult.Substring(0, 2) : cult;
            if (lang != "en")       // all non-English languages use semi colons for formatting
                delimeter = ';';
            
            StringBuilder builder = new StringBuilder();
            bool first = true;

            foreach (string rows in row)
            {
                if (!first)
                    builder.Append(delimeter);
                // A field is quoted if it holds a quote, a comma or a semicolon, and inner quotes
                // are doubled, so a"b is written as "a""b".
                if (rows.IndexOfAny(new char[4] { '"', delimeter, ',', ';' }) != -1)
                    builder.AppendFormat("\"{0}\"", rows.Replace("\"", "\"\""));
                else
                    builder.Append(rows);
                first = false;
            }
            row.LineText = builder.ToString();
            WriteLine(row.LineText);
        }
    }

    // Reads a CSV file -
    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(Stream stream)
            : base(stream)
        {
        }

        public CsvFileReader(string filename)
            : base(filename)
        {
        }

        public bool ReadRow(CsvRow row)
        {
            row.LineText = ReadLine();
            // Only the end of the stream stops reading; an empty line gives one empty field.
            if (row.LineText == null)
                return false;

            int pos = 0;
            int rows = 0;
            char delimeter = ',';
            bool quoted = false;

            // The delimiter is decided for each line separately. Any semicolon outside quotes
            // makes semicolons the delimiter for that line.
            for (int i = 0; i < row.LineText.Length; i++)       // assume the whole CSV file uses either all commas
            {                                                   //   or all semicolons; find if there's a semicolon on
                if (row.LineText[i] == ';' && !quoted)          //   the first line and assume that that delimeter
                {                                               //   is used in the rest of the doc.
                    delimeter = ';';
                    break;
                }
                if (row.LineText[i] == '"')
                    quoted = !quoted;
            }


            while (pos < row.LineText.Length || rows == 0)
            {
                string rowText;
                if (pos < row.LineText.Length && row.LineText[pos] == '"')
                {
                    pos++;
                    int start = pos;
                    while (pos < row.LineText.Length)
                    {
                        if (row.LineText[pos] == '"')
                        {
                            pos++;
                            if (pos >= row.LineText.Length || row.LineText[pos] != '"')
                            {
                                // Step back so pos rests on the closing quote and the substring
                                // leaves it out. A doubled quote is stepped over and turned into
                                // one quote below, so "a""b" yields a"b.
                                pos--;
                                break;
                            }
                        }
                        pos++;
                    }
                    rowText = row.LineText.Substring(start, pos - start);
                    rowText = rowText.Replace("\"\"", "\"");
                }
                else
                {
                    int start = pos;
                    while (pos < row.LineText.Length && row.LineText[pos] != delimeter)
                        pos++;
                    rowText = row.LineText.Substring(start, pos - start);
                }
                // Existing entries are overwritten and surplus ones removed after the loop, so one
                // CsvRow can be reused across calls.
                if (rows < row.Count)
                    row[rows] = rowText;
                else
                    row.Add(rowText);
                rows++;
                // Anything between a closing quote and the next delimiter is dropped.
                while (pos < row.LineText.Length && row.LineText[pos] != delimeter)
                    pos++;
                // Step over the delimiter. A trailing delimiter ends the loop without adding an
                // empty last field, so "a,b," gives two fields.
                if (pos < row.LineText.Length)
                    pos++;
            }
            while (row.Count > rows)
                row.RemoveAt(rows);
            return (row.Count > 0);
        }
    }
}
