/*
 * Acquires and prepares the two-channel sample stream for the oscilloscope, spectrum, logic and
 * data-recorder views, keeping it in shared static state that other screens read directly.
 * transferData pulls a frame from USBDevice, splits its interleaved bytes into per-channel buffers
 * and, for hardware-triggered captures, rotates the pre-trigger ring so it ends at the reported
 * trigger location. generateRegularData then measures each channel's frequency, probing for
 * aliasing by nudging the sampling rate, and locates the trigger; getData publishes the buffers or
 * freezes and rescales them while a hold is in effect. generateData ties these together and, in
 * logger mode, routes instead to a hardware-timed capture or a software-timed path that turns each
 * frame into one plotted point. A SignalGenerator instance must be constructed before these static
 * methods run, since the constructor allocates the buffers.
 */
using System;

using System.Windows.Interop;
using System.Windows;


namespace DorviVan
{
    public class SignalGenerator
    {

        /// <summary>
        /// Rolling logs of plotted screen rows written by the software-timed path at
        /// dataRecoderScrollDataCounter, which wraps at memorySize.
        /// </summary>
        public static int[] ch1Log;
        public static int[] ch2Log;

        /// <summary>
        /// data1 and data2 hold the channel 1 and 2 bytes that consumers read after a cycle: copied
        /// from data11/data22, gain-expanded from a hardware-timed frame, or rebuilt from the held
        /// snapshot; data3 and data4 take data33/data44 in the 32-channel logic configuration.
        /// </summary>
        public static byte[] data1;
        public static byte[] data2;
        public static byte[] data3;
        public static byte[] data4;
        /// <summary>
        /// Screen-row buffers of numData points filled by the software-timed path; each value is
        /// numData minus twice the frame average, so mid value 128 lands on row 256. The PreTig
        /// arrays are a ring indexed by pretrigDataCounter that keeps the latest points so they can
        /// be placed in front of a trigger.
        /// </summary>
        public static int[] ch1PreTigSignalToBePlotted, ch2PreTigSignalToBePlotted, ch1SignalToBePlotted, ch1MaxSignalToBePlotted, ch1MinSignalToBePlotted, ch1AverageSignalToBePlotted;
        public static int[] ch2SignalToBePlotted, ch2MaxSignalToBePlotted, ch2MinSignalToBePlotted, ch2AverageSignalToBePlotted, data;

        /// <summary>
        /// Snapshot of data1/data2 taken when a hold begins; getHold rescales from it on every
        /// pass, so repeated range changes do not compound rounding or clipping.
        /// </summary>
        private static int[] memorizedData1;
        private static int[] memorizedData2;
        private static int[] harmonicDivider;

        /// <summary>
        /// data1Temp/data2Temp are scratch copies for the pre-trigger rotation; data11 and data22
        /// are the raw channel 1 and 2 bytes of the latest accepted frame, and data33/data44 the
        /// second half of the frame in the 32-channel logic configuration.
        /// </summary>
        private static byte[] data1Temp, data2Temp, data11, data22, data33, data44;

        /// <summary>
        /// Hardware-reported trigger position inside the pre-trigger ring, read from the tail of
        /// the received frame.
        /// </summary>
        private static int theMemoryLocationAtWhichTheTriggerOccurs;
        /// <summary>
        /// Sums of the first divider samples of each channel in the software-timed path; comparing
        /// a sum with divider times a level is the same as comparing the average with that level.
        /// </summary>
        private static int sumCh1; private static int sumCh2;

        /// <summary>
        /// Counts receives modulo dataRecorder.timeIntervalMultiplier; only the receive where it
        /// equals the multiplier minus one yields a recorded or plotted point.
        /// </summary>
        private static long dataRecorderSamplingClockCounter = 0;

        public static bool narrowPulse = false, ch1NarrowPulse = false, ch2NarrowPulse = false;

        public static bool fault = false;
        private static double previousCheckFrequency = 0; private static bool previousFault = false;
        private static double ch1VRangeBeforeHold = 1, ch2VRangeBeforeHold = 1;

        /// <summary>
        /// Consecutive receive failures, shared by generateData and transferData; the second
        /// failure in a row re-sends the scope setup.
        /// </summary>
        private static int numberOfRecieveFailures = 0;
        private static int ch1OverSamplingFactor = 0, ch2OverSamplingFactor = 0;

        /// <summary>
        /// upperSamplingRate is the alternate rate the frequency routines toggle to, set in the
        /// constructor to initialSamplingRate plus 4.13 times nearEdgeFrequencyLimit.
        /// </summary>
        public static double originalSamplingRate; private static double upperSamplingRate;
        public static uint dataRecoderScrollDataCounter = 0;
        /// <summary>
        /// Consecutive good frequency readings a channel needs before the near-Nyquist and
        /// reconstruction checks may move the sampling rate; the per-channel counters saturate at
        /// this value.
        /// </summary>
        public static int numberOfTimesfreqMustBeGood = 20;
        public static int pretrigDataCounter = 0; private static int ch1FrequencyIsGoodCount = 0, ch2FrequencyIsGoodCount = 0;
        /// <summary>
        /// A raw reading within this distance below Nyquist, or below this value during an aliasing
        /// probe, makes the sampling rate toggle between the initial and upper rates.
        /// </summary>
        private static double nearEdgeFrequencyLimit = 300000;
        /// <summary>
        /// A raw reading must move more than frequencyChangeLimitForOversamplingTesting from the
        /// last probed value before the aliasing probe runs again; the adjustments hold the probe's
        /// folding factor times Nyquist, combined with later raw readings.
        /// </summary>
        private static double frequencyChangeLimitForOversamplingTesting = 15000, ch1Frequencyadjustment = 0, ch2Frequencyadjustment = 0;
        private static double halfNumDataIndex;
        private static int decimatedCh1Data = 0; private static int decimatedCh2Data = 0;
        /// <summary>
        /// Per-channel max, min and average of the sums in the software-timed path; average is the
        /// midpoint of min and max, not a mean of samples.
        /// </summary>
        private static int maxCh1 = 0; private static int minCh1 = 65280; private static int averageCh1 = 0;
        private static int maxCh2 = 0; private static int minCh2 = 65280; private static int averageCh2 = 0;
        private static int previousSumCh1 = 0; private static int previousSumCh2 = 0;
        /// <summary>
        /// holdData is decided by getData each cycle; PreviousHoldData lets transferData tell a new
        /// hold from a continuing one; the two save flags make getHold snapshot only once per hold.
        /// </summary>
        private static bool holdData = false, PreviousHoldData = false, heldDataNeedsToBeSaved = false, previousHeldDataNeedsToBeSaved = false;
        private static bool ch1MustAddForOverSampling = false, ch2MustAddForOverSampling = false;

        public static bool ch1CanNotFindFrequency = false, ch2CanNotFindFrequency = false;

        public static int dataCounter = 0; public static int internalTriggerIndex = 0;
        public static int numberOfWaitsBeforeUpdatingThePlots;
        public static bool slowTimeDivTriggerHasOccured = false;
        public static bool USBRecieveHasFailed = false;

        public static double samplingRate, samplingTime, Nyquist, initialSamplingRate, defaultSamplingRate;
        public static double ch1Frequency = 0, ch2Frequency = 0, maxFreq = 0, minFreq = 1000000000, chDiv;
        private static double previousCh1Freq = 0, previousCh2Freq = 0;
        public static double ch1Period = 1, ch2Period = 1;

        public static double preiviousSamplingRate = 0;

        /// <summary>
        /// memorySize is 524,288 samples per channel, numData 512 screen points, halfNumData 256
        /// and bias 128, the centre value that gain expansion, FFT offsets and held-trace rescaling
        /// work around.
        /// </summary>
        public static int memorySize = (int)Math.Pow(2, 19), numData = 512, halfNumData = numData / 2, bias = numData / 4;

        /// <summary>
        /// triggerMemoryIndex holds the trigger sample chosen by getTriggerIndex or getHold;
        /// triggerMemoryIndex1/2 are filled instead when trigIndex is neither 0, 1 nor 2.
        /// </summary>
        public static int triggerMemoryIndex = 0, triggerMemoryIndex1 = 0, triggerMemoryIndex2 = 0, memoryLastIndex = memorySize - 1;
        public static int trigValue = bias, trigValueA = bias;

        /// <summary>
        /// Length of the hardware pre-trigger ring, 65,536 words; on Atmel hardware every rotation
        /// and trigger offset uses four times this, 262,144.
        /// </summary>
        public static int upToThisMemoryLocationIsThePreTiggeringData = (int)Math.Pow(2, 16);

        public static bool changeFrequencyIsRequiedDueToMemoryReachingTheEnd = false;

        public static bool demo = false;

        public static bool internalSignleTriggerDataIsCaputured = false;
        public static bool externalSignleTriggerDataIsCaputured = false;
        public static bool firstGoThroughAfterSend = false;
        public static bool claibrationIsTalkingPlace = false;

        public static bool resetIsFinished = false;

        public static bool dataTransferIsSuccessful = true;
        public static bool canNotFindFrequency = false;
        public static bool canNotFindFrequencyByThisMethod = false, findingFineFrequency = false;
        public static bool calibrationIsBeingDone = false, isThereTigger = true;
        public static bool dataIsGood = true;

        public static bool ch1ReconstructionFault = false, ch2ReconstructionFault = false;
        public static bool noise = false, ch1Noise = false, ch2Noise = false;

        public static double indexShiftInTime = 0;

        public static int ch1MinValueIndex = 0, ch1MaxValueIndex = 0, ch2MinValueIndex = 0, ch2MaxValueIndex = 0;
        public static double ch1PeakToPeakValue = 0, ch1lMaxkvalue = 0, ch1MinValue = 0, ch1Slewrate = 0;
        public static double ch2PeakToPeakValue = 0, ch2lMaxkvalue = 0, ch2MinValue = 0, ch2Slewrate = 0;

        /// <summary>
        /// Cleared at the start of generateData and set at its end, so a reader can tell whether a
        /// frame is still being produced.
        /// </summary>
        public static bool dataHasBeenGenerated = true;
        public static int interpolationThresholdfreq = 30000;

        public static int ch1OnePointDataLogger;
        public static int ch2OnePointDataLogger;

        public static int dataCollectorPointCounter = 0;

        /// <summary>
        /// Allocates the shared buffers and sets the starting rates: 200,000 × 512 = 102,400,000
        /// for the original, initial, current and default rates, and 102,400,000 + 4.13 × 300,000 =
        /// 103,639,000 for the upper rate. Because the fields are static, each new instance
        /// replaces these buffers and rates for every user of the class.
        /// </summary>
        public SignalGenerator()
        {
            harmonicDivider = new int[10];

            ch1Log = new int[memorySize];
            ch2Log = new int[memorySize]; ;

            memorizedData1 = new int[memorySize];
            memorizedData2 = new int[memorySize];

            data1 = new byte[2 * memorySize];
            data2 = new byte[memorySize];

            data11 = new byte[memorySize];
            data22 = new byte[memorySize];
            data33 = new byte[memorySize];
            data44 = new byte[memorySize];

            data = new int[memorySize];

            ch1PreTigSignalToBePlotted = new int[numData];
            ch2PreTigSignalToBePlotted = new int[numData];

            ch1SignalToBePlotted = new int[numData];
            ch1MaxSignalToBePlotted = new int[numData];
            ch1MinSignalToBePlotted = new int[numData];
            ch1AverageSignalToBePlotted = new int[numData];

            ch2SignalToBePlotted = new int[numData];
            ch2MaxSignalToBePlotted = new int[numData];
            ch2MinSignalToBePlotted = new int[numData];
            ch2AverageSignalToBePlotted = new int[numData];

            data1Temp = new byte[memorySize];
            data2Temp = new byte[memorySize];

            originalSamplingRate = 200000 * numData;
            initialSamplingRate = originalSamplingRate;

            samplingRate = initialSamplingRate;
            defaultSamplingRate = initialSamplingRate;

            upperSamplingRate = initialSamplingRate + 4.13 * nearEdgeFrequencyLimit;

        }

        /// <summary>
        /// Sends the device start-up command sequence, programs the current sampling rate between
        /// the commands, and on Atmel hardware restores the pre-trigger length and reapplies the
        /// scope setup.
        /// </summary>
        public static void reset()
        {
            // Each send transmits the whole dataOut buffer, so bytes set for one command, such as
            // dataOut[1] = 0x01 here, carry over to the 0x03, 0x04 and 0x05 commands that follow
            // without being set again.
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x00;
            USBDevice.dataOut[3] = 0x33;
            USBDevice.send();

            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x08;
            USBDevice.dataOut[3] = 0x66;
            USBDevice.send();

            USBDevice.dataOut[0] = 0x03;
            USBDevice.dataOut[3] = 0x86;
            USBDevice.send();

            USBDevice.dataOut[0] = 0x04;
            USBDevice.dataOut[3] = 20;
            USBDevice.send();

            USBDevice.dataOut[0] = 0x05;
            USBDevice.dataOut[3] = 20;
            USBDevice.send();

            // dataOut[5] = 164 stays in the buffer for every later send unless something else
            // overwrites it.
            USBDevice.dataOut[1] = 0x02;
            USBDevice.dataOut[0] = 0x01;
            USBDevice.dataOut[3] = 24;
            USBDevice.dataOut[5] = 164;
            USBDevice.send();

            // Programs samplingRate and receives a frame through transferData; dataOut[1] is
            // switched back to 0x01 afterwards for the remaining commands.
            sendSampleRate(samplingRate);

            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x02;
            USBDevice.dataOut[3] = 0x08;
            USBDevice.send();

            USBDevice.dataOut[0] = 0x06;
            USBDevice.dataOut[3] = 0x10;
            USBDevice.send();

            // Set before the Atmel-specific steps, so a reader may see it true while those
            // commands are still being sent.
            resetIsFinished = true;


            if (Menu.Atmel == true)
            {
                // Restores the 65,536-word pre-trigger length that transferData and
                // getTriggerIndex multiply by four on this hardware.
                upToThisMemoryLocationIsThePreTiggeringData = (int)Math.Pow(2, 16);



                USBDevice.dataOut[0] = 0x03; USBDevice.dataOut[3] = 0x1F; USBDevice.send();

                // secondWordByteMSB is loaded with bias, 128, before setScope sends it.
                USBDevice.secondWordByteMSB = (byte)bias;

                USBDevice.setScope();
            }
        }

        /// <summary>
        /// Converts freq into a 32-bit tuning word, freq as a fraction of 480,000,000 scaled by
        /// 2^32, and sends it. At the starting 102,400,000 rate the word is 916,259,689 after
        /// truncation; the product stays within int range only while freq is below 240,000,000.
        /// Nyquist and samplingTime are refreshed from the samplingRate field, so callers set that
        /// field first.
        /// </summary>
        public static void sendSampleRate(double freq)
        {
            USBDevice.dataOut[1] = 0x02;
            USBDevice.dataOut[0] = 0x04;

            int freqCounting = (int)(Math.Pow(2, 32) * freq / 480000000);

            USBDevice.putTuningWord(freqCounting);

            USBDevice.send();

            Nyquist = samplingRate / 2;
            samplingTime = 1 / samplingRate;
            // Reads one frame right after the rate change; updateSamplingRate and
            // resetSamplingRateToDefault add further reads after this.
            transferData();

            preiviousSamplingRate = samplingRate;
        }

        /// <summary>
        /// Returns the first N channel 1 samples as signed values around bias for the spectrum
        /// view; N must not exceed memorySize. In high-resolution mode data holds channel 1 as the
        /// high byte and channel 2 as the low byte, so dividing by 256 gives channel 1 with a
        /// fraction: 33,344 becomes 130.25, then 2.25 after removing bias.
        /// </summary>
        public static double[] getFFTDataPointsCh1(int N)
        {
            double[] x = new double[N];
            for (int i = 0; i < N; i++)
            {
                if (SpectrumAnalyzer.highRes == true)
                {
                    x[i] = data[i] / 256.0 - bias;
                }
                else
                {
                    x[i] = data11[i] - bias;
                }
            }

            // Only volt-per-division indexes 0 and 1 scale the samples by the channel gain factor;
            // other ranges are returned as read.
            if ((Oscilloscope.ch1VDivIndex == 0) || (Oscilloscope.ch1VDivIndex == 1))
            {
                for (int i = 0; i < N; i++)
                {
                    x[i] = Oscilloscope.ch1GainFactor * x[i];
                }
            }

            return x;
        }

        /// <summary>
        /// Channel 2 counterpart of getFFTDataPointsCh1, always reading the data22 bytes, with no
        /// high-resolution branch.
        /// </summary>
        public static double[] getFFTDataPointsCh2(int N)
        {
            double[] x = new double[N];
            for (int i = 0; i < N; i++)
            {
                x[i] = data22[i] - bias;
            }

            if ((Oscilloscope.ch2VDivIndex == 0) || (Oscilloscope.ch2VDivIndex == 1))
            {
                for (int i = 0; i < N; i++)
                {
                    x[i] = Oscilloscope.ch2GainFactor * x[i];
                }
            }

            return x;
        }

        /// <summary>
        /// Runs one acquisition cycle, choosing between the scope path and the data-recorder path
        /// and setting dataHasBeenGenerated around the work.
        /// </summary>
        public static void generateData()
        {
            dataHasBeenGenerated = false;
            // Scope path: outside logger mode with hardware-based timing, a frame is captured,
            // analysed and published unless the scope or the spectrum analyzer is stopped.
            if ((Menu.logger == false) && (dataRecorder.hardwareBasedTiming == true))
            {
                if ((Oscilloscope.stop == false) && (SpectrumAnalyzer.SAstop == false))
                {
                    generateRegularData();
                    getData();
                }
            }
            else
            {

                // Recorder path: reads the frame directly with USBDevice.receive rather than
                // transferData, so no rotation, frequency measurement or trigger search is
                // applied.
                if (USBDevice.receive() == false)
                {
                    numberOfRecieveFailures++; // there is a reset in the loop that is somehow important for gathering new data points
                    if ((numberOfRecieveFailures == 2) && (Oscilloscope.normalTriggerCommandIsSent == false) && (USBDevice.highSpeedTransferMode == false)) USBDevice.setScope();
                    // this is done for the situations where the device is connected to the computer at the begining the send does not work since there is no device. 
                    // we have to wait for device connection.
                }
                else
                {

                    numberOfRecieveFailures = 0;

                    // The first successful receives after the wait counter is cleared are
                    // discarded: four by default, one when the recorder saves at the second
                    // receive. From 0 the counter climbs to 4 over four receives and the fifth is
                    // used; with the limit 1, the second receive is used.
                    int numberOfStepsBeforeUpdatingSamplesWhenStartingSave = 4;
                    if (dataRecorder.saveDataAtTheSecondRecieve)
                        numberOfStepsBeforeUpdatingSamplesWhenStartingSave = 1;

                    if (numberOfWaitsBeforeUpdatingThePlots < numberOfStepsBeforeUpdatingSamplesWhenStartingSave)
                        numberOfWaitsBeforeUpdatingThePlots++;
                    else
                    {
                        // Software timing is used when hardware timing is off, or when a
                        // single-trigger capture was already taken in hardware mode; otherwise the
                        // frame is taken in hardware mode and singleDataHasBeenCaptured is set, so
                        // later single-trigger passes switch to software timing.
                        if ((dataRecorder.hardwareBasedTiming == false) || ((dataRecorder.singleDataHasBeenCaptured == true) && (Oscilloscope.singleTrigger == true)))
                        {
                            getSoftwarewareBasedTiminData();

                        }
                        else
                        {

                            getHardwareBasedTiminData();
                            dataRecorder.singleDataHasBeenCaptured = true;


                        }

                        dataIsGood = true;
                    }
                }
            }

            dataHasBeenGenerated = true;




        }




        /// <summary>
        /// Turns a hardware-timed frame into data1/data2 and, when the recorder asks, decimates it
        /// into the recorder's save buffers. For an externally triggered capture it first rotates
        /// the pre-trigger region of USBDevice.dataIn in place, so the rest of the method reads
        /// samples in time order.
        /// </summary>
        static void getHardwareBasedTiminData()
        {
            if (dataRecorder.externallyTriggered)
            {
                int numberOfWordsToBeTransferedBeforeTheTrigger = upToThisMemoryLocationIsThePreTiggeringData;
                if (Menu.Atmel == true) numberOfWordsToBeTransferedBeforeTheTrigger = 4 * upToThisMemoryLocationIsThePreTiggeringData;

                // The last two bytes of the frame give the trigger location, high byte at the
                // final index and low byte just before it.
                theMemoryLocationAtWhichTheTriggerOccurs = USBDevice.dataIn[2 * memorySize - 1] * 256 + USBDevice.dataIn[2 * memorySize - 2];

                // The frame is interleaved, odd bytes channel 1 and even bytes channel 2; both are
                // copied out first because the rotation writes back into dataIn.
                for (int i = 0; i < numberOfWordsToBeTransferedBeforeTheTrigger; i++)
                {

                    int i2 = 2 * i;

                    data1Temp[i] = USBDevice.dataIn[i2 + 1];
                    data2Temp[i] = USBDevice.dataIn[i2];

                }


                // k starts one past the trigger location, so the sample after it lands first and
                // the trigger sample last. With 65,536 words and a location of 100, output 0 takes
                // word 101, output 65,434 takes word 0 and output 65,535 takes word 100.
                for (int i = 0; i < numberOfWordsToBeTransferedBeforeTheTrigger; i++)
                {
                    int k = (theMemoryLocationAtWhichTheTriggerOccurs + i + 1) % numberOfWordsToBeTransferedBeforeTheTrigger;
                    int i2 = 2 * i;
                    USBDevice.dataIn[i2 + 1] = data1Temp[k];
                    USBDevice.dataIn[i2] = data2Temp[k];
                }
            }



            for (int i = 0; i < memorySize; i++)
            {
                int i2 = 2 * i;
                // g × raw − (g − 1) × bias equals bias + g × (raw − bias), so the gain expands the
                // signal about the mid value: with g = 2, raw 150 becomes 172.
                data1[i] = (byte)(Oscilloscope.ch1GainFactor * USBDevice.dataIn[i2 + 1] - (Oscilloscope.ch1GainFactor - 1) * bias);
                data2[i] = (byte)(Oscilloscope.ch2GainFactor * USBDevice.dataIn[i2] - (Oscilloscope.ch2GainFactor - 1) * bias);



            }

            if ((dataRecorder.startSaving == true)) // only applies to hardware based timing
            {

                // Takes every decimationFactor-th sample into the save buffers; the buffer length
                // times the factor must stay within memorySize.
                for (int i = 0; i < dataRecorder.ch1SignalThatIsbeingsaved.Length; i++)
                {

                    dataRecorder.ch1SignalThatIsbeingsaved[i] = data1[i * dataRecorder.decimationFactor];
                    dataRecorder.ch2SignalThatIsbeingsaved[i] = data2[i * dataRecorder.decimationFactor];

                }

                // Clearing startSaving makes this a one-shot copy, and dataSavingCanBeDoneNow
                // tells the recorder the buffers are complete.
                dataRecorder.startSaving = false;

                dataRecorder.dataSavingCanBeDoneNow = true;

            }
        }

        /// <summary>
        /// Reduces each received frame to one point per channel, detects a level crossing between
        /// successive points for triggering, and either appends the point to the recorder's save
        /// buffers or plots it into the numData-point screen arrays backed by a pre-trigger ring.
        /// pretrigDataCounter, dataCollectorPointCounter, the previous sums and the clock counter
        /// persist across calls, so the method relies on one call per received frame.
        /// </summary>
        static void getSoftwarewareBasedTiminData()
        {
            // Averaging span: 256 sample pairs normally, or a single pair when the recorder
            // reduces activity or uses bitmap plotting for slow time divisions.
            int divider;
            divider = halfNumData;
            if (dataRecorder.reduceActivity == true) divider = 1;
            if (dataRecorder.forSlowTimeDivsDoBitMapPlotting == true) divider = 1;

            sumCh1 = 0; sumCh2 = 0;

            // Each sample gets the same gain expansion as the hardware-timed path before it is
            // added to the sum.
            for (int i = 0; i < divider; i++)
            {
                int i2 = 2 * i;
                sumCh1 = (int)(Oscilloscope.ch1GainFactor * USBDevice.dataIn[i2 + 1] - (Oscilloscope.ch1GainFactor - 1) * bias) + sumCh1;
                sumCh2 = (int)(Oscilloscope.ch2GainFactor * USBDevice.dataIn[i2] - (Oscilloscope.ch2GainFactor - 1) * bias) + sumCh2;
            }

            if (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)
            {

                if (Menu.scope == true)
                {
                    // The level is scaled by divider to compare against sums; with divider 256 and
                    // trigValue 128 it is 32,768.
                    int triggeringLevel = (int)(divider * trigValue);
                    bool ch1TriggeringIsON = false, ch2TriggeringIsON = false;

                    if (Oscilloscope.trigIndex == 1) { if (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true) ch1TriggeringIsON = true; }
                    if (Oscilloscope.trigIndex == 2) { if (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true) ch2TriggeringIsON = true; }
                    // Crossings are accepted only once the pre-trigger ring holds at least as many
                    // points as the trigger arrow position, so the part of the trace before the
                    // trigger can be filled.
                    if (pretrigDataCounter >= OscilloscopeMouse.triggerArrowPositionNormalized)
                    {
                        // A rising crossing needs the previous sum below the level and the current
                        // one at or above it, falling the reverse; previousSumCh1/Ch2 advance only
                        // when a point is plotted, so these compare consecutive plotted points.
                        if ((ch1TriggeringIsON == true) && (Oscilloscope.risingTrig == true) && (sumCh1 >= triggeringLevel) && (previousSumCh1 < triggeringLevel))
                        {
                            slowTimeDivTriggerHasOccured = true;
                        }

                        if ((ch1TriggeringIsON == true) && (Oscilloscope.risingTrig == false) && (sumCh1 < triggeringLevel) && (previousSumCh1 > triggeringLevel))
                        {
                            slowTimeDivTriggerHasOccured = true;
                        }

                        if ((ch2TriggeringIsON == true) && (Oscilloscope.risingTrig == true) && (sumCh2 >= triggeringLevel) && (previousSumCh2 < triggeringLevel))
                        {
                            slowTimeDivTriggerHasOccured = true;
                        }

                        if ((ch2TriggeringIsON == true) && (Oscilloscope.risingTrig == false) && (sumCh2 <= triggeringLevel) && (previousSumCh2 > triggeringLevel))
                        {
                            slowTimeDivTriggerHasOccured = true;
                        }
                    }
                }
                else
                {
                    // Outside the scope view a triggered mode does not wait for a crossing.
                    slowTimeDivTriggerHasOccured = true;
                }
            }
            else
            {


                // Without normal or single triggering every point counts as triggered, so the
                // trace runs freely.
                slowTimeDivTriggerHasOccured = true;

            }




            // Only the receive on the last step of each timeIntervalMultiplier cycle produces a
            // point; with a multiplier of 5, receives at counter 0 to 3 only update the sums and
            // trigger state.
            if (dataRecorderSamplingClockCounter == dataRecorder.timeIntervalMultiplier - 1)
            {
                if (dataRecorder.startSaving == true)
                {
                    // When the save buffer is full, the next qualifying receive ends the save
                    // instead of storing a point, so a buffer of length L takes L + 1 qualifying
                    // receives.
                    if (dataCounter == (dataRecorder.ch1SignalThatIsbeingsaved.Length))
                    {
                        dataRecorder.startSaving = false;
                        dataRecorder.dataSavingCanBeDoneNow = true;
                        dataCounter = 0;

                    }
                    else
                    {
                        // The stored value is the span average, truncated to a byte.
                        dataRecorder.ch1SignalThatIsbeingsaved[dataCounter] = (byte)(sumCh1 / divider);
                        dataRecorder.ch2SignalThatIsbeingsaved[dataCounter] = (byte)(sumCh2 / divider);

                        dataCounter++;


                    }
                }
                else if (dataCollectorPointCounter < numData)
                {
                    // On the pass that produces a point, min and max are reset, so min, max and
                    // average all equal the current sum.
                    if (dataRecorderSamplingClockCounter == dataRecorder.timeIntervalMultiplier - 1)
                    {
                        maxCh1 = 0;
                        minCh1 = 100000;

                        maxCh2 = 0;
                        minCh2 = 100000;

                        decimatedCh1Data = sumCh1;
                        decimatedCh2Data = sumCh2;
                    }

                    if (sumCh1 > maxCh1) maxCh1 = sumCh1;
                    if (sumCh1 < minCh1) minCh1 = sumCh1;
                    averageCh1 = (minCh1 + maxCh1) / 2; ;

                    if (sumCh2 > maxCh2) maxCh2 = sumCh2;
                    if (sumCh2 < minCh2) minCh2 = sumCh2;
                    averageCh2 = (minCh2 + maxCh2) / 2; ;


                    previousSumCh1 = sumCh1;
                    previousSumCh2 = sumCh2;

                    // Scale 2 / divider turns a sum into twice the average, and subtracting from
                    // numData flips it into screen rows: average 0 maps to 512, 128 to 256 and 255
                    // to 2.
                    halfNumDataIndex = 2.0 / divider;


                    ch1SignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * decimatedCh1Data);
                    ch1MaxSignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * maxCh1);
                    ch1MinSignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * minCh1);
                    ch1AverageSignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * averageCh1);

                    ch2SignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * decimatedCh2Data);
                    ch2MaxSignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * maxCh2);
                    ch2MinSignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * minCh2);
                    ch2AverageSignalToBePlotted[dataCollectorPointCounter] = (int)(numData - halfNumDataIndex * averageCh2);

                    // Each plotted point also enters the pre-trigger ring at pretrigDataCounter,
                    // so it can be copied in front of a later trigger.
                    ch1PreTigSignalToBePlotted[pretrigDataCounter] = ch1SignalToBePlotted[dataCollectorPointCounter];
                    ch2PreTigSignalToBePlotted[pretrigDataCounter] = ch2SignalToBePlotted[dataCollectorPointCounter];

                    // While the sweep runs the point is also appended to the scroll logs; the
                    // counter advances before the write, so the first write lands at index 1 and
                    // the index wraps at memorySize.
                    if (dataRecorder.sweepIsStopped == false)
                    {
                        dataRecoderScrollDataCounter++;
                        dataRecoderScrollDataCounter = dataRecoderScrollDataCounter % (uint)SignalGenerator.memorySize;
                        ch1Log[dataRecoderScrollDataCounter] = ch1SignalToBePlotted[dataCollectorPointCounter];
                        ch2Log[dataRecoderScrollDataCounter] = ch2SignalToBePlotted[dataCollectorPointCounter];
                    }
                }
                // The ring position advances on every qualifying receive and wraps at numData.
                pretrigDataCounter++;
                pretrigDataCounter = pretrigDataCounter % (numData);

                // Until a trigger occurs the collector index stays put, so each new point
                // overwrites the same screen slot.
                if (slowTimeDivTriggerHasOccured == true)
                    dataCollectorPointCounter++;

                if (Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)
                {
                    // The first point after a trigger moves the collector index to the arrow
                    // position and copies that many of the latest ring entries, oldest first, to
                    // the start of the trace. With the arrow at 100 and the ring position at 350,
                    // entries 250 to 349 fill slots 0 to 99, slot 99 being the trigger point just
                    // written, and plotting resumes at slot 100.
                    if (dataCollectorPointCounter == 1)
                    {
                        dataCollectorPointCounter = OscilloscopeMouse.triggerArrowPositionNormalized;
                        for (int i = 0; i < dataCollectorPointCounter; i++)
                        {
                            ch1SignalToBePlotted[i] = ch1PreTigSignalToBePlotted[(numData + pretrigDataCounter - dataCollectorPointCounter + i) % numData];
                            ch2SignalToBePlotted[i] = ch2PreTigSignalToBePlotted[(numData + pretrigDataCounter - dataCollectorPointCounter + i) % numData];
                        }

                        // Restarting the ring position means the next trigger must wait for the
                        // ring to refill up to the arrow position.
                        pretrigDataCounter = 0;
                    }
                }

                // A full trace wraps the collector to 0 and clears the trigger flag, so a
                // triggered mode waits for a new crossing before drawing the next sweep.
                if (dataCollectorPointCounter == numData)
                {
                    dataCollectorPointCounter = 0;
                    slowTimeDivTriggerHasOccured = false;
                }
            }
            // Advanced on every receive, so it cycles from 0 to the multiplier minus one.
            dataRecorderSamplingClockCounter++;
            dataRecorderSamplingClockCounter = dataRecorderSamplingClockCounter % dataRecorder.timeIntervalMultiplier;


        }



        /// <summary>
        /// Receives a fresh frame unless an external single-trigger capture is being held, then
        /// measures frequencies and, for the scope, TDR and frequency/phase views, locates the
        /// trigger. In spectrum-only mode each enabled channel's frequency is measured without a
        /// trigger search.
        /// </summary>
        public static void generateRegularData()
        {
            // A period fault reported by arrangeScopeData raises the base rate by 1 percent, for
            // example 102,400,000 to 103,424,000, reprograms it and clears the fault, so the raise
            // happens once per report.
            if (arrangeScopeData.normalizedPeriodFault == true)
            {
                initialSamplingRate = 1.01 * initialSamplingRate;
                defaultSamplingRate = initialSamplingRate;
                samplingRate = defaultSamplingRate;
                updateSamplingRate(samplingRate);
                arrangeScopeData.normalizedPeriodFault = false;
            }

            if (Oscilloscope.holdDataForTheExternalSingleTrigger == false)
            {
                transferData();
            }


            if ((Menu.scope == false) && (Menu.TDR == false) && (Menu.freqPhase == false) && (Menu.spectrum == true))
            {
                ch1CanNotFindFrequency = false;
                ch2CanNotFindFrequency = false;

                if (Oscilloscope.ch1On == true) getCh1Frequecy();
                // The shared canNotFindFrequencyByThisMethod flag is read as left by the most
                // recent measurement.
                if (SignalGenerator.canNotFindFrequencyByThisMethod == true) ch1CanNotFindFrequency = true;

                if (Oscilloscope.ch2On == true) getCh2Frequecy();
                if (SignalGenerator.canNotFindFrequencyByThisMethod == true) ch2CanNotFindFrequency = true;

            }
            else
            {
                if ((Menu.scope == true) || (Menu.TDR == true) || (Menu.freqPhase == true))
                {
                    // Once a single-trigger capture is marked done, frequencies and trigger are no
                    // longer recalculated, keeping the captured trace's timing fixed.
                    if (internalSignleTriggerDataIsCaputured == false)
                    {
                        // A channel is measured when shown or used as the reference frequency;
                        // this runs before getTriggerIndex because that method uses the periods
                        // and narrow-pulse flags set here.
                        if ((Oscilloscope.ch1On == true) || (Oscilloscope.ch1IsUsedAsTheRefFreq == true)) getCh1Frequecy();
                        if ((Oscilloscope.ch2On == true) || (Oscilloscope.ch2IsUsedAsTheRefFreq == true)) getCh2Frequecy();

                        getTriggerIndex();


                    }


                }

            }



        }

        /// <summary>
        /// Estimates channel 1's frequency from data11. measureFrequency gives a raw value that
        /// sampling may fold; the method toggles the sampling rate to leave the Nyquist edge or a
        /// reconstruction fault, and probes for aliasing by shifting the rate slightly and watching
        /// how the raw reading moves. Each rate change reprograms the hardware and reads new
        /// frames, so data11 changes during the call. It leaves ch1Frequency and ch1Period, plus
        /// probe state reused on later calls.
        /// </summary>
        static void getCh1Frequecy()
        {

            chDiv = Oscilloscope.voltPerDivVals[Oscilloscope.ch1VDivIndex];
            double rawFreq = measureFrequency.getRawFrequency(data11);

            // This method sets ch1Noise but does not clear it.
            if ((noise == true))
            {
                ch1Noise = true;
            }

            ch1CanNotFindFrequency = false;

            // When measurement fails the frequency becomes 1, so the period is 1, and the
            // oversampling factor and good-reading count restart.
            if (canNotFindFrequencyByThisMethod == true)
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
                if (ch1FrequencyIsGoodCount > numberOfTimesfreqMustBeGood) ch1FrequencyIsGoodCount = numberOfTimesfreqMustBeGood;


                // After 20 consecutive good readings at time divisions below 500, a reading within
                // 300,000 of Nyquist, the memory-end flag or a reconstruction fault toggles the
                // rate between initialSamplingRate and upperSamplingRate. At the start rate
                // Nyquist is 51,200,000, so readings above 50,900,000 switch the rate to
                // 103,639,000.
                if ((ch1FrequencyIsGoodCount == numberOfTimesfreqMustBeGood) && (Oscilloscope.timeDiv < 500))
                {
                    if (((Nyquist - rawFreq) < nearEdgeFrequencyLimit) || (changeFrequencyIsRequiedDueToMemoryReachingTheEnd == true) || (ch1ReconstructionFault == true))
                    {
                        changeFrequencyIsRequiedDueToMemoryReachingTheEnd = false;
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

                        // Re-measured from data11 as refreshed by updateSamplingRate at the new
                        // rate.
                        rawFreq = measureFrequency.getRawFrequency(data11);
                        ch1ReconstructionFault = false;
                    }
                }



                double freqChange = 0;
                double checkFreq = rawFreq - previousCh1Freq;



                // The aliasing probe runs when the raw reading has moved more than 15,000 since
                // the last probe, the time division is below 500, the signal is not a narrow pulse
                // and TDR is off.
                if ((Oscilloscope.timeDiv < 500) && (measureFrequency.narrowPulse == false) && (Math.Abs(checkFreq) > frequencyChangeLimitForOversamplingTesting) && (Menu.TDR == false))
                {

                    // Readings under 300,000 first toggle the rate and re-measure before probing.
                    if (rawFreq < nearEdgeFrequencyLimit)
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
                        rawFreq = measureFrequency.getRawFrequency(data11);
                    }

                    // Dividing by 1.0001 lowers the rate by about 0.01 percent for readings below
                    // half of Nyquist; dividing by 0.9999 raises it for higher readings.
                    double testSign;
                    if (rawFreq < Nyquist / 2)
                    {
                        testSign = 1.0001;
                    }
                    else
                    {
                        testSign = 0.9999;
                    }

                    // freqChange is the rate shift and delta 99 percent of half of it. From
                    // 102,400,000 with a low reading the rate drops by about 10,239 and delta is
                    // about 5,068; if the raw reading then rises by 10,239, the factor is 2, the
                    // signs differ so the adjustment is added, and the result is 2 × 51,200,000 +
                    // raw. A reading that barely moves gives factor 0 and the raw value is used.
                    samplingRate = defaultSamplingRate / testSign;
                    freqChange = samplingRate - defaultSamplingRate;
                    double delta = Math.Abs(freqChange) / 2;
                    // The 0.99 lets an exact multiple of the half-shift truncate to that multiple
                    // even if the measured change falls slightly short.
                    delta = 0.99 * delta;
                    updateSamplingRate(samplingRate);
                    double newFreq = measureFrequency.getRawFrequency(data11);

                    double freqChange2 = newFreq - rawFreq;

                    ch1OverSamplingFactor = Math.Abs((int)(freqChange2 / delta));
                    if (((freqChange > 0) && (freqChange2 < 0)) || ((freqChange < 0) && (freqChange2 > 0))) ch1MustAddForOverSampling = true; else ch1MustAddForOverSampling = false;
                    // The default rate is restored before Nyquist is read, so the adjustment is a
                    // multiple of the default Nyquist.
                    resetSamplingRateToDefault();
                    ch1Frequencyadjustment = ch1OverSamplingFactor * Nyquist;
                    // Only probed readings update previousCh1Freq, so the 15,000 threshold is
                    // measured from the last probe, and the factor and direction found there apply
                    // to every later raw reading until the next probe.
                    previousCh1Freq = rawFreq;

                }


                if (ch1OverSamplingFactor == 0)
                {
                    ch1Frequency = rawFreq;

                }
                else
                {
                    if (ch1MustAddForOverSampling == true)
                    {
                        ch1Frequency = ch1Frequencyadjustment + rawFreq;

                    }
                    else
                    {
                        ch1Frequency = ch1Frequencyadjustment - rawFreq;

                    }

                }





            }

            ch1NarrowPulse = measureFrequency.narrowPulse;

            // Flags a reconstruction fault when samplingRate / rawFreq is within 1e-6 of a
            // multiple of 0.001; 102,400,000 over 1,024,000 gives exactly 100. The flag then
            // forces a rate toggle once the good-reading count is full.
            if ((ch1Frequency > 1) && (Oscilloscope.timeDiv < 500))
            {
                double x = samplingRate / rawFreq;
                double xx = 1000 * x;
                double chck = Math.Abs(xx - (int)Math.Round(xx));

                if (chck < 0.001) ch1ReconstructionFault = true;


            }

            // Results above 1,500,000,000 or below zero are treated as not found and set to 1,
            // keeping the period finite.
            if ((ch1Frequency > 1500000000) || (ch1Frequency < 0))
            {
                ch1CanNotFindFrequency = true;
                ch1Frequency = 1;
            }
            ch1Period = 1 / ch1Frequency;







        }


        /// <summary>
        /// Same procedure as getCh1Frequecy for channel 2, using data22 and the ch2 state; both
        /// share samplingRate, so a rate change made for one channel also changes what the other
        /// measures.
        /// </summary>
        static void getCh2Frequecy()
        {
            chDiv = Oscilloscope.voltPerDivVals[Oscilloscope.ch1VDivIndex];
            double rawFreq = measureFrequency.getRawFrequency(data22);
            if ((noise == true))
            {
                ch2Noise = true;
            }

            ch2CanNotFindFrequency = false;
            if (canNotFindFrequencyByThisMethod == true)
            {
                ch2CanNotFindFrequency = true;
                ch2Frequency = 1; previousCh2Freq = ch2Frequency;
                ch2OverSamplingFactor = 0;
                ch2FrequencyIsGoodCount = 0;
            }
            else
            {



                ch2FrequencyIsGoodCount++;
                if (ch2FrequencyIsGoodCount > numberOfTimesfreqMustBeGood) ch2FrequencyIsGoodCount = numberOfTimesfreqMustBeGood;
                if ((ch2FrequencyIsGoodCount == numberOfTimesfreqMustBeGood) && (Oscilloscope.timeDiv < 500))
                {
                    if (((Nyquist - rawFreq) < nearEdgeFrequencyLimit) || (changeFrequencyIsRequiedDueToMemoryReachingTheEnd == true) || (ch2ReconstructionFault == true))
                    {
                        changeFrequencyIsRequiedDueToMemoryReachingTheEnd = false;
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
                        ch2ReconstructionFault = false;
                        rawFreq = measureFrequency.getRawFrequency(data22);
                    }
                }




                double freqChange = 0;
                double checkFreq = rawFreq - previousCh2Freq;



                if ((Oscilloscope.timeDiv < 500) && (measureFrequency.narrowPulse == false) && (Math.Abs(checkFreq) > frequencyChangeLimitForOversamplingTesting) && (Menu.TDR == false))
                {
                    if (rawFreq < nearEdgeFrequencyLimit)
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
                        rawFreq = measureFrequency.getRawFrequency(data22);
                    }

                    double testSign;
                    if (rawFreq < Nyquist / 2)
                    {
                        testSign = 1.0001;
                    }
                    else
                    {
                        testSign = 0.9999;
                    }

                    samplingRate = defaultSamplingRate / testSign;
                    freqChange = samplingRate - defaultSamplingRate;
                    double delta = Math.Abs(freqChange) / 2;
                    delta = 0.99 * delta;
                    updateSamplingRate(samplingRate);
                    double newFreq = measureFrequency.getRawFrequency(data22);

                    double freqChange2 = newFreq - rawFreq;

                    ch2OverSamplingFactor = Math.Abs((int)(freqChange2 / delta));
                    if (((freqChange > 0) && (freqChange2 < 0)) || ((freqChange < 0) && (freqChange2 > 0))) ch2MustAddForOverSampling = true; else ch2MustAddForOverSampling = false;
                    resetSamplingRateToDefault();
                    ch2Frequencyadjustment = ch2OverSamplingFactor * Nyquist;
                    previousCh2Freq = rawFreq;
                }


                if (ch2OverSamplingFactor == 0)
                {
                    ch2Frequency = rawFreq;

                }
                else
                {
                    if (ch2MustAddForOverSampling == true)
                    {
                        ch2Frequency = ch2Frequencyadjustment + rawFreq;
                    }
                    else
                    {
                        ch2Frequency = ch2Frequencyadjustment - rawFreq;
                    }

                }






            }



            ch2NarrowPulse = measureFrequency.narrowPulse;
            if ((ch2Frequency > 1) && (Oscilloscope.timeDiv < 500))
            {
                double x = samplingRate / rawFreq;
                double xx = 1000 * x;
                double chck = Math.Abs(xx - (int)Math.Round(xx));

                if (chck < 0.001) ch2ReconstructionFault = true;


            }

            if ((ch2Frequency > 1500000000) || (ch2Frequency < 0))
            {
                ch2CanNotFindFrequency = true;
                ch2Frequency = 1;
            }

            ch2Period = 1 / ch2Frequency;







        }




        /// <summary>
        /// Computes the trigger sample index for the current trigger mode, storing it in
        /// triggerMemoryIndex, or in triggerMemoryIndex1 and 2 when trigIndex is neither 0, 1 nor
        /// 2. It relies on the periods and narrow-pulse flags set by the frequency routines, so it
        /// runs after them.
        /// </summary>
        public static void getTriggerIndex()
        {

            if (Oscilloscope.doNotUseTriggering == true)
            {
                triggerMemoryIndex = 0; triggerMemoryIndex1 = 0; triggerMemoryIndex2 = 0;
                return;
            }

            // In auto-trigger mode Scope.triggerCounter advances on every call; the
            // channel-trigger branches advance it only when a trigger is accepted.
            if (Oscilloscope.autoTrigger == true) Scope.triggerCounter++;
            int numberOfWordsToBeTransferedBeforeTheTrigger = upToThisMemoryLocationIsThePreTiggeringData;
            if (Menu.Atmel == true) numberOfWordsToBeTransferedBeforeTheTrigger = 4 * numberOfWordsToBeTransferedBeforeTheTrigger;

            // Without a trigger channel the index is the end of the pre-trigger region plus the
            // 10-sample pipeline delay plus an offset from calculateTriggerIndex, for example
            // 65,536 + 10 + offset on non-Atmel hardware.
            if (Oscilloscope.trigIndex == 0) // no trigger
            {
                int index = 0;

                index = calculateTriggerIndex.getIndex(0.000000000001);

                triggerMemoryIndex = numberOfWordsToBeTransferedBeforeTheTrigger + numberOfPipeLineDelay + index;
            }
            else
            {
                // On Atmel hardware in normal or single mode the hardware trigger is used: the
                // index is the 262,144-word pre-trigger length plus an offset from the shorter
                // period among enabled channels. Only normal mode above 500,000 on the trigger
                // channel searches the data instead. Auto mode falls through to the software
                // branches below.
                if ((Menu.Atmel == true) && (Oscilloscope.trigIndex != 3))
                {
                    if ((Oscilloscope.normalTrigger == true) || (Oscilloscope.singleTrigger == true))
                    {
                        int index = 0;

                        if (Oscilloscope.normalTrigger == true)
                        {
                            if (((Oscilloscope.trigIndex == 1) && (ch1Frequency > 500000)) || ((Oscilloscope.trigIndex == 2) && (ch2Frequency > 500000)))
                            {
                                if (Oscilloscope.trigIndex == 1)
                                    internalTriggerIndex = findTriggerIndex.getIndex(data11, ch1Period, 1);

                                if (Oscilloscope.trigIndex == 2)
                                    internalTriggerIndex = findTriggerIndex.getIndex(data22, ch2Period, 2);

                                triggerMemoryIndex = internalTriggerIndex + index;
                                return;

                            }

                        }


                        if ((Oscilloscope.ch1On == true) && (Oscilloscope.ch2On == false)) index = calculateTriggerIndex.getIndex(ch1Period);
                        if ((Oscilloscope.ch1On == false) && (Oscilloscope.ch2On == true)) index = calculateTriggerIndex.getIndex(ch2Period);
                        if ((Oscilloscope.ch1On == true) && (Oscilloscope.ch2On == true))
                        {
                            if (ch1Period < ch2Period) index = calculateTriggerIndex.getIndex(ch1Period);
                            else index = calculateTriggerIndex.getIndex(ch2Period);
                        }

                        triggerMemoryIndex = numberOfWordsToBeTransferedBeforeTheTrigger + index;
                        return;


                    }

                }

                // Software trigger on channel 1: normal mode below 500,000 uses
                // getNormalTriggerIndex, other cases findTriggerIndex, and the period-based offset
                // is added.
                if (Oscilloscope.trigIndex == 1)
                {
                    narrowPulse = false;
                    if (ch1NarrowPulse == true) narrowPulse = true;

                    int index = calculateTriggerIndex.getIndex(ch1Period);
                    if ((Oscilloscope.normalTrigger == true) && (ch1Frequency < 500000))
                    {
                        internalTriggerIndex = getNormalTriggerIndex.getIndex(data11, ch1Frequency, index);
                    }
                    else
                    {
                        internalTriggerIndex = findTriggerIndex.getIndex(data11, ch1Period, 1);
                    }



                    int finalTriggerIndex = internalTriggerIndex + index;

                    // Results beyond 90 percent of memory (471,859) or below 0 are clamped and
                    // clear isThereTigger; the index is stored only while isThereTigger is still
                    // true, otherwise triggerMemoryIndex keeps its previous value.
                    if (finalTriggerIndex > 0.9 * SignalGenerator.memorySize)
                    {
                        finalTriggerIndex = (int)(0.9 * SignalGenerator.memorySize);
                        isThereTigger = false;
                    }
                    if (finalTriggerIndex < 0)
                    {
                        finalTriggerIndex = 0;
                        isThereTigger = false;
                    }

                    // Accepting a trigger also clears the pending offset changes kept by
                    // OscilloscopeMouse for both channels.
                    if (isThereTigger == true)
                    {
                        Scope.triggerCounter++;
                        triggerMemoryIndex = finalTriggerIndex;
                        OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
                        OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
                    }



                }

                else if (Oscilloscope.trigIndex == 2)
                {
                    // Channel 2 counterpart of the channel 1 branch, with the same clamp and
                    // acceptance rule.
                    narrowPulse = false;
                    if (ch2NarrowPulse == true) narrowPulse = true;

                    int index = calculateTriggerIndex.getIndex(ch2Period);
                    if ((Oscilloscope.normalTrigger == true) && (ch2Frequency < 500000))
                    {
                        internalTriggerIndex = getNormalTriggerIndex.getIndex(data22, ch2Frequency, index);
                    }
                    else
                    {
                        internalTriggerIndex = findTriggerIndex.getIndex(data22, ch2Period, 1);
                    }

                    int finalTriggerIndex = internalTriggerIndex + index;


                    if (finalTriggerIndex > 0.9 * SignalGenerator.memorySize)
                    {
                        finalTriggerIndex = (int)(0.9 * SignalGenerator.memorySize);
                        isThereTigger = false;
                    }
                    if (finalTriggerIndex < 0)
                    {
                        finalTriggerIndex = 0;
                        isThereTigger = false;
                    }


                    if (isThereTigger == true)
                    {
                        Scope.triggerCounter++;
                        triggerMemoryIndex = finalTriggerIndex;
                        OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
                        OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
                    }



                }

                else
                {
                    // Separate indexes per channel, clamped the same way but stored whether or not
                    // they were in range; narrowPulse ends up reflecting channel 2.
                    int index = calculateTriggerIndex.getIndex(ch1Period);
                    narrowPulse = false;
                    if (ch1NarrowPulse == true) narrowPulse = true;
                    internalTriggerIndex = findTriggerIndex.getIndex(data11, ch1Period, 1);
                    triggerMemoryIndex1 = internalTriggerIndex + index;

                    if (triggerMemoryIndex1 > 0.9 * SignalGenerator.memorySize) triggerMemoryIndex1 = (int)(0.9 * SignalGenerator.memorySize);
                    if (triggerMemoryIndex1 < 0) triggerMemoryIndex1 = 0;

                    index = calculateTriggerIndex.getIndex(ch2Period);
                    narrowPulse = false;
                    if (ch2NarrowPulse == true) narrowPulse = true;
                    internalTriggerIndex = findTriggerIndex.getIndex(data22, ch2Period, 2);
                    triggerMemoryIndex2 = internalTriggerIndex + index;

                    if (triggerMemoryIndex2 > 0.9 * SignalGenerator.memorySize) triggerMemoryIndex2 = (int)(0.9 * SignalGenerator.memorySize);
                    if (triggerMemoryIndex2 < 0) triggerMemoryIndex2 = 0;

                }
            }




        }



        /// <summary>
        /// Receives one frame and, unless it is the first after a send or an external
        /// single-trigger capture is already held, splits it into data11/data22 and, for 32
        /// channels, data33/data44. In the scope, TDR and frequency/phase views with hardware
        /// triggering it also rotates the pre-trigger region so samples run in time order ending at
        /// the trigger location.
        /// </summary>
        static void transferData()
        {
            USBRecieveHasFailed = false;
            if (USBDevice.receive() == false)
            {
                if ((Menu.logic == true) || (Menu.mixed == true))
                {
                    // On a failed receive in logic or mixed mode, a pending reset request zeroes
                    // the channel buffers and is then cleared.
                    if ((LogicAnalyzer.resetData == true) || (mixedSignal.resetData == true))
                    {
                        for (int i = 0; i < memorySize; i++)
                        {
                            data11[i] = 0;
                            data22[i] = 0;
                        }
                        if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer == true)
                        {
                            for (int i = 0; i < memorySize; i++)
                            {
                                data33[i] = 0;
                                data44[i] = 0;
                            }
                        }
                        LogicAnalyzer.resetData = false; mixedSignal.resetData = false;
                    }
                }

                numberOfRecieveFailures++;

                // Only the second consecutive failure re-sends the setup; later failures do not
                // repeat it until the count is reset after a success.
                if (numberOfRecieveFailures == 2)
                {

                    if ((Oscilloscope.normalTriggerCommandIsSent == false) || ((Menu.scope == false) && (Menu.logic == false) && (Menu.mixed == false) && (Menu.TDR == false)))
                        if (USBDevice.highSpeedTransferMode == false) USBDevice.setScope();

                    // this also correct the condition that sometimes during plotting the device was connected to the computer so send wdoes not work at the fist place. 
                }

                // In high-speed transfer mode a failure is reported through USBRecieveHasFailed;
                // in either case the buffers keep their previous contents.
                if (USBDevice.highSpeedTransferMode == true)
                {
                    USBRecieveHasFailed = true;
                    return;
                }
            }

            else
            {
                // externalSignleTriggerDataIsCaputured lasts only while data is held; a pass
                // without a hold re-enables copying.
                if (holdData == false)
                {
                    externalSignleTriggerDataIsCaputured = false;
                }

                if (firstGoThroughAfterSend == false)// ignore the data associated to the condition where a send command was just sent. 
                {

                    // A held external single-trigger capture is preserved by not overwriting
                    // data11/data22 in the scope, logic, mixed and TDR views; other views always
                    // take the new frame.
                    if ((externalSignleTriggerDataIsCaputured == false) || ((Menu.scope == false) && (Menu.logic == false) && (Menu.mixed == false) && (Menu.TDR == false)))
                    {
                        for (int i = 0; i < memorySize; i++) // the length normally is 2* memorySize, but the data is taken as bytes, and thtus the length exceeds by factor of 2
                        {
                            int iTimesTwo = 2 * i;
                            data11[i] = USBDevice.dataIn[iTimesTwo + 1];
                            data22[i] = USBDevice.dataIn[iTimesTwo];
                        }

                        // The 32-channel logic configuration reads the second half of the frame,
                        // from byte 2 × memorySize on, into two more byte streams.
                        if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer == true)
                        {
                            for (int i = memorySize; i < 2 * memorySize; i++) // the length normally is 2* memorySize, but the data is taken as bytes, and thtus the length exceeds by factor of 2
                            {
                                int iTimesTwo = 2 * i;
                                int j = i - memorySize;
                                data33[j] = USBDevice.dataIn[iTimesTwo + 1];
                                data44[j] = USBDevice.dataIn[iTimesTwo];
                            }
                        }

                    }

                    // Marks the hold as captured once the normal-trigger command is out, which
                    // stops later frames from overwriting it.
                    if (holdData == true)
                    {
                        if (Oscilloscope.normalTriggerCommandIsSent == true)
                        {
                            externalSignleTriggerDataIsCaputured = true;
                        }
                    }



                    if ((Menu.scope == true) || (Menu.TDR == true) || (Menu.freqPhase == true))
                    {
                        if (demo == false)
                        {
                            int numberOfWordsToBeTransferedBeforeTheTrigger = upToThisMemoryLocationIsThePreTiggeringData;
                            // Rotation applies to untriggered captures below time division
                            // 50,000,000, or to Atmel hardware triggering in normal or single mode
                            // on a channel other than 3.
                            if (((Oscilloscope.trigIndex == 0) && (Oscilloscope.timeDiv < 50000000)) || ((Menu.Atmel == true) && (Oscilloscope.trigIndex != 3) && ((Oscilloscope.normalTrigger == true) || (Oscilloscope.singleTrigger == true))))
                            {
                                int locationAddi = 0;
                                if (Menu.Atmel == true)
                                {
                                    numberOfWordsToBeTransferedBeforeTheTrigger = 4 * numberOfWordsToBeTransferedBeforeTheTrigger;
                                    // On Atmel hardware the top two bits of data11 three bytes
                                    // before the end supply bits 16 and 17 of the location, 0 to 3
                                    // times 65,536. For example 0xC5 there, 0x12 at data11's end
                                    // and 0x34 at data22's end give 196,608 + 4,660 = 201,268,
                                    // inside the 262,144-word ring.
                                    int dataII = data11[memorySize - 3]; int dataIII = dataII >> 6; locationAddi = dataIII * 256 * 256;
                                }


                                theMemoryLocationAtWhichTheTriggerOccurs = locationAddi + data11[memorySize - 1] * 256 + data22[memorySize - 1];

                                // Demo setup forces location 0, so output 0 takes word 1.
                                if (calibrationWindow.setUpIsForDemo == true) theMemoryLocationAtWhichTheTriggerOccurs = 0;


                                // The rotation runs when no hold is active or on the first pass of
                                // a new hold; during a continuing hold the already rotated data is
                                // left alone.
                                if ((PreviousHoldData == false) || (holdData == false))// change timing data when hold signal begins
                                {

                                    Scope.triggerCounter++;

                                    for (int i = 0; i < numberOfWordsToBeTransferedBeforeTheTrigger; i++)
                                    {
                                        data1Temp[i] = data11[i];
                                        data2Temp[i] = data22[i];
                                    }

                                    for (int i = 0; i < numberOfWordsToBeTransferedBeforeTheTrigger; i++)
                                    {
                                        int k = (theMemoryLocationAtWhichTheTriggerOccurs + i + 1) % numberOfWordsToBeTransferedBeforeTheTrigger;
                                        data11[i] = data1Temp[k]; data22[i] = data2Temp[k];
                                    }

                                }

                                // Remembers this pass's hold state so the next pass can tell a
                                // hold that has just begun from one that continues.
                                PreviousHoldData = holdData;
                            }


                            // A successful pass in these views resets the failure count; otherwise
                            // only generateData's recorder path resets it.
                            numberOfRecieveFailures = 0;



                        }

                    }

                    LogicAnalyzer.dataLogicAnalyzerSavingCanBeDoneNow = true; // this data is distorted anyway, so lets allow for the next data. 
                }

                firstGoThroughAfterSend = false;



            }






        }

        /// <summary>
        /// Samples added to the untriggered trigger index in getTriggerIndex.
        /// </summary>
        private static int numberOfPipeLineDelay = 10;

        /// <summary>
        /// Decides whether the display is frozen, then publishes the latest channel bytes. Hold
        /// applies to single-trigger captures and, on non-Atmel hardware, to normal trigger while
        /// no trigger is found; a frozen trace is rebuilt from the snapshot by getHold. It also
        /// reports dataIsGood false for a short settling count after
        /// numberOfWaitsBeforeUpdatingThePlots is cleared.
        /// </summary>
        public static void getData()
        {
            holdData = false;

            if (Oscilloscope.singleTrigger == true)
            {
                // Single trigger with no trigger channel, or on Atmel hardware, holds at once;
                // channel triggering holds once no trigger is found or the capture is marked done.
                if ((Oscilloscope.trigIndex == 0) || (Menu.Atmel == true))
                {
                    holdData = true;
                    heldDataNeedsToBeSaved = true;
                }
                else
                {
                    if ((isThereTigger == false) || (internalSignleTriggerDataIsCaputured == true))
                    {
                        holdData = true;
                        heldDataNeedsToBeSaved = true;
                    }
                }
            }

            else
            {
                // Leaving single-trigger mode re-arms the capture flag.
                internalSignleTriggerDataIsCaputured = false;
                // Normal trigger on non-Atmel hardware freezes the last trace while no trigger is
                // found.
                if ((Oscilloscope.normalTrigger == true) && (Oscilloscope.trigIndex != 0) && (Menu.Atmel == false) && (isThereTigger == false))
                {
                    holdData = true;
                    heldDataNeedsToBeSaved = true;
                }
            }

            // Non-Atmel hardware rebuilds the held trace each call; leaving the hold clears both
            // save flags, so the next hold takes a new snapshot.
            if (Menu.Atmel == false)
            {
                if (holdData == true)
                {
                    getHold();
                }
                else
                {
                    previousHeldDataNeedsToBeSaved = false;
                    heldDataNeedsToBeSaved = false;
                }
            }

            // Volt ranges are recorded only while not holding, so getHold scales from the range in
            // use when the trace was captured.
            if (holdData == false)
            {
                ch1VRangeBeforeHold = Oscilloscope.ch1RangeInVolts;
                ch2VRangeBeforeHold = Oscilloscope.ch2RangeInVolts;
            }

            // Atmel triggered captures are copied straight through, whether or not a hold is set.
            if ((Menu.Atmel == true) && ((Oscilloscope.singleTrigger == true) || (Oscilloscope.normalTrigger == true)))
            {
                for (int i = 0; i < memorySize; i++)
                {
                    data1[i] = data11[i];
                    data2[i] = data22[i];
                }
            }
            else
            {
                // Fresh data is published when not holding, or with no trigger channel even while
                // holding; the first such copy in single mode marks the capture done, which makes
                // the next call hold.
                if ((holdData == false) || (Oscilloscope.trigIndex == 0))
                {
                    if (Oscilloscope.singleTrigger == true) internalSignleTriggerDataIsCaputured = true;
                    if (SpectrumAnalyzer.highRes == true)
                    {
                        for (int i = 0; i < memorySize; i++)
                        {
                            // High resolution packs channel 1 as the high byte and channel 2 as
                            // the low byte into one 16-bit value per sample, leaving data1 and
                            // data2 untouched.
                            data[i] = data11[i] * 256 + data22[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < memorySize; i++)
                        {
                            data1[i] = data11[i]; data2[i] = data22[i];
                        }

                        if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer == true)
                        {
                            for (int i = 0; i < memorySize; i++)
                            {
                                data3[i] = data33[i]; data4[i] = data44[i];
                            }
                        }
                    }
                }
            }



            dataIsGood = true;
            // The first four calls after the counter is cleared report dataIsGood false, or only
            // the first when the time division exceeds 5,000.
            int counterForPlottinUpdateTime = 4;
            if (Oscilloscope.timeDiv > 5000) counterForPlottinUpdateTime = 1;
            if (numberOfWaitsBeforeUpdatingThePlots < counterForPlottinUpdateTime)
            {
                numberOfWaitsBeforeUpdatingThePlots++; dataIsGood = false;

            }
            else
            {
                dataIsGood = true;
            }
        }


        /// <summary>
        /// Programs the current samplingRate and receives three frames in all, one inside
        /// sendSampleRate and two here, so the buffers are refreshed after the change before the
        /// caller measures again.
        /// </summary>
        public static void updateSamplingRate(double freq)
        {
            sendSampleRate(samplingRate);
            transferData();
            transferData();
        }

        /// <summary>
        /// Restores defaultSamplingRate, which also resets Nyquist and samplingTime, and reads two
        /// frames.
        /// </summary>
        public static void resetSamplingRateToDefault()
        {
            samplingRate = defaultSamplingRate;

            sendSampleRate(samplingRate);
            transferData();
        }

        /// <summary>
        /// Returns the index of the first crossing of trigValue in held data, comparing each sample
        /// with the one length samples earlier, or 0 if none is found. length is 1 + 100 / (timeDiv
        /// / 2000), so time division 1,000 gives 201. The search runs from length − stopPoint up to
        /// memorySize − (memorySize / 2 + stopPoint), excluding 104,857 more samples at time
        /// division 100,000,000. Strict comparisons mean a sample equal to trigValue never counts;
        /// isThereTigger is set true on entry.
        /// </summary>
        static int getTriggerIndexForTheHeldData(byte[] data, double frequency, int stopPoint)
        {
            double msDiv = (double)Oscilloscope.timeDiv / 2000.0;
            double timeDiv = (double)Oscilloscope.timeDiv;
            isThereTigger = true;
            int index = 0;

            int length = (int)(1 + 100 / msDiv);
            int start = length - stopPoint;
            if (start < 0) start = 0;

            int end = memorySize / 2;



            if (timeDiv == 100000000) end = end + memorySize / 5;
            end = end + stopPoint;
            if (end < 0) end = 0;

            for (int i = start; i < memorySize - end; i++)
            {
                int ii = i - length;
                if (ii < 0) ii = 0;
                if (Oscilloscope.risingTrig == true)
                {
                    if ((data[i] > trigValue) && (data[ii] < trigValue))
                    {
                        index = i;
                        break;
                    }
                }
                else
                {
                    if ((data[i] < trigValue) && (data[ii] > trigValue))
                    {
                        index = i;
                        break;
                    }



                }




            }



            return index;
        }

        /// <summary>
        /// Keeps the held trace on screen while allowing volt-range changes: the first call of a
        /// hold snapshots data1/data2; every call then finds the trigger in the current data and
        /// rebuilds data1/data2 from the snapshot scaled by the old range over the new one.
        /// </summary>
        private static void getHold()
        {
            // The snapshot is taken once per hold; getData clears previousHeldDataNeedsToBeSaved
            // when the hold ends.
            if ((heldDataNeedsToBeSaved == true) && (previousHeldDataNeedsToBeSaved == false))
            {
                for (int i = 0; i < memorySize; i++)
                {
                    memorizedData1[i] = data1[i]; memorizedData2[i] = data2[i];
                }

                previousHeldDataNeedsToBeSaved = true;
            }



            // The trigger search reads data1/data2 as left by the previous pass, before this pass
            // rescales them.
            if (Oscilloscope.trigIndex == 1)
            {
                int index = calculateTriggerIndex.getIndex(ch1Period);
                internalTriggerIndex = getTriggerIndexForTheHeldData(data1, ch1Frequency, index);
                int finalTriggerIndex = internalTriggerIndex + index;

                // Same 90 percent clamp as getTriggerIndex; the result is stored only when
                // isThereTigger is true.
                if (finalTriggerIndex > 0.9 * SignalGenerator.memorySize) finalTriggerIndex = (int)(0.9 * SignalGenerator.memorySize);
                if (finalTriggerIndex < 0) finalTriggerIndex = 0;

                if (isThereTigger == true) triggerMemoryIndex = finalTriggerIndex;
            }
            else if (Oscilloscope.trigIndex == 2)
            {
                int index = calculateTriggerIndex.getIndex(ch2Period);
                internalTriggerIndex = getTriggerIndexForTheHeldData(data2, ch2Frequency, index);
                int finalTriggerIndex = internalTriggerIndex + index;

                if (finalTriggerIndex > 0.9 * SignalGenerator.memorySize) finalTriggerIndex = (int)(0.9 * SignalGenerator.memorySize);
                if (finalTriggerIndex < 0) finalTriggerIndex = 0;

                if (isThereTigger == true) triggerMemoryIndex = finalTriggerIndex;
            }

            if (Oscilloscope.ch1On == true)
            {
                // Each sample becomes bias + gain × (snapshot − bias), clipped to 0..254. With 2 V
                // before the hold and 1 V now, gain is 2: 150 becomes 172 and 250 becomes 254
                // after clipping.
                double gain = ch1VRangeBeforeHold / Oscilloscope.ch1RangeInVolts;
                int[] temp1 = new int[memorySize];

                for (int i = 0; i < memorySize; i++)
                {
                    temp1[i] = (int)(gain * (memorizedData1[i] - bias));
                    temp1[i] = temp1[i] + bias;
                    if (temp1[i] > 254) temp1[i] = 254;
                    if (temp1[i] < 0) temp1[i] = 0;
                }

                for (int i = 0; i < memorySize; i++)
                {

                    data1[i] = (byte)(temp1[i]);
                }
            }


            if (Oscilloscope.ch2On == true)
            {
                // Channel 2 is rebuilt the same way from its own snapshot and recorded range.
                double gain = ch2VRangeBeforeHold / Oscilloscope.ch2RangeInVolts;
                int[] temp2 = new int[memorySize];

                for (int i = 0; i < memorySize; i++)
                {
                    temp2[i] = (int)(gain * (memorizedData2[i] - bias));
                    temp2[i] = temp2[i] + bias;
                    if (temp2[i] > 254) temp2[i] = 254;
                    if (temp2[i] < 0) temp2[i] = 0;
                }

                for (int i = 0; i < memorySize; i++)
                {

                    data2[i] = (byte)(temp2[i]);
                }
            }

        }



    }

}
