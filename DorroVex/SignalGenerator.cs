/*
 * Turns raw USB capture blocks into per-channel sample buffers, frequency readings, trigger
 * anchors and plot traces. Every buffer, counter and flag lives in static fields that the whole
 * program shares, so the constructor must run before any other call to allocate them. generateData
 * is the per-frame entry. In hardware-timed, non-logger use it runs generateRegularData (transfer,
 * frequency measurement, trigger anchoring) and then getData (hold decision and copy into
 * data1/data2). Otherwise each call receives one block and feeds either the whole-memory recorder
 * path or a software-timed path that builds a sweep one averaged point at a time. The frequency
 * routines probe aliasing by retuning the sampling rate through sendSampleRate, updateSamplingRate
 * and resetSamplingRateToDefault; each of these reads fresh captures, so data11/data22 change
 * while those routines run.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorroVex
{
    public class SignalGenerator
    {
        /// <summary>
        /// Counts calls to the software-timed path modulo dataRecorder.timeIntervalMultiplier. A
        /// point is processed only when the count equals multiplier − 1, so with a multiplier of 5
        /// one call in five updates the traces.
        /// </summary>
        private static long dataRecorderSamplingClockCounter = 0;
        /// <summary>
        /// Raised when the software-timed path has filled a whole memorySize ring of averaged
        /// samples and copied it into data11/data22.
        /// </summary>
        public static bool newDataForSpectrumHasBeenCaptured = false;
        public static bool narrowPulse = false;
        public static bool ch1NarrowPulse = false;
        public static bool ch2NarrowPulse = false;

        //the following is added for the WIn 32 application

        public static int memorySize = (int)Math.Pow(2, 19); //update:2^19? Yes!

        /// <summary>
        /// Points in one plotted sweep. It also sets halfNumData (256), bias (128) and the 512-slot
        /// pretrigger rings. Plot rows are computed as numData − 2·value.
        /// </summary>
        public static int numData = 512;
        /// <summary>
        /// memorySize-slot rings of plotted values, written while the data-recorder sweep runs and
        /// indexed by dataRecoderScrollDataCounter.
        /// </summary>
        public static int[] ch1Log;
        public static int[] ch2Log;
        /// <summary>
        /// Display copies of the channel samples. getData fills them from data11/data22, the
        /// recorder path fills them with gain applied, and getHold rescales them in place from
        /// memorizedData1/2.
        /// </summary>
        public static byte[] data1;
        public static byte[] data2;
        public static byte[] data3;
        public static byte[] data4;
        /// <summary>
        /// 512-slot rings of recent plotted points kept while waiting for a software trigger. When
        /// the trigger fires, the last triggerArrowPositionNormalized entries are copied to the
        /// start of the plot arrays.
        /// </summary>
        public static int[] ch1PreTigSignalToBePlotted;
        public static int[] ch2PreTigSignalToBePlotted;
        /// <summary>
        /// Channel voltage ranges recorded while no hold is active; getHold scales held samples by
        /// before-hold range / current range. Both start at 1.
        /// </summary>
        private static double ch1VRangeBeforeHold = 1;
        private static double ch2VRangeBeforeHold = 1;
        /// <summary>
        /// Per-sweep traces in screen rows: the decimated point itself plus the running max, min
        /// and average of the sweep so far.
        /// </summary>
        public static int[] ch1SignalToBePlotted;
        public static int[] ch1MaxSignalToBePlotted;
        public static int[] ch1MinSignalToBePlotted;
        public static int[] ch1AverageSignalToBePlotted;
        public static int[] ch2SignalToBePlotted;
        public static int[] ch2MaxSignalToBePlotted;
        public static int[] ch2MinSignalToBePlotted;
        public static int[] ch2AverageSignalToBePlotted;
        /// <summary>
        /// In high-resolution mode getData packs each pair as data11·256 + data22 here, and
        /// getFFTDataPointsCh1 divides by 256 to return to the 8-bit scale.
        /// </summary>
        public static int[] data;
        /// <summary>
        /// Snapshot of data1/data2 taken once when a hold begins. getHold rebuilds the displayed
        /// arrays from it on every call, so repeated range changes do not compound.
        /// </summary>
        private static int[] memorizedData1;
        private static int[] memorizedData2;
        private static int[] harmonicDivider;
        /// <summary>
        /// Scratch copies used to rotate the first pretriggerSize samples around the trigger
        /// location.
        /// </summary>
        private static byte[] data1Temp;
        private static byte[] data2Temp;
        /// <summary>
        /// Unpacked capture buffers: data11 takes the odd bytes of USBDevice.dataIn (channel 1) and
        /// data22 the even bytes. data33/data44 receive the second memorySize pairs when
        /// calibrate.twoMByteDataTransfer is set. Frequency and trigger searches read
        /// data11/data22.
        /// </summary>
        private static byte[] data11;
        private static byte[] data22;
        private static byte[] data33;
        private static byte[] data44;
        /// <summary>
        /// Collect one averaged sample per software-timed call until memorySize samples are
        /// gathered, then are copied whole into data11/data22.
        /// </summary>
        private static byte[] data11Temp;
        private static byte[] data22Temp;
        /// <summary>
        /// Consecutive failed receives. generateData calls USBDevice.setScope exactly when this
        /// reaches 2; transferData calls it whenever the count exceeds 1.
        /// </summary>
        private static int numberOfRecieveFailures = 0;
        public static int halfNumData = numData / 2;
        /// <summary>
        /// Mid-scale of the 8-bit samples (numData/4 = 128). It is subtracted before FFT and
        /// rescaling, and it is the pivot of the gain formula bias + g·(x − bias).
        /// </summary>
        public static int bias = numData / 4;
        /// <summary>
        /// Sample index that anchors the displayed trace. getTriggerIndex sets it and clamps it to
        /// 0…471859 on the software paths. triggerMemoryIndex1/2 hold separate per-channel anchors
        /// when neither channel alone is the trigger source.
        /// </summary>
        public static int triggerMemoryIndex = 0;
        public static int triggerMemoryIndex1 = 0;
        public static int triggerMemoryIndex2 = 0;
        /// <summary>
        /// Trigger position reported by the hardware. Its low 16 bits come from the last two bytes
        /// of dataIn; on Atmel hardware two more bits come from the top of data11[memorySize − 3].
        /// </summary>
        private static int theMemoryLocationAtWhichTheTriggerOccurs;
        public static int memoryLastIndex = memorySize - 1;
        /// <summary>
        /// Level compared against samples in the software trigger test and the held-data search, on
        /// the same 0–255 scale as the gained samples. It starts at mid-scale.
        /// </summary>
        public static int trigValue = bias;
        public static int trigValueA = bias;
        private static int sumCh1 = 0;
        private static int sumCh2 = 0;
        /// <summary>
        /// The leading 65536-sample block that the hardware fills circularly before the trigger. It
        /// is rotated into time order after each capture and added to the hardware trigger offset.
        /// </summary>
        public static int upToThisMemoryLocationIsThePreTiggeringData = (int)Math.Pow(2, 16);
        public static int pretriggerSize = (int)Math.Pow(2, 16);

        public static int ch1MinValueIndex = 0;
        public static int ch1MaxValueIndex = 0;
        public static int ch2MinValueIndex = 0;
        public static int ch2MaxValueIndex = 0;
        /// <summary>
        /// Below this channel frequency (30 kHz), trigger offsets are computed with a 1e-13 period
        /// instead of the measured period.
        /// </summary>
        public static int interpolationThresholdfreq = 30000;

        /// <summary>
        /// Set by the constructor to 200000·numData = 102.4e6; the initial, default and current
        /// rates all start from it.
        /// </summary>
        public static double originalSamplingRate;
        /// <summary>
        /// Equals initial + 4.13·nearEdgeFrequencyLimit = 103.639e6. Channel 2 toggles between this
        /// rate and the initial rate, and channel 1 uses it as an alternate by default.
        /// </summary>
        private static double upperSamplingRate;
        /// <summary>
        /// The pair of rates getCh1Frequecy switches between. They are rewritten at the end of each
        /// generateRegularData: upper/initial normally, or 106.239e6/105e6 after a multiple-peak
        /// reading.
        /// </summary>
        private static double alternateSamplingRate1;
        private static double alternateSamplingRate2;
        /// <summary>
        /// Number of half sampling rates by which the true frequency lies above the measured alias,
        /// found by the rate-nudge probe. A value of 0 means the raw frequency is used as is.
        /// </summary>
        private static int ch1OverSamplingFactor = 0;
        private static int ch2OverSamplingFactor = 0;

        public static bool ch1CanNotFindFrequency = false;
        public static bool ch2CanNotFindFrequency = false;

        /// <summary>
        /// Write position in ch1Log/ch2Log; it wraps at memorySize.
        /// </summary>
        public static uint dataRecoderScrollDataCounter = 0;

        /// <summary>
        /// The rate currently programmed. sendSampleRate recomputes Nyquist and samplingTime from
        /// this field, so assign it before calling.
        /// </summary>
        public static double samplingRate;
        public static double samplingTime;
        public static double Nyquist;
        /// <summary>
        /// Base rate, nudged when normalizedPeriodFault is handled. defaultSamplingRate is the rate
        /// restored after each probing change.
        /// </summary>
        public static double initialSamplingRate;

        public static double defaultSamplingRate;

        public static int chDiv;
        /// <summary>
        /// Counts captures at start-up. Until it passes a threshold, getData marks data not good
        /// and generateData skips processing. It is not reset in this class.
        /// </summary>
        public static int numberOfWaitsBeforeUpdatingThePlots = 0;
        /// <summary>
        /// Consecutive good frequency readings (20) needed before the near-Nyquist check may
        /// retune.
        /// </summary>
        public static int numberOfTimesfreqMustBeGood = 20;

        /// <summary>
        /// Added to pretriggerSize and the hardware index: 10 for hardware trigger, −4 for Atmel
        /// triggered modes. getTriggerIndex overwrites it on those paths.
        /// </summary>
        public static int numberOfPipeLineDelayForData = 10;

        /// <summary>
        /// Write position in the 512-slot pretrigger rings. It advances on every processed tick and
        /// is reset to 0 when a trigger is accepted.
        /// </summary>
        public static int pretrigDataCounter = 0;
        public static int ch1OnePointDataLogger = 0;
        public static int ch2OnePointDataLogger = 0;
        /// <summary>
        /// Stability counts for each channel. They saturate at numberOfTimesfreqMustBeGood and
        /// return to 0 on any failed reading.
        /// </summary>
        private static int ch1FrequencyIsGoodCount = 0;
        private static int ch2FrequencyIsGoodCount = 0;

        /// <summary>
        /// A 300 kHz margin. A raw frequency closer than this below Nyquist, or under 300 kHz at
        /// probe time, makes the code switch between the two rates.
        /// </summary>
        private static double nearEdgeFrequencyLimit = 3e5;
        /// <summary>
        /// A change in raw frequency of more than 15 kHz since the last probe reruns the
        /// oversampling probe.
        /// </summary>
        private static double frequencyChangeLimitForOversamplingTesting = 15000; //this is for detecting sweep
        public static double maxFreq = 0;
        public static double minFreq = 1e9;

        /// <summary>
        /// Equals oversampling factor · Nyquist: the zone offset that the raw alias is added to or
        /// subtracted from.
        /// </summary>
        private static double ch1Frequencyadjustment = 0;
        private static double ch2Frequencyadjustment = 0;

        //the following is added for acquisition

        private static int decimatedCh1Data = 0;
        /// <summary>
        /// Running extremes and sum for the sweep under way, reset when dataCollectorPointCounter
        /// is 0. The starting minima lie above any byte sample.
        /// </summary>
        private static int decimatedCh2Data = 0;
        private static int maxCh1 = 0;
        private static int minCh1 = 65280;
        private static int averageCh1 = 0;
        private static int sumForAvgCh1 = 0;

        private static int maxCh2 = 0;
        private static int minCh2 = 65280;
        private static int averageCh2 = 0;
        private static int sumForAvgCh2 = 0;

        /// <summary>
        /// Last processed sample per channel, compared with the current one to spot a level
        /// crossing. It is updated only on ticks that collect a plot point.
        /// </summary>
        private static int previousCh1Data = 0;
        private static int previousCh2Data = 0;

        /// <summary>
        /// Fill position in data11Temp/data22Temp for the software-timed spectrum capture.
        /// </summary>
        public static int memorySizeDataCounterForTheSpectrumAnalyzer = 0;

        /// <summary>
        /// Timebase seen by the previous generateRegularData. A value above 200 makes the next
        /// frequency call rerun the oversampling probe.
        /// </summary>
        private static double previousTimediv = 10;
        /// <summary>
        /// Next slot in the data-recorder save arrays on the software-timed path.
        /// </summary>
        public static int dataCounter = 0;

        public static int internalTriggerIndex = 0;
        public static int dataRecorderTriggerPoint = 0;

        /// <summary>
        /// Counts successful receives in transferData.
        /// </summary>
        public static int dataTranferCounter = 0;

        /// <summary>
        /// Set by getData to freeze the current capture; transferData reads it on the next receive.
        /// PreviousHoldData keeps its value from the last rotation, so the rotation runs only when
        /// a hold starts or is off.
        /// </summary>
        private static bool holdData = false;
        private static bool PreviousHoldData = false;
        /// <summary>
        /// heldDataNeedsToBeSaved rises with a hold. getHold copies the snapshot only on its first
        /// call of that hold, while previousHeldDataNeedsToBeSaved is still false.
        /// </summary>
        private static bool heldDataNeedsToBeSaved = false;
        private static bool previousHeldDataNeedsToBeSaved = false;
        /// <summary>
        /// Direction of the zone correction found by the probe: true adds the raw frequency to the
        /// zone offset, false subtracts it from the offset.
        /// </summary>
        private static bool ch1MustAddForOverSampling = false;
        private static bool ch2MustAddForOverSampling = false;

        /// <summary>
        /// Raw frequency at the last probe, or 1 after a failed reading. It is used to detect a
        /// jump large enough to reprobe.
        /// </summary>
        private static double previousCh1Freq = 0;
        private static double previousCh2Freq = 0;

        //these are added for the WIn application
        public static double ch1Frequency = 0;
        public static double ch2Frequency = 0;

        /// <summary>
        /// 1 / channel frequency; equals 1 second while the frequency holds the failure value 1.
        /// </summary>
        public static double ch1Period = 1;
        public static double ch2Period = 1;

        public static double preiviousSamplingRate = 0;

        /// <summary>
        /// Selects the non-logger full-capture path in generateData, and in logger mode the
        /// whole-memory recorder path.
        /// </summary>
        public static bool hardwareBasedTiming = true;

        /// <summary>
        /// Guards the Scope.triggerCounter increments in getTriggerIndex and transferData.
        /// transferData clears it on each good receive and raises it after counting hardware
        /// triggers itself.
        /// </summary>
        private static bool trigCountHasBeenIncremented = false;
        /// <summary>
        /// Software-path trigger latch. Once it is raised, plot points advance; it is cleared when
        /// a sweep of numData points completes. In free-run modes it is raised on every call.
        /// </summary>
        public static bool slowTimeDivTriggerHasOccured = false;

        /// <summary>
        /// Next plot slot in the software-timed sweep (0…numData). It stays 0 while waiting for a
        /// trigger.
        /// </summary>
        public static int dataCollectorPointCounter = 0;

        /// <summary>
        /// Raised by transferData only when a receive fails in high-speed transfer mode.
        /// </summary>
        public static bool USBRecieveHasFailed = false;

        /// <summary>
        /// When set, the next stable channel reading switches rate regardless of its distance to
        /// Nyquist, and the flag is cleared.
        /// </summary>
        public static bool changeFrequencyIsRequiedDueToMemoryReachingTheEnd = false;

        /// <summary>
        /// 105e6. generateRegularData jumps to this rate when a multiple-peak reading is reported
        /// at fast timebases.
        /// </summary>
        public static double highestSamplingRate = 105e6;
        public static double indexShiftInTime = 0;

        public static double ch1PeakToPeakValue = 0, ch1lMaxkvalue = 0, ch1MinValue = 0;
        public static double ch1Slewrate = 0;
        public static double ch2PeakToPeakValue = 0, ch2lMaxkvalue = 0, ch2MinValue = 0;
        public static double ch2Slewrate = 0;

        public static bool demo = false;

        /// <summary>
        /// The internal flag marks a software single capture as done, which stops frequency and
        /// anchor updates in generateRegularData. The external flag stops transferData from
        /// overwriting the captured buffers while held.
        /// </summary>
        public static bool internalSignleTriggerDataIsCaputured = false;
        public static bool externalSignleTriggerDataIsCaputured = false;

        public static bool fault = false;
        /// <summary>
        /// When true, the next successful receive is counted but not unpacked, and the flag is then
        /// cleared.
        /// </summary>
        public static bool firstGoThroughAfterSend = false;

        public static bool claibrationIsTalkingPlace = false;
        public static bool resetIsFinished = false;

        public static bool dataTransferIsSuccessful = true;

        /// <summary>
        /// Read after each frequency measurement; when true, the channel's frequency is set to the
        /// failure value 1.
        /// </summary>
        public static bool canNotFindFrequency = false;
        public static bool canNotFindFrequencyByThisMethod = false;

        public static bool findingFineFrequency = false;
        public static bool calibrationIsBeingDone = false;

        /// <summary>
        /// Cleared when a software trigger index falls outside 0…0.9·memorySize. getData then holds
        /// the frame in normal or single modes, and getTriggerIndex keeps the old anchor.
        /// </summary>
        public static bool isThereTigger = true;
        public static bool dataIsGood = true;
        /// <summary>
        /// Raised when the samples-per-period figure times 1000 lands within 0.01 of an integer. It
        /// forces a rate switch on the next stable reading.
        /// </summary>
        public static bool ch1ReconstructionFault = false; //added to correct the fine frequency
        public static bool ch2ReconstructionFault = false; //added to correct the fine frequency

        public static bool noise = false;
        public static bool ch1Noise = false;
        public static bool ch2Noise = false;

        /// <summary>
        /// False only while generateData is running; set true at the end whichever branch ran.
        /// </summary>
        public static bool dataHasBeenGenerated = true;

        /// <summary>
        /// Allocates every shared buffer: memorySize entries for capture arrays and numData for
        /// plot arrays. Because the fields are static, constructing again replaces the buffers for
        /// every user and discards their contents.
        /// </summary>
        public SignalGenerator()
        {
            harmonicDivider = new int[10];

            ch1Log = new int[memorySize];
            ch2Log = new int[memorySize];
            memorizedData1 = new int[memorySize];
            memorizedData2 = new int[memorySize];

            data1 = new byte[2 * memorySize];
            data2 = new byte[memorySize];

            data11 = new byte[memorySize];
            data22 = new byte[memorySize];
            data11Temp = new byte[memorySize];
            data22Temp = new byte[memorySize];

            data33 = new byte[memorySize];
            data44 = new byte[memorySize];

            data = new int[memorySize];

            ch1PreTigSignalToBePlotted = new int[numData];
            ch2PreTigSignalToBePlotted = new int[numData];

            ch1SignalToBePlotted = new int[numData];
            ch1MaxSignalToBePlotted = new int[numData];
            ch1MinSignalToBePlotted = new int[numData];
            ch1AverageSignalToBePlotted = new int[numData]; //average of min and max

            ch2SignalToBePlotted = new int[numData];
            ch2MaxSignalToBePlotted = new int[numData];
            ch2MinSignalToBePlotted = new int[numData];
            ch2AverageSignalToBePlotted = new int[numData]; //average of min and max

            data1Temp = new byte[memorySize];
            data2Temp = new byte[memorySize];

            // 200000 · 512 = 102.4e6 samples per second; every working rate starts here.
            originalSamplingRate = 200000 * numData;
            initialSamplingRate = originalSamplingRate;
            samplingRate = initialSamplingRate ;
            defaultSamplingRate = initialSamplingRate;
            // 4.13 · 3e5 = 1.239e6, which moves Nyquist by 619.5 kHz, more than twice the 300 kHz
            // margin. A tone within the margin of one rate's Nyquist therefore lies outside the
            // margin at the other rate.
            upperSamplingRate = initialSamplingRate +  4.13 * nearEdgeFrequencyLimit;

        }

       
        /// <summary>
        /// Sends a fixed series of register writes through USBDevice.dataOut, then the current
        /// sampling rate, then two more writes. Each send uses whatever dataOut bytes are currently
        /// set, so bytes not reassigned carry over from the previous write; for example, dataOut[1]
        /// stays 1 for the writes that change only [0] and [3].
        /// </summary>
        public static void reset()
        {
            

            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 0; USBDevice.dataOut[3] = 0x33; USBDevice.send();
            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 0x08; USBDevice.dataOut[3] = 0x66; USBDevice.send();
            USBDevice.dataOut[0] = 0x03; USBDevice.dataOut[3] = 134; USBDevice.send();
            USBDevice.dataOut[0] = 0x04; USBDevice.dataOut[3] = 20; USBDevice.send();
            USBDevice.dataOut[0] = 0x05; USBDevice.dataOut[3] = 20; USBDevice.send();
            USBDevice.dataOut[1] = 2; USBDevice.dataOut[0] = 0x01; USBDevice.dataOut[3] = 0x18; USBDevice.dataOut[5] = 0xA4; USBDevice.send();

            // Reprograms the rate, which also performs one data transfer, before the last two
            // writes.
            SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);

            //this is necessary to initialize the hardware for working in 1MB
            USBDevice.dataOut[1] = 1; USBDevice.dataOut[0] = 2; USBDevice.dataOut[3] = 0x08; USBDevice.send();
            USBDevice.dataOut[0] = 6; USBDevice.dataOut[3] = 0x10; USBDevice.send();

        }
        /// <summary>
        /// Sends the 32-bit tuning word for freq, refreshes Nyquist and samplingTime, then reads
        /// one capture at the new rate.
        /// </summary>
        public static void sendSampleRate(double freq)
        {
            USBDevice.dataOut[1] = 2;
            USBDevice.dataOut[0] = 0x04;
            // Tuning word = 2^32·freq/480e6; for 102.4e6 it is 916259689. The result must fit in
            // an int, so freq has to stay below 240e6.
            int num = (int)(Math.Pow(2, 32) * freq / 480.0e6);
            USBDevice.putTuningWord(num);
            USBDevice.send();

            // Derived from the samplingRate field rather than from freq, so callers assign
            // samplingRate first.
            Nyquist = samplingRate / 2;
            samplingTime = 1 / samplingRate;

            SignalGenerator.transferData();
            // Records the rate just programmed.
            preiviousSamplingRate = samplingRate;
        }

        //new arrangement for getting FFT
        public static double[] getFFTDataPointsCh1(int N)
        {
            //move the points to a temporary holder and get rid of the bias
            double[] fftData = new double[N];
            // N must not exceed memorySize, the length of both source buffers. Each value is
            // centred on zero by removing bias.
            for (int i = 0; i < N; i++)
            {
                // data holds data11·256 + data22, so dividing by 256 returns to the 8-bit scale
                // with a fraction. For example, bytes 130 and 64 give 33344/256 − 128 = 2.25.
                if (SpectrumAnalyzer.highRes)
                {
                    fftData[i] = (data[i] / 256.0) - SignalGenerator.bias;
                }
                else
                {
                    fftData[i] = ((double)data11[i]) - SignalGenerator.bias;
                }
                   
            }
            // Gain is applied only at vertical-scale indices 0 and 1; other ranges return the
            // centred values unscaled.
            if (Oscilloscope.ch1VDivIndex == 0 || Oscilloscope.ch1VDivIndex == 1)
            {
                for (int i = 0; i < N; i++)
                {
                    fftData[i] = Oscilloscope.ch1GainFactor * fftData[i];
                }
            }
           

            return fftData;
        }

        /// <summary>
        /// Channel-2 counterpart: always reads 8-bit data22 with no high-resolution branch, centres
        /// it on bias and applies ch2GainFactor only at vertical-scale indices 0 and 1.
        /// </summary>
        public static double[] getFFTDataPointsCh2(int N)
        {
            //move the points to a temporary holder and get rid of the bias
            double[] fftData = new double[N];
            for (int i = 0; i < N; i++)
            {
                fftData[i] = ((double)data22[i]) - SignalGenerator.bias;
            }
            if (Oscilloscope.ch2VDivIndex == 0 || Oscilloscope.ch2VDivIndex == 1)
            {
                for (int i = 0; i < N; i++)
                {
                    fftData[i] = Oscilloscope.ch2GainFactor * fftData[i];
                }
            }
            return fftData;
        }

        //this one is called in New Oscilloscope
        public static void generateData() 
        {

            SignalGenerator.dataHasBeenGenerated = false;

            // Hardware-timed, non-logger operation: full capture processing, skipped entirely
            // while the scope or the spectrum analyzer is stopped.
            if (Menu.logger == false && SignalGenerator.hardwareBasedTiming == true)
            {
                if (Oscilloscope.stop == false && SpectrumAnalyzer.SAstop == false)
                {                    
                    // The order matters: generateRegularData transfers and analyses the capture,
                    // then getData decides on a hold and copies into data1/data2.
                    SignalGenerator.generateRegularData();
                getData();
                }
            }

            else
            {
                // Logger or software-timed operation: each call consumes one USB block.
                bool recieveIsSuccesful = USBDevice.receive();
                if (recieveIsSuccesful == false)
                {
                    numberOfRecieveFailures++;
                    // setScope is issued exactly on the second consecutive failure, and only when
                    // no normal-trigger command is pending and high-speed transfer is off. Later
                    // failures do not repeat it until a success resets the count.
                    if (numberOfRecieveFailures == 2 && Oscilloscope.normalTriggerCommandIsSent == false && USBDevice.highSpeedTransferMode == false)
                    {
                        USBDevice.setScope();
                    }
                }
                else
                {
                    numberOfRecieveFailures = 0;

                    // Number of initial receives skipped before processing: 4 by default, 1 when
                    // saving at the second receive or in normal or single trigger mode. The
                    // counter is shared with getData and keeps its value, so once it has passed,
                    // every later block is processed.
                    int numOfData = 4;
                    if (dataRecorder.saveDataAtTheSecondRecieve == true)
                    {
                        numOfData = 1;
                    }
                    if (Oscilloscope.singleTrigger == true || Oscilloscope.normalTrigger == true)
                    {
                        numOfData = 1;
                    }
                    if (numberOfWaitsBeforeUpdatingThePlots < numOfData)
                    {
                        numberOfWaitsBeforeUpdatingThePlots++;
                    }
                    else
                    {
                        // The recorder path reads the whole memory as one frame. In single-trigger
                        // mode it runs only until one frame is captured; later blocks go to the
                        // software-timed path.
                        if (SignalGenerator.hardwareBasedTiming == true && (dataRecorder.singleDataHasBeenCaptured == false || Oscilloscope.singleTrigger == false))
                        {
                            getHardwareBasedTiminDataForDataRecorder();
                            dataRecorder.singleDataHasBeenCaptured = true;
                        }
                        else
                        {
                            getSoftwarewareBasedTiminData();
                        }
                        SignalGenerator.dataIsGood = true;
                    }

                }
            }

            SignalGenerator.dataHasBeenGenerated = true; //this means that data is generated
        }

        //this one is called in New Oscilloscope
        private static void getHardwareBasedTiminDataForDataRecorder()
        {

            // Unpacks interleaved pairs: byte 2i+1 is channel 1 and byte 2i is channel 2.
            for (int i = 0; i < memorySize; i++)
            {
                int j = 2 * i;
                data11[i] = USBDevice.dataIn[j + 1];
                data22[i] = USBDevice.dataIn[j];
            }

            if (dataRecorder.dataIsTriggered == true)
            {
                int triggerLocationHighPart = 0;
                if (Menu.Atmel == true)
                {
                    // Atmel hardware carries two extra trigger-address bits in the top two bits of
                    // this sample.
                    int upperBitsByte = data11[memorySize - 3]; //back six bits of data
                    int upperBits = upperBitsByte >> 6;
                    triggerLocationHighPart = upperBits * 256 * 256;
                }
                // Example: top bits 3, high byte 0x12 and low byte 0x34 give 196608 + 4608 + 52 =
                // 201268.
                theMemoryLocationAtWhichTheTriggerOccurs = triggerLocationHighPart + USBDevice.dataIn[2 * memorySize - 1] * 256 + USBDevice.dataIn[2 * memorySize - 2];

                //download the data
                for (int i = 0; i < pretriggerSize; i++)
                {
                    data1Temp[i] = data11[i];
                    data2Temp[i] = data22[i];
                }
                // Rotates the circular pretrigger block into time order: output i takes input (T +
                // 1 + i) mod 65536. The sample after the trigger location becomes the oldest, and
                // the trigger-location sample lands at index 65535. With T = 100, index 0 gets
                // sample 101.
                for (int i = 0; i < pretriggerSize; i++)
                {
                    int z = (theMemoryLocationAtWhichTheTriggerOccurs + i + 1) % pretriggerSize;
                    data11[i] = data1Temp[z];
                    data22[i] = data2Temp[z];
                }
            }

            for (int i = 0; i < memorySize; i++)
            {
                // Applies gain about mid-scale as bias + g·(x − bias). With g = 2, a sample of 140
                // becomes 152 and 128 stays 128.
                data1[i] = (byte)(Oscilloscope.ch1GainFactor * data11[i] - (Oscilloscope.ch1GainFactor - 1) * bias);
                data2[i] = (byte)(Oscilloscope.ch2GainFactor * data22[i] - (Oscilloscope.ch2GainFactor - 1) * bias);
            }

            if (dataRecorder.startSaving == true)
            {

                // Takes every decimationFactor-th sample starting at saveDataStartingPoint, so
                // saveDataStartingPoint + (length − 1)·decimationFactor must stay below
                // memorySize. Clearing startSaving and raising dataSavingCanBeDoneNow hands the
                // arrays to the recorder.
                for (int i = 0; i < dataRecorder.ch1SignalThatIsbeingsaved.Length; i++)
                {
                    int z = dataRecorder.saveDataStartingPoint + i * dataRecorder.decimationFactor;
                    dataRecorder.ch1SignalThatIsbeingsaved[i] = data1[z];
                    dataRecorder.ch2SignalThatIsbeingsaved[i] = data2[z];
                }
                dataRecorder.startSaving = false;
                dataRecorder.dataSavingCanBeDoneNow = true;
            }
        }

        //here I am using timeIntervalMultiplier
        //this one is called in New Oscilloscope
        private static void getSoftwarewareBasedTiminData()
        {

            // Reduces one block to a single sample per channel by averaging the first 256 pairs.
            // For example, readings summing to 33280 give 130.
            int numOfData = SignalGenerator.halfNumData;
            SignalGenerator.sumCh1 = 0;
            SignalGenerator.sumCh2 = 0;

            // Reduced-activity or bitmap plotting uses only the pair at bytes 128/129 (sample 64),
            // divided by 1.
            if (dataRecorder.reduceActivity == true || dataRecorder.forSlowTimeDivsDoBitMapPlotting == true)
            {
                numOfData = 1;
                int i = 128;
                SignalGenerator.sumCh1 = USBDevice.dataIn[i + 1];
                SignalGenerator.sumCh2 = USBDevice.dataIn[i];
            }
            else
            {
                for (int i = 0; i < numOfData; i++)
                {
                    int j = 2 * i;
                    SignalGenerator.sumCh1 = USBDevice.dataIn[j + 1] + SignalGenerator.sumCh1;
                    SignalGenerator.sumCh2 = USBDevice.dataIn[j] + SignalGenerator.sumCh2;
                }
            }

            byte ch1Data = (byte)(SignalGenerator.sumCh1 / numOfData);
            byte ch2Data = (byte)(SignalGenerator.sumCh2 / numOfData);

            //this is used for the spectrum analyzer to combine multiple data
            SignalGenerator.data11Temp[SignalGenerator.memorySizeDataCounterForTheSpectrumAnalyzer] = ch1Data;
            SignalGenerator.data22Temp[SignalGenerator.memorySizeDataCounterForTheSpectrumAnalyzer] = ch2Data;
            // The spectrum ring fills by one sample per call. After memorySize (524288) calls it
            // is copied whole into data11/data22, replacing whatever capture they held, and the
            // flag is raised.
            SignalGenerator.memorySizeDataCounterForTheSpectrumAnalyzer++;            
            if (SignalGenerator.memorySizeDataCounterForTheSpectrumAnalyzer == memorySize)
            {
                SignalGenerator.memorySizeDataCounterForTheSpectrumAnalyzer = 0;
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    SignalGenerator.data11[i] = SignalGenerator.data11Temp[i];
                    SignalGenerator.data22[i] = SignalGenerator.data22Temp[i];
                }
                SignalGenerator.newDataForSpectrumHasBeenCaptured = true;
            }

            // Same gain-about-bias mapping as the recorder path, but kept as int for the crossing
            // tests and plot arithmetic.
            int data1DecimatedAndShifted = (int)(Oscilloscope.ch1GainFactor * ch1Data - (Oscilloscope.ch1GainFactor - 1) * SignalGenerator.bias);
            int data2DecimatedAndShifted = (int)(Oscilloscope.ch2GainFactor * ch2Data - (Oscilloscope.ch2GainFactor - 1) * SignalGenerator.bias);


            // The software trigger runs only in scope mode with normal or single trigger.
            // trigIndex 1 or 2 selects the channel; any other value leaves both channels off, so
            // no crossing is found.
            if ((Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true) && Menu.scope == true)
            {
                bool ch1TrigOn = false;
                bool ch2TrigOn = false;
                if (Oscilloscope.trigIndex == 1)
                {
                    ch1TrigOn = true;
                }
                else if (Oscilloscope.trigIndex == 2)
                {
                    ch2TrigOn = true;
                }
                // Crossings are accepted only while pretrigDataCounter is at or past the trigger
                // arrow position.
                if (SignalGenerator.pretrigDataCounter >= OscilloscopeMouse.triggerArrowPositionNormalized)
                {
                    if (ch1TrigOn == true && Oscilloscope.risingTrig == true)
                    {
                        // Rising edge: current sample at or above trigValue while the previous
                        // collected sample was below it. With trigValue 128, 125 followed by 131
                        // fires. Falling edges use strict comparisons on channel 1 and current ≤
                        // trigValue on channel 2.
                        if (data1DecimatedAndShifted >= SignalGenerator.trigValue && SignalGenerator.previousCh1Data < SignalGenerator.trigValue)
                        {
                            SignalGenerator.slowTimeDivTriggerHasOccured = true;
                        }
                    }
                    if (ch1TrigOn == true && Oscilloscope.risingTrig == false)
                    {
                        if (data1DecimatedAndShifted < SignalGenerator.trigValue && SignalGenerator.previousCh1Data > SignalGenerator.trigValue)
                        {
                            SignalGenerator.slowTimeDivTriggerHasOccured = true;
                        }
                    }
                    if (ch2TrigOn == true && Oscilloscope.risingTrig == true)
                    {
                        if (data2DecimatedAndShifted >= SignalGenerator.trigValue && SignalGenerator.previousCh2Data < SignalGenerator.trigValue)
                        {
                            SignalGenerator.slowTimeDivTriggerHasOccured = true;
                        }
                    }
                    if (ch2TrigOn == true && Oscilloscope.risingTrig == false)
                    {
                        if (data2DecimatedAndShifted <= SignalGenerator.trigValue && SignalGenerator.previousCh2Data > SignalGenerator.trigValue)
                        {
                            SignalGenerator.slowTimeDivTriggerHasOccured = true;
                        }
                    }
                }
                // Marks the single capture as done; generateRegularData and getData read this
                // flag.
                if (Oscilloscope.singleTrigger == true && SignalGenerator.slowTimeDivTriggerHasOccured == true)
                {
                    SignalGenerator.internalSignleTriggerDataIsCaputured = true;
                }
            }
            else
            {
                // Free-running: every call counts as triggered, so points advance continuously.
                SignalGenerator.slowTimeDivTriggerHasOccured = true;
            }

                // Only one call in timeIntervalMultiplier is processed. The trigger test above
                // still runs on every call, but previousCh1/2Data change only inside this block.
                if ((SignalGenerator.dataRecorderSamplingClockCounter == dataRecorder.timeIntervalMultiplier - 1))
                {

                    //this is for the data recording
                    if (dataRecorder.startSaving == true)
                    {
                        // Saving takes precedence over plotting: each tick stores one sample. The
                        // tick after the arrays are full ends saving without storing a sample,
                        // resets dataCounter and hands the arrays to the recorder.
                        if (SignalGenerator.dataCounter == dataRecorder.ch1SignalThatIsbeingsaved.Length)
                        {
                            dataRecorder.startSaving = false;
                            dataRecorder.dataSavingCanBeDoneNow = true;
                            SignalGenerator.dataCounter = 0;                            
                        }
                        else
                        {
                            dataRecorder.ch1SignalThatIsbeingsaved[SignalGenerator.dataCounter] = (byte)data1DecimatedAndShifted;
                            dataRecorder.ch2SignalThatIsbeingsaved[SignalGenerator.dataCounter] = (byte)data2DecimatedAndShifted;       
                            SignalGenerator.dataCounter++;
                        }

                    }

                    else if (SignalGenerator.dataCollectorPointCounter < SignalGenerator.numData)
                    {

                        // A new sweep starts at slot 0, where the extremes and sum are reset. In
                        // trigger modes the counter stays at 0 until a crossing, so these resets
                        // repeat on each waiting tick.
                        if (SignalGenerator.dataCollectorPointCounter == 0)
                        {
                            SignalGenerator.maxCh1 = 0;
                            SignalGenerator.minCh1 = 100000;
                            SignalGenerator.maxCh2 = 0;
                            SignalGenerator.minCh2 = 100000;
                            SignalGenerator.sumForAvgCh1 = 0;
                            SignalGenerator.sumForAvgCh2 = 0;
                        }

                        SignalGenerator.decimatedCh1Data = (int)(data1DecimatedAndShifted / 1);
                        SignalGenerator.decimatedCh2Data = (int)(data2DecimatedAndShifted / 1);

                        //the following is for min and max
                        

                        if (SignalGenerator.decimatedCh1Data > SignalGenerator.maxCh1)
                        {
                            SignalGenerator.maxCh1 = SignalGenerator.decimatedCh1Data;
                        }
                        if (SignalGenerator.decimatedCh1Data < SignalGenerator.minCh1)
                        {
                            SignalGenerator.minCh1 = SignalGenerator.decimatedCh1Data;
                        }

                        // The average is the integer sum of the points so far divided by their
                        // count, so max, min and average are cumulative over the sweep rather than
                        // per slot. Points 100, 110 and 121 give 331/3 = 110.
                        SignalGenerator.sumForAvgCh1 = SignalGenerator.decimatedCh1Data + SignalGenerator.sumForAvgCh1;
                        SignalGenerator.averageCh1 = SignalGenerator.sumForAvgCh1 / (1 + SignalGenerator.dataCollectorPointCounter);


                        if (SignalGenerator.decimatedCh2Data > SignalGenerator.maxCh2)
                        {
                            SignalGenerator.maxCh2 = SignalGenerator.decimatedCh2Data;
                        }
                        if (SignalGenerator.decimatedCh2Data < SignalGenerator.minCh2)
                        {
                            SignalGenerator.minCh2 = SignalGenerator.decimatedCh2Data;
                        }

                        SignalGenerator.sumForAvgCh2 = SignalGenerator.decimatedCh2Data + SignalGenerator.sumForAvgCh2;
                        SignalGenerator.averageCh2 = SignalGenerator.sumForAvgCh2 / (1 + SignalGenerator.dataCollectorPointCounter);
                        

                        SignalGenerator.previousCh1Data = data1DecimatedAndShifted;
                        SignalGenerator.previousCh2Data = data2DecimatedAndShifted;

                            // Screen row = numData − 2·value puts mid-scale 128 at row 256, 0 at
                            // row 512 and 255 at row 2, so larger values plot higher.
                            SignalGenerator.ch1SignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.decimatedCh1Data;
                            SignalGenerator.ch1MaxSignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.maxCh1;
                            SignalGenerator.ch1MinSignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.minCh1;
                            SignalGenerator.ch1AverageSignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.averageCh1;

                            SignalGenerator.ch2SignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.decimatedCh2Data;
                            SignalGenerator.ch2MaxSignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.maxCh2;
                            SignalGenerator.ch2MinSignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.minCh2;
                            SignalGenerator.ch2AverageSignalToBePlotted[SignalGenerator.dataCollectorPointCounter] = SignalGenerator.numData - 2 * SignalGenerator.averageCh2;



                        // Every collected point also goes into the pretrigger ring; only the raw
                        // trace is kept there, not min, max or average.
                        SignalGenerator.ch1PreTigSignalToBePlotted[SignalGenerator.pretrigDataCounter] = SignalGenerator.ch1SignalToBePlotted[SignalGenerator.dataCollectorPointCounter];
                        SignalGenerator.ch2PreTigSignalToBePlotted[SignalGenerator.pretrigDataCounter] = SignalGenerator.ch2SignalToBePlotted[SignalGenerator.dataCollectorPointCounter];

                        // The scroll counter advances before each write, so after start-up the
                        // first point lands at index 1.
                        if (dataRecorder.sweepIsStopped == false)
                        {
                            SignalGenerator.dataRecoderScrollDataCounter++;
                            SignalGenerator.dataRecoderScrollDataCounter = (uint)(SignalGenerator.dataRecoderScrollDataCounter % memorySize);
                            //to be used for the scroll and log the data without triggering
                            SignalGenerator.ch1Log[SignalGenerator.dataRecoderScrollDataCounter] = ch1SignalToBePlotted[SignalGenerator.dataCollectorPointCounter];
                            SignalGenerator.ch2Log[SignalGenerator.dataRecoderScrollDataCounter] = ch2SignalToBePlotted[SignalGenerator.dataCollectorPointCounter];
                        }
                    }

                    //this is for generating enough pretrig data
                    SignalGenerator.pretrigDataCounter++;
                    // The ring position advances on every processed tick, whether or not points
                    // are being collected.
                    SignalGenerator.pretrigDataCounter = SignalGenerator.pretrigDataCounter % SignalGenerator.numData;


                    // Points advance only after a trigger. While waiting, slot 0 is rewritten each
                    // tick and only the pretrigger ring grows.
                    if (SignalGenerator.slowTimeDivTriggerHasOccured == true)
                    {
                        SignalGenerator.dataCollectorPointCounter++;
                    }

                    if (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)
                    {
                        // On the first point after a trigger, the counter jumps to the arrow
                        // position and the slots before it are filled from the pretrigger ring,
                        // oldest first. With arrow 100 and pretrigDataCounter 300, ring slots
                        // 200…299 go to plot slots 0…99. Slot 299 holds the triggering point, so
                        // the trigger sits at slot 99 and collection resumes at 100.
                        if (SignalGenerator.dataCollectorPointCounter == 1)
                        {
                            SignalGenerator.dataCollectorPointCounter = OscilloscopeMouse.triggerArrowPositionNormalized;                            

                            for (int i=0; i<SignalGenerator.dataCollectorPointCounter; i++)
                            {
                                SignalGenerator.ch1SignalToBePlotted[i] = SignalGenerator.ch1PreTigSignalToBePlotted[(SignalGenerator.numData + SignalGenerator.pretrigDataCounter - SignalGenerator.dataCollectorPointCounter + i) % SignalGenerator.numData];
                                SignalGenerator.ch2SignalToBePlotted[i] = SignalGenerator.ch2PreTigSignalToBePlotted[(SignalGenerator.numData + SignalGenerator.pretrigDataCounter - SignalGenerator.dataCollectorPointCounter + i) % SignalGenerator.numData];
                            }

                            SignalGenerator.pretrigDataCounter = 0;
                        }

                    }

                    // A full sweep of numData points is published to Scope. The counter and
                    // trigger latch are then cleared and triggerCounter advances.
                    if (SignalGenerator.dataCollectorPointCounter == SignalGenerator.numData)
                    {
                        for (int z = 0; z < SignalGenerator.numData; z++)
                        {
                            Scope.ch1Data[z] = ch1SignalToBePlotted[z];
                            Scope.ch2Data[z] = ch2SignalToBePlotted[z];
                        }

                        SignalGenerator.dataCollectorPointCounter = 0;
                        SignalGenerator.slowTimeDivTriggerHasOccured = false;

                        Scope.triggerCounter++;
                    }

                } // if ((SignalGenerator.dataRecorderSamplingClockCounter == dataRecorder.timeIntervalMultiplier - 1))

            // The clock counter wraps at timeIntervalMultiplier; with 5 it runs 0…4 and processing
            // happens at 4.
            SignalGenerator.dataRecorderSamplingClockCounter++;
            SignalGenerator.dataRecorderSamplingClockCounter = SignalGenerator.dataRecorderSamplingClockCounter % dataRecorder.timeIntervalMultiplier;
        }

        //this is called in new Osciloscope
        public static void generateRegularData()
        {
            // After a normalizedPeriodFault outside TDR mode, the base rate is raised 1%. If that
            // exceeds 11e6 it is then cut by 1%, for a net step of ×0.9999 (102.4e6 becomes
            // 102.38976e6). The result becomes both the default and the current rate and is
            // reprogrammed.
            if (arrangeScopeData.normalizedPeriodFault == true && Menu.TDR == false)
            {
                initialSamplingRate = 1.01 * initialSamplingRate;
                if (initialSamplingRate > 11e6)
                {
                    initialSamplingRate = 0.99 * initialSamplingRate;
                }
                defaultSamplingRate = initialSamplingRate;
                samplingRate = defaultSamplingRate;
                updateSamplingRate(samplingRate);
                arrangeScopeData.normalizedPeriodFault = false;
            }
            // A held external single-trigger frame is not refreshed.
            if (Oscilloscope.holdDataForTheExternalSingleTrigger == false)
            {
                SignalGenerator.transferData();
            }


            // Record whether a channel measurement reported multiple peaks; only the non-RF path
            // sets them.
            bool ch1FreqMultiplePeaksCato = false;
            bool ch2FreqMultiplePeaksCato = false;
            // Spectrum-only mode: measures each enabled channel. The failure flag is checked after
            // each step, even when that channel was skipped.
            if (Menu.scope == false && Menu.TDR == false && Menu.freqPhase == false && Menu.spectrum == true)
            {
                ch1CanNotFindFrequency = false;
                ch2CanNotFindFrequency = false;
                if (Oscilloscope.ch1On == true)
                {
                    getCh1Frequecy();
                }
                if (SignalGenerator.canNotFindFrequencyByThisMethod == true)
                {
                    ch1CanNotFindFrequency = true;
                }
                if (Oscilloscope.ch2On == true)
                {
                    getCh2Frequecy();
                }
                if (SignalGenerator.canNotFindFrequencyByThisMethod == true)
                {
                    ch2CanNotFindFrequency = true;
                }
            }
            else if (Menu.scope == true || Menu.TDR == true || Menu.freqPhase == true)
            {
                // Once a software single capture is done, frequency and trigger anchor are frozen;
                // only the trigger-count check below still runs.
                if (internalSignleTriggerDataIsCaputured == false)
                {
                    // With a reference channel set, only that channel is measured and its
                    // frequency is copied to the other.
                    if (Scope.ch1IsTheRefrenceChannel == true || Scope.ch2IsTheRefrenceChannel == true)
                    {
                        if (Scope.ch1IsTheRefrenceChannel == true)
                        {
                            getCh1Frequecy();
                            ch2Frequency = ch1Frequency;
                        }
                        else
                        {
                            getCh2Frequecy();
                            ch1Frequency = ch2Frequency;
                        }
                    }
                    else
                    {
                        if (Oscilloscope.ch1On || Oscilloscope.ch1IsUsedAsTheRefFreq)
                        {
                            if (Oscilloscope.RFwindowIsAdded == false)
                            {
                                getCh1Frequecy();
                                ch1FreqMultiplePeaksCato = measureFrequency.multiplePeaks;
                            }
                            else
                            {
                                // With the RF window, the raw alias is unfolded using the RF
                                // measurement: quot = RF / Nyquist, truncated. Even zones add raw
                                // to quot·Nyquist; odd zones subtract it from (quot + 1)·Nyquist.
                                // Nyquist 51.2e6, RF 520e6 and raw 8e6 give quot 10 and 512e6 +
                                // 8e6 = 520e6. At or below 500e6, or with raw ≤ 1, the frequency
                                // keeps its previous value.
                                double normalFreqCh1 = measureFrequency.getRawFrequency(SignalGenerator.data11);
                                if (RFmeasurement.RFFrequencyCh1 > 500e6 && normalFreqCh1 > 1)
                                {
                                    int quot = (int)(RFmeasurement.RFFrequencyCh1 / SignalGenerator.Nyquist);
                                    if (quot % 2 == 0)
                                    {
                                        ch1Frequency = quot * SignalGenerator.Nyquist + normalFreqCh1;
                                    }
                                    else
                                    {
                                        ch1Frequency = (quot + 1) * SignalGenerator.Nyquist - normalFreqCh1;
                                    }
                                }
                            }
                        }
                        if (Oscilloscope.ch2On || Oscilloscope.ch2IsUsedAsTheRefFreq)
                        {
                            if (Oscilloscope.RFwindowIsAdded == false)
                            {
                                getCh2Frequecy();
                                ch2FreqMultiplePeaksCato = measureFrequency.multiplePeaks;
                            }
                            else
                            {
                                // Same unfolding for channel 2, using its own RF reading.
                                double normalFreqCh2 = measureFrequency.getRawFrequency(SignalGenerator.data22);
                                if (RFmeasurement.RFFrequencyCh2 > 500e6 && normalFreqCh2 > 1)
                                {
                                    int quot = (int)(RFmeasurement.RFFrequencyCh2 / SignalGenerator.Nyquist);
                                    if (quot % 2 == 0)
                                    {
                                        ch2Frequency = quot * SignalGenerator.Nyquist + normalFreqCh2;
                                    }
                                    else
                                    {
                                        ch2Frequency = (quot + 1) * SignalGenerator.Nyquist - normalFreqCh2;
                                    }
                                }
                            }
                        }
                    }

                    // Runs after the frequencies are refreshed, because the trigger offsets depend
                    // on the channel periods.
                    getTriggerIndex();
                }
                // Runs even after a single capture, so the trigger count can still advance.
                getTriggerCountForTheSoftwareSingleTrigger();
            }


            // A multiple-peak reading at a fast timebase (under 500) jumps to 105e6 if the rate is
            // lower, and makes 106.239e6/105e6 the channel-1 alternates. Otherwise the alternates
            // revert to 103.639e6 and initialSamplingRate.
            if ((ch1FreqMultiplePeaksCato == true || ch2FreqMultiplePeaksCato == true) && dataIsGood == true && Oscilloscope.timeDiv < 500 && Menu.TDR == false)
            {
                if (samplingRate < highestSamplingRate)
                {
                    defaultSamplingRate = highestSamplingRate;
                    samplingRate = highestSamplingRate;
                    updateSamplingRate(highestSamplingRate);
                }

                alternateSamplingRate1 = highestSamplingRate + 4.13 * nearEdgeFrequencyLimit;
                alternateSamplingRate2 = highestSamplingRate;
            }
            else
            {
                alternateSamplingRate1 = upperSamplingRate;
                alternateSamplingRate2 = initialSamplingRate;
            }

            // Stored after the measurements, so the next call's frequency routines see this call's
            // timebase.
            previousTimediv = Oscilloscope.timeDiv;
        }

        /// <summary>
        /// Measures channel 1 from data11 and resolves aliasing. A raw value of 1, or the failure
        /// flag, resets the stability count and oversampling factor. After 20 stable readings near
        /// Nyquist it swaps the alternate rates. After a jump above 15 kHz or a slow timebase it
        /// nudges the rate by 0.01%, remeasures, and infers the zone from how far the alias moved;
        /// the result is zone·Nyquist ± raw. Each probe retunes the hardware and reads new
        /// captures, so data11 changes during the call.
        /// </summary>
        private static void getCh1Frequecy()
        {
            // Exposes channel 1's vertical-scale index as chDiv before measuring.
            chDiv = Oscilloscope.ch1VDivIndex;

            double rawFrequency = measureFrequency.getRawFrequency(data11);

            // The noise flag is latched into ch1Noise; it is not cleared here.
            if (noise == true)
            {
                ch1Noise = true;
            }

            ch1CanNotFindFrequency = false;
            // Slow timebases (over 200) drop any zone correction.
            if (Oscilloscope.timeDiv > 200)
            {
                ch1OverSamplingFactor = 0;
            }

            // Failure uses 1 Hz as its value and restarts the 20-reading stability count.
            if (canNotFindFrequencyByThisMethod == true || rawFrequency == 1)
            {
                ch1CanNotFindFrequency = true;
                ch1Frequency = 1;
                previousCh1Freq = ch1Frequency;
                ch1OverSamplingFactor = 0;
                ch1FrequencyIsGoodCount = 0;
            }
            else
            {
                ch1FrequencyIsGoodCount++;
                // The count saturates at 20, so the near-Nyquist check keeps running on every
                // stable call.
                if (ch1FrequencyIsGoodCount > numberOfTimesfreqMustBeGood)
                {
                    ch1FrequencyIsGoodCount = numberOfTimesfreqMustBeGood;
                }
                if (ch1FrequencyIsGoodCount == numberOfTimesfreqMustBeGood && Oscilloscope.timeDiv < 500)
                {
                    //the following is the 300000 limitation
                    if (Nyquist - rawFrequency < nearEdgeFrequencyLimit || changeFrequencyIsRequiedDueToMemoryReachingTheEnd == true || ch1ReconstructionFault == true)
                    {
                        changeFrequencyIsRequiedDueToMemoryReachingTheEnd = false;

                        if (samplingRate == alternateSamplingRate2)
                        {
                            samplingRate = alternateSamplingRate1;
                        }
                        else
                        {
                            samplingRate = alternateSamplingRate2;
                        }
                        defaultSamplingRate = samplingRate;

                        updateSamplingRate(samplingRate);
                        rawFrequency = measureFrequency.getRawFrequency(data11);

                        ch1ReconstructionFault = false;
                    }
                }

                double deltaSR = 0;
                double changeInTheFreq = rawFrequency - previousCh1Freq;
                //the following is not executed in TDR mode and is important for supporting the TDR and being able to oversample the data to get 10ps time resolution
                if (Oscilloscope.timeDiv < 500 && measureFrequency.narrowPulse == false)
                {
                    // The probe runs on a jump of more than 15 kHz since the last probe, or when
                    // the previous timebase was slow.
                    if (Math.Abs(changeInTheFreq) > frequencyChangeLimitForOversamplingTesting || previousTimediv > 200)
                    {
                        if (Menu.TDR == false)
                        {
                            // A raw frequency under 300 kHz first switches rates and is remeasured
                            // before the nudge.
                            if (rawFrequency < nearEdgeFrequencyLimit)
                            {
                                if (samplingRate == alternateSamplingRate2)
                                {
                                    samplingRate = alternateSamplingRate1;
                                }
                                else
                                {
                                    samplingRate = alternateSamplingRate2;
                                }
                                defaultSamplingRate = samplingRate;

                                updateSamplingRate(samplingRate);
                                rawFrequency = measureFrequency.getRawFrequency(data11);
                            }


                            double changeSamplingRateInTerm;
                            // The rate is lowered by 0.01% for raw values below Nyquist/2 and
                            // raised by 0.01% otherwise.
                            if (rawFrequency < (Nyquist / 2))
                            {
                                changeSamplingRateInTerm = 1.0001;
                            }
                            else
                            {
                                changeSamplingRateInTerm = 0.9999;
                            }
                            samplingRate = (defaultSamplingRate / changeSamplingRateInTerm);
                            deltaSR = samplingRate - defaultSamplingRate; //Hz

                            // Worked case: default rate 102.4e6, true tone 1034e6 seen as raw
                            // 10e6. The rate drops to 102389761, so deltaSR is −10239 and safSR is
                            // 0.99·5119.5 = 5068.3. The alias moves to about 10102390, so
                            // deltaFreq is +102390. 102390/5068.3 = 20.2 gives factor 20, and the
                            // opposite signs select addition: 20·51.2e6 + 10e6 = 1034e6.
                            double diffSamplingRate = Math.Abs(deltaSR) / 2;
                            // The 0.99 shrinks the divisor so that an exact shift gives a quotient
                            // slightly above the integer, and truncation keeps that integer;
                            // without it, 19.999 would truncate to 19.
                            double safSR = 0.99 * diffSamplingRate;
                            updateSamplingRate(samplingRate);
                            double newFreqRaw = measureFrequency.getRawFrequency(data11);
                            double deltaFreq = (newFreqRaw) - (rawFrequency);
                            // If either reading failed (≤ 1), the previous factor and direction
                            // are kept.
                            if (newFreqRaw > 1 && rawFrequency > 1)
                            {
                                ch1OverSamplingFactor = Math.Abs((int)(deltaFreq / safSR));
                                if ((deltaSR > 0 && deltaFreq < 0) || (deltaSR < 0 && deltaFreq > 0))
                                {
                                    ch1MustAddForOverSampling = true;
                                }
                                else
                                {
                                    ch1MustAddForOverSampling = false;
                                }
                            }
                            // Restores the default rate and reads a capture at it before the
                            // result is combined, so Nyquist here belongs to the default rate.
                            resetSamplingRateToDefault();
                            ch1Frequencyadjustment = ch1OverSamplingFactor * Nyquist;
                            previousCh1Freq = rawFrequency;
                        }
                    }

                }

                // Narrow pulses bypass the zone correction.
                if (ch1OverSamplingFactor == 0 || measureFrequency.narrowPulse == true)
                {
                    ch1Frequency = rawFrequency;
                }
                else if (ch1MustAddForOverSampling == true)
                {
                    ch1Frequency = ch1Frequencyadjustment + rawFrequency;
                }
                else
                {
                    ch1Frequency = ch1Frequencyadjustment - rawFrequency;
                }
            }

            ch1NarrowPulse = measureFrequency.narrowPulse;

            // Above 300 kHz at fast timebases, if samples per period times 1000 is within 0.01 of
            // an integer n, then n samples span exactly 1000 periods. For example, 102.4e6/1.024e6
            // = 100 sets ch1ReconstructionFault, which forces a rate switch on the next stable
            // reading.
            if (ch1Frequency > 300000 && Oscilloscope.timeDiv < 500)
            {
                double nextMemLoc = SignalGenerator.samplingRate / rawFrequency;
                double hn = 1000 * nextMemLoc;
                double diff = Math.Abs(hn - (int)Math.Round(hn));
                if (diff < 0.01)
                {
                    ch1ReconstructionFault = true;
                }
            }

            // Values above 1.5e9, or not positive, are treated as not found.
            if (ch1Frequency > 1.5e9 || ch1Frequency <= 0)
            {
                ch1CanNotFindFrequency = true;
                ch1Frequency = 1;
            }

            ch1Period = 1 / ch1Frequency;

        }

        /// <summary>
        /// Channel-2 version of the same measurement, on data22. Its rate switches toggle between
        /// initialSamplingRate and upperSamplingRate rather than the alternates. The near-Nyquist
        /// switch is skipped in TDR mode, and the sampling-phase check starts at 30 kHz instead of
        /// 300 kHz.
        /// </summary>
        private static void getCh2Frequecy()
        {
            chDiv = Oscilloscope.ch2VDivIndex;

            double rawFrequency = measureFrequency.getRawFrequency(SignalGenerator.data22);

            if (noise == true)
            {
                ch2Noise = true;
            }

            ch2CanNotFindFrequency = false;
            if (Oscilloscope.timeDiv > 200)
            {
                ch2OverSamplingFactor = 0;
            }

            if (canNotFindFrequencyByThisMethod == true || rawFrequency == 1)
            {
                ch2CanNotFindFrequency = true;
                ch2Frequency = 1;
                previousCh2Freq = ch2Frequency;
                ch2OverSamplingFactor = 0;
                ch2FrequencyIsGoodCount = 0;
            }
            else
            {
                ch2FrequencyIsGoodCount++;
                if (ch2FrequencyIsGoodCount > numberOfTimesfreqMustBeGood)
                {
                    ch2FrequencyIsGoodCount = numberOfTimesfreqMustBeGood;
                }
                if (ch2FrequencyIsGoodCount == numberOfTimesfreqMustBeGood && Oscilloscope.timeDiv < 500 && Menu.TDR == false)
                {
                    //the following is the 300000 limitation
                    if (Nyquist - rawFrequency < nearEdgeFrequencyLimit || changeFrequencyIsRequiedDueToMemoryReachingTheEnd == true || ch2ReconstructionFault == true)
                    {
                        changeFrequencyIsRequiedDueToMemoryReachingTheEnd = false;

                        // When samplingRate is neither base rate (for example 105e6 after a
                        // multiple-peak jump), this switches to initialSamplingRate.
                        if (samplingRate == initialSamplingRate)
                        {
                            samplingRate = upperSamplingRate;
                        }
                        else
                        {
                            samplingRate = initialSamplingRate;
                        }
                        defaultSamplingRate = samplingRate;

                        updateSamplingRate(samplingRate);
                        rawFrequency = measureFrequency.getRawFrequency(data22);

                        ch2ReconstructionFault = false;
                    }
                }

                double deltaSR = 0;
                double changeInTheFreq = rawFrequency - previousCh2Freq;
                //the following is not executed in TDR mode and is important for supporting the TDR and being able to oversample the data to get 10ps time resolution
                if (Oscilloscope.timeDiv < 500 && measureFrequency.narrowPulse == false)
                {
                    if (Math.Abs(changeInTheFreq) > frequencyChangeLimitForOversamplingTesting || previousTimediv > 200)
                    {
                        if (Menu.TDR == false)
                        {
                            if (rawFrequency < nearEdgeFrequencyLimit)
                            {
                                if (samplingRate == initialSamplingRate)
                                {
                                    samplingRate = upperSamplingRate;
                                }
                                else
                                {
                                    samplingRate = initialSamplingRate;
                                }
                                defaultSamplingRate = samplingRate;

                                updateSamplingRate(samplingRate);
                                rawFrequency = measureFrequency.getRawFrequency(data22);
                            }


                            double changeSamplingRateInTerm;
                            if (rawFrequency < (Nyquist / 2))
                            {
                                changeSamplingRateInTerm = 1.0001;
                            }
                            else
                            {
                                changeSamplingRateInTerm = 0.9999;
                            }
                            samplingRate = (defaultSamplingRate / changeSamplingRateInTerm);
                            deltaSR = samplingRate - defaultSamplingRate; //Hz

                            double diffSamplingRate = Math.Abs(deltaSR) / 2;
                            double safSR = 0.99 * diffSamplingRate;
                            // Same zone inference as channel 1, measured on data22.
                            updateSamplingRate(samplingRate);
                            double newFreqRaw = measureFrequency.getRawFrequency(data22);
                            double deltaFreq = (newFreqRaw) - (rawFrequency);
                            if (newFreqRaw > 1 && rawFrequency > 1)
                            {
                                ch2OverSamplingFactor = Math.Abs((int)(deltaFreq / safSR));
                                if ((deltaSR > 0 && deltaFreq < 0) || (deltaSR < 0 && deltaFreq > 0))
                                {
                                    ch2MustAddForOverSampling = true;
                                }
                                else
                                {
                                    ch2MustAddForOverSampling = false;
                                }
                            }
                            resetSamplingRateToDefault();
                            ch2Frequencyadjustment = ch2OverSamplingFactor * Nyquist;
                            previousCh2Freq = rawFrequency;
                        }
                    }

                }

                if (ch2OverSamplingFactor == 0 || measureFrequency.narrowPulse == true)
                {
                    ch2Frequency = rawFrequency;
                }
                else if (ch2MustAddForOverSampling == true)
                {
                    ch2Frequency = ch2Frequencyadjustment + rawFrequency;
                }
                else
                {
                    ch2Frequency = ch2Frequencyadjustment - rawFrequency;
                }
            }

            ch2NarrowPulse = measureFrequency.narrowPulse;

            if (ch2Frequency > 30000 && Oscilloscope.timeDiv < 500)
            {
                double nextMemLoc = SignalGenerator.samplingRate / rawFrequency;
                double hn = 1000 * nextMemLoc;
                double diff = Math.Abs(hn - (int)Math.Round(hn));
                if (diff < 0.01)
                {
                    ch2ReconstructionFault = true;
                }
            }

            if (ch2Frequency > 1.5e9 || ch2Frequency <= 0)
            {
                ch2CanNotFindFrequency = true;
                ch2Frequency = 1;
            }

            ch2Period = 1 / ch2Frequency;
        }

        /// <summary>
        /// Sets the sample index that anchors the display. Hardware-trigger and Atmel triggered
        /// modes add pretriggerSize, a pipeline constant and calculateTriggerIndex's offset.
        /// Software channel triggers add that offset to a crossing found in data11 or data22 and
        /// clamp the result to 0…471859. Any other trigIndex that reaches the software branch
        /// anchors each channel separately. Counting through Scope.triggerCounter is gated by
        /// trigCountHasBeenIncremented.
        /// </summary>
        public static void getTriggerIndex()
        {
            if (Oscilloscope.doNotUseTriggering == true)
            {
                SignalGenerator.triggerMemoryIndex = 0;
                SignalGenerator.triggerMemoryIndex1 = 0;
                SignalGenerator.triggerMemoryIndex2 = 0;
            }
            else
            {//this is added for the WIn App
                int hardwareTriggerIndex = 0;
                // Auto trigger counts one trigger per transfer, wherever the index lands.
                if (Oscilloscope.autoTrigger == true)
                {
                    if (trigCountHasBeenIncremented == false)
                    {
                        Scope.triggerCounter++;
                        trigCountHasBeenIncremented = true;
                    }
                }
                if (Oscilloscope.trigIndex == 0)
                {
                    SignalGenerator.numberOfPipeLineDelayForData = 10;
                    hardwareTriggerIndex = calculateTriggerIndex.getIndex(1e-13);
                    // Example: a hardware offset of 250 gives 65536 + 10 + 250 = 65796.
                    SignalGenerator.triggerMemoryIndex = SignalGenerator.pretriggerSize + SignalGenerator.numberOfPipeLineDelayForData + hardwareTriggerIndex;
                }
                //following is for the atmel
                else if (Menu.Atmel == true && Oscilloscope.trigIndex != 3 && (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true))
                {
                    // Atmel triggered captures use a pipeline constant of −4 instead of 10, and
                    // the field keeps −4 until the next hardware-trigger call.
                    SignalGenerator.numberOfPipeLineDelayForData = -4;
                    hardwareTriggerIndex = calculateTriggerIndex.getIndex(1e-13);
                    SignalGenerator.triggerMemoryIndex = SignalGenerator.pretriggerSize + SignalGenerator.numberOfPipeLineDelayForData + hardwareTriggerIndex;
                }
                else
                {
                    int numberOfMemoryCountsPassedBeforeTheTrigger = 0;
                    int triggerIndexToSet = 0;
                    if (Oscilloscope.trigIndex == 1)
                    {
                        narrowPulse = ch1NarrowPulse;

                        // Under 30 kHz the offset is computed with a 1e-13 period instead of the
                        // channel period.
                        if (ch1Frequency < interpolationThresholdfreq)
                        {
                            numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(1e-13);
                        }
                        else
                        {
                            numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch1Period);
                        }

                        // Normal trigger under 500 kHz, or a slow timebase, uses the level search
                        // with the offset; otherwise the period-based search is used.
                        if ((Oscilloscope.normalTrigger == true && ch1Frequency < 500000) || Oscilloscope.timeDiv > 200)
                        {
                            internalTriggerIndex = getNormalTriggerIndex.getIndex(SignalGenerator.data11, numberOfMemoryCountsPassedBeforeTheTrigger);
                        }
                        else
                        {
                            internalTriggerIndex = findTriggerIndex.getIndex(SignalGenerator.data11, ch1Period, 1);
                        }

                        triggerIndexToSet = internalTriggerIndex + numberOfMemoryCountsPassedBeforeTheTrigger;
                        // Clamped to 0.9·memorySize = 471859 (truncated from 471859.2) or to 0.
                        // Either clamp clears isThereTigger, which makes getData hold the frame
                        // and leaves triggerMemoryIndex at its earlier value.
                        if (triggerIndexToSet > 0.9 * memorySize)
                        {
                            triggerIndexToSet = (int)(0.9 * memorySize);
                            isThereTigger = false;
                        }
                        if (triggerIndexToSet < 0)
                        {
                            triggerIndexToSet = 0;
                            isThereTigger = false;
                        }
                        // In single mode a trigger is counted only while Scope.enableTriggerCount
                        // is set, and counting clears it, so one arming yields one count. The
                        // mouse offsets reset once a trigger lands, and the method returns.
                        if (isThereTigger == true)
                        {
                            if (trigCountHasBeenIncremented == false)
                            {
                                if (Oscilloscope.singleTrigger == true)
                                {
                                    if (Scope.enableTriggerCount == true)
                                    {
                                        Scope.triggerCounter++;
                                        Scope.enableTriggerCount = false;
                                    }
                                }
                                else
                                {
                                    Scope.triggerCounter++;
                                }
                                trigCountHasBeenIncremented = true;
                            }
                            SignalGenerator.triggerMemoryIndex = triggerIndexToSet;
                            OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
                            OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
                            return;
                        }

                    }
                    else if (Oscilloscope.trigIndex == 2)
                    {
                        // Channel-2 trigger, identical to channel 1 but using data22 and channel
                        // 2's frequency and period.
                        narrowPulse = ch2NarrowPulse;

                        if (ch2Frequency < interpolationThresholdfreq)
                        {
                            numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(1e-13);
                        }
                        else
                        {
                            numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch2Period);
                        }

                        if ((Oscilloscope.normalTrigger == true && ch2Frequency < 500000) || Oscilloscope.timeDiv > 200)
                        {
                            internalTriggerIndex = getNormalTriggerIndex.getIndex(SignalGenerator.data22, numberOfMemoryCountsPassedBeforeTheTrigger);
                        }
                        else
                        {
                            internalTriggerIndex = findTriggerIndex.getIndex(SignalGenerator.data22, ch2Period, 1);
                        }

                        triggerIndexToSet = internalTriggerIndex + numberOfMemoryCountsPassedBeforeTheTrigger;
                        if (triggerIndexToSet > 0.9 * memorySize)
                        {
                            triggerIndexToSet = (int)(0.9 * memorySize);
                            isThereTigger = false;
                        }
                        if (triggerIndexToSet < 0)
                        {
                            triggerIndexToSet = 0;
                            isThereTigger = false;
                        }
                        if (isThereTigger == true)
                        {
                            if (trigCountHasBeenIncremented == false)
                            {
                                if (Oscilloscope.singleTrigger == true)
                                {
                                    if (Scope.enableTriggerCount == true)
                                    {
                                        Scope.triggerCounter++;
                                        Scope.enableTriggerCount = false;
                                    }
                                }
                                else
                                {
                                    Scope.triggerCounter++;
                                }
                                trigCountHasBeenIncremented = true;
                            }
                            SignalGenerator.triggerMemoryIndex = triggerIndexToSet;
                            OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
                            OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
                            return;
                        }
                    }

                    else
                    {
                        // Both channels are anchored independently into triggerMemoryIndex1/2 with
                        // clamping; isThereTigger and the trigger count are left alone.
                        // narrowPulse is switched to each channel before its calls.
                        numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch1Period);
                        narrowPulse = ch1NarrowPulse;
                        internalTriggerIndex = findTriggerIndex.getIndex(SignalGenerator.data11, ch1Period, 1);
                        SignalGenerator.triggerMemoryIndex1 = internalTriggerIndex + numberOfMemoryCountsPassedBeforeTheTrigger;
                        if (SignalGenerator.triggerMemoryIndex1 > 0.9 * memorySize)
                        {
                            SignalGenerator.triggerMemoryIndex1 = (int)(0.9 * memorySize);
                        }
                        if (SignalGenerator.triggerMemoryIndex1 < 0)
                        {
                            SignalGenerator.triggerMemoryIndex1 = 0;
                        }

                        numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch2Period);
                        narrowPulse = ch2NarrowPulse;
                        internalTriggerIndex = findTriggerIndex.getIndex(SignalGenerator.data22, ch2Period, 2);
                        SignalGenerator.triggerMemoryIndex2 = internalTriggerIndex + numberOfMemoryCountsPassedBeforeTheTrigger;
                        if (SignalGenerator.triggerMemoryIndex2 > 0.9 * memorySize)
                        {
                            SignalGenerator.triggerMemoryIndex2 = (int)(0.9 * memorySize);
                        }
                        if (SignalGenerator.triggerMemoryIndex2 < 0)
                        {
                            SignalGenerator.triggerMemoryIndex2 = 0;
                        }


                    }

                }
            }
        }

        /// <summary>
        /// Repeats the channel trigger search only to decide whether to increment
        /// Scope.triggerCounter; it never moves triggerMemoryIndex. For trigIndex other than 1 or 2
        /// both parts stay 0, giving index 0. It reads trigCountHasBeenIncremented but does not
        /// raise it.
        /// </summary>
        public static void getTriggerCountForTheSoftwareSingleTrigger()
        {
            // This local hides the static internalTriggerIndex, so the field keeps the value
            // getTriggerIndex left.
            int internalTriggerIndex = 0;
            int numberOfMemoryCountsPassedBeforeTheTrigger = 0;
            if (Oscilloscope.trigIndex == 1)
            {
                if (ch1Frequency < interpolationThresholdfreq)
                {
                    numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(1e-13);
                }
                else
                {
                    numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch1Period);
                }
                if ((Oscilloscope.normalTrigger == true && ch1Frequency < 500000) || Oscilloscope.timeDiv > 200)
                {
                    internalTriggerIndex = getNormalTriggerIndex.getIndex(SignalGenerator.data11, numberOfMemoryCountsPassedBeforeTheTrigger);
                }
                else
                {
                    internalTriggerIndex = findTriggerIndex.getIndex(SignalGenerator.data11, ch1Period, 1);
                }
            }
            else if (Oscilloscope.trigIndex == 2)
            {
                if (ch2Frequency < interpolationThresholdfreq)
                {
                    numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(1e-13);
                }
                else
                {
                    numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch2Period);
                }
                if ((Oscilloscope.normalTrigger == true && ch2Frequency < 500000) || Oscilloscope.timeDiv > 200)
                {
                    internalTriggerIndex = getNormalTriggerIndex.getIndex(SignalGenerator.data22, numberOfMemoryCountsPassedBeforeTheTrigger);
                }
                else
                {
                    internalTriggerIndex = findTriggerIndex.getIndex(SignalGenerator.data22, ch2Period, 1);
                }
            }

            int triggerIndexToSet = internalTriggerIndex + numberOfMemoryCountsPassedBeforeTheTrigger;

            if (triggerIndexToSet > 0.9 * memorySize)
            {
                triggerIndexToSet = (int)(0.9 * memorySize);
                isThereTigger = false;
            }
            if (triggerIndexToSet < 0)
            {
                triggerIndexToSet = 0;
                isThereTigger = false;
            }

            if (isThereTigger == true)
            {
                if (trigCountHasBeenIncremented == false)
                {
                    if (Oscilloscope.singleTrigger == true)
                    {
                        if (Scope.enableTriggerCount == true)
                        {
                            Scope.triggerCounter++;
                            Scope.enableTriggerCount = false;
                        }
                    }
                    else
                    {
                        Scope.triggerCounter++;
                    }
                }

            }
        }

        //added for win 32 app

        private static void transferData()
        {

            // Each attempt starts with USBRecieveHasFailed false; on failure it is raised only in
            // high-speed mode.
            USBRecieveHasFailed = false;

            // One receive from USBDevice. On success the interleaved block is unpacked into
            // data11/data22 (and data33/data44 for 2 MB transfers), hardware triggers are counted,
            // and the pretrigger block is rotated into time order. sendSampleRate and
            // updateSamplingRate rely on it to refresh the buffers after retuning.
            bool recieveIsSuccesful = USBDevice.receive();
            if (recieveIsSuccesful == false)
            {
                if (Menu.logic == true || Menu.mixed == true)
                {
                    // Logic and mixed modes zero the capture buffers once per reset request, then
                    // clear the request flags.
                    if (LogicAnalyzer.resetData == true || mixedSignal.resetData == true)
                    {
                        for (int i = 0; i < memorySize; i++)
                        {
                            data11[i] = 0;
                            data22[i] = 0;
                        }

                        if (calibrate.twoMByteDataTransfer == true)
                        {
                            for (int i = 0; i < memorySize; i++)
                            {
                                data33[i] = 0;
                                data44[i] = 0;
                            }
                        }

                        LogicAnalyzer.resetData = false;
                        mixedSignal.resetData = false;
                    }
                }
                numberOfRecieveFailures++;
                // From the second consecutive failure on, setScope is reissued on every failure
                // when not in high-speed mode and either no normal-trigger command is pending or
                // no scope, logic, mixed or TDR view is active.
                if (numberOfRecieveFailures > 1)
                {
                    if (Oscilloscope.normalTriggerCommandIsSent == false || (Menu.scope == false && Menu.logic == false && Menu.mixed == false && Menu.TDR == false))
                    {
                        if (USBDevice.highSpeedTransferMode == false)
                        {
                            USBDevice.setScope();
                        }
                    }
                }
                if (USBDevice.highSpeedTransferMode == true)
                {
                    USBRecieveHasFailed = true;
                }
            }

            else
            {
                dataTranferCounter++;

                // A new frame re-arms the trigger count for getTriggerIndex.
                trigCountHasBeenIncremented = false;

                // Atmel or hardware-trigger (trigIndex 0) frames count a trigger here, once per
                // arming in single mode via enableTriggerCount, and raising the flag stops
                // getTriggerIndex from counting again.
                if (Menu.Atmel == true)
                {
                    if (Oscilloscope.singleTrigger == true)
                    {
                        if (Scope.enableTriggerCount == true)
                        {
                            Scope.triggerCounter++;
                            Scope.enableTriggerCount = false;
                        }
                    }
                    else
                    {
                        Scope.triggerCounter++;
                    }
                    trigCountHasBeenIncremented = true;
                }
                else if (Oscilloscope.trigIndex == 0)
                {
                    if (Oscilloscope.singleTrigger == true)
                    {
                        if (Scope.enableTriggerCount == true)
                        {
                            Scope.triggerCounter++;
                            Scope.enableTriggerCount = false;
                        }
                    }
                    else
                    {
                        Scope.triggerCounter++;
                    }
                    trigCountHasBeenIncremented = true;
                }

                // Without a hold, the external capture flag is cleared so new data is unpacked.
                if (holdData == false)
                {
                    externalSignleTriggerDataIsCaputured = false;
                }

                // A set firstGoThroughAfterSend skips unpacking for this one receive; the flag is
                // cleared at the end either way.
                if (firstGoThroughAfterSend == false)
                {
                    // A captured external single frame is kept in scope-type views; other views
                    // always unpack.
                    if (externalSignleTriggerDataIsCaputured == false || (Menu.scope == false && Menu.logic == false && Menu.mixed == false && Menu.TDR == false))
                    {
                        for (int i = 0; i < memorySize; i++)
                        {
                            int j = 2 * i;
                            data11[i] = USBDevice.dataIn[j + 1];
                            data22[i] = USBDevice.dataIn[j];
                        }

                        if (calibrate.twoMByteDataTransfer == true)
                        {
                            // Second half of the transfer: pairs memorySize…2·memorySize − 1 go to
                            // data33/data44, so dataIn must hold 4·memorySize bytes in this mode.
                            for (int i = memorySize; i < 2 * memorySize; i++)
                            {
                                int j = 2 * i;
                                int k = i - memorySize;
                                data33[k] = USBDevice.dataIn[j + 1];
                                data44[k] = USBDevice.dataIn[j];
                            }
                        }
                    }


                    // While a hold persists under a sent normal-trigger command, the current
                    // buffers count as the captured external frame from the next receive on.
                    if (holdData == true && Oscilloscope.normalTriggerCommandIsSent == true)
                    {
                        externalSignleTriggerDataIsCaputured = true;
                    }

                    //to resolve a bug
                    if (Menu.scope == true || Menu.TDR == true || Menu.freqPhase == true)
                        {

                    if (demo == false)
                    {
                        if (Menu.ACcoupled1GHzVRange50Ohms == false)
                        {
                            // The rotation applies to hardware-trigger frames and Atmel triggered
                            // frames, outside demo mode and outside the AC-coupled 1 GHz range.
                            if (Oscilloscope.trigIndex == 0 || (Menu.Atmel == true && Oscilloscope.trigIndex != 3 && (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)))
                            {

                                //this is added for the WIn App
                                int triggerLocationHighPart = 0;
                                if (Menu.Atmel == true)
                                {
                                    int input1 = data11[memorySize - 3]; //back six bits of data
                                    int upperBits = input1 >> 6;
                                    triggerLocationHighPart = upperBits * 256 * 256;
                                }

                                theMemoryLocationAtWhichTheTriggerOccurs = triggerLocationHighPart + USBDevice.dataIn[2 * memorySize - 1] * 256 + USBDevice.dataIn[2 * memorySize - 2];

                                // The demo calibration setup pins the trigger location at 0, so
                                // the rotated block starts from sample 1.
                                if (calibrationWindow.setUpIsForDemo == true)
                                {
                                    theMemoryLocationAtWhichTheTriggerOccurs = 0;
                                }

                                // The rotation is skipped while a hold continues from the previous
                                // frame, so an already ordered block is not rotated again.
                                if (PreviousHoldData == false || holdData == false)
                                {
                                    //download the data
                                    for (int i = 0; i < pretriggerSize; i++)
                                    {
                                        data1Temp[i] = data11[i];
                                        data2Temp[i] = data22[i];
                                    }
                                    for (int i = 0; i < pretriggerSize; i++)
                                    {
                                        int z = (theMemoryLocationAtWhichTheTriggerOccurs + i + 1) % pretriggerSize;
                                        data11[i] = data1Temp[z];
                                        data22[i] = data2Temp[z];
                                    }
                                }

                                // PreviousHoldData is updated only on this path.
                                SignalGenerator.PreviousHoldData = holdData;
                            }
                        } //if (Menu.ACcoupled1GHzVRange50Ohms == false)
                        // The failure count is reset only on the scope-type, non-demo path.
                        numberOfRecieveFailures = 0;
                    }
                        }

                    // Logic analyzer and MSO saving is enabled after every frame that passes the
                    // first-receive check.
                    LogicAnalyzer.dataLogicAnalyzerSavingCanBeDoneNow = true;
                    MSO.dataMSOSavingCanBeDoneNow = true;
                } //if (firstGoThroughAfterSend == false)
                firstGoThroughAfterSend = false;
            }
        }

        //this is added for the WIn32

        public static void getData()
        {
            // Recomputes holdData on every call. Single trigger holds under hardware or Atmel
            // triggering, or under software triggering when no trigger was found or the capture is
            // already done. Normal trigger holds under software triggering only when no trigger
            // was found.
            holdData = false;
            if (Oscilloscope.singleTrigger)
            {
                if (Oscilloscope.trigIndex != 0 && !Menu.Atmel) //this is for atmel
                {
                    if (isThereTigger == false || internalSignleTriggerDataIsCaputured == true)
                    {
                        holdData = true;
                        heldDataNeedsToBeSaved = true;
                    }
                }
                else
                {
                    holdData = true;
                    heldDataNeedsToBeSaved = true;
                }
            }
            else
            {
                // Leaving single mode clears the software capture flag.
                internalSignleTriggerDataIsCaputured = false;
                if (Oscilloscope.normalTrigger)
                {
                    if (Oscilloscope.trigIndex != 0 && !Menu.Atmel)
                    {
                        if (isThereTigger == false)
                        {
                            holdData = true;
                            heldDataNeedsToBeSaved = true;
                        }
                    }
                }
            }

            // Without a hold on non-Atmel hardware, the snapshot flags are cleared so the next
            // hold takes a fresh snapshot in getHold.
            if (Menu.Atmel == false)
            {
                if (holdData == false)
                {
                    previousHeldDataNeedsToBeSaved = false;
                    heldDataNeedsToBeSaved = false;
                }
            }
            // Ranges are recorded only while live, so getHold can scale held data by old range /
            // current range.
            if (holdData == false)
            {
                ch1VRangeBeforeHold = Oscilloscope.ch1RangeInVolts;
                ch2VRangeBeforeHold = Oscilloscope.ch2RangeInVolts;
            }


            // Atmel triggered frames are copied unconditionally.
            if (Menu.Atmel && (Oscilloscope.singleTrigger || Oscilloscope.normalTrigger))
            {
                for (int i = 0; i < memorySize; i++)
                {
                    data1[i] = data11[i];
                    data2[i] = data22[i];
                }

            }
            else
            {
                // Copies only when live or for hardware triggers. A software single capture is
                // marked done on this copy, so the next call holds.
                if (holdData == false || (Oscilloscope.trigIndex == 0))
                {
                    if (Oscilloscope.singleTrigger)
                    {
                        internalSignleTriggerDataIsCaputured = true;
                    }
                    if (SpectrumAnalyzer.highRes == true)
                    {
                        // High resolution packs channel 1 as the high byte and channel 2 as the
                        // low byte into data; data1/data2 are not refreshed in this mode.
                        for (int i = 0; i < memorySize; i++)
                        {
                            data[i] = data11[i] * 256 + data22[i];
                        }
                    }


                    else
                    {
                        for (int i = 0; i < memorySize; i++)
                        {
                            data1[i] = data11[i];
                            data2[i] = data22[i];
                        }
                        if (calibrate.twoMByteDataTransfer == true)
                        {
                            for (int i = 0; i < memorySize; i++)
                            {
                                data3[i] = data33[i];
                                data4[i] = data44[i];
                            }
                        }
                    }
                }
            }

            dataIsGood = true;
            // The first 4 frames (1 when timeDiv is above 5000) are marked not good. The counter
            // is not reset here, so later frames pass.
            int dataCapturedNumberUptoNow = 4;
            if (Oscilloscope.timeDiv > 5000)
            {
                dataCapturedNumberUptoNow = 1;
            }
            if (numberOfWaitsBeforeUpdatingThePlots < dataCapturedNumberUptoNow)
            {
                numberOfWaitsBeforeUpdatingThePlots++;
                dataIsGood = false;
            }
            else
            {
                dataIsGood = true;
            }

        }

        /// <summary>
        /// Reprograms the rate from the samplingRate field, so assign it before calling, then
        /// performs two more transfers. On return, data11/data22 hold the third capture read since
        /// the new tuning word was sent.
        /// </summary>
        public static void updateSamplingRate(double freq)
        {
            SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);

            SignalGenerator.transferData(); SignalGenerator.transferData();
        }

        /// <summary>
        /// Returns to defaultSamplingRate, retunes (one transfer) and reads one more capture,
        /// leaving data11/data22 captured at the default rate.
        /// </summary>
        public static void resetSamplingRateToDefault()
        {
            samplingRate = defaultSamplingRate;
            SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);
            SignalGenerator.transferData();
        }

        /// <summary>
        /// Scans held 8-bit data for a level crossing between samples startPoint apart, where
        /// startPoint = 1 + 100/(timeDiv/2000), truncated; timeDiv 1000 gives 201. The scan runs
        /// from startPoint − stopPoint (not below 0) up to memorySize minus (memorySize/2 +
        /// stopPoint, plus memorySize/5 at timeDiv 1e8). It returns the first index found, or 0 if
        /// none, and sets isThereTigger true in both cases.
        /// </summary>
        private static int getTriggerIndexForTheHeldData(byte[] data, double frequency, int stopPoint)
        {
            double period = Oscilloscope.timeDiv / 2000.0;
            double limitedperiod = Oscilloscope.timeDiv;


            int trigIndex = 0;
            SignalGenerator.isThereTigger = true;

            int startPoint = (int)(1 + 100 / period);
            int numberOfPointsUUsedForCurrentTrigger = startPoint - stopPoint;

            if (numberOfPointsUUsedForCurrentTrigger < 0)
            {
                numberOfPointsUUsedForCurrentTrigger = 0;
            }

            int howManyMoreDataToKeepInTheMemory = memorySize / 2;

            if (Oscilloscope.timeDiv == 1e8)
            {
                howManyMoreDataToKeepInTheMemory = howManyMoreDataToKeepInTheMemory + memorySize / 5;
            }

            // Example: stopPoint 1000 keeps 262144 + 1000 samples in reserve, so the scan stops
            // before index 261144.
            howManyMoreDataToKeepInTheMemory = howManyMoreDataToKeepInTheMemory + stopPoint;

            if (howManyMoreDataToKeepInTheMemory < 0)
            {
                howManyMoreDataToKeepInTheMemory = 0;
            }

            for (int i = numberOfPointsUUsedForCurrentTrigger; i < (memorySize - howManyMoreDataToKeepInTheMemory); i++)
            {
                // Near the start, the earlier sample clamps to index 0.
                int j = i - startPoint;
                if (j < 0)
                {
                    j = 0;
                }
                if (Oscilloscope.risingTrig == true)
                {
                    // Both comparisons are strict, so samples equal to trigValue never form a
                    // crossing.
                    if (data[i] > trigValue && data[j] < trigValue)
                    {
                        trigIndex = i;

                        break;
                    }
                }
                else
                {
                    if (data[i] < trigValue && data[j] > trigValue)
                    {
                        trigIndex = i;
                        break;
                    }
                }
            }

            return trigIndex;
        }
        //for data

        private static void getHold()
        {
            //preserve the data if the memory is not changed

            if (heldDataNeedsToBeSaved == true && previousHeldDataNeedsToBeSaved == false)
            {
                // The snapshot is taken once per hold, on the first call after getData raises
                // heldDataNeedsToBeSaved; later calls rebuild from it.
                for (int i = 0; i < memorySize; i++)
                {
                    SignalGenerator.memorizedData1[i] = SignalGenerator.data1[i];
                    SignalGenerator.memorizedData2[i] = SignalGenerator.data2[i];
                }
                previousHeldDataNeedsToBeSaved = true;
            }


            // Re-anchors the held trace on the selected channel using the held-data search. That
            // search always sets isThereTigger, so the anchor is updated for channels 1 and 2.
            if (Oscilloscope.trigIndex == 1)
            {
                int numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch1Period);
                internalTriggerIndex = getTriggerIndexForTheHeldData(SignalGenerator.data1, SignalGenerator.ch1Frequency, numberOfMemoryCountsPassedBeforeTheTrigger);
                int triggerIndexToSet = internalTriggerIndex + numberOfMemoryCountsPassedBeforeTheTrigger;
                if (triggerIndexToSet > 0.9 * memorySize)
                {
                    triggerIndexToSet = (int)(0.9 * memorySize);
                }
                if (triggerIndexToSet < 0)
                {
                    triggerIndexToSet = 0;
                }

                if (isThereTigger == true)
                {
                    SignalGenerator.triggerMemoryIndex = triggerIndexToSet;
                }
            }


            else if (Oscilloscope.trigIndex == 2)
            {
                int numberOfMemoryCountsPassedBeforeTheTrigger = calculateTriggerIndex.getIndex(ch2Period);
                internalTriggerIndex = getTriggerIndexForTheHeldData(SignalGenerator.data2, SignalGenerator.ch2Frequency, numberOfMemoryCountsPassedBeforeTheTrigger);

                int triggerIndexToSet = internalTriggerIndex + numberOfMemoryCountsPassedBeforeTheTrigger;
                if (triggerIndexToSet > 0.9 * memorySize)
                {
                    triggerIndexToSet = (int)(0.9 * memorySize);
                }
                if (triggerIndexToSet < 0)
                {
                    triggerIndexToSet = 0;
                }

                if (isThereTigger == true)
                {
                    SignalGenerator.triggerMemoryIndex = triggerIndexToSet;
                }



            }


            if (Oscilloscope.ch1On == true)
            {
                // Rescales around bias by before-hold range / current range and clamps to 0…254.
                // With 2 V before and 1 V now, the factor is 2, so 150 → 172 and 200 → 272 → 254.
                // Because each call starts from memorizedData1, setting the range back restores
                // the original samples.
                double ch1ScaleChanger = ch1VRangeBeforeHold / Oscilloscope.ch1RangeInVolts;
                int[] och1data = new int[memorySize];
                for (int j = 0; j < memorySize; j++)
                {
                    och1data[j] = (int)(ch1ScaleChanger * (SignalGenerator.memorizedData1[j] - SignalGenerator.bias));
                    och1data[j] = och1data[j] + SignalGenerator.bias;
                    if (och1data[j] > 254)
                    {
                        och1data[j] = 254;
                    }
                    if (och1data[j] < 0)
                    {
                        och1data[j] = 0;
                    }
                }
                for (int j = 0; j < memorySize; j++)
                {
                    SignalGenerator.data1[j] = (byte)och1data[j];
                }

            }

            if (Oscilloscope.ch2On == true)
            {
                // Same rescaling for channel 2, built from memorizedData2.
                double ch2ScaleChanger = ch2VRangeBeforeHold / Oscilloscope.ch2RangeInVolts;
                int[] och2data = new int[memorySize];
                for (int j = 0; j < memorySize; j++)
                {
                    och2data[j] = (int)(ch2ScaleChanger * (SignalGenerator.memorizedData2[j] - SignalGenerator.bias));
                    och2data[j] = och2data[j] + SignalGenerator.bias;
                    if (och2data[j] > 254)
                    {
                        och2data[j] = 254;
                    }
                    if (och2data[j] < 0)
                    {
                        och2data[j] = 0;
                    }
                }
                for (int j = 0; j < memorySize; j++)
                {
                    SignalGenerator.data2[j] = (byte)och2data[j];
                }
            }
        }
    }
}
