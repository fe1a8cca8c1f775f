/*
 * Keeps the oscilloscope's settings and mode flags in static fields, so every Oscilloscope
 * instance and any other code that reads them share one copy. It also unhooks the window's update
 * handler from the timer's refresh event once the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace DorviVan
{
    public partial class Oscilloscope : Window
    {
        public static bool previousDivideBYanother2 = false;
        public static bool windowIsNormalized = true;
        /// <summary>
        /// Volts-per-division steps in ascending 1-2-5 order over eleven entries, from 0.001 to 2.
        /// </summary>
        public static double[] voltPerDivVals = new double[] { 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1d, 2d };
        /// <summary>
        /// Time-per-division steps as a 1-2-5 pattern (100, 200, 500, 1, 2, 5, 10, 20, 50) that
        /// repeats, so the same number appears at several indexes and only the index tells the
        /// steps apart.
        /// </summary>
        public static int[] timeDivVals = new int[] { 100, 200, 500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1, 2, 5, 10, 20, 50 };
        public static bool stopTheTimer = false;
        public static bool calScope = false;
        public static bool resetIstakingPlace = false;
        public static bool scopeMeasureWindowIsAdded = false;
        public static bool closeMeasurementWindow = false;
        public static bool ch1IsUsedAsTheRefFreq = false;
        public static bool ch2IsUsedAsTheRefFreq = false;
        public static bool autoSetIsCalling = false;
        public static bool ch1IsTurnedOffAndOffset = false;
        public static bool ch2IsTurnedOffAndOffset = false;
        public static bool forNormalTrigger = false;
        public static bool scopeIsbeingcalibrated = false;
        public static bool ch1Order = true;
        public static bool webIsActive = false;
        public static bool doNotUseTriggering = false;
        public static bool nowStartTheSpectrumAnalyzerAutoSet = false;
        public static bool triggerOrTiminghasChanged = false;
        public static bool ch1SettinghasChanged = false;
        public static bool ch2SettinghasChanged = false;
        public static bool loadSettings = false;
        public static bool scopeRangeHasBeenChanged = false;
        public static bool resetIsDone = false;
        public static bool refChannelIsCHangedFromOscilloscope = false;
        public static bool windowResizingIstakingPlaceForThePlotter = false;
        public static bool windowResizingIstakingPlaceForTheMouse = false;
        public static bool ch1VoltageProbe = true;
        public static bool ch2VoltageProbe = true;
        public static double refFrequency = 0d;
        public static double ch1GainFactor = 1d;
        public static double ch2GainFactor = 1d;
        public static double amplitudeFactorDueToWindowResizing = 1d;
        public static double decimationFactorDueToWindowResizing = 1d;
        public static double ch1ProbeSetting = 10d;
        public static double ch2ProbeSetting = 10d;
        /// <summary>
        /// Both screen dimensions are set from SignalGenerator.numData when the type is first
        /// initialized, not when a window opens.
        /// </summary>
        public static int scopeScreenWidth = SignalGenerator.numData;
        public static int scopeScreenHeight = SignalGenerator.numData;
        public static int maxNumberOfAveraging = 256;
        public static double ch1ToCh2Sensetivity = 1d;
        public static double timeMultiplier = 1d;
        public static int triglevelFromAutoset = 0;
        public static bool wasCh1OnWhenRefWasSaved = false;
        public static bool wasCh2OnWhenRefWasSaved = false;
        /// <summary>
        /// Each reference-trace buffer holds one int per data point, the same length as the screen
        /// width set above.
        /// </summary>
        public static int[] Ch1RefSignalToBeShown = new int[SignalGenerator.numData];
        public static int[] Ch2RefSignalToBeShown = new int[SignalGenerator.numData];
        /// <summary>
        /// Trace colors for the two channels, given as hex RGB strings.
        /// </summary>
        public static Color ch1C = ColorConverter.getColor("#ffff00");
        public static Color ch2C = ColorConverter.getColor("#00ffff");

        /// <summary>
        /// Does not detach anything itself; it registers a handler that will run when the window's
        /// Closed event fires.
        /// </summary>
        void scopeWindowClosed(object sender, RoutedEventArgs e)
        {
            if (Window.GetWindow(this) is Window window)
            {
                // A new EventHandler wrapping update compares equal to the one added earlier,
                // because delegate equality checks the target and the method, so this removes that
                // earlier subscription.
                window.Closed += (sender2, e2) => { timer.refresh -= new EventHandler(update); };
            }
        }
    }
}
