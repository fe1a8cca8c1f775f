using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CyUSB;
using System.Windows.Threading;
using System.Runtime;
using System.Collections.Concurrent;
// <summary>
//
// The code contained in this file defines Bode Analyzer
// Bode analyzer is a windowed application that is used to
// measure the frequency response/ bode plot of a device
//
// </summary>

namespace DorroVex
{
    // BodeAnalyzer is based on another window
    public partial class bodeAnalyzer : Window
    {
        //Constants defined for measurement process
        static private MicroTimer sampleClock = new MicroTimer();
        static int microTimerInterval = 1000;
        static int numberOfCalPoints= 200;
        /// <summary>
        /// Static field initializers run in textual order, so numberOfCalPoints must stay declared
        /// above these three arrays. If it moved below them, it would still be 0 here and all three
        /// calibration arrays would be created empty.
        /// </summary>
        internal static double[] gainCalValues = new double[numberOfCalPoints];
        /// <summary>
        /// Has the same length as gainCalValues. Index i in the gain, phase and frequency arrays
        /// describes the same calibration point, so the three arrays must be resized together.
        /// </summary>
        internal static double[] phaseCalValues = new double[numberOfCalPoints];
        /// <summary>
        /// Holds the frequency for each calibration point, with one entry per gainCalValues and
        /// phaseCalValues slot.
        /// </summary>
        internal static double[] calValueFrequency = new double[numberOfCalPoints];
        /// <summary>
        /// breakFrequency and breakAmplitude are parallel arrays with 1000 entries each. An index
        /// past 999 throws IndexOutOfRangeException.
        /// </summary>
        public static double[] breakFrequency = new double[1000];
        public static double[] breakAmplitude = new double[1000];
        public static double dwellTime = 10;
        public static double hardbasedTimingFrequencyThresold = 1;
        static int previousDivFour = 0;
        static int previousOffsetq = 0;
        static int previousAmplitudeq=0;
        static int nyquistNumberOfFolds = 1;
        public static double cal10HzGainStarightThroughPath = 1;
        /// <summary>
        /// Evaluates to 2 * 10^-4 = 0.0002.
        /// </summary>
        static double maxFrequencyError = 2 * Math.Pow(10, -4);
        static int lowFreqFFtLength = 4096;
        static bool previousDivEight = false;
        // Private fields for Bode
        public static bool graphIscomplete = true;
        /// <summary>
        /// Has 11 steps, indices 0 to 10, in ascending order. Code that steps through it must stop
        /// at index 10.
        /// </summary>
        public static double[] voltVals = new double[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000};
        static int maxIndexBin = 0;
        /// <summary>
        /// False means the sweep is logarithmic by default.
        /// </summary>
        public static bool linearSweep = false;

        /// <summary>
        /// False means the vertical scale is logarithmic by default.
        /// </summary>
        public static bool linearVerticalScale = false;
        // Variables that determine what needs to be measured
        // Default variables assume that ch1 is the reference and ch2 is the device under
        // test
        public static bool defineSignal = false;
        static bool settingTheOffsetForTheFirstTime = true;
        static bool settingTheAndAmplitudeForTheFirstTime = true;
        static bool gainRegisterFirstSetting = true;
        static bool gainRegister = true;
        static bool previousGainRegister = false;
        static bool inputImpedanceIs50 = false;
        public static bool arbGen = true;
        /// <summary>
        /// By default ch1 is the reference and ch2 is the device under test. These three flags are
        /// meant to have only one set at a time, so keep them in step when changing the reference.
        /// </summary>
        public static bool ch1IsReference = true;
        public static bool ch2IsReference = false;
        public static bool internalIsRefrence = false;
        static bool previousrecylePointClockPolarity = false;
        static bool previousreDacCkPolarity = false;
        public static bool DCCoupled = true;
        /// <summary>
        /// Resistance is the default impedance quantity, with capacitance and inductance cleared.
        /// </summary>
        public static bool resistance = true;
        public static bool capacitance = false;
        public static bool inductance = false;
        static double previousDDSFreq = 0;
        public static double defaultAmplitude = 2;
        /// <summary>
        /// 150 * 10^6 = 150 MHz is the upper frequency bound.
        /// </summary>
        public static double maxFrequency = 150 * Math.Pow(10, 6);
        public static double minFrequency = 1;
        public static double gainPlotTopScale = 10;
        /// <summary>
        /// 2.25 * 10^2 = 225.
        /// </summary>
        public static double phasePlotTopScale = 2.25 * Math.Pow(10, 2);
        /// <summary>
        /// Evaluates to 1 * 10^3 = 1000.
        /// </summary>
        public static double resistancePlotTopScale = 1 * Math.Pow(10, 3);
        /// <summary>
        /// Evaluates to 20 * 10^3 = 20000, the same as capacitanceRange.
        /// </summary>
        public static double capacitancePlotTopScale = 20 * Math.Pow(10, 3);
        public static double inductancePlotTopScale = 20 * Math.Pow(10, 3);
        
        static double conversionRate = 1000;
        // Private variables defined
        public static double plotStartFrequency = Math.Pow(10, 6);
        /// <summary>
        /// The default sweep runs up to 10^7 = 10 MHz, one decade above the start.
        /// </summary>
        public static double stopFrequency = Math.Pow(10, 7);
        public static double startingFrequency = Math.Pow(10, 6);
        public static bool bodeWindowResizingIstakingPlaceForTheMouse = false;
        public static bool ImpedanceIsBeingMeasured = false;
        //Bool that will be used to track if the impedance and gain window for DUT and refrence are added or not using
        //turnAmplitudeWindowOnOff
        public static bool amplitudeWindowIsAdded = false;
        // Static variable to make sure that the section of the code that determines if the output signal is
        // defined using the arbitrary waveform generator is added to the window or not
        static bool signalWindowIsAdded = false;
        /// <summary>
        /// Reading SignalGenerator.numData runs that class's static initialization first. The
        /// screen width and height therefore follow whatever numData is at that moment and do not
        /// update if it changes later.
        /// </summary>
        public static int bodeScreenWidth = SignalGenerator.numData;
        public static int bodeScreenHeight = SignalGenerator.numData;
        public static double gainRange = 100;
        public static double phaseRange = 450; // 450 degrees
        public static double resistanceRange = 1000; //1 MOhm
        public static double capacitanceRange = 20000; //20uF
        public static double inductanceRange = 20000;
        public static double maxSweepAmp = 6;
        public static double minSweepAmp = 0.05;
        /// <summary>
        /// Has one sample for each SignalGenerator.numData point, sized when this class is first
        /// initialized.
        /// </summary>
        public static int[] bodeRefSignal = new int[SignalGenerator.numData];
        /// <summary>
        /// Sized from arbSignalPlot.arbDataSize, not numData, so its length can differ from
        /// bodeRefSignal.
        /// </summary>
        public static int[] stimulatingSignal = new int[arbSignalPlot.arbDataSize];
        /// <summary>
        /// Parsed once from hex strings as the default gain and phase trace colours.
        /// </summary>
        public static Color bodeGainC = ColorConverter.getColor("#ffff00");
        public static Color bodePhaseC = ColorConverter.getColor("#00ffff");
    }

}
