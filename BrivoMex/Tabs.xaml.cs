/*
 * Holds the oscilloscope window's shared state as static fields: calibration and probe factors,
 * change flags, trace colours, reference-trace buffers and the lookup tables for volt and time
 * divisions, alongside a microsecond timer. Because every field is static, all instances and any
 * other class read and write the same values, and those values outlive any single window. The fi
 * handler marks the timer as in use and hooks the host window's Closed event to detach both the
 * refresh and the micro-timer handlers, so neither is called after that window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for Tabs.xaml
    /// </summary>
    public partial class Oscilloscope : Window
    {
        private static MicroTimer microTimer = new MicroTimer();
        /// <summary>
        /// Tick length in 100 ns units chosen so that numData ticks span one second; integer
        /// division truncates, so for example a numData of 1000 gives 10000 ticks, or 1 ms per
        /// tick.
        /// </summary>
        private static long initialMicroTimerInterval = 10000000/SignalGenerator.numData;//in 100 nsec 10000000=1s
        private static bool mciroTimerIsAdded = false;
        public static bool previousDivideBYanother2 = false;
        public static bool windowIsNormalized = true;
        /// <summary>
        /// Eleven volt-per-division steps in 1-2-5 order from 0.001 to 2, selected by index.
        /// </summary>
        public static double[] voltPerDivVals = new double[]
        {    
              0.001,0.002,0.005,0.01,0.02,0.05,0.1,0.2,0.5,1.0,2d
        };

        /// <summary>
        /// Holds 36 entries; the 1-2-5 run repeats, so the same number appears at several indices
        /// and only the position, not the value, tells one setting from another.
        /// </summary>
        public static int[] timeDivVals= new int[] 
       { 100,200,500,
         1,  2,  5,10,20, 50,100,200,500,
         1,  2,  5,10,20, 50,100,200,500,
         1,  2,  5,10,20, 50,100,200,500,
         1,  2,  5,10,20,50
       };

        public static bool stopTheTimer = false;
        public static bool calScope = false;
        public static bool resetIstakingPlace = false;
        public static bool scopeMeasureWindowIsAdded = false;
        public static bool closeMeasurementWindow = false;

        public static bool ch1IsUsedAsTheRefFreq = false;
        public static bool ch2IsUsedAsTheRefFreq = false;
        public static bool autoSetIsCalling = false;

        public static bool forNormalTrigger=false;
        public static bool scopeIsbeingcalibrated = false;//for triggerIsChecked at Ch1Yplot draw section

        public static double refFrequency = 0.0;
        public static double ch1GainFactor = 1.0;
        public static double ch2GainFactor = 1.0;

        public static double amplitudeFactorDueToWindowResizing = 1.0;
        public static double decimationFactorDueToWindowResizing = 1.0;

        public static double ACcoupled1GHzVRange50OhmsGainFactor = 5.0;
        public static bool ch1Order = true;

        public static bool webIsActive = false;

        public static double ch1ProbeSetting = 10.0;
        public static double ch2ProbeSetting = 10.0;

        /// <summary>
        /// Width and height both equal numData, so the plotting grid is square and matches the
        /// sample buffer length.
        /// </summary>
        public static int scopeScreenWidth = SignalGenerator.numData;
        public static int scopeScreenHeight = SignalGenerator.numData;

        public static int maxNumberOfAveraging = 256;
        public static double ch1ToCh2Sensetivity = 1.0;

        public static double timeDiv = 10000.0;

        public static double timeMultiplier = 1.0;

        public static int triglevelFromAutoset = 0;

        public static bool doNotUseTriggering = false;

        public static bool nowStartTheSpectrumAnalyzerAutoSet = false;
        public static bool settingHasChangedForLinePlotting = false;

        public static bool triggerOrTiminghasChanged = false;
        public static bool ch1SettinghasChanged = false;
        public static bool ch2SettinghasChanged = false;
        public static bool loadSettings = false;
        public static bool scopeRangeHasBeenChanged = false;

        public static bool resetIsDone = false;

        public static bool refChannelIsCHangedFromOscilloscope = false;
        //-----------------------------
        public static int[] Ch1RefSignalToBeShown = new int[SignalGenerator.numData];
        public static int[] Ch2RefSignalToBeShown = new int[SignalGenerator.numData];
        //-------------- ::::::::::::
        public static System.Windows.Media.Color ch1C = ColorConverter.getColor("#ffff00");
        public static System.Windows.Media.Color ch2C = ColorConverter.getColor("#00ffff");
        //--------------:::::::::::::::::
        public static bool windowResizingIstakingPlaceForThePlotter = false;
        public static bool windowResizingIstakingPlaceForTheMouse = false;
        //--------------------------
        public static bool wasCh1OnWhenRefWasSaved = false;//for drawing reference pic
        public static bool wasCh2OnWhenRefWasSaved = false;

        public static bool ch1VoltageProbe = true;
        public static bool ch2VoltageProbe = true;


        private void fi(object sender, RoutedEventArgs e)
        {
            mciroTimerIsAdded = true;
            // Subscribe to the Closed event, so the timer handlers can be unsubscribed.
            Window window = Window.GetWindow(this);//this is where the closed event is allocated
            // When no host window is found, no Closed hook is made and both timer handlers stay
            // attached.
            if (window != null)
            {
                window.Closed += (sender2, e2)=>
                {
                    // A new delegate wrapping the same method and target compares equal to the one
                    // added earlier, so this removes that subscription; if it was never added, the
                    // removal does nothing.
                    timer.refresh -= new EventHandler(update);
                    microTimer.MicroTimerElapsed -= new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);

                };
            }


        }//private void fi(object sender, RoutedEventArgs e)


    }//public partial class Oscilloscope : Window
}//namespace BrivoMex
