using System.Collections.Generic;

namespace DorroVex
{
    /// <summary>
    /// Represents a CSV file row.
    /// </summary>
    public class CsvRow : List<string>
    {
        /// <summary>
        /// Raw text of the line last read or written. The fields are the list items.
        /// </summary>
        public string LineText { get; set; }
    }
}
