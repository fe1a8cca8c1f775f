/*
 * Brings the instrument up over USB and moves its calibration data and settings in and out as
 * plain arrays. Calibration values come in through loadCalValues or loadDefaultCalValues, which
 * write them into static fields of ArbitraryGenerator and Oscilloscope and then call start. start
 * sets a series of device bits and connects. If the connection succeeds, it runs calibration and
 * then sets up the scope, the generator and the logic analyzer according to the Menu availability
 * flags. All state lives in static fields shared with neighbouring classes, so call order matters:
 * calibration values must be in place before start runs, and loadSettings expects an array laid
 * out the way saveSettings writes it.
 */
using System;

namespace BrivoMex
{
	public class InitializeTheInstrument
	{
		/// <summary>
		/// Set true for the duration of start and cleared at its end, whether or not the device
		/// connected; loadCalValues also clears it if anything it runs fails.
		/// </summary>
		public static bool overRideUSBConnection = false;
		/// <summary>
		/// True only while the calibration call and the sampling-frequency reset run inside start,
		/// mirrored by SignalGenerator.calibrationIsBeingDone.
		/// </summary>
		public static bool calibrationInProgress = false;

		/// <summary>
		/// Set by start and never cleared in this class, so it stays true after the first start.
		/// </summary>
		public static bool dll = false;
		/// <summary>
		/// Raised by loadCalValues and loadDefaultCalValues before they write calibration fields,
		/// and cleared at the end of start, so it reads true for the whole start call those methods
		/// make.
		/// </summary>
		public static bool loadCal=false;
		
		/// <summary>
		/// Runs the power-up sequence. Bits are configured before connecting. Calibration and
		/// per-instrument setup run only when USBDevice.connect returns true, while the final flag
		/// resets run on both paths.
		/// </summary>
		public static void start()
		{
			USBDevice.highSpeedTransferMode = false;
			// The high-speed flag is cleared and that false value goes to second-word bit 0;
			// initializeScope and initializeSpectrum test the same flag later.
			USBDevice.getSecondWordByteLSB(0, USBDevice.highSpeedTransferMode);
			
			dll=true;
			overRideUSBConnection = true;
			scopeMeasurements.howManyCounts = 0;

			USBDevice.getThirdWordByteLSB(1, false);
			USBDevice.getThirdWordByteLSB(0, false);
			USBDevice.getThirdWordByteLSB(2, true);
			USBDevice.getFirstWordByteLSB(3, false);
			
			USBDevice.getThirdWordByteLSB(1, false);

			// The sampling-clock flag is cleared in LogicAnalyzer and the same value is written to
			// third-word bit 4, so the software flag and the device bit agree.
			LogicAnalyzer.samplingClockActive = false;
			USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
			USBDevice.getFirstWordByteLSB(5, false);

			// Both objects are created and not stored here; only the effects of their constructors
			// remain.
			new SignalGenerator ();
			new timer ();
			
			if (USBDevice.connect() == true) 
			{
				// Three bits are raised, setScope is called four times, then the same bits are
				// lowered and setScope is called once more.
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

				// Both calibration flags bracket the calibration call and the reset of the
				// sampling frequency to 0; if either call throws, they stay true here, and only
				// the catch in loadCalValues clears them.
				SignalGenerator.calibrationIsBeingDone = true;
				calibrationInProgress = true;
				calibrate.calibrateTheInstruemnet ();
				ArbitraryGenerator.sendSamplingfreq (0);
				SignalGenerator.calibrationIsBeingDone = false;
				calibrationInProgress = false;

				// The three availability checks are independent, so any combination of
				// sub-instruments is set up, always in scope, generator, logic analyzer order.
				if (Menu.scope == true)
				{
					initializeScope ();
				}

				if (Menu.arbIsAvailable == true)
				{
					initializeGenerator ();
				}
				
				if (Menu.LogicAnalyzerIsAvailable == true)
				{
					InitializeTheInstrument.initializeLogicAnalyzer ();
				}
				// Set only on the connected path, after all setup has run.
				Oscilloscope.stopTheTimer = true;
			}
			// Reached whether or not connect succeeded.
			overRideUSBConnection = false;
			loadCal = false;
		}

		/// <summary>
		/// Reports the USBDevice.USBConnection flag as it stands; it does not try to connect.
		/// </summary>
		public static bool getConnection ()
		{
			return USBDevice.USBConnection;
		}

		/// <summary>
		/// Puts the generator into a known state. The previous* fields are reset, two six-byte
		/// frames are sent through dataOut, and the burst, trigger-mode and word bits are cleared
		/// and pushed with setScope.
		/// </summary>
		public static void initializeGenerator()
		{
			// The previous* fields get -1 or large values such as 10000 and 1000000 rather than
			// values taken from the current settings.
			Generator.previousSamplingrate = -1;
			Generator.previousSignalfrequency = -1;
			Generator.previousBurstRate = -1;
			
			Generator.previousOffset   = 10000;
			Generator.previousAmplitude = 10000;
			Generator.previousDuty = 10000;
			Generator.previousIndex = 1000000;
			Generator.previousMessageSignalIndex = 1000000;
			Generator.previousBurstCount = -1;

			// dataOut bytes are filled in pairs, index 1 before 0 and 3 before 2, and this frame
			// is sent with every byte zero except index 1.
			USBDevice.dataOut [1] =  0x03;
			USBDevice.dataOut [0] =  0x00;
			USBDevice.dataOut [3] =  0x00;
			USBDevice.dataOut [2] =  0x00;
			USBDevice.dataOut [4] =  0x00;
			USBDevice.dataOut [5] =  0x00;
			USBDevice.send ();

			// The second frame rewrites indexes 0, 1, 2, 3 and 5 only; index 4 is not set here, so
			// it holds whatever the buffer contains after the first send.
			USBDevice.dataOut [1] =  0x03;
			USBDevice.dataOut [0] =  0x01;
			USBDevice.dataOut [3] =  0x18;
			USBDevice.dataOut [2] =  0x00;


			USBDevice.dataOut [5] =  0xA4;

			USBDevice.send ();
			// nop and triggerMode are local false values used only to clear their bits.
			bool nop = false;
			bool triggerMode = false;
			ArbitraryGenerator.burst = false;
			USBDevice.getThirdWordByteLSB (1, ArbitraryGenerator.burst);
			USBDevice.getFirstWordByteLSB (6, triggerMode);
			USBDevice.getSecondWordByteLSB (0, nop);
			// arbgen is set true, and its negation, false, is written to second-word MSB bits 7
			// down to 4.
			ArbitraryGenerator.arbgen = true;
			
			USBDevice.getSecondWordByteMSB (7, !ArbitraryGenerator.arbgen);
			USBDevice.getSecondWordByteMSB (6, !ArbitraryGenerator.arbgen);
			USBDevice.getSecondWordByteMSB (5, !ArbitraryGenerator.arbgen);
			USBDevice.getSecondWordByteMSB (4, !ArbitraryGenerator.arbgen);
			USBDevice.setScope();
		}

		/// <summary>
		/// Sends the same two frames and bit writes as initializeGenerator, including setting
		/// ArbitraryGenerator.burst and arbgen, but does not reset the Generator previous* fields.
		/// start calls it only when Menu.LogicAnalyzerIsAvailable is true.
		/// </summary>
		static void initializeLogicAnalyzer()
		{
			USBDevice.dataOut [1] =  0x03;
			USBDevice.dataOut [0] =  0x00;
			USBDevice.dataOut [3] =  0x00;
			USBDevice.dataOut [2] =  0x00;
			USBDevice.dataOut [4] =  0x00;
			USBDevice.dataOut [5] =  0x00;

			USBDevice.send ();

			USBDevice.dataOut [1] =  0x03;
			USBDevice.dataOut [0] =  0x01;

			USBDevice.dataOut [3] =  0x18;
			USBDevice.dataOut [2] =  0x00;

			USBDevice.dataOut [5] =  0xA4;

			USBDevice.send ();
			bool nop = false;
			bool triggerMode = false;
			ArbitraryGenerator.burst = false;
			USBDevice.getThirdWordByteLSB (1, ArbitraryGenerator.burst);
			USBDevice.getFirstWordByteLSB (6, triggerMode);
			USBDevice.getSecondWordByteLSB (0, nop);
			ArbitraryGenerator.arbgen = true;
			
			USBDevice.getSecondWordByteMSB (7, !ArbitraryGenerator.arbgen);
			USBDevice.getSecondWordByteMSB (6, !ArbitraryGenerator.arbgen);
			USBDevice.getSecondWordByteMSB (5, !ArbitraryGenerator.arbgen);
			USBDevice.getSecondWordByteMSB (4, !ArbitraryGenerator.arbgen);
			USBDevice.setScope();
		}

		/// <summary>
		/// Returns the address field held by USBDevice.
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
		/// Copies the 24 calibration values into a new array in a fixed order. Slots 0–3 hold
		/// generator values and 4–7 the per-channel scope gain 20/80 values. Slots 8–11 hold those
		/// with both channels on, 12–19 the lower-sampling-rate versions of those two groups, and
		/// 20–23 the gain 4 values. loadCalValues and loadDefaultCalValues use the same order, so
		/// all three must change together.
		/// </summary>
		public static double[] getCalValues()
		{
			double[] calvalues = new double[24];
			
			calvalues[0] = ArbitraryGenerator.arbAmplitudeCorrectionFactor;
			calvalues[1] = ArbitraryGenerator.arbGenCalOffsetvalue;
			calvalues[2] = ArbitraryGenerator.arbDacRefValue;
			calvalues[3] = ArbitraryGenerator.DCbase;
		

			calvalues[4] = Oscilloscope.ch1Gain20CalAdjustmentAmount;
			calvalues[5] = Oscilloscope.ch1Gain80CalAdjustmentAmount;
			calvalues[6] = Oscilloscope.ch2Gain20CalAdjustmentAmount;
			calvalues[7] = Oscilloscope.ch2Gain80CalAdjustmentAmount;
		
			calvalues[8] = Oscilloscope.ch1Gain20CalAdjustmentAmountBothChOn;
			calvalues[9] = Oscilloscope.ch1Gain80CalAdjustmentAmountBothChOn;
			calvalues[10] = Oscilloscope.ch2Gain20CalAdjustmentAmountBothChOn;
			calvalues[11] = Oscilloscope.ch2Gain80CalAdjustmentAmountBothChOn;

			calvalues[12] = Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount;
			calvalues[13] = Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount;
			calvalues[14] = Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount;
			calvalues[15] = Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount;

			calvalues[16] = Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
			calvalues[17] = Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;
			calvalues[18] = Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn;
			calvalues[19] = Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn;


			calvalues[20] = Oscilloscope.ch1Gain4CalAdjustmentAmount;
			calvalues[21] = Oscilloscope.ch2Gain4CalAdjustmentAmount;
			calvalues[22] = Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount;
			calvalues[23] = Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount;

			return calvalues;
		}

		/// <summary>
		/// Builds a 60-slot string array of scope and generator settings. Slots 17–27 and 28–38
		/// repeat the fields of slots 5–15, slots 44–58 repeat slots 39–43 three times, and slot 59
		/// repeats the signal frequency. loadSettings reads only slots 0–16 and 39–43. Booleans
		/// become "True" or "False", which Convert.ToBoolean accepts on the way back.
		/// </summary>
		public static string[] saveSettings()
		{
			string[] line = new string[60] ;

			line[0] = System.Convert.ToString(Oscilloscope.ch1VDivIndex);
			line[1] = System.Convert.ToString(Oscilloscope.ch2VDivIndex);
			line[2] = System.Convert.ToString(Oscilloscope.timeDivIndex);
			line[3] = System.Convert.ToString(Oscilloscope.acDcIndexCh1);
			line[4] = System.Convert.ToString(Oscilloscope.acDcIndexCh2);
			line[5] = System.Convert.ToString(Oscilloscope.triggerPointShift);
			line[6] = System.Convert.ToString(Oscilloscope.trigIndex);
			line[7] = System.Convert.ToString(Oscilloscope.risingTrig);
			line[8] = System.Convert.ToString(Oscilloscope.autoTrigger);
			line[9] = System.Convert.ToString(Oscilloscope.normalTrigger);
			line[10] = System.Convert.ToString(Oscilloscope.singleTrigger);
			line[11] = System.Convert.ToString(Oscilloscope.ch1ProbeSetting);
			line[12] = System.Convert.ToString(Oscilloscope.ch2ProbeSetting);
			line[13] = System.Convert.ToString(Oscilloscope.numberOfAverages);
			line[14] = System.Convert.ToString(Scope.ch1Offset);
			line[15] = System.Convert.ToString(Scope.ch2Offset);
			line[16] = System.Convert.ToString(Scope.trigVoltage);

			line[17] = System.Convert.ToString(Oscilloscope.triggerPointShift);
			line[18] = System.Convert.ToString(Oscilloscope.trigIndex);
			line[19] = System.Convert.ToString(Oscilloscope.risingTrig);
			line[20] = System.Convert.ToString(Oscilloscope.autoTrigger);
			line[21] = System.Convert.ToString(Oscilloscope.normalTrigger);
			line[22] = System.Convert.ToString(Oscilloscope.singleTrigger);
			line[23] = System.Convert.ToString(Oscilloscope.ch1ProbeSetting);
			line[24] = System.Convert.ToString(Oscilloscope.ch2ProbeSetting);
			line[25] = System.Convert.ToString(Oscilloscope.numberOfAverages);
			line[26] = System.Convert.ToString(Scope.ch1Offset);
			line[27] = System.Convert.ToString(Scope.ch2Offset);

			line[28] = System.Convert.ToString(Oscilloscope.triggerPointShift);
			line[29] = System.Convert.ToString(Oscilloscope.trigIndex);
			line[30] = System.Convert.ToString(Oscilloscope.risingTrig);
			line[31] = System.Convert.ToString(Oscilloscope.autoTrigger);
			line[32] = System.Convert.ToString(Oscilloscope.normalTrigger);
			line[33] = System.Convert.ToString(Oscilloscope.singleTrigger);
			line[34] = System.Convert.ToString(Oscilloscope.ch1ProbeSetting);
			line[35] = System.Convert.ToString(Oscilloscope.ch2ProbeSetting);
			line[36] = System.Convert.ToString(Oscilloscope.numberOfAverages);
			line[37] = System.Convert.ToString(Scope.ch1Offset);
			line[38] = System.Convert.ToString(Scope.ch2Offset);

			line[39] = System.Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude);
			line[40] = System.Convert.ToString(ArbitraryGenerator.offset);
			line[41] = System.Convert.ToString(ArbitraryGenerator.dutyCycle);
			line[42] = System.Convert.ToString(ArbitraryGenerator.signalFrequency);
			line[43] = System.Convert.ToString(ArbitraryGenerator.signalIndex);

			line[44] = System.Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude);
			line[45] = System.Convert.ToString(ArbitraryGenerator.offset);
			line[46] = System.Convert.ToString(ArbitraryGenerator.dutyCycle);
			line[47] = System.Convert.ToString(ArbitraryGenerator.signalFrequency);
			line[48] = System.Convert.ToString(ArbitraryGenerator.signalIndex);

			line[49] = System.Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude);
			line[50] = System.Convert.ToString(ArbitraryGenerator.offset);
			line[51] = System.Convert.ToString(ArbitraryGenerator.dutyCycle);
			line[52] = System.Convert.ToString(ArbitraryGenerator.signalFrequency);
			line[53] = System.Convert.ToString(ArbitraryGenerator.signalIndex);

			line[54] = System.Convert.ToString(ArbitraryGenerator.peakToPeakAmplitude);
			line[55] = System.Convert.ToString(ArbitraryGenerator.offset);
			line[56] = System.Convert.ToString(ArbitraryGenerator.dutyCycle);
			line[57] = System.Convert.ToString(ArbitraryGenerator.signalFrequency);
			line[58] = System.Convert.ToString(ArbitraryGenerator.signalIndex);

			line[59] = System.Convert.ToString(ArbitraryGenerator.signalFrequency);

			return line;
		}

		/// <summary>
		/// Restores settings from an array laid out by saveSettings and needs at least 44 entries,
		/// since index 43 is read. Scope fields are set first, then getDllSetUp runs, then channel
		/// positions are derived from the offsets before gains and the trigger threshold are
		/// applied. The generator fields follow with their own getDllSetUp. An unparsable entry
		/// throws from Convert, and fields set before it stay changed.
		/// </summary>
		public static void loadSettings(string[] line)
		{
			Scope.ch1Offset = System.Convert.ToDouble(line[14]);
			Scope.ch2Offset = System.Convert.ToDouble(line[15]);

			// Entries read with ToInt16 must lie in -32768..32767, or Convert throws an
			// OverflowException.
			Oscilloscope.numberOfAverages = System.Convert.ToInt16(line[13]);
			Scope.trigVoltage = System.Convert.ToDouble(line[16]);
			Oscilloscope.ch1VDivIndex = System.Convert.ToInt16(line[0]);
			Oscilloscope.ch2VDivIndex = System.Convert.ToInt16(line[1]);
			Oscilloscope.timeDivIndex = System.Convert.ToInt16(line[2]);
			Oscilloscope.acDcIndexCh1 = System.Convert.ToInt16(line[3]);
			Oscilloscope.acDcIndexCh2 = System.Convert.ToInt16(line[4]);
			Oscilloscope.trigIndex = System.Convert.ToInt16(line[6]);
			Oscilloscope.risingTrig = System.Convert.ToBoolean(line[7]);
			Oscilloscope.autoTrigger = System.Convert.ToBoolean(line[8]);
			Oscilloscope.normalTrigger = System.Convert.ToBoolean(line[9]);
			Oscilloscope.singleTrigger = System.Convert.ToBoolean(line[10]);
			Oscilloscope.ch1ProbeSetting = System.Convert.ToDouble(line[11]);
			Oscilloscope.ch2ProbeSetting = System.Convert.ToDouble(line[12]);
			Oscilloscope.getDllSetUp();
			// triggerPointShift is restored only after getDllSetUp has run.
			Oscilloscope.triggerPointShift = System.Convert.ToInt16(line[5]);
			
			// Gain defaults to 2. The gain-4 flag makes it 4, and the gain-1 flag, tested last,
			// makes it 1, so gain 1 wins if both are true. These flags and the range are read
			// after getDllSetUp, so they reflect what that call left in place.
			double gain = 2;
			if(Oscilloscope.ch1Gain4==true)
			{
				gain=4;
			}
			if(Oscilloscope.ch1Gain1==true)
			{
				gain=1;
			}
			// Example: a range of 1, gain 2 and gain factor 1 give stepSize = -1.5/2 = -0.75; an
			// offset of 0.2 then gives 1000 × -0.75 × 0.2 = -150. With a positive divisor, the
			// position value has the opposite sign to the offset.
			double stepSize = (-1.5/(Oscilloscope.ch1RangeInVolts*gain*Oscilloscope.ch1GainFactor));
			Oscilloscope.ch1PositionAdustValue = 1000 * stepSize * Scope.ch1Offset;
			
			gain = 2;
			if(Oscilloscope.ch2Gain4==true)
			{
				gain=4;
			}
			if(Oscilloscope.ch2Gain1==true)
			{
				gain=1;
			}
			// Channel 2 uses the same formula with its own range, gain flags and gain factor.
			stepSize = (-1.5/ (Oscilloscope.ch2RangeInVolts*gain*Oscilloscope.ch2GainFactor));
			Oscilloscope.ch2PositionAdustValue = 1000 * stepSize * Scope.ch2Offset;

			// Both position values are in place before changeGainsAndCalibrate runs, and the
			// trigger threshold is applied from the restored trigger voltage.
			Oscilloscope.changeGainsAndCalibrate();
			Scope.setTriggerThreshold(Scope.trigVoltage);

			
			// Only the first generator group, slots 39 to 43, is read.
			ArbitraryGenerator.peakToPeakAmplitude = System.Convert.ToDouble(line[39]);
			ArbitraryGenerator.offset = System.Convert.ToDouble(line[40]);
			ArbitraryGenerator.dutyCycle = System.Convert.ToInt16(line[41]);
			ArbitraryGenerator.signalFrequency = System.Convert.ToDouble(line[42]);
			ArbitraryGenerator.signalIndex = System.Convert.ToInt16(line[43]);
			ArbitraryGenerator.getDllSetUp();
		}

		/// <summary>
		/// Writes the 24 values in the getCalValues order and then runs start, which uses them.
		/// </summary>
		public static void loadCalValues(double[] calValues)
		{
			// Any failure, such as an array shorter than 24, clears the start flags and is passed
			// on to the caller. Values assigned before the failure stay in place, and start is not run.
			try 
			{
				// Raised before any field is written; on success, start clears it.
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
				// start runs inside the try, so a failure during start also passes through the
				// catch below.
				InitializeTheInstrument.start ();
			}
			catch
			{
				// Clears every flag that start or this method may have left raised, so the
				// instrument is not marked as calibrating after a failure.
				SignalGenerator.calibrationIsBeingDone = false;
				calibrationInProgress = false;
				overRideUSBConnection = false;
				loadCal = false;
				// A bare throw rethrows the same exception with its original stack trace.
				throw;
			}
		}

		/// <summary>
		/// Writes fixed calibration constants in the getCalValues order and runs start. Unlike
		/// loadCalValues, it has no catch, so if start throws, the flags it raised stay set.
		/// </summary>
		public static void loadDefaultCalValues()
		{
			loadCal = true;
			ArbitraryGenerator.arbAmplitudeCorrectionFactor = 1.00097730644788;
			ArbitraryGenerator.arbGenCalOffsetvalue = 1580.342336;
			ArbitraryGenerator.arbDacRefValue = 1.0146;
			ArbitraryGenerator.DCbase = -3512;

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

			InitializeTheInstrument.start();
		}

		/// <summary>
		/// Puts the scope into a default state. It leaves high-speed transfer and marks the scope
		/// active. Clock-related flags are cleared and written to device bits, display and trigger
		/// defaults and the previous* fields are set, getDllSetUp runs, and then offsets, threshold
		/// and position are zeroed through Scope.
		/// </summary>
		public static void initializeScope()
		{
			// High-speed transfer is turned off only when its flag says it is on.
			if (USBDevice.highSpeedTransferMode == true)
			{
				Scope.deActivateHighSpeedDataTransfer();
			}
			
			Menu.scope = true;
			scopeMeasurements.auto = false;
			scopeMeasurements.measurementsIsBeingDone = true;

			// With Menu.Atmel set, SignalGenerator.bias is cast to a byte, stored in the
			// second-word MSB and applied with setScope before the memory size transfer.
			if (Menu.Atmel == true)
			{
				USBDevice.secondWordByteMSB = (byte)SignalGenerator.bias;
				USBDevice.setScope ();


			}
			USBDevice.doMemorySizeTransfer ();
			
			// Each flag is cleared in its owning class and the same false value is written to its
			// device bit, so first-word bit 5 and third-word bits 4 and 5 match the software
			// state.
			SignalGenerator.hardwareBasedTiming = true;
			Oscilloscope.externalClock = false;
			LogicAnalyzer.samplingClockActive = false;
			USBDevice.onePacketTransfer = false;
			USBDevice.getFirstWordByteLSB (5, USBDevice.onePacketTransfer);
			USBDevice.getThirdWordByteLSB (4, LogicAnalyzer.samplingClockActive);
			USBDevice.getThirdWordByteLSB (5, Oscilloscope.externalClock);
			// The default is one average in sampling mode; either Menu flag ACcoupled500PS50Ohms
			// or ACcoupled1GHzVRange50Ohms switches to averaging over 10.
			Oscilloscope.numberOfAverages = 1;
			Oscilloscope.numberOfSignalsInPeakDetectMode = 1;
			Oscilloscope.average = false;
			Oscilloscope.sampling = true;
			if (Menu.ACcoupled500PS50Ohms == true || Menu.ACcoupled1GHzVRange50Ohms == true)
			{
				Oscilloscope.average = true;
				Oscilloscope.sampling = false;
				Oscilloscope.numberOfAverages = 10;
			}
			Oscilloscope.trigIndex = 1;
			Oscilloscope.acDcIndexCh1 = 0;
			Oscilloscope.acDcIndexCh2 = 0;
			Oscilloscope.ch1On = true;
			Oscilloscope.ch2On = true;
			Oscilloscope.ch1VDivIndex = 7;
			Oscilloscope.ch2VDivIndex = 7;
			Oscilloscope.timeDivIndex = 15;
			Oscilloscope.ch1ProbeSetting = 1.0;
			Oscilloscope.ch2ProbeSetting = 1.0;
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

			Oscilloscope.bandwidthLimit=false;

			Oscilloscope.ch1PositionAdustValue = 0;
			Oscilloscope.ch2PositionAdustValue = 0;
			Oscilloscope.triggerPointShift = 0;

			Oscilloscope.previousDivideBYanother2 = false;
			Oscilloscope.previousDivideByEight = false;
			Oscilloscope.previousRisingTrig = false;
			Oscilloscope.previousForNormalTrigger = true;
			Oscilloscope.previousEnableLOwFrequencyCondition = false;
			Oscilloscope.previousDontUseExternalTrigger = false;
			// The previous index fields get 1000 or 100 and the other previous fields fixed values
			// before getDllSetUp, which runs only after every setting above is in place.
			Oscilloscope.previousch1VDivIndex = 1000;
			Oscilloscope.previousch2VDivIndex = 1000;
			Oscilloscope.previousAcDcIndexCh1 = 1000;
			Oscilloscope.previousAcDcIndexCh2 = 1000;
			Oscilloscope.previousTrigIndex = 100;
			Oscilloscope.previousClockFromDDSForSampleRate = 0;
			Oscilloscope.previousDivideByFour = 0;

			Oscilloscope.getDllSetUp();


			// Offsets, trigger threshold and trigger position are set to zero through Scope after
			// getDllSetUp.
			Scope.setCH1Offset(0);
			Scope.setCH2Offset(0);
			Scope.setTriggerThreshold(0);
			Scope.setTriggerPosition(0);
		}

		/// <summary>
		/// Prepares the spectrum view on top of scope-style channel settings. Unlike
		/// initializeScope, it makes no memory size transfer and does not touch the previous
		/// trigger fields. It forces auto trigger through getTrigger after resetting the sampling
		/// rate, and sets spectrum display defaults.
		/// </summary>
		public static void initializeSpectrum()
		{
			if (USBDevice.highSpeedTransferMode == true)
			{
				Scope.deActivateHighSpeedDataTransfer();
			}

			Menu.spectrum = true;

			if (Menu.Atmel == true)
			{
				USBDevice.secondWordByteMSB = (byte)SignalGenerator.bias;
				USBDevice.setScope ();
			}

			SignalGenerator.hardwareBasedTiming = true;
			Oscilloscope.externalClock = false;
			LogicAnalyzer.samplingClockActive = false;
			USBDevice.onePacketTransfer = false;
			USBDevice.getFirstWordByteLSB (5, USBDevice.onePacketTransfer);
			USBDevice.getThirdWordByteLSB (4, LogicAnalyzer.samplingClockActive);
			USBDevice.getThirdWordByteLSB (5, Oscilloscope.externalClock);

			// Without either flag, average, sampling and numberOfAverages keep the values they had
			// before this call.
			if (Menu.ACcoupled500PS50Ohms == true || Menu.ACcoupled1GHzVRange50Ohms == true)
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
			Oscilloscope.ch1ProbeSetting = 1.0;
			Oscilloscope.ch2ProbeSetting = 1.0;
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
			
			// The sampling-rate reset and auto trigger mode come after the channel offsets;
			// getTrigger then runs with autoTrigger true and normal and single false.
			SignalGenerator.resetSamplingRateToDefault();
			Oscilloscope.autoTrigger = true;
			Oscilloscope.normalTrigger = false;
			Oscilloscope.singleTrigger = false;
			Oscilloscope.getTrigger();

			// dBVTrue is the only unit flag set; dB/div index 9 is paired with 10.0 dB per
			// division on both channels.
			SpectrumAnalyzer.dBVTrue = true;
			SpectrumAnalyzer.dBuTrue = false;
			SpectrumAnalyzer.dBuVTrue = false;
			SpectrumAnalyzer.dBuWTrue = false;
			SpectrumAnalyzer.VRMSTrue = false;
			SpectrumAnalyzer.dBm50True = false;
			SpectrumAnalyzer.dBm600True = false;
			SpectrumAnalyzer.ch1dBDivIndex = 9;
			SpectrumAnalyzer.ch2dBDivIndex = 9;
			SpectrumAnalyzer.ch1dBDiv = 10.0;
			SpectrumAnalyzer.ch2dBDiv = 10.0;
			
			SpectrumAnalyzer.ch1WindowsIndex = 0;
			SpectrumAnalyzer.ch2WindowsIndex = 0;
			SpectrumAnalyzer.chNIndex = 0;
		}

		/// <summary>
		/// Passes straight to USBDevice.resetDevice; no flag in this class changes.
		/// </summary>
		public static void resetUSBConnection()
		{
			USBDevice.resetDevice ();
		}

		~InitializeTheInstrument()
		{
			System.GC.Collect();
		}
	}
}
