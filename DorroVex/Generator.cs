/*
 * Forwards generator settings from the rest of the program into the static ArbitraryGenerator
 * fields, then calls ArbitraryGenerator.getDllSetUp or sendSamplingfreq. Apart from setBurstCount,
 * each setter and waveform selector does nothing while
 * InitializeTheInstrument.calibrationInProgress is set. Each one also compares its request with a
 * cached previous* field, so repeating the same value makes no call. Continuous, single-cycle and
 * one-shot output take a separate path for the CI815 product, passing flags through USBDevice
 * before USBDevice.setScope. Settings and raw wave samples can be loaded from text files; wave
 * samples are packed into USBDevice.dataOut and sent to the device.
 */
using System;
using System.IO;
using System.Windows;
using CyUSB;

namespace DorroVex
{
    /// <summary>
    /// All members are static, so the previous* caches are shared by every caller and last for the
    /// life of the process.
    /// </summary>
    public class Generator
    {
        public static bool reconstructionFilter = true;
        public static int[] signal = new int[arbSignalPlot.arbDataSize];

        /// <summary>
        /// Each previous* field holds the last value its setter or selector pushed, and a request
        /// equal to it returns without a call. The initial values only need to differ from the
        /// first real request. A first call with exactly the initial value, such as
        /// setAmplitude(10000) or setDutyCycle(10000), is skipped.
        /// </summary>
        public static double previousSamplingrate = -1;
        public static double previousSignalfrequency = -1;
        public static double previousBurstRate = -1;
        /// <summary>
        /// The burst rate is kept here rather than on ArbitraryGenerator. setBurstRate and
        /// loadGeneratorSettings write it, and getBurstRate returns it.
        /// </summary>
        public static double burstRateDll = 1000; // default value
        public static double previousOffset = 10000;
        public static double previousAmplitude = 10000;
        public static int previousDuty = 10000;
        public static int previousIndex = 1000000;
        public static int previousMessageSignalIndex = 1000000;
        /// <summary>
        /// setBurstCount clamps to at least 1, so its first call always differs from -1 and always
        /// reaches getDllSetUp.
        /// </summary>
        public static int previousBurstCount = -1; //initialized to something other than default to avoid any conflicts

        /// <summary>
        /// Stores the value times 1000, so setAmplitude(2.5) stores 2500 and getAmplitude divides
        /// it back to 2.5. previousAmplitude is updated only after getDllSetUp returns. If anything
        /// throws, the exception is discarded and a later call with the same value tries again.
        /// </summary>
        public static void setAmplitude(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress && value != previousAmplitude)
                {
                    ArbitraryGenerator.peakToPeakAmplitude = 1000 * value;
                    ArbitraryGenerator.getDllSetUp();
                    previousAmplitude = value;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same times-1000 scaling as setAmplitude, so setOffset(-0.3) stores -300 and
        /// getOffset returns -0.3.
        /// </summary>
        public static void setOffset(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress && value != previousOffset)
                {
                    ArbitraryGenerator.offset = value * 1000;
                    ArbitraryGenerator.getDllSetUp();
                    previousOffset = value;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The clamp runs after the cache comparison, so the cache stores the clamped value while
        /// the comparison uses the raw argument. Repeating a request above maxSamplingRate
        /// therefore sends it again each time. turnOffTheGenerator passes 0, which becomes
        /// minimumSamplingRate.
        /// </summary>
        public static void setSamplingRate(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress && value != previousSamplingrate)
                {
                    if (value > arbSignalPlot.maxSamplingRate)
                    { value = arbSignalPlot.maxSamplingRate; }

                    if (value < arbSignalPlot.minimumSamplingRate)
                    { value = arbSignalPlot.minimumSamplingRate; }

                    ArbitraryGenerator.sendSamplingfreq(value);
                    previousSamplingrate = value;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clamps to dutyCycleLowerLimit..dutyCycleUpperLimit before storing. As with the sampling
        /// rate, the cache holds the clamped value, but the comparison uses the raw argument.
        /// </summary>
        public static void setDutyCycle(int value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress && value != previousDuty)
                {
                    if (value < ArbitraryGenerator.dutyCycleLowerLimit)
                    { value = ArbitraryGenerator.dutyCycleLowerLimit; }

                    if (value > ArbitraryGenerator.dutyCycleUpperLimit)
                    { value = ArbitraryGenerator.dutyCycleUpperLimit; }

                    ArbitraryGenerator.dutyCycle = value;
                    ArbitraryGenerator.getDllSetUp();
                    previousDuty = value;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches output to repeating mode by clearing the single-burst and holdoff flags. The
        /// flags are set first, and setScope is called after them in both branches.
        /// </summary>
        public static void makeTheSignalContinuous()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                // For CI815, false goes to position 0 of the second word and to position 6 of the
                // first word. When a VNA is available, position 0 of the second word is passed
                // true right after.
                if (Menu.productName == "CI815")
                {
                    bool singleBurst = false;
                    USBDevice.getSecondWordByteLSB(0, singleBurst);
                    if (Menu.VNAIsAvailable)
                    { USBDevice.getSecondWordByteLSB(0, true); } //for VNA
                    bool holdoffofArb = false;
                    USBDevice.getFirstWordByteLSB(6, holdoffofArb);
                    USBDevice.setScope();
                }
                else
                {
                    // Other products clear ArbitraryGenerator.singleBurst and the first-word
                    // position 6 flag. burstGated, passed at third-word position 1, is true only
                    // while signalIndex is 34, the burst signal in getGeneratedSignal.
                    ArbitraryGenerator.singleBurst = false;
                    bool arbHoldoffSet = false;

                    bool burstGated = false;
                    if (ArbitraryGenerator.signalIndex == 34)
                    { burstGated = true; }

                    USBDevice.getThirdWordByteLSB(1, burstGated);

                    USBDevice.getFirstWordByteLSB(6, arbHoldoffSet);
                    USBDevice.setScope();
                }
            }
        }

        /// <summary>
        /// Mirrors makeTheSignalContinuous with the single-burst and holdoff flags passed as true.
        /// </summary>
        public static void makeTheSignalSingleCycle()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (Menu.productName == "CI815")
                {
                    bool singleBurst = true;
                    USBDevice.getSecondWordByteLSB(0, singleBurst);
                    if (Menu.VNAIsAvailable)
                    { USBDevice.getSecondWordByteLSB(0, true); } //for VNA
                    bool holdoffofArb = true;
                    USBDevice.getFirstWordByteLSB(6, holdoffofArb);
                    USBDevice.setScope();
                }
                else
                {
                    // Here the third-word position 1 flag is always true, whatever signal is
                    // selected.
                    ArbitraryGenerator.singleBurst = true;
                    bool arbHoldoffSet = true;
                    bool singleBurst = true;

                    USBDevice.getThirdWordByteLSB(1, singleBurst);

                    USBDevice.getFirstWordByteLSB(6, arbHoldoffSet);
                    USBDevice.setScope();

                    // A single burst must be rebuilt at the default burst sampling frequency with
                    // divider 1. getModulatingSignal builds the burst (getBurst) from the regenerated
                    // message, as the window's burst buttons do.
                    if (ArbitraryGenerator.signalIndex == 34)
                    {
                        ArbitraryGenerator.burstSamplingFrequency = ArbitraryGenerator.burstDefaultSamplingFrequency;
                        ArbitraryGenerator.burstMemoryCycleDivider = 1;
                        ArbitraryGenerator.getModulatingSignal();
                    }
                }
            }
        }

        /// <summary>
        /// On CI815 this sends whatever USBDevice.dataOut already holds; other products call
        /// updateArbpoints instead. Nothing happens during calibration.
        /// </summary>
        public static void generateOneCycleOfTheSignal()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (Menu.productName == "CI815")
                {
                    USBDevice.send();
                }
                else
                {
                    ArbitraryGenerator.updateArbpoints();
                }
            }
        }

        /// <summary>
        /// No range check is applied here; generateBurst clamps the frequency by calling this
        /// method. The extra inner block has no effect on scope or flow.
        /// </summary>
        public static void setSignalFrequency(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress && value != previousSignalfrequency)
                {
                    {
                        ArbitraryGenerator.signalFrequency = value;
                        ArbitraryGenerator.getDllSetUp();
                        previousSignalfrequency = value;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// signalIndex is assigned before the comparison, so selecting sine twice calls getDllSetUp
        /// only once. previousIndex is shared with the other selectors and loadWave, so switching
        /// away and back triggers it again. The indexes the selectors use match getGeneratedSignal:
        /// 0 sine, 44 pulse, 1 square, 20 triangle, 22 rising ramp, 21 falling ramp.
        /// </summary>
        public static void generateSine()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.signalIndex = 0;
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generatePulse()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.signalIndex = 44;
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateSquare()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.signalIndex = 1;
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateTriangle()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.signalIndex = 20;
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateRisingRamp()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.signalIndex = 22;
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        public static void generateFallingRamp()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.signalIndex = 21;
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;
            }
        }

        /// <summary>
        /// Shared first step of every *Burst selector. It selects index 34, then keeps
        /// signalFrequency within 1000..20000000 through setSignalFrequency, so 500 becomes 1000
        /// and 25000000 becomes 20000000. Since setSignalFrequency calls getDllSetUp itself, one
        /// burst selection can make up to three getDllSetUp calls.
        /// </summary>
        private static void generateBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.signalIndex = 34;
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;

                int maximumFrequency = 20000000;
                int minimumFrequency = 1000;
                if (ArbitraryGenerator.signalFrequency < minimumFrequency)
                {
                    setSignalFrequency(minimumFrequency);
                }
                if (ArbitraryGenerator.signalFrequency > maximumFrequency)
                {
                    setSignalFrequency(maximumFrequency);
                }
            }
        }

        /// <summary>
        /// generateBurst runs first so signalIndex is already 34 when the message index changes.
        /// previousMessageSignalIndex is a separate cache from previousIndex, so switching only the
        /// burst shape still triggers getDllSetUp. The message indexes 0 to 9 set by these methods
        /// match the burst names in getGeneratedSignal; no selector in this class sets 10 or 11.
        /// </summary>
        public static void generateSineBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 0;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateSquareBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 1;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;
            }
        }

        public static void generatePulseBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 2;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateTriangleBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 3;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateRisingRampBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 4;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateFallingRampBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 5;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateSincBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 6;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateCardiacBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 7;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateRisingExponentialBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 8;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        public static void generateFallingExponentialBurst()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                generateBurst();
                ArbitraryGenerator.messageSignalIndex = 9;
                if (ArbitraryGenerator.messageSignalIndex != previousMessageSignalIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousMessageSignalIndex = ArbitraryGenerator.messageSignalIndex;

            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no calibration check and no try block, so
        /// exceptions from getDllSetUp reach the caller. The count is clamped to 1..500 (0 becomes
        /// 1, 750 becomes 500) and stored in ArbitraryGenerator.burstCount before the cache
        /// comparison.
        /// </summary>
        public static void setBurstCount(int value)
        {
            int minimumBurstCount = 1;
            int maximumBurstCount = 500;
            if (value < minimumBurstCount) { value = minimumBurstCount; }
            if (value > maximumBurstCount) { value = maximumBurstCount; }
            ArbitraryGenerator.burstCount = value;
            if (ArbitraryGenerator.burstCount != previousBurstCount)
            {
                ArbitraryGenerator.getDllSetUp();
            }
            previousBurstCount = ArbitraryGenerator.burstCount; //update the previous values
        }

        /// <summary>
        /// A value outside burstRateLowerLimit..burstRateUpperLimit leaves burstRateDll unchanged.
        /// getDllSetUp is still called and previousBurstRate still records the rejected value, so
        /// repeating it is skipped.
        /// </summary>
        public static void setBurstRate(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress && value != previousBurstRate)
                {
                    if (value >= ArbitraryGenerator.burstRateLowerLimit && value <= ArbitraryGenerator.burstRateUpperLimit)
                    { burstRateDll = value; }
                    ArbitraryGenerator.getDllSetUp();
                    previousBurstRate = value;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Initializes only when no other listed instrument mode is active, no calibration is
        /// running and the arb is available; otherwise the call does nothing. Menu.generator is set
        /// after initializeGenerator, and there is no try block, so a throwing initialization
        /// leaves the flag false.
        /// </summary>
        public static void turnOnTheGenerator()
        {
            if (!Menu.generator && !Menu.logic && !Menu.pattern && !Menu.TDR && !Menu.bode && !Menu.VNA && !Menu.lockIn && !InitializeTheInstrument.calibrationInProgress && Menu.arbIsAvailable)
            {
                InitializeTheInstrument.initializeGenerator();
                Menu.generator = true;
            }
        }

        /// <summary>
        /// Menu.generator is cleared first and unconditionally. The three setters then request zero
        /// amplitude, zero offset and, after clamping, minimumSamplingRate. Each setter is skipped
        /// if calibration is running or the value already matches its cache.
        /// </summary>
        public static void turnOffTheGenerator()
        {
            Menu.generator = false;
            setAmplitude(0);
            setOffset(0);
            setSamplingRate(0);
        }

        public static double getSignalFrequency()
        { return ArbitraryGenerator.signalFrequency; }

        public static double getOffset()
        { return ArbitraryGenerator.offset / 1000; }

        public static double getAmplitude()
        { return ArbitraryGenerator.peakToPeakAmplitude / 1000; }

        public static double getSamplingRate()
        { return ArbitraryGenerator.arbSamplingFreq; }

        public static int getDutyCycle()
        { return ArbitraryGenerator.dutyCycle; }

        /// <summary>
        /// Index 34 defers to messageSignalIndex for the burst name. Any signal or message index
        /// not listed returns an empty string.
        /// </summary>
        public static string getGeneratedSignal()
        {
            string generatedSignal = "";

            switch (ArbitraryGenerator.signalIndex)
            {
                case 0: generatedSignal = "Sine"; break;
                case 1: generatedSignal = "Square"; break;
                case 5: generatedSignal = "Noise"; break;
                case 20: generatedSignal = "Triangle"; break;
                case 21: generatedSignal = "Falling Ramp"; break;
                case 22: generatedSignal = "Rising Ramp"; break;
                case 30: generatedSignal = "AM signal"; break;
                case 31: generatedSignal = "FM Signal"; break;
                case 33: generatedSignal = "Sweep"; break;
                case 34:

                    switch (ArbitraryGenerator.messageSignalIndex)
                    {
                        case 0: generatedSignal = "Sine Burst"; break;
                        case 1: generatedSignal = "Square Burst"; break;
                        case 2: generatedSignal = "Pulse Burst"; break;
                        case 3: generatedSignal = "Triangle Burst"; break;
                        case 4: generatedSignal = "Rising Ramp Burst"; break;
                        case 5: generatedSignal = "Falling Ramp Burst"; break;
                        case 6: generatedSignal = "Sinc Burst"; break;
                        case 7: generatedSignal = "Cardiac Burst"; break;
                        case 8: generatedSignal = "Rising Exponent Burst"; break;
                        case 9: generatedSignal = "Falling Exponent Burst"; break;
                        case 10: generatedSignal = "Noise Burst"; break;
                        case 11: generatedSignal = "Edited Signal Burst"; break;
                    }
                    break;

                case 40: generatedSignal = "Sinc"; break;
                case 41: generatedSignal = "Falling Exponent"; break;
                case 42: generatedSignal = "Rising Exponent"; break;
                case 43: generatedSignal = "Cardiac"; break;
                case 44: generatedSignal = "Pulse"; break;
                case 330: generatedSignal = "PSK"; break;
                case 331: generatedSignal = "FSK"; break;
                case 332: generatedSignal = "ASK"; break;
                case 1000: generatedSignal = "Edited"; break;
                case 10000: generatedSignal = "DC"; break;
            }
            return generatedSignal;
        }

        public static double getBurstRate()
        { return burstRateDll; }

        public static int getBurstCount()
        { return ArbitraryGenerator.burstCount; }

        /// <summary>
        /// Reads the file into a buffer of 2 * arbDataSize + 50 entries. A file with more lines
        /// throws inside the copy loop before any field is set, and the exception is discarded.
        /// Settings sit at fixed line positions. Positions 7 to 10, 13 to 20, 22, 26 to 28 and 30
        /// are read into the buffer but never used.
        /// </summary>
        public static void loadGeneratorSettings(string fileName)
        {
            try
            {
                var fileopen = fileName;

                var sr = File.ReadAllLines(fileopen);

                int ParameterOffset = 50;
                var ParameterContainingString = new string[2 * arbSignalPlot.arbDataSize + ParameterOffset];
                int LineCounter = 0;
                foreach (var l in sr)
                {
                    ParameterContainingString[LineCounter] = l;
                    LineCounter++;
                }

                // Lines missing from a short file stay null, and Convert returns 0 or false for a
                // null string, so those fields are set to zero or false. A line that fails to
                // parse, or exceeds the Int16 range where ToInt16 is used, stops the load partway.
                // The earlier fields then stay changed and getDllSetUp is not called. Offset and
                // amplitude are stored as read, in ArbitraryGenerator's scaled units rather than
                // the units setOffset and setAmplitude take.
                ArbitraryGenerator.signalIndex = Convert.ToInt16(ParameterContainingString[0]);
                ArbitraryGenerator.signalFrequency = Convert.ToDouble(ParameterContainingString[1]);
                ArbitraryGenerator.offset = Convert.ToDouble(ParameterContainingString[2]);
                ArbitraryGenerator.peakToPeakAmplitude = Convert.ToDouble(ParameterContainingString[3]);
                ArbitraryGenerator.dutyCycle = Convert.ToInt16(ParameterContainingString[4]);
                ArbitraryGenerator.dampingFactor = Convert.ToDouble(ParameterContainingString[5]);
                ArbitraryGenerator.zeroCrossings = Convert.ToInt16(ParameterContainingString[6]);
                ArbitraryGenerator.modulationIndex = Convert.ToDouble(ParameterContainingString[11]);
                ArbitraryGenerator.messageSignalIndex = Convert.ToInt16(ParameterContainingString[12]);
                ArbitraryGenerator.burstCount = Convert.ToInt16(ParameterContainingString[21]);
                burstRateDll = Convert.ToDouble(ParameterContainingString[23]);
                ArbitraryGenerator.burstGated = Convert.ToBoolean(ParameterContainingString[24]);
                ArbitraryGenerator.singleBurst = Convert.ToBoolean(ParameterContainingString[25]);
                ArbitraryGenerator.shiftKeying = Convert.ToBoolean(ParameterContainingString[29]);
                ArbitraryGenerator.filterBypass = Convert.ToBoolean(ParameterContainingString[31]);
                ArbitraryGenerator.shiftKeyingCarrierSignalIndex = Convert.ToInt16(ParameterContainingString[32]);
                ArbitraryGenerator.shiftKeyingHopSignalIndex = Convert.ToInt16(ParameterContainingString[33]);
                ArbitraryGenerator.arbGenCalOffsetvalue = Convert.ToDouble(ParameterContainingString[34]);
                ArbitraryGenerator.frequencyCorrectionFactor = Convert.ToDouble(ParameterContainingString[35]);
                ArbitraryGenerator.digitalModulationCarrierFrequency = Convert.ToDouble(ParameterContainingString[36]);
                ArbitraryGenerator.digitalModulationCarrierPhase = Convert.ToDouble(ParameterContainingString[37]);
                ArbitraryGenerator.digitalModulationCarrierDutyCycle = Convert.ToDouble(ParameterContainingString[38]);
                ArbitraryGenerator.digitalModulationCarrierZeroCrossings = Convert.ToInt16(ParameterContainingString[39]);
                ArbitraryGenerator.digitalModulationCarrierdampingFactor = Convert.ToDouble(ParameterContainingString[40]);
                ArbitraryGenerator.digitalModulationHopFrequency = Convert.ToDouble(ParameterContainingString[41]);
                ArbitraryGenerator.digitalModulationHopPhase = Convert.ToDouble(ParameterContainingString[42]);
                ArbitraryGenerator.digitalModulationHopDutyCycle = Convert.ToDouble(ParameterContainingString[43]);
                ArbitraryGenerator.digitalModulationHopZeroCrossings = Convert.ToInt16(ParameterContainingString[44]);
                ArbitraryGenerator.digitalModulationHopdampingFactor = Convert.ToDouble(ParameterContainingString[45]);
                arbSignalPlot.signalPlotMemorySize = Convert.ToInt32(ParameterContainingString[46]);
                arbSignalPlot.editedSignalsamplingrate = Convert.ToDouble(ParameterContainingString[47]);

                previousIndex = ArbitraryGenerator.signalIndex + 1; //so that dllSetUp can be forced, when needed
                // NaN compares unequal to every value, so the next setAmplitude, setOffset or
                // setSignalFrequency always goes through. The duty cycle, sampling rate, burst
                // count, burst rate and message index caches are not reset.
                previousAmplitude = double.NaN;
                previousOffset = double.NaN;
                previousSignalfrequency = double.NaN;

                ArbitraryGenerator.getDllSetUp();
            }
            catch
            { }
        }

        /// <summary>
        /// Reads one integer sample per line and selects edited-signal index 1000. It then copies
        /// the first arbDataSize samples to arbPoints, packs them into USBDevice.dataOut and sends
        /// them. Finally it requests 100 MHz sampling, amplitude 7 and offset 0 through the
        /// setters. Too many lines or a value outside Int16 throws in the read loop, so nothing is
        /// sent. Entries of newSignal beyond the last line keep the fill value.
        /// </summary>
        public static void loadWave(string fileName)
        {
            try
            {
                for (int i = 0; i < arbSignalPlot.newSignal.Length; i++)
                { arbSignalPlot.newSignal[i] = 8192; } //Initializing aray with default value
                int fillCounter = 0;
                var lines = File.ReadAllLines(fileName);
                foreach (var l in lines)
                {
                    arbSignalPlot.newSignal[fillCounter] = Convert.ToInt16(l);
                    fillCounter++;
                }
                ArbitraryGenerator.signalIndex = 1000; //index of the edited signal
                if (ArbitraryGenerator.signalIndex != previousIndex)
                {
                    ArbitraryGenerator.getDllSetUp();
                }
                previousIndex = ArbitraryGenerator.signalIndex;

                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    arbSignalPlot.arbPoints[i] = arbSignalPlot.newSignal[i];
                }

                int[] tempArray = new int[arbSignalPlot.arbDataSize];

                // With filterBypass set, each sample is mirrored as dacResolution minus the
                // sample; a sample of 1000 is sent as dacResolution - 1000. Otherwise samples are
                // copied unchanged.
                if (ArbitraryGenerator.filterBypass)
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    { tempArray[i] = arbSignalPlot.dacResolution - arbSignalPlot.arbPoints[i]; }
                }
                else
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    { tempArray[i] = arbSignalPlot.arbPoints[i]; }
                }

                // signalPlotMemorySize divides the packed samples. Loop indexes below mdata/2 get
                // the low bit of their low byte set and the rest get it clear, and loop index
                // mdata - 2 is marked again after packing.
                int mdata = arbSignalPlot.signalPlotMemorySize;

                // When dataMappingStartingPoint is 1, the first sample goes out alone with command
                // 1: the sample shifted right by 8 in byte 7 and the sample modulo 256 in byte 6.
                // The main loop then starts from the second sample.
                if (calibrate.dataMappingStartingPoint == 1)
                {
                    USBDevice.dataOut[7] = (byte)(tempArray[0] >> 8);
                    USBDevice.dataOut[6] = (byte)(tempArray[0] % 256);

                    USBDevice.dataOut[1] = 1;
                    USBDevice.send();
                }

                // Each sample fills two bytes. Byte 2i+3 gets the sample shifted right by 6. Byte
                // 2i+2 gets (sample / 4) % 64 shifted left by 4, whose low four bits are zero and
                // so free for flag bits. For a sample of 40, 40 >> 6 is 0 and (40 / 4) % 64 is 10,
                // giving 160; with i below mdata/2, 160 then becomes 161.
                for (int i = 0; i < arbSignalPlot.arbDataSize - calibrate.dataMappingStartingPoint; i++)
                {
                    USBDevice.dataOut[2 * i + 3] = (byte)(tempArray[i + calibrate.dataMappingStartingPoint] >> 6);
                    USBDevice.dataOut[2 * i + 2] = (byte)((tempArray[i + calibrate.dataMappingStartingPoint] / 4) % 64 << 4);

                    if (i < mdata / 2)
                    {
                        if (USBDevice.dataOut[2 * i + 2] % 2 == 0)
                        { USBDevice.dataOut[2 * i + 2]++; } //to avoid alignment for odd samples
                    }
                    else
                    {
                        if (USBDevice.dataOut[2 * i + 2] % 2 == 1)
                        { USBDevice.dataOut[2 * i + 2]--; } //to avoid alignment for odd samples
                    }

                    if ((USBDevice.dataOut[2 * i + 2] / 4) % 2 != 0)
                    { USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] - 4); } //to resolve any conflict made with setting double fast samples
                }

                // This pass runs after all bytes are packed so its added 4 is not overwritten. If
                // mdata - 2 falls outside 0..arbDataSize-1, no byte is marked.
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    if (i == mdata - 2)
                    { USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] + 4); } //setting double fast samples for the last point
                }

                // The filter-bypass flag goes to first-word position 7, and the third-word
                // position 1 flag is cleared. Both are set before the command byte and the send.
                USBDevice.getFirstWordByteLSB(7, ArbitraryGenerator.filterBypass);
                bool burstGated = false;
                USBDevice.getThirdWordByteLSB(1, burstGated);

                USBDevice.dataOut[1] = 6; //to command Arb device to get ready for data transfer

                USBDevice.send();
                // The one-packet fallback runs once after the send, and its flag is cleared so
                // later loads skip it unless USBDevice raises it again.
                if (USBDevice.resetToOnePacketdataTransfer)
                {
                    USBDevice.doOnePacketTransfer();
                    USBDevice.resetToOnePacketdataTransfer = false;
                }
                // setSamplingRate clamps 100000000 to the allowed range. peakToPeakAmplitude 7000
                // divided by 1000 gives setAmplitude(7), which stores 7000 again. setAmplitude and
                // setOffset call getDllSetUp only if 7 and 0 differ from previousAmplitude and
                // previousOffset.
                double value = 100000000;
                setSamplingRate(value); //100MHz sampling rate
                ArbitraryGenerator.peakToPeakAmplitude = 7000;
                setAmplitude(ArbitraryGenerator.peakToPeakAmplitude / 1000);
                ArbitraryGenerator.offset = 0;
                setOffset(ArbitraryGenerator.offset);
            }
            catch (Exception)
            {
            }
        }

        ~Generator()
        {
            GC.Collect();
        }
    }
}
