/*
 * Keeps the oscilloscope's state in static fields, so all Oscilloscope instances share one copy of
 * it. That state includes mode flags, channel gain and probe factors, lookup tables for the
 * division settings, reference-signal buffers and the channel trace colours. When the window
 * loads, it sets mciroTimerIsAdded and registers a Closed handler on the hosting window. That
 * handler detaches update from timer.refresh and OnTimedEvent from the static microTimer, which
 * outlives any single window.
 */
using System.Windows;
using System.Windows.Media;

namespace DorroVex
{
    public partial class Oscilloscope : Window
    {
        /// <summary>
        /// Values of trigIndex, as the trigger source buttons set them. GTLT is the alternate
        /// trigger, where each channel keeps its own trigger index.
        /// </summary>
        public enum TriggerType { External = 0, Ch1 = 1, Ch2 = 2, GTLT = 3 }

        /// <summary>
        /// The lambda captures this instance, so removing both handlers on close stops the shared
        /// timers from calling into a closed window and from keeping it reachable.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mciroTimerIsAdded = true;
            Window parentWindow = Window.GetWindow(this);
            // GetWindow gives null when no hosting window is found, and then no unsubscribe is
            // registered at all.
            if (parentWindow != null)
            {
                parentWindow.Closed += (closedSender, closedArgs) =>
                {
                    timer.refresh -= update;
                    microTimer.MicroTimerElapsed -= OnTimedEvent;
                };
            }
        }

        public static bool nowStartTheSpectrumAnalyzerAutoSet = false;
        public static bool loadSettings = false;
        /// <summary>
        /// Static, so one timer instance is shared by every Oscilloscope and lives for the whole
        /// program run.
        /// </summary>
        private static MicroTimer microTimer = new MicroTimer();
        /// <summary>
        /// Integer division of 10,000,000 by numData, evaluated once at class initialisation; for
        /// example, a numData of 1000 gives 10000, and any remainder is dropped.
        /// </summary>
        private static long initialMicroTimerInterval = 10000000 / SignalGenerator.numData;
        private static bool mciroTimerIsAdded = false;
        /// <summary>
        /// Eleven steps in a 1-2-5 sequence, from 0.001 up to 2.
        /// </summary>
        public static double[] voltPerDivVals = { 1.0 / 1000, 2.0 / 1000, 5.0 / 1000, 10.0 / 1000, 20.0 / 1000, 50.0 / 1000, 100.0 / 1000, 200.0 / 1000, 500.0 / 1000, 1, 2};
        /// <summary>
        /// The 1-2-5 pattern repeats several times, so the same number appears at several indexes;
        /// an entry is identified by its index, not by its value alone.
        /// </summary>
        public static int[] timeDivVals = { 1 * 100, 2 * 100, 5 * 100, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1, 2, 5, 10, 20, 50};
        public static bool RFwindowIsAdded = false;
        public static bool stopTheTimer = false;
        public static bool calScope = false;
        public static bool resetIstakingPlace = false;
        public static bool scopeMeasureWindowIsAdded = false;
        public static bool closeMeasurementWindow = false;
        public static bool ch1IsUsedAsTheRefFreq = false;
        public static bool ch2IsUsedAsTheRefFreq = false;
        public static bool autoSetIsCalling = false;
        public static bool forNormalTrigger = false;
        public static bool scopeIsbeingcalibrated = false;
        public static bool resetIsDone = false;
        public static bool ch1Order = true;
        public static bool previousDivideBYanother2 = false;
        public static bool windowIsNormalized = true;
        public static bool refChannelIsCHangedFromOscilloscope = false;
        public static bool webIsActive = false;
        public static bool doNotUseTriggering = false;
        public static bool settingHasChangedForLinePlotting = false;
        public static bool windowResizingIstakingPlaceForThePlotter = false;
        public static bool triggerOrTiminghasChanged = false;
        public static bool ch1SettinghasChanged = false;
        public static bool ch2SettinghasChanged = false;
        public static bool windowResizingIstakingPlaceForTheMouse = false;
        public static bool scopeRangeHasBeenChanged = false;
        public static bool ch1VoltageProbe = true;
        public static bool ch2VoltageProbe = true;
        public static double refFrequency = 0;
        public static double ch1GainFactor = 1.0;
        public static double ch2GainFactor = 1.0;
        public static double amplitudeFactorDueToWindowResizing = 1.0;
        public static double decimationFactorDueToWindowResizing = 1.0;
        public static double ACcoupled1GHzVRange50OhmsGainFactor = 5;
        public static double ch1ProbeSetting = 10;
        public static double ch2ProbeSetting = 10;



        //the screenWidth is set equal to NumData since we want the oscilloscope to have a vertical resolution of the output of the ADC.
        public static int scopeScreenWidth = SignalGenerator.numData;
        //always uses the number of output of the ADC, since this number of data-points is what it slices the data in horizontally 
        public static int scopeScreenHeight = SignalGenerator.numData;
        public static int maxNumberOfAveraging = 256;

        public static double ch1ToCh2Sensetivity = 1;

        public static double timeDiv = 10000;

        public static double timeMultiplier = 1;

        public static int loadedTrigLevel = 0;
        public static int triglevelFromAutoset = 0;

        public static bool wasCh1OnWhenRefWasSaved = false;
        public static bool wasCh2OnWhenRefWasSaved = false;

        /// <summary>
        /// Both buffers have the same length as scopeScreenWidth as it is set at startup, since
        /// both come from numData.
        /// </summary>
        public static int[] Ch1RefSignalToBeShown = new int[SignalGenerator.numData]; //these are the vectors holding the reference signals
        public static int[] Ch2RefSignalToBeShown = new int[SignalGenerator.numData]; //they are set at zero 

        /// <summary>
        /// Built from hex strings once, when the class is initialised, and shared by all instances.
        /// </summary>
        public static Color ch1C = ColorConverter.getColor("#ffff00");
        public static Color ch2C = ColorConverter.getColor("#00ffff");
    }
}
