using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CyUSB;
using MessageBox = System.Windows.MessageBox;
using FontFamily = System.Windows.Media.FontFamily;
using Paths = System.IO.Path;

namespace DorroVex
{
    public partial class SpectrumAnalyzer : Window
    {
        # region Static & private variables:
        /// <summary>
        /// Ties the removal of update from timer.refresh to the hosting window's Closed event. Each
        /// call attaches one more Closed handler, and removing a delegate that is no longer
        /// subscribed does nothing.
        /// </summary>
        private void unsubscribeFromTimerOnClose(object sender, RoutedEventArgs e)
        {
            var window = GetWindow(this);
            // GetWindow returns null when the element is not yet inside a window, and then no
            // Closed handler is attached, so update stays on timer.refresh.
            if (window != null)
                window.Closed += (sender2, e2) => { timer.refresh -= update; };                              // unregister from static timer when window is closed
        }
        # region Spectrum's variables


        public static int[] dBVvals = { -31, -25, -17, -11, -5, 3, 9, 15, 23, 29, 35 };
        public static string ch1F0Voltage = "", ch2F0Voltage = "";
        public static string ch1F0Unit = "", ch2F0Unit = "";
        public static string ch1Freq = "", ch2Freq = "";
        public static string ch1FreqUnit = "", ch2FreqUnit = "";
        public static double SAamplitudeFactorDueToWindowResizing = 1, SAdecimationFactorDueToWindowResizing = 1;
        public static bool SAwindowResizingIstakingPlaceForThePlotter = false, SAwindowResizingIstakingPlaceForTheMouse = false;
        public static bool spectrumMeasureWindowIsAdded = false;
        public static bool SARangeHasBeenChanged = false, SAch1Order = true, aChannelHasBeenTurned = false,
            changeSamplingrate = false, peakHold = false, bandwidthOrTiminghasChanged = false,
            SAch1SettinghasChanged = false, SAch2SettinghasChanged = false;
        public static bool refChannelIsCHangedFromSpectrum = false, SAwindowIsNormalized = true;
        /// <summary>
        /// Static initialisers read SignalGenerator.numData once, when this type is first
        /// initialised, so later changes to numData do not update these sizes.
        /// </summary>
        public static int spectrumScreenWidth = SignalGenerator.numData;
        public static int spectrumScreenHeight = SignalGenerator.numData;
        public static int guass = 1, test = 1;
        /// <summary>
        /// Fixed at ten slots per channel; indexing past nine throws.
        /// </summary>
        public static double[] harmonicCH1 = new double[10];
        public static double[] harmonicCH2 = new double[10];
        public static double ch1Noise = 0, ch2Noise = 0;
        /// <summary>
        /// The length is set from numData at type initialisation and does not follow later changes
        /// to numData.
        /// </summary>
        public static int[] SArefSignal = new int[SignalGenerator.numData];
        /// <summary>
        /// Both channel colours are built once when the type initialises and are shared by every
        /// SpectrumAnalyzer instance.
        /// </summary>
        public static System.Windows.Media.Color SAch1C = ColorConverter.getColor("#ffff00"),
            SAch2C = ColorConverter.getColor("#00ffff");
        # endregion Spectrum's variables


        # endregion Static & private variables
    }
}
