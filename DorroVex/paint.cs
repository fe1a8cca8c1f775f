/*
 * Builds the WPF gradient brushes the program paints with. Each static method creates a new
 * LinearGradientBrush, sets its axis and colour stops, and returns it, and no state is kept
 * between calls. Most methods use a vertical axis with the same colour at the top and bottom edges
 * and another colour in the middle, which gives a banded, rounded look. The two scroll-bar methods
 * instead run a four-stop gradient diagonally. getNormal1Brush and getNormal2Brush read edge
 * colours from dataRecorder at call time, and getMin1Brush and getWelmeviaBrush take colours from
 * ColorConverter.getColor, so those brushes depend on what those members return when the method
 * runs.
 */
using System.Windows.Media;
using System.Windows;

namespace DorroVex
{
    /// <summary>
    /// Holds only static factory methods and caches nothing. Every call allocates a new, unfrozen
    /// brush that the caller owns and may change or freeze without touching brushes handed out
    /// earlier.
    /// </summary>
    class paint
    {
        static public LinearGradientBrush getOffBrush()
        {
            // Start and end points are in relative coordinates under the default mapping mode, so
            // (0.5,0) to (0.5,1) spans the element's full height whatever its size. On a
            // 40-pixel-tall control the Black stop at 0.5 falls at 20 pixels.
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // The same colour at 0.0 and 1 around a different middle stop makes a symmetric band:
            // the fill blends from DarkGray to Black over the top half and back again over the
            // bottom half.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGray, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Black, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGray, 1));
            return Brush1;
        }

        static public LinearGradientBrush scrollBarDisabeledColor()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            // The axis runs from the top-left corner to the bottom-right corner rather than top to
            // bottom, unlike the other brushes here except scrollBarEnabeledColor.
            Brush1.StartPoint = new System.Windows.Point(0, 0);
            Brush1.EndPoint = new System.Windows.Point(1, 1);
            // The first stop sits at 0.1, not 0. WPF fills the region before the first stop with
            // that stop's colour, so the first tenth of the axis is solid White.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 0.1));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.WhiteSmoke, 0.25));
            // Matches scrollBarEnabeledColor except for the last two stops, which are greys here
            // instead of blues. Keep both methods' offsets in step if the pair should differ only
            // in colour.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightGray, 0.75));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGray, 1));
            return Brush1;
        }

        static public LinearGradientBrush scrollBarEnabeledColor()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0, 0);
            Brush1.EndPoint = new System.Windows.Point(1, 1);
            // Offsets 0.1, 0.25, 0.75 and 1 give uneven spans: White to WhiteSmoke over 0.15 of
            // the axis, WhiteSmoke to LightBlue over 0.5, then LightBlue to Blue over the last
            // 0.25.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 0.1));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.WhiteSmoke, 0.25));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightBlue, 0.75));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Blue, 1));
            return Brush1;
        }
        static public LinearGradientBrush getOnBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Bright Red edges around a DarkRed centre. getMenuExitBrush uses the same two colours
            // the other way round.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Red, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkRed, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Red, 1));
            return Brush1;
        }

        static public  LinearGradientBrush getNormal1Brush()
        { 
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // The edge colour is read from dataRecorder.ch1C each time this runs. A brush built
            // before that value changes keeps the old colour, so call the method again to pick up
            // a new one.
            Brush1.GradientStops.Add(new GradientStop(dataRecorder.ch1C, 0.0));
            // Only the centre colour is fixed here, so the overall look follows whatever
            // dataRecorder.ch1C holds.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkOliveGreen, 0.5));
            Brush1.GradientStops.Add(new GradientStop(dataRecorder.ch1C, 1));
            return Brush1;
        }
        static public LinearGradientBrush getNormal2Brush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Works like getNormal1Brush but reads dataRecorder.ch2C for both edges, with a
            // MidnightBlue centre.
            Brush1.GradientStops.Add(new GradientStop(dataRecorder.ch2C, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.MidnightBlue, 0.5));
            Brush1.GradientStops.Add(new GradientStop(dataRecorder.ch2C, 1));
            return Brush1;
        }
        static public LinearGradientBrush getMax1Brush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Light edges around a darker grey centre; getOffBrush uses the same DarkGray but with
            // Black at the centre.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGray, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 1));
            return Brush1;
        }

        static public LinearGradientBrush getMax2Brush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // LawnGreen edges around a Green centre, in the same three-stop vertical layout.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LawnGreen, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Green, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LawnGreen, 1));
            return Brush1;
        }

        static public LinearGradientBrush getMin1Brush()
        { 
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Orange, 0.0));
            // The centre colour comes from ColorConverter.getColor, given a hex string, rather
            // than from a named Colors entry. The edges stay Orange.
            Brush1.GradientStops.Add(new GradientStop(ColorConverter.getColor("#C35617"), 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Orange, 1));
            return Brush1;
        }
        static public LinearGradientBrush getWelmeviaBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Every stop colour comes from ColorConverter.getColor, so this brush uses no named
            // Colors entry and depends entirely on what getColor returns for these strings.
            Brush1.GradientStops.Add(new GradientStop(ColorConverter.getColor("1a1a1a"), 1.0));
            Brush1.GradientStops.Add(new GradientStop(ColorConverter.getColor("1c1c1c"), 0.5));
            Brush1.GradientStops.Add(new GradientStop(ColorConverter.getColor("1a1a1a"), 1));
            return Brush1;
        }

        static public LinearGradientBrush getMin2Brush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // MediumVioletRed edges blending into a Maroon centre.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.MediumVioletRed, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Maroon, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.MediumVioletRed, 1));
            return Brush1;
        }

        static public  LinearGradientBrush getAVG1Brush()
        { 
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Salmon edges around a Brown centre.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Salmon, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Brown, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Salmon, 1));
            return Brush1;
        }
        static public  LinearGradientBrush getAVG2Brush()
        { 
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Plum edges around a DarkOrchid centre.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Plum, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkOrchid, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Plum, 1));
            return Brush1;
        }

        static public LinearGradientBrush getFaultBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Pink edges darken toward a DarkOrange centre.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Pink, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkOrange, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Pink, 1));
            return Brush1;
        }

        static public LinearGradientBrush getStaticBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Beige edges around a DarkCyan centre, so the middle band is much darker than the
            // rim.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Beige, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkCyan, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Beige, 1));
            return Brush1;
        }

        static public LinearGradientBrush getBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // LightGreen edges around a DarkGreen centre.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightGreen, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGreen, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightGreen, 1));
            return Brush1;
        }


        static public LinearGradientBrush getUtilityBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Uses the same LightBlue edges as get3DLightBlue but a darker DarkBlue centre, so the
            // two brushes look alike at the rims and differ in the middle.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightBlue, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkBlue, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightBlue, 1));
            return Brush1;
        }

        static public LinearGradientBrush getGoldBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // The stops are the same as in getMenuBrush. The two methods are independent copies,
            // so a change here does not alter menu brushes.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Khaki, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkKhaki, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Khaki, 1));
            return Brush1;
        }

        static public LinearGradientBrush getMenuBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Khaki and DarkKhaki, the same as getGoldBrush.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Khaki, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkKhaki, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Khaki, 1));
            return Brush1;
        }

        static public LinearGradientBrush getMenuExitBrush()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // Inverts getOnBrush: DarkRed edges with a bright Red centre, so the middle band
            // stands out lighter instead of darker.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkRed, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Red, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkRed, 1));
            return Brush1;
        }

        static public LinearGradientBrush get3DLightBlue()
        {
            LinearGradientBrush Brush1 = new LinearGradientBrush();
            Brush1.StartPoint = new System.Windows.Point(0.5, 0);
            Brush1.EndPoint = new System.Windows.Point(0.5, 1);
            // LightBlue edges around a Blue centre, the same end colours scrollBarEnabeledColor
            // uses but laid out vertically and symmetrically.
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightBlue, 0.0));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Blue, 0.5));
            Brush1.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.LightBlue, 1));
            return Brush1;
        }
 
    }
}
