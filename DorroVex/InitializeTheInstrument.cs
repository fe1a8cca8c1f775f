/*
 * Connects to a USB measuring instrument, calibrates it, and puts each of its modes into a default
 * state. The modes are oscilloscope, spectrum, signal generator, frequency response and cable
 * analysis. The methods work by writing public static fields of other classes and pushing control
 * bits to the device through USBDevice helpers that take a bit position and a value. The helpers
 * are flushed with setScope, send or setDCGains. start() only connects while
 * USBDevice.USBConnection is false. loadCalValues and loadDefaultCalValues raise loadCal before
 * calling start(), and connectAndCalibrate lowers it again. getCalValues pairs with loadCalValues,
 * and saveSettings pairs with loadSettings, by array position only, so each pair's index layout
 * must change together.
 */
using CyUSB;
using System;
using System.Windows.Threading;
using System.Windows.Media.Effects;
   
namespace DorroVex
{
    /// <summary>
    /// Every member except the finalizer is static, so callers use the class name and share one
    /// copy of its state with every other caller.
    /// </summary>
    public class InitializeTheInstrument
    {

        /// <summary>
        /// Raised only for the length of calibrate.calibrateTheInstruemnet in connectAndCalibrate.
        /// It is also lowered by the catch in loadCalValues, so a calibration that throws does not
        /// leave it raised when entered from there.
        /// </summary>
        public static bool calibrationInProgress = false;
        /// <summary>
        /// Set to true by connectAndCalibrate before the USB connect attempt, so it is true after
        /// any connect attempt, including one that fails.
        /// </summary>
        public static bool dll = false;
        /// <summary>
        /// The name other programs use for dll: set, the program runs inside another one, and
        /// closing the menu does not shut the application down.
        /// </summary>
        public static bool overRideUSBConnection
        {
            get { return dll; }
            set { dll = value; }
        }
        /// <summary>
        /// Raised by loadCalValues and loadDefaultCalValues before they call start(), and lowered
        /// at the end of connectAndCalibrate. If start() finds the connection already open, nothing
        /// in this class lowers it.
        /// </summary>
        public static bool loadCal = false;
     
        /// <summary>
        /// Connects and calibrates only while USBDevice reports no connection. After a successful
        /// connect, later calls return at once and do not recalibrate.
        /// </summary>
        public static void start()
        {
            if (USBDevice.USBConnection == false)
            {
                connectAndCalibrate();
            }
        }

        /// <summary>
        /// Runs in a fixed order: it sets the transfer-mode and clock bits, tries the USB connect,
        /// and on success pulses the generator control bits, calibrates and sets the sampling
        /// frequency. loadCal is cleared whether or not the connect succeeded.
        /// </summary>
        private static void connectAndCalibrate()
        {

            // The field is set before it is passed on at the next line, so the stored flag and the
            // pushed bit agree.
            USBDevice.highSpeedTransferMode = false;
            USBDevice.getSecondWordByteLSB(0, USBDevice.highSpeedTransferMode);
            // With a VNA present, bit 0 is written again as true, overriding the false written
            // just above.
            if (Menu.VNAIsAvailable == true)
            {
                USBDevice.getSecondWordByteLSB(0, true);
            }
            // Set before the connect attempt, so a failed connect still leaves dll and
            // overRideUSBConnection true.
            dll = true;
            scopeMeasurements.howManyCounts = 0;

            // Bit 1 of the third word LSB is written false here and again below, with bits 0, 2
            // and 4 in between. The last write to a bit is the one in effect when setScope sends
            // the words.
            USBDevice.getThirdWordByteLSB(1, false);
            USBDevice.getThirdWordByteLSB(0, false);
            USBDevice.getThirdWordByteLSB(2, true);
            USBDevice.getFirstWordByteLSB(3, false);
            USBDevice.getThirdWordByteLSB(1, false);
            // The field is cleared first so the bit passed on the next line matches it.
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);

            USBDevice.getFirstWordByteLSB(5, false);

            // open the device driver and link it with the application
            SignalGenerator sigGen = new SignalGenerator();

            // check to see if the board connected to USB
            // and make connection
            if (USBDevice.connect()) // this also makes the connection
            {
                // The refresh clock is started once, with the connection: start() returns early
                // after it.
                timer timer = new timer();

                // set arbitrray gen off
                USBDevice.getThirdWordByteLSB(5, true);  //dac diasable
                USBDevice.getThirdWordByteMSB(5, true);  //ddsReset
                USBDevice.getThirdWordByteMSB(4, true);  //ddsRead

                USBDevice.setScope();               //gen dacs and ddss

                USBDevice.setScope();               //must do this twice first time but never second time
                                                    //weird
                USBDevice.setScope();               //weird
                USBDevice.setScope();               //

                // The three bits set true before the setScope calls are set false here and sent by
                // the next setScope, so the device sees them set and then cleared.
                USBDevice.getThirdWordByteLSB(5, false);  //dac ene
                USBDevice.getThirdWordByteMSB(5, false);  //ddsReset  
                USBDevice.getThirdWordByteMSB(4, false);  //ddsRead

                USBDevice.setScope();               //gen dacs and ddss



                // Both calibration flags are raised only around the calibration call. If it
                // throws, they stay raised here, and only the catch in loadCalValues lowers them.
                SignalGenerator.calibrationIsBeingDone = true;
                calibrationInProgress = true;
                calibrate.calibrateTheInstruemnet();
                // The sampling frequency is sent while the calibration flags are still raised, and
                // the flags are lowered after it.
                ArbitraryGenerator.sendSamplingfreq(0);
                SignalGenerator.calibrationIsBeingDone = false;
                calibrationInProgress = false;
                Oscilloscope.stopTheTimer = true;
            }
            // Reached on both the connected and the failed path, so a pending calibration load
            // always ends here.
            loadCal = false;
        }

        /// <summary>
        /// Returns USBDevice.USBConnection as it stands. It does not try to connect.
        /// </summary>
        public static bool getConnection()
        {
            return USBDevice.USBConnection;
        }

        /// <summary>
        /// Sets the generator's frequency limits for the hardware variant, resets the cached
        /// previous values, sends two raw packets, and enables the arbitrary generator through bits
        /// 4 to 7 of the second word MSB.
        /// </summary>
        public static void initializeGenerator()
        {
            // Menu.sl907 is checked first and wins over FreqCode. Example: FreqCode 2 on a
            // non-sl907 unit sets the sine limit to 100000000. Only the sl907 branch and the final
            // else branch set squareFrequencyUpperLimit, so FreqCode 1, 2 or 3 leaves the square
            // limit at whatever value it already had.
            if (Menu.sl907)
            {
                ArbitraryGenerator.sineFrequencyUpperLimit = 5000000;
                ArbitraryGenerator.squareFrequencyUpperLimit = 5000000;
            }
            else if (calibrate.FreqCode == 3)
            {
                ArbitraryGenerator.sineFrequencyUpperLimit = 150000000;
            }
            else if (calibrate.FreqCode == 2)
            {
                ArbitraryGenerator.sineFrequencyUpperLimit = 100000000;
            }
            else if (calibrate.FreqCode == 1)
            {
                ArbitraryGenerator.sineFrequencyUpperLimit = 50000000;
            }
            else
            {
                ArbitraryGenerator.sineFrequencyUpperLimit = 10000000;
                ArbitraryGenerator.squareFrequencyUpperLimit = 10000000;
            }

            // Each cached previous value is reset to a sentinel (-1, 10000 or 1000000). This is
            // the same pattern initializeCableAnalyzer marks as forcing a change update for the
            // scope's previous values.
            Generator.previousSamplingrate = -1;
            Generator.previousSignalfrequency = -1;
            Generator.previousBurstRate = -1;
            Generator.previousOffset = 10000;
            Generator.previousAmplitude = 10000;
            Generator.previousDuty = 10000;
            Generator.previousIndex = 1000000;
            Generator.previousMessageSignalIndex = 1000000;
            Generator.previousBurstCount = -1;
     
            // These raw packets fill USBDevice.dataOut byte by byte and send it with send(),
            // unlike the bit helpers flushed with setScope. The same two packets open
            // initializeFRA.
            USBDevice.dataOut[1] = 3;       // address
            USBDevice.dataOut[0] = 0;       // data
            USBDevice.dataOut[3] = 0;       // address
            USBDevice.dataOut[2] = 0;       // data
            USBDevice.dataOut[4] = 0;       // counter data
            USBDevice.dataOut[5] = 0;       // control bits
            USBDevice.send();               // send data to USB port     

            // Byte 4 is not written for this packet, so it still holds the 0 set for the first
            // packet.
            USBDevice.dataOut[1] = 3;       // address
            USBDevice.dataOut[0] = 1;       // data
            USBDevice.dataOut[3] = 24;      // address
            USBDevice.dataOut[2] = 0;      // data
            USBDevice.dataOut[5] = 164;     // control bits arb gen on only one sample
            USBDevice.send();               // send data to USB port

         
            // Both locals are only ever false, so the calls below write false to bit 6 of the
            // first word LSB and to bit 0 of the second word LSB.
            bool torf = false;
            bool uhhuh = false;

            // Burst mode is turned off in the field first, so bit 1 of the third word LSB matches
            // it.
            ArbitraryGenerator.burst = false;
            USBDevice.getThirdWordByteLSB(1, ArbitraryGenerator.burst);

            USBDevice.getFirstWordByteLSB(6, uhhuh);

            USBDevice.getSecondWordByteLSB(0, torf);
            // With a VNA present, bit 0 is forced true again, the same override used in
            // connectAndCalibrate.
            if (Menu.VNAIsAvailable == true)
            {
                USBDevice.getSecondWordByteLSB(0, true);
            }
          
 
            // With arbgen true, each of bits 7 to 4 receives false, and setScope then sends all
            // the bits staged in this method.
            ArbitraryGenerator.arbgen = true;
            USBDevice.getSecondWordByteMSB(7, !ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(6, !ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(5, !ArbitraryGenerator.arbgen);
            USBDevice.getSecondWordByteMSB(4, !ArbitraryGenerator.arbgen);
            USBDevice.setScope();      // send data to USB port

        }

        private static void initializeLogicAnalyzer()
        {

            LogicAnalyzer.arrangeCpldAndUSBSetup(); // loads calibration and initializes instrument to defaults

        }

        public static void initializePatternGeenrator()  // loads calibration and initializes instrument to defaults
        {
            PatternGenerator.arrangeCpldAndUSBSetup();
        }

        /// <summary>
        /// Returns the address USBDevice holds in thisUSBAddress. No device query is made here.
        /// </summary>
        public static int getUSBPortID()
        {
            return USBDevice.thisUSBAddress;
        }

        public static string getDllRev()
        {
            return calibrationWindow.copyRight;
        }

        /// <summary>
        /// Builds a new 24-element array on each call. Its order is the layout loadCalValues reads
        /// back: indexes 0 to 3 are the arbitrary generator values, 4 to 19 are the scope gain-20
        /// and gain-80 adjustments in four groups of four, and 20 to 23 are the gain-4 adjustments.
        /// </summary>
        public static double[] getCalValues()
        {

            double[] calValues = new double[]
            {
               ArbitraryGenerator.arbAmplitudeCorrectionFactor,
               ArbitraryGenerator.arbGenCalOffsetvalue,
               ArbitraryGenerator.arbDacRefValue,

               ArbitraryGenerator.DCbase,
               
               Oscilloscope.ch1Gain20CalAdjustmentAmount,
               Oscilloscope.ch1Gain80CalAdjustmentAmount,
               Oscilloscope.ch2Gain20CalAdjustmentAmount,
               Oscilloscope.ch2Gain80CalAdjustmentAmount,
               
               Oscilloscope.ch1Gain20CalAdjustmentAmountBothChOn,
               Oscilloscope.ch1Gain80CalAdjustmentAmountBothChOn,
               Oscilloscope.ch2Gain20CalAdjustmentAmountBothChOn,
               Oscilloscope.ch2Gain80CalAdjustmentAmountBothChOn,

               Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount,
               Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount,
               Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount,
               Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount,

               Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn,
               Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn,
               Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn,
               Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn,

               Oscilloscope.ch1Gain4CalAdjustmentAmount,
               Oscilloscope.ch2Gain4CalAdjustmentAmount,

               Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount,
               Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount,
     
            };

            return calValues;
        }



        /// <summary>
        /// Returns 60 strings, indexes 0 to 59. Indexes 17 to 27 and 28 to 38 repeat the scope
        /// fields of 5 to 15 (no copy of trigVoltage follows 16), indexes 44 to 58 repeat 39 to 43
        /// three times, and 59 repeats signalFrequency. loadSettings reads only 0 to 16 and 39 to
        /// 43. Doubles are formatted with the current culture, and loadSettings parses with the
        /// current culture too, so a saved file reads back as written only under the same decimal
        /// separator. Booleans are written as True or False.
        /// </summary>
        public static string[] saveSettings()
        {
            string[] settings = new string[]
            {
                Convert.ToString(Oscilloscope.ch1VDivIndex),            // 0
                Convert.ToString(Oscilloscope.ch2VDivIndex),            // 1
                Convert.ToString(Oscilloscope.timeDivIndex),            // 2
                Convert.ToString(Oscilloscope.acDcIndexCh1),            // 3
                Convert.ToString(Oscilloscope.acDcIndexCh2),            // 4

                Convert.ToString(Oscilloscope.triggerPointShift),       // 5
                Convert.ToString(Oscilloscope.trigIndex),               // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.risingTrig),              // should be set with triggerPointShift
      
                Convert.ToString(Oscilloscope.autoTrigger),             // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.normalTrigger),           // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.singleTrigger),           // should be set with triggerPointShift

                Convert.ToString(Oscilloscope.ch1ProbeSetting),         // 11
                Convert.ToString(Oscilloscope.ch2ProbeSetting),         // 12
                Convert.ToString(Oscilloscope.numberOfAverages),        // 13
                Convert.ToString(Scope.ch1Offset),                      // 14
                Convert.ToString(Scope.ch2Offset),                      // 15

                Convert.ToString(Scope.trigVoltage),                    // 16

                Convert.ToString(Oscilloscope.triggerPointShift),       // 17
                Convert.ToString(Oscilloscope.trigIndex),               // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.risingTrig),              // should be set with triggerPointShift
      
                Convert.ToString(Oscilloscope.autoTrigger),             // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.normalTrigger),           // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.singleTrigger),           // should be set with triggerPointShift

                Convert.ToString(Oscilloscope.ch1ProbeSetting),         // 23
                Convert.ToString(Oscilloscope.ch2ProbeSetting),         // 24
                Convert.ToString(Oscilloscope.numberOfAverages),        // 25
                Convert.ToString(Scope.ch1Offset),                      // 26
                Convert.ToString(Scope.ch2Offset),                      // 27
                
                Convert.ToString(Oscilloscope.triggerPointShift),       // 28
                Convert.ToString(Oscilloscope.trigIndex),               // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.risingTrig),              // should be set with triggerPointShift
      
                Convert.ToString(Oscilloscope.autoTrigger),             // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.normalTrigger),           // should be set with triggerPointShift
                Convert.ToString(Oscilloscope.singleTrigger),           // should be set with triggerPointShift

                Convert.ToString(Oscilloscope.ch1ProbeSetting),         // 34
                Convert.ToString(Oscilloscope.ch2ProbeSetting),         // 35
                Convert.ToString(Oscilloscope.numberOfAverages),        // 36
                Convert.ToString(Scope.ch1Offset),                      // 37
                Convert.ToString(Scope.ch2Offset),                      // 38

                Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude),      // 39
                Convert.ToString(ArbitraryGenerator.offset),                   // 40
                Convert.ToString(ArbitraryGenerator.dutyCycle),                // 41
                Convert.ToString(ArbitraryGenerator.signalFrequency),          // 42
                Convert.ToString(ArbitraryGenerator.signalIndex),              // 43


                Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude),      // 44
                Convert.ToString(ArbitraryGenerator.offset),                   // 45
                Convert.ToString(ArbitraryGenerator.dutyCycle),                // 46
                Convert.ToString(ArbitraryGenerator.signalFrequency),          // 47
                Convert.ToString(ArbitraryGenerator.signalIndex),              // 48


                Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude),      // 49
                Convert.ToString(ArbitraryGenerator.offset),                   // 50
                Convert.ToString(ArbitraryGenerator.dutyCycle),                // 51
                Convert.ToString(ArbitraryGenerator.signalFrequency),          // 52
                Convert.ToString(ArbitraryGenerator.signalIndex),              // 53

           
                Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude),      // 54
                Convert.ToString(ArbitraryGenerator.offset),                   // 55
                Convert.ToString(ArbitraryGenerator.dutyCycle),                // 56
                Convert.ToString(ArbitraryGenerator.signalFrequency),          // 57
                Convert.ToString(ArbitraryGenerator.signalIndex),              // 58

                Convert.ToString(ArbitraryGenerator.signalFrequency),          // 59

            };

            return settings;
        }


        // load settings stored in a file onto this machine
        public static void loadSettings(string[] line)
        {
                        // There is no range check or catch here. The array needs at least 44
                        // entries, since index 43 is read. A short array, unparsable text, or an
                        // Int16 value outside -32768 to 32767 throws, and the fields assigned
                        // before that point keep their new values.
                        Scope.ch1Offset = (Convert.ToDouble(line[14]));
                        Scope.ch2Offset = (Convert.ToDouble(line[15]));

                        Oscilloscope.numberOfAverages = Convert.ToInt16(line[13]);
                        Scope.trigVoltage = (Convert.ToDouble(line[16]));

                        Oscilloscope.ch1VDivIndex = Convert.ToInt16(line[0]);             // 0
                        Oscilloscope.ch2VDivIndex = Convert.ToInt16(line[1]);             // 1
                        Oscilloscope.timeDivIndex = Convert.ToInt16(line[2]);                  // 2
                        Oscilloscope.acDcIndexCh1 = Convert.ToInt16(line[3]);                   // 3
                        Oscilloscope.acDcIndexCh2 = Convert.ToInt16(line[4]);                  // 4

                        Oscilloscope.trigIndex = Convert.ToInt16(line[6]);
                        Oscilloscope.risingTrig = Convert.ToBoolean(line[7]);

                        Oscilloscope.autoTrigger = Convert.ToBoolean(line[8]);
                        Oscilloscope.normalTrigger = Convert.ToBoolean(line[9]);
                        Oscilloscope.singleTrigger = Convert.ToBoolean(line[10]);

                        Oscilloscope.ch1ProbeSetting = Convert.ToDouble(line[11]);
                        Oscilloscope.ch2ProbeSetting = Convert.ToDouble(line[12]);

                        // Called after the indexes and probe settings are loaded.
                        // triggerPointShift is assigned only after this call, and the gain flags
                        // it sets are read by the position code below.
                        Oscilloscope.getDllSetUp();            // sets ch1VoltageProb = true;  setGains

                        Oscilloscope.triggerPointShift = Convert.ToInt16(line[5]);      // 5

                        // The channel gain starts at 2. ch1Gain1 is tested after ch1Gain4, so if
                        // both flags were set the gain would be 1.
                        double gain = 2;  // this section is used to determine the vertical position
                        if (Oscilloscope.ch1Gain4)
                        {
                            gain = 4;
                        }
                        if (Oscilloscope.ch1Gain1)
                        {
                            gain = 1;
                        }

                        // Worked example: if ch1RangeInVolts × gain × ch1GainFactor comes to 3,
                        // scaleFactor is -0.5, and an offset of 0.2 gives 1000 × -0.5 × 0.2 =
                        // -100. If the product is 0, double division gives an infinity rather than
                        // an exception, and a zero offset then turns it into NaN.
                        double scaleFactor = ((-1.5) / ((Oscilloscope.ch1RangeInVolts * gain) * Oscilloscope.ch1GainFactor));
                        Oscilloscope.ch1PositionAdustValue = (1000 * scaleFactor * Scope.ch1Offset);

                        // gain is reset to the base value 2, so channel 2 does not use the value
                        // left over from channel 1.
                        gain = 2;
                        if (Oscilloscope.ch2Gain4)
                        {
                            gain = 4;
                        }
                        if (Oscilloscope.ch2Gain1)
                        {
                            gain = 1;
                        }

                        // The same formula as channel 1, fed from the channel 2 range, gain flags
                        // and offset.
                        scaleFactor = ((-1.5) / ((Oscilloscope.ch2RangeInVolts * gain) * Oscilloscope.ch2GainFactor));
                        Oscilloscope.ch2PositionAdustValue = (1000 * scaleFactor * Scope.ch2Offset);


                        // Runs after both position values are computed from the loaded offsets.
                        // The trigger threshold is applied afterwards so it is set against the
                        // updated gains.
                        Oscilloscope.changeGainsAndCalibrate();
                        Scope.setTriggerThreshold(Scope.trigVoltage);    // keeps the threshold on the screen

                        // Only indexes 39 to 43 are read for the generator. The copies at 44 to 59
                        // written by saveSettings are ignored. dutyCycle is parsed as Int16, so a
                        // fractional value fails.
                        ArbitraryGenerator.peakToPeakAmplitude = Convert.ToDouble(line[39]);
                        ArbitraryGenerator.offset = Convert.ToDouble(line[40]);
                        ArbitraryGenerator.dutyCycle = Convert.ToInt16(line[41]);
                        ArbitraryGenerator.signalFrequency = Convert.ToDouble(line[42]);
                        ArbitraryGenerator.signalIndex = Convert.ToInt16(line[43]);

                        // Runs only after all five generator fields are assigned, so it sees the
                        // loaded values together.
                        ArbitraryGenerator.getDllSetUp();

        }

        /// <summary>
        /// Reads indexes 0 to 23 in the order used by getCalValues, then calls start(). Any
        /// exception, such as a short array, clears the start flags and is passed on to the caller.
        /// Values assigned before the failure stay in place, and start() is not reached.
        /// </summary>
        public static void loadCalValues(double[] calValues)
        {
            try
            {
                // Raised before any value is copied, so start() and the calibration it may run see
                // a pending load. The catch below lowers it on any failure.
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

                // start() only connects while there is no connection. If the device is already
                // connected, the values are assigned but no calibration runs and loadCal stays
                // true.
                start();

            }
            catch
            {
                // The catch also covers exceptions thrown from start() and the calibration inside
                // it, where these flags were raised. A bare throw passes the same exception on
                // with its stack trace.
                SignalGenerator.calibrationIsBeingDone = false;
                calibrationInProgress = false;
                loadCal = false;
                throw;
            }
        }

        /// <summary>
        /// Unlike loadCalValues, nothing here catches, so if loadDefaultCal or start() throws,
        /// loadCal stays true.
        /// </summary>
        public static void loadDefaultCalValues()
        {
            loadCal = true;
            calibrate.loadDefaultCal();
            start();
        }
 
        /// <summary>
        /// Leaves high-speed transfer first, then resets scope fields to defaults. It resets the
        /// cached previous values so the next update treats every setting as changed, and it
        /// applies the result through getDllSetUp and the Scope setters.
        /// </summary>
        public static void initializeScope()
        {
      
         
            if (USBDevice.highSpeedTransferMode)
            {
                Scope.deActivateHighSpeedDataTransfer();
            }
            scopeMeasurements.auto = false;
            scopeMeasurements.measurementsIsBeingDone = true;
            // On Atmel units the bias value is cast to a byte and written as the whole second word
            // MSB before it is sent.
            if (Menu.Atmel)
            {

                    USBDevice.secondWordByteMSB = (byte)SignalGenerator.bias;

                
                
                USBDevice.setScope(); // send data to USB port
              
            }

            // Called on every entry here. initializeSpectrum calls it only when onePacketTransfer
            // was true before clearing it.
            USBDevice.doMemorySizeTransfer();



            SignalGenerator.hardwareBasedTiming = true;
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;

            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            Oscilloscope.numberOfAverages = 1;
            Oscilloscope.numberOfSignalsInPeakDetectMode = 1;

            // Plain sampling with one average is the default. The two 50-ohm AC variants switch to
            // averaging with 10 averages.
            Oscilloscope.average = false;
            Oscilloscope.sampling = true;
            if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
            {
                Oscilloscope.average = true;
                Oscilloscope.sampling = false;
                Oscilloscope.numberOfAverages = 10;

            }

            // The remaining fields give both channels on, vertical index 7, time index 15, probe
            // factor 1 and voltage probes, rising auto trigger, no math or XY modes, and zero
            // position.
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

            Oscilloscope.risingTrig = true;  // initialize trigger on rising signal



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
            Oscilloscope.yt = true;  // initialize
            Oscilloscope.ch1Order = true;

            Oscilloscope.singleTrigger = false;

            Oscilloscope.triggerPointShift = 0;


            Oscilloscope.pk_detect = false;

            Oscilloscope.envelope = false;

            Oscilloscope.bandwidthLimit = false;

            Oscilloscope.ch1PositionAdustValue = 0;
            Oscilloscope.ch2PositionAdustValue = 0;

            Oscilloscope.triggerPointShift = 0;

           // The cached previous values are reset (1000 for the division and coupling indexes, 100
           // for the trigger index), matching the values initializeCableAnalyzer marks as forcing
           // a change update.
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
       

            // Applied after every field above is set. Offsets, threshold and trigger position are
            // then zeroed through Scope, with the position later moved by the external trigger.
            Oscilloscope.getDllSetUp();

            Scope.setCH1Offset(0);
            Scope.setCH2Offset(0);

            Scope.setTriggerThreshold(0);
            Scope.setTriggerPosition(0);  // this will be updated by the external trigger
       }

        /// <summary>
        /// Follows the same steps as initializeScope but keeps the trigger index. average, sampling
        /// and numberOfAverages change only for the 50-ohm variants, so otherwise they keep the
        /// values from the previous mode. It ends by choosing dBV units and the default
        /// dB-per-division settings.
        /// </summary>
        public static void initializeSpectrum()
        {
            if (USBDevice.highSpeedTransferMode)
            {
                Scope.deActivateHighSpeedDataTransfer();
            }
            if (Menu.Atmel)
            {

                USBDevice.secondWordByteMSB = (byte)SignalGenerator.bias;

                USBDevice.setScope(); // send data to USB port

            }

            SignalGenerator.hardwareBasedTiming = true;
            // The memory-size transfer is made only if one-packet transfer was active, and it is
            // checked before the flag is cleared below.
            if (USBDevice.onePacketTransfer)
            {
                USBDevice.doMemorySizeTransfer();
            }
           
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;

            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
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

            // The sampling rate is reset after getDllSetUp, so it is not left at a rate chosen by
            // the earlier mode.
            SignalGenerator.resetSamplingRateToDefault();

            // Auto trigger is chosen in the fields first, and getTrigger then applies it.
            Oscilloscope.autoTrigger = true;
            Oscilloscope.normalTrigger = false;
            Oscilloscope.singleTrigger = false;
            Oscilloscope.getTrigger();

            // Exactly one unit flag is left true, dBV.
            SpectrumAnalyzer.dBVTrue = true;
            SpectrumAnalyzer.dBuTrue = false;
            SpectrumAnalyzer.dBuVTrue = false;
            SpectrumAnalyzer.dBuWTrue = false;
            SpectrumAnalyzer.VRMSTrue = false;
            SpectrumAnalyzer.dBm50True = false;
            SpectrumAnalyzer.dBm600True = false;

            // Each index and its dB-per-division value are assigned directly, and neither is
            // computed from the other here.
            SpectrumAnalyzer.ch1dBDivIndex = 9;
            SpectrumAnalyzer.ch2dBDivIndex = 9;
            SpectrumAnalyzer.ch1dBDiv = 10;
            SpectrumAnalyzer.ch2dBDiv = 10;
            SpectrumAnalyzer.ch1WindowsIndex = 0;
            SpectrumAnalyzer.ch2WindowsIndex = 0;
            SpectrumAnalyzer.chNIndex = 0;

        }

        /// <summary>
        /// Delegates to USBDevice.resetDevice. No fields of this class change.
        /// </summary>
        public static void resetUSBConnection()
        {
            USBDevice.resetDevice();
        }

        /// <summary>
        /// Sets the sweep frequency range, loads the frequency-response calibration, and sends the
        /// same two raw packets as initializeGenerator. It then sets 10 on the vertical index and
        /// recalibrates the gains, and routes the arbitrary generator through the second word MSB
        /// bits and the DC gain register.
        /// </summary>
        public static void initializeFRA()
        {
            // FreqCode sets only the maximum frequency. The SF900, SF990 and demo checks that
            // follow run in order, and each later one overwrites both limits. Example: FreqCode 3
            // with SF900 ends at 0.001 to 1.5e7. minFrequency is assigned only in those three
            // checks.
            if (calibrate.FreqCode == 3)
            {
                bodeAnalyzer.maxFrequency = 150e6;
            }
            else if (calibrate.FreqCode == 2)
            {
                bodeAnalyzer.maxFrequency = 100e6;
            }
            else if (calibrate.FreqCode == 1)
            {
                bodeAnalyzer.maxFrequency = 50e6;
            }
            else
            {
                bodeAnalyzer.maxFrequency =   10e6;
            }
            if (calibrate.SF900)
            {
                bodeAnalyzer.minFrequency = .001;
                bodeAnalyzer.maxFrequency = 1.5e+7;
            }
            if (calibrate.SF990)
            {
                bodeAnalyzer.minFrequency = 9.9E-05;
                bodeAnalyzer.maxFrequency = 1.5E+08;
            }
            if (calibrationWindow.setUpIsForDemo)
            {
                bodeAnalyzer.minFrequency = 9.9E-05;
                bodeAnalyzer.maxFrequency = 1.5E+08;
            }
            // Runs after the range is final, before any hardware bits are sent.
            bodeAnalyzer.loadCalValues();


            USBDevice.dataOut[1] = 3;       // address
            USBDevice.dataOut[0] = 0;       // data
            USBDevice.dataOut[3] = 0;       // address
            USBDevice.dataOut[2] = 0;       // data
            USBDevice.dataOut[4] = 0;       // counter data
            USBDevice.dataOut[5] = 0;       // control bits
            USBDevice.send();               // send data to USB port     

            USBDevice.dataOut[1] = 3;       // address
            USBDevice.dataOut[0] = 1;       // data
            USBDevice.dataOut[3] = 24;      // address
            USBDevice.dataOut[2] = 0;      // data
            USBDevice.dataOut[5] = 164;     // control bits arb gen on only one sample
            USBDevice.send();               // send data to USB port

            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;

            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            // Bits 7 to 4 are written false here. They are written again from !arbGen below, which
            // is also false, before the second setScope.
            USBDevice.getSecondWordByteMSB(7, false);
            USBDevice.getSecondWordByteMSB(6, false);
            USBDevice.getSecondWordByteMSB(5, false);
            USBDevice.getSecondWordByteMSB(4, false);

            USBDevice.getThirdWordByteLSB(1, false);
            USBDevice.getThirdWordByteLSB(2, true);

            USBDevice.setScope();               

            
            // The gain data for both channels is computed before changeGainsAndCalibrate. The
            // previous vertical indexes are reset only after that call.
            Oscilloscope.ch1VDivIndex = 10;
            Oscilloscope.ch2VDivIndex = 10;   // 1 volts

            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();

            
            Oscilloscope.changeGainsAndCalibrate();
            
            Oscilloscope.ch1On = true;

            Oscilloscope.ch2On = true;
           
            Oscilloscope.previousch1VDivIndex = 1000;
            Oscilloscope.previousch2VDivIndex = 1000;

            bodeAnalyzer.ImpedanceIsBeingMeasured = false;

            bodeAnalyzer.linearSweep = false;
            bodeAnalyzer.linearVerticalScale = false;
            bodeAnalyzer.sweepResolution = 1;
            bodeAnalyzer.dwellTime = 10;
            bodeAnalyzer.ch1IsReference = true;

            // With arbGen true, bits 7 to 4 receive false. DC gain bit 3 is set true and bit 6
            // false, and setDCGains sends them.
            bodeAnalyzer.arbGen = true;
            USBDevice.getSecondWordByteMSB(7, !bodeAnalyzer.arbGen);
            USBDevice.getSecondWordByteMSB(6, !bodeAnalyzer.arbGen);
            USBDevice.getSecondWordByteMSB(5, !bodeAnalyzer.arbGen);
            USBDevice.getSecondWordByteMSB(4, !bodeAnalyzer.arbGen);
            USBDevice.setScope();

            USBDevice.getDCGainregister(3, bodeAnalyzer.arbGen);
            USBDevice.getDCGainregister(6, !bodeAnalyzer.arbGen);
            USBDevice.setDCGains();
        }

        /// <summary>
        /// Sends the two raw packets in the reverse order used by initializeGenerator and
        /// initializeFRA. It clears the TDR analysis state and sets the units, sets the scope to
        /// averaged capture on channel 2 only, and drives the output through the arbitrary
        /// generator's DAC and DDS.
        /// </summary>
        public static void initializeCableAnalyzer()
        {
            SignalGenerator.ch1CanNotFindFrequency = false;
            SignalGenerator.ch2CanNotFindFrequency = false;
            Oscilloscope.numberOfAverages = 5;

            USBDevice.dataOut[1] = 3;       // address
            USBDevice.dataOut[0] = 1;       // data
            USBDevice.dataOut[3] = 24;      // address
            USBDevice.dataOut[2] = 0;      // data
            USBDevice.dataOut[5] = 164;     // control bits arb gen on only one sample
            USBDevice.send();               // send data to USB port

            USBDevice.dataOut[1] = 3;       // address
            USBDevice.dataOut[0] = 0;       // data
            USBDevice.dataOut[3] = 0;      // address
            USBDevice.dataOut[2] = 0;      // data                                         
            USBDevice.dataOut[4] = 0;       // counter data
            USBDevice.dataOut[5] = 0;       // control bits signal gen is the clock
            USBDevice.send();               // send data to USB port

            // All TDR results, counters and fault flags are cleared so no measurement from an
            // earlier run carries into this one.
            TDRWindow.signalForLossNumber = 0;
            TDRWindow.automatic = true;
            TDRWindow.lossStartingFrequencyFault = false;

            TDRWindow.analyzeTDR = false;
            TDRWindow.bode = false;
            TDRWindow.analyzeFreq = false;
            TDRWindow.measureCap = false;

            TDRWindow.Meter = false;
            TDRWindow.Ohms = true;
            TDRWindow.impedanceOhms = true;
            TDRWindow.picoF = true;
            TDRWindow.nanoHenry = false;
            TDRWindow.mMhos = true;

            TDRWindow.numberOftries = 0;

            TDRWindow.totalLength = 0;
            TDRWindow.totalDelay = 0;
            TDRWindow.totalImpedance = 0;
            TDRWindow.aShortHasbeenFound = false;
            TDRWindow.cableIsShortedLengthIsNotKnown = false;

            // Averaging replaces plain sampling, and only channel 2 is turned on.
            Oscilloscope.average = true;
            Oscilloscope.sampling = false;

            Oscilloscope.ch1On = false;

            Oscilloscope.ch2On = true;

            Oscilloscope.ch1VDivIndex = 7;

            Oscilloscope.ch2VDivIndex = 7;

            Oscilloscope.timeDivIndex = 10;  // 2 micro seconds would be nicer, but only 2 usecs will display !!!!!

            Oscilloscope.trigIndex = 2;   // 2 micro seconds would be nicer, but only 2 usecs will display !!!!!

            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;

            SignalGenerator.trigValue = 128;

            Oscilloscope.ch1ProbeSetting = 1;
            Oscilloscope.ch2ProbeSetting = 1;
            Oscilloscope.ch1VoltageProbe = true;
            Oscilloscope.ch2VoltageProbe = true;

            // DC gain bits 4 and 5 are cleared and sent at once, separately from the setScope
            // path.
            USBDevice.getDCGainregister(4, false);
            USBDevice.getDCGainregister(5, false);
            USBDevice.setDCGains();

            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false;

            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            Oscilloscope.numberOfAverages = 5;
            Oscilloscope.numberOfSignalsInPeakDetectMode = 1;

            Oscilloscope.showRefSignal = false; 

            Oscilloscope.risingTrig = true;  // initialize trigger on rising signal


            Oscilloscope.singleTrigger = false;
            Oscilloscope.holdDataForTheExternalSingleTrigger = false;
            Oscilloscope.normalTriggerCommandIsSent = false;
            Oscilloscope.normalTrigger = false;

            Oscilloscope.stop = false;

            Oscilloscope.history = false;


            Oscilloscope.xy = false;
            Oscilloscope.yt = true;  // initialize
            Oscilloscope.ch1Order = true;

            Oscilloscope.singleTrigger = false;

            // The trigger and channel mouse positions are flagged for reset, and zoom is cleared
            // together with the position values below.
            Oscilloscope.triggerMousePositionReset = true;
            Oscilloscope.ch1MousePositionReset = true;
            Oscilloscope.ch2MousePositionReset = true;
            Oscilloscope.zoomIn = false;
            Oscilloscope.zoomOut = false;

            Oscilloscope.ch1PositionAdustValue = 0;
            Oscilloscope.ch2PositionAdustValue = 0;

            Oscilloscope.triggerPointShift = 0;
         
            Oscilloscope.previousDivideByEight = false;
            Oscilloscope.previousRisingTrig = false;

            Oscilloscope.previousForNormalTrigger = true;

            Oscilloscope.previousEnableLOwFrequencyCondition = false;

            Oscilloscope.previousDontUseExternalTrigger = false;
            Oscilloscope.previousch1VDivIndex = 1000;    // forces a change update
            Oscilloscope.previousch2VDivIndex = 1000;    // forces a change update
            Oscilloscope.previousTimeDivIndex = 100; // forces a change update
            Oscilloscope.previousClockFromDDSForSampleRate = 0;
            Oscilloscope.previousDivideByFour = 0;

          
            // DC out
            TDRWindow.zeroTheOutputOfTheArbDac();

            // These values are passed as given. Their units follow ArbitraryGenerator.
            ArbitraryGenerator.sendAmplitude(3600);

                // The DDS frequency is set last, after the DAC output is zeroed and the amplitude
                // is sent.
                ArbitraryGenerator.updateTheDDSFrequency(500000);
        }

        /// <summary>
        /// Runs only when an instance is finalized. No method in this class creates an instance,
        /// since all of them are static.
        /// </summary>
        ~InitializeTheInstrument()
        {
            GC.Collect();
        }

    }
}
