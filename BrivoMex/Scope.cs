/*
 * Static front end for a two-channel USB oscilloscope. Many setters first check that calibration
 * is not running, then turn requested scales, coupling, trigger and probe settings into indexes
 * and flags on Oscilloscope, USBDevice and SignalGenerator, and push them with getDllSetUp or
 * setScope. Acquisition runs through the getCHxNewData methods, which poll updateData until
 * triggerCounter moves. updateHardwareBasedData reshapes SignalGenerator.data1 and data2, averages
 * them in the signalTemp history, records extremes, clips them and stores them in ch1Data and
 * ch2Data. The getCHxData methods turn those integer samples into volts, first rebuilding them
 * from a raw USB frame in high speed mode. Measurement methods read the stored extremes or the raw
 * memory and return large sentinel values such as 1000000 when a result is invalid.
 */
using System;
using System.Printing; 
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.IO.Ports;

namespace BrivoMex
{
    public class Scope
    {
        /// <summary>
        /// Shared tick source for high speed mode. startMicroTimer attaches OnTimedEvent with an
        /// interval of 10, and stopMicroTimer detaches it and zeroes the tick count.
        /// </summary>
        static MicroTimer finetimer = new MicroTimer();
        /// <summary>
        /// A count that OnTimedEvent increments once per timer event, not a time read from a clock.
        /// getHighSpeedData takes a snapshot of it before and after each USB receive.
        /// </summary>
        static ulong timeInMicroseconnds = 0;
        /// <summary>
        /// These are snapshots taken by getHighSpeedData. Pre is taken before a receive and post
        /// after a successful one; the processing value is the gap from the previous post to the
        /// next pre. getDeltaTimeBetweenTriggers combines all three.
        /// </summary>
        static ulong preRecieveTimeInMicroseconnds = 0;
        static UInt32 signalProcessingTimeInMicroseconnds = 0;
        static ulong postRecieveTimeInMicroseconnds = 0; 

        /// <summary>
        /// Number of times the rise time and RMS methods call their scopeMeasurements routine
        /// before reading its result.
        /// </summary>
        static int numberOfMeasurements = 1;
        /// <summary>
        /// Positions of the extremes found by updateHardwareBasedData within the first numData
        /// stored samples.
        /// </summary>
        static int ch1PeakIndex = 0;
        static int ch2PeakIndex = 0;
        static int ch1MinIndex = 0;
        static int ch2MinIndex = 0;
        /// <summary>
        /// Last requested volts per division after division by the probe factor. setCH1Probe
        /// multiplies it back by the probe factor to rebuild the value on the probe side.
        /// </summary>
        static double ch1VoltagePerDiv = 1;
        static double ch2VoltagePerDiv = 1;
        /// <summary>
        /// The requested value is kept even when setTimePerDiv snaps the index to a table entry, so
        /// high speed mode and deActivateHighSpeedDataTransfer can apply it again.
        /// </summary>
        static double timePerDiv = 10000; //10 us
        /// <summary>
        /// setTriggerThreshold adds this offset to the threshold before converting it to counts, so
        /// a new offset needs the threshold recomputed, which setCH1Offset does.
        /// </summary>
        public static double ch1Offset = 0; // -4 V to 4 V
        public static double ch2Offset = 0; // -4 V to 4 V
        /// <summary>
        /// Last threshold after setTriggerThreshold clamps it to ±120. The scale, offset and
        /// trigger-source setters pass it back in to refresh SignalGenerator.trigValue.
        /// </summary>
        public static double trigVoltage = 0;//-10 V to 10 V
        /// <summary>
        /// Only setTriggerMode("Stopped") sets this. It blocks timer.PerformOperation in
        /// updateHardwareBasedData and makes both mode getters report "Stopped".
        /// </summary>
        static bool stopTrigger = false;
        public static bool closeTheOscilloscope = false;
        public static bool ch1IsTheRefrenceChannel = false;
        public static bool ch2IsTheRefrenceChannel = false;
        /// <summary>
        /// singleTrigger sets this. While it is false, getTriggerMode and getTriggeringMode report
        /// "Stopped" whatever mode flag is set.
        /// </summary>
        public static bool enableTriggerCount = false;
        public static int positionChange = 0;
        /// <summary>
        /// The getCHxNewData loops end early only when this value changes while they call
        /// updateData. In this class it is otherwise only read, or reset to 0 by resetTriggerCount.
        /// </summary>
        public static int triggerCounter = 0; 
        /// <summary>
        /// Clip bounds applied after peak detection, symmetric around zero. With halfNumData H,
        /// stored samples end up in the range 1-H to H-1.
        /// </summary>
        static int upperLimit = SignalGenerator.halfNumData - 1;
        static int lowerLimit = 1 - SignalGenerator.halfNumData;
        /// <summary>
        /// Number of history columns currently summed into the average, from 1 up to
        /// Oscilloscope.numberOfAverages. It returns to 1 when the channel's settings, or the
        /// trigger or timing, have changed.
        /// </summary>
        static int ch1NumberOfSignalSummation = 0;
        static int ch2NumberOfSignalSummation = 0;

       
        /// <summary>
        /// Averaging history. The first index is the sample position and the second is age, with
        /// column 0 the newest. changeDataLength reallocates it to include the extra points, which
        /// throws the history away.
        /// </summary>
        static int[,] signalTempCh1 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
        static int[,] signalTempCh2 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];

        /// <summary>
        /// Integer samples in stored form, where a smaller value means a higher voltage because the
        /// getters negate them. The length is numData plus numberOfAdditionalDataPointsRequired.
        /// </summary>
        public static int[] ch1Data = new int[SignalGenerator.numData];
        public static int[] ch2Data = new int[SignalGenerator.numData];
        /// <summary>
        /// Extra samples beyond numData, requested through setNumberOfDataPoints. This count sizes
        /// every buffer above, so each change to it is followed by changeDataLength.
        /// </summary>
        static int numberOfAdditionalDataPointsRequired = 0;
 

        
        /// <summary>
        /// Snaps the requested volts per division, after division by the probe factor, to the
        /// nearest entry of Oscilloscope.voltPerDivVals. For example, 1 V/div with a 10x probe
        /// looks for the entry nearest 0.1. Index 0 is never a candidate because both loops start
        /// at 1, and a tie keeps the lower index because only a strictly smaller distance replaces
        /// the choice.
        /// </summary>
        public static void setCH1VoltsPerDiv(double voltagePerDiv)
        {

            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ch1VoltagePerDiv = voltagePerDiv;
                ch1VoltagePerDiv /= Oscilloscope.ch1ProbeSetting;
                double[] distArray = new double[Oscilloscope.voltPerDivVals.Length];
                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    distArray[i] = Math.Abs(ch1VoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                }
                int closestIndex = 0;
                // This starting distance is larger than any expected gap. If the table has a
                // single entry, closestIndex stays 0.
                double theDistance = 1000000;
                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    if (distArray[i] < theDistance)
                    {
                        theDistance = distArray[i];
                        closestIndex = i;
                    }
                }
                Oscilloscope.ch1VDivIndex = closestIndex;
                // The index is pushed to the instrument first. Offset and threshold are then
                // reapplied, because both are converted using the range of the new scale.
                Oscilloscope.getDllSetUp();
                setCH1Offset(ch1Offset);
                setTriggerThreshold(trigVoltage);
            }
        }

        /// <summary>
        /// Same nearest-entry search as setCH1VoltsPerDiv, using the CH2 probe factor and writing
        /// ch2VDivIndex.
        /// </summary>
        public static void setCH2VoltsPerDiv(double voltagePerDiv)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                ch2VoltagePerDiv = voltagePerDiv;
                ch2VoltagePerDiv /= Oscilloscope.ch2ProbeSetting;
                double[] distArray = new double[Oscilloscope.voltPerDivVals.Length];
                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    distArray[i] = Math.Abs(ch2VoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                }
                int closestIndex = 0;
                double theDistance = 1000000;
                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    if (distArray[i] < theDistance)
                    {
                        theDistance = distArray[i];
                        closestIndex = i;
                    }
                }
                Oscilloscope.ch2VDivIndex = closestIndex;
                Oscilloscope.getDllSetUp();
                setCH2Offset(ch2Offset);
                setTriggerThreshold(trigVoltage);
            }
        }

        /// <summary>
        /// In high speed mode the requested value is stored and turned straight into a sample rate.
        /// Otherwise it is snapped to the nearest table entry and clamped to a minimum index and a
        /// maximum of 34. Larger indexes also trigger the side effects below.
        /// </summary>
        public static void setTimePerDiv(double time)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                // The high speed path returns before the table search, so the minimum index, the
                // data-size reset and the mode switch below do not apply to it.
                if (USBDevice.highSpeedTransferMode)
                {
                    timePerDiv = time;
                    getTimePerDivForTheHighSpeedMode(timePerDiv);
                    return;
                };
                timePerDiv = time;
                // The entries follow a 1-2-5 sequence. The indexes tested below hold these values:
                // 3 holds 1, 6 holds 10, 19 holds 100000, 27 holds 100000000 and 34 holds
                // 20000000000.
                double[] timePerDivArray = {.1, .2, .5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000,
                                                   200000, 500000, 1000000, 2000000, 5000000, 10000000, 20000000, 50000000, 100000000, 200000000, 500000000, 1000000000, 2000000000, 5000000000, 10000000000, 20000000000, 50000000000} ;

                double[] distArray = new double[timePerDivArray.Length];
                for (int i = 0; i < timePerDivArray.Length; i++)
                {
                    // Example: a request of 7 is 2 away from entry 5 (value 5) and 3 away from
                    // entry 6 (value 10), so index 5 wins. Because the test below is a strict <,
                    // an exact midpoint such as 7.5 keeps the lower entry.
                    distArray[i] = Math.Abs(timePerDiv - timePerDivArray[i]);
                }
                int closestIndex = 0;
                double theDistance = 10000000000000;
                for (int i = 0; i < timePerDivArray.Length; i++)
                {
                    if (distArray[i] < theDistance)
                    {
                        theDistance = distArray[i];
                        closestIndex = i;
                    }
                }
                int minimumTimePerDivAllowedIndex = 3;
                // With sl907 the floor rises to index 6 and applies whatever the AC coupled flags
                // say. Without sl907, the floor of 3 is skipped when either 50 Ohm AC coupled flag
                // is set.
                if (Menu.sl907)
                {
                    minimumTimePerDivAllowedIndex = 6;
                    if(closestIndex < minimumTimePerDivAllowedIndex)
                    {
                        closestIndex = minimumTimePerDivAllowedIndex;
                    }
                }
                if (!Menu.ACcoupled500PS50Ohms && !Menu.ACcoupled1GHzVRange50Ohms && closestIndex < minimumTimePerDivAllowedIndex)
                {
                    closestIndex = minimumTimePerDivAllowedIndex; //We limit the fastest speed to 10 ns
                }
                // Above index 19 the record drops its extra points and returns to numData. This
                // also reallocates the averaging buffers.
                if (closestIndex > 19)
                {
                    setTheDataSizeToDefault(); 
                }
                // Above index 27 high speed transfer is turned off. That call runs
                // setTimePerDiv(500), which lands on index 11 and returns. This call then carries
                // on, and its own index overwrites the nested one.
                if (closestIndex > 27)
                {
                    deActivateHighSpeedDataTransfer();
                }
                // Entry 35 is never selected; any request nearer to it is capped to entry 34.
                if (closestIndex > 34)
                {
                    closestIndex = 34;
                }
                // timeDivIndex is written before getDllSetUp, which pushes it to the instrument.
                Oscilloscope.timeDivIndex = closestIndex;
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Clamps the requested length to the range numData to 5000 and stores only the surplus
        /// over numData. For example, 6000 becomes 5000 and stores 5000 - numData extras, while any
        /// value below numData stores 0. The resize that follows clears the averaging history.
        /// </summary>
        public static void setNumberOfDataPoints(int dataPoints)
        {
            //We need to set the maximum at 5000, because we want to see 
            //at least 10 divs. 
            if (dataPoints > 5000){ dataPoints = 5000; }
            if(dataPoints < SignalGenerator.numData){dataPoints = SignalGenerator.numData;}
            numberOfAdditionalDataPointsRequired = dataPoints - SignalGenerator.numData;
            changeDataLength();
        }

        /// <summary>
        /// Removes the extra points. setTimePerDiv calls this above index 19, and
        /// activateHighSpeedDataTransfer does the same reset directly.
        /// </summary>
        public static void setTheDataSizeToDefault()
        {
            numberOfAdditionalDataPointsRequired = 0;
            changeDataLength();
        }

        /// <summary>
        /// The strings are matched exactly, including case. Any string other than "Stopped" clears
        /// both stop flags, even one that names no mode, so acquisition restarts with the mode
        /// unchanged. "Stopped" leaves the mode flags as they are.
        /// </summary>
        public static void setTriggerMode(string mode)
        {
            if (mode == "Auto"){autoTrigger();}
            if (mode == "Normal"){normalTrigger();}
            if (mode == "Single"){singleTrigger();}
            if (mode == "Stopped")
            {
                Oscilloscope.stopTheTimer = true;
                stopTrigger = true;
            }
            else
            {
                Oscilloscope.stopTheTimer = false;
                stopTrigger = false;
            }
        }

        /// <summary>
        /// Later checks override earlier ones, so either stop condition beats any mode. An empty
        /// string comes back only when no mode flag is set and enableTriggerCount is true.
        /// </summary>
        public static string getTriggerMode()
        {
            string theMode = "";
            if (Oscilloscope.autoTrigger) { theMode = "Auto"; }
            if (Oscilloscope.normalTrigger) { theMode = "Normal"; }
            if (Oscilloscope.singleTrigger) { theMode = "Single"; }
            if(!enableTriggerCount){theMode = "Stopped";}
            if(stopTrigger){theMode = "Stopped";}
            return theMode;
        }

        /// <summary>
        /// getCH1Coupling reports index 0 as DC and every other index as AC.
        /// </summary>
        public static void DCcoupleCH1()
        {

            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.acDcIndexCh1 = 0;
                Oscilloscope.getDllSetUp();
            }
        }

        public static void DCcoupleCH2()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.acDcIndexCh2 = 0;
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Index 2 is used for AC; the coupling getters treat any nonzero index as AC.
        /// </summary>
        public static void ACcoupleCH1()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.acDcIndexCh1 = 2;
                Oscilloscope.getDllSetUp();
            }
        }

        public static void ACcoupleCH2()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.acDcIndexCh2 = 2;
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Stores the negated position. getHighSpeedData negates it back and clamps it to -512..0,
        /// so in high speed mode only negative positions move the window. For example, -100 makes
        /// output sample i read raw sample i + 100, while 100 is clamped to 0.
        /// </summary>
        public static void setTriggerPosition(int triggerPosition)
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.triggerPointShift = -triggerPosition;
            }
        }

        /// <summary>
        /// getTriggeringChannel reports trigIndex 0 as External. In high speed mode the source goes
        /// out as bit 2 of the third word through setScope instead of getDllSetUp. The threshold is
        /// not refreshed here, because trigValue is only derived for indexes 1 and 2.
        /// </summary>
        public static void triggererOnExternal()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.trigIndex = 0;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getThirdWordByteLSB(2, false);
                    USBDevice.setScope();
                    return;
                }
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// The threshold is reapplied after the source changes, because setTriggerThreshold
        /// converts it with the range and offset of the triggering channel.
        /// </summary>
        public static void triggerOnCH1()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.trigIndex = 1;
                Oscilloscope.getDllSetUp();
                setTriggerThreshold(trigVoltage);
            }
        }

        public static void triggerOnCH2()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.trigIndex = 2;
                Oscilloscope.getDllSetUp();
                setTriggerThreshold(trigVoltage);
            }
        }

        /// <summary>
        /// trigIndex 3 reads back as "Alt.". setTriggerThreshold has no branch for it, so trigValue
        /// keeps the value from the last single-channel source.
        /// </summary>
        public static void triggerOnCH1AndCH2()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                Oscilloscope.trigIndex = 3;
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Acts only when the slope actually changes. In high speed mode the slope is sent as bit 3
        /// of the third word using the inverse of risingTrig, so rising sends false.
        /// </summary>
        public static void triggerOnRisingEdge()
        {
            if (!InitializeTheInstrument.calibrationInProgress && !Oscilloscope.risingTrig)
            {
                Oscilloscope.risingTrig = true;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getThirdWordByteLSB(3, !Oscilloscope.risingTrig);
                    USBDevice.setScope();
                    return;
                }
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Mirror of triggerOnRisingEdge: it clears risingTrig, and in high speed mode sends true
        /// in the same bit.
        /// </summary>
        public static void triggerOnFallingEdge()
        {
            if (!InitializeTheInstrument.calibrationInProgress && Oscilloscope.risingTrig)
            {
                Oscilloscope.risingTrig = false;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getThirdWordByteLSB(3, !Oscilloscope.risingTrig);
                    USBDevice.setScope();
                    return;
                }
                Oscilloscope.getDllSetUp();
            }
        }

        /// <summary>
        /// Repeated calls do nothing once auto is active. The three mode flags are set so that only
        /// one is true. In high speed mode only the normal flag, false here, is sent as bit 3 of
        /// the first word. Otherwise the DLL setup, trigger and sampling rate are refreshed in that
        /// order.
        /// </summary>
        public static void autoTrigger()
        {
            if (!InitializeTheInstrument.calibrationInProgress && !Oscilloscope.autoTrigger)
            {
                Oscilloscope.autoTrigger = true;
                Oscilloscope.normalTrigger = false;
                Oscilloscope.singleTrigger = false;

                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getFirstWordByteLSB(3, Oscilloscope.normalTrigger);
                    USBDevice.setScope();
                    return;
                }
                Oscilloscope.getDllSetUp();
                Oscilloscope.getTrigger();
                Oscilloscope.getsamplingRate();
            }
        }

        /// <summary>
        /// Same steps as autoTrigger with normalTrigger set, so high speed mode sends true in the
        /// same bit.
        /// </summary>
        public static void normalTrigger()
        {
            if (!InitializeTheInstrument.calibrationInProgress && !Oscilloscope.normalTrigger)
            {
                Oscilloscope.autoTrigger = false;
                Oscilloscope.normalTrigger = true;
                Oscilloscope.singleTrigger = false;

                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getFirstWordByteLSB(3, Oscilloscope.normalTrigger);
                    USBDevice.setScope();
                    return;
                }
                Oscilloscope.getDllSetUp();
                Oscilloscope.getTrigger();
                Oscilloscope.getsamplingRate();
            }
        }

        /// <summary>
        /// Every call rearms single capture: it clears both captured flags and enables the trigger
        /// count, even if single mode is already active. The flag switch and refresh run only on
        /// entry into single mode. In high speed mode nothing is sent to the device.
        /// </summary>
        public static void singleTrigger()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                SignalGenerator.internalSignleTriggerDataIsCaputured = false;
                SignalGenerator.externalSignleTriggerDataIsCaputured = false;
                enableTriggerCount = true;

                if (!Oscilloscope.singleTrigger)
                {
                    Oscilloscope.autoTrigger = false;
                    Oscilloscope.normalTrigger = false;
                    Oscilloscope.singleTrigger = true;

                    if (USBDevice.highSpeedTransferMode)
                    {
                        return;
                    }

                    Oscilloscope.getDllSetUp();
                    Oscilloscope.getTrigger();
                    Oscilloscope.getsamplingRate();
                }
            }
        }

        /// <summary>
        /// Steps run in order: the probe factor is stored and pushed first, then the offset is
        /// reapplied, then the scale is recomputed with the new factor. A failure partway leaves
        /// the earlier steps in effect.
        /// </summary>
        public static void setCH1Probe(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress)
                {
                    Oscilloscope.ch1ProbeSetting = value;
                    Oscilloscope.getDllSetUp();
                    setCH1Offset(ch1Offset);
                    // The stored input-referred volts per division is multiplied by the new probe
                    // factor before it is passed back, so the input-referred scale is kept.
                    // Exceptions are ignored.
                    setCH1VoltsPerDiv(ch1VoltagePerDiv * Oscilloscope.ch1ProbeSetting);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Example of the rescaling: with 0.1 V/div stored and a new 10x probe, setCH2VoltsPerDiv
        /// receives 1.0 and divides by 10 again. The stored 0.1 V/div is kept, and the table index
        /// is chosen again.
        /// </summary>
        public static void setCH2Probe(double value)
        {

            try
            {
                if (!InitializeTheInstrument.calibrationInProgress)
                {
                    Oscilloscope.ch2ProbeSetting = value;
                    Oscilloscope.getDllSetUp();
                    setCH2Offset(ch2Offset);
                    setCH2VoltsPerDiv(ch2VoltagePerDiv * Oscilloscope.ch2ProbeSetting);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lowers the interpolation threshold from the default 30000 to 800, so
        /// updateHardwareBasedData sends fewer signals through sinc interpolation. It marks CH1 as
        /// the reference and clears the CH2 flag.
        /// </summary>
        public static void setCH1AsTheRefrence()
        {
            SignalGenerator.interpolationThresholdfreq = 800; //If the frequency is below 800 Hz, we will use interpolation
            ch1IsTheRefrenceChannel = true; 
            ch2IsTheRefrenceChannel = false; 
        }

        public static void setCH2AsTheRefrence()
        {
            SignalGenerator.interpolationThresholdfreq = 800; //If the frequency is below 800 Hz, we will use interpolation
            ch2IsTheRefrenceChannel = true;
            ch1IsTheRefrenceChannel = false;
        }

        /// <summary>
        /// Restores the 30000 threshold and clears both reference flags.
        /// </summary>
        public static void setTheRefrenceToDefault()
        {
            SignalGenerator.interpolationThresholdfreq = 30000;
            ch2IsTheRefrenceChannel = false;
            ch1IsTheRefrenceChannel = false;
        }

        /// <summary>
        /// Turns the offset into a position adjustment. The gain step is 2 by default, 4 when
        /// ch1Gain4 is set and 1 when ch1Gain1 is set; ch1Gain1 wins if both are set. Example:
        /// range 1 V, step 2 and gain factor 1 give -1.5 / 2 = -0.75, so an offset of 2 stores
        /// -1500. The threshold is reapplied because its count depends on the offset.
        /// </summary>
        public static void setCH1Offset(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress)
                {
                    ch1Offset = value;
                    double gainIndex = 2;
                    if (Oscilloscope.ch1Gain4) { gainIndex = 4; }
                    if (Oscilloscope.ch1Gain1) { gainIndex = 1; }
                    double theGain = -(1.5) / (Oscilloscope.ch1RangeInVolts * gainIndex * Oscilloscope.ch1GainFactor);
                    Oscilloscope.ch1PositionAdustValue = 1000 * theGain * ch1Offset;
                    Oscilloscope.changeGainsAndCalibrate();
                    setTriggerThreshold(trigVoltage);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same computation as setCH1Offset, using the CH2 gain flags, range and gain factor.
        /// </summary>
        public static void setCH2Offset(double value)
        {
            try
            {
                if (!InitializeTheInstrument.calibrationInProgress)
                {
                    ch2Offset = value;
                    double gainIndex = 2;
                    if (Oscilloscope.ch2Gain4) { gainIndex = 4; }
                    if (Oscilloscope.ch2Gain1) { gainIndex = 1; }
                    double theGain = -(1.5) / (Oscilloscope.ch2RangeInVolts * gainIndex * Oscilloscope.ch2GainFactor);
                    Oscilloscope.ch2PositionAdustValue = 1000 * theGain * ch2Offset;
                    Oscilloscope.changeGainsAndCalibrate();
                    setTriggerThreshold(trigVoltage);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clamps the value to 1..256, and turns averaging on only above 1. For example, 300
        /// becomes 256 with averaging on, and 0 becomes 1 with averaging off.
        /// </summary>
        public static void setNumberOfDataToBeAveraged(int value)
        {
            try
            {
                if (value > 256) { value = 256; }
                if (value < 1) { value = 1; }
                if (value > 1) { Oscilloscope.average = true; }
                else { Oscilloscope.average = false; }
                Oscilloscope.numberOfAverages = value; //This is the size of memory array used in the average
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clamps the threshold to ±120 and converts it to ADC counts, but only for a CH1 or CH2
        /// source: counts = (int)((threshold + offset) * halfNumData / range) + bias, truncated
        /// toward zero. Example: threshold 0.5 V, offset 0.5 V and range 2 V give halfNumData / 2 +
        /// bias.
        /// </summary>
        public static void setTriggerThreshold(double value)
        {
            try
            {
                if (value > 120.0) { value = 120.0; }
                if (value < -120.0) { value = -120.0; }
                trigVoltage = value;
                if (Oscilloscope.trigIndex == 1)
                {
                    double theGoal = trigVoltage + ch1Offset;
                    SignalGenerator.trigValue = ((int)(theGoal * SignalGenerator.halfNumData / Oscilloscope.ch1RangeInVolts)) + SignalGenerator.bias;
                }
                if (Oscilloscope.trigIndex == 2)
                {
                    double theGoal = trigVoltage + ch2Offset;
                    SignalGenerator.trigValue = ((int)(theGoal * SignalGenerator.halfNumData / Oscilloscope.ch2RangeInVolts)) + SignalGenerator.bias;
                }
                // On Atmel hardware the count is sent as one byte of the second word; the byte
                // cast keeps only its low 8 bits.
                if (Menu.Atmel)
                {
                    USBDevice.secondWordByteMSB = (byte)SignalGenerator.trigValue;
                    USBDevice.setScope();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Values above 50 turn the limit off and are not stored. Lower values are raised to at
        /// least 20 and stored: 10 stores 20 and 40 stores 40. While the limit is on,
        /// updateHardwareBasedData uses scopeFilter.applySmoothFilter for both channels.
        /// </summary>
        public static void setBandwidth(int value)
        {
            try
            {
                if (value > 50) 
                {
                    Oscilloscope.bandwidthLimit = false;
                }
                else
                {
                    if (value < 20) { value = 20; }
                    Oscilloscope.scopeBandwidth = value;
                    Oscilloscope.bandwidthLimit = true;
                }
            }
            catch
            {
            }
        }

        public static void turnOnTheOscilloscope() //This does not stop the function generator
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                InitializeTheInstrument.initializeScope();
            }
        }

        /// <summary>
        /// Runs even during calibration. It clears Menu.scope, switches SignalGenerator to
        /// hardware-based timing and sends the memory size transfer, then forces a garbage
        /// collection.
        /// </summary>
        public static void turnOffTheOscilloscope() //This does not stop the function generator
        {
            Menu.scope = false;
            SignalGenerator.hardwareBasedTiming = true;

            USBDevice.doMemorySizeTransfer();
            GC.Collect();
        }

        public static double getCh1Frequency()
        {
            return SignalGenerator.ch1Frequency;
        }

        public static double getCh2Frequency()
        {
            return SignalGenerator.ch2Frequency;
        }

        /// <summary>
        /// Gets a new recording of memory ch1  from the oscilloscope.
        /// </summary>
        /// <returns>The ch1 data.</returns>
        public static double[] getCH1NewData()
        {
            // Calls updateData until triggerCounter differs from its starting value, at most 11
            // times, since waitCounter reaches 11 before the break. It then returns the current
            // CH1 data whether or not a new trigger was seen.
            int startTrigger = triggerCounter;
            int waitCounter = 0;
            while(triggerCounter == startTrigger)
            {
                updateData();
                waitCounter ++;
                if(waitCounter > 10){break;}
            }
            return getCH1Data();
        }

        /// <summary>
        /// Gets a new recording of memory ch2  from the oscilloscope.
        /// </summary>
        /// <returns>The ch2 data.</returns>
        public static double[] getCH2NewData()
        {
            // Same bounded polling as getCH1NewData, then returns CH2.
            int startTrigger = triggerCounter;
            int waitCounter = 0;
            while(triggerCounter == startTrigger)
            {
                updateData();
                waitCounter ++;
                if(waitCounter > 10){break;}
            }
            return getCH2Data();
        }

        /// <summary>
        /// Gets a new recording of memory ch1 and ch2 synchronously from the oscilloscope.
        /// </summary>
        /// <returns>The ch1 data.</returns>
        public static double[] getSychronizedCH1AndCh2NewData()
        {
            // Polling happens only with hardware-based timing. In any other mode updateData does
            // nothing, so the loop would add no new data.
            if (SignalGenerator.hardwareBasedTiming)
            {
                int startTrigger = triggerCounter;
                int waitCounter = 0;
                while(triggerCounter == startTrigger)
                {
                    updateData();
                    waitCounter ++;
                    if(waitCounter > 10){break;}
                }
            }
            return getSychronizedCH1AndCh2Data();
        }

        /// <summary>
        /// //returns the ch1 data that is already captured. This method does not acquire
        /// a new set of data. update needs to be call prior to use of this method that returns
        /// the ch1 data.
        /// </summary>
        /// <returns>The ch1 data.</returns>
        public static double[] getCH1Data()
        {
            // In high speed mode this call first receives a USB frame and rebuilds ch1Data from
            // it.
            if (USBDevice.highSpeedTransferMode)
            {
                getHighSpeedCH1Data();
            }
            // Conversion is volts = -sample * range / numData - OscilloscopeMouse.ch1DCOffset. For
            // example, with range 2 V a stored sample of -numData / 4 gives 0.5 V before that
            // offset is subtracted. The output length follows ch1Data, so it includes any extra
            // points.
            double[] CH1DataForGui = new double[ch1Data.Length];

            // After a failed USB receive, every entry is set to 1000000, the same marker the
            // measurement methods return.
            if (!SignalGenerator.USBRecieveHasFailed)
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    CH1DataForGui[i] = (double)(-ch1Data[i] *
                        Oscilloscope.ch1RangeInVolts / SignalGenerator.numData)
                        - OscilloscopeMouse.ch1DCOffset;
                }
            }
            else { for (int i = 0; i < ch1Data.Length; i++) {CH1DataForGui[i] = 1000000; } }
            return CH1DataForGui;
        }

        /// <summary>
        /// //returns the cg12 and ch1 data that is already captured. This method does not acquire
        /// a new set of data. update needs to be call prior to use of this method that returns
        /// the ch1 data.
        /// </summary>
        /// <returns>The ch1 data.</returns>
        public static double[] getSychronizedCH1AndCh2Data()
        {
            if (USBDevice.highSpeedTransferMode)
            {
                getHighSpeedSychronizedCH1AndCh2Data();
            }
            // CH1 fills the first ch1Data.Length entries and CH2 the rest, each converted as in
            // getCH1Data. This needs ch2Data to be at least as long as ch1Data, which holds
            // because changeDataLength sizes both together.
            double[] sychronizedCh1AndCh2DataForGui = new double[2*ch1Data.Length];

            if (!SignalGenerator.USBRecieveHasFailed)
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    sychronizedCh1AndCh2DataForGui[i] = (double)(-ch1Data[i] *
                        Oscilloscope.ch1RangeInVolts / SignalGenerator.numData)
                        - OscilloscopeMouse.ch1DCOffset;
                    sychronizedCh1AndCh2DataForGui[i + ch1Data.Length] = (double)(-ch2Data[i] *
                        Oscilloscope.ch2RangeInVolts / SignalGenerator.numData)
                        - OscilloscopeMouse.ch2DCOffset;
                }
            }
            else { for (int i = 0; i < 2*ch1Data.Length; i++) { sychronizedCh1AndCh2DataForGui[i] = 1000000; } }
            return sychronizedCh1AndCh2DataForGui;
        }

        /// <summary>
        /// //returns the ch2 data that is already captured. This method does not acquire
        /// a new set of data. update needs to be call prior to use of this method that returns
        /// the ch2 data.
        /// </summary>
        /// <returns>The ch2 data.</returns>
        public static double[] getCH2Data()
        {
            // Same conversion as getCH1Data, with the CH2 range and DC offset.
            if (USBDevice.highSpeedTransferMode)
            {
                getHighSpeedCH2Data();
            }

            double[] CH2DataForGui = new double[ch2Data.Length];
            if (!SignalGenerator.USBRecieveHasFailed)
            {
                for (int i = 0; i < ch2Data.Length; i++)
                {
                    CH2DataForGui[i] = (double)(-ch2Data[i] *
                        Oscilloscope.ch2RangeInVolts / SignalGenerator.numData)
                        - OscilloscopeMouse.ch2DCOffset;
                }
            }
            else { for (int i = 0; i < ch2Data.Length; i++) { CH2DataForGui[i] = 1000000; } }
            return CH2DataForGui;
        }

        /// <summary>
        /// This function gets the time per division.
        /// </summary>
        public static string getTimePerDiv()
        {
            // getTimeDiv runs before the label is read. The label is the table value at
            // timeDivIndex, then timeLabelUnit, then "/Div".
            Oscilloscope.getTimeDiv();
            string theLabel = Convert.ToString(Oscilloscope.timeDivVals[Oscilloscope.timeDivIndex])
                              + Oscilloscope.timeLabelUnit + "/Div";
            return theLabel;
        }

        /// <summary>
        /// This function gets the ch1 voltage per division.
        /// </summary>
        public static string getCH1VoltsPerDiv()
        {
            // getScaling runs first. The label joins ch1VerticalScalePerDiv, a space, ch1DivUnit
            // and "/Div".
            Oscilloscope.getScaling();
            string theLabel = Convert.ToString(Oscilloscope.ch1VerticalScalePerDiv)
                              + " " + Oscilloscope.ch1DivUnit + "/Div";
            return theLabel;
        }


        /// <summary>
        /// This function gets the ch2 voltage per division.
        /// </summary>
        public static string getCH2VoltsPerDiv()
        {
            Oscilloscope.getScaling();
            string theLabel = Convert.ToString(Oscilloscope.ch2VerticalScalePerDiv)
                              + " " + Oscilloscope.ch2DivUnit + "/Div";
            return theLabel;
        }

        /// <summary>
        /// This function gets which channel is triggering the oscilliscope.
        /// </summary>
        public static string getTriggeringChannel()
        {
            string triggerChannel = "";
            // Any index outside 0..3 returns an empty string.
            if (Oscilloscope.trigIndex == 0) { triggerChannel = "External"; }
            if (Oscilloscope.trigIndex == 1) { triggerChannel = "CH1"; }
            if (Oscilloscope.trigIndex == 2) { triggerChannel = "CH2"; }
            if (Oscilloscope.trigIndex == 3) { triggerChannel = "Alt."; }
            return triggerChannel;
        }

        /// <summary>
        /// This function gets the triggering mode of the oscilloscope.
        /// </summary>
        public static string getTriggeringMode()
        {
            // Same order of checks as getTriggerMode: later checks win, so either stop condition
            // reports "Stopped".
            string triggerMode = "";
            if (Oscilloscope.autoTrigger) { triggerMode = "Auto"; }
            if (Oscilloscope.normalTrigger) { triggerMode = "Normal"; }
            if (Oscilloscope.singleTrigger) { triggerMode = "Single"; }
            if (!enableTriggerCount) { triggerMode = "Stopped"; }
            if (stopTrigger) { triggerMode = "Stopped"; }
            return triggerMode;
        }

        /// <summary>
        /// This method gets the slope of the triggering slope
        /// </summary>
        public static string getTriggerSlope()
        {
            string theSlope = "";
            if (Oscilloscope.risingTrig) { theSlope = "Rising"; }
            else { theSlope = "Falling"; }
            return theSlope;
        }

        /// <summary>
        /// This method gets the trigger threshold use for internal triggering.
        /// </summary>
        public static string getTriggerThreshold()
        {
            // For internal sources the threshold is formatted to three decimals, so 0.25 gives
            // "0.250 V". The external source always reports the fixed text "1.0 V".
            if (Oscilloscope.trigIndex != 0)
            {
                return String.Format("{0:0.000}", trigVoltage) + " V";
            }
            return "1.0 V";
        }

        /// <summary>
        /// This method gets the ch1 probe setting.
        /// </summary>
        public static double getCH1Probe()
        {
            return Oscilloscope.ch1ProbeSetting;
        }

        /// <summary>
        /// This method gets the ch2 probe setting.
        /// </summary>
        public static double getCH2Probe()
        {
            return Oscilloscope.ch2ProbeSetting;
        }

        /// <summary>
        /// This method gets the ch1 coupling mode.
        /// </summary>
        public static string getCH1Coupling()
        {
            string couplingString = "AC";
            if (Oscilloscope.acDcIndexCh1 == 0) { couplingString = "DC"; }
            return couplingString;
        }


        /// <summary>
        /// This method gets the ch2 coupling mode.
        /// </summary>
        public static string getCH2Coupling()
        {
            string couplingString = "AC";
            if (Oscilloscope.acDcIndexCh2 == 0) { couplingString = "DC"; }
            return couplingString;
        }

        /// <summary>
        /// This method gets the ch1 offset.
        /// </summary>
        public static double getCH1Offset()
        {
            return ch1Offset;
        }

        /// <summary>
        /// This method gets the ch2 offset.
        /// </summary>
        public static double getCH2Offset()
        {
            return ch2Offset;
        }

        /// <summary>
        /// This method gets the trigger count.
        /// </summary>
        public static int getTriggerCount()
        {
            return triggerCounter;
        }

        /// <summary>
        /// This method resets the trigger count.
        /// </summary>
        public static void resetTriggerCount()
        {
            triggerCounter = 0;
        }

        /// <summary>
        /// This method gets the data recording counter.
        /// </summary>
        public static int getDataCaptureCount()
        {
            return SignalGenerator.dataTranferCounter;
        }

        /// <summary>
        /// This method resets the data recording counter.
        /// </summary>
        public static void resetDataCaptureCount()
        {
            SignalGenerator.dataTranferCounter = 0;
        }

        /// <summary>
        /// This method gets the 50,000 points stored in the oscilloscope's memoory before
        /// the trigger event.
        /// </summary>
        public static double[] getCH1FullMemoryData()
        {
            // Each raw sample s becomes -2 * gainFactor * s + 2 * bias, then the usual conversion
            // -x * range / numData minus the DC offset. With a gain factor of 1 this equals 2 * (s
            // - bias) * range / numData.
            double Gain = -2;
            double originalBias = Gain * SignalGenerator.bias;
            
            // The output always has 100000 entries, whatever numData is.
            double[] CH1DataForGui = new double[100000];
            try
            {
                // The trigger index is raised to at least 51000, so startIndex is at least 1000.
                // The loop reads source indexes from startIndex up to 99999 into output positions
                // from 0, so only 100000 - startIndex entries are filled and the rest stay 0. For
                // example, a trigger index of 60000 starts at 10000 and fills 90000 entries.
                int fiftyThousandWithExactTriggerAtZero = SignalGenerator.triggerMemoryIndex;  //Trigger location
                if (fiftyThousandWithExactTriggerAtZero < 51000) 
                { 
                    fiftyThousandWithExactTriggerAtZero = 51000; 
                }
                int startIndex = fiftyThousandWithExactTriggerAtZero - 50000;
                for (int i = startIndex; i < CH1DataForGui.Length; i++)
                {
                    int loopCounter = i - startIndex;
                    CH1DataForGui[loopCounter] = Gain * Oscilloscope.ch1GainFactor * SignalGenerator.data1[i] - originalBias;
                    CH1DataForGui[loopCounter] = (double)(-CH1DataForGui[loopCounter] *
                        Oscilloscope.ch1RangeInVolts / SignalGenerator.numData)  
                        - OscilloscopeMouse.ch1DCOffset;
                }
            }
            catch
            {
            }
            // If data1 is shorter than the range read, the exception is caught and the partly
            // filled array is returned.
            return CH1DataForGui;
        }

        /// <summary>
        /// This method gets the 50,000 points stored in the oscilloscope's memoory before
        /// the trigger event.
        /// </summary>
        public static double[] getCH2FullMemoryData()
        {
            // Same mapping as getCH1FullMemoryData, using data2 and the CH2 gain factor, range and
            // DC offset.
            double Gain = -2;
            double originalBias = Gain * SignalGenerator.bias;

            double[] CH2DataForGui = new double[100000];
            try
            {
                int fiftyThousandWithExactTriggerAtZero = SignalGenerator.triggerMemoryIndex;  //Trigger location
                if (fiftyThousandWithExactTriggerAtZero < 51000)
                {
                    fiftyThousandWithExactTriggerAtZero = 51000;
                }
                int startIndex = fiftyThousandWithExactTriggerAtZero - 50000;
                for (int i = startIndex; i < CH2DataForGui.Length; i++)
                {
                    int loopCounter = i - startIndex;
                    CH2DataForGui[loopCounter] = Gain * Oscilloscope.ch2GainFactor * SignalGenerator.data2[i] - originalBias;
                    CH2DataForGui[loopCounter] = (double)(-CH2DataForGui[loopCounter] *
                        Oscilloscope.ch2RangeInVolts / SignalGenerator.numData)
                        - OscilloscopeMouse.ch2DCOffset;
                }
            }
            catch
            {
            }
            return CH2DataForGui;
        }

        /// <summary>
        /// This method gets the time between 2 successive trigger events.
        /// </summary>
        public static double getDeltaTimeBetweenTriggers()
        {
            // In high speed mode, adds the ticks across the last receive to the processing ticks
            // before it, then multiplies by 10 to match the timer interval of 10. Example: 30
            // ticks across the receive and 20 before it give 500. The ulong difference is cast to
            // UInt32, which keeps its low 32 bits. Any other mode returns 1000000.
            if (USBDevice.highSpeedTransferMode)
            {
                UInt32 deltaTimeInMicroseconnds = (UInt32)(postRecieveTimeInMicroseconnds - preRecieveTimeInMicroseconnds);
                UInt32 deltaTimeInNanoseconds = 10 * (deltaTimeInMicroseconnds + signalProcessingTimeInMicroseconnds);
                return deltaTimeInNanoseconds;
            }
            return 1000000; 
        }

        /// <summary>
        /// This method gets the oscilloscope's bandwidth.
        /// </summary>
        public static int getBandwidth()
        {
            // With no user limit, the value is chosen from the hardware flags and written back
            // into scopeBandwidth. sl907 gives 60; FreqCode 3, 2 and 1 give 1000, 500 and 300;
            // anything else gives 100. When SF900 is set, the last assignment leaves 1000. With a
            // limit, the stored setBandwidth value is returned.
            if (!Oscilloscope.bandwidthLimit)
            {
                if (Menu.sl907) { Oscilloscope.scopeBandwidth = 60; }
                else if (calibrate.FreqCode == 3) { Oscilloscope.scopeBandwidth = 1000; }
                else if (calibrate.FreqCode == 2) { Oscilloscope.scopeBandwidth = 500; }
                else if (calibrate.FreqCode == 1) { Oscilloscope.scopeBandwidth = 300; }
                else { Oscilloscope.scopeBandwidth = 100; }
                if(calibrate.SF900) { Oscilloscope.scopeBandwidth = 500; }
                if(calibrate.SF900) { Oscilloscope.scopeBandwidth = 1000; }
            }
            return Oscilloscope.scopeBandwidth;
        }

        /// <summary>
        /// This method makes the measurements automatic.
        /// </summary>
        public static void makeMeaurementsAutomatic() //These settings make meaurements automatic
        {
            // With auto set, updateHardwareBasedData averages CH1 over 10 captures while
            // scopeMeasurements.measurementsIsBeingDone is true, even when user averaging is off.
            scopeMeasurements.auto = true;
        }

        /// <summary>
        /// This method setts the measurements to manual.
        /// </summary>
        public static void makeMeaurementsManual()
        {
            scopeMeasurements.auto = false;
        }

        /// <summary>
        /// This method gets the ch1 rise time.
        /// </summary>
        public static double measureCH1RiseTime()
        {
            // Only one measurement flag is enabled, so scopeMeasurements works on the CH1 rise
            // time alone. The result is truncated toward zero to one decimal, so 12.37 becomes
            // 12.3.
            scopeMeasurements.ch1VoltageMeasurements = false;
            scopeMeasurements.Ch1FallTimeMeasurement = false;
            scopeMeasurements.Ch1RiseTimeMeasurement = true;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = false;
            scopeMeasurements.Ch2RiseTimeMeasurement = false;
            scopeMeasurements.Ch2FallTimeMeasurement = false;
            // numberOfMeasurements is 1, so getRiseCh1 runs once unless that field is changed.
            for (int i = 0; i < numberOfMeasurements; i++)
            {
                scopeMeasurements.getRiseCh1();
            }
            double theRiseTime = scopeMeasurements.CH1RiseTime;
            theRiseTime = Math.Truncate(theRiseTime * 10) / 10; //keep tenths only
            return theRiseTime;
        }

        /// <summary>
        /// This method gets the ch2 rise time.
        /// </summary>
        public static double measureCH2RiseTime()
        {
            // Same flag pattern for CH2, but truncation keeps three decimals, so 12.3456 becomes
            // 12.345.
            scopeMeasurements.ch1VoltageMeasurements = false;
            scopeMeasurements.Ch1FallTimeMeasurement = false;
            scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = false;
            scopeMeasurements.Ch2RiseTimeMeasurement = true;
            scopeMeasurements.Ch2FallTimeMeasurement = false;
            for (int i = 0; i < numberOfMeasurements; i++)
            {
                scopeMeasurements.getRiseCh2();
            }
            double theRiseTime = scopeMeasurements.CH2RiseTime;
            theRiseTime = Math.Truncate(theRiseTime * 1000) / 1000; //keep thousandths only
            return theRiseTime;
        }

        /// <summary>
        /// This method gets most of the timing data.
        /// </summary>
        /// <returns>The timing between the channels.</returns>
        static chToChTimingResults getTimingBetweenTheChannels()
        {
            //////////////////////////RISING RISING DATA
            int acceptableVariation = 20;
            // An edge is a point where the sample 10 positions later differs by more than
            // acceptableVariation (20 counts): upward for rising, downward for falling. Each
            // channel gets a first edge searched from index 0 and a second searched from 1000
            // samples past the first. An edge that is not found leaves its index at 0.
            int ch1InitialIndex = 0;
            int ch1RisingEdgeIndex = 0;
            int ch2InitialIndex = 0; 
            int ch2RisingEdgeIndex = 0;
            int ch2FallingEdgeIndex = 0;
            int ch1FallingEdgeIndex = 0;
            int ch1FallingEdgeIndex2 = 0;
            int ch2FallingEdgeIndex2 = 0; 
            

            // The search stops at memorySize - 100, so i + 10 stays inside the buffer.
            for (int i = 0; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] > (int)SignalGenerator.data1[i] + acceptableVariation)
                {
                    ch1InitialIndex = i;
                    break;
                }
            }
            // Starting 1000 samples after the first edge makes 1000 samples the shortest span this
            // code can measure; a second edge closer than that is skipped.
            for (int i = ch1InitialIndex + 1000; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] > (int)SignalGenerator.data1[i] + acceptableVariation)
                {
                    ch1RisingEdgeIndex = i;
                    break;
                }
            }

            for (int i = 0; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] < (int)SignalGenerator.data1[i] - acceptableVariation)
                {
                    ch1FallingEdgeIndex = i;
                    break;
                }
            }
            for (int i = ch1FallingEdgeIndex + 1000; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] < (int)SignalGenerator.data1[i] - acceptableVariation)
                {
                    ch1FallingEdgeIndex2 = i;
                    break;
                }
            }

            for (int i = 0; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] > (int)SignalGenerator.data2[i] + acceptableVariation)
                {
                    ch2InitialIndex = i;
                    break;
                }
            }
            for (int i = ch2InitialIndex + 1000; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] > (int)SignalGenerator.data2[i] + acceptableVariation)
                {
                    ch2RisingEdgeIndex = i;
                    break;
                }
            }

            for (int i = 0; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] < (int)SignalGenerator.data2[i] - acceptableVariation)
                {
                    ch2FallingEdgeIndex = i;
                    break;
                }
            }
            for (int i = ch2FallingEdgeIndex + 1000; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] < (int)SignalGenerator.data2[i] - acceptableVariation)
                {
                    ch2FallingEdgeIndex2 = i;
                    break;
                }
            }

            // Example: CH1 rises at 200 and again at 2200, and CH2 rises at 700. The span is 2000
            // samples and the delay 500. If CH2's first edge came before CH1's, the delay is taken
            // to CH2's second edge instead.
            int ch1RisingRisingSpan = ch1RisingEdgeIndex - ch1InitialIndex;
            int ch2RisingRisingSpan = ch2RisingEdgeIndex - ch2InitialIndex;
            int ch1CH2RisingDelay = ch2InitialIndex - ch1InitialIndex;
            if (ch1CH2RisingDelay < 0) { ch1CH2RisingDelay = ch2RisingEdgeIndex - ch1InitialIndex; }
            
            //The term above represents the delay of going from ch1 to ch2. If it is negative,
            //we get the delay between the first rising edge of ch1 and the 2nd rising edge of ch2.

            int ch1FallingFallingSpan = ch1FallingEdgeIndex2 - ch1FallingEdgeIndex;
            int ch2FallingFallingSpan = ch2FallingEdgeIndex2 - ch2FallingEdgeIndex;
            int ch1CH2FallingDelay = ch2FallingEdgeIndex - ch1FallingEdgeIndex;
            if (ch1CH2FallingDelay < 0) { ch1CH2FallingDelay = ch2FallingEdgeIndex2 - ch1FallingEdgeIndex; }
            
            // Spans are converted to seconds using samplingRate times
            // reconstructionDecimationfactor. The period is the mean of both channels' averaged
            // rise-to-rise and fall-to-fall spans.
            double theRate = SignalGenerator.samplingRate* Oscilloscope.reconstructionDecimationfactor;
            double theAverageCh1Cycle = (0.5 * (ch1RisingRisingSpan + ch1FallingFallingSpan));
            double theAverageCh2Cycle = (0.5 * (ch2RisingRisingSpan + ch2FallingFallingSpan));
            double theAverageCh1CycleInSeconds = theAverageCh1Cycle / theRate;
            double theAverageCh2CycleInSeconds = theAverageCh2Cycle / theRate;
            double theAveragePeriodInSeconds = (theAverageCh1CycleInSeconds + theAverageCh2CycleInSeconds) / 2.0;

            double theCh1RiseToCh2RiseDelay = ch1CH2RisingDelay / theRate;
            // Phase in degrees is delay * 360 / period. With spans of 2000, a delay of 500 and a
            // rate of 1e8, the period is 20 us, the delay 5 us and the phase 90.
            double theCh1RiseToCh2RisePhase = theCh1RiseToCh2RiseDelay * 360 / theAveragePeriodInSeconds;
            double theCh1FallToCh2FallDelay = ch1CH2FallingDelay / theRate;
            double theCh1FallToCh2FallPhase = theCh1FallToCh2FallDelay * 360 / theAveragePeriodInSeconds;

            chToChTimingResults results = new chToChTimingResults { ch1RiseToCh2RisePhase = theCh1RiseToCh2RisePhase, Ch1RiseToCh2RiseDelayTime = theCh1RiseToCh2RiseDelay,
                ch1FallToCh2FallPhase = theCh1FallToCh2FallPhase, Ch1FallToCh2FallDelayTime = theCh1FallToCh2FallDelay }; 
            return results;
        }

        /// <summary>
        /// Holds the phases in degrees and the delays in seconds; the measure methods below convert
        /// these or replace them with a marker.
        /// </summary>
        struct chToChTimingResults
        {
            public double ch1RiseToCh2RisePhase;
            public double ch1FallToCh2FallPhase;
            public double xx;
            public double Ch1RiseToCh2RiseDelayTime;
            public double Ch1FallToCh2FallDelayTime;
        }

        /// <summary>
        /// This method gets ch1 to ch2 rise to rise phase shift.
        /// </summary>
        public static double measureCH1RiseToCH2RisePhase()
        {
            // Each call reruns the full edge search. A phase of zero or below is replaced by
            // 1000000.
            chToChTimingResults results =  getTimingBetweenTheChannels();
            double theVoltage = results.ch1RiseToCh2RisePhase;
            if (theVoltage <= 0) { theVoltage = 1000000; }
            return theVoltage;
        }

        /// <summary>
        /// This method gets the ch1 to ch2 fall to fall phase shift.
        /// </summary>
        public static double measureCH1FallToCH2FallPhase()
        {
            chToChTimingResults results = getTimingBetweenTheChannels();
            double theVoltage = results.ch1FallToCh2FallPhase;
            if (theVoltage <= 0) { theVoltage = 1000000; }
            return theVoltage;
        }

        /// <summary>
        /// This method gets the ch1 to ch2 rise to rise delay in ns.
        /// </summary>
        public static double measureCH1RiseToCH2RiseDelayTime()
        {
            // Seconds are scaled by 1e9 to nanoseconds and rounded to two decimals before the sign
            // check, so a delay below 0.005 ns also becomes 1000000.
            chToChTimingResults results = getTimingBetweenTheChannels();
            double theVoltage = results.Ch1RiseToCh2RiseDelayTime;
            theVoltage *= 1000000000; //this is in ns
            theVoltage = Math.Round(theVoltage, 2); //best resolution
            if (theVoltage <= 0) { theVoltage = 1000000; }
            return theVoltage;
        }

        /// <summary>
        /// This method gets the ch1 to ch2 fall to fall delay in ns.
        /// </summary>
        public static double measureCH1FallToCH2FallDelayTime()
        {
            // Same conversion and marker as measureCH1RiseToCH2RiseDelayTime, applied to the
            // falling edges.
            chToChTimingResults results = getTimingBetweenTheChannels();
            double theVoltage = results.Ch1FallToCh2FallDelayTime;
            theVoltage *= 1000000000; //this is in ns
            theVoltage = Math.Round(theVoltage, 2); //best resolution
            if (theVoltage <= 0) { theVoltage = 1000000; }
            return theVoltage;
        }

        /// <summary>
        /// This method gets the ch1 amplitude.
        /// </summary>
        public static double measureCH1Amplitude()
        {
            // ch1Min and ch1Peak are counts saved by updateHardwareBasedData before clipping;
            // beyond ±253 the result is 1000000. Each count is converted as count * range /
            // numData - offset, so the offset cancels in the difference. For example, peak 100 and
            // min -60 give 160 * range / numData.
            if (Oscilloscope.ch1Min > 253 || Oscilloscope.ch1Min < -253 || Oscilloscope.ch1Peak > 253 || Oscilloscope.ch1Peak < -253) { return 1000000; }
            double theMininumVoltage = (double)(Oscilloscope.ch1Min *
                        Oscilloscope.ch1RangeInVolts / SignalGenerator.numData)
                        - ch1Offset;
            double theMaximumVoltage = (double)(Oscilloscope.ch1Peak *
                        Oscilloscope.ch1RangeInVolts / SignalGenerator.numData)
                        - ch1Offset;
            double theVoltage = Math.Abs(theMaximumVoltage - theMininumVoltage);
            double retVoltage = theVoltage;
            retVoltage = Math.Truncate(retVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return retVoltage;
        }

        /// <summary>
        /// This method gets the ch1 minimum voltage.
        /// </summary>
        public static double measureCH1MinimumVoltage()
        {
            // Same count-to-volts conversion for the minimum alone, then truncated toward zero, so
            // -0.12345 becomes -0.123.
            if (Oscilloscope.ch1Min > 253 || Oscilloscope.ch1Min < -253) { return 1000000; }
            double theVoltage = (double)(Oscilloscope.ch1Min *
                        Oscilloscope.ch1RangeInVolts / SignalGenerator.numData)
                        - ch1Offset;
            double retVoltage = theVoltage;
            retVoltage = Math.Truncate(retVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return retVoltage;
        }

        /// <summary>
        /// This method gets the ch1 maximum voltage.
        /// </summary>
        public static double measureCH1MaximumVoltage()
        {
            if (Oscilloscope.ch1Peak > 253 || Oscilloscope.ch1Peak < -253) { return 1000000; }
            double theVoltage = (double)(Oscilloscope.ch1Peak *
                        Oscilloscope.ch1RangeInVolts / SignalGenerator.numData)
                        - ch1Offset;
            double retVoltage = theVoltage;
            retVoltage = Math.Truncate(retVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return retVoltage;
        }

        /// <summary>
        /// This method gets the ch2 amplitude.
        /// </summary>
        public static double measureCH2Amplitude()
        {
            // Same as measureCH1Amplitude, using the CH2 counts, range and offset.
            if (Oscilloscope.ch2Min > 253 || Oscilloscope.ch2Min < -253 || Oscilloscope.ch2Peak > 253 || Oscilloscope.ch2Peak < -253) { return 1000000; }
            double theMininumVoltage = (double)(Oscilloscope.ch2Min *
                        Oscilloscope.ch2RangeInVolts / SignalGenerator.numData)
                        - ch2Offset;
            double theMaximumVoltage = (double)(Oscilloscope.ch2Peak *
                        Oscilloscope.ch2RangeInVolts / SignalGenerator.numData)
                        - ch2Offset;
            double theVoltage = Math.Abs(theMaximumVoltage - theMininumVoltage);
            double retVoltage = theVoltage;
            retVoltage = Math.Truncate(retVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return retVoltage;
        }

        /// <summary>
        /// This method gets the ch2 minimum voltage.
        /// </summary>
        public static double measureCH2MinimumVoltage()
        {
            if (Oscilloscope.ch2Min > 253 || Oscilloscope.ch2Min < -253) { return 1000000; }
            double theVoltage = (double)(Oscilloscope.ch2Min *
                        Oscilloscope.ch2RangeInVolts / SignalGenerator.numData)
                        - ch2Offset;
            double retVoltage = theVoltage;
            retVoltage = Math.Truncate(retVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return retVoltage;
        }

        /// <summary>
        /// This method gets the ch2 maximum voltage.
        /// </summary>
        public static double measureCH2MaximumVoltage()
        {
            if (Oscilloscope.ch2Peak > 253 || Oscilloscope.ch2Peak < -253) { return 1000000; }
            double theVoltage = (double)(Oscilloscope.ch2Peak *
                        Oscilloscope.ch2RangeInVolts / SignalGenerator.numData)
                        - ch2Offset;
            double retVoltage = theVoltage;
            retVoltage = Math.Truncate(retVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return retVoltage;
        }

        /// <summary>
        /// This method gets the ch1 RMS voltage.
        /// </summary>
        public static double measureCH1RMS()
        {
            // The stored peak counts are range-checked first. Then only the CH1 voltage flag is
            // set before getVCh1 fills CH1Rms.
            if (Oscilloscope.ch1Min > 253 || Oscilloscope.ch1Min < -253 || Oscilloscope.ch1Peak > 253 || Oscilloscope.ch1Peak < -253) { return 1000000; }
            scopeMeasurements.ch1VoltageMeasurements = true;
            scopeMeasurements.Ch1FallTimeMeasurement = false;
            scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = false;
            scopeMeasurements.Ch2RiseTimeMeasurement = false;
            scopeMeasurements.Ch2FallTimeMeasurement = false;
            for (int i = 0; i < numberOfMeasurements; i++)
            {
                scopeMeasurements.getVCh1();
            }
            double theVoltage = scopeMeasurements.CH1Rms;
            theVoltage = Math.Truncate(theVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return theVoltage;
        }

        /// <summary>
        /// This method gets the ch2 RMS voltage.
        /// </summary>
        public static double measureCH2RMS()
        {
            // Same steps as measureCH1RMS, with the CH2 counts, flag and getVCh2.
            if (Oscilloscope.ch2Min > 253 || Oscilloscope.ch2Min < -253 || Oscilloscope.ch2Peak > 253 || Oscilloscope.ch2Peak < -253) { return 1000000; }
            scopeMeasurements.ch1VoltageMeasurements = false;
            scopeMeasurements.Ch1FallTimeMeasurement = false;
            scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;
            scopeMeasurements.ch2VoltageMeasurements = true;
            scopeMeasurements.Ch2RiseTimeMeasurement = false;
            scopeMeasurements.Ch2FallTimeMeasurement = false;
            for (int i = 0; i < numberOfMeasurements; i++)
            {
                scopeMeasurements.getVCh2();
            }
            double theVoltage = scopeMeasurements.CH2Rms;
            theVoltage = Math.Truncate(theVoltage * 1000) / 1000; //The resolution is 1 mV. Get rid of smaller digits
            return theVoltage;
        }

        /// <summary>
        /// This method gets the rise-to-rise time difference between rising edges of 2 successive cycles.
        /// </summary>
        public static double measureCH1RiseToRise()
        {
           //////////////////////////RISING RISING
            int acceptableVariation = 20;
            // Uses the same edge test as getTimingBetweenTheChannels, on data1 only. Example:
            // edges at 200 and 2200 at a rate of 1e8 give 2000 / 1e8 = 20 us, returned as 20000
            // ns. An index of 0 counts as not found, so delta becomes 100000 and the method
            // returns 1e14.
            int initialIndex = 0;
            int risingEdgeIndex = 0;
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] > (int)SignalGenerator.data1[i] + acceptableVariation)
                {
                    initialIndex = i;
                    break;
                }
            }
            for (int i = initialIndex + 1000; i < SignalGenerator.memorySize - 100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] > (int)SignalGenerator.data1[i] + acceptableVariation)
                {
                    risingEdgeIndex = i;
                    break;
                }
            }
            int riseToRiseInSampleSize = risingEdgeIndex - initialIndex;
            double theRate = SignalGenerator.samplingRate * Oscilloscope.reconstructionDecimationfactor;
            double delta = ((double)riseToRiseInSampleSize) / theRate;
            if (initialIndex == 0 || risingEdgeIndex == 0) { delta = 100000; }
            return delta * 1000000000; //ns
        }

        /// <summary>
        /// This method gets the fall-to-fall time difference between falling edges of 2 successive cycles.
        /// </summary>
        public static double measureCH1FallToFall()
        {
            //////////////////////////FALLING FALLING 
            int acceptableVariation = 20;
            // Falling version of measureCH1RiseToRise. Here risingEdgeIndex holds the second
            // falling edge, and the same 0-index marker applies.
            int initialIndex = 0;
            int risingEdgeIndex = 0;
            for (int i = 0; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] < (int)SignalGenerator.data1[i] - acceptableVariation)
                {
                    initialIndex = i;
                    break;
                }
            }
            for (int i = initialIndex + 1000; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data1[i + 10] < (int)SignalGenerator.data1[i] - acceptableVariation)
                {
                    risingEdgeIndex = i;
                    break;
                }
            }
            int riseToRiseInSampleSize = risingEdgeIndex - initialIndex;
            double theRate = SignalGenerator.samplingRate* Oscilloscope.reconstructionDecimationfactor;
            double delta = ((double)riseToRiseInSampleSize) / theRate;
            if (initialIndex == 0 || risingEdgeIndex == 0) { delta = 100000; }
            return delta * 1000000000; //ns
        }

        /// <summary>
        /// This method gets the rise-to-rise time difference between rising edges of 2 successive cycles.
        /// </summary>
        public static double measureCH2RiseToRise()
        {

            //////////////////////RISING RISING
            int acceptableVariation = 20;
            // Same as measureCH1RiseToRise, reading data2.
            int initialIndex = 0;
            int risingEdgeIndex = 0;
            for (int i = 0; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] > (int)SignalGenerator.data2[i] + acceptableVariation)
                {
                    initialIndex = i;
                    break;
                }
            }
            for (int i = initialIndex + 1000; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] > (int)SignalGenerator.data2[i] + acceptableVariation)
                {
                    risingEdgeIndex = i;
                    break;
                }
            }
            int riseToRiseInSampleSize = risingEdgeIndex - initialIndex;
            double theRate = SignalGenerator.samplingRate * Oscilloscope.reconstructionDecimationfactor;
            double delta = ((double)riseToRiseInSampleSize) / theRate;
            if (initialIndex == 0 || risingEdgeIndex == 0) { delta = 100000; }
            return delta * 1000000000; //ns
        }

        /// <summary>
        /// This method gets the fall-to-fall time difference between falling edges of 2 successive cycles.
        /// </summary>
        public static double measureCH2FallToFall()
        {
            //////////////////////FALLING FALLING 
            int acceptableVariation = 20;
            // Same as measureCH1FallToFall, reading data2.
            int initialIndex = 0;
            int risingEdgeIndex = 0;
            for (int i = 0; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] < (int)SignalGenerator.data2[i] - acceptableVariation)
                {
                    initialIndex = i;
                    break;
                }
            }
            for (int i = initialIndex + 1000; i < SignalGenerator.memorySize-100; i++)
            {
                if ((int)SignalGenerator.data2[i + 10] < (int)SignalGenerator.data2[i] - acceptableVariation)
                {
                    risingEdgeIndex = i;
                    break;
                }
            }
            int riseToRiseInSampleSize = risingEdgeIndex - initialIndex;
            double theRate = SignalGenerator.samplingRate* Oscilloscope.reconstructionDecimationfactor;
            double delta = ((double)riseToRiseInSampleSize) / theRate;
            if (initialIndex == 0 || risingEdgeIndex == 0) { delta = 100000; }
            return delta * 1000000000; //ns
        }

        /// <summary>
        /// This method performes most of the main tasks
        /// </summary>
        static void updateData()
        {
            //The most accurate hardware-based check is based on hardware timing
            if (SignalGenerator.hardwareBasedTiming)
            {
                // Without hardware-based timing nothing is updated, so ch1Data and ch2Data keep
                // their last contents.
                updateHardwareBasedData();
            }
        }

        /// <summary>
        /// Processes one capture: it rebuilds each channel's samples, averages them, records
        /// extremes and clips, then hands over to scopeMeasurements. Nothing runs during
        /// calibration, and everything after the operation call is skipped while
        /// SignalGenerator.dataIsGood is false.
        /// </summary>
        static void updateHardwareBasedData()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (!stopTrigger)
                {
                    // Skipped while stopped, but the data processing below still runs, so a
                    // stopped scope reprocesses whatever SignalGenerator currently holds.
                    timer.PerformOperation();
                }

                //Checking the data integrity is necessary
                #region Check Data Validy
                if (SignalGenerator.dataIsGood)
                {
                    // Every loop below writes numData plus the extras. That matches the buffer
                    // sizes only if changeDataLength has run since the extras last changed.
                    int adjustedNumData = SignalGenerator.numData + numberOfAdditionalDataPointsRequired;
                    int[] newData1;
                    int[] newData2;
                    // Each channel picks its source the same way. A bandwidth limit selects the
                    // smoothing filter. Otherwise sinc interpolation is used when the frequency is
                    // unknown or below interpolationThresholdfreq (800 in reference mode, 30000 by
                    // default), and arrangeScopeData in all other cases.
                    if (Oscilloscope.bandwidthLimit)
                    {
                        newData1 = scopeFilter.applySmoothFilter(1);
                    }
                    else
                    {
                        if (SignalGenerator.ch1CanNotFindFrequency || SignalGenerator.ch1Frequency < SignalGenerator.interpolationThresholdfreq)
                        {
                            // The third argument is true when CH2 is off.
                            newData1 = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data1, SignalGenerator.ch1Noise, !Oscilloscope.ch2On, 1, numberOfAdditionalDataPointsRequired);
                        }
                        else
                        {
                            newData1 = arrangeScopeData.getDataPoints(1,
                        SignalGenerator.data1, SignalGenerator.ch1NarrowPulse, numberOfAdditionalDataPointsRequired);
                        }
                    }
                    
                    // The CH1 noise flag is cleared after every pass, whichever branch produced
                    // the data.
                    SignalGenerator.ch1Noise = false;
                    // The gain factor is applied to the new samples only at volts-per-division
                    // indexes 0 and 1.
                    if (Oscilloscope.ch1VDivIndex == 0 || Oscilloscope.ch1VDivIndex == 1)
                    {
                        for (int i = 0; i < adjustedNumData; i++) { newData1[i] = (int)(Oscilloscope.ch1GainFactor * newData1[i]); }
                    }
                    // CH1 is averaged when user averaging is on or automatic measurements are
                    // running. In the second case numberOfAverages is forced to 10, which also
                    // becomes the depth CH2 uses whenever its own averaging is on.
                    if (Oscilloscope.average || (scopeMeasurements.measurementsIsBeingDone && scopeMeasurements.auto))
                    {
                        if(scopeMeasurements.measurementsIsBeingDone) { Oscilloscope.numberOfAverages = 10; }
                        // The summed depth grows by one per pass up to numberOfAverages. After a
                        // setting change it drops back to 1, so the average restarts from the
                        // newest capture.
                        if (!Oscilloscope.ch1SettinghasChanged && !Oscilloscope.triggerOrTiminghasChanged)
                        {
                            ch1NumberOfSignalSummation++;
                            if (ch1NumberOfSignalSummation > Oscilloscope.numberOfAverages)
                            {
                                ch1NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                            }
                        }
                        else
                        {
                            ch1NumberOfSignalSummation = 1;
                        }

                        // Moves each sample's history one column older and drops the column at
                        // numberOfAverages - 1. The temporary copy stops the in-place loop from
                        // spreading one column over all the others. With depth 3, columns [a, b,
                        // c] become [a, a, b], and the new sample x then gives [x, a, b].
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            int[] tempData = new int[Oscilloscope.numberOfAverages];
                            for (int j = 1; j < Oscilloscope.numberOfAverages; j++)
                            {
                                tempData[j] = signalTempCh1[i, j - 1];
                            }
                            for (int j = 1; j < Oscilloscope.numberOfAverages; j++)
                            {
                                signalTempCh1[i, j] = tempData[j];
                            }
                        }
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            signalTempCh1[i, 0] = newData1[i];
                            newData1[i] = 0;
                        }
                        // Sums the newest ch1NumberOfSignalSummation columns and divides as
                        // integers, truncating toward zero. After two passes with values 5 and 6
                        // the result is 11 / 2 = 5.
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            for (int j = 0; j < ch1NumberOfSignalSummation; j++)
                            {
                                newData1[i] = signalTempCh1[i, j] + newData1[i];
                            }
                        }
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            ch1Data[i] = newData1[i] / ch1NumberOfSignalSummation;
                        }
                    }
                    else
                    {
                        // Without averaging, the new samples are copied straight through and the
                        // counter is held at 1.
                        ch1NumberOfSignalSummation = 1;
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            ch1Data[i] = newData1[i];
                        }
                    }

                    // CH2 picks its source the same way, but its noise flag is cleared only when
                    // the bandwidth limit is off.
                    if (Oscilloscope.bandwidthLimit)
                    {
                        newData2 = scopeFilter.applySmoothFilter(2);
                    }
                    else 
                    {
                        if (SignalGenerator.ch2CanNotFindFrequency || SignalGenerator.ch2Frequency < SignalGenerator.interpolationThresholdfreq)
                        {
                            newData2 = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data2, SignalGenerator.ch2Noise, !Oscilloscope.ch1On, 2, numberOfAdditionalDataPointsRequired);
                        }
                        else
                        {
                            newData2 = arrangeScopeData.getDataPoints(2,
                        SignalGenerator.data2, SignalGenerator.ch2NarrowPulse, numberOfAdditionalDataPointsRequired);
                        }
                        SignalGenerator.ch2Noise = false;
                    }

                    if (Oscilloscope.ch2VDivIndex == 0 || Oscilloscope.ch2VDivIndex == 1)
                    {
                        for (int i = 0; i < adjustedNumData; i++) { newData2[i] = (int)(Oscilloscope.ch2GainFactor * newData2[i]); }
                    }
                    // CH2 is averaged only when user averaging is on, not during automatic
                    // measurements. It uses the same shift, insert and sum steps as CH1.
                    if (Oscilloscope.average)
                    {
                        if (!Oscilloscope.ch2SettinghasChanged && !Oscilloscope.triggerOrTiminghasChanged)
                        {
                            ch2NumberOfSignalSummation++;
                            if (ch2NumberOfSignalSummation > Oscilloscope.numberOfAverages)
                            {
                                ch2NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                            }
                        }
                        else
                        {
                            ch2NumberOfSignalSummation = 1;
                        }
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            int[] tempData = new int[Oscilloscope.numberOfAverages];
                            for (int j = 1; j < Oscilloscope.numberOfAverages; j++)
                            {
                                tempData[j] = signalTempCh2[i, j - 1];
                            }
                            for (int j = 1; j < Oscilloscope.numberOfAverages; j++)
                            {
                                signalTempCh2[i, j] = tempData[j];
                            }
                        }
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            signalTempCh2[i, 0] = newData2[i];
                            newData2[i] = 0;
                        }
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            for (int j = 0; j < ch2NumberOfSignalSummation; j++)
                            {
                                newData2[i] = signalTempCh2[i, j] + newData2[i];
                            }
                        }
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            ch2Data[i] = newData2[i] / ch2NumberOfSignalSummation;
                        }
                    }
                    else
                    {
                        ch2NumberOfSignalSummation = 1;
                        for (int i = 0; i < adjustedNumData; i++)
                        {
                            ch2Data[i] = newData2[i];
                        }
                    }

                    //Get peak and min of CH1.
                    int tempPeak = ch1Data[0];
                    // Stored samples run opposite to volts, so the smallest stored value is the
                    // voltage peak and the largest is the minimum; both are negated into ch1Peak
                    // and ch1Min. Only the first numData samples are scanned, and before clipping,
                    // so values outside the limits reach the ±253 checks in the measure methods.
                    int tempMin = ch1Data[0];
                    for (int i = 1; i < SignalGenerator.numData; i++)
                    {
                        if (ch1Data[i] < tempPeak)
                        {
                            tempPeak = ch1Data[i];
                            ch1PeakIndex = i;
                        }
                        if (ch1Data[i] > tempMin)
                        {
                            tempMin = ch1Data[i];
                            ch1MinIndex = i;
                        }
                    }
                    Oscilloscope.ch1Peak = -tempPeak;
                    Oscilloscope.ch1Min = -tempMin;

                    // Clipping runs after peak detection and covers only the first numData
                    // samples, so any extra points are not clipped.
                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        if (ch1Data[i] < lowerLimit)
                        {
                            ch1Data[i] = lowerLimit;
                        }
                        if (ch1Data[i] > upperLimit)
                        {
                            ch1Data[i] = upperLimit;
                        }
                    }

                    //Get peak and min of CH2.
                    tempPeak = ch2Data[0];
                    // Same peak, minimum and clipping steps for CH2.
                    tempMin = ch2Data[0];
                    for (int i = 1; i < SignalGenerator.numData; i++)
                    {
                        if (ch2Data[i] < tempPeak)
                        {
                            tempPeak = ch2Data[i];
                            ch2PeakIndex = i;
                        }
                        if (ch2Data[i] > tempMin)
                        {
                            tempMin = ch2Data[i];
                            ch2MinIndex = i;
                        }
                    }
                    Oscilloscope.ch2Peak = -tempPeak;
                    Oscilloscope.ch2Min = -tempMin;

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {
                        if (ch2Data[i] < lowerLimit)
                        {
                            ch2Data[i] = lowerLimit;
                        }
                        if (ch2Data[i] > upperLimit)
                        {
                            ch2Data[i] = upperLimit;
                        }
                    }

                    // Measurements run last, so they see the averaged, clipped data and the new
                    // peak values.
                    scopeMeasurements.prformOperation();
                }
                #endregion 
            }
        }

        /// <summary>
        /// This method activates high speed data transfer which allows for faster
        /// tranfer of data using the instruments USB link. This only works for a viabable 
        /// set of time base.
        /// </summary>
        public static void activateHighSpeedDataTransfer()
        {
            // Steps run in order: start the tick counter, set the mode flag and send it as bit 0
            // of the second word, program the sample rate for the stored timePerDiv, then remove
            // the extra points and resize the buffers.
            startMicroTimer();
            USBDevice.highSpeedTransferMode = true;
            USBDevice.getSecondWordByteLSB(0, USBDevice.highSpeedTransferMode);
            USBDevice.setScope();
            getTimePerDivForTheHighSpeedMode(timePerDiv);
            numberOfAdditionalDataPointsRequired = 0;
            changeDataLength();
        }

        /// <summary>
        /// This method de-activates high speed data transfer which allows for slower
        /// tranfer of data using the instruments USB link for all time bases.
        /// </summary>
        public static void deActivateHighSpeedDataTransfer()
        {
            // The previous mode and the requested timebase are saved first, because
            // setTimePerDiv(500) below overwrites timePerDiv.
            bool wasHighSpeed = USBDevice.highSpeedTransferMode;
            double requestedTimePerDiv = timePerDiv;
            // Stopping the timer also zeroes the tick count.
            stopMicroTimer();
            USBDevice.highSpeedTransferMode = false;
            USBDevice.getSecondWordByteLSB(0, USBDevice.highSpeedTransferMode);
            USBDevice.setScope();
            // Setting 500 first runs the normal path with the high speed flag already cleared,
            // before the stored timebase is restored and, when leaving high speed mode, applied again.
            setTimePerDiv(500);
            timePerDiv = requestedTimePerDiv;
            if (wasHighSpeed) { setTimePerDiv(timePerDiv); }
        }

        static void startMicroTimer()
        {
            finetimer.MicroTimerElapsed +=
                new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            // Each tick is one interval of 10; getDeltaTimeBetweenTriggers multiplies tick counts
            // by the same 10.
            finetimer.Interval = 10;
            finetimer.Enabled = true;
        }
        static void stopMicroTimer()
        {
            finetimer.Enabled = false;
            finetimer.MicroTimerElapsed -=
                new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            timeInMicroseconnds = 0;
        }
        private static void OnTimedEvent(object sender,
                MicroTimerEventArgs timerEventArgs)
        {
            timeInMicroseconnds++;
        }

        /// <summary>
        /// This method gets the timing for the high speech data transfer case.
        /// </summary>
        /// <param name="time">Time.</param>
        static void getTimePerDivForTheHighSpeedMode(double time)
        {
            // Turns a time per division into a sample rate over 10 divisions: sampleRate = 1e9 *
            // numData / (10 * time). Below 15E6 the rate is multiplied by 4 with counter index 18;
            // if still below, it is multiplied by 8 more and the flag is set, for a total factor
            // of up to 32. Example: time 10000 gives 10000 * numData, which is under 15E6 whenever
            // numData is below 1500.
            bool ch1Gain4 = false;
            byte timingCounterIndex = 16; 
            double dataSpan = 10 * time; //10 divs
            double sampleTime = dataSpan/SignalGenerator.numData;
            double sampleRate = 1000000000/sampleTime;
            if(sampleRate < 15E6)
            {
                sampleRate = 4 * sampleRate;
                timingCounterIndex = 18; 
            }
            if (sampleRate < 15E6) 
            { 
                sampleRate = 8 * sampleRate;
                ch1Gain4 = true; 
            }
            // The flag goes out as bit 2 of the first word via setScope. A separate command
            // carrying timingCounterIndex in byte 3 is sent next, and last the multiplied rate is
            // passed to SignalGenerator.sendSampleRate.
            USBDevice.getFirstWordByteLSB(2, ch1Gain4);
            USBDevice.setScope();
            USBDevice.dataOut[1] = 1;USBDevice.dataOut[0] = 6;
            USBDevice.dataOut[3] = timingCounterIndex;
            USBDevice.send();
            SignalGenerator.sendSampleRate(sampleRate); 
        }

        /// <summary>
        /// Sets the external source and normal mode in the shared flags. It then sends true for the
        /// external source bit, the normal mode bit and bit 4 of the first word in one setScope
        /// call.
        /// </summary>
        static void setExternalTriggerForHoghSpeedhighspeed()
        {
            Oscilloscope.trigIndex = 0;
            Oscilloscope.autoTrigger = false;
            Oscilloscope.normalTrigger = true;
            Oscilloscope.singleTrigger = false;
            bool autoValue = true; 
            bool normalValue = true;
            bool singleValue = true; 
            USBDevice.getThirdWordByteLSB(2, autoValue);
            USBDevice.getFirstWordByteLSB(3, normalValue);
            USBDevice.getFirstWordByteLSB(4, singleValue);
            USBDevice.setScope();
        }

        /// <summary>
        /// This method transfers the high speed data.
        /// </summary>
        static void getHighSpeedData()
        {
            // Processing time is the ticks since the previous successful receive, and pre is taken
            // just before the receive. Post changes only when the receive succeeds, so after a
            // failure the next processing gap covers both attempts.
            signalProcessingTimeInMicroseconnds = (UInt32)(timeInMicroseconnds - postRecieveTimeInMicroseconnds); //Last signal generation time
            preRecieveTimeInMicroseconnds = timeInMicroseconnds;

            if (USBDevice.receive())
            {
                postRecieveTimeInMicroseconnds = timeInMicroseconnds;
                // dataIn holds 1024 interleaved pairs, CH2 in even bytes and CH1 in odd bytes, so
                // it needs at least 2048 bytes.
                int maxStoreIterms = 1024;
                byte[] ch1PartialData = new byte[maxStoreIterms];
                byte[] ch2PartialData = new byte[maxStoreIterms];
                for (int i = 0; i < maxStoreIterms; i++)
                {
                    int newIndex = 2 * i;
                    ch1PartialData[i] = USBDevice.dataIn[newIndex + 1];
                    ch2PartialData[i] = USBDevice.dataIn[newIndex];
                }

                //We are taking the last written index here. We are using a circular
                //buffer. We need to arrange data values starting after this index.
                int nextDataIndexToWriteTo = USBDevice.dataIn[2 * maxStoreIterms - 2];
                // Only the first 256 entries are rotated, so that the entry after the write index
                // w comes first: new[i] = old[(w + i + 1) % 256]. With w = 10, new[0] is old[11],
                // new[244] is old[255] and new[255] is old[10]. The write index byte at 2046 is
                // also the last CH2 byte copied above.
                int dataTransferLength = 256;
                byte[] ch1PartialData0 = new byte[dataTransferLength];
                byte[] ch2PartialData0 = new byte[dataTransferLength];
                for (int i = 0; i < dataTransferLength; i++)
                {
                    int newIndex = (nextDataIndexToWriteTo + i + 1) % dataTransferLength;
                    ch1PartialData0[i] = ch1PartialData[newIndex];
                    ch2PartialData0[i] = ch2PartialData[newIndex];
                }
                // The entries are copied back through the temporary arrays, because rotating in
                // place would overwrite entries not yet read.
                for (int i = 0; i < dataTransferLength; i++)
                {
                    ch1PartialData[i] = ch1PartialData0[i];
                    ch2PartialData[i] = ch2PartialData0[i];
                }
                // The trigger location is clamped to -512..0, and sample i is read from index i -
                // location, so -100 reads entries 100 onward. numData - location must stay within
                // the 1024 entries.
                int theTrigLocation = -Oscilloscope.triggerPointShift; //Not trigger point shift
                if (theTrigLocation > 0) { theTrigLocation = 0; }
                if (theTrigLocation < - 512) { theTrigLocation = -512; }

                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    int oldIndex = i - theTrigLocation;
                    SignalGenerator.data1[i] = ch1PartialData[oldIndex];
                    SignalGenerator.data2[i] = ch2PartialData[oldIndex];
                }
            }
        }

        /// <summary>
        /// This method transfers the high speed ch1 data.
        /// </summary>
        static void getHighSpeedCH1Data()
        {
            // Converts bytes to stored samples as -2 * gainFactor * (s - bias), truncated to int.
            // With a gain factor of 1, a byte 10 above bias gives -20, which getCH1Data turns back
            // into +20 * range / numData volts. Only the first numData samples are written.
            getHighSpeedData();
            double Gain = -2 * Oscilloscope.ch1GainFactor;
            double originalBias = Gain * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch1Data[i] = (int)(Gain * SignalGenerator.data1[i] - originalBias);
            }
        }

        /// <summary>
        /// This method transfers the high speed ch2 data.
        /// </summary>
        static void getHighSpeedCH2Data()
        {
            // Same conversion for CH2 after its own receive, so calling getCH1Data and then
            // getCH2Data uses two different frames.
            getHighSpeedData();
            double Gain = -2* Oscilloscope.ch2GainFactor;
            double originalBias = Gain * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch2Data[i] = (int)(Gain * SignalGenerator.data2[i] - originalBias);
            }
        }

        /// <summary>
        /// This method transfers high speed channel 1 and 2 synchronously.
        /// </summary>
        static void getHighSpeedSychronizedCH1AndCh2Data()
        {
            // A single receive feeds both channels, so CH1 and CH2 come from the same frame.
            getHighSpeedData();
            double Gain = -2 * Oscilloscope.ch1GainFactor;
            double originalBias = Gain * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch1Data[i] = (int)(Gain * SignalGenerator.data1[i] - originalBias);
            }
            Gain = -2 * Oscilloscope.ch2GainFactor;
            originalBias = Gain * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch2Data[i] = (int)(Gain * SignalGenerator.data2[i] - originalBias);
            }
        }

        static void changeDataLength()
        {
            // Allocates new zeroed arrays, which empties the averaging history. Anything still
            // holding the previous public ch1Data or ch2Data array keeps the old contents and
            // length.
            int adjustedNumData = SignalGenerator.numData + numberOfAdditionalDataPointsRequired;
            signalTempCh1 = new int[adjustedNumData, Oscilloscope.maxNumberOfAveraging];
            signalTempCh2 = new int[adjustedNumData, Oscilloscope.maxNumberOfAveraging];
            ch1Data = new int[adjustedNumData];
            ch2Data = new int[adjustedNumData];
        }

        /// <summary>
        /// Recursive trapezoid shaping for an exponentially decaying input. P combines the input
        /// with copies delayed by KFactor, Lfactor and their sum M; d accumulates P, and P is also
        /// weighted by L, which comes from MfactorTimeConstant and SignalGenerator.samplingTime.
        /// The first M outputs copy the input, so data needs at least M samples.
        /// </summary>
        public static double[] applyTrapazoidFilter(double[] data, double MfactorTimeConstant, int KFactor, int Lfactor)
        {
            int M = KFactor + Lfactor;
            double[] output = new double[data.Length];
            double d = 0;
            double T = SignalGenerator.samplingTime;
            double tau = MfactorTimeConstant;
            // L = 1 / (exp(T / tau) - 1), about tau / T when tau is much larger than T; for
            // example, T = 1 and tau = 100 give about 99.5. T equal to 0 makes the denominator 0
            // and L infinite.
            double L = 1 / (Math.Exp(T/tau) - 1);
            for(int i=0;i<M;i++)
            { output[i] = data[i]; }
            for(int i=M;i<data.Length;i++)
            {
                // Example with KFactor 2 and Lfactor 3: M is 5, so at i = 5, P = x5 - x3 - x2 +
                // x0. output[i] adds r + L * P to the previous output.
                double P = data[i] - data[i-KFactor] - data[i-Lfactor] + data[i-M];
                double r = d + P;
                double s = r + L * P;
                output[i] = output[i - 1] + s;
                d = r;
            }
            return output;
        }

        /// <summary>
        /// Scope has only static fields and methods, so this finalizer runs only for an instance
        /// made with new Scope(); it then forces a collection.
        /// </summary>
        ~Scope()
        {  
            GC.Collect();
        }
    }
}
