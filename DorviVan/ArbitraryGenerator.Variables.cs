using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using DorroVexDevice;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for ArbitraryGenerator.xaml
    /// </summary>
    public partial class ArbitraryGenerator : Window
    {
        #region Variables

        private static bool ASK = false;
        private static bool PSK = false;
        public static bool burst = false;
        private static bool needToChangeTheAmplitude = false;
        private static bool shiftKeyingGated = false;
        private static bool triggerOutIsDisabled = false;
        private static bool arbGenerateOneCycleOfTheOutEnable = false;
        private static bool sweep = false;
        private static bool needToUpdateTheMemory = false;
        private static bool AA004SetUpIsDone = false;
        private static bool sineIsSpreadOverManyCycles = false;

        public static double arbFrequencyLimit = 15000000; //This is the arbitrary generator output signal frequency limit in Hz
        /// <summary>
        /// Stored as a period in microseconds, whereas burstRateUpperLimit and burstRateLowerLimit
        /// are in hertz; convert before comparing. Example: 1000 microseconds is 1 kHz, inside the
        /// 100 Hz to 2 MHz range.
        /// </summary>
        private static double burstRate = 1000; //in micro second
        /// <summary>
        /// Amplitude and offset correction factors for the sinc and cardiac shapes; they pair with
        /// sincMaxAmplitudeLimit and cardiacMaxAmplitudeLimit, which cap those shapes at 4000
        /// digital units, below the general 7000.
        /// </summary>
        private static double sincFunctionAmplitudeCorrectionFactor = 1.643;
        public static double sincFunctionOffsetCorrectionFactor = 0.182;
        private static double cardiacFunctionAmplitudeCorrectionFactor = 1.7393;
        public static double cardiacFunctionOffsetCorrectionFactor = 0.138;
        private static double burstSamplingFrequency = 75000000; //in Hz
        private static double shiftKeyingRate = 5000; //The shift keying signal rate
        /// <summary>
        /// Starts at 1 rather than 0, so the first comparison with a real shift keying rate differs
        /// and the rate gets applied.
        /// </summary>
        private static double previousShiftKeyingSamplingRate = 1;


        public static int calibrationDacResolution = 4096;
        /* the max limit of the DDS generator peak to peak signal amplitude in digital units. */
        public static int DDSPeakToPeakAmplitudeMaxLimit = 4400;
        /* the max limit of the argbitrary generator peak to peak signal amplitude in digital units */
        public static int amplitudeMaxLimit = 7000;
        /* The max limit for the sinc signal amplitude in digital units. The max limit for the sinc signal peak to peak amplitude is 4000 */
        private static int sincMaxAmplitudeLimit = 4000;
        /* The max limit for the cardiac signal amplitude in digital units. The max limit for the cardiac signal peak to peak amplitude is 4000 */
        private static int cardiacMaxAmplitudeLimit = 4000;
        private static int modulationTriggerMemoryLocation = 1;
        /// <summary>
        /// The AM and FM carrier ceilings of 5 MHz assume an 80 MHz sampling rate, which gives at
        /// least 16 samples per carrier cycle; lowering the sampling rate leaves these ceilings too
        /// high.
        /// </summary>
        private static int amCarrierFrequencyUpperLimit = 5000000; //For a signal sampling frequency of 80 MHz
        private static int amCarrierFrequencyLowerLimit = 1; //in Hz On 6/27/13 I reset the limit from 100 Hz to 1 Hz
        private static int fmCarrierFrequencyUpperLimit = 5000000; //For a signal sampling frequency of 80 MHz
        private static int fmCarrierFrequencyLowerLimit = 1; //in Hz On 6/27/13 I reset the limit from 100 Hz to 1 Hz
        private static int sweepStartFrequencyUpperLimit = 15000000;
        /// <summary>
        /// Zero is allowed here because the sweep may begin from DC, unlike most other lower
        /// limits, which are at least 1 Hz.
        /// </summary>
        private static int sweepStartFrequencyLowerLimit = 0; //It is 0 because the sweep startfrequency is the starting point of the sweep and it can be based at 0
        private static int burstRateUpperLimit = 2000000; //in Hz
        private static int burstRateLowerLimit = 100; //in Hz
        private static int shiftKeyingRateUpperLimit = 2000000; //in Hz
        private static int shiftKeyingRateLowerLimit = 1000; //in Hz
        /// <summary>
        /// Sweep time range in milliseconds, unlike the rate limits above, which are in hertz.
        /// </summary>
        private static int sweepTimeUpperLimit = 1000; //in milli secs
        private static int sweepTimeLowerLimit = 1; //in milli secs
        /// <summary>
        /// This 85 MHz carrier ceiling is above the 80 MHz maxRate.
        /// </summary>
        private static int AA001carrierFrequencyUpperLimit = 85000000; //in Hz
        public static int AA001ModulationSignalLowerFrequencyLimit = 12; //in Hz
        public static int AA001ModulationSignalUpperFrequencyLimit = 1500; //in Hz
        /// <summary>
        /// Sized from arbSignalPlot.arbDataSize at type initialization; changing that size later
        /// does not resize this array, so any write loop must use signal.Length.
        /// </summary>
        public static int[] signal = new int[arbSignalPlot.arbDataSize];
        public static double signalFrequencyUpperLimit = 150000000; //in Hz
        private static double signalFrequencyLowerLimit = 0.0; //in Hz
        public static double sineFrequencyUpperLimit = 150000000; //in Hz
        public static double sineFrequencyLowerLimit = 0.01; //The old limit to make it consistent with the sine function generator!!! //in Hz
        /// <summary>
        /// Zero is never a real clock rate, so the first rate set always counts as a change.
        /// </summary>
        private static double previousAdcClockRate = 0;
        public static int squareFrequencyUpperLimit = 15000000; //in Hz
        //The old limit to make it consistent with the square function generator
        private static double squareFrequencyLowerLimit = 0.01; //in Hz
        public static int triangleFrequencyUpperLimit = 100000; //in Hz
        //The old limit to make it consistent with the triangle function generator
        private static int triangleFrequencyLowerLimit = 1; //in Hz
        public static int rampFrequencyUpperLimit = 100000; //in Hz
        //The old limit to make it consistent with the ramp function generator
        private static int rampFrequencyLowerLimit = 1; //in Hz
        public static int sincFrequencyUpperLimit = 5000000; //in Hz //The old limit to make it consisteate with the square function generator
        //The sinc function generator does not allow for a zero frequency setting (unlike the square function generator). So I set the sinc zero frequency limit based on the smallest non-zero sinc function frequency value it allows.
        private static int sincFrequencyLowerLimit = 1; //in Hz Setting the lower limit to 1 Hz will allow the sinc to behave like a flat signal.
        public static int expoFrequencyUpperLimit = 5000000; //in Hz //The old limit to make it consisteate with the square function generator
        //The expo function generator uses the arb signal memory with a fixed number of elements to define its signal and therefore frequency and this means that its minimum non-zero frequency is limited
        private static int expoFrequencyLowerLimit = 1; //in Hz Setting the lower limit to 1 Hz will allow the expo to behave like a flat signal.
        public static int cardiacFrequencyUpperLimit = 1000000; //in Hz //The old limit to make it consisteate with the square function generator
        //The cardiac function generator uses the arb signal memory with a fixed number of elements to define its signal and therefore frequency and this means that its minimum non-zero frequency is limited
        private static int cardiacFrequencyLowerLimit = 1; //in Hz Setting the lower limit to 1 Hz will allow the cardiac to behave like a flat signal.
        public static int messageSignalIndex = 0;
        public static int previousMessageSignalIndex = 0;
        /// <summary>
        /// Default zero crossings of 10 must stay within this 0 to 1000 range.
        /// </summary>
        public static int zeroCrossingsLowerLimit = 0;
        public static int zeroCrossingsUpperLimit = 1000;
        /// <summary>
        /// Percent range for duty cycle; defaultDutyCycle at 50 lies inside 5 to 95, and any new
        /// default must too.
        /// </summary>
        public static int dutyCycleLowerLimit = 5;
        public static int dutyCycleUpperLimit = 95;
        public static int defaultDutyCycle = 50;
        public static int defaultZeroCrossings = 10;
        public static double defaultModulationIndex = 50;
        public static int defaultBurstCount = 1;
        public static int shiftKeyingCarrierSignalIndex = 0;
        public static int shiftKeyingHopSignalIndex = 0;
        public static int mm = 0;
        public static bool generatorIsOn = true;
        public static bool mmm = false;
        public static bool shiftKeyingInfoNeedsBereset = false;
        public static bool addPhaseTheSignalIsPSK = false;
        public static bool changeCarrierFrequencyTheSignalIsFSK = false;
        public static bool changeCarrierFrequencyTheSignalIsASK = false;
        public static bool settingIsBeingLoaded = false;
        /// <summary>
        /// Initialized from arbSignalPlot.amplitudeResolution when the class is first touched, so
        /// these three track that resolution. Example: for a resolution of 4096, peak is 2047, peak
        /// to peak is 4095 and half scale is 2048; the minus one keeps the top code inside the DAC
        /// range.
        /// </summary>
        public static int digitalPeak = (arbSignalPlot.amplitudeResolution / 2) - 1;
        public static int digitalPeakToPeak = (arbSignalPlot.amplitudeResolution) - 1;
        public static int digitalHalfScale = arbSignalPlot.amplitudeResolution / 2;
        /// <summary>
        /// Damping factor is in microseconds and zero is allowed; the default of 10 microseconds
        /// sits above this floor.
        /// </summary>
        public static double dampingFactorLowerLimit = 0.0; //in micro sec
        public static double defaultMessageSignalPhase = 0;
        public static double frequencyCorrectionFactor = 1;
        public static double defaultSamplingFrequency = 80000000; //in Hz
        /* The maximum limit of the arbitrary generator sampling frequency is based on the ADC6644 datasheet requirements */
        private static double maxRate = 80000000; //in Hz
        public static double defaultSignalFrequency = 10000; //in Hz
        public static double defaultDampingFactor = 10; //in micro sec
        public static double defaultBurstPhase = 0;
        //The DDS reference voltage output in volts. On 6/24/2014 I discovered this
        //The newer A01 boards work at 1.25V but the A00 boards work at 1.245!!! 
        //Make sure you load the correct gain values into the nonvolatile memory since these will determine the output amplitude and the gain values are specific to this master reference in combination with the arb reference!!!! On 6/29/2014 I verified that these numbers and the reading are correct!
        public static double arbDacRefValue = 1.0250;
        /// <summary>
        /// DDS reference in volts; this is the A00 board value, while A01 boards run at 1.25.
        /// </summary>
        public static double DDSRefValue = 1.2450;
        /*The ADC6644 dynamic range (100% of FS) is not the exact required amplitude range for the 
         arbtirary generator output. It is instead 120% FS (from -5 to 7 dBm for 10 db Attenuator)) */
        /*The ADC6644 dynamic range is -5 to 7 dBm at its full scale for a 50 ohm input load 
        and therefore needs to be offset and then amplified to cover the digital amplitude at the required
        range. On one hand, when amplifying with this design consideration the ADC6644 is only being used
        at 20% of its span. On the other hand though, this gives me a lot of flexibility in changing the output signal
        amplitude in the future. In theory, I could off set the span to for example from -2.5 to 3.5 dBm, meaning that I 
        could bring the amplifier down (i.e. amplify 50% lower) and only use 40% of the ADC6644 span for today's application.*/
        public static double DCbase = -3500;

        //Units are already considered in the AA-Embedded-Firmware implementations!!!! On 7/3/2014 I doubled the gain correction factor based on empirical observations
        public static double arbAmplitudeCorrectionFactor = 1.0000;
        //Units are already considered in the AA-Embedded-Firmware implementations!!!! On 7/13/2014 I eased off on the correction factor since it seems too much
        public static double DDSAmplitudeCorrectionFactor = 1.0000;


        /// <summary>
        /// Master reference in volts; the nonvolatile gain values are specific to this reference
        /// together with arbDacRefValue, so a change here changes the output amplitude of every
        /// board.
        /// </summary>
        public static double masterRefrence = 1.25;
        /// <summary>
        /// Calibration DAC span in the same digital units as calibrationDacResolution; changing one
        /// without the other shifts every calibrated amplitude.
        /// </summary>
        public static double calDacRange = 6155.14328;
        public static double digitalModulationCarrierFrequency = 40000; //in Hz
        /// <summary>
        /// Together with the lower threshold this marks a band of sampling frequencies in hertz,
        /// from 53.5 MHz to 61 MHz, tied to whether there is enough set up time; the upper value
        /// must stay above the lower one.
        /// </summary>
        public static double samplingFrequencyUpperThresholdForHavingEnoughASetUpTime = 61000000; //in Hz based on a theoratical plus empirical evaluation of the system
        public static double samplingFrequencyLowerThresholdForHavingEnoughASetUpTime = 53500000; //in Hz based on a theoratical plus empirical evaluation of the system

        public static double digitalModulationHopFrequency = 40000; //in Hz

        public static bool arbgMessageSignalResetIsDone = false;
        public static bool arbgenIsbeingcalibrated = false;
        public static bool newStandardWaveIsReady = false;
        /* The default instance of the arbitrary generator starts as ACTIVE */
        public static bool arbGenActive = true;
        public static bool messageSignalWindowIsAdded = false;
        /* The general reset variable is set based on whether or not the onboard clock of the board is reset or power cycled */
        public static bool generalReset = false;
        public static bool updateModulatingSignal = false;
        public static bool closeMessageWindow = false;
        public static bool recallIsCalled = false;
        public static bool messageSignalInfoResetIsRequired = false;
        public static bool messageSignalTitleNeedstoBeChanged = false;
        public static bool burstGated = false;
        public static bool burstCountFault = false;
        public static bool shiftKeying = false;
        public static bool singleBurst = false;
        public static bool filterBypass = false;
        public static bool bringMessageindowToFront = false;
        public static bool highFrequencyAM = false;
        #endregion Variables
    }
}
