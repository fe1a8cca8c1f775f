using System;
using System.Linq;
using System.Text;
using System.IO;

/**
 * Basic writer for outputting CSVs.
 * 
 * Added a Europe check to see if they would prefer a comma or a semi-colon as the delimiter.
 * 
 * You should really consider just outputting plain vanilla files though, people expect .txt
 * to come out of an algorithm...
 */

namespace DorroVex
{
    /// <summary>
    /// Writes a CSV file.
    /// </summary>
    public class CsvFileWriter : StreamWriter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stream"></param>
        public CsvFileWriter(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename"></param>
        public CsvFileWriter(string filename)
            : base(filename)
        {
        }

        /// <summary>
        /// Writes a row of data.
        /// </summary>
        /// <param name="row"></param>
        public void WriteRow(CsvRow row)
        {
            char newline_character = ',';

            //Detect Chinese csv's.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture name decides the separator: "en-US" keeps ',', and any name not starting
            // with "en", such as "de-DE", gives ';', which the reader then detects from the line.
            string cult = Convert.ToString(culture);
            string region = cult.Length >= 2 ? cult.Substring(0, 2) : cult;
            if (!region.Equals("en"))
            {
                newline_character = ';';
            }

            StringBuilder builder = new StringBuilder();
            bool first = true;
            foreach (string value in row)
            {
                if (!first)
                    builder.Append(newline_character);
                // A value holding a quote, a comma or a semicolon is quoted with inner quotes
                // doubled, so a"b is written "a""b". The reader reverses this.
                if (value.IndexOfAny(new char[] { '"', newline_character, ',', ';' }) != -1)
                    builder.AppendFormat("\"{0}\"", value.Replace("\"", "\"\""));
                else
                    builder.Append(value);
                first = false;
            }
            row.LineText = builder.ToString();
            WriteLine(row.LineText);
        }

    }
}
