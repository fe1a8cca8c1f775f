/*
 * Holds the static configuration and state of the arbitrary generator window. It has lower and
 * upper bounds for each waveform, modulation, sweep, burst and shift-keying setting, plus the
 * defaults that seed those settings. It also has sample buffers sized by
 * arbSignalPlot.arbDataSize, calibration and DAC scaling constants, and many boolean flags.
 * Because every field is static, one copy is shared by all instances of the window, and any class
 * may read or write the public ones. Nothing here runs except the field initializers, which
 * execute once, in textual order, when the type is first used.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DorroVex
{
    public partial class ArbitraryGenerator : Window
    {
        #region Class variables

        //System and instrument ranges
        public static double arbFrequencyLimit = 1.5E+7;
        /// <summary>
        /// Frequency bounds come in lower/upper pairs for each waveform. The pairs mix int and
        /// double fields, and only the double ones can hold fractional bounds such as the 0.01
        /// lower limits of the sine and square waves.
        /// </summary>
        public static double signalFrequencyUpperLimit = 1.5E+8;
        private static double signalFrequencyLowerLimit = 0.0;
        public static double sineFrequencyUpperLimit = 1.5E+8;
        public static double sineFrequencyLowerLimit = 0.01;
        private static double previousAdcClockRate = 0.0;
        /// <summary>
        /// Equal in value to arbFrequencyLimit (1.5E+7) but stored as an int, so the square-wave
        /// limits mix an int upper bound with a double lower bound of 0.01.
        /// </summary>
        public static int squareFrequencyUpperLimit = 15000000;
        private static double squareFrequencyLowerLimit = 0.01;
        public static int triangleFrequencyUpperLimit = 100000;
        private static int triangleFrequencyLowerLimit = 1;
        public static int rampFrequencyUpperLimit = 100000;
        private static int rampFrequencyLowerLimit = 1;
        public static int sincFrequencyUpperLimit = 5000000;
        private static int sincFrequencyLowerLimit = 1;
        public static int expoFrequencyUpperLimit = 5000000;
        private static int expoFrequencyLowerLimit = 1;
        public static int cardiacFrequencyUpperLimit = 1000000;
        private static int cardiacFrequencyLowerLimit = 1;
        private static int amCarrierFrequencyUpperLimit = 5000000;
        private static int amCarrierFrequencyLowerLimit = 1;
        private static int fmCarrierFrequencyUpperLimit = 5000000;
        private static int fmCarrierFrequencyLowerLimit = 1;
        /// <summary>
        /// Unlike most integer lower limits here, which are 1, the sweep start frequency may go
        /// down to 0.
        /// </summary>
        private static int sweepStartFrequencyUpperLimit = 15000000;
        private static int sweepStartFrequencyLowerLimit = 0;
        /// <summary>
        /// Burst rate may range from 100 to 2,000,000. Shift keying shares the same upper bound but
        /// starts at 1000, and its working rate, shiftKeyingRate, begins at 5000, inside that
        /// range.
        /// </summary>
        public static int burstRateUpperLimit = 2000000;
        public static int burstRateLowerLimit = 100;
        private static int shiftKeyingRateUpperLimit = 2000000;
        private static int shiftKeyingRateLowerLimit = 1000;
        private static int sweepTimeUpperLimit = 1000;
        private static int sweepTimeLowerLimit = 1;
        private static int AA001carrierFrequencyUpperLimit = 85000000;
        public static int AA001ModulationSignalLowerFrequencyLimit = 12;
        public static int AA001ModulationSignalUpperFrequencyLimit = 1500;
        public static int messageSignalIndex = 0;//Keeps the selected modulating signal to co change the necessary parts of GUI
        public static int previousMessageSignalIndex = 0;
        /// <summary>
        /// Each default lies inside its bounds: 10 within 0 to 1000 for zero crossings, and 50
        /// within 5 to 95 for duty cycle. Narrowing a limit past its default would leave the
        /// default outside the accepted range.
        /// </summary>
        public static int zeroCrossingsLowerLimit = 0;
        public static int zeroCrossingsUpperLimit = 1000;
        public static int dutyCycleLowerLimit = 5;
        public static int dutyCycleUpperLimit = 95;
        public static int defaultDutyCycle = 50;
        public static int defaultZeroCrossings = 10;
        /// <summary>
        /// Allocated once at type initialization with arbSignalPlot.arbDataSize elements. The field
        /// is public and not readonly, so another array of a different length can replace it.
        /// </summary>
        public static int[] signal = new int[arbSignalPlot.arbDataSize];//Stores digital values of the newly created signal.
        private static bool rpolarity = false;
        private static bool polarity = false;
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
        public static double defaultModulationIndex = 50.0;
        public static int defaultBurstCount = 1;
        public static int shiftKeyingCarrierSignalIndex = 0;
        public static int shiftKeyingHopSignalIndex = 0;
        public static int mm = 0;//the most recent displayed signal is from is this channel [1] or [2];
        /// <summary>
        /// Together with arbGenActive, this is one of only two flags in this file that start true;
        /// every other bool begins false.
        /// </summary>
        public static bool generatorIsOn = true;
        public static bool mmm = false;
        public static bool shiftKeyingInfoNeedsBereset = false;
        //y-axis values of the modulting signal
        public static double[] modualtionMessageSignal = new double[arbSignalPlot.arbDataSize];
        /// <summary>
        /// Has the same length as modualtionMessageSignal, but is an int array, so it holds
        /// whole-number samples where the other holds doubles.
        /// </summary>
        public static int[] editedMessageSignal = new int[arbSignalPlot.arbDataSize];
        //only PSK signals use the following two bool Variables
        public static bool addPhaseTheSignalIsPSK = false;
        //only FSK signals use the following two bool Variables
        public static bool changeCarrierFrequencyTheSignalIsFSK = false;
        //Only zero gardle signals use the following two bool Variables
        public static bool changeCarrierFrequencyTheSignalIsASK = false;
        public static bool settingIsBeingLoaded = false;
        //DDS and cal variables
        public static int digitalPeak = arbSignalPlot.amplitudeResolution / 2 - 1;
        public static int digitalPeakToPeak = arbSignalPlot.amplitudeResolution - 1;
        public static int digitalHalfScale = arbSignalPlot.amplitudeResolution / 2;
        /// <summary>
        /// 4096 codes, that is, 12 bits.
        /// </summary>
        public static int calibrationDacResolution = 4096;
        private static double sincFunctionAmplitudeCorrectionFactor = 1.643;
        public static double sincFunctionOffsetCorrectionFactor = 0.182;
        private static double cardiacFunctionAmplitudeCorrectionFactor = 1.7393;
        public static double cardiacFunctionOffsetCorrectionFactor = 0.138;
        /// <summary>
        /// Amplitude caps: 4400 peak-to-peak for the DDS path and 7000 overall, while sinc and
        /// cardiac shapes have a lower cap of 4000 each.
        /// </summary>
        public static int DDSPeakToPeakAmplitudeMaxLimit = 4400;
        public static int amplitudeMaxLimit = 7000;
        private static int sincMaxAmplitudeLimit = 4000;
        private static int cardiacMaxAmplitudeLimit = 4000;
        //burst
        public static int burstMemoryCycleDivider = 1;
        /// <summary>
        /// The default and the working burst sampling frequency both start at 75E+6.
        /// </summary>
        public static double burstDefaultSamplingFrequency = 75E+6;
        public static double burstSamplingFrequency = 75E+6;
        //zero gargled AM AND ASK
        public static double dampingFactorLowerLimit = 0;
        public static double defaultMessageSignalPhase = 0.0;
        //ASK and PSK
        private static double shiftKeyingRate = 5000;//Keeps shift key rate
        private static double previousShiftKeyingSamplingRate = 1;
        //ASK
        private static double ASKZeroAmplitude = 0.0;
        public static double frequencyCorrectionFactor = 1.0;
        public static bool arbgMessageSignalResetIsDone = false;
        public static bool arbgenIsbeingcalibrated = false;
        public static bool newStandardWaveIsReady = false;
        /// <summary>
        /// defaultSamplingFrequency and maxRate both start at 8.0E+7.
        /// </summary>
        public static double defaultSamplingFrequency = 8.0E+7;
        private static double maxRate = 8.0E+7;
        public static double defaultSignalFrequency = 10000.0;
        public static double defaultDampingFactor = 10.0;
        public static double defaultBurstPhase = 0.0;
        public static bool arbGenActive = true;
        public static bool messageSignalWindowIsAdded = false;
        public static bool generalReset = false;
        // Used to update graph
        public static bool updateModulatingSignal = false;
        public static bool closeMessageWindow = false;
        public static bool recallIsCalled = false;
        public static bool messageSignalInfoResetIsRequired = false;
        public static bool messageSignalTitleNeedstoBeChanged = false;
        public static bool burstGated = false;
        public static bool burstCountFault = false;
        public static bool shiftKeying = false;
        public static bool singleBurst = false;
        /// <summary>
        /// The starting burst rate of 1.0E+3 lies within burstRateLowerLimit and
        /// burstRateUpperLimit (100 to 2,000,000).
        /// </summary>
        private static double burstRate = 1.0E+3;
        // DDS Ref 1.25 V 
        public static double arbDacRefValue = 1.025;
        public static double DDSRefValue = 1.25;
        public static double DCbase = -3500;
        public static double arbAmplitudeCorrectionFactor = 1.0;
        public static double DDSAmplitudeCorrectionFactor = 1.0;
        public static double masterRefrence = 1.25;
        public static double calDacRange = 6155.14328;
        //Filter Bypass
        public static bool filterBypass = false;
        public static double digitalModulationCarrierFrequency = 40000;
        //2016 10 26 Modulation fix
        public static double samplingFrequencyUpperThresholdForHavingEnoughASetUpTime = 61.0E+6;
        public static double samplingFrequencyLowerThresholdForHavingEnoughASetUpTime = 53.5e+6;
        private static int modulationTriggerMemoryLocation = 1;
        public static double digitalModulationHopFrequency = 40000;
        public static bool bringMessageindowToFront = false;
        public static bool highFrequencyAM = false;

        #endregion
    }
}
