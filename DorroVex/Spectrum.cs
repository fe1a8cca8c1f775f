/*
 * Static control layer for the spectrum-analyzer mode. The set* methods turn user values (span,
 * reference level in a chosen unit, dB per division, probe factor, coupling, RBW, window) into
 * indices on SpectrumAnalyzer and Oscilloscope, and the ones that change the scope push them with
 * Oscilloscope.getDllSetUp. The get* methods turn those indices back into numbers or text.
 * Spectrum data flows from getCH1Data/getCH2Data through updateDataForDLL: acquire, window, FFT
 * magnitudes in calculateAmplitude, max-hold in decimate, then dB values in ch1Data/ch2Data. All
 * state is static and shared, and the scope, dB/div, probe and data paths do nothing while
 * calibration is in progress.
 */
using System;

namespace DorroVex
{

   

    /// <summary>
    /// Every member is static, so all callers share one configuration held here and on
    /// SpectrumAnalyzer, Oscilloscope and Menu.
    /// </summary>
    public class Spectrum
    {

        ~Spectrum()
        {
            System.GC.Collect();
        }

        /// <summary>
        /// Splits numData into ten vertical divisions. updateDataForDLL converts each bin to this
        /// pixel scale and then back to dB.
        /// </summary>
        private static double pixelPerDiv = (Double)SignalGenerator.numData / 10.0;
        /// <summary>
        /// Reference level in dB. Each bin's 20·log10 magnitude is subtracted from it, so a bin of
        /// exactly 65536·√2 ends up 0 dB below the reference.
        /// </summary>
        private static double peak = 20 * Math.Log10(65536 * Math.Sqrt(2));

        // we will start runnning with a bandwidth of Nyquist
        private static double spectrumBandwidth = SignalGenerator.Nyquist;
        /// <summary>
        /// Integer divisor of Nyquist that sets the shown span. Only when it is 1 does
        /// updateDataForDLL decimate the bins down to the display width; otherwise the first
        /// numData bins are shown as they are.
        /// </summary>
        private static Int32 bandwidthDivider = 1;

 

        private static Int32[,] signalTempCh1 = new Int32[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
        private static Int32[,] signalTempCh2 = new Int32[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];

        //ch1Data, ch2Data are the data after FFT. They will be displayed on the screen
        private static Double[] ch1Data = new Double[SignalGenerator.numData];
        private static Double[] ch2Data = new Double[SignalGenerator.numData];

        


        /// <summary>
        /// Snaps the requested span to Nyquist divided by an integer and derives the matching RBW
        /// index. A request outside [memoryNyquist, Nyquist] is ignored silently and leaves every
        /// setting unchanged.
        /// </summary>
        public static void setSpectrumBandwidth(Double bandwidth)
        { 
            Double memoryNyquist;
            Double binWidth;
            Double min;
        
            // Lower bound on the span. It grows with numData and shrinks as memorySize grows.
            memoryNyquist = 2 * SignalGenerator.numData * SignalGenerator.Nyquist / SignalGenerator.memorySize; 
            min = memoryNyquist;

            //maximum is the Nyquist
            if ((bandwidth >= min) && (bandwidth <= SignalGenerator.Nyquist)) {
                
                // The divisor is truncated, so the span rounds up to the next coarser step. For
                // example, a Nyquist of 50 MHz with a request of 20 MHz gives 2.5, then divisor 2,
                // then a 25 MHz span.
                Double temp = (Int32)(SignalGenerator.Nyquist / bandwidth);
                bandwidthDivider = (Int32)temp;
                spectrumBandwidth = SignalGenerator.Nyquist / bandwidthDivider;

                // now for the RBW
                binWidth = spectrumBandwidth / SignalGenerator.numData;
                // With divisor d, binWidth is Nyquist/(d·numData), so RNyquist simplifies to
                // 2·d·numData/1024. chNIndex is the floor of its log2; with numData 1024 and d 1
                // that is log2(2) = 1.
                Double RNyquist = 2.0 * SignalGenerator.Nyquist / (1024 * binWidth);
                SpectrumAnalyzer.chNIndex = (Int32)(Math.Log(RNyquist, 2.0));
            }
        }

        /// <summary>
        /// Each unit setter sets exactly one of the seven unit flags to true and the rest to false.
        /// setCH1ReferenceLevel and getCH1ReferenceLevel rely on that, because with several flags
        /// set the last matching branch would win.
        /// </summary>
        public static void setAmplitudeUnitTodBV()
        {
            SpectrumAnalyzer.dBVTrue = true;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            // Recomputes rangeCh1 and rangeCh2 in the new unit. The scope setting itself stays the
            // same; only how it is expressed changes.
            getCH1ReferenceLevel();
            getCH2ReferenceLevel();
        }

        /// <summary>
        /// Same as setAmplitudeUnitTodBV but selects dBu; the reference levels are re-expressed in
        /// dBu.
        /// </summary>
        public static void setAmplitudeUnitTodBu()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = true;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCH1ReferenceLevel();
            getCH2ReferenceLevel();
        }

        /// <summary>
        /// Selects dBuV as the only active unit and re-expresses both reference levels.
        /// </summary>
        public static void setAmplitudeUnitTodBuV()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = true;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCH1ReferenceLevel();
            getCH2ReferenceLevel();
        }

        /// <summary>
        /// Selects dBuW as the only active unit and re-expresses both reference levels.
        /// </summary>
        public static void setAmplitudeUnitTodBuW()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = true;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCH1ReferenceLevel();
            getCH2ReferenceLevel();
        }

        /// <summary>
        /// Selects linear volts RMS. getCH1ReferenceLevel then reports 10^(dBV/20) instead of a dB
        /// figure.
        /// </summary>
        public static void setAmplitudeUnitTodBVRMS()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = true;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;
            getCH1ReferenceLevel();
            getCH2ReferenceLevel();
        }

        /// <summary>
        /// Selects dBm into 50 Ω. The reported CH1 and CH2 levels are rounded to whole dB.
        /// </summary>
        public static void setAmplitudeUnitTodBm50()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = true;
            SpectrumAnalyzer.dBm600True = false;
            getCH1ReferenceLevel();
            getCH2ReferenceLevel();
        }

        /// <summary>
        /// Selects dBm into 600 Ω. Unlike the 50 Ω case, the reported levels are not rounded.
        /// </summary>
        public static void setAmplitudeUnitTodBm600()
        {
            SpectrumAnalyzer.dBVTrue = false;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = true;
            getCH1ReferenceLevel();
            getCH2ReferenceLevel();
        }



        /// <summary>
        /// Takes a reference level in the active unit, converts it to dBV at the probe tip and
        /// picks the closest dBVvals entry as the CH1 volts-per-division index. If no unit flag is
        /// set, the input is treated as dBV.
        /// </summary>
        public static void setCH1ReferenceLevel(Double CH1VoltageRange)
        {
            Double temp;
            temp = CH1VoltageRange;

            // Each branch undoes the offset that getCH1ReferenceLevel adds for its unit. For
            // example, +4 dBu becomes 1.79 dBV.
            if (SpectrumAnalyzer.dBuTrue) {
                temp = CH1VoltageRange - 2.21;
            }

            if (SpectrumAnalyzer.dBuVTrue) {
                temp = CH1VoltageRange - 120.0;
            }

            if (SpectrumAnalyzer.dBuWTrue) {
                temp = CH1VoltageRange - 43.01;
            }
            if (SpectrumAnalyzer.VRMSTrue) {
                // In RMS mode the input is linear volts, so 0.1 V becomes -20 dBV. The input must
                // be positive for the log to be finite.
                temp = 20.0 * Math.Log10(CH1VoltageRange);
            }

            if (SpectrumAnalyzer.dBm50True) {
                temp = CH1VoltageRange - 30.0 + 10.0 * Math.Log10(50.0);
            }

            if (SpectrumAnalyzer.dBm600True) {
                temp = CH1VoltageRange - 30.0 + 10.0 * Math.Log10(600.0);
            }

            // Adds 20·log10(10/probe). A ×10 probe adds 0 dB and a ×1 probe adds 20 dB, so the
            // range picked matches the voltage at the scope input.
            temp = temp + 20.0 * Math.Log10(10.0 / Oscilloscope.ch1ProbeSetting);
            //find closet value to temp in dBVvals[]  
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                // Slot 0 of diff is never filled and both loops start at 1, so dBVvals[0] is never
                // selected. dBVvals must have at least voltPerDivVals.Length entries.
                Double[] diff = new Double[Oscilloscope.voltPerDivVals.Length];
                for (Int32 i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    diff[i] = Math.Abs(temp - SpectrumAnalyzer.dBVvals[i]);
                }

                Int32 index = 0;
                // The comparison is strict, so on a tie the lower index wins. The sentinel assumes
                // every difference is below 1e6.
                Double min = 1000000;
                for (Int32 i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    if (diff[i] < min)
                    {
                        min = diff[i];
                        index = i;
                    }
                }
                // The index is stored first, then getCH1ReferenceLevel recomputes ch1dBVRange and
                // rangeCh1 from the snapped value, and only then is the new range sent to the
                // scope.
                Oscilloscope.ch1VDivIndex = index;
                getCH1ReferenceLevel();
                Oscilloscope.getDllSetUp();
            }
        }


        /// <summary>
        /// Mirror of setCH1ReferenceLevel for CH2. It writes ch2VDivIndex and recomputes
        /// ch2dBVRange and rangeCh2.
        /// </summary>
        public static void setCH2ReferenceLevel(Double CH2VoltageRange)
        {
            Double temp;
            temp = CH2VoltageRange;

            if (SpectrumAnalyzer.dBuTrue) {
                temp = CH2VoltageRange - 2.21;
            }

            if (SpectrumAnalyzer.dBuVTrue) {
                temp = CH2VoltageRange - 120.0;
            }

            if (SpectrumAnalyzer.dBuWTrue) {
                temp = CH2VoltageRange - 43.01;
            }
            if (SpectrumAnalyzer.VRMSTrue) {
                temp = 20.0 * Math.Log10(CH2VoltageRange);
            }

            if (SpectrumAnalyzer.dBm50True) {
                temp = CH2VoltageRange - 30.0 + 10.0 * Math.Log10(50.0);
            }

            if (SpectrumAnalyzer.dBm600True) {
                temp = CH2VoltageRange - 30.0 + 10.0 * Math.Log10(600.0);
            }


              
            // Probe correction for CH2. A ×10 probe adds nothing and a ×1 probe adds 20 dB.
            temp = temp + 20.0 * Math.Log10(10.0 / Oscilloscope.ch2ProbeSetting);

            //find closet value to temp in dBVvals[]  
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                // Nearest-match search from index 1 upward, so dBVvals[0] is never chosen for CH2
                // either.
                Double[] diff = new Double[Oscilloscope.voltPerDivVals.Length];
                for (Int32 i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    diff[i] = Math.Abs(temp - SpectrumAnalyzer.dBVvals[i]);
                }

                Int32 index = 0;
                Double min = 1000000;
                for (Int32 i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    if (diff[i] < min)
                    {
                        min = diff[i];
                        index = i;
                    }
                }
                // Store the index, refresh the CH2 levels, then push the setup, in that order as
                // for CH1.
                Oscilloscope.ch2VDivIndex = index;
                getCH2ReferenceLevel();
                Oscilloscope.getDllSetUp();
            }
        }


        /// <summary>
        /// Rounds the request to a whole number, clamps it to 1..20 and stores the closest
        /// DbDivVals entry, both as an index and as ch1dBDiv.
        /// </summary>
        public static void setCH1dBperDiv(Double CH1dBperDiv)
        {
            //find closest value of dB/Div to input.Default is 10
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                // Adding 0.5 and truncating rounds half up for positive inputs: 7.5 becomes 8 and
                // 7.4 becomes 7. Values below 1 or above 20 are then clamped.
                Double temp = (Int32)(CH1dBperDiv + 0.5);

                if (temp < 1) {
                    temp = 1;
                }

                if (temp > 20) {
                    temp = 20;
                }

                Double[] diff = new Double[SpectrumAnalyzer.DbDivVals.Length];

                // As in the reference-level search, index 0 of DbDivVals is skipped and ties go to
                // the lower index.
                for (Int32 i = 1; i < SpectrumAnalyzer.DbDivVals.Length; i++)
                {
                    diff[i] = Math.Abs(temp - SpectrumAnalyzer.DbDivVals[i]);
                }

                Int32 index = 0;
                Double min = 1000000;
                for (Int32 i = 1; i < SpectrumAnalyzer.DbDivVals.Length; i++)
                {
                    if (diff[i] < min)
                    {
                        min = diff[i];
                        index = i;
                    }
                }

                SpectrumAnalyzer.ch1dBDivIndex = index;
                SpectrumAnalyzer.ch1dBDiv = SpectrumAnalyzer.DbDivVals[SpectrumAnalyzer.ch1dBDivIndex];
            }
        }

        /// <summary>
        /// Same rounding, clamping and nearest-entry search as setCH1dBperDiv, applied to CH2.
        /// </summary>
        public static void setCH2dBperDiv(Double CH2dBperDiv)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {


                Double temp = (Int32)(CH2dBperDiv + 0.5);

                if (temp < 1) {
                    temp = 1;
                }

                if (temp > 20) {
                    temp = 20;
                }

                Double[] diff = new Double[SpectrumAnalyzer.DbDivVals.Length];
            
                for (Int32 i = 1; i < SpectrumAnalyzer.DbDivVals.Length; i++)
                {
                    diff[i] = Math.Abs(temp - SpectrumAnalyzer.DbDivVals[i]);
                }

                Int32 index = 0;
                Double min = 1000000;
                for (Int32 i = 1; i < SpectrumAnalyzer.DbDivVals.Length; i++)
                {
                    if (diff[i] < min)
                    {
                        min = diff[i];
                        index = i;
                    }
                }

                // Both the index and the value are stored, so getCH2dBperDiv and the dB conversion
                // see the same step.
                SpectrumAnalyzer.ch2dBDivIndex = index;
                SpectrumAnalyzer.ch2dBDiv = SpectrumAnalyzer.DbDivVals[SpectrumAnalyzer.ch2dBDivIndex];
            }
        }



        /// <summary>
        /// Writes coupling code 0 for CH1 and pushes the change to the scope at once. During
        /// calibration the call has no effect.
        /// </summary>
        public static void DCcoupleCH1()
        {
            if (InitializeTheInstrument.calibrationInProgress == false) {
                Oscilloscope.acDcIndexCh1 = 0;         
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Writes coupling code 0 for CH2 and pushes the setup.
        /// </summary>
        public static void DCcoupleCH2()
        {
            if (InitializeTheInstrument.calibrationInProgress == false) {
                Oscilloscope.acDcIndexCh2 = 0;           
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Writes coupling code 2 for CH1 and pushes the setup.
        /// </summary>
        public static void ACcoupleCH1()
        {
            if (InitializeTheInstrument.calibrationInProgress == false) {
                Oscilloscope.acDcIndexCh1 = 2;
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Writes coupling code 2 for CH2 and pushes the setup.
        /// </summary>
        public static void ACcoupleCH2()
        {
            if (InitializeTheInstrument.calibrationInProgress == false) {
                Oscilloscope.acDcIndexCh2 = 2;
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Stores the probe factor, then re-applies the current displayed reference level. The
        /// level keeps its value in the user's unit while the volts-per-division index is re-chosen
        /// with the new probe correction.
        /// </summary>
        public static void setCH1Probe(Double value)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                Oscilloscope.ch1ProbeSetting = value;
                setCH1ReferenceLevel(SpectrumAnalyzer.rangeCh1);
            }
        }

        /// <summary>
        /// CH2 version. It re-applies rangeCh2 so the range index follows the new probe factor.
        /// </summary>
        public static void setCH2Probe(Double value)
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                Oscilloscope.ch2ProbeSetting = value;
                setCH2ReferenceLevel(SpectrumAnalyzer.rangeCh2);
            }
        }

        /// <summary>
        /// Maps an RBW in hertz to chNIndex = floor(log2(2·Nyquist/(1024·value))). If Nyquist/value
        /// is 3000, then 2·3000/1024 ≈ 5.86, giving index 2, which getRBW reports as a coarser RBW
        /// than requested.
        /// </summary>
        public static void setRBW(Double value)
        {

            double RBW;
            Double RNyquist;
            RNyquist = 2.0 * SignalGenerator.Nyquist / (1024.0 * value);
            RBW = RNyquist;
            SpectrumAnalyzer.chNIndex = (Int32)(Math.Log(RBW, 2.0));
        }

        /// <summary>
        /// The window setters store the index that windowFunction.Windows applies. getCH1windowType
        /// shows the matching names.
        /// </summary>
        public static void applyNoWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 0;
        }

        public static void applyBartlettWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 1;
        }

        public static void applyBlackmanWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 2;
        }

        public static void applyBlackmanHarrisWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 3;
        }

        public static void applyFlatTopWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 4;
        }

        /// <summary>
        /// Index 6 is the a=3.5 Gaussian. Indices 5 and 7, the other Gaussians named in
        /// getCH1windowType, have no setter here.
        /// </summary>
        public static void applyGaussianWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 6;
        }

        public static void applyHammingWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 8;
        }

        public static void applyHanningWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 9;
        }

        public static void applyKaiserBesselWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 10;
        }

        public static void applyWelchWindowToCH1()
        {
            SpectrumAnalyzer.ch1WindowsIndex = 11;
        }

        //CH2:
        public static void applyNoWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 0;
        }

        public static void applyBartlettWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 1;
        }

        public static void applyBlackmanWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 2;
        }

        public static void applyBlackmanHarrisWindowToCH2()
        {
             SpectrumAnalyzer.ch2WindowsIndex = 3;      
        }

        public static void applyFlatTopWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 4;
        }

        /// <summary>
        /// As for CH1, the Gaussian setter picks index 6 (a=3.5).
        /// </summary>
        public static void applyGaussianWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 6;
        }

        public static void applyHammingWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 8;
        }

        public static void applyHanningWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 9;
        }

        public static void applyKaiserBesselWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 10;
        }

        public static void applyWelchWindowToCH2()
        {
            SpectrumAnalyzer.ch2WindowsIndex = 11;
        }

        /// <summary>
        /// Starts the analyzer only if no other mode flag on Menu is set, no calibration is running
        /// and the scope is available. Once it is on, a second call does nothing.
        /// </summary>
        public static void turnOnTheSpectrumAnalyzer()
        {
            if ( (Menu.spectrum == false) && (Menu.logic == false) && 
                (Menu.logger == false) && (Menu.pattern == false) && (Menu.TDR == false) && (Menu.freqPhase == false) && (Menu.bode == false) && (Menu.VNA == false) && (Menu.mixed==false) && (Menu.lockIn == false) && (InitializeTheInstrument.calibrationInProgress == false) && (Menu.scopeIsAvailable == true))
            {
                InitializeTheInstrument.initializeSpectrum();
                Menu.spectrum = true;
            }
        }

        /// <summary>
        /// Only clears the mode flag; no hardware call is made here.
        /// </summary>
        public static void turnOffTheSpectrumAnalyzer()
        {
            Menu.spectrum = false;
            
        }

        /// <summary>
        /// Acquires CH2, runs a 16384-point FFT with the Blackman Harris window and returns the
        /// level in dBV at one frequency. It returns 0.0 when calibration is running or the
        /// acquisition is not marked good.
        /// </summary>
        public static Double getCH2AmplitudeAtFrequency(Double frequency)
        {
            //we want to use a small FFT size in or dur to replicate the return from the fft point
            //By doing this we have the smallest memory and the redo FFT will occur the fastest 
            //we will end with 63 frequency fetches as 6 cycles would have to be removed to prevent front end memory wrap around
            Double value = 0.0;
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                // The acquisition runs first; dataIsGood is read only after it completes.
                timer.PerformOperation();

                if (SignalGenerator.dataIsGood == true)
                {

                    Int32 localFft = 16384;
                    // Sets ch2dBDiv to 10 and ch2WindowsIndex to 3 as lasting side effects. The
                    // user's earlier dB/div and window choices for CH2 are replaced.
                    SpectrumAnalyzer.ch2dBDiv = 10;
                    double peak = 20 * Math.Log10(65536 * Math.Sqrt(2));
                    int numPixelPerDiv = SignalGenerator.numData / 10;
                    double[] tempCh2 = new Double[localFft];   //besure to set points so we dont wrap around

                    tempCh2 = SignalGenerator.getFFTDataPointsCh2(localFft);
                    SpectrumAnalyzer.ch2WindowsIndex = 3;
                    windowFunction.Windows(SpectrumAnalyzer.ch2WindowsIndex, tempCh2);

                    calculateAmplitude(tempCh2, localFft);
                    getCH2ReferenceLevel();
                    // Bin = 8192·frequency/Nyquist, truncated. For example, frequency = Nyquist/4
                    // gives bin 2048. Only bins 0..8191 hold magnitudes, so the frequency must
                    // stay below Nyquist.
                    Int32 frequencyBin = (Int32)((((Double)localFft / 2.0) * frequency) / SignalGenerator.Nyquist);
                    // Same two-step mapping as updateDataForDLL: to a pixel row using dB per
                    // division, then back to a level relative to ch2dBVRange.
                    value = (peak - 20 * Math.Log10(tempCh2[frequencyBin])) / SpectrumAnalyzer.ch2dBDiv * numPixelPerDiv + numPixelPerDiv;
                    value = SpectrumAnalyzer.ch2dBVRange - (value - numPixelPerDiv) * (SpectrumAnalyzer.ch2dBDiv / numPixelPerDiv);
                }
            }
            return (value);
        }



        /// <summary>
        /// Mirror of getCH2AmplitudeAtFrequency for CH1. It also forces ch1dBDiv to 10 and
        /// ch1WindowsIndex to 3.
        /// </summary>
        public static Double getCH1AmplitudeAtFrequency(Double frequency)
        {
            //we want to use a small FFT size in or dur to replicate the return from the fft point
            //By doing this we have the smallest memory and the redo FFT will occur the fastest 
            //we will end with 63 frequency fetches as 6 cycles would have to be removed to prevent front end memory wrap around
            Double value = 0.0;
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                timer.PerformOperation();

                if (SignalGenerator.dataIsGood == true)
                {
                    Int32 localFft = 16384;
                    SpectrumAnalyzer.ch1dBDiv = 10;
                    double peak = 20 * Math.Log10(65536 * Math.Sqrt(2));
                    int numPixelPerDiv = SignalGenerator.numData / 10;
                    double[] tempCh1 = new Double[localFft];   //besure to set points so we dont wrap around

                    tempCh1 = SignalGenerator.getFFTDataPointsCh1(localFft);
                    SpectrumAnalyzer.ch1WindowsIndex = 3;
                    windowFunction.Windows(SpectrumAnalyzer.ch1WindowsIndex, tempCh1);

                    calculateAmplitude(tempCh1, localFft);
                    getCH1ReferenceLevel();
                    // 8192·frequency/Nyquist truncated to a bin index, the same as for CH2.
                    Int32 frequencyBin = (Int32)((((Double)localFft / 2.0) * frequency) / SignalGenerator.Nyquist);
                    value = (peak - 20 * Math.Log10(tempCh1[frequencyBin])) / SpectrumAnalyzer.ch1dBDiv * numPixelPerDiv + numPixelPerDiv;
                    value = SpectrumAnalyzer.ch1dBVRange - (value - numPixelPerDiv) * (SpectrumAnalyzer.ch1dBDiv / numPixelPerDiv);
                }
            }
            return (value);
        }



        /// <summary>
        /// Recomputes the span from the divisor on each call, so it always agrees with the last
        /// accepted setSpectrumBandwidth.
        /// </summary>
        public static Double getbandwidth()
        {
            spectrumBandwidth = SignalGenerator.Nyquist / bandwidthDivider;
            return spectrumBandwidth; //we will not be able to see above the Nyquist

        }

        //***************************  Bit maps are displayed for the BitmapSAPlotter****************************
        //Do not send string to screen

        //This is the reference level in dB
        public static string getCH1ReferenceLevel()
        {
            string output; string postfix; string V = "V";
            // The level in dBV follows the range and the probe (the inverse of
            // setCH1ReferenceLevel); without the analyzer window nothing else sets ch1dBVRange.
            SpectrumAnalyzer.ch1dBVRange = SpectrumAnalyzer.dBVvals[Oscilloscope.ch1VDivIndex] + 20.0 * Math.Log10(Oscilloscope.ch1ProbeSetting / 10.0);
            
            // dBV is the default unit; each branch below replaces both the number and the unit
            // text.
            postfix = " dB" + V;
            SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange;
            if (SpectrumAnalyzer.dBuTrue) {
                // Offsets from dBV: dBu adds 2.21 and dBuV adds 120. For example, 0 dBV reads as
                // 2.21 dBu or 120 dBuV.
                SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 2.21;
                postfix = " dBu";
            }
            if (SpectrumAnalyzer.dBuVTrue) {
                SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 120;
                postfix = " dBu" + V;
            }
            if (SpectrumAnalyzer.dBuWTrue) {
                SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 43.01;
                postfix = " dBuW";
            }
            if (SpectrumAnalyzer.VRMSTrue) {
                postfix = " " + V + " RMS";
                // Linear RMS volts. -20 dBV reads as 0.1.
                SpectrumAnalyzer.rangeCh1 = Math.Pow(10.0, SpectrumAnalyzer.ch1dBVRange / 20.0);
            }

            if (SpectrumAnalyzer.dBm50True) {
                // Adds 30 − 10·log10(50), about 13.01 dB, so 0 dBV reads as about 13.01 before
                // rounding.
                SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 30 - 10 * Math.Log10(50.0);
                {
                    // Rounds to a whole dB: a fraction above 0.5 rounds up, so 13.6 becomes 14,
                    // and exactly .5 rounds down, so 13.5 becomes 13.
                    if (SpectrumAnalyzer.rangeCh1 - (Int32)(SpectrumAnalyzer.rangeCh1) > 0.5) {
                        SpectrumAnalyzer.rangeCh1 = 1 + (Int32)SpectrumAnalyzer.rangeCh1;
                    }
                    else {
                        SpectrumAnalyzer.rangeCh1 = (Int32)SpectrumAnalyzer.rangeCh1;
                    }
                }
                postfix = " dBm/ 50";
            }

            if (SpectrumAnalyzer.dBm600True) {
                // Adds 30 − 10·log10(600), about 2.22 dB, with no rounding.
                SpectrumAnalyzer.rangeCh1 = SpectrumAnalyzer.ch1dBVRange + 30 - 10 * Math.Log10(600.0);
                postfix = " dBm/ 600";
            }

            // postfix already starts with a space, so the text has two spaces between the number
            // and the unit. Convert.ToString formats the number using the current culture.
            output = Convert.ToString(SpectrumAnalyzer.rangeCh1) + " " + postfix;

            return output;
        }

        // ref level is out lowest or bottom value in dB
        //CH2 input is the input to CH2 without attenuation
        public static string getCH2ReferenceLevel()
        {
            string output; string postfix; string V = "V";
            // Recomputes the CH2 level in dBV from the range index and the probe: dBVvals entry
            // plus 20·log10(probe/10).
            SpectrumAnalyzer.ch2dBVRange = SpectrumAnalyzer.dBVvals[Oscilloscope.ch2VDivIndex] + 20.0 * Math.Log10(Oscilloscope.ch2ProbeSetting / 10.0);
            
            postfix = " dB" + V;
            // Same unit offsets and postfix rules as getCH1ReferenceLevel, applied to CH2.
            SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange;
            if (SpectrumAnalyzer.dBuTrue) {
                SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 2.21;
                postfix = " dBu";
            }
            if (SpectrumAnalyzer.dBuVTrue) {

                SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 120;
                postfix = " dBu" + V;

            }
            if (SpectrumAnalyzer.dBuWTrue) {

                SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 43.01;
                postfix = " dBuW";

            }
            if (SpectrumAnalyzer.VRMSTrue) {
                postfix = " " + V + " RMS";
                SpectrumAnalyzer.rangeCh2 = Math.Pow(10.0, SpectrumAnalyzer.ch2dBVRange / 20.0);
            }

            if (SpectrumAnalyzer.dBm50True) {
                SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 30 - 10 * Math.Log10(50.0);
                // Rounds to a whole dB in 50 Ω mode; only a fraction above 0.5 rounds up.
                if (SpectrumAnalyzer.rangeCh2 - (Int32)(SpectrumAnalyzer.rangeCh2) > 0.5) {
                    SpectrumAnalyzer.rangeCh2 = 1 + (Int32)SpectrumAnalyzer.rangeCh2;
                }
                else {
                    SpectrumAnalyzer.rangeCh2 = (Int32)SpectrumAnalyzer.rangeCh2;
                }
                postfix = " dBm/ 50";
            }

            if (SpectrumAnalyzer.dBm600True) {
                SpectrumAnalyzer.rangeCh2 = SpectrumAnalyzer.ch2dBVRange + 30 - 10 * Math.Log10(600.0);
                postfix = " dBm/ 600";
            }

            output = Convert.ToString(SpectrumAnalyzer.rangeCh2) + " " + postfix;

            return output;
        }

        /// <summary>
        /// Formats the stored step, for example "10 dB/Div".
        /// </summary>
        public static string getCH1dBperDiv()
        {
            string out1;
            out1 = Convert.ToString(SpectrumAnalyzer.ch1dBDiv) + " dB/Div";
            return out1;
        }

        public static string getCH2dBperDiv()
        {
            string out1;

            out1 = Convert.ToString(SpectrumAnalyzer.ch2dBDiv) + " dB/Div";
            return out1;
        }

        /// <summary>
        /// Maps the window index to its name. An index outside 0..11 falls through and keeps the
        /// "NoWindow" default.
        /// </summary>
        public static string getCH1windowType()
        {
            string output = "NoWindow";

            switch (SpectrumAnalyzer.ch1WindowsIndex) {
                

                case 0:
                    output = "NoWindow";
                    break;
                case 1:
                    output = "Bartlett";
                    break;
                case 2:
                    output = "Blackman";
                    break;
                case 3:
                    output = "Blackman Harris";
                    break;
                case 4:
                    output = "Flat top";
                    break;
                case 5:
                    output = "Gaussian (a=2.5)";
                    break;
                case 6:
                    output = "Gaussian (a=3.5)";
                    break;
                case 7:
                    output = "Gaussian (a=4.5)";
                    break;
                case 8:
                    output = "Hamming";
                    break;
                case 9:
                    output = "Hanning";
                    break;
                case 10:
                    output = "Kaiser Bessel";
                    break;

                case 11:
                    output = "Welch";
                    break;
            }

            return output;
        }

        /// <summary>
        /// Same table as getCH1windowType, read from ch2WindowsIndex.
        /// </summary>
        public static string getCH2windowType()
        {
            string output = "NoWindow";

            switch (SpectrumAnalyzer.ch2WindowsIndex) {
             

                case 0:
                    output = "NoWindow";
                    break;
                case 1:
                    output = "Bartlett";
                    break;
                case 2:
                    output = "Blackman";
                    break;
                case 3:
                    output = "Blackman Harris";
                    break;
                case 4:
                    output = "Flat top";
                    break;
                case 5:
                    output = "Gaussian (a=2.5)";
                    break;
                case 6:
                    output = "Gaussian (a=3.5)";
                    break;
                case 7:
                    output = "Gaussian (a=4.5)";
                    break;
                case 8:
                    output = "Hamming";
                    break;
                case 9:
                    output = "Hanning";
                    break;
                case 10:
                    output = "Kaiser Bessel";
                    break;

                case 11:
                    output = "Welch";
                    break;
            }

            return output;


        }







        /// <summary>
        /// Inverse of setRBW: 2·Nyquist/(2^chNIndex·1024). With chNIndex 2 this gives Nyquist/2048
        /// Hz.
        /// </summary>
        public static string getRBW()
        {
            Double RBW;
            string out1;
            Double RNyquist;
            RNyquist = 2.0 * SignalGenerator.Nyquist / ((Math.Pow(2.0, (Double)SpectrumAnalyzer.chNIndex)) * 1024);

            RBW = RNyquist;

            out1 = Convert.ToString(RBW);
            return out1;
        }

        /// <summary>
        /// Runs a full acquisition and FFT of both channels, then returns the shared static array
        /// itself, not a copy. The next call overwrites data a caller still holds.
        /// </summary>
        public static Double[] getCH1Data()
        {
            updateDataForDLL();
            return (ch1Data);
        }

        /// <summary>
        /// Also recomputes both channels, so fetching CH1 and then CH2 performs two acquisitions.
        /// </summary>
        public static Double[] getCH2Data()
        {
            updateDataForDLL();
            return (ch2Data);
        }



        /// <summary>
        /// Acquires once and fills ch1Data and ch2Data with levels in the active reference's dBV
        /// scale. A failed or skipped acquisition leaves the previous arrays untouched.
        /// </summary>
        private static void updateDataForDLL()
        {
            if (InitializeTheInstrument.calibrationInProgress == false)
            {
                timer.PerformOperation();

                if (SignalGenerator.dataIsGood == true)
                {


                    // The levels follow the range and probe now in use.
                    getCH1ReferenceLevel();
                    getCH2ReferenceLevel();

                    Int32 N = SpectrumAnalyzer.getN();
                    // FFT length is N·512, so fftLength >> 9 in calculateAmplitude gives N back
                    // for scaling.
                    Int32 fftLength = N << 9;

                    SpectrumAnalyzer.start = 0;
                    // Only the first half of the FFT output, from 0 up to Nyquist, is used.
                    SpectrumAnalyzer.stop = fftLength / 2;

                    Double[] tempCh1 = new Double[fftLength];
                    Double[] tempCh2 = new Double[fftLength];

                    //CH1
                    tempCh1 = SignalGenerator.getFFTDataPointsCh1(fftLength);
                    windowFunction.Windows(SpectrumAnalyzer.ch1WindowsIndex, tempCh1);
                    calculateAmplitude(tempCh1, fftLength);
                    // getSNR runs on the magnitude spectrum over 0..Nyquist. peakAmplitude is read
                    // right after it on the same data, so these two lines must stay together and
                    // in this order.
                    bitmapSAPlotter.ch1SNR = signalToNoiseRatio.getSNR(tempCh1, 0.0, SignalGenerator.Nyquist);
                    SpectrumAnalyzer.ch1PeakAmplitude = peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);

                    // At full span, the fftLength/2 bins are max-held down to the display width.
                    // At narrower spans the lowest numData bins are shown directly.
                    if (bandwidthDivider == 1) {
                        decimate(tempCh1, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);
                    }

                    for (Int32 i = 0; i < SignalGenerator.numData; i++)
                    {
                        // The pixel row, then back to dB: the dB-per-division scale cancels, so
                        // ch1Data[i] = ch1dBVRange − (peak − 20·log10 m). A bin 20 dB below peak
                        // reads ch1dBVRange − 20.
                        tempCh1[i] = (peak - 20 * Math.Log10(tempCh1[i])) / SpectrumAnalyzer.ch1dBDiv * pixelPerDiv + pixelPerDiv;
                        ch1Data[i] = SpectrumAnalyzer.ch1dBVRange - (tempCh1[i] - pixelPerDiv) * (SpectrumAnalyzer.ch1dBDiv / pixelPerDiv);
                    }

                    //CH2
                    tempCh2 = SignalGenerator.getFFTDataPointsCh2(fftLength);
                    // CH2 repeats the CH1 steps with its own window, SNR, peak and dB/div.
                    windowFunction.Windows(SpectrumAnalyzer.ch2WindowsIndex, tempCh2);
                    calculateAmplitude(tempCh2, fftLength);
                    bitmapSAPlotter.ch2SNR = signalToNoiseRatio.getSNR(tempCh2, 0.0, SignalGenerator.Nyquist);
                    SpectrumAnalyzer.ch2PeakAmplitude = peak - 20 * Math.Log10(signalToNoiseRatio.peakAmplitude);

                    if (bandwidthDivider == 1) {
                        decimate(tempCh2, SpectrumAnalyzer.start, SpectrumAnalyzer.stop);
                    }

                    for (Int32 i = 0; i < SignalGenerator.numData; i++)
                    {
                        // Same cancellation as CH1: ch2Data[i] = ch2dBVRange − (peak − 20·log10
                        // m).
                        tempCh2[i] = (peak - 20 * Math.Log10(tempCh2[i])) / SpectrumAnalyzer.ch2dBDiv * pixelPerDiv + pixelPerDiv;
                        ch2Data[i] = SpectrumAnalyzer.ch2dBVRange - (tempCh2[i] - pixelPerDiv) * (SpectrumAnalyzer.ch2dBDiv / pixelPerDiv);
                    }
                }
            }
        }



        //***********************   All the rest of the code **************************

        private static void calculateAmplitude(Double[] signal, Int32 fftLength)
        {

            // Packs the real samples into interleaved re/im pairs with zero imaginary parts, the
            // layout passed to fourierTransform.FFT.
            Double[] cbuf = new Double[2 * fftLength];

            for (Int32 i = 0; i < 2 * fftLength; i += 2)
            {
                cbuf[i] = signal[i / 2];
                cbuf[i + 1] = 0.0;

            }

            fourierTransform.FFT(cbuf, true);

            // Bin 0 takes the plain magnitude, without the scaling applied to the other bins.
            signal[0] = Math.Sqrt(cbuf[0] * cbuf[0] + cbuf[1] * cbuf[1]);

            for (Int32 i = 2; i < fftLength; i += 2)
            {
                Int32 idx = i / 2;
                Int32 j = i + 1;
                Double re = cbuf[i];
                Double im = cbuf[j];
                Double mag = Math.Sqrt(re * re + im * im);
                // Scales by 2/(fftLength/512) and then by √2. For a 16384-point FFT the divisor is
                // 32, so the factor is 2·1.41421/32.
                signal[idx] = 2 * mag / (fftLength >> 9);
                signal[idx] = 1.41421 * signal[idx];  //to convert to Vpk

                // An exact zero becomes 1, so the later 20·log10 gives 0 instead of negative
                // infinity.
                if (signal[idx] == 0.0) {
                    signal[idx] = 1;
                }
            }
        }


        //Moves data to display grid

        private static void decimate(Double[] signal, Int32 start, Int32 stop)
        {
            // Integer group size. For example, 8192 bins with numData 1024 give n = 8; if n is 1
            // or less the array is left unchanged.
            Int32 n = (stop - start) / SignalGenerator.numData;

            if (n > 1) {                               //for bypass
                Int32 idx0 = start;

                while (idx0 < stop) {
                    // Bins idx0..idx0+7 collapse into slot idx0/8. Write slots never pass the read
                    // position, so the in-place rewrite does not overwrite bins still to be read.
                    Int32 idx1 = (idx0 - start) / n;
                    signal[idx1] = signal[idx0];

                    for (Int32 i = 0; i < n; i++) {
                        Int32 idx = idx0 + i;

                        if (signal[idx] > signal[idx1]) {
                            signal[idx1] = signal[idx];
                        }
                    }
                    idx0 = idx0 + n;
                }
            }
        }
    }

}
