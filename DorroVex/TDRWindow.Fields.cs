/*
 * Holds the shared state of the TDR window and detaches its update handler from timer.refresh when
 * the hosting window closes. Nearly all the fields are static, so every TDRWindow instance and any
 * other code reading the public ones see one common set of values. Window_Loaded only hooks the
 * close event; the fields are plain storage with fixed starting values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Printing;
using System.Windows.Xps;



namespace DorroVex
{
    /// <summary>
    /// Interaction logic for TDRWindow.xaml
    /// </summary>
    public partial class TDRWindow : Window
    {
        /// <summary>
        /// Runs when the window loads. It registers a Closed handler so the update method is taken
        /// off timer.refresh once the window goes away.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            // GetWindow returns null when the element has no hosting window, and then the handler
            // is never removed.
            if (window != null)
            {
                // Unsubscribing here, at close, keeps timer.refresh from holding a delegate to
                // this instance's update method after the window is gone.
                window.Closed += (closedSender, closedArgs) =>
                {
                    timer.refresh -= update;
                };
            }
        }

        #region Accumulated Data
        //---------------------------
        // Break Points
        //
        private static int fftLength = 32768;     // fftLength = 2^k for 1 < k < 16
        //
        //
        //-----------------------
        private static int TDRMax = 0;
        /// <summary>
        /// Like the other plain counters and markers here, these start at zero until other members
        /// of the class assign them.
        /// </summary>
        private static int TDRMin = 0;
        private static int TDRTopRef = 0;
        private static int TDRInitialVerticalPOint = 0;
        private static int TDRFinalVerticalPOint = 0;

        /// <summary>
        /// Public and static, so the pass count is one shared value across instances and can be
        /// read or reset from outside the class.
        /// </summary>
        public static int numberOfPassesThroughTDRAnalysis = 0; //0b
        private static int propsedTriggerPosition = 0;

        private static int numberOfpassesForWait = 0; //0e  //increment

        private static int peakTopeakValue = 380;

        //--------------------------

        public static double cpacitanceAtTheImputOfCh2 = 1.884955592153876E-11;        
        /// <summary>
        /// A velocity factor of 0.67 means a signal travels through the cable at 0.67 times the
        /// speed of light in vacuum.
        /// </summary>
        public static double cableVelocityFactor = 0.67;
        /// <summary>
        /// Multiplying meters by this factor gives feet, for example 10 m × 3.28084 = 32.8084 ft.
        /// </summary>
        public static double footPerMeter = 3.28084;
        public static double impedanceOfTheCable = 0;
        public static double LengthOfTheCableInMeter = 0;
        public static double capacitanceOfThecable = 0;
        private static double resistanceOfTheCable = 0;
        public static double inductanceOfTheCable = 0;

        private static double previousImpedanceOfTheCable = 0;  
        private static double signalFrequency = 0;
        private static double startFrequencyForLossMeasurement = 1E+6;
        public static double sourceOutputResistance = 124;
        private static double sourceRiseTime = 6;
        
        //
        private static double fftMaxAmplitude = 1;              //c1
        //

        //--------------------------

        //b2
        public static  bool Meter = false;
        /// <summary>
        /// These unit and display flags are static, so a choice made in one window stays in effect
        /// for later windows in the same process.
        /// </summary>
        public static bool Ohms = true;

        public static bool impedanceOhms = true;    
        public static bool picoF = true;
        public static bool nanoHenry = false;       
        public static bool mMhos = true;
        public static bool resistanceHasBeenMeasured = false;
        private static bool cableIsTerminated = false;
        public static int numberOftries = 0;
        private static double cableResistance = 0.5;
        public static double totalDelay = 0;
        public static double totalLength = 0;
        public static double totalImpedance = 0;
        public static double delayThroughTheCable = 0;


        public static int signalForLossNumber = 0;       //d
        /// <summary>
        /// Starts at 100 while signalForLossNumber starts at 0, so the current and previous values
        /// differ at startup.
        /// </summary>
        private static int previousSignalForLossNumber = 100;                   //   d0
        private static int numberOfTimesGettingTheLossSignal = 0;          //   d1
        //
        public static bool aShortHasbeenFound = false;
        public static bool cableIsShortedLengthIsNotKnown = false;
        public static bool automatic = true;
        public static int peakToPeakAmplitude = 0;
        //
        //
        public static double TDRArbSamplingFrequency = 0;                      //  e1
        /// <summary>
        /// Starts equal to TDRArbSamplingFrequency, with both at 0.
        /// </summary>
        private static double PreviousTDRArbSamplingFrequency = 0;                //  e2

        public static bool lossStartingFrequencyFault = false;
        public static bool bode = false;
        public static bool analyzeTDR = false;
        public static bool analyzeFreq = false;
        public static bool measureCap = false;
        public static bool refSignalIsLoaded = false;

        /// <summary>
        /// A static one-shot flag. Once something sets it, it stays set for every instance until it
        /// is cleared again.
        /// </summary>
        public static bool once = false;
        public static bool recylePointClockPolarity = false;


        // levels in time/div
        private static int[] timeDivVals = new int[]{ 100, 200, 500,
                                                        1, 2, 5,
                                                        10, 20, 50,
                                                        100, 200, 500, 
                                                        1, 2, 5,
                                                        10, 20, 50,
                                                        100, 200, 500,
                                                        1, 2, 5,
                                                        10, 20, 50,
                                                        100, 200, 500,
                                                        1000, 2000, 5000};
            

        #endregion Accumulated Data

    }
}
