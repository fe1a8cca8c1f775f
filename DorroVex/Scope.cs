/*
 * Exposes the oscilloscope as a set of static calls. Setters turn user units (volts/div, time/div,
 * offsets, trigger volts) into indices and register values on Oscilloscope, USBDevice and
 * SignalGenerator, then send them with getDllSetUp or setScope. In hardware-timed mode, updateData
 * fetches a frame and reconstructs it by filtering, sinc interpolation or arrangeScopeData. It
 * then averages the frame, records its extremes and clamps it into ch1Data/ch2Data, and the
 * get*Data methods convert those counts to volts. In high-speed mode the get*Data calls first read
 * a 1024-pair USB record, rotate it and cut a window from it, while a MicroTimer stamps each
 * receive. Measurements either drive scopeMeasurements through its flags or scan
 * SignalGenerator.data1/data2 for edges; all shared state is static, and many setters do nothing
 * while calibration is in progress.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;

using CyUSB;

namespace DorroVex
{
    public class Scope
    {
        #region variableDeclaration
        /// <summary>
        /// Runs only while high-speed transfer is active (startMicroTimer to stopMicroTimer). Each
        /// callback adds one to timeInMicroseconnds, so that counter and the stamps below are in
        /// timer ticks, not microseconds.
        /// </summary>
        static MicroTimer finetimer = new MicroTimer();
        static ulong timeInMicroseconnds = 0;
        /// <summary>
        /// Tick stamps taken by getHighSpeedData just before and just after USBDevice.receive.
        /// Their difference is the receive part of getDeltaTimeBetweenTriggers.
        /// </summary>
        static ulong preRecieveTimeInMicroseconnds = 0;
        /// <summary>
        /// Ticks from the end of the previous successful receive to the start of the current one,
        /// that is, the time spent outside the transfer.
        /// </summary>
        static uint signalProcessingTimeInMicroseconnds = 0;
        static ulong postRecieveTimeInMicroseconnds = 0;
        /// <summary>
        /// Number of times each scopeMeasurements call is repeated before its result is read.
        /// Nothing in this class changes it from 1.
        /// </summary>
        static int numberOfMeasurements = 1;
        /// <summary>
        /// Sample positions of the extremes found by updateHardwareBasedData. They are written only
        /// when an element after index 0 beats the running extreme.
        /// </summary>
        static int ch1PeakIndex=0;
        static int ch2PeakIndex=0;
        static int ch1MinIndex=0;
        static int ch2MinIndex=0;
        /// <summary>
        /// Last requested scales in user units. They are kept so that probe and offset changes can
        /// rerun the nearest-index lookup. timePerDiv uses the same unit as timeDivs, which
        /// getDisplaySamplingRate converts with a factor of 1e9.
        /// </summary>
        static double ch1VoltagePerDiv = 1.0;
        static double ch2VoltagePerDiv = 1.0;
        static double timePerDiv = 10000.0;
        /// <summary>
        /// Vertical offsets in volts. setCH1Offset/setCH2Offset turn them into position adjust
        /// values, and setTriggerThreshold adds them to the trigger volts, so an offset must be
        /// current before the trigger is encoded.
        /// </summary>
        public static double ch1Offset = 0;
        public static double ch2Offset = 0;
        /// <summary>
        /// Trigger level in volts, limited to ±120 by setTriggerThreshold. The range, probe and
        /// offset setters apply it again after each change.
        /// </summary>
        public static double trigVoltage = 0;
        /// <summary>
        /// Set only by setTriggerMode("Stopped"). While it is set, updateHardwareBasedData skips
        /// its first acquisition attempt and getTriggeringMode reports Stopped.
        /// </summary>
        static bool stopTrigger = false;
        public static  bool ch1IsTheRefrenceChannel = false;
        public static  bool ch2IsTheRefrenceChannel = false;
        /// <summary>
        /// Within this class it is set true only by singleTrigger. While it is false,
        /// getTriggeringMode reports Stopped whatever the trigger type flags say.
        /// </summary>
        public static  bool enableTriggerCount = false;
        public static  int  positionChange = 0;
        /// <summary>
        /// The get*NewData methods compare it before and after updateData. This class itself only
        /// reads and zeroes it.
        /// </summary>
        public static  int triggerCounter = 0;
        /// <summary>
        /// Clamp range for the published counts, symmetric about zero: with halfNumData H, stored
        /// values end up between 1-H and H-1.
        /// </summary>
        static int upperLimit = SignalGenerator.halfNumData - 1;
        static int lowerLimit = 1-SignalGenerator.halfNumData;
        /// <summary>
        /// Number of frames the rolling average holds for each channel. It grows by one per frame
        /// up to Oscilloscope.numberOfAverages and drops to 0 whenever averaging is off.
        /// </summary>
        static int ch1NumberOfSignalSummation = 0;
        static int ch2NumberOfSignalSummation = 0;
        /// <summary>
        /// Averaging history: one row per sample and one column per past frame, with column 0 the
        /// newest. changeDataLength replaces it, which discards the history.
        /// </summary>
        static int [,] signalTempCh1 = new int [SignalGenerator.numData,Oscilloscope.maxNumberOfAveraging];
        static int [,] signalTempCh2 = new int [SignalGenerator.numData,Oscilloscope.maxNumberOfAveraging];
        /// <summary>
        /// Current frame in signed counts, with the sign inverted relative to the displayed
        /// voltage. After changeDataLength its length is numData plus
        /// numberOfAdditionalDataPointsRequired.
        /// </summary>
        public static int[] ch1Data = new int[SignalGenerator.numData];
        public static int[] ch2Data = new int[SignalGenerator.numData];
        /// <summary>
        /// Samples requested beyond numData by setNumberOfDataPoints. setTheDataSizeToDefault,
        /// high-speed activation and large time/div indices set it back to zero.
        /// </summary>
        static int numberOfAdditionalDataPointsRequired = 0;
        /// <summary>
        /// Candidate time/div values in ascending order, 36 entries. setTimePerDiv picks the
        /// nearest one and then bounds the index, and getDisplaySamplingRate reads the entry at the
        /// chosen index again.
        /// </summary>
        static double [] timeDivs = {0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0,100.0, 200.0, 500.0, 1000.0, 2000.0, 5000.0,10000, 20000, 50000, 100000, 200000, 500000, 1e6, 2e6, 5e6, 10e6, 20e6, 50e6,100e6, 200e6, 500e6, 1e9, 2e9, 5e9,10e9, 20e9, 50e9};
        #endregion variableDeclaration

        #region structDeclaration
        /// <summary>
        /// Result of one getTimingBetweenTheChannels pass. Phases are in degrees, times are sample
        /// counts divided by samplingRate times the decimation factor, and duty cycles are
        /// truncated integer percentages.
        /// </summary>
        struct chToChTimingResults
        {
            public double ch1RiseToCh2RisePhase;
            public double ch1FallToCh2FallPhase;
            public double ch1LowTime;
            public double ch1HighTime;
            public int ch1DutyCycle;

            public double Ch1RiseToCh2RiseDelayTime;
            public double Ch1FallToCh2FallDelayTime;
            public double ch2LowTime;
            public double ch2HighTime;
            public int ch2DutyCycle;
        }
        #endregion structDeclaration

        #region setScope
        /// <summary>
        /// Divides the requested scale by the probe factor and picks the voltPerDivVals entry
        /// nearest to the result; for example, 5 V/div with a 10x probe looks up 0.5. Both loops
        /// start at 1, so entry 0 is chosen only if every difference is at least 1e6, in which case
        /// minIndex stays 0. The strict comparison keeps the lower index on a tie.
        /// </summary>
        public static void setCH1VoltsPerDiv(double voltagePerDiv)
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                ch1VoltagePerDiv = voltagePerDiv;
                double inputVoltagePerDiv = ch1VoltagePerDiv / Oscilloscope.ch1ProbeSetting;
                double[] voltPerDivDifferances = new double[Oscilloscope.voltPerDivVals.Length];
                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    voltPerDivDifferances[i] = Math.Abs(inputVoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                }

                int minIndex = 0;
                double minDiffValue = 1e6;

                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    if (voltPerDivDifferances[i] < minDiffValue)
                    {
                        minDiffValue = voltPerDivDifferances[i];
                        minIndex = i;
                    }
                }

                Oscilloscope.ch1VDivIndex = minIndex;
                Oscilloscope.getDllSetUp();
                

                // getDllSetUp must run first, so that the offset and trigger encodings below use
                // the range that belongs to the newly selected index.
                setCH1Offset(ch1Offset);
                setTriggerThreshold(trigVoltage);
            }
        }
        /// <summary>
        /// Same nearest-entry lookup as setCH1VoltsPerDiv, using the CH2 probe factor and writing
        /// ch2VDivIndex. The CH2 offset and the trigger level are then encoded again for the new
        /// range.
        /// </summary>
        public static void setCH2VoltsPerDiv(double voltagePerDiv)
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                ch2VoltagePerDiv = voltagePerDiv;
                double inputVoltagePerDiv = ch2VoltagePerDiv / Oscilloscope.ch2ProbeSetting;
                double[] voltPerDivDifferances = new double[Oscilloscope.voltPerDivVals.Length];
                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    voltPerDivDifferances[i] = Math.Abs(inputVoltagePerDiv - Oscilloscope.voltPerDivVals[i]);
                }

                int minIndex = 0;
                double minDiffValue = 1e6;

                for (int i = 1; i < Oscilloscope.voltPerDivVals.Length; i++)
                {
                    if (voltPerDivDifferances[i] < minDiffValue)
                    {
                        minDiffValue = voltPerDivDifferances[i];
                        minIndex = i;
                    }
                }

                Oscilloscope.ch2VDivIndex = minIndex;
                Oscilloscope.getDllSetUp();

                setCH2Offset(ch2Offset);
                setTriggerThreshold(trigVoltage);
            }
        }
        /// <summary>
        /// In high-speed mode the new value is stored and the clock is recomputed from it; no
        /// index lookup is done on that path.
        /// </summary>
        public static void setTimePerDiv(double time) //per division
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                if (USBDevice.highSpeedTransferMode == true)
                {
                    Scope.timePerDiv = time;
                    getTimePerDivForTheHighSpeedMode(Scope.timePerDiv);
                }
                else
                {
                    // Nearest-entry search over timeDivs. The strict comparison keeps the lower
                    // entry on a tie, so 150 (halfway between 100 and 200) selects index 9
                    // (100.0), while 300 selects index 10 (200.0).
                    Scope.timePerDiv = time;
                    double[] timeDifferance = new double[timeDivs.Length];
                    for (int i = 0; i < timeDivs.Length; i++)
                    {
                        timeDifferance[i] = Math.Abs(Scope.timePerDiv - timeDivs[i]);
                    }

                    int minIndex = 0;
                    double minDiffValue = 1e13;

                    for (int i = 0; i < timeDivs.Length; i++)
                    {
                        if (timeDifferance[i] < minDiffValue)
                        {
                            minDiffValue = timeDifferance[i];
                            minIndex = i;
                        }
                    }
                    // Lower bound on the index: 3 (1.0) by default and 6 (10.0) when Menu.sl907 is
                    // set. The sl907 bound applies in every case. The bound of 3 is skipped when
                    // Menu.ACcoupled500PS50Ohms or Menu.ACcoupled1GHzVRange50Ohms is set, so
                    // indices 0 to 2 are reachable only then.
                    int selectedIndex = 3;
                    if (Menu.sl907)
                    {
                        selectedIndex = 6;
                        if (minIndex < selectedIndex)
                        {
                            minIndex = selectedIndex;
                        }
                    }

                    if ((!Menu.ACcoupled500PS50Ohms) && (!Menu.ACcoupled1GHzVRange50Ohms))
                    {
                        if (minIndex < selectedIndex)
                        {
                            minIndex = selectedIndex;
                        }
                    }

                    // Index 20 and above (500000 or more) drops the extra sample count, and index
                    // 28 and above (200e6 or more) also leaves high-speed transfer.
                    // deActivateHighSpeedDataTransfer calls setTimePerDiv again, but this path was
                    // not in high-speed mode, so its second call reuses 500 and does not re-enter
                    // this branch. The index and setup written below then replace what those
                    // nested calls left.
                    if (minIndex > 19)
                    {
                        setTheDataSizeToDefault();
                    }

                    if (minIndex > 27)
                    {
                        deActivateHighSpeedDataTransfer();
                    }

                    // Index 35 (50e9) is never kept, so requests near it select 20e9.
                    if (minIndex > 34)
                    {
                        minIndex = 34;
                    }
                    Oscilloscope.timeDivIndex = minIndex;
                    Oscilloscope.getDllSetUp();
                }
            }
        }
        /// <summary>
        /// Limits the total to the range numData to 5000, stores only the surplus over numData and
        /// reallocates the data and averaging buffers. Example: a request for 8000 stores 5000 -
        /// numData extra points, and a request below numData stores 0.
        /// </summary>
        public static void setNumberOfDataPoints(int dataPoints)
        {
            if (dataPoints > 5000)
            {
                dataPoints = 5000;
            }

            if (dataPoints<SignalGenerator.numData)
            {
                dataPoints=SignalGenerator.numData;
            }
            numberOfAdditionalDataPointsRequired = dataPoints - SignalGenerator.numData;
            changeDataLength();
        }
        /// <summary>
        /// Drops the extra points and reallocates the buffers, which also clears the averaging
        /// history and the current ch1Data/ch2Data.
        /// </summary>
        public static void setTheDataSizeToDefault()
        {
            numberOfAdditionalDataPointsRequired = 0;
            changeDataLength();
        }
        /// <summary>
        /// Matches the exact, case-sensitive strings Auto, Normal, Single and Stopped. Any other
        /// string, including unknown ones and the empty string, clears both stop flags, so every
        /// mode except Stopped also restarts acquisition. Stopped leaves the trigger type flags as
        /// they were, and getTriggeringType still reports them.
        /// </summary>
        public static void setTriggerMode(string mode)
        {
            if (mode == "Auto")
            {
                autoTrigger();
            }

            if (mode == "Normal")
            {
                normalTrigger();
            }

            if (mode == "Single")
            {
                singleTrigger();
            }

            if (mode == "Stopped")
            {
                Oscilloscope.stopTheTimer = true;
                Scope.stopTrigger = true;
            }
            else
            {
                Oscilloscope.stopTheTimer = false;
                Scope.stopTrigger = false;
            }
        }
        #endregion setScope//these functions are used to set the settings of the scope

        #region getScope
        /// <summary>
        /// The checks run in order and later matches override earlier ones. A set type flag gives
        /// Auto, Normal or Single, and then a cleared enableTriggerCount or a set stopTrigger turns
        /// the answer into Stopped. With no type flag set and both stop conditions clear, the
        /// result is the empty string.
        /// </summary>
        public static string getTriggeringMode()
        {
            string mode = "";
            if (Oscilloscope.autoTrigger)
            {
                mode = "Auto";
            }

            if (Oscilloscope.normalTrigger)
            {
                mode = "Normal";
            }

            if (Oscilloscope.singleTrigger)
            {
                mode = "Single";
            }

            if (!enableTriggerCount)
            {
                mode = "Stopped";
            }

            if (Scope.stopTrigger)
            {
                mode = "Stopped";
            }
            return mode;
        }
        /// <summary>
        /// Works like getTriggeringMode without the stop checks, so it reports the configured type
        /// even while stopped. If several flags are set, Single wins over Normal, and Normal over
        /// Auto.
        /// </summary>
        public static string getTriggeringType()
        {
            string type = "";
            if (Oscilloscope.autoTrigger)
            {
                type = "Auto";
            }

            if (Oscilloscope.normalTrigger)
            {
                type = "Normal";
            }

            if (Oscilloscope.singleTrigger)
            {
                type = "Single";
            }
            return type;
        }
        #endregion getScope

        #region setGetScope
        /// <summary>
        /// Coupling is stored as an index, 0 for DC and 2 for AC; getCH1Coupling and getCH2Coupling
        /// report any non-zero index as AC. Each of the four coupling setters sends the whole setup
        /// through getDllSetUp.
        /// </summary>
        public static void DCcoupleCH1()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.acDcIndexCh1 = 0;
                Oscilloscope.getDllSetUp();
            }
        }
        public static void DCcoupleCH2()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.acDcIndexCh2 = 0;
                Oscilloscope.getDllSetUp();
            }
        }
        public static void ACcoupleCH1()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.acDcIndexCh1 = 2;
                Oscilloscope.getDllSetUp();
            }
        }
        public static void ACcoupleCH2()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.acDcIndexCh2 = 2;
                Oscilloscope.getDllSetUp();
            }
        }
        #endregion setGetScope

        #region trigger
        /// <summary>
        /// The position is stored negated, and nothing is sent to the device here. getHighSpeedData
        /// negates it back and clamps it to -512..0, so in high-speed mode only negative positions
        /// move the window: 100 has no effect there, while -200 makes the window start at record
        /// entry 200.
        /// </summary>
        public static void setTriggerPosition(int triggerPosition)
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.triggerPointShift = -triggerPosition;
            }
        }
        /// <summary>
        /// Index 0 selects the external source, which getTriggeringChannel reports as External. In
        /// high-speed mode only the EXT bit is written and sent through setScope; otherwise the
        /// full setup is sent. No threshold is encoded for this source, and getTriggerThreshold
        /// then returns a fixed 1.0 V string.
        /// </summary>
        public static void triggerOnExternal()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.trigIndex = 0;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getThirdWordByteLSB((int)USBTrigger.EXT, false);
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                }
            }
        }
        /// <summary>
        /// trigIndex must be set before setTriggerThreshold, because that method chooses the
        /// channel range and offset from it when it encodes the stored trigger volts.
        /// </summary>
        public static void triggerOnCH1()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.trigIndex = 1;
                Oscilloscope.getDllSetUp();
                setTriggerThreshold(trigVoltage);
            }
        }
        /// <summary>
        /// Same as triggerOnCH1 for CH2: the trigger volts are encoded again using CH2's range and
        /// offset.
        /// </summary>
        public static void triggerOnCH2()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.trigIndex = 2;
                Oscilloscope.getDllSetUp();
                setTriggerThreshold(trigVoltage);
            }
        }
        /// <summary>
        /// Index 3 (reported as Alt.) leaves trigValue as it was, because setTriggerThreshold
        /// encodes only for indices 1 and 2.
        /// </summary>
        public static void triggerOnCH1AndCH2()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                Oscilloscope.trigIndex = 3;
                Oscilloscope.getDllSetUp();
            }
        }
        /// <summary>
        /// Acts only when the slope actually changes, so asking for the current slope sends
        /// nothing. In high-speed mode the RIS bit is written as the inverse of risingTrig (false
        /// for rising, true for falling) and sent with setScope.
        /// </summary>
        public static void triggerOnRisingEdge()
        {
            if ((!(InitializeTheInstrument.calibrationInProgress)) && (Oscilloscope.risingTrig == false))
            {
                Oscilloscope.risingTrig = true;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getThirdWordByteLSB((int)USBTrigger.RIS, !(Oscilloscope.risingTrig));
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                }
            }
        }
        /// <summary>
        /// Mirror of triggerOnRisingEdge: it runs only when risingTrig is true, clears the flag
        /// and, in high-speed mode, sends RIS as true.
        /// </summary>
        public static void triggerOnFallingEdge()
        {
            if ((!(InitializeTheInstrument.calibrationInProgress)) && (Oscilloscope.risingTrig == true))
            {
                Oscilloscope.risingTrig = false;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getThirdWordByteLSB((int)USBTrigger.RIS, !(Oscilloscope.risingTrig));
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                }
            }
        }
        /// <summary>
        /// Acts only when Auto is not already selected, and then leaves exactly one of the three
        /// type flags set. In high-speed mode the CONTROL bit carries normalTrigger, which is false
        /// here. Otherwise the setup is sent, and the trigger and sampling rate are read back in
        /// that order.
        /// </summary>
        public static void autoTrigger()
        {
            if ((!(InitializeTheInstrument.calibrationInProgress)) && (Oscilloscope.autoTrigger == false))
            {
                Oscilloscope.autoTrigger = true;
                Oscilloscope.normalTrigger = false;
                Oscilloscope.singleTrigger = false;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getFirstWordByteLSB((int)USBFirsBytetatus.CONTROL, Oscilloscope.normalTrigger);
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                    Oscilloscope.getTrigger();
                    Oscilloscope.getsamplingRate();
                }
            }
        }
        /// <summary>
        /// Same pattern as autoTrigger with Normal selected, so in high-speed mode the CONTROL bit
        /// is sent as true.
        /// </summary>
        public static void normalTrigger()
        {
            if ((!(InitializeTheInstrument.calibrationInProgress)) && (Oscilloscope.normalTrigger == false))
            {

                Oscilloscope.autoTrigger = false;
                Oscilloscope.normalTrigger = true;
                Oscilloscope.singleTrigger = false;
                if (USBDevice.highSpeedTransferMode)
                {
                    USBDevice.getFirstWordByteLSB((int)USBFirsBytetatus.CONTROL, Oscilloscope.normalTrigger);
                    USBDevice.setScope();
                }
                else
                {
                    Oscilloscope.getDllSetUp();
                    Oscilloscope.getTrigger();
                    Oscilloscope.getsamplingRate();
                }
            }
        }
        /// <summary>
        /// Re-arms on every call, even when Single is already selected: both captured flags are
        /// cleared and trigger counting is enabled, which removes one of the two Stopped conditions
        /// in getTriggeringMode. The type flags change only when Single was not already set. In
        /// high-speed mode nothing is sent to the device.
        /// </summary>
        public static void singleTrigger()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                SignalGenerator.internalSignleTriggerDataIsCaputured = false;
                SignalGenerator.externalSignleTriggerDataIsCaputured = false;
                Scope.enableTriggerCount = true;
                if (Oscilloscope.singleTrigger == false)
                {
                    Oscilloscope.autoTrigger = false;
                    Oscilloscope.normalTrigger = false;
                    Oscilloscope.singleTrigger = true;
                    if (!(USBDevice.highSpeedTransferMode))
                    {
                        Oscilloscope.getDllSetUp();
                        Oscilloscope.getTrigger();
                        Oscilloscope.getsamplingRate();
                    }
                }
            }
        }
        #endregion trigger

        #region probeOffset
        /// <summary>
        /// After storing the probe factor, the offset and the volts/div are applied again. The
        /// volts/div lookup divides by the probe factor, so the same user scale can map to a
        /// different index. An exception from any of these steps is swallowed, leaving whatever had
        /// been set before the failure.
        /// </summary>
        public static void setCH1Probe(double value)
        {
            try
            {
                if (!(InitializeTheInstrument.calibrationInProgress))
                {
                    Oscilloscope.ch1ProbeSetting = value;
                    Oscilloscope.getDllSetUp();
                    setCH1Offset(ch1Offset);
                    setCH1VoltsPerDiv(ch1VoltagePerDiv);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// CH2 version of setCH1Probe: stores the probe factor, then applies the CH2 offset and
        /// volts/div again, swallowing any exception.
        /// </summary>
        public static void setCH2Probe(double value)
        {
            try
            {
                if (!(InitializeTheInstrument.calibrationInProgress))
                {
                    Oscilloscope.ch2ProbeSetting = value;
                    Oscilloscope.getDllSetUp();
                    setCH2Offset(ch2Offset);
                    setCH2VoltsPerDiv(ch2VoltagePerDiv);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Lowers the interpolation threshold shared by both channels from the default 30000 to
        /// 800. updateHardwareBasedData sinc-interpolates a channel whose frequency is below this
        /// threshold. After this call only signals under 800 take that path, and faster ones go
        /// through arrangeScopeData.
        /// </summary>
        public static void setCH1AsTheRefrence()
        {
            SignalGenerator.interpolationThresholdfreq = 800;
            Scope.ch1IsTheRefrenceChannel = true;
            Scope.ch2IsTheRefrenceChannel = false;
        }
        public static void setCH2AsTheRefrence()
        {
            SignalGenerator.interpolationThresholdfreq = 800;
            Scope.ch2IsTheRefrenceChannel = true;
            Scope.ch1IsTheRefrenceChannel = false;
        }
        /// <summary>
        /// Restores the 30000 threshold and clears both reference flags.
        /// </summary>
        public static void setTheRefrenceToDefault()
        {
            SignalGenerator.interpolationThresholdfreq = 30000;
            Scope.ch2IsTheRefrenceChannel = false;
            Scope.ch1IsTheRefrenceChannel = false;
        }
        /// <summary>
        /// Turns the offset in volts into the position adjust value. gain is 2 unless ch1Gain4 (4)
        /// or ch1Gain1 (1) is set, and ch1Gain1 wins if both are. Example: a 5 V range, gain 2 and
        /// gain factor 1 give coef -0.15, so a 1 V offset becomes -150. loadScopeSettings inverts
        /// the same formula. The trigger is encoded again afterwards because setTriggerThreshold
        /// adds the offset to the trigger volts.
        /// </summary>
        public static void setCH1Offset(double value)
        {
            try
            {
                if (!(InitializeTheInstrument.calibrationInProgress))
                {
                    ch1Offset = value;
                    double gain = 2;
                    if (Oscilloscope.ch1Gain4)
                    {
                        gain = 4;
                    }
                    if (Oscilloscope.ch1Gain1)
                    {
                        gain = 1;
                    }
                    double coef = -1.5 / (Oscilloscope.ch1RangeInVolts * gain * Oscilloscope.ch1GainFactor);
                    Oscilloscope.ch1PositionAdustValue = (1000) * coef * ch1Offset;
                    Oscilloscope.changeGainsAndCalibrate();
                    setTriggerThreshold(Scope.trigVoltage);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same conversion for CH2, using the ch2 gain flags, range and gain factor. It is followed
        /// by a new calibration pass and a new trigger encoding.
        /// </summary>
        public static void setCH2Offset(double value)
        {
            try
            {
                if (!(InitializeTheInstrument.calibrationInProgress))
                {
                    ch2Offset = value;
                    double gain = 2;
                    if (Oscilloscope.ch2Gain4)
                    {
                        gain = 4;
                    }
                    if (Oscilloscope.ch2Gain1)
                    {
                        gain = 1;
                    }

                    double coef = -1.5 / (Oscilloscope.ch2RangeInVolts * gain * Oscilloscope.ch2GainFactor);
                    Oscilloscope.ch2PositionAdustValue = (1000) * coef * ch2Offset;
                    Oscilloscope.changeGainsAndCalibrate();
                    setTriggerThreshold(Scope.trigVoltage);
                }
            }
            catch
            {
            }
        }
        #endregion probeOffset

        #region triggTreshold
        /// <summary>
        /// Limits the count to 1..256 and turns averaging on only for values above 1; 0 becomes 1
        /// with averaging off, and 300 becomes 256. updateHardwareBasedData uses numberOfAverages
        /// as its window length, except that it forces 10 while scopeMeasurements is measuring.
        /// </summary>
        public static void setNumberOfDataToBeAveraged(int value)
        {
            try
            {
                if (value > 256)
                {
                    value = 256;
                }
                if (value < 1)
                {
                    value = 1;
                }
                if (value > 1)
                {
                    Oscilloscope.average = true;
                }
                else
                {
                    Oscilloscope.average = false;
                }
                Oscilloscope.numberOfAverages = value;
            }
            catch
            {
            }
        }
        public static int getNumberOfDataToBeAveraged()
        {
            return Oscilloscope.numberOfAverages;
        }
        /// <summary>
        /// Limits the level to ±120 V, then for CH1 or CH2 sources encodes trigValue = (int)((volts
        /// + offset) * halfNumData / range) + bias, where the cast truncates toward zero. A level
        /// equal to the full range in volts therefore lands halfNumData counts above bias. For
        /// sources 0 and 3 only the stored volts change, and trigValue keeps its previous value.
        /// With Menu.Atmel, trigValue cast to a byte is sent.
        /// </summary>
        public static void setTriggerThreshold(double value)
        {
            try
            {
                if (value > 120.0)
                {
                    value = 120.0;
                }
                if (value < -120.0)
                {
                    value = -120.0;
                }
                trigVoltage = value;
                if (Oscilloscope.trigIndex == 1)
                {
                    double temp = trigVoltage + ch1Offset;
                    SignalGenerator.trigValue = (int)(temp * SignalGenerator.halfNumData / Oscilloscope.ch1RangeInVolts) + SignalGenerator.bias;
                }
                if (Oscilloscope.trigIndex == 2)
                {
                    double temp = trigVoltage + ch2Offset;
                    SignalGenerator.trigValue = (int)(temp * SignalGenerator.halfNumData / Oscilloscope.ch2RangeInVolts) + SignalGenerator.bias;
                }
                if (Menu.Atmel)
                {
                    USBDevice.secondWordByteMSB = (byte)SignalGenerator.trigValue;//the upper bits of the status is supposed to be set acording to the value of the status 
                    USBDevice.setScope();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Values above 50 turn the limit off and leave scopeBandwidth unchanged. Values of 50 or
        /// less turn it on, raised to at least 20: 60 turns limiting off, 35 stores 35 and 10
        /// stores 20. While the limit is on, updateHardwareBasedData uses
        /// scopeFilter.applySmoothFilter instead of interpolation.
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
                    if (value < 20)
                    {
                        value = 20;
                    }
                    Oscilloscope.scopeBandwidth = value;
                    Oscilloscope.bandwidthLimit = true;
                }
            }
            catch
            {
            }
        }
        #endregion triggTreshold

        #region scopeON_OFF
        /// <summary>
        /// Starts the scope only when no other instrument mode is active, calibration is not
        /// running and Menu.scopeIsAvailable is set. In any other case the call does nothing and
        /// reports no error.
        /// </summary>
        public static void turnOnTheOscilloscope()
        {
            if (Menu.scope == false && Menu.logic == false && Menu.pattern == false && Menu.logger == false && Menu.TDR == false && Menu.freqPhase == false && Menu.bode == false && Menu.VNA == false && Menu.mixed == false && Menu.lockIn == false && InitializeTheInstrument.calibrationInProgress == false && Menu.scopeIsAvailable == true)
            {
                InitializeTheInstrument.initializeScope();
                Menu.scope = true;
            }
        }
        /// <summary>
        /// High-speed transfer is ended first, so that the normal time/div setup is sent again.
        /// Acquisition is then handed back to hardware-based timing and the memory size transfer is
        /// sent. The method does not check whether the scope was on.
        /// </summary>
        public static void turnOffTheOscilloscope()
        {
            if (USBDevice.highSpeedTransferMode)
            {
                deActivateHighSpeedDataTransfer();
            }
            Menu.scope = false;
            SignalGenerator.hardwareBasedTiming = true;
            USBDevice.doMemorySizeTransfer();
            System.GC.Collect();
        }
        #endregion scopeON_OFF

        #region dataRecieve
        public static double getCh1Frequency()
        {
            return SignalGenerator.ch1Frequency;
        }
        public static double getCh2Frequency()
        {
            return SignalGenerator.ch2Frequency;
        }

        /// <summary>
        /// Waits for a new trigger by calling updateData until triggerCounter differs from its
        /// value at entry, giving up after two calls, and then converts whatever ch1Data holds.
        /// When hardwareBasedTiming is off, updateData does nothing, so the loop simply runs twice.
        /// </summary>
        public static double[] getCH1NewData()
        {
            int currentCount = triggerCounter;
            int count = 0;
            while (triggerCounter == currentCount)
            {
                updateData();
                count++;
                if (count > 1)
                {
                    break;
                }
            }

            return getCH1Data();
        }
        /// <summary>
        /// CH2 version of getCH1NewData: it waits up to two updateData calls for triggerCounter to
        /// change, then converts ch2Data.
        /// </summary>
        public static double[] getCH2NewData()
        {
            int currentCount = triggerCounter;
            int count = 0;
            while (triggerCounter == currentCount)
            {
                updateData();
                count++;
                if (count > 1)
                {
                    break;
                }
            }
            return getCH2Data();
        }
        /// <summary>
        /// Polls for a new trigger only when hardwareBasedTiming is set. Otherwise it converts the
        /// buffers as they are.
        /// </summary>
        public static double[] getSychronizedCH1AndCh2NewData()
        {
            if (SignalGenerator.hardwareBasedTiming)
            {
                int currentCount = triggerCounter;
                int count = 0;
                while (triggerCounter == currentCount)
                {
                    updateData();
                    count++;
                    if (count > 1)
                    {
                        break;
                    }
                }
            }

            return getSychronizedCH1AndCh2Data();
        }
        /// <summary>
        /// In high-speed mode the frame is first read over USB. Counts become volts as -count *
        /// range / numData minus the mouse DC offset: for example, -64 counts at a 4 V range with
        /// numData 512 give 0.5 V before the offset. If the last USB receive failed, every element
        /// is 1e6 instead.
        /// </summary>
        public static double[] getCH1Data()
        {
            if (USBDevice.highSpeedTransferMode)
            {
                getHighSpeedCH1Data();
            }

            double[] data = new double[ch1Data.Length];
            if (SignalGenerator.USBRecieveHasFailed == false)
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    data[i] = (-ch1Data[i] * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData) - OscilloscopeMouse.ch1DCOffset;
                }
            }
            else
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    data[i] = 1e6;
                }
            }
            return data;
        }
        /// <summary>
        /// Returns one array twice as long as ch1Data, with CH1 volts in the first half and CH2
        /// volts in the second. Within this class, ch1Data and ch2Data are always allocated
        /// together with the same length, which the shared loop relies on.
        /// </summary>
        public static double[] getSychronizedCH1AndCh2Data()
        {
            if (USBDevice.highSpeedTransferMode)
            {
                getHighSpeedSychronizedCH1AndCh2Data();
            }
            double[] data = new double[2 * ch1Data.Length];
            if (SignalGenerator.USBRecieveHasFailed == false)
            {
                for (int i = 0; i < ch1Data.Length; i++)
                {
                    data[i] = (-ch1Data[i] * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData) - OscilloscopeMouse.ch1DCOffset;
                    data[i + ch1Data.Length] = (-ch2Data[i] * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData) - OscilloscopeMouse.ch2DCOffset;
                }
            }
            else
            {
                for (int i = 0; i < 2 * ch1Data.Length; i++)
                {
                    data[i] = 1e6;
                }
            }

            return data;
        }
        /// <summary>
        /// CH2 counterpart of getCH1Data, using the CH2 range and DC offset and the same 1e6 fill
        /// after a failed receive.
        /// </summary>
        public static double[] getCH2Data()
        {
            if (USBDevice.highSpeedTransferMode)
            {
                getHighSpeedCH2Data();
            }

            double[] data = new double[ch2Data.Length];

            if (SignalGenerator.USBRecieveHasFailed == false)
            {
                for (int i = 0; i < ch2Data.Length; i++)
                {
                    data[i] = (-ch2Data[i] * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData) - OscilloscopeMouse.ch2DCOffset;
                }
            }
            else
            {
                for (int i = 0; i < ch2Data.Length; i++)
                {
                    data[i] = 1e6;
                }
            }
            return data;
        }
        #endregion dataRecieve

        #region labels
        /// <summary>
        /// Refreshes Oscilloscope's time label fields, then joins the value, the unit and "/Div".
        /// </summary>
        public static string getTimePerDiv()
        {
            Oscilloscope.getTimeDiv();
            return Convert.ToString(Oscilloscope.timeDivVals[Oscilloscope.timeDivIndex]) + Oscilloscope.timeLabelUnit + "/Div";
        }
        /// <summary>
        /// getScaling must run first, so that the value per division and its unit match the current
        /// range and probe.
        /// </summary>
        public static string getCH1VoltsPerDiv()
        {
            Oscilloscope.getScaling();
            return Convert.ToString(Oscilloscope.ch1VerticalScalePerDiv) + " " + Oscilloscope.ch1DivUnit + "/Div";
        }
        public static string getCH2VoltsPerDiv()
        {
            Oscilloscope.getScaling();
            return Convert.ToString(Oscilloscope.ch2VerticalScalePerDiv) + " " + Oscilloscope.ch2DivUnit + "/Div";
        }
        /// <summary>
        /// Maps trigIndex 0 to 3 to External, CH1, CH2 and Alt.; any other value gives an empty
        /// string.
        /// </summary>
        public static string getTriggeringChannel()
        {
            string trigChannel = "";
            if (Oscilloscope.trigIndex == 0)
            {
                trigChannel = "External";
            }
            if (Oscilloscope.trigIndex == 1)
            {
                trigChannel = "CH1";
            }
            if (Oscilloscope.trigIndex == 2)
            {
                trigChannel = "CH2";
            }
            if (Oscilloscope.trigIndex == 3)
            {
                trigChannel = "Alt.";
            }
            return trigChannel;
        }
        public static string getTriggerSlope()
        {
            string slope = "";
            if (Oscilloscope.risingTrig)
            {
                slope = "Rising";
            }
            else
            {
                slope = "Falling";
            }
            return slope;
        }
        /// <summary>
        /// For channel sources the stored volts are shown with three decimals. For the external
        /// source a fixed 1.0 V string is returned.
        /// </summary>
        public static string getTriggerThreshold()
        {
            if (Oscilloscope.trigIndex != 0)
            {
                return string.Format("{0:0.000}", Scope.trigVoltage) + " V";
            }
            else
            {
                return "1.0 V";
            }
        }
        public static double getCH1Probe()
        {
            return Oscilloscope.ch1ProbeSetting;
        }
        public static double getCH2Probe()
        {
            return Oscilloscope.ch2ProbeSetting;
        }
        public static string getCH1Coupling()
        {
            string cuopling="AC";
            if (Oscilloscope.acDcIndexCh1 == 0)
            {
                cuopling = "DC";
            }
            return cuopling;
        }
        public static string getCH2Coupling()
        {
            string coupling = "AC";
            if (Oscilloscope.acDcIndexCh2 == 0)
            {
                coupling = "DC";
            }
            return coupling;
        }
        public static double getCH1Offset()
        {
            return Scope.ch1Offset;
        }
        public static double getCH2Offset()
        {
            return Scope.ch2Offset;
        }
        #endregion label

        #region counters
        public static int getTriggerCount()
        {
            return triggerCounter;
        }
        public static void resetTriggerCount()
        {
            triggerCounter = 0;
        }
        /// <summary>
        /// The data transfer counter belongs to SignalGenerator; this pair only reads it and sets
        /// it to zero.
        /// </summary>
        public static int getDataCaptureCount()
        {
            return SignalGenerator.dataTranferCounter;
        }
        public static void resetDataCaptureCount()
        {
            SignalGenerator.dataTranferCounter = 0;
        }
        #endregion counters

        #region memoryvarible
        /// <summary>
        /// Copies 100000 raw CH1 memory samples around the trigger and converts them to volts. The
        /// window begins 50000 samples before max(triggerMemoryIndex - numData, 51000), so it
        /// starts no lower than index 1000; with triggerMemoryIndex 80000 and numData 512 it reads
        /// 29488..129487. Raw values become -2 * gainFactor * raw + 2 * bias, then are scaled as in
        /// getCH1Data. If an index runs past data1, the exception is swallowed and the remaining
        /// entries stay 0.
        /// </summary>
        public static double[] getCH1FullMemoryData()
        {
            double minValue = -2.0;
            double minBias = minValue * SignalGenerator.bias;
            double[] data1 = new double[100000];
            try
            {
                int start = SignalGenerator.triggerMemoryIndex - SignalGenerator.numData;
                if (start < 51000)
                {
                    start = 51000;
                }
                int minStart = start - 50000;
                int end = minStart + data1.Length;
                for (int i = minStart; i < end; i++)
                {
                    int j = i - minStart;
                    data1[j] = (minValue * Oscilloscope.ch1GainFactor * SignalGenerator.data1[i]) - minBias;
                    data1[j] = (-data1[j] * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData) - OscilloscopeMouse.ch1DCOffset;
                }
            }
            catch
            {
            }
            return data1;
        }
        /// <summary>
        /// CH2 counterpart of getCH1FullMemoryData, reading SignalGenerator.data2 with the CH2 gain
        /// factor, range and DC offset over the same window.
        /// </summary>
        public static double[] getCH2FullMemoryData()
        {
            double minValue = -2.0;
            double minBias = minValue * SignalGenerator.bias;
            double[] data2 = new double[100000];
            try
            {
                int start = SignalGenerator.triggerMemoryIndex - SignalGenerator.numData;
                if (start < 51000)
                {
                    start = 51000;
                }
                int minStart = start - 50000;
                int end = minStart + data2.Length;
                for (int i = minStart; i < end; i++)
                {
                    int j = i - minStart;
                    data2[j] = (minValue * Oscilloscope.ch2GainFactor * SignalGenerator.data2[i]) - minBias;
                    data2[j] = (-data2[j] * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData) - OscilloscopeMouse.ch2DCOffset;
                }
            }
            catch
            {
            }
            return data2;
        }
        #endregion memoryVariables

        #region measurements

        /// <summary>
        /// Adds the two intervals stamped by getHighSpeedData: ticks spent inside the last receive
        /// and ticks between the end of the previous receive and the start of this one. Example: 30
        /// ticks inside and 70 outside give 1000.
        /// </summary>
        public static double getDeltaTimeBetweenTriggers()
        {
            if (USBDevice.highSpeedTransferMode)
            {
                // Reported only in high-speed mode and in us (ticks*10); other modes return 1e6
                // as a no-value marker.
                uint dt=(uint)(postRecieveTimeInMicroseconnds - preRecieveTimeInMicroseconnds);
                return 10*(dt + signalProcessingTimeInMicroseconnds);//processing time
            }
            return 1e6;
        }
        /// <summary>
        /// While limiting is on, returns the user value. Otherwise it picks a nominal value: 60 for
        /// sl907, else 1000, 500 or 300 for FreqCode 3, 2 or 1, and 100 for any other code. With
        /// calibrate.SF900 set, both following checks pass and the value ends at 1000. The choice
        /// is written into scopeBandwidth, replacing any earlier user value.
        /// </summary>
        public static int getBandwidth()
        {
            if (!(Oscilloscope.bandwidthLimit))
            {
                if (Menu.sl907)
                {
                    Oscilloscope.scopeBandwidth = 60;
                }
                else
                {
                    if (calibrate.FreqCode == 3)
                    {
                        Oscilloscope.scopeBandwidth = 1000;
                    }
                    else
                    {
                        if (calibrate.FreqCode == 2)
                        {
                            Oscilloscope.scopeBandwidth = 500;
                        }
                        else
                        {
                            if (calibrate.FreqCode == 1)
                            {
                                Oscilloscope.scopeBandwidth = 300;
                            }
                            else
                            {
                                Oscilloscope.scopeBandwidth = 100;
                            }
                        }
                    }
                }
                if (calibrate.SF900)
                {
                    Oscilloscope.scopeBandwidth = 500;
                }
                if (calibrate.SF900)
                {
                    Oscilloscope.scopeBandwidth = 1000;
                }
            }
            return Oscilloscope.scopeBandwidth;
        }
        /// <summary>
        /// Ten divisions times the selected time/div give the screen span; dividing by numData
        /// gives the time per point, and the 1e9 factor turns it into seconds. Example: index 9
        /// (100) with numData 500 gives 2 per point and a rate of 5e8. This display rate differs
        /// from getDataSamplingRate, which returns SignalGenerator.samplingRate.
        /// </summary>
        public static double getDisplaySamplingRate()
        {
            double temp=10.0 * Scope.timeDivs[Oscilloscope.timeDivIndex] / (SignalGenerator.numData);
            double temp2=temp / (1000.0*1000.0*1000.0);//to seconds
            return 1.0 / temp2;//return the sampling rate
        }
        public static double getDataSamplingRate()
        {
            return SignalGenerator.samplingRate;
        }
        /// <summary>
        /// When auto is set and measurementsIsBeingDone is true, updateHardwareBasedData averages
        /// frames even while user averaging is off.
        /// </summary>
        public static void makeMeaurementsAutomatic()
        {
            scopeMeasurements.auto = true;
        }
        public static void makeMeaurementsManual()
        {
            scopeMeasurements.auto = false;
        }

        /// <summary>
        /// Clears every measurement flag except CH1 rise time, runs getRiseCh1 numberOfMeasurements
        /// times and reads CH1RiseTime. The result is truncated toward zero to one decimal, so
        /// 12.39 becomes 12.3.
        /// </summary>
        public static double measureCH1RiseTime()
        {
            scopeMeasurements.ch1VoltageMeasurements = false;
            scopeMeasurements.Ch1FallTimeMeasurement = false;
            scopeMeasurements.Ch1RiseTimeMeasurement = true;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;

            scopeMeasurements.ch2VoltageMeasurements = false;
            scopeMeasurements.Ch2RiseTimeMeasurement = false;
            scopeMeasurements.Ch2FallTimeMeasurement = false;

            for (int i = 0; i < numberOfMeasurements; i++)
            {
                scopeMeasurements.getRiseCh1();
            }
            double result = scopeMeasurements.CH1RiseTime;

            result = Math.Truncate(result * 10) / 10;
            return result;
        }
        /// <summary>
        /// Same flag pattern for CH2 rise time, but truncated to three decimals, so 12.3456 becomes
        /// 12.345.
        /// </summary>
        public static double measureCH2RiseTime()
        {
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
            double result = scopeMeasurements.CH2RiseTime;

            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }
        /// <summary>
        /// CH1 fall time, selected and truncated to one decimal like measureCH1RiseTime.
        /// </summary>
        public static double measureCH1FallTime()
        {
            scopeMeasurements.ch1VoltageMeasurements = false;
            scopeMeasurements.Ch1FallTimeMeasurement = true;
            scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;

            scopeMeasurements.ch2VoltageMeasurements = false;
            scopeMeasurements.Ch2RiseTimeMeasurement = false;
            scopeMeasurements.Ch2FallTimeMeasurement = false;

            for (int i = 0; i < numberOfMeasurements; i++)
            {
                scopeMeasurements.getFallCh1();
            }
            double result = scopeMeasurements.CH1FallTime;
            result = Math.Truncate(result * 10) / 10;
            return result;
        }
        /// <summary>
        /// CH2 fall time, truncated to three decimals like measureCH2RiseTime.
        /// </summary>
        public static double measureCH2FallTime()
        {
            scopeMeasurements.ch1VoltageMeasurements = false;
            scopeMeasurements.Ch1FallTimeMeasurement = false;
            scopeMeasurements.Ch1RiseTimeMeasurement = false;
            scopeMeasurements.ch1Ch2RiseDelayMeasurement = false;
            scopeMeasurements.ch1Ch2FallDelayMeasurement = false;

            scopeMeasurements.ch2VoltageMeasurements = false;
            scopeMeasurements.Ch2RiseTimeMeasurement = false;
            scopeMeasurements.Ch2FallTimeMeasurement = true;

            for (int i = 0; i < numberOfMeasurements; i++)
            {
                scopeMeasurements.getFallCh2();
            }
            double result = scopeMeasurements.CH2FallTime;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }

        /// <summary>
        /// Finds the first two rising and the first two falling edges of each channel in
        /// data1/data2 and derives periods, high and low times, delays, phases and duty cycles from
        /// them. An edge is the first index where the sample 10 later is more than 20 counts above
        /// (or below) the current one. The second search starts 1000 samples after the first edge.
        /// Searches stop at memorySize - 100 so that i + 10 stays in range, and an edge that is not
        /// found stays 0.
        /// </summary>
        private static Scope.chToChTimingResults getTimingBetweenTheChannels()
        {   
            int threshold = 20;
            int firstPositiveEdgeCh1 = 0;
            int secondPositiveEdgeCh1 = 0;
            int firstPositiveEdgeCh2 = 0;
            int secondPositiveEdgeCh2 = 0;
            int firstNegativeEdgeCh1 = 0;
            int firstNegativeEdgeCh2 = 0;
            int secondNegativeEdgeCh1 = 0;
            int secondNegativeEdgeCh2 = 0;

            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data1[i + 10] > SignalGenerator.data1[i] + threshold)
                {
                    firstPositiveEdgeCh1 = i;
                    break;
                }
            }
            for (int i = firstPositiveEdgeCh1 + 1000; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data1[i + 10] > SignalGenerator.data1[i] + threshold)
                {
                    secondPositiveEdgeCh1 = i;
                    break;
                }
            }
          
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)//find the fall time point
            {
                if (SignalGenerator.data1[i + 10] < SignalGenerator.data1[i] - threshold)
                {
                    firstNegativeEdgeCh1 = i;
                    break;
                }
            }
            for (int i = firstNegativeEdgeCh1 + 1000; i < SignalGenerator.memorySize - 100; i++)//find the fall time point
            {
                if (SignalGenerator.data1[i + 10] < SignalGenerator.data1[i] - threshold)
                {
                    secondNegativeEdgeCh1 = i;
                    break;
                }
            }
  
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data2[i + 10] > SignalGenerator.data2[i] + threshold)
                {
                    firstPositiveEdgeCh2 = i;
                    break;
                }
            }
            for (int i = firstPositiveEdgeCh2 + 1000; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data2[i + 10] > SignalGenerator.data2[i] + threshold)
                {
                    secondPositiveEdgeCh2 = i;
                    break;
                }
            }
     
           for (int i = 0; i < SignalGenerator.memorySize -100; i++)//find the fall time point
            {
                if (SignalGenerator.data2[i + 10] < SignalGenerator.data2[i] - threshold)
                {
                    firstNegativeEdgeCh2 = i;
                    break;
                }
            }
            for (int i = firstNegativeEdgeCh2 + 1000; i < SignalGenerator.memorySize - 100; i++)//find the fall time point
            {
                if (SignalGenerator.data2[i + 10] < SignalGenerator.data2[i] - threshold)
                {
                    secondNegativeEdgeCh2 = i;
                    break;
                }
            }

            // The rise-to-rise span goes into the LowTime variables and the fall-to-fall span into
            // the HighTime variables. Their mean is used below as the period.
            int ch1LowTimeInDataPoint = secondPositiveEdgeCh1 - firstPositiveEdgeCh1;
            int ch2LowTimeInDataPoint = secondPositiveEdgeCh2 - firstPositiveEdgeCh2;
            int ch1HighTimeInDataPoint = secondNegativeEdgeCh1 - firstNegativeEdgeCh1;
            int ch2HighTimeInDataPoint = secondNegativeEdgeCh2 - firstNegativeEdgeCh2;

            // Each delta takes the next later edge: if the other edge comes first, the difference
            // is negative and the second occurrence is used instead. Example: CH1 rising at 100
            // and 1100 and falling at 600 and 1600 gives a high span of 600 - 100 = 500. For the
            // low span, 100 - 600 is negative, so 1100 - 600 = 500 is used.
            int ch1RiseToCh2RiseDeltaPosition = firstNegativeEdgeCh1 - firstPositiveEdgeCh1;
            if (ch1RiseToCh2RiseDeltaPosition < 0)
            {
                ch1RiseToCh2RiseDeltaPosition = secondNegativeEdgeCh1 - firstPositiveEdgeCh1;
            }
            int ch1FallToCh2RiseDeltaPosition = firstPositiveEdgeCh1 - firstNegativeEdgeCh1;
            if (ch1FallToCh2RiseDeltaPosition < 0)
            {
                ch1FallToCh2RiseDeltaPosition = secondPositiveEdgeCh1 - firstNegativeEdgeCh1;
            }
            int ch1RiseToCh2FallDeltaPosition = firstNegativeEdgeCh2 - firstPositiveEdgeCh1;
            if (ch1RiseToCh2FallDeltaPosition < 0)
            {
                ch1RiseToCh2FallDeltaPosition = secondNegativeEdgeCh2 - firstPositiveEdgeCh1;
            }
            int ch1FallToCh2RiseDeltaPosition1 = firstPositiveEdgeCh2 - firstNegativeEdgeCh1;
            if (ch1FallToCh2RiseDeltaPosition1 < 0)
            {
                ch1FallToCh2RiseDeltaPosition1 = secondPositiveEdgeCh2 - firstNegativeEdgeCh1;
            }

            int ch2RiseToCh1RiseDeltaPosition = firstNegativeEdgeCh2 - firstPositiveEdgeCh2;
            if (ch2RiseToCh1RiseDeltaPosition < 0)
            {
                ch2RiseToCh1RiseDeltaPosition = secondNegativeEdgeCh2 - firstPositiveEdgeCh2;
            }
            int ch2FallToCh1RiseDeltaPosition = firstPositiveEdgeCh2 - firstNegativeEdgeCh2;
            if (ch2FallToCh1RiseDeltaPosition < 0)
            {
                ch2FallToCh1RiseDeltaPosition = secondPositiveEdgeCh2 - firstNegativeEdgeCh2;
            }
            int ch2RiseToCh1FallDeltaPosition = firstNegativeEdgeCh1 - firstPositiveEdgeCh2;
            if (ch2RiseToCh1FallDeltaPosition < 0)
            {
                ch2RiseToCh1FallDeltaPosition = secondNegativeEdgeCh1 - firstPositiveEdgeCh2;
            }
            int ch2FallToCh1RiseDeltaPosition1 = firstPositiveEdgeCh1 - firstNegativeEdgeCh2;
            if (ch2FallToCh1RiseDeltaPosition1 < 0)
            {
                ch2FallToCh1RiseDeltaPosition1 = secondPositiveEdgeCh1 - firstNegativeEdgeCh2;
            }

            // Delays use the same rule. CH1 rising at 100 and CH2 at 300 gives 200 samples; if CH2
            // first rose at 50 with its second edge at 1050, the delay is 950.
            int ch1RiseToCh2RiseDelayPosition = firstPositiveEdgeCh2 - firstPositiveEdgeCh1;
            if (ch1RiseToCh2RiseDelayPosition < 0)
            {
                ch1RiseToCh2RiseDelayPosition = secondPositiveEdgeCh2 - firstPositiveEdgeCh1;
            }
            int ch1FallToCh2FallDelayPosition = firstNegativeEdgeCh2 - firstNegativeEdgeCh1;
            if (ch1FallToCh2FallDelayPosition < 0)
            {
                ch1FallToCh2FallDelayPosition = secondNegativeEdgeCh2 - firstNegativeEdgeCh1;
            }

            // Despite its name this is the sampling rate times the decimation factor; sample
            // counts are divided by it to give times.
            double TimePerDiv = SignalGenerator.samplingRate * Oscilloscope.reconstructionDecimationfactor;
            double avgTime= 0.5*(ch1LowTimeInDataPoint + ch1HighTimeInDataPoint);
            double avgTimeCh2 = 0.5 * (ch2LowTimeInDataPoint + ch2HighTimeInDataPoint);
            double avgPeriod = avgTime / TimePerDiv;
            double avgPeriodCh2 = avgTimeCh2 / TimePerDiv;
            // Despite its name, this is the mean period of the two channels, and phase = delay *
            // 360 / period. Example: a delay of 200 samples with periods of 1000 samples gives 72
            // degrees at any time scale, because both values are divided by the same factor.
            double avgFreqNow = 0.5 * (avgPeriod + avgPeriodCh2);

            double ch1RiseToch2RiseDelayTime = ch1RiseToCh2RiseDelayPosition / TimePerDiv;
            double ch1RiseToch2RisePhase = ch1RiseToch2RiseDelayTime * 360.00 / avgFreqNow;
            double ch1FallToch2FallDelayTime = ch1FallToCh2FallDelayPosition / TimePerDiv;
            double ch1fallToch2FallPhase = ch1FallToch2FallDelayTime * 360.00 / avgFreqNow;

            double ch1Highdt = ch1RiseToCh2RiseDeltaPosition;
            double ch2Highdt = ch2RiseToCh1RiseDeltaPosition;
            double ch1LowDt = ch1FallToCh2RiseDeltaPosition;
            double ch2LowDt = ch2FallToCh1RiseDeltaPosition;

            double ch1HighTime = ch1Highdt / TimePerDiv;
            double ch2HighTime = ch2Highdt / TimePerDiv;
            double ch1LowTime = ch1LowDt / TimePerDiv;
            double ch2LowTime = ch2LowDt / TimePerDiv;

            // Duty defaults to 100 when the high span is not positive.
            double ch1DutyPercentage = 100.0;
            if (ch1Highdt > 0)
            {
                // Example: high 500 and low 500 samples give 50. The int cast in the result
                // truncates, so 66.7 is stored as 66.
                ch1DutyPercentage = 100.0 * ch1Highdt / (ch1Highdt + ch1LowDt);
            }
            double ch2DutyPercentage = 100.0;
            if (ch2Highdt > 0)
            {
                ch2DutyPercentage = 100.0 * ch2Highdt / (ch2Highdt + ch2LowDt);
            }

            chToChTimingResults chToChMesureResult=new chToChTimingResults(){ch1RiseToCh2RisePhase=ch1RiseToch2RisePhase,Ch1RiseToCh2RiseDelayTime=ch1RiseToch2RiseDelayTime,ch1FallToCh2FallPhase=ch1fallToch2FallPhase,Ch1FallToCh2FallDelayTime=ch1FallToch2FallDelayTime,ch1LowTime=ch1LowTime,ch1HighTime=ch1HighTime,ch1DutyCycle=(int)ch1DutyPercentage,ch2LowTime=ch2LowTime,ch2HighTime=ch2HighTime,ch2DutyCycle=(int)ch2DutyPercentage};

            return chToChMesureResult;
        }

        /// <summary>
        /// Each measure wrapper below runs the full edge scan again and keeps a single field.
        /// Results of zero or less, including those that come from edges not found, are reported as
        /// 1e6.
        /// </summary>
        public static double measureCH1RiseToCH2RisePhase()
        {
            Scope.chToChTimingResults timingResult =Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch1RiseToCh2RisePhase;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }

        public static double measureCH1FallToCH2FallPhase()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch1FallToCh2FallPhase;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }

        /// <summary>
        /// The delay is multiplied by 1e9 and rounded to two decimals before the 1e6 check, so a
        /// delay that rounds to 0 is also reported as 1e6.
        /// </summary>
        public static double measureCH1RiseToCH2RiseDelayTime()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.Ch1RiseToCh2RiseDelayTime;
            result *= 1E9;
            result = Math.Round(result, 2);
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }

        public static double measureCH1FallToCH2FallDelayTime()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.Ch1FallToCh2FallDelayTime;
            result *= 1E9;
            result = Math.Round(result, 2);
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }

        /// <summary>
        /// High and low times are returned in the struct's units, samples divided by samplingRate
        /// times the decimation factor, with no extra scaling or rounding.
        /// </summary>
        public static double measureCH1HighTime()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch1HighTime;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }
        public static double measureCH1LowTime()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch1LowTime;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }
        /// <summary>
        /// The duty cycle is the truncated integer percentage, so a stored 0 is reported as 1e6.
        /// </summary>
        public static double measureCH1DutyCycle()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch1DutyCycle;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }

        public static double measureCH2HighTime()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch2HighTime;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }
        public static double measureCH2LowTime()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch2LowTime;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }
        public static double measureCH2DutyCycle()
        {
            Scope.chToChTimingResults timingResult = Scope.getTimingBetweenTheChannels();
            double result = timingResult.ch2DutyCycle;
            if (result <= 0)
            {
                result = 1e6;
            }
            return result;
        }

        /// <summary>
        /// Uses the extremes from updateHardwareBasedData, which are already negated so that
        /// ch1Peak is the most positive displayed value. Any extreme outside ±253 counts makes the
        /// result 1e6. Counts become volts as count * range / numData - offset; the offset cancels
        /// in the difference, and the result is truncated to three decimals.
        /// </summary>
        public static double measureCH1Amplitude()
        {
            if (Oscilloscope.ch1Min> 253 || Oscilloscope.ch1Min<-253 || Oscilloscope.ch1Peak >253 || Oscilloscope.ch1Peak<-253)
            {
                return 1E6;
            }
            double min = Oscilloscope.ch1Min * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData - ch1Offset;
            double max = Oscilloscope.ch1Peak * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData - ch1Offset;
            double vpp=Math.Abs(max-min);
            double result = vpp;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }
        /// <summary>
        /// Same conversion for the minimum alone. Here the offset does not cancel, so it shifts the
        /// reported value.
        /// </summary>
        public static double measureCH1MinimumVoltage()
        {
            if (Oscilloscope.ch1Min > 253 || Oscilloscope.ch1Min < -253)
            {
                return 1E6;
            }
            double min = Oscilloscope.ch1Min * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData - ch1Offset;
            double result = min;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }
        public static double measureCH1MaximumVoltage()
        {
            if (Oscilloscope.ch1Peak > 253 || Oscilloscope.ch1Peak < -253)
            {
                return 1E6;
            }
            double max = Oscilloscope.ch1Peak * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData - ch1Offset;
            double result = max;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }

        /// <summary>
        /// CH2 counterpart of measureCH1Amplitude, with the same ±253 check and three-decimal
        /// truncation.
        /// </summary>
        public static double measureCH2Amplitude()
        {
            if (Oscilloscope.ch2Min > 253 || Oscilloscope.ch2Min < -253 || Oscilloscope.ch2Peak > 253 || Oscilloscope.ch2Peak < -253)
            {
                return 1E6;
            }
            double min = Oscilloscope.ch2Min * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData - ch2Offset;
            double max = Oscilloscope.ch2Peak * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData - ch2Offset;
            double vpp = Math.Abs(max - min);
            double result = vpp;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }
        public static double measureCH2MinimumVoltage()
        {
            if (Oscilloscope.ch2Min > 253 || Oscilloscope.ch2Min < -253)
            {
                return 1E6;
            }
            double min = Oscilloscope.ch2Min * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData - ch2Offset;
            double result = min;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }
        public static double measureCH2MaximumVoltage()
        {
            if (Oscilloscope.ch2Peak > 253 || Oscilloscope.ch2Peak < -253)
            {
                return 1E6;
            }
            double max = Oscilloscope.ch2Peak * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData - ch2Offset;
            double result = max;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }

        /// <summary>
        /// Checks both extremes against ±253 first, then enables only the CH1 voltage flag and
        /// reads CH1Rms after getVCh1, truncated to three decimals.
        /// </summary>
        public static double measureCH1RMS()
        {
            if (Oscilloscope.ch1Min > 253 || Oscilloscope.ch1Min < -253 || Oscilloscope.ch1Peak > 253 || Oscilloscope.ch1Peak < -253)
            {
                return 1E6;
            }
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
            double result = scopeMeasurements.CH1Rms;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }
        public static double measureCH2RMS()
        {
            if (Oscilloscope.ch2Min > 253 || Oscilloscope.ch2Min < -253 || Oscilloscope.ch2Peak > 253 || Oscilloscope.ch2Peak < -253)
            {
                return 1E6;
            }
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
            double result = scopeMeasurements.CH2Rms;
            result = Math.Truncate(result * 1000) / 1000;
            return result;
        }

        /// <summary>
        /// CH1 period from two rising edges, found with the same test as
        /// getTimingBetweenTheChannels and multiplied by 1e9. Example: edges at 100 and 1100 with
        /// samplingRate times decimation 1e9 give 1000. If either edge index is 0, the result is
        /// 100000 * 1e9.
        /// </summary>
        public static double measureCH1RiseToRise()
        {   
            int threshold = 20;
            int firstEdge = 0;
            int secondEdge = 0;
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data1[i + 10] > SignalGenerator.data1[i] + threshold)
                {
                    firstEdge = i;
                    break;
                }
            }
            for (int i = firstEdge + 1000; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data1[i + 10] > SignalGenerator.data1[i] + threshold)
                {
                    secondEdge = i;
                    break;
                }
            }
            int riseToRisedt = secondEdge - firstEdge;
            double timePerDiv = SignalGenerator.samplingRate * Oscilloscope.reconstructionDecimationfactor;
            double result = riseToRisedt / timePerDiv;
            if ((firstEdge == 0) || (secondEdge == 0))
            {
                result = 100000;
            }
            return result * (1000.0 * 1000 * 1000);
        }
        /// <summary>
        /// Same procedure on falling edges of CH1, with the same zero-index rule.
        /// </summary>
        public static double measureCH1FallToFall()
        {   
            int threshold = 20;
            int firstEdge = 0;
            int secondEdge = 0;
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)//find the fall time point
            {
                if (SignalGenerator.data1[i + 10] < SignalGenerator.data1[i] - threshold)
                {
                    firstEdge = i;
                    break;
                }
            }
            for (int i = firstEdge + 1000; i < SignalGenerator.memorySize - 100; i++)//find the fall time point
            {
                if (SignalGenerator.data1[i + 10] < SignalGenerator.data1[i] - threshold)
                {
                    secondEdge = i;
                    break;
                }
            }
            int fallTofalldt = secondEdge - firstEdge;
            double timePerDiv = SignalGenerator.samplingRate * Oscilloscope.reconstructionDecimationfactor; ;
            double result = fallTofalldt / timePerDiv;
            if ((firstEdge == 0) || (secondEdge == 0))
            {
                result = 100000;
            }
            return result * (1000.0 * 1000 * 1000);
        }

        /// <summary>
        /// Rising-edge period for CH2, computed exactly like measureCH1RiseToRise on data2.
        /// </summary>
        public static double measureCH2RiseToRise()
        {   
            int threshold = 20;
            int firstEdge = 0;
            int secondEdge = 0;
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data2[i + 10] > SignalGenerator.data2[i] + threshold)
                {
                    firstEdge = i;
                    break;
                }
            }
            for (int i = firstEdge + 1000; i < SignalGenerator.memorySize - 100; i++)//find the rise time point
            {
                if (SignalGenerator.data2[i + 10] > SignalGenerator.data2[i] + threshold)
                {
                    secondEdge = i;
                    break;
                }
            }
            int riseToRisedt = secondEdge - firstEdge;
            double timePerDiv = SignalGenerator.samplingRate * Oscilloscope.reconstructionDecimationfactor;
            double result = riseToRisedt / timePerDiv;
            if ((firstEdge == 0) || (secondEdge == 0))
            {
                result = 100000;
            }
            return result * (1000.0 * 1000 * 1000);
        }
        /// <summary>
        /// Falling-edge period for CH2 on data2.
        /// </summary>
        public static double measureCH2FallToFall()
        {   
            int threshold = 20;
            int firstEdge = 0;
            int secondEdge = 0;
            for (int i = 0; i < SignalGenerator.memorySize - 100; i++)//find the fall time point
            {
                if (SignalGenerator.data2[i + 10] < SignalGenerator.data2[i] - threshold)
                {
                    firstEdge = i;
                    break;
                }
            }
            for (int i = firstEdge + 1000; i < SignalGenerator.memorySize - 100; i++)//find the fall time point
            {
                if (SignalGenerator.data2[i + 10] < SignalGenerator.data2[i] - threshold)
                {
                    secondEdge = i;
                    break;
                }
            }
            int fallToFalldt = secondEdge - firstEdge;
            double timePerDiv = SignalGenerator.samplingRate * Oscilloscope.reconstructionDecimationfactor;
            double result = fallToFalldt / timePerDiv;
            if ((firstEdge == 0) || (secondEdge == 0))
            {
                result = 100000;
            }
            return result * (1000.0 * 1000 * 1000);
        }
        public static double measureCH1Frequency()
        {
            return SignalGenerator.ch1Frequency;
        }
        public static double measureCH2Frequency()
        {
            return SignalGenerator.ch2Frequency;
        }
        #endregion measurements

        #region startUpData
        /// <summary>
        /// Acquisition happens only with hardware-based timing. Otherwise the buffers are left
        /// untouched.
        /// </summary>
        private static void updateData()
        {
            if (SignalGenerator.hardwareBasedTiming)
            {
                updateHardwareBasedData();
            }
        }
        /// <summary>
        /// Produces one display frame per channel in this order: acquire, reconstruct, scale,
        /// average, record extremes, clamp, publish, and finally run
        /// scopeMeasurements.prformOperation. Nothing happens while calibration is in progress.
        /// </summary>
        private static void updateHardwareBasedData()
        {
            if (!(InitializeTheInstrument.calibrationInProgress))
            {
                // While stopped, the first acquisition is skipped, but the retry loop below still
                // calls timer.PerformOperation whenever dataIsGood is false.
                if (!(stopTrigger))
                {
                    timer.PerformOperation();
                }
                // Allows up to 11 further attempts, since count reaches 11 before the break, so 12
                // calls at most. After that, processing continues with whatever data1/data2 hold.
                int count = 0;
                while (!(SignalGenerator.dataIsGood))
                {
                    timer.PerformOperation();
                    count++;
                    if (count > 10)
                    {
                        break;
                    }
                }
                // size includes the requested extra points. The reconstruction helpers must return
                // at least this many values, because their results replace the arrays allocated
                // here.
                int size = SignalGenerator.numData + numberOfAdditionalDataPointsRequired;
                int[] bufferCh1 = new int[size];
                int[] bufferCh2 = new int[size];

                // Reconstruction is chosen per channel. Bandwidth limiting uses the smoothing
                // filter. Otherwise, sinc interpolation is used when no frequency was found or the
                // frequency is below interpolationThresholdfreq, and arrangeScopeData is used
                // above it. With the default threshold of 30000, a 10 kHz signal is interpolated
                // and a 100 kHz one is arranged.
                if (Oscilloscope.bandwidthLimit)
                {
                    bufferCh1 = scopeFilter.applySmoothFilter(1);
                }
                else
                {
                    if (SignalGenerator.ch1CanNotFindFrequency || SignalGenerator.ch1Frequency < SignalGenerator.interpolationThresholdfreq)
                    {
                        bufferCh1 = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data1, SignalGenerator.ch1Noise, !(Oscilloscope.ch2On), 1, numberOfAdditionalDataPointsRequired);
                    }
                    else
                    {
                        bufferCh1 = arrangeScopeData.getDataPoints(1, SignalGenerator.data1, SignalGenerator.ch1NarrowPulse, numberOfAdditionalDataPointsRequired);
                    }
                }
                // The noise flag is used once per frame. For CH2 it is cleared only on the
                // unfiltered path.
                SignalGenerator.ch1Noise = false;

                // The two lowest volts/div indices also multiply the counts by the gain factor.
                // The int cast truncates toward zero.
                if ((Oscilloscope.ch1VDivIndex == 0) || (Oscilloscope.ch1VDivIndex == 1))
                {
                    for (int i = 0; i < size; i++)
                    {
                        bufferCh1[i] = (int)(Oscilloscope.ch1GainFactor * bufferCh1[i]);
                    }
                }

                // Rolling average over the last N frames, where N is numberOfAverages, forced to
                // 10 while measurements run. Each sample's history shifts one column and the new
                // value goes into column 0, then the mean is taken with integer division. With N =
                // 4 the output is frame 1 alone, then the mean of 2 frames, then of 3, and from
                // frame 4 on the latest 4; values 3, 4, 4 average to 3.
                if (Oscilloscope.average || ((scopeMeasurements.measurementsIsBeingDone) && (scopeMeasurements.auto)))
                {
                    if (scopeMeasurements.measurementsIsBeingDone)
                    {
                        Oscilloscope.numberOfAverages = 10;
                    }
                    ch1NumberOfSignalSummation++;
                    if (ch1NumberOfSignalSummation > Oscilloscope.numberOfAverages)
                    {
                        ch1NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                    }
                    for (int i = 0; i < size; i++)
                    {
                        for (int j = ch1NumberOfSignalSummation - 1; j > 0; j--)
                        {
                            signalTempCh1[i, j] = signalTempCh1[i, j - 1];
                        }
                        signalTempCh1[i, 0] = bufferCh1[i];
                    }
                    int[] sum = new int[size];
                    for (int i = 0; i < size; i++)
                    {
                        for (int j = 0; j < ch1NumberOfSignalSummation; j++)
                        {
                            sum[i] = signalTempCh1[i, j] + sum[i];
                        }
                    }
                    for (int i = 0; i < size; i++)
                    {
                        bufferCh1[i] = sum[i] / (ch1NumberOfSignalSummation);
                    }
                }
                else
                {
                    // Turning averaging off restarts the window, so re-enabling it begins again
                    // with a single frame.
                    ch1NumberOfSignalSummation = 0;
                }

                for (int i = 0; i < size; i++)
                {
                    ch1Data[i] = bufferCh1[i];
                }

                // CH2 goes through the same reconstruction, gain scaling and averaging steps as
                // CH1, with its own history and summation count.
                if (Oscilloscope.bandwidthLimit)
                {
                    bufferCh2 = scopeFilter.applySmoothFilter(2);
                }
                else
                {
                    if (SignalGenerator.ch2CanNotFindFrequency || SignalGenerator.ch2Frequency < SignalGenerator.interpolationThresholdfreq)
                    {
                        bufferCh2 = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data2, SignalGenerator.ch2Noise, !(Oscilloscope.ch1On), 2, numberOfAdditionalDataPointsRequired);
                    }
                    else
                    {
                        bufferCh2 = arrangeScopeData.getDataPoints(2, SignalGenerator.data2, SignalGenerator.ch2NarrowPulse,numberOfAdditionalDataPointsRequired);
                    }

                    SignalGenerator.ch2Noise = false;

                }
                if ((Oscilloscope.ch2VDivIndex == 0) || (Oscilloscope.ch2VDivIndex == 1))
                {
                    for (int i = 0; i < size; i++)
                    {
                        bufferCh2[i] = (int)(Oscilloscope.ch2GainFactor * bufferCh2[i]);
                    }
                }

                if (Oscilloscope.average || ((scopeMeasurements.measurementsIsBeingDone) && (scopeMeasurements.auto)))
                {
                    if (scopeMeasurements.measurementsIsBeingDone)
                    {
                        Oscilloscope.numberOfAverages = 10;
                    }
                    ch2NumberOfSignalSummation++;
                    if (ch2NumberOfSignalSummation > Oscilloscope.numberOfAverages)
                    {
                        ch2NumberOfSignalSummation = Oscilloscope.numberOfAverages;
                    }
                    for (int i = 0; i < size; i++)
                    {
                        for (int j = ch2NumberOfSignalSummation - 1; j > 0; j--)
                        {
                            signalTempCh2[i, j] = signalTempCh2[i, j - 1];
                        }
                        signalTempCh2[i, 0] = bufferCh2[i];
                    }
                    int[] sum = new int[size];
                    for (int i = 0; i < size; i++)
                    {
                        for (int j = 0; j < ch2NumberOfSignalSummation; j++)
                        {
                            sum[i] = signalTempCh2[i, j] + sum[i];
                        }
                    }
                    for (int i = 0; i < size; i++)
                    {
                        bufferCh2[i] = sum[i] / (ch2NumberOfSignalSummation);
                    }
                }
                else
                {
                    ch2NumberOfSignalSummation = 0;
                }
                for (int i = 0; i < size; i++)
                {
                    ch2Data[i] = bufferCh2[i];
                }

                // Extremes are taken on the sign-inverted counts, so the smallest stored value is
                // the positive peak and is negated before it is published. They are found before
                // the clamp, so measurements see values that have not been clipped.
                int ch1Peak = ch1Data[0];
                int ch1Min = ch1Data[0];
                for (int i = 1; i < size; i++)
                {
                    if (ch1Data[i] < ch1Peak)
                    {
                        ch1Peak = ch1Data[i];
                        ch1PeakIndex = i;
                    }
                    if (ch1Data[i] > ch1Min)
                    {
                        ch1Min = ch1Data[i];
                        ch1MinIndex = i;
                    }
                }
                Oscilloscope.ch1Peak = -ch1Peak;
                Oscilloscope.ch1Min = -ch1Min;
                // Clamps the published counts to lowerLimit..upperLimit: with halfNumData H, a
                // value of -H becomes 1-H.
                for (int i = 0; i < size; i++)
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

                int ch2Peak = ch2Data[0];
                int ch2Min = ch2Data[0];
                for (int i = 1; i < size; i++)
                {
                    if (ch2Data[i] < ch2Peak)
                    {
                        ch2Peak = ch2Data[i];
                        ch2PeakIndex = i;
                    }
                    if (ch2Data[i] > ch2Min)
                    {
                        ch2Min = ch2Data[i];
                        ch2MinIndex = i;
                    }
                }
                Oscilloscope.ch2Peak = -ch2Peak;
                Oscilloscope.ch2Min = -ch2Min;
                for (int i = 0; i < size; i++)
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
                // These assignments share the arrays rather than copying them, so the plot arrays
                // and ch1Data/ch2Data stay the same objects until changeDataLength allocates new
                // ones.
                SignalGenerator.ch1SignalToBePlotted = ch1Data;
                SignalGenerator.ch2SignalToBePlotted = ch2Data;
                scopeMeasurements.prformOperation();
            }
        }
        #endregion startUpData

        #region highSpeedDataTransfer
        /// <summary>
        /// The tick timer starts first, then the mode flag and the CH1SOURCE bit (true) are sent.
        /// Next the sample clock is set from the stored time/div. Finally the buffers go back to
        /// numData, because the high-speed readers write only numData points.
        /// </summary>
        public static void activateHighSpeedDataTransfer()
        {
            startMicroTimer();
            USBDevice.highSpeedTransferMode = true;
            USBDevice.getSecondWordByteLSB((int)USBSecondBytetatus.CH1SOURCE, USBDevice.highSpeedTransferMode);
            if (Menu.VNAIsAvailable)
            {
                USBDevice.getSecondWordByteLSB((int)USBSecondBytetatus.CH1SOURCE,true);
            }
            USBDevice.setScope();
            getTimePerDivForTheHighSpeedMode(Scope.timePerDiv);
            numberOfAdditionalDataPointsRequired = 0;
            changeDataLength();
        }
        /// <summary>
        /// Saves timePerDiv and whether high-speed was on, stops the timer, clears the mode and
        /// sends the source bit. It then reruns setTimePerDiv in normal mode, first with 500 and
        /// then with the saved value if high-speed had been on, otherwise with the 500 just stored.
        /// The last assignment restores the saved value in both cases. The second call is what
        /// keeps a call from setTimePerDiv's index &gt; 27 branch from entering that branch again.
        /// </summary>
        public static void deActivateHighSpeedDataTransfer()
        {
            double savedTimePerDiv = Scope.timePerDiv;
            bool wasHighSpeed = USBDevice.highSpeedTransferMode;
            stopMicroTimer();
            USBDevice.highSpeedTransferMode = false;
            USBDevice.getSecondWordByteLSB((int)USBSecondBytetatus.CH1SOURCE, USBDevice.highSpeedTransferMode);
            if (Menu.VNAIsAvailable)
            {
                USBDevice.getSecondWordByteLSB((int)USBSecondBytetatus.CH1SOURCE, true);
            }
            USBDevice.setScope();
            Scope.setTimePerDiv(500);
            Scope.setTimePerDiv(wasHighSpeed ? savedTimePerDiv : Scope.timePerDiv);
            Scope.timePerDiv = savedTimePerDiv;
        }

        private static void startMicroTimer()
        {
            // The handler is removed before it is added, so a second activation without a
            // deactivation between them still counts each tick once.
            finetimer.MicroTimerElapsed -=
                    new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            finetimer.MicroTimerElapsed +=
                    new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent); 
            finetimer.Interval = 10; // call back every 10 us.
            finetimer.Enabled = true;
        }
        /// <summary>
        /// Disables the timer, detaches the handler and sets the tick count to zero. The pre- and
        /// post-receive stamps keep their last values.
        /// </summary>
        private static void stopMicroTimer()//ideally this should run all the time
        {
            finetimer.Enabled = false;
            finetimer.MicroTimerElapsed -=
                    new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            timeInMicroseconnds = 0;
        }
        /// <summary>
        /// Adds one tick per callback; at the 10 us interval, 100000 ticks make one second.
        /// </summary>
        private static void OnTimedEvent(object sender,MicroTimerEventArgs timerEventArgs)
        {
            timeInMicroseconnds++;
        }

        /// <summary>
        /// Computes the ADC clock that spreads numData samples over ten divisions: time per point =
        /// 10 * time / numData, and clock = 1e9 / that. Below 15 MHz the clock is multiplied by 4
        /// with delay byte 0x12, and if it is still below 15 MHz, by 8 more with HDIV set. With
        /// numData 500: 1000 gives 50 MHz unchanged, 10000 gives 5 MHz sent as 20 MHz, and 100000
        /// gives 0.5 MHz, then 2 MHz, then 16 MHz.
        /// </summary>
        private static void getTimePerDivForTheHighSpeedMode(double time)
        {
            bool changeAdcClock = false;
            byte delayClock = 0x10;
            double temptimePerDiv = 10 * time / SignalGenerator.numData; //time per pixel in ns; sampling rate (Hz) = 1/ (temptimePerDiv /10^9)
            double clockfreq = 1000000000 / temptimePerDiv;
            if (clockfreq < 15000000)
            {
                clockfreq = 4 * clockfreq;
                delayClock = 0x12;
            }
            if (clockfreq < 15000000)
            {
                clockfreq = 8 * clockfreq;
                changeAdcClock = true;
            }
            // HDIV goes out through setScope before the clock message is sent with send.
            // sendSampleRate then receives the frequency after any multiplication.
            USBDevice.getFirstWordByteLSB((int)USBFirsBytetatus.HDIV, changeAdcClock);
            USBDevice.setScope();
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x06;//select DAC5571A-1 and address 110 in 011
            USBDevice.dataOut[3] = delayClock;
            USBDevice.send();
            SignalGenerator.sendSampleRate(clockfreq);
        }
        /// <summary>
        /// Forces external, normal-mode triggering and sends the EXT, AQMODE and CONTROL bits, all
        /// true, in a single setScope call.
        /// </summary>
        private static void setExternalTriggerForHoghSpeedhighspeed()
        {
            Oscilloscope.trigIndex = 0;
            Oscilloscope.autoTrigger = false;
            Oscilloscope.normalTrigger = true;//you need a trigger to activate the clock in the high speed access
            Oscilloscope.singleTrigger = false;
            bool external = true;
            bool smallFreq = true;
            bool normalS = true;
            USBDevice.getThirdWordByteLSB((int)USBTrigger.EXT, external);
            USBDevice.getFirstWordByteLSB((int)USBFirsBytetatus.AQMODE, smallFreq);
            USBDevice.getFirstWordByteLSB((int)USBFirsBytetatus.CONTROL, normalS);
            USBDevice.setScope();
        }
        /// <summary>
        /// Reads one high-speed record. The processing interval is measured from the end of the
        /// previous receive before the new pre stamp is taken. If receive fails, data1/data2 and
        /// the post stamp keep their previous values.
        /// </summary>
        private static void getHighSpeedData()
        {
            signalProcessingTimeInMicroseconnds = (uint)(timeInMicroseconnds-postRecieveTimeInMicroseconnds);
            preRecieveTimeInMicroseconnds=timeInMicroseconnds;
            if (USBDevice.receive())
            {
                postRecieveTimeInMicroseconnds = timeInMicroseconnds;
                int recordLength = 1024;
                byte[] ch1 = new byte[recordLength];
                byte[] ch2 = new byte[recordLength];
                // The record holds 1024 interleaved byte pairs: the odd byte of each pair is CH1
                // and the even byte is CH2.
                for (int i = 0; i < recordLength; i++)
                {
                    int k = 2 * i;
                    ch1[i] = USBDevice.dataIn[k + 1];
                    ch2[i] = USBDevice.dataIn[k];
                }

                // The post-trigger count is read from byte 2046, the same byte that fills
                // ch2[1023].
                int postTrigSamples = USBDevice.dataIn[2 * recordLength - 2];

                //slipt the buffer using the postTrigSample
                int numInEven256Buffers = 256;
                byte[] ch1Shift = new byte[numInEven256Buffers];
                byte[] ch2Shift = new byte[numInEven256Buffers];
                // Rotates only the first 256 entries, so that entry postTrigSamples + 1 becomes
                // index 0, and entries 256 to 1023 keep their places. Example: with
                // postTrigSamples 100, old entry 101 moves to 0, old 255 to 154 and old 0 to 155.
                for (int i = 0; i < numInEven256Buffers; i++)
                {
                    int k = (postTrigSamples + i + 1) % numInEven256Buffers;
                    ch1Shift[i] = ch1[k];
                    ch2Shift[i] = ch2[k];
                }

                for (int i = 0; i < numInEven256Buffers; i++)
                {
                    ch1[i] = ch1Shift[i];
                    ch2[i] = ch2Shift[i];
                }

                // The stored position is negated back and clamped to -512..0, and sample i is
                // taken from entry i - shift, so the window starts 0 to 512 entries into the
                // record. At shift -512 the last entry read is numData + 511, which must stay
                // below 1024.
                int hSecondsShiftInData = -Oscilloscope.triggerPointShift;
                if (hSecondsShiftInData > 0)
                {
                    hSecondsShiftInData = 0;
                }
                if (hSecondsShiftInData < -512)
                {
                    hSecondsShiftInData = -512;
                }

                /// take only "numData" from the recorded "recordLength"
                for (int i = 0; i < SignalGenerator.numData; i++)
                {
                    int k = i - hSecondsShiftInData;
                    SignalGenerator.data1[i] = ch1[k];
                    SignalGenerator.data2[i] = ch2[k];
                }
            }
        }
        /// <summary>
        /// Reads a record and maps raw bytes to signed counts as -2 * gainFactor * (raw - bias):
        /// gain factor 1, bias 100 and raw 150 give -100. Only the first numData entries of ch1Data
        /// are written.
        /// </summary>
        private static void getHighSpeedCH1Data()
        {
            getHighSpeedData();
            double minValue = -2.0 * Oscilloscope.ch1GainFactor;
            double minBias = minValue * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch1Data[i] = (int)(minValue * SignalGenerator.data1[i] - minBias);
            }
        }
        /// <summary>
        /// CH2 counterpart, applying the CH2 gain factor to data2.
        /// </summary>
        private static void getHighSpeedCH2Data()
        {
            getHighSpeedData();
            double minValue = -2.0 * Oscilloscope.ch2GainFactor;
            double minBias = minValue * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch2Data[i] = (int)(minValue * SignalGenerator.data2[i] - minBias);
            }
        }
        /// <summary>
        /// One receive feeds both channels, so CH1 and CH2 come from the same record. Calling
        /// getCH1Data and getCH2Data separately receives twice.
        /// </summary>
        private static void getHighSpeedSychronizedCH1AndCh2Data()
        {
            getHighSpeedData();
            double minValue = -2.0 * Oscilloscope.ch1GainFactor;
            double minBias = minValue * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch1Data[i] = (int)(minValue * SignalGenerator.data1[i] - minBias);
            }
            minValue = -2.0 * Oscilloscope.ch2GainFactor;
            minBias = minValue * SignalGenerator.bias;
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                ch2Data[i] = (int)(minValue * SignalGenerator.data2[i] - minBias);
            }
        }
        #endregion highSpeedDataTransfer

        #region pstSettings
        /// <summary>
        /// Allocates new, zeroed data and averaging buffers, so the earlier frame and history are
        /// lost. References taken before the call still point to the old arrays.
        /// </summary>
        private static void changeDataLength()
        {
            int size=SignalGenerator.numData + numberOfAdditionalDataPointsRequired;
            signalTempCh1 = new int[size, Oscilloscope.maxNumberOfAveraging];
            signalTempCh2 = new int[size, Oscilloscope.maxNumberOfAveraging];
            ch1Data = new int[size];
            ch2Data = new int[size];
        }
        #endregion pstSettings

        #region filters
        /// <summary>
        /// Recursive shaping filter. For each i from K + L onward, difN = x[i] - x[i-K] - x[i-L] +
        /// x[i-K-L]; S accumulates difN, SN adds coefK * difN to S, and the output is the running
        /// sum of SN. coefK = 1/(e^(dt/M) - 1), which is about 0.582 when dt equals M. The first K
        /// + L samples are copied unchanged, so data must hold at least that many samples and K and
        /// L must not be negative.
        /// </summary>
        public static double[] applyTrapazoidFilter(double[] data, double MfactorTimeConstant, int KFactor, int Lfactor)
        {
            int start=KFactor+Lfactor;
            double[] output=new double[data.Length];
            double S0=0;
            double dt = SignalGenerator.samplingTime;
            double tempK=dt/MfactorTimeConstant;
            double coefK=1/(Math.Exp(tempK)-1);

            for (int i=0;i<start;i++)
            {
                output[i] = data[i];
            }

            for (int i=start;i<data.Length;i++)
            {
                double difN=data[i]-data[i-KFactor]-data[i-Lfactor]+data[i-start];
                double temp=S0+difN;
                double SN=temp+coefK*difN;
                output[i]=output[i-1]+SN;
                S0=temp;
            }
            return output;
        }
        #endregion filters

        #region fileFunctions
        public static void loadScopeSettings(string fileName)
        {
            try
            {
                string[] str = System.IO.File.ReadAllLines(fileName);
                string[] str1 = new string[47];
                int count = 0;
                foreach (string tempStr in str)
                {
                    str1[count] = tempStr;
                    count++;
                }

                Oscilloscope.ch1VDivIndex = Convert.ToInt16(str1[0]);
                Oscilloscope.ch2VDivIndex = Convert.ToInt16(str1[1]);
                Oscilloscope.timeDivIndex = Convert.ToInt16(str1[2]);
                Oscilloscope.trigIndex = Convert.ToInt16(str1[3]);
                Oscilloscope.risingTrig = Convert.ToBoolean(str1[4]);
                Oscilloscope.acDcIndexCh1 = Convert.ToInt16(str1[5]);
                Oscilloscope.acDcIndexCh2 = Convert.ToInt16(str1[6]);
                Oscilloscope.ch1PositionAdustValue = double.Parse(str1[16]);
                Oscilloscope.ch2PositionAdustValue = double.Parse(str1[17]);
                Oscilloscope.average = Convert.ToBoolean(str1[23]);
                Oscilloscope.numberOfAverages = Convert.ToInt16(str1[24]);
                Oscilloscope.autoTrigger = Convert.ToBoolean(str1[25]);
                Oscilloscope.normalTrigger = Convert.ToBoolean(str1[26]);
                Oscilloscope.singleTrigger = Convert.ToBoolean(str1[27]);
                // setTriggerMode is called after the loaded flags are set, so autoTrigger and
                // normalTrigger find their flag already set and send nothing, while singleTrigger
                // still re-arms. The call also clears both stop flags; with no flag set the mode
                // string is empty and only that clearing happens.
                string trigMode = "";
                if (Oscilloscope.autoTrigger)
                {
                    trigMode = "Auto";
                }
                if (Oscilloscope.normalTrigger)
                {
                    trigMode = "Normal";
                }
                if (Oscilloscope.singleTrigger)
                {
                    trigMode = "Single";
                }
                Scope.setTriggerMode(trigMode);
                Oscilloscope.triggerPointShift = Convert.ToInt16(str1[28]);
                Oscilloscope.ch1ProbeSetting = double.Parse(str1[32]);
                Oscilloscope.ch2ProbeSetting = double.Parse(str1[33]);
                // getDllSetUp runs before the offsets are recovered, so the range and gain flags
                // match the loaded indices.
                Oscilloscope.getDllSetUp();

                // Inverse of setCH1Offset: offset = position / (1000 * coef), so -150 with coef
                // -0.15 gives 1 V.
                double gain = 2;
                if (Oscilloscope.ch1Gain4)
                {
                    gain = 4;
                }
                if (Oscilloscope.ch1Gain1)
                {
                    gain = 1;
                }

                double coef = -1.5 / (Oscilloscope.ch1RangeInVolts * gain * Oscilloscope.ch1GainFactor);
                Scope.ch1Offset = Oscilloscope.ch1PositionAdustValue / (1000 * coef);
                
                gain = 2;
                if (Oscilloscope.ch2Gain4)
                {
                    gain = 4;
                }
                if (Oscilloscope.ch2Gain1)
                {
                    gain = 1;
                }

                coef = -1.5 / (Oscilloscope.ch2RangeInVolts * gain * Oscilloscope.ch2GainFactor);
                Scope.ch2Offset = Oscilloscope.ch2PositionAdustValue / (1000 * coef);

                // The scope's Save Settings writes these positions divided by its resize
                // factors, so they are read as doubles.
                OscilloscopeMouse.triggerPosition = (int)Convert.ToDouble(str1[40]);
                OscilloscopeMouse.ch1DCPosition = (int)Convert.ToDouble(str1[41]);
                OscilloscopeMouse.ch2DCPosition = (int)Convert.ToDouble(str1[42]);
                OscilloscopeMouse.triggerLevelPosition = (int)Convert.ToDouble(str1[43]);
                // trigValue is rebuilt from the saved level as (numData - level) / 2 with integer
                // division, turned into volts by inverting setTriggerThreshold's formula, and then
                // encoded again by setTriggerThreshold. For sources 0 and 3, trigVoltage keeps its
                // previous value while trigValue comes from the file.
                Oscilloscope.loadedTrigLevel = (int)Convert.ToDouble(str1[43]);
                SignalGenerator.trigValue = (SignalGenerator.numData - Oscilloscope.loadedTrigLevel) / 2;
                if (Oscilloscope.trigIndex == 1)
                {
                    double temp = (SignalGenerator.trigValue - SignalGenerator.bias) * Oscilloscope.ch1RangeInVolts / SignalGenerator.halfNumData;
                    Scope.trigVoltage = temp - ch1Offset;
                }
                if (Oscilloscope.trigIndex == 2)
                {
                    double temp = (SignalGenerator.trigValue - SignalGenerator.bias) * Oscilloscope.ch2RangeInVolts / SignalGenerator.halfNumData;
                    Scope.trigVoltage = temp - ch2Offset;
                }
                Oscilloscope.changeGainsAndCalibrate();
                Scope.setTriggerThreshold(Scope.trigVoltage);
                Oscilloscope.getDllSetUp();
                
                if (Menu.Atmel)
                {
                    USBDevice.secondWordByteMSB = (byte)SignalGenerator.trigValue;//the upper bits of the status is supposed to be set acording to the value of the status 
                    USBDevice.setScope();
                }
            }
            catch
            {

            }
        }
        #endregion fileFunctions

        #region distructor
        /// <summary>
        /// Every member shown is static, so this runs only if some code creates a Scope instance;
        /// it then asks the runtime for a full collection.
        /// </summary>
        ~Scope()
        {
            System.GC.Collect();
        }
        #endregion distructor
    }
}
