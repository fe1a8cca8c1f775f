/*
 * Holds the default settings shared by every VNA window as static fields: frequency limits, the
 * plotted sweep span, the top value of each plot scale, sweep amplitude bounds and a gain and
 * phase trace color for each S-parameter. Screen size and the reference signal buffer are sized
 * from SignalGenerator.numData when the type is first initialized.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;

using Microsoft.Win32; //for opening and saving documents
using System.ComponentModel; //This is for Closing Window//BackgroundWorker
using System.Windows.Threading;

using System.IO.Ports;
using System.Net.Sockets;

using CyUSB;
using static BrivoMex.SignalGenerator;
using System.Windows.Media.Media3D;
using System.Linq.Expressions;
using System.Printing;
using static BrivoMex.Touchstone;
using Path = System.IO.Path;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Matrix = System.Windows.Media.Matrix;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using System.Windows.Controls.Primitives;
using RectangleF = System.Windows.Rect;
using PointF = System.Windows.Point;
using System.Windows.Resources;
using Window = System.Windows.Window;
using MessageBox = System.Windows.MessageBox;

namespace BrivoMex
{
    public partial class VNA : Window
    {
       
        public static bool graphIscomplete = true;
        public static double defaultAmplitude = 2;
        public static double maxFrequency = 150000000; //150MHz
        /// <summary>
        /// The limits run from 1 to 150000000, in the same unit as the 150MHz note above.
        /// </summary>
        public static double minFrequency = 1;
        public static double gainPlotTopScale = 10;
        public static double phasePlotTopScale = 225;
        public static double resistancePlotTopScale = 1000;
        public static double capacitancePlotTopScale = 20000;
        public static double inductancePlotTopScale = 20000;
        /// <summary>
        /// These defaults give a sweep from 1000000 to 10000000, a 9000000 span.
        /// </summary>
        public static double plotStartFrequency = 1000000.0;
        public static double stopFrequency = 10000000.0;

        /// <summary>
        /// This is kept apart from plotStartFrequency, though both start at 1000000.
        /// </summary>
        private static double startingFrequency = 1000000;

        
        public static bool windowResizingIstakingPlaceForTheMouse = false;

        /// <summary>
        /// Width and height both take numData, so refSignal below has one entry per unit of either.
        /// </summary>
        public static int screenWidth = SignalGenerator.numData;
        public static int screenHeight = SignalGenerator.numData;

        public static double gainRange = 100;
        /// <summary>
        /// The phase range of 450 is twice phasePlotTopScale (225).
        /// </summary>
        public static double phaseRange = 450;

        /// <summary>
        /// The default amplitude of 2 sits inside the sweep amplitude bounds of 0.05 to 6.
        /// </summary>
        public static double maxSweepAmp = 6;
        public static double minSweepAmp = 0.05;

        ///////////////////colors//////
        public static int[] refSignal = new int[SignalGenerator.numData];

        /// <summary>
        /// These start with the same strings as the S11 colors.
        /// </summary>
        public static Color gainC = ColorConverter.getColor("#ffff00");
        public static Color phaseC = ColorConverter.getColor("#00ffff");

        private static Color gainCS11 = ColorConverter.getColor("#ffff00");
        private static Color phaseCS11 = ColorConverter.getColor("#00ffff");

        private static Color gainCS21 = ColorConverter.getColor("#Fea801");
        private static Color phaseCS21 = ColorConverter.getColor("#44ee24");

        private static Color gainCS22 = ColorConverter.getColor("#ea07fe");
        private static Color phaseCS22 = ColorConverter.getColor("#9baffe");

        /// <summary>
        /// Only the S12 strings have eight hex digits; all the others have six.
        /// </summary>
        private static Color gainCS12 = ColorConverter.getColor("#FFFFD993");
        private static Color phaseCS12 = ColorConverter.getColor("#FFD9A1FF");
    }
}
