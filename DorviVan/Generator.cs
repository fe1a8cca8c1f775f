/*
 * Drives the instrument's arbitrary waveform output through the shared USBDevice and
 * ArbitraryGenerator state. updateSignal uploads the samples held in signal. It switches the
 * output bits to arbitrary mode and sends the sampling rate. It then packs each sample into two
 * bytes of USBDevice.dataOut, sends them with command 6, and applies a fixed amplitude and zero
 * offset. The setters and the waveform selectors compare against a cached previous value and call
 * getDllSetUp or sendSamplingfreq only when it changed. Every public method but
 * turnOffTheGenerator returns at once while InitializeTheInstrument.calibrationInProgress is set,
 * and turnOffTheGenerator reaches the device only through setters that check it.
 */
using System;

namespace DorviVan
{
    public class Generator
    {
        static System.Windows.Window arbGenerator;
        /// <summary>
        /// Copied into ArbitraryGenerator.filterBypass by updateSignal, which writes it to bit 7 of
        /// the first word's LSB byte.
        /// </summary>
        public static bool reconstructionFilter = true;
        public static double samplingRate = 1000000;
        /// <summary>
        /// Source samples for updateSignal, which reads arbSignalPlot.arbDataSize entries, so a
        /// replacement array must be at least that long.
        /// </summary>
        public static int[] signal = new int[arbSignalPlot.arbDataSize];
        /// <summary>
        /// Last values the setters applied, used to skip a repeated call with an unchanged value;
        /// starting values such as -1 and 10000 make a first call apply unless it passes exactly
        /// that number.
        /// </summary>
        static double previousSamplingrate = -1, previousSignalfrequency = -1, previousOffset = 10000, previousAmplitude = 10000;
        static int previousDuty = 10000;
        /// <summary>
        /// Last waveform index applied; generateSine, generatePulse and generateSquare call
        /// getDllSetUp only when their index differs from it.
        /// </summary>
        static int previousIndex = 1000000;

        static public void updateSignal()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ArbitraryGenerator.standard = false;
                // Index 1000 is cached in previousIndex, so a later generateSine, generatePulse or
                // generateSquare sees a change and reconfigures.
                ArbitraryGenerator.signalIndex = 1000;
                previousIndex = ArbitraryGenerator.signalIndex;
                ArbitraryGenerator.arbgen = true;
                // With arbgen true, each of second-word MSB bits 7 to 4 is written as false, and
                // setScope then sends the updated words.
                USBDevice.getSecondWordByteMSB(7, ! ArbitraryGenerator.arbgen);
                USBDevice.getSecondWordByteMSB(6, ! ArbitraryGenerator.arbgen);
                USBDevice.getSecondWordByteMSB(5, ! ArbitraryGenerator.arbgen);
                USBDevice.getSecondWordByteMSB(4, ! ArbitraryGenerator.arbgen);
                USBDevice.setScope();

                USBDevice.getDCGainregister(3, ArbitraryGenerator.arbgen);
                USBDevice.getDCGainregister(6, ! ArbitraryGenerator.arbgen);
                USBDevice.setDCGains();

                // One-packet mode is switched to memory-size transfer for the upload and flagged
                // so it can be restored once the samples are sent.
                if (USBDevice.onePacketTransfer)
                {
                    USBDevice.doMemorySizeTransfer();
                    USBDevice.resetToOnePacketdataTransfer = true;
                }

                ArbitraryGenerator.filterBypass = reconstructionFilter;
                USBDevice.getFirstWordByteLSB(7, ArbitraryGenerator.filterBypass);
                USBDevice.getThirdWordByteLSB(1, false);
                USBDevice.setScope();
                // Sends samplingRate without the clamping setSamplingRate applies, and caches it
                // so a following setSamplingRate with the same value does nothing.
                ArbitraryGenerator.sendSamplingfreq(samplingRate);
                previousSamplingrate = samplingRate;

                int[] sineData = new int[arbSignalPlot.arbDataSize];
                if (ArbitraryGenerator.filterBypass)
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                        sineData[i] = signal[i];
                }
                else
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        sineData[i] = signal[i];
                    }
                }

                // darray splits the samples into a first half whose low byte gets bit 0 set and a
                // second half whose bit 0 is cleared.
                int darray = arbSignalPlot.signalPlotMemorySize;
                // When the mapping starts at 1, sample 0 goes out on its own as a command-1
                // packet, with its high byte in dataOut[7] and its low byte in dataOut[6].
                if (calibrate.dataMappingStartingPoint == 1)
                {
                    USBDevice.dataOut[7] = (byte)(sineData[0] >> 8);
                    USBDevice.dataOut[6] = (byte)(sineData[0] % 256);
                    USBDevice.dataOut[1] = 1;
                    USBDevice.send();
                }

                for (int i = 0; i < arbSignalPlot.arbDataSize - calibrate.dataMappingStartingPoint; i++)
                {
                    // Each remaining sample fills two bytes: the byte at 2i+3 takes the sample
                    // shifted right by 6, and the byte at 2i+2 keeps sample bits 2 to 5 in its
                    // upper four bits, because the cast to byte drops the rest. For sample 1000:
                    // 1000 >> 6 = 15, 1000 / 4 = 250, 250 % 64 = 58, 58 << 4 = 928, which
                    // truncates to 160.
                    USBDevice.dataOut[2 * i + 3] = (byte)(sineData[i + calibrate.dataMappingStartingPoint] >> 6);
                    USBDevice.dataOut[2 * i + 2] = (byte)((sineData[i + calibrate.dataMappingStartingPoint] / 4) % 64 << 4);
                    // Continuing the example, 160 becomes 161 in the first half and stays 160 in
                    // the second.
                    if (i < darray / 2)
                    {
                        if (USBDevice.dataOut[2 * i + 2] % 2 == 0)
                            USBDevice.dataOut[2 * i + 2]++;
                    }
                    else
                    {
                        if (USBDevice.dataOut[2 * i + 2] % 2 == 1)
                            USBDevice.dataOut[2 * i + 2]--;
                    }
                    // Leaves bit 2 of every low byte clear, so only the entry marked by the next
                    // loop carries it.
                    if ((USBDevice.dataOut[2 * i + 2] / 4) % 2 != 0)
                        USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] - 4);
                }

                // Only i == darray - 2, if reached, gets 4 added to its low byte; with darray 4096
                // that is dataOut[8190].
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    if (i == darray - 2)
                        USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] + 4);
                }

                USBDevice.dataOut[1] = 6;
                USBDevice.send();

                // Puts back the one-packet mode switched off before the upload.
                if (USBDevice.resetToOnePacketdataTransfer)
                {
                    USBDevice.doOnePacketTransfer();
                    USBDevice.resetToOnePacketdataTransfer = false;
                }

                // setAmplitude multiplies by 1000, so the value passed is divided by 1000 and
                // peakToPeakAmplitude ends up as 2000. The value passed, 2, is what gets cached in
                // previousAmplitude.
                ArbitraryGenerator.peakToPeakAmplitude = 2000.0;

                setAmplitude(ArbitraryGenerator.peakToPeakAmplitude / 1000.0);

                // setOffset receives 0 here and applies it only if the cached offset is not
                // already 0.
                ArbitraryGenerator.offset = 0;
                setOffset(1000.0 * ArbitraryGenerator.offset);
            }
        }
        /// <summary>
        /// Stores value × 1000 as peakToPeakAmplitude, so 2 becomes 2000, and pushes it with
        /// getDllSetUp.
        /// </summary>
        static public void setAmplitude(double value)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (value != previousAmplitude)
                {
                    ArbitraryGenerator.peakToPeakAmplitude = 1000.0 * value;
                    ArbitraryGenerator.getDllSetUp();

                    previousAmplitude = value;
                }
            }
        }
        /// <summary>
        /// Scales by 1000 the same way as setAmplitude: 0.5 becomes an offset of 500.
        /// </summary>
        static public void setOffset(double value)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (value != previousOffset)
                {
                    ArbitraryGenerator.offset = value * 1000.0;
                    ArbitraryGenerator.getDllSetUp();
                    previousOffset = value;
                }
            }
        }
        /// <summary>
        /// Out-of-range requests are clamped to the plot's limits before sending; the change test
        /// uses the unclamped request while the cache keeps the clamped value, so a repeated
        /// out-of-range request is sent each time.
        /// </summary>
        static public void setSamplingRate(double value)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (value != previousSamplingrate)
                {
                    if (value > arbSignalPlot.maxSamplingRate)
                    {
                        value = arbSignalPlot.maxSamplingRate;
                    }

                    if (value < arbSignalPlot.minimumSamplingRate)
                    {
                        value = arbSignalPlot.minimumSamplingRate;
                    }

                    ArbitraryGenerator.sendSamplingfreq(value);
                    previousSamplingrate = value;
                }
            }
        }
        /// <summary>
        /// Clamps to ArbitraryGenerator's duty-cycle limits after the change test, so the cache
        /// holds the clamped value.
        /// </summary>
        static public void setDutyCycle(int value)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (value != previousDuty)
                {
                    if (value < ArbitraryGenerator.dutyCycleLowerLimit)
                    {
                        value = ArbitraryGenerator.dutyCycleLowerLimit;
                    }

                    if (value > ArbitraryGenerator.dutyCycleUpperLimit)
                    {
                        value = ArbitraryGenerator.dutyCycleUpperLimit;
                    }

                    ArbitraryGenerator.dutyCycle = value;
                    ArbitraryGenerator.getDllSetUp();
                    previousDuty = value;
                }
            }
        }

        /// <summary>
        /// Clears second-word LSB bit 0 and first-word LSB bit 6 and sends them;
        /// makeTheSignalSingleCycle sets the same two bits.
        /// </summary>
        static public void makeTheSignalContinueous()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                bool burstEnabled = false, forcesingleCycle = false;
                USBDevice.getSecondWordByteLSB(0, burstEnabled);
                USBDevice.getFirstWordByteLSB(6, forcesingleCycle);
                USBDevice.setScope();
            }
        }
        static public void makeTheSignalSingleCycle()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                bool burstEnabled = true, forcesingleCycle = true;
                USBDevice.getSecondWordByteLSB(0, burstEnabled);
                USBDevice.getFirstWordByteLSB(6, forcesingleCycle);
                USBDevice.setScope();
            }
        }
        /// <summary>
        /// Sets no dataOut byte itself, so the packet sent holds whatever earlier calls left in
        /// dataOut.
        /// </summary>
        static public void generateOneCycleOfTheSignal()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
                USBDevice.send();
        }
        /// <summary>
        /// Unlike amplitude and offset, the frequency is stored as given, with no scaling.
        /// </summary>
        static public void setSignalFrequency(double value)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (value != previousSignalfrequency)
                {
                    ArbitraryGenerator.signalFrequency = value;
                    ArbitraryGenerator.getDllSetUp();

                    previousSignalfrequency = value;
                }
            }
        }
        /// <summary>
        /// Selects index 0; generatePulse uses 44 and generateSquare 1, and each records its index
        /// whether or not it reconfigured.
        /// </summary>
        static public void generateSine()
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
        static public void generatePulse()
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

        static public void generateSquare()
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
        /// <summary>
        /// initializeGenerator does not check the calibration flag itself, so this guard is what
        /// blocks it during calibration.
        /// </summary>
        static public void turnOnTheGenerator()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                InitializeTheInstrument.initializeGenerator();
                Menu.generator = false;
            }
        }

        /// <summary>
        /// During calibration only Menu.generator changes here, since the setters are guarded;
        /// setSamplingRate(0) is raised to minimumSamplingRate rather than sent as 0.
        /// </summary>
        static public void turnOffTheGenerator()
        {
            Menu.generator = false;

            setAmplitude(0);
            setOffset(0);
            setSamplingRate(0);
        }
  
        ~Generator()
        {
            System.GC.Collect();
        }
    }
}
