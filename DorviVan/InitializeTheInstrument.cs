/*
 * Starts up and configures the instrument. start resets the transfer mode and several control bits
 * and connects over USB. On success it pulses three third-word bits and runs channel calibration
 * with calibrationInProgress set. It then initializes the scope, the generator and the logic
 * analyzer according to the Menu flags. Calibration values travel as a 24-element array:
 * getCalValues reads them, and loadCalValues and loadDefaultCalValues write the same fields in the
 * same order and then call start. initializeScope and initializeSpectrum reset the shared
 * Oscilloscope settings to defaults, each doing so only when the other view is not already active.
 */
using System;

namespace DorviVan
{
    public class InitializeTheInstrument
    {
        /// <summary>
        /// Set true at the start of start and cleared at its end, whether or not the connection
        /// succeeds.
        /// </summary>
        public static bool overRideUSBConnection;
        /// <summary>
        /// Raised only around calibrate.calibrateChannels; while set, the Generator methods that
        /// check it return without touching the device.
        /// </summary>
        public static bool calibrationInProgress;
        public static bool dll;
        /// <summary>
        /// Set by loadCalValues and loadDefaultCalValues before they call start; start clears it on
        /// both of its paths.
        /// </summary>
        public static bool loadCal;

        public static void start()
        {
            // High-speed transfer is turned off and written to second-word LSB bit 0 before any
            // connection attempt.
            USBDevice.highSpeedTransferMode = false;
            USBDevice.getSecondWordByteLSB(0, USBDevice.highSpeedTransferMode);
            dll = true;
            overRideUSBConnection = true;

            scopeMeasurements.howManyCounts = 0;

            USBDevice.getThirdWordByteLSB(1, false);
            USBDevice.getThirdWordByteLSB(0, false);
            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.getFirstWordByteLSB(3, false);
            USBDevice.getThirdWordByteLSB(1, false);
            USBDevice.getThirdWordByteLSB(4, false);
            USBDevice.getFirstWordByteLSB(5, false);

            SignalGenerator signalGenerator = new SignalGenerator();
            timer t = new timer();
            // When connect returns false, nothing below runs except clearing the two flags at the
            // end.
            if (USBDevice.connect())
            {
                // These three bits are held set across four setScope calls, then cleared and sent
                // once more, so the device sees them set and then released.
                USBDevice.getThirdWordByteLSB(5, true);
                USBDevice.getThirdWordByteMSB(5, true);
                USBDevice.getThirdWordByteMSB(4, true);

                USBDevice.setScope();
                USBDevice.setScope();
                USBDevice.setScope();
                USBDevice.setScope();

                USBDevice.getThirdWordByteLSB(5, false);
                USBDevice.getThirdWordByteMSB(5, false);
                USBDevice.getThirdWordByteMSB(4, false);

                USBDevice.setScope();

                // Both calibration flags cover calibrateChannels and the following zero
                // sampling-frequency send. They are cleared before the subsystems are initialized,
                // so Generator methods reached from there are not blocked.
                SignalGenerator.calibrationIsBeingDone = true;
                calibrationInProgress = true;
                calibrate.calibrateChannels();

                ArbitraryGenerator.sendSamplingfreq(0);

                SignalGenerator.calibrationIsBeingDone = false;
                calibrationInProgress = false;

                // Each subsystem starts only when its Menu flag is set, in the order scope,
                // generator, logic analyzer.
                if (Menu.scope)
                    initializeScope();

                if (Menu.arbIsAvailable)
                    initializeGenerator();

                if (Menu.LogicAnalyzerIsAvailable)
                    initializeLogicAnalyzer();

                Oscilloscope.stopTheTimer = true;

            }
            // Runs on both paths, so loadCal is false after start even when connect fails.
            overRideUSBConnection = false;
            loadCal = false;
        }

        /// <summary>
        /// Sends two command-3 packets, the first with dataOut[0] = 0 and the second with 1. The
        /// second does not write dataOut[4], which keeps the 0 from the first. The method then
        /// writes burst, single-cycle and second-word MSB bits 7 to 4 as false and sends them with
        /// setScope.
        /// </summary>
        public static void initializeGenerator()
        {
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = (byte)0;
            USBDevice.dataOut[2] = (byte)0;
            USBDevice.dataOut[4] = (byte)0;
            USBDevice.dataOut[5] = (byte)0;
            USBDevice.send();

            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = (byte)24;
            USBDevice.dataOut[2] = (byte)0;
            USBDevice.dataOut[5] = (byte)164;
            USBDevice.send();

            bool burstEnabled = false, forcesingleCycle = false;
            ArbitraryGenerator.burst = false;
            USBDevice.getThirdWordByteLSB(1, ArbitraryGenerator.burst);
            USBDevice.getFirstWordByteLSB(6, forcesingleCycle);
            USBDevice.getSecondWordByteLSB(0, burstEnabled);

            ArbitraryGenerator.arbgen = true;
            USBDevice.getSecondWordByteMSB(7, ! ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(6, ! ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(5, ! ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(4, ! ArbitraryGenerator.arbgen);
            USBDevice.setScope();
        }

        /// <summary>
        /// Sends the same two packets and bit settings as initializeGenerator; start calls it when
        /// Menu.LogicAnalyzerIsAvailable is set.
        /// </summary>
        static void initializeLogicAnalyzer()
        {
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = (byte)0;
            USBDevice.dataOut[2] = (byte)0;
            USBDevice.dataOut[4] = (byte)0;
            USBDevice.dataOut[5] = (byte)0;
            USBDevice.send();

            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 1;
            USBDevice.dataOut[3] = (byte)24;
            USBDevice.dataOut[2] = (byte)0;
            USBDevice.dataOut[5] = (byte)164;
            USBDevice.send();

            bool burstEnabled = false, forcesingleCycle = false;
            ArbitraryGenerator.burst = false;
            USBDevice.getThirdWordByteLSB(1, ArbitraryGenerator.burst);
            USBDevice.getFirstWordByteLSB(6, forcesingleCycle);
            USBDevice.getSecondWordByteLSB(0, burstEnabled);

            ArbitraryGenerator.arbgen = true;
            USBDevice.getSecondWordByteMSB(7, !ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(6, !ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(5, !ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(4, !ArbitraryGenerator.arbgen);
            USBDevice.setScope();
        }

        /// <summary>
        /// Returns USBDevice.thisUSBAddress as it stands, without connecting.
        /// </summary>
        public static int getUSBPortID()
        {
            return USBDevice.thisUSBAddress;
        }

        /// <summary>
        /// Fixed layout: 0 to 3 hold generator values, 4 to 7 the per-channel gain 20 and 80
        /// adjustments, 8 to 11 the same with both channels on, 12 to 19 those eight again for
        /// lower sampling rates, and 20 to 23 the gain 4 adjustments. loadCalValues reads the same
        /// positions, so this array can be passed back unchanged.
        /// </summary>
        public static double[] getCalValues()
        {
            double[] calValues = new double[24];
            calValues[0] = ArbitraryGenerator.arbAmplitudeCorrectionFactor;
            calValues[1] = ArbitraryGenerator.arbGenCalOffsetvalue;
            calValues[2] = ArbitraryGenerator.arbDacRefValue;
            calValues[3] = ArbitraryGenerator.DCbase;
            calValues[4] = Oscilloscope.ch1Gain20CalAdjustmentAmount;
            calValues[5] = Oscilloscope.ch1Gain80CalAdjustmentAmount;
            calValues[6] = Oscilloscope.ch2Gain20CalAdjustmentAmount;
            calValues[7] = Oscilloscope.ch2Gain80CalAdjustmentAmount;
            calValues[8] = Oscilloscope.ch1Gain20CalAdjustmentAmountBothChOn;
            calValues[9] = Oscilloscope.ch1Gain80CalAdjustmentAmountBothChOn;
            calValues[10] = Oscilloscope.ch2Gain20CalAdjustmentAmountBothChOn;
            calValues[11] = Oscilloscope.ch2Gain80CalAdjustmentAmountBothChOn;
            calValues[12] = Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount;
            calValues[13] = Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount;
            calValues[14] = Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount;
            calValues[15] = Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount;
            calValues[16] = Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
            calValues[17] = Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;
            calValues[18] = Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
            calValues[19] = Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;
            calValues[20] = Oscilloscope.ch1Gain4CalAdjustmentAmount;
            calValues[21] = Oscilloscope.ch2Gain4CalAdjustmentAmount;
            calValues[22] = Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount;
            calValues[23] = Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount;

            return calValues;
        }

        /// <summary>
        /// An array shorter than 24 is rejected before any value changes. Any error clears loadCal
        /// and is passed on to the caller.
        /// </summary>
        public static void loadCalValues(double[] calValues)
        {
            try
            {
                // Entries after index 23 are ignored; a null array fails on Length and goes
                // through the catch like any other error.
                if (calValues.Length < 24)
                    throw new ArgumentException("calValues must hold 24 entries.", "calValues");
                // Raised before the fields change; start clears it when it finishes.
                loadCal = true;

                ArbitraryGenerator.arbAmplitudeCorrectionFactor = calValues[0];
                ArbitraryGenerator.arbGenCalOffsetvalue = calValues[1];
                ArbitraryGenerator.arbDacRefValue = calValues[2];
                ArbitraryGenerator.DCbase = calValues[3];

                Oscilloscope.ch1Gain20CalAdjustmentAmount = calValues[4];
                Oscilloscope.ch1Gain80CalAdjustmentAmount = calValues[5];
                Oscilloscope.ch2Gain20CalAdjustmentAmount = calValues[6];
                Oscilloscope.ch2Gain80CalAdjustmentAmount = calValues[7];

                Oscilloscope.ch1Gain20CalAdjustmentAmountBothChOn = calValues[8];
                Oscilloscope.ch1Gain80CalAdjustmentAmountBothChOn = calValues[9];
                Oscilloscope.ch2Gain20CalAdjustmentAmountBothChOn = calValues[10];
                Oscilloscope.ch2Gain80CalAdjustmentAmountBothChOn = calValues[11];

                Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount = calValues[12];
                Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount = calValues[13];
                Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount = calValues[14];
                Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount = calValues[15];

                Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = calValues[16];
                Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = calValues[17];
                Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = calValues[18];
                Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = calValues[19];

                Oscilloscope.ch1Gain4CalAdjustmentAmount = calValues[20];
                Oscilloscope.ch2Gain4CalAdjustmentAmount = calValues[21];
                Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount = calValues[22];
                Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount = calValues[23];

                // start then connects and runs calibrateChannels with these values already in
                // place.
                start();
            }
            catch
            {
                loadCal = false;
                // A bare throw passes on the original exception with its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Writes fixed values to the same 24 fields in the same order as loadCalValues, then calls
        /// start; unlike loadCalValues it has no try or catch around start.
        /// </summary>
        public static void loadDefaultCalValues()
        {
            loadCal = true;

            ArbitraryGenerator.arbAmplitudeCorrectionFactor = 1.00097730644788;
            ArbitraryGenerator.arbGenCalOffsetvalue = 1580.342336;
            ArbitraryGenerator.arbDacRefValue = 1.0146;
            ArbitraryGenerator.DCbase = -3512.0;

            Oscilloscope.ch1Gain20CalAdjustmentAmount = 652.387263931334;
            Oscilloscope.ch1Gain80CalAdjustmentAmount = 750.343305233866;
            Oscilloscope.ch2Gain20CalAdjustmentAmount = 642.270777121186;
            Oscilloscope.ch2Gain80CalAdjustmentAmount = 759.233561519533;

            Oscilloscope.ch1Gain20CalAdjustmentAmountBothChOn = 662.817385260016;
            Oscilloscope.ch1Gain80CalAdjustmentAmountBothChOn = 788.417946722358;
            Oscilloscope.ch2Gain20CalAdjustmentAmountBothChOn = 654.422138564289;
            Oscilloscope.ch2Gain80CalAdjustmentAmountBothChOn = 793.71802200377;

            Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount = 646.679397419095;
            Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount = 753.773033328354;
            Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount = 637.819846838713;
            Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount = 765.537053056061;

            Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = 656.727462287992;
            Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = 787.195180717856;
            Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = 648.180610246956;
            Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = 801.489787817001;

            Oscilloscope.ch1Gain4CalAdjustmentAmount = 613.213291816413;
            Oscilloscope.ch2Gain4CalAdjustmentAmount = 602.210700470954;
            Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount = 609.213375445455;
            Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount = 597.866490442306;
            start();
        }

        public static void initializeScope()
        {
            // High-speed transfer is switched off even when the reset below is skipped.
            if (USBDevice.highSpeedTransferMode)
                Scope.deActivateHighSpeedDataTransfer();

            // Menu.scope is set before the check. If the spectrum view is already on, only this
            // flag and the high-speed step take effect and the shared Oscilloscope settings stay
            // as they are.
            Menu.scope = true;
            if (Menu.spectrum == false)
            {
                Oscilloscope.ch1On = true;
                Oscilloscope.ch2On = true;
                scopeMeasurements.auto = false;
                scopeMeasurements.measurementsIsBeingDone = true;
                if (Menu.Atmel)
                {
                    // When that Menu flag is set, the whole second-word MSB byte is replaced by
                    // SignalGenerator.bias and sent.
                    USBDevice.secondWordByteMSB = (byte)(SignalGenerator.bias);
                    USBDevice.setScope();
                }
                dataRecorder.hardwareBasedTiming = true;
                Oscilloscope.externalClock = false;
                LogicAnalyzer.samplingClockActive = false;
                // One-packet transfer, the logic analyzer sampling clock and the external clock
                // are all turned off and written to their bits.
                USBDevice.onePacketTransfer = false;
                USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
                USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
                USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);
                // The default is plain sampling with one average; the flag below switches to
                // averaging over 10.
                Oscilloscope.numberOfAverages = 1;
                Oscilloscope.numberOfSignalsInPeakDetectMode = 1;
                Oscilloscope.average = false;
                Oscilloscope.sampling = true;

                if (Menu.ACcoupled500PS50Ohms)
                {
                    Oscilloscope.average = true;
                    Oscilloscope.sampling = false;
                    Oscilloscope.numberOfAverages = 10;
                }

                // Default view: both channels on, coupling index 0, division indexes 7 and 15,
                // probe setting 1, rising auto trigger, no single or normal trigger, no inversion
                // or channel math, yt display.
                Oscilloscope.trigIndex = 1;
                Oscilloscope.acDcIndexCh1 = 0;
                Oscilloscope.acDcIndexCh2 = 0;
                Oscilloscope.ch1On = true;
                Oscilloscope.ch2On = true;
                Oscilloscope.ch1VDivIndex = 7;
                Oscilloscope.ch2VDivIndex = 7;
                Oscilloscope.timeDivIndex = 15;
                Oscilloscope.ch1ProbeSetting = 1;
                Oscilloscope.ch2ProbeSetting = 1;
                Oscilloscope.ch1VoltageProbe = true;
                Oscilloscope.ch2VoltageProbe = true;
                Oscilloscope.risingTrig = true;
                Oscilloscope.singleTrigger = false;
                Oscilloscope.autoTrigger = true;
                Oscilloscope.holdDataForTheExternalSingleTrigger = false;
                Oscilloscope.normalTriggerCommandIsSent = false;
                Oscilloscope.normalTrigger = false;
                Oscilloscope.stop = false;
                Oscilloscope.history = false;
                Oscilloscope.invCh1 = false;
                Oscilloscope.invCh2 = false;
                Oscilloscope.ch1PlusCh2 = false;
                Oscilloscope.ch1MinusCh2 = false;
                Oscilloscope.xy = false;
                Oscilloscope.yt = true;
                Oscilloscope.ch1Order = true;
                Oscilloscope.singleTrigger = false;
                Oscilloscope.triggerPointShift = 0;
                Oscilloscope.pk_detect = false;
                Oscilloscope.envelope = false;
                Oscilloscope.bandwidthLimit = false;
                Oscilloscope.ch1PositionAdustValue = 0;
                Oscilloscope.ch2PositionAdustValue = 0;
                Oscilloscope.triggerPointShift = 0;

                // The previous-value fields are set to numbers unlike the new settings, for
                // example 1000 against a volts-per-division index of 7 and 100 against a trigger
                // index of 1.
                Oscilloscope.previousDivideBYanother2 = false;
                Oscilloscope.previousDivideByEight = false;
                Oscilloscope.previousRisingTrig = false;
                Oscilloscope.previousForNormalTrigger = true;
                Oscilloscope.previousEnableLOwFrequencyCondition = false;
                Oscilloscope.previousDontUseExternalTrigger = false;

                Oscilloscope.previousch1VDivIndex = 1000;
                Oscilloscope.previousch2VDivIndex = 1000;
                Oscilloscope.previousAcDcIndexCh1 = 1000;
                Oscilloscope.previousAcDcIndexCh2 = 1000;
                Oscilloscope.previousTrigIndex = 100;
                Oscilloscope.previousClockFromDDSForSampleRate = 0;
                Oscilloscope.previousDivideByFour = 0;

                // Oscilloscope.getDllSetUp runs before the offsets, trigger threshold and trigger
                // position are zeroed.
                Oscilloscope.getDllSetUp();
                Scope.setCH1Offset(0);
                Scope.setCH2Offset(0);
                Scope.setTriggerThreshold(0);
                Scope.setTriggerPosition(0);
            }
        }

        /// <summary>
        /// Menu.spectrum is set first, and the reset runs only when the scope view is off. Unlike
        /// initializeScope, this leaves the trigger index, trigger shift and display flags alone.
        /// It resets the sampling rate through SignalGenerator and sends auto triggering with
        /// getTrigger.
        /// </summary>
        public static void initializeSpectrum()
        {
            if (USBDevice.highSpeedTransferMode)
                Scope.deActivateHighSpeedDataTransfer();

            Menu.spectrum = true;
            if (Menu.scope == false)
            {
                Oscilloscope.ch1On = true;
                Oscilloscope.ch2On = true;
                if (Menu.Atmel)
                {
                    USBDevice.secondWordByteMSB = (byte)(SignalGenerator.bias);
                    USBDevice.setScope();
                }
                dataRecorder.hardwareBasedTiming = true;
                Oscilloscope.externalClock = false;
                LogicAnalyzer.samplingClockActive = false;
                USBDevice.onePacketTransfer = false;
                USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
                USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
                USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

                // average and sampling change here only under this flag; otherwise they keep their
                // current values.
                if (Menu.ACcoupled500PS50Ohms)
                {
                    Oscilloscope.average = true;
                    Oscilloscope.sampling = false;
                    Oscilloscope.numberOfAverages = 10;
                }

                Oscilloscope.acDcIndexCh1 = 0;
                Oscilloscope.acDcIndexCh2 = 0;
                Oscilloscope.ch1On = true;
                Oscilloscope.ch2On = true;
                Oscilloscope.ch1VDivIndex = 7;
                Oscilloscope.ch2VDivIndex = 7;

                Oscilloscope.timeDivIndex = 15;
                Oscilloscope.ch1ProbeSetting = 1;
                Oscilloscope.ch2ProbeSetting = 1;
                Oscilloscope.ch1VoltageProbe = true;
                Oscilloscope.ch2VoltageProbe = true;

                Oscilloscope.previousDivideBYanother2 = false;
                Oscilloscope.previousDivideByEight = false;

                Oscilloscope.previousch1VDivIndex = 1000;
                Oscilloscope.previousch2VDivIndex = 1000;
                Oscilloscope.previousAcDcIndexCh1 = 1000;
                Oscilloscope.previousAcDcIndexCh2 = 1000;
                Oscilloscope.previousClockFromDDSForSampleRate = 0;
                Oscilloscope.previousDivideByFour = 0;

                Oscilloscope.getDllSetUp();
                Scope.setCH1Offset(0);
                Scope.setCH2Offset(0);
                // The sampling rate and auto trigger are set up before the per-channel dB per
                // division is set to 10.
                SignalGenerator.resetSamplingRateToDefault();
                Oscilloscope.autoTrigger = true;
                Oscilloscope.normalTrigger = false;
                Oscilloscope.singleTrigger = false;
                Oscilloscope.getTrigger();

                //spectrum
                SpectrumAnalyzer.ch1dBDiv = 10;
                SpectrumAnalyzer.ch2dBDiv = 10;
            }

        }

        ~InitializeTheInstrument()

        {
            System.GC.Collect();
        }
    }
}
