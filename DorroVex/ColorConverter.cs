using System.Globalization;
using System.Windows.Media;

namespace DorroVex
{
    /// <summary>
    /// A colour from its text "#rrggbb" or "#aarrggbb", as the plots and the saved settings write
    /// it (Color.ToString). Six digits mean an opaque colour.
    /// </summary>
    static class ColorConverter
    {
        public static Color getColor(string text)
        {
            string hex = text.Trim().TrimStart('#');
            uint value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6)
            {
                value |= 0xFF000000;
            }
            return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }
    }
}
