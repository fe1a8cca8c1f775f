/*
 * Runs the instrument's start-up sequence. It resets the board and reads a capability ID from the
 * first captured samples. It then either loads fixed calibration constants or measures them,
 * driving the arbitrary generator and the two scope channels and searching offset and reference
 * codes until a captured sample or average crosses mid-scale. Every member is static and works on
 * static fields of shared classes such as USBDevice, SignalGenerator, ArbitraryGenerator,
 * Oscilloscope and Menu. Commands go out by filling USBDevice.dataOut and calling send, and each
 * measurement goes through getNewData, which splits the interleaved input bytes into data1 and
 * data2. calibrateTheInstruemnet is the entry point; getIdNumber must run before the arb and scope
 * steps, because they branch on the Menu flags it sets.
 */
namespace DorroVex
{
	using System;

	/// <summary>
	/// All members are static, so calibration results and variant flags last for the whole process
	/// and are shared with every class that reads them.
	/// </summary>
	internal class calibrate
	{
		/// <summary>
		/// Ideal calibration-DAC code for zero output at zero amplitude: the 469.77 figure divided
		/// by masterRefrence×1000 and scaled to 4096 codes. It seeds the first offset search.
		/// calibrateArbGen overwrites it with the first measured zero code, so the second pass and
		/// the amplitude-factor ratio use the measured value.
		/// </summary>
		private static double idealCalDacinputToZeroTheOutputForZeroAmplitude = 4096.0 * (469.77 / (ArbitraryGenerator.masterRefrence * 1000.0));

		/// <summary>
		/// Ideal code for zero output at full-scale amplitude, with the same scaling; it is the
		/// starting point of calibrateArbGenAmplitudeCorrectionFactor's search and the upper
		/// reference in its ratio.
		/// </summary>
		private static double idealCalDacinputToZeroTheOutputForFullScaleAmplitude = 4096.0 * (1180.75 / (ArbitraryGenerator.masterRefrence * 1000.0));

		/// <summary>
		/// Same scaling applied to the 916.5 figure; it is both the starting point and the
		/// reference of the search in calibrateDDSAmplitudeFactor.
		/// </summary>
		private static double idealCalDacInputToshiftTheOutputDownBytwoVolts = 4096.0 * (916.5 / (ArbitraryGenerator.masterRefrence * 1000.0));

		/// <summary>
		/// Variant flags that stay false until getIdNumber or getProductName sets one from the ID
		/// bits; nothing in this class clears them again.
		/// </summary>
		public static bool CH32Bits = false;

		public static bool VT995 = false;

		public static bool XT995 = false;

		public static bool SF900 = false;

		public static bool SF990 = false;

		/// <summary>
		/// Set only in the last naming branch, reached when the mixed, bode, scope and arb flags
		/// are all off.
		/// </summary>
		public static bool onlyLogicAnalyzer = false;

		/// <summary>
		/// Guards getIdNumber so that repeated calibrations reuse the capability flags from the
		/// first read.
		/// </summary>
		public static bool idHasBeenGotten = false;

		/// <summary>
		/// Set for one application-specific key and for several named branches in getProductName,
		/// most of them gated on FreqCode 3.
		/// </summary>
		public static bool arbSqaureWaveFrequencyLimitIs50M = false;

		/// <summary>
		/// Scratch copies of the two ID bytes. getIdNumber peels bits off them by repeated
		/// subtraction, so their final values are leftovers, not the IDs.
		/// </summary>
		private static int IDMsbByte = 0;

		private static int IDLsbByte = 0;

		/// <summary>
		/// Number of samples per channel that getNewData copies and the offset routines average.
		/// The field initializer runs once, when the class is first used, so the later doubling of
		/// memorySize for one ID does not change it.
		/// </summary>
		private static int calibrationDataSize = SignalGenerator.memorySize / 10;

		/// <summary>
		/// Last complete 16-bit word sent by sendDDSAmplitude, including its 40960 prefix.
		/// </summary>
		public static int calValueForTheDDSGain = 0;

		/// <summary>
		/// Progress counter for the calibration steps; the scope path counts it up to 30, the same
		/// value the default-values path assigns.
		/// </summary>
		public static int calibrationIndex = 0;

		/// <summary>
		/// Starting offset for ch1Calibrate and ch2Calibrate, in the 0–1250 units that
		/// adjustCh1Offset converts to a DAC code; callers set it before each call.
		/// </summary>
		public static double initialOffset = 0.0;

		/// <summary>
		/// Two-bit value taken from the top bits of the ID LSB byte, 0 to 3; several
		/// application-specific keys and the logic-analyzer fallback force it to 3.
		/// </summary>
		public static int FreqCode = 3;

		/// <summary>
		/// Set to 1 only by the application-specific key that enlarges the buffers in getIdNumber.
		/// </summary>
		public static int dataMappingStartingPoint = 0;

		/// <summary>
		/// 625 is half of the 1250 span that adjustCh1Offset divides by, so it maps to DAC code
		/// 2048.
		/// </summary>
		public static double midRange = 625.0;

		/// <summary>
		/// Conversion ratio used by ch1Calibrate and ch2Calibrate: an error in ADC counts is
		/// divided by it to give the offset correction.
		/// </summary>
		public static double calibrationDacLSBPerAdcLSB = 1.6 / ArbitraryGenerator.masterRefrence;

		/// <summary>
		/// Buffer-layout variant flags set by getIdNumber for specific application-specific keys.
		/// </summary>
		public static bool applicationSpecific1MWordRamGenerator = false;

		public static bool applicationSpecific125MHz16ChannelLogicAnalyzer = false;

		public static bool applicationSpecific125MHz32ChannelLogicAnalyzer = false;

		/// <summary>
		/// Also set in the logic-analyzer fallback of getProductName, together with the fourfold
		/// dataIn and dataOut buffers.
		/// </summary>
		public static bool twoMByteDataTransfer = false;

		/// <summary>
		/// Starting offsets for the high-rate scope searches at gains 4, 20 and 80, in
		/// adjustCh1Offset units. 594 is first sent as DAC code 4096×594/1250 ≈ 1946.
		/// </summary>
		public static double gain4DefaultOffsetValueForHighSamplingRate = 594.0;

		public static double gain20DefaultOffsetValueForHighSamplingRate = 672.0;

		public static double gain80DefaultOffsetValueForHighSamplingRate = 837.0;

		/// <summary>
		/// Resets the hardware three times, sends two fixed setup commands and reads the ID once.
		/// It then either loads stored defaults or runs the arb and scope measurements. Last, for
		/// the Atmel variant, it applies a pretrigger size and bias setting.
		/// </summary>
		public static void calibrateTheInstruemnet()
		{
			calibrate.reset();
			calibrate.reset();
			calibrate.reset();
			// Each command is written byte by byte into dataOut and pushed by send, with byte 1 as
			// the command and the other bytes as its values.
			USBDevice.dataOut[1] = 3;
			USBDevice.dataOut[0] = 0;
			USBDevice.dataOut[3] = 0;
			USBDevice.dataOut[2] = 0;
			USBDevice.dataOut[4] = 0;
			USBDevice.dataOut[5] = 0;
			USBDevice.send();
			// Byte 4 is not rewritten here, so it keeps the 0 set for the first command.
			USBDevice.dataOut[1] = 3;
			USBDevice.dataOut[0] = 1;
			USBDevice.dataOut[3] = 24;
			USBDevice.dataOut[2] = 0;
			USBDevice.dataOut[5] = 164;
			USBDevice.send();
			// Stays true for the whole measurement phase; the Atmel step below runs after it is
			// cleared.
			SignalGenerator.calibrationIsBeingDone = true;
			// The ID is read only on the first call. Later calls reuse the Menu flags it set, and
			// the arb and scope steps below branch on them.
			if (!calibrate.idHasBeenGotten)
			{
				calibrate.getIdNumber();
				calibrate.idHasBeenGotten = true;
			}
			// With defaults requested, the hardware searches are skipped and the progress counter
			// goes straight to 30, the final value the scope path reaches.
			if (calibrationWindow.loadDefaultCalValues)
			{
				calibrate.loadDefaultCal();
				calibrate.calibrationIndex = 30;
			}
			else
			{
				calibrate.calibrateArbGen();
				// calibrateArbGen still runs when loadCal is set, because it also restores gain
				// bits and transfer mode and sends the stored offset; only its searches are
				// skipped. The scope search is skipped entirely.
				if (!InitializeTheInstrument.loadCal)
				{
					calibrate.calibrateScope();
				}
			}
			SignalGenerator.calibrationIsBeingDone = false;
			// For the Atmel variant the pretrigger size becomes four times the pretrigger memory
			// location, and a command with byte 0 = 3 and byte 3 = 31 is sent. Byte 1 is not set
			// here, so it keeps whatever it held before.
			if (Menu.Atmel)
			{
				SignalGenerator.pretriggerSize = 4 * SignalGenerator.upToThisMemoryLocationIsThePreTiggeringData;
				USBDevice.dataOut[0] = 3;
				USBDevice.dataOut[3] = 31;
				USBDevice.send();
				// The bias is truncated to a byte before it goes into the second word's MSB byte.
				USBDevice.secondWordByteMSB = (byte)SignalGenerator.bias;
				USBDevice.setScope();
			}
		}

		/// <summary>
		/// Puts the hardware into a known idle state. It resets the generator, sets frequency 0 and
		/// clears a set of control bits, then turns gain register 3 on and 6 off. It clears the
		/// high-resolution, external-clock and sampling-clock flags and marks both channels on
		/// before sending a second bit pattern. Each group of bit calls ends with setScope, or with
		/// setDCGains for the gain registers.
		/// </summary>
		public static void reset()
		{
			SignalGenerator.reset();
			calibrate.sendfreq(0.0);
			USBDevice.getFirstWordByteLSB(7, false);
			USBDevice.getSecondWordByteMSB(7, false);
			USBDevice.getSecondWordByteMSB(6, false);
			USBDevice.getSecondWordByteMSB(5, false);
			USBDevice.getSecondWordByteMSB(4, false);
			USBDevice.getThirdWordByteLSB(1, false);
			USBDevice.setScope();
			USBDevice.getDCGainregister(3, true);
			USBDevice.getDCGainregister(6, false);
			USBDevice.setDCGains();
			SpectrumAnalyzer.highRes = false;
			Oscilloscope.externalClock = false;
			LogicAnalyzer.samplingClockActive = false;
			Oscilloscope.ch1On = true;
			Oscilloscope.ch2On = true;
			// The locals give the second pattern: second-word MSB bit 7 on and bits 6–4 off;
			// first-word LSB bit 3 off and bit 4 on; third-word MSB bits 5, 4 and 0 off;
			// third-word LSB bit 2 on and bit 7 off.
			bool thirdWordBit2 = true;
			bool gainBits = false;
			bool secondWordBits = false;
			bool firstWordBit3 = false;
			bool channelBits = true;
			bool firstWordBit4 = true;
			USBDevice.getThirdWordByteMSB(5, gainBits);
			USBDevice.getThirdWordByteMSB(4, gainBits);
			USBDevice.getSecondWordByteMSB(7, !secondWordBits);
			USBDevice.getSecondWordByteMSB(6, secondWordBits);
			USBDevice.getSecondWordByteMSB(5, secondWordBits);
			USBDevice.getSecondWordByteMSB(4, secondWordBits);
			USBDevice.getFirstWordByteLSB(3, firstWordBit3);
			USBDevice.getFirstWordByteLSB(4, firstWordBit4);
			// The sampling clock and the external clock were just cleared, so third-word LSB bits
			// 4 and 5 go out as 0.
			USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
			USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);
			USBDevice.getThirdWordByteLSB(7, !channelBits);
			USBDevice.getThirdWordByteMSB(0, !channelBits);
			USBDevice.getThirdWordByteLSB(2, thirdWordBit2);
			USBDevice.setScope();
			// Gain registers 4 and 5 are cleared last; the channel gain routines set them again
			// before any measurement.
			USBDevice.getDCGainregister(4, false);
			USBDevice.getDCGainregister(5, false);
			USBDevice.setDCGains();
		}

		/// <summary>
		/// Closes the channel-1 offset loop. It sends initialOffset, then measures the mean error
		/// from mid-scale and adds error/calibrationDacLSBPerAdcLSB to the offset, up to ten times.
		/// It stops early once the error is within ±1 ADC count. The returned value includes one
		/// more correction from a final capture that is computed but not sent.
		/// </summary>
		public static double ch1Calibrate()
		{
			int iterations = 0;
			double offset = calibrate.initialOffset;
			calibrate.adjustCh1Offset(offset);
			double error;
			// Example: a mean of 130.5 gives an error of 3.0, so the offset rises by
			// 3.0/calibrationDacLSBPerAdcLSB and is resent; a mean of 128.0 gives 0.5 and ends the
			// loop.
			for (error = calibrate.getch1Offset(); Math.Abs(error) > 1.0; error = calibrate.getch1Offset())
			{
				iterations++;
				// After the tenth correction the loop stops even if the error is still large, so a
				// channel that never settles returns its last estimate instead of looping forever.
				if (iterations > 10)
				{
					break;
				}
				offset += error / calibrate.calibrationDacLSBPerAdcLSB;
				calibrate.adjustCh1Offset(offset);
			}
			// This final correction costs one more full capture.
			offset += calibrate.getch1Offset() / calibrate.calibrationDacLSBPerAdcLSB;
			return offset;
		}

		/// <summary>
		/// Same loop as ch1Calibrate, but it drives adjustCh2Offset and measures data2.
		/// </summary>
		public static double ch2Calibrate()
		{
			int iterations = 0;
			double offset = calibrate.initialOffset;
			calibrate.adjustCh2Offset(offset);
			double error;
			for (error = calibrate.getch2Offset(); Math.Abs(error) > 1.0; error = calibrate.getch2Offset())
			{
				iterations++;
				if (iterations > 10)
				{
					break;
				}
				offset += error / calibrate.calibrationDacLSBPerAdcLSB;
				calibrate.adjustCh2Offset(offset);
			}
			offset += calibrate.getch2Offset() / calibrate.calibrationDacLSBPerAdcLSB;
			return offset;
		}

		/// <summary>
		/// Channel-1 gain selection. Gain 4 sets DC gain registers 1, 2 and 4; gain 20 clears
		/// register 1; gain 80 clears 1 and 2. In the third word's MSB byte, bits 7 and 6 read 00,
		/// 01 and 11 for gains 4, 20 and 80. Bit 5 on, bit 4 off and bit 3 on are common to all
		/// three.
		/// </summary>
		public static void ch1ChangeGainTo4()
		{
			USBDevice.getDCGainregister(1, true);
			USBDevice.getDCGainregister(2, true);
			USBDevice.getDCGainregister(4, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(7, false);
			USBDevice.getThirdWordByteMSB(6, false);
			USBDevice.getThirdWordByteMSB(5, true);
			USBDevice.getThirdWordByteMSB(4, false);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.setScope();
		}

		/// <summary>
		/// Differs from the gain-4 setting only in register 1 being cleared and bit 6 being set.
		/// </summary>
		public static void ch1ChangeGainTo20()
		{
			USBDevice.getDCGainregister(1, false);
			USBDevice.getDCGainregister(2, true);
			USBDevice.getDCGainregister(4, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(7, false);
			USBDevice.getThirdWordByteMSB(6, true);
			USBDevice.getThirdWordByteMSB(5, true);
			USBDevice.getThirdWordByteMSB(4, false);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.setScope();
		}

		/// <summary>
		/// Clears registers 1 and 2 and sets both bit 7 and bit 6.
		/// </summary>
		public static void ch1ChangeGainTo80()
		{
			USBDevice.getDCGainregister(1, false);
			USBDevice.getDCGainregister(2, false);
			USBDevice.getDCGainregister(4, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(7, true);
			USBDevice.getThirdWordByteMSB(6, true);
			USBDevice.getThirdWordByteMSB(5, true);
			USBDevice.getThirdWordByteMSB(4, false);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.setScope();
		}

		/// <summary>
		/// Channel-2 counterpart, using DC gain registers 8, 7 and 5 and third-word MSB bits 2 and
		/// 1, which read 00, 01 and 11 for gains 4, 20 and 80. MSB bit 0 on, LSB bit 7 off and LSB
		/// bit 6 on are common to all three.
		/// </summary>
		public static void ch2ChangeGainTo4()
		{
			USBDevice.getDCGainregister(8, true);
			USBDevice.getDCGainregister(7, true);
			USBDevice.getDCGainregister(5, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(2, false);
			USBDevice.getThirdWordByteMSB(1, false);
			USBDevice.getThirdWordByteMSB(0, true);
			USBDevice.getThirdWordByteLSB(7, false);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
		}

		/// <summary>
		/// Register 8 is cleared and MSB bit 1 is set.
		/// </summary>
		public static void ch2ChangeGainTo20()
		{
			USBDevice.getDCGainregister(8, false);
			USBDevice.getDCGainregister(7, true);
			USBDevice.getDCGainregister(5, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(2, false);
			USBDevice.getThirdWordByteMSB(1, true);
			USBDevice.getThirdWordByteMSB(0, true);
			USBDevice.getThirdWordByteLSB(7, false);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
		}

		/// <summary>
		/// Registers 8 and 7 are cleared and MSB bits 2 and 1 are set.
		/// </summary>
		public static void ch2ChangeGainTo80()
		{
			USBDevice.getDCGainregister(8, false);
			USBDevice.getDCGainregister(7, false);
			USBDevice.getDCGainregister(5, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(2, true);
			USBDevice.getThirdWordByteMSB(1, true);
			USBDevice.getThirdWordByteMSB(0, true);
			USBDevice.getThirdWordByteLSB(7, false);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
		}

		/// <summary>
		/// Converts an offset in 0–1250 units to a 12-bit DAC code and sends it as one 16-bit word.
		/// Example: 625 becomes 4096×625/1250 = 2048, so the word is 8192+2048 = 10240, sent as
		/// bytes 40 and 0. Values outside 0–1250 clamp to code 0 or 4095.
		/// </summary>
		public static void adjustCh1Offset(double value)
		{
			double dacCode = 4096.0 * value / 1250.0;
			if (dacCode > 4095.0)
			{
				dacCode = 4095.0;
			}
			if (dacCode < 0.0)
			{
				dacCode = 0.0;
			}
			// The clamp keeps the code inside the low 12 bits, so the 8192 prefix (top bits 001)
			// is never disturbed. adjustCh2Offset, the amplitude senders and sendArbGenOffset use
			// 24576, 40960 and 57344 (011, 101, 111).
			int word = 8192 + (int)dacCode;
			USBDevice.dataOut[1] = 4;
			// The high byte goes in dataOut[0] and the low byte in dataOut[3], the layout every
			// 16-bit word write in this class uses.
			USBDevice.dataOut[0] = (byte)(word / 256);
			USBDevice.dataOut[3] = (byte)(word % 256);
			USBDevice.send();
		}

		/// <summary>
		/// Same conversion and clamp as adjustCh1Offset, with prefix 24576; 625 gives word 26624,
		/// sent as bytes 104 and 0.
		/// </summary>
		public static void adjustCh2Offset(double value)
		{
			double dacCode = 4096.0 * value / 1250.0;
			if (dacCode > 4095.0)
			{
				dacCode = 4095.0;
			}
			if (dacCode < 0.0)
			{
				dacCode = 0.0;
			}
			int word = 24576 + (int)dacCode;
			USBDevice.dataOut[1] = 4;
			USBDevice.dataOut[0] = (byte)(word / 256);
			USBDevice.dataOut[3] = (byte)(word % 256);
			USBDevice.send();
		}

		/// <summary>
		/// Captures fresh data and returns the mean of the first calibrationDataSize channel-1
		/// samples minus 127.5, the midpoint of the byte range; a positive result means the trace
		/// sits above mid-scale.
		/// </summary>
		private static double getch1Offset()
		{
			double sum = 0.0;
			double average = 0.0;
			calibrate.getNewData();
			for (int i = 0; i < calibrate.calibrationDataSize; i++)
			{
				sum += SignalGenerator.data1[i];
			}
			average = sum * 1.0 / (double)calibrate.calibrationDataSize;
			return average - 127.5;
		}

		/// <summary>
		/// Channel-2 twin of getch1Offset, reading data2.
		/// </summary>
		private static double getch2Offset()
		{
			double sum = 0.0;
			double average = 0.0;
			calibrate.getNewData();
			for (int i = 0; i < calibrate.calibrationDataSize; i++)
			{
				sum += SignalGenerator.data2[i];
			}
			average = sum * 1.0 / (double)calibrate.calibrationDataSize;
			return average - 127.5;
		}

		/// <summary>
		/// Calls receive twice, then splits the interleaved bytes of dataIn: odd bytes go to
		/// channel 1 and even bytes to channel 2.
		/// </summary>
		private static void getNewData()
		{
			USBDevice.receive();
			USBDevice.receive();
			for (int i = 0; i < calibrate.calibrationDataSize; i++)
			{
				// Sample i of channel 1 is dataIn[2i+1] and of channel 2 is dataIn[2i]; for i = 3
				// these are bytes 7 and 6.
				int index = 2 * i;
				SignalGenerator.data1[i] = USBDevice.dataIn[index + 1];
				SignalGenerator.data2[i] = USBDevice.dataIn[index];
			}
		}

		/// <summary>
		/// Sets up the capture path for the generator's zero detector and switches transfer mode if
		/// needed. When the generator is present it runs the offset, reference, amplitude and
		/// negative-full-scale searches twice, seeding the second pass with the first pass's zero
		/// code. It ends by leaving the generator at zero amplitude on the calibrated offset and
		/// restoring the channel-1 gain bits and the transfer mode.
		/// </summary>
		public static void calibrateArbGen()
		{
			USBDevice.getThirdWordByteLSB(1, false);
			USBDevice.getSecondWordByteMSB(7, false);
			USBDevice.getSecondWordByteMSB(6, false);
			USBDevice.getSecondWordByteMSB(5, false);
			USBDevice.getSecondWordByteMSB(4, false);
			USBDevice.getFirstWordByteLSB(1, true);
			USBDevice.setScope();
			bool secondWordBits = true;
			bool firstWordBit7 = false;
			USBDevice.getDCGainregister(3, true);
			USBDevice.getDCGainregister(6, false);
			USBDevice.setDCGains();
			// A one-packet transfer is swapped for a memory-size transfer, and
			// resetToOnePacketdataTransfer records the swap so the end of this method switches
			// back.
			if (USBDevice.onePacketTransfer)
			{
				USBDevice.doMemorySizeTransfer();
				USBDevice.resetToOnePacketdataTransfer = true;
			}
			bool gainBits = true;
			USBDevice.getThirdWordByteMSB(5, gainBits);
			USBDevice.getThirdWordByteMSB(4, gainBits);
			USBDevice.getFirstWordByteLSB(7, firstWordBit7);
			// secondWordBits is true, so these lines clear second-word MSB bits 7–4.
			USBDevice.getSecondWordByteMSB(7, !secondWordBits);
			USBDevice.getSecondWordByteMSB(6, !secondWordBits);
			USBDevice.getSecondWordByteMSB(5, !secondWordBits);
			USBDevice.getSecondWordByteMSB(4, !secondWordBits);
			USBDevice.setScope();
			calibrate.getZeroIndicator();
			// The searches run only when neither defaults nor a stored calibration is requested;
			// the final frequency, amplitude and offset sends happen in either case.
			if (Menu.arbIsAvailable || Menu.sl907)
			{
				if (!calibrationWindow.loadDefaultCalValues && !InitializeTheInstrument.loadCal)
				{
					// Without a scope the progress counter follows the eight arb steps as 1 to 8;
					// with a scope, calibrateScope resets it to 0 and counts its own steps.
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 1;
					}
					calibrate.calibrateArbGenOffset();
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 2;
					}
					calibrate.findArbDacRefVoltage();
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 3;
					}
					calibrate.calibrateArbGenAmplitudeCorrectionFactor();
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 4;
					}
					calibrate.findArbGenDacInputCodeToProduceNegativeFullScale();
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 5;
					}
					// The second pass starts from the measured zero code, and the amplitude factor
					// computed in it uses this measured value as its zero reference.
					calibrate.idealCalDacinputToZeroTheOutputForZeroAmplitude = ArbitraryGenerator.arbGenCalOffsetvalue;
					calibrate.calibrateArbGenOffset();
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 6;
					}
					calibrate.findArbDacRefVoltage();
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 7;
					}
					calibrate.calibrateArbGenAmplitudeCorrectionFactor();
					if (!Menu.scopeIsAvailable)
					{
						calibrate.calibrationIndex = 8;
					}
					calibrate.findArbGenDacInputCodeToProduceNegativeFullScale();
				}
				// Leaves the generator with tuning word 0 and zero DDS amplitude, on the
				// calibrated offset.
				calibrate.sendfreq(0.0);
				calibrate.sendDDSAmplitude(0.0);
				calibrate.sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
			}
			// Restores third-word MSB bits 5 and 4 from the oscilloscope's gain flags, replacing
			// the true values set above.
			USBDevice.getThirdWordByteMSB(5, Oscilloscope.ch1Gain4);
			USBDevice.getThirdWordByteMSB(4, Oscilloscope.ch1Gain1);
			USBDevice.setScope();
			// Switches back to one-packet mode only if this method switched away from it.
			if (USBDevice.resetToOnePacketdataTransfer)
			{
				USBDevice.doOnePacketTransfer();
				USBDevice.resetToOnePacketdataTransfer = false;
			}
		}

		/// <summary>
		/// Finds the calibration-DAC offset at which the generator's zero-amplitude output sits at
		/// the detector threshold. It uploads an all-zero waveform and stops the generator. It then
		/// walks the offset down while the detector reads 0 and up while it reads 1, halving the
		/// step at each turn, and finishes with single-code steps. The stored result is the first
		/// code that reads 0 again when climbing from the 1 side.
		/// </summary>
		private static void calibrateArbGenOffset()
		{
			// The generator runs at 10 MHz while the buffer is loaded and is set back to 0 Hz
			// right after; the reference, amplitude and negative-full-scale searches wrap their
			// uploads the same way.
			calibrate.sendfreq(10000000.0);
			for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
			{
				USBDevice.dataOut[2 * i + 1] = 0;
				USBDevice.dataOut[2 * i] = 0;
			}
			// Byte 1 is then overwritten with command 6, so the first sample's odd byte carries
			// the command instead of data.
			USBDevice.dataOut[1] = 6;
			USBDevice.send();
			calibrate.sendfreq(0.0);
			calibrate.sendArbAmplitude(0.0);
			// Starts from the ideal code, which on the second pass holds the first pass's result.
			ArbitraryGenerator.arbGenCalOffsetvalue = calibrate.idealCalDacinputToZeroTheOutputForZeroAmplitude;
			calibrate.sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
			int iterations = 0;
			// Coarse steps run 64 down, 32 up, 16 down, 8 up, 4 down, 2 up; the next halving gives
			// 1 and ends the loop. A single counter stops all three loops after 41 moves.
			int step = 64;
			while (step > 1)
			{
				while (calibrate.getZeroIndicator() == 0)
				{
					ArbitraryGenerator.arbGenCalOffsetvalue -= (double)step;
					calibrate.sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				while (calibrate.getZeroIndicator() == 1)
				{
					ArbitraryGenerator.arbGenCalOffsetvalue += (double)step;
					calibrate.sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				if (iterations > 40)
				{
					break;
				}
			}
			// Fine pass: steps of 1 down until the detector reads 1, at most 21 moves.
			iterations = 0;
			step = 1;
			while (calibrate.getZeroIndicator() == 0)
			{
				ArbitraryGenerator.arbGenCalOffsetvalue -= (double)step;
				calibrate.sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
				iterations++;
				if (iterations > 20)
				{
					break;
				}
			}
			// The upward fine pass moves a local copy and stores only its end point; if the
			// detector already reads 0, the value is left unchanged.
			iterations = 0;
			double offset = ArbitraryGenerator.arbGenCalOffsetvalue;
			while (calibrate.getZeroIndicator() == 1)
			{
				offset += (double)step;
				calibrate.sendArbGenOffset(offset);
				iterations++;
				if (iterations > 20)
				{
					break;
				}
			}
			ArbitraryGenerator.arbGenCalOffsetvalue = offset;
		}

		/// <summary>
		/// Adjusts arbDacRefValue, the reference that sendArbAmplitude scales by, until a
		/// near-full-scale waveform at zero amplitude sits at the detector threshold. Each trial is
		/// pushed by resending amplitude 0, which recomputes the DAC code from the new reference.
		/// </summary>
		private static void findArbDacRefVoltage()
		{
			calibrate.sendfreq(10000000.0);
			for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
			{
				// Every sample is 0xFF in both bytes, except that the even byte has bit 2 cleared:
				// 255/4 = 63 is odd, so it becomes 251.
				USBDevice.dataOut[2 * i + 1] = byte.MaxValue;
				USBDevice.dataOut[2 * i] = byte.MaxValue;
				if (USBDevice.dataOut[2 * i] / 4 % 2 != 0)
				{
					USBDevice.dataOut[2 * i] = (byte)(USBDevice.dataOut[2 * i] - 4);
				}
			}
			USBDevice.dataOut[1] = 6;
			USBDevice.send();
			calibrate.sendfreq(0.0);
			// The search starts from 1.02, with steps 0.0064, 0.0032, 0.0016, 0.0008, 0.0004 and
			// 0.0002 alternating down and up. Halving to about 0.0001 ends it, and a shared cap
			// stops it after 61 moves.
			ArbitraryGenerator.arbDacRefValue = 1.02;
			calibrate.sendArbAmplitude(0.0);
			double step = 0.0064;
			int iterations = 0;
			while (step > 0.0001)
			{
				while (calibrate.getZeroIndicator() == 0)
				{
					ArbitraryGenerator.arbDacRefValue -= step;
					calibrate.sendArbAmplitude(0.0);
					iterations++;
					if (iterations > 60)
					{
						break;
					}
				}
				step /= 2.0;
				while (calibrate.getZeroIndicator() == 1)
				{
					ArbitraryGenerator.arbDacRefValue += step;
					calibrate.sendArbAmplitude(0.0);
					iterations++;
					if (iterations > 60)
					{
						break;
					}
				}
				step /= 2.0;
				if (iterations > 60)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Measures how far the offset code must move to re-centre the output when amplitude goes
		/// from 0 to 3500, and compares that span with the ideal span between the full-scale and
		/// zero codes. The ratio times 1.01 becomes arbAmplitudeCorrectionFactor.
		/// </summary>
		private static void calibrateArbGenAmplitudeCorrectionFactor()
		{
			calibrate.sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
			calibrate.sendfreq(10000000.0);
			for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
			{
				USBDevice.dataOut[2 * i + 1] = byte.MaxValue;
				USBDevice.dataOut[2 * i] = byte.MaxValue;
				if (USBDevice.dataOut[2 * i] / 4 % 2 != 0)
				{
					USBDevice.dataOut[2 * i] = (byte)(USBDevice.dataOut[2 * i] - 4);
				}
			}
			USBDevice.dataOut[1] = 6;
			USBDevice.send();
			calibrate.sendfreq(0.0);
			// Half of sendArbAmplitude's 7000 scale: the fraction is 0.5, so the DAC code is half
			// the zero-amplitude code.
			calibrate.sendArbAmplitude(3500.0);
			// Integer steps run 128 down, 64 up, 32 down, 16 up, 8 down, 4 up, 2 down, 1 up;
			// halving 1 gives 0 and ends the loop, which is also capped at 41 moves.
			int step = 128;
			double offset = calibrate.idealCalDacinputToZeroTheOutputForFullScaleAmplitude;
			int iterations = 0;
			while (step > 0)
			{
				while (calibrate.getZeroIndicator() == 0)
				{
					offset -= (double)step;
					calibrate.sendArbGenOffset(offset);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				while (calibrate.getZeroIndicator() == 1)
				{
					offset += (double)step;
					calibrate.sendArbGenOffset(offset);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				if (iterations > 40)
				{
					break;
				}
			}
			// Final single-code walk down until the detector reads 1, at most 21 moves; unlike
			// calibrateArbGenOffset, there is no walk back up.
			iterations = 0;
			step = 1;
			while (calibrate.getZeroIndicator() == 0)
			{
				offset -= (double)step;
				calibrate.sendArbGenOffset(offset);
				iterations++;
				if (iterations > 20)
				{
					break;
				}
			}
			// Example: if the measured span equals the ideal span, the ratio is 1.0 and the stored
			// factor is 1.01. A measured span 10% larger gives about 0.909×1.01 ≈ 0.918, which
			// falls outside 0.95–1.05 and becomes 1.0. A zero measured span gives infinity, which
			// also falls back.
			ArbitraryGenerator.arbAmplitudeCorrectionFactor = (calibrate.idealCalDacinputToZeroTheOutputForFullScaleAmplitude - calibrate.idealCalDacinputToZeroTheOutputForZeroAmplitude) / (offset - ArbitraryGenerator.arbGenCalOffsetvalue);
			ArbitraryGenerator.arbAmplitudeCorrectionFactor *= 1.01;
			if (ArbitraryGenerator.arbAmplitudeCorrectionFactor > 1.05 || ArbitraryGenerator.arbAmplitudeCorrectionFactor < 0.95)
			{
				ArbitraryGenerator.arbAmplitudeCorrectionFactor = 1.0;
			}
		}

		/// <summary>
		/// Finds the DCbase at which the loaded constant waveform, at full amplitude, crosses the
		/// detector threshold. It sets amplitude 7000 scaled by the correction factor and searches
		/// DCbase around −3500. Each trial is converted to an offset code relative to
		/// arbGenCalOffsetvalue.
		/// </summary>
		private static void findArbGenDacInputCodeToProduceNegativeFullScale()
		{
			calibrate.sendfreq(10000000.0);
			for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
			{
				// Each sample is 128 in the odd byte and 0 in the even byte; the bit-2 check
				// changes nothing for 0.
				USBDevice.dataOut[2 * i + 1] = 128;
				USBDevice.dataOut[2 * i] = 0;
				if (USBDevice.dataOut[2 * i] / 4 % 2 != 0)
				{
					USBDevice.dataOut[2 * i] = (byte)(USBDevice.dataOut[2 * i] - 4);
				}
			}
			USBDevice.dataOut[1] = 6;
			USBDevice.send();
			calibrate.sendfreq(0.0);
			calibrate.sendArbAmplitude(7000.0 * ArbitraryGenerator.arbAmplitudeCorrectionFactor);
			ArbitraryGenerator.DCbase = -3500.0;
			// The conversion is off = arbGenCalOffsetvalue − DCbase×4096/calDacRange, so a DCbase
			// of −3500 raises the offset by 3500×4096/calDacRange codes above the zero code.
			double voltagePerCode = ArbitraryGenerator.calDacRange / 4096.0;
			double off = ArbitraryGenerator.arbGenCalOffsetvalue - ArbitraryGenerator.DCbase / voltagePerCode;
			calibrate.sendArbGenOffset(off);
			int iterations = 0;
			// A detector reading of 0 raises DCbase, which lowers off, and a reading of 1 lowers
			// it. Steps run 64 down to 2 as in calibrateArbGenOffset, with a cap of 41 moves.
			int step = 64;
			while (step > 1)
			{
				while (calibrate.getZeroIndicator() == 0)
				{
					ArbitraryGenerator.DCbase += (double)step;
					off = ArbitraryGenerator.arbGenCalOffsetvalue - ArbitraryGenerator.DCbase / voltagePerCode;
					calibrate.sendArbGenOffset(off);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				while (calibrate.getZeroIndicator() == 1)
				{
					ArbitraryGenerator.DCbase -= (double)step;
					off = ArbitraryGenerator.arbGenCalOffsetvalue - ArbitraryGenerator.DCbase / voltagePerCode;
					calibrate.sendArbGenOffset(off);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				if (iterations > 40)
				{
					break;
				}
			}
			iterations = 0;
			step = 1;
			while (calibrate.getZeroIndicator() == 0)
			{
				ArbitraryGenerator.DCbase += (double)step;
				// The same conversion as above, written as a negation plus a sum.
				off = -(ArbitraryGenerator.DCbase * 4096.0 / ArbitraryGenerator.calDacRange);
				off += ArbitraryGenerator.arbGenCalOffsetvalue;
				calibrate.sendArbGenOffset(off);
				iterations++;
				if (iterations > 20)
				{
					break;
				}
			}
			// A result more than 300 below or 200 above −3500 falls back to −3500.
			if (ArbitraryGenerator.DCbase < -3800.0 || ArbitraryGenerator.DCbase > -3300.0)
			{
				ArbitraryGenerator.DCbase = -3500.0;
			}
		}

		/// <summary>
		/// Measures a DDS amplitude factor. It runs the DDS at 1 kHz at amplitude 4400, which gives
		/// reference code 0, with gain register 3 off and 6 on. It then searches the offset from
		/// the two-volt-shift ideal to the point where the share of channel-1 samples above
		/// mid-scale just turns nonzero. That code plus 35, minus the calibrated zero code, divided
		/// by the ideal span, gives DDSAmplitudeCorrectionFactor.
		/// </summary>
		private static void calibrateDDSAmplitudeFactor()
		{
			calibrate.sendfreq(1000.0);
			calibrate.sendDDSAmplitude(4400.0);
			for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
			{
				// Zeros are written from byte 2 onward, covering bytes 2 to 2×arbDataSize+1; bytes
				// 0 and 1 keep their old contents until byte 1 is set to command 6.
				USBDevice.dataOut[2 * i + 3] = 0;
				USBDevice.dataOut[2 * i + 2] = 0;
				if (USBDevice.dataOut[2 * i + 2] / 4 % 2 != 0)
				{
					USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] - 4);
				}
			}
			USBDevice.dataOut[1] = 6;
			USBDevice.send();
			bool secondWordBits = false;
			USBDevice.getDCGainregister(3, false);
			USBDevice.getDCGainregister(6, true);
			USBDevice.setDCGains();
			USBDevice.getSecondWordByteMSB(7, !secondWordBits);
			USBDevice.getSecondWordByteMSB(6, secondWordBits);
			USBDevice.getSecondWordByteMSB(5, secondWordBits);
			USBDevice.getSecondWordByteMSB(4, secondWordBits);
			USBDevice.setScope();
			// Steps run 32 down, 16 up, 8 down, 4 up, 2 down, 1 up, and the next halving to 0 ends
			// the loop, with a cap of 41 moves. The downward walk continues until at least one
			// sample exceeds 127.
			int step = 32;
			int iterations = 0;
			double offset = calibrate.idealCalDacInputToshiftTheOutputDownBytwoVolts;
			calibrate.sendArbGenOffset(offset);
			while (step > 0)
			{
				while (calibrate.getAvgZeroIndicator() == 0.0)
				{
					offset -= (double)step;
					calibrate.sendArbGenOffset(offset);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				while (calibrate.getAvgZeroIndicator() > 0.0)
				{
					offset += (double)step;
					calibrate.sendArbGenOffset(offset);
					calibrate.sendArbGenOffset(offset);
					iterations++;
					if (iterations > 40)
					{
						break;
					}
				}
				step /= 2;
				if (iterations > 40)
				{
					break;
				}
			}
			// Example: if the searched offset plus 35 lands exactly on the ideal two-volt code and
			// the zero code equals its ideal, the factor is 1.0.
			int fineAdjustment = 35;
			offset += (double)fineAdjustment;
			ArbitraryGenerator.DDSAmplitudeCorrectionFactor = (offset - ArbitraryGenerator.arbGenCalOffsetvalue) / (calibrate.idealCalDacInputToshiftTheOutputDownBytwoVolts - calibrate.idealCalDacinputToZeroTheOutputForZeroAmplitude);
		}

		/// <summary>
		/// One-sample threshold test: captures fresh data and returns 1 when channel-1 sample 20000
		/// is above 127, else 0. Each call costs a full getNewData, so every search step performs
		/// its own capture.
		/// </summary>
		private static int getZeroIndicator()
		{
			calibrate.getNewData();
			int indicator = 0;
			if (SignalGenerator.data1[20000] > 127)
			{
				indicator = 1;
			}
			return indicator;
		}

		/// <summary>
		/// Returns the share of the first calibrationDataSize channel-1 samples above 127, from 0.0
		/// to about 1.0; a quarter of them above gives about 0.25. Because it sums equal weights,
		/// it is exactly 0.0 only when no sample counts.
		/// </summary>
		private static double getAvgZeroIndicator()
		{
			calibrate.getNewData();
			double ratio = 0.0;
			double weight = 1.0 / (double)calibrate.calibrationDataSize;
			for (int i = 0; i < calibrate.calibrationDataSize; i++)
			{
				if (SignalGenerator.data1[i] > 127)
				{
					ratio += weight;
				}
			}
			return ratio;
		}

		/// <summary>
		/// Sends an offset code with prefix 57344 (top bits 111). The double is truncated toward
		/// zero and is not clamped: 1580.34 gives word 58924, sent as bytes 230 and 44.
		/// </summary>
		private static void sendArbGenOffset(double off)
		{
			int word = 57344 + (int)off;
			USBDevice.dataOut[1] = 4;
			USBDevice.dataOut[0] = (byte)(word / 256);
			USBDevice.dataOut[3] = (byte)(word % 256);
			USBDevice.send();
		}

		/// <summary>
		/// Maps an amplitude on a 0–4400 scale to a reference code: fraction = 1 − value/4400,
		/// times arbDacRefValue/masterRefrence times 4096, clamped to 0–4095 and sent with prefix
		/// 40960. 4400 gives code 0 and 0 gives the code for arbDacRefValue itself; values above
		/// 4400 make the fraction negative and clamp to 0.
		/// </summary>
		private static void sendDDSAmplitude(double value)
		{
			double masterRefrence = ArbitraryGenerator.masterRefrence;
			int powLevelTwo = 4400;
			int dacSteps = 4096;
			double refVoltage = 0.0;
			double fraction = 1.0 - value / (double)powLevelTwo;
			refVoltage = fraction * ArbitraryGenerator.arbDacRefValue;
			double dacCode = refVoltage / masterRefrence * (double)dacSteps;
			if (dacCode > 4095.0)
			{
				dacCode = 4095.0;
			}
			if (dacCode < 0.0)
			{
				dacCode = 0.0;
			}
			int word = 40960 + (int)dacCode;
			calibrate.calValueForTheDDSGain = word;
			USBDevice.dataOut[1] = 4;
			USBDevice.dataOut[0] = (byte)(word / 256);
			USBDevice.dataOut[3] = (byte)(word % 256);
			USBDevice.send();
		}

		/// <summary>
		/// Same mapping on a 0–7000 scale with the same 40960 prefix; 3500 gives half the
		/// zero-amplitude code. Unlike sendDDSAmplitude, it does not record the word.
		/// </summary>
		private static void sendArbAmplitude(double value)
		{
			double masterRefrence = ArbitraryGenerator.masterRefrence;
			int powLevelTwo = 7000;
			int dacSteps = 4096;
			double refVoltage = 0.0;
			double fraction = 1.0 - value / (double)powLevelTwo;
			refVoltage = fraction * ArbitraryGenerator.arbDacRefValue;
			double dacCode = refVoltage / masterRefrence * (double)dacSteps;
			if (dacCode > 4095.0)
			{
				dacCode = 4095.0;
			}
			if (dacCode < 0.0)
			{
				dacCode = 0.0;
			}
			int word = 40960 + (int)dacCode;
			USBDevice.dataOut[1] = 4;
			USBDevice.dataOut[0] = (byte)(word / 256);
			USBDevice.dataOut[3] = (byte)(word % 256);
			USBDevice.send();
		}

		/// <summary>
		/// Measures the offset setting that centres each channel at gains 4, 20 and 80. The first
		/// pass runs at the initial sampling rate from fixed starting offsets; the second runs at a
		/// tenth of that rate, seeded from the first results. A final pass puts both channels at
		/// gain 20 and 80 together. Results go into the Oscilloscope adjustment fields, and the
		/// progress counter runs from 0 to 30.
		/// </summary>
		public static void calibrateScope()
		{
			if (Menu.scopeIsAvailable || Menu.sl907)
			{
				bool firstWordBit2 = false;
				USBDevice.getFirstWordByteLSB(2, firstWordBit2);
				USBDevice.getThirdWordByteLSB(2, true);
				USBDevice.getFirstWordByteLSB(3, false);
				USBDevice.getThirdWordByteLSB(1, false);
				LogicAnalyzer.samplingClockActive = false;
				USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
				USBDevice.setScope();
				calibrate.calibrationIndex = 0;
				int setting = 16;
				// Command 1 with byte 0 = 6 and byte 3 = 16 is sent before the first capture; byte
				// 2 keeps its previous content.
				USBDevice.dataOut[1] = 1;
				USBDevice.dataOut[0] = 6;
				USBDevice.dataOut[3] = (byte)setting;
				USBDevice.send();
				SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate;
				SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);
				// initialOffset is set before each gain step, because ch1Calibrate and
				// ch2Calibrate begin by sending it.
				calibrate.initialOffset = calibrate.gain4DefaultOffsetValueForHighSamplingRate;
				// Channel 2 also goes to gain 4 and stays there while channel 1 is measured at 20
				// and 80; later, channel 1 returns to gain 4 while channel 2 is measured.
				calibrate.ch1ChangeGainTo4();
				calibrate.ch2ChangeGainTo4();
				calibrate.calibrationIndex++;
				Oscilloscope.ch1Gain4CalAdjustmentAmount = calibrate.ch1Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = calibrate.gain20DefaultOffsetValueForHighSamplingRate;
				calibrate.ch1ChangeGainTo20();
				Oscilloscope.ch1Gain20CalAdjustmentAmount = calibrate.ch1Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = calibrate.gain80DefaultOffsetValueForHighSamplingRate;
				calibrate.ch1ChangeGainTo80();
				Oscilloscope.ch1Gain80CalAdjustmentAmount = calibrate.ch1Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = calibrate.gain4DefaultOffsetValueForHighSamplingRate;
				calibrate.ch1ChangeGainTo4();
				calibrate.ch2ChangeGainTo4();
				calibrate.calibrationIndex++;
				Oscilloscope.ch2Gain4CalAdjustmentAmount = calibrate.ch2Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = calibrate.gain20DefaultOffsetValueForHighSamplingRate;
				calibrate.ch2ChangeGainTo20();
				Oscilloscope.ch2Gain20CalAdjustmentAmount = calibrate.ch2Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = calibrate.gain80DefaultOffsetValueForHighSamplingRate;
				calibrate.ch2ChangeGainTo80();
				Oscilloscope.ch2Gain80CalAdjustmentAmount = calibrate.ch2Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				// Low-rate pass: sampling at a tenth of the initial rate, with each search seeded
				// from a high-rate result instead of the fixed defaults.
				SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10.0;
				SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = Oscilloscope.ch1Gain4CalAdjustmentAmount;
				calibrate.ch1ChangeGainTo4();
				calibrate.ch2ChangeGainTo4();
				Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount = calibrate.ch1Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = Oscilloscope.ch1Gain20CalAdjustmentAmount;
				calibrate.ch1ChangeGainTo20();
				Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount = calibrate.ch1Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = Oscilloscope.ch1Gain80CalAdjustmentAmount;
				calibrate.ch1ChangeGainTo80();
				Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount = calibrate.ch1Calibrate();
				calibrate.calibrationIndex++;
				calibrate.initialOffset = Oscilloscope.ch1Gain4CalAdjustmentAmount;
				calibrate.ch1ChangeGainTo4();
				calibrate.ch2ChangeGainTo4();
				calibrate.calibrationIndex++;
				Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount = calibrate.ch2Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = Oscilloscope.ch1Gain20CalAdjustmentAmount;
				calibrate.ch2ChangeGainTo20();
				Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount = calibrate.ch2Calibrate();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.initialOffset = Oscilloscope.ch1Gain80CalAdjustmentAmount;
				calibrate.ch2ChangeGainTo80();
				Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount = calibrate.ch2Calibrate();
				// Runs while the rate is still a tenth, so the first both-channels results are
				// low-rate ones; that method restores the initial rate itself before measuring its
				// high-rate pair.
				calibrate.findTheffectOfOneChaOntheOtherCHOffset();
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				calibrate.calibrationIndex++;
				// The rate is sent once more after the cross-channel step, leaving the scope at
				// the initial rate.
				SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate;
				SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);
				calibrate.calibrationIndex++;
			}
			else
			{
				// Without a scope the counter jumps to the last comment index.
				calibrate.calibrationIndex = calibrationWindow.numberOfComments - 1;
			}
		}

		/// <summary>
		/// Re-measures channel offsets with both channels at the same gain: 20 and then 80 at the
		/// current tenth rate, then both again at the initial rate. Each search is seeded from the
		/// matching single-channel result. The bit patterns are those of ch1ChangeGainTo20/80 and
		/// ch2ChangeGainTo20/80 written out in place, and there is no gain-4 both-channels result.
		/// </summary>
		private static void findTheffectOfOneChaOntheOtherCHOffset()
		{
			USBDevice.getDCGainregister(1, false);
			USBDevice.getDCGainregister(2, true);
			USBDevice.getDCGainregister(4, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(7, false);
			USBDevice.getThirdWordByteMSB(6, true);
			USBDevice.getThirdWordByteMSB(5, true);
			USBDevice.getThirdWordByteMSB(4, false);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.setScope();
			USBDevice.getDCGainregister(8, false);
			USBDevice.getDCGainregister(7, true);
			USBDevice.getDCGainregister(5, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(2, false);
			USBDevice.getThirdWordByteMSB(1, true);
			USBDevice.getThirdWordByteMSB(0, true);
			USBDevice.getThirdWordByteLSB(7, false);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
			calibrate.initialOffset = Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount;
			Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = calibrate.ch1Calibrate();
			calibrate.initialOffset = Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount;
			Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = calibrate.ch2Calibrate();
			USBDevice.getDCGainregister(1, false);
			USBDevice.getDCGainregister(2, false);
			USBDevice.getDCGainregister(4, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(7, true);
			USBDevice.getThirdWordByteMSB(6, true);
			USBDevice.getThirdWordByteMSB(5, true);
			USBDevice.getThirdWordByteMSB(4, false);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.setScope();
			USBDevice.getDCGainregister(8, false);
			USBDevice.getDCGainregister(7, false);
			USBDevice.getDCGainregister(5, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(2, true);
			USBDevice.getThirdWordByteMSB(1, true);
			USBDevice.getThirdWordByteMSB(0, true);
			USBDevice.getThirdWordByteLSB(7, false);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
			calibrate.initialOffset = Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount;
			Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = calibrate.ch1Calibrate();
			calibrate.initialOffset = Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount;
			Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = calibrate.ch2Calibrate();
			// Back to the initial rate for the high-rate pair.
			SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate;
			SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);
			USBDevice.getDCGainregister(1, false);
			USBDevice.getDCGainregister(2, true);
			USBDevice.getDCGainregister(4, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(7, false);
			USBDevice.getThirdWordByteMSB(6, true);
			USBDevice.getThirdWordByteMSB(5, true);
			USBDevice.getThirdWordByteMSB(4, false);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.setScope();
			USBDevice.getDCGainregister(8, false);
			USBDevice.getDCGainregister(7, true);
			USBDevice.getDCGainregister(5, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(2, false);
			USBDevice.getThirdWordByteMSB(1, true);
			USBDevice.getThirdWordByteMSB(0, true);
			USBDevice.getThirdWordByteLSB(7, false);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
			calibrate.initialOffset = Oscilloscope.ch1Gain20CalAdjustmentAmount;
			Oscilloscope.ch1Gain20CalAdjustmentAmountBothChOn = calibrate.ch1Calibrate();
			calibrate.initialOffset = Oscilloscope.ch2Gain20CalAdjustmentAmount;
			Oscilloscope.ch2Gain20CalAdjustmentAmountBothChOn = calibrate.ch2Calibrate();
			USBDevice.getDCGainregister(1, false);
			USBDevice.getDCGainregister(2, false);
			USBDevice.getDCGainregister(4, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(7, true);
			USBDevice.getThirdWordByteMSB(6, true);
			USBDevice.getThirdWordByteMSB(5, true);
			USBDevice.getThirdWordByteMSB(4, false);
			USBDevice.getThirdWordByteMSB(3, true);
			USBDevice.setScope();
			USBDevice.getDCGainregister(8, false);
			USBDevice.getDCGainregister(7, false);
			USBDevice.getDCGainregister(5, true);
			USBDevice.setDCGains();
			USBDevice.getThirdWordByteMSB(2, true);
			USBDevice.getThirdWordByteMSB(1, true);
			USBDevice.getThirdWordByteMSB(0, true);
			USBDevice.getThirdWordByteLSB(7, false);
			USBDevice.getThirdWordByteLSB(6, true);
			USBDevice.setScope();
			calibrate.initialOffset = Oscilloscope.ch1Gain80CalAdjustmentAmount;
			Oscilloscope.ch1Gain80CalAdjustmentAmountBothChOn = calibrate.ch1Calibrate();
			calibrate.initialOffset = Oscilloscope.ch2Gain80CalAdjustmentAmount;
			Oscilloscope.ch2Gain80CalAdjustmentAmountBothChOn = calibrate.ch2Calibrate();
		}

		/// <summary>
		/// Sets the generator frequency. High and low frequency flags go into first-word LSB bits 1
		/// and 0, then the tuning word 2^32×value/480 MHz is sent with command 3 and byte 0 = 4.
		/// Example: 10 MHz gives 4294967296/48 = 89478485.33, truncated to 89478485; 0 Hz gives 0.
		/// </summary>
		private static void sendfreq(double value)
		{
			bool highFrequency = false;
			bool lowFrequency = false;
			// The high flag is set only strictly between the upper threshold and 90 MHz, so 90 MHz
			// and above set no high flag.
			if (value > ArbitraryGenerator.samplingFrequencyUpperThresholdForHavingEnoughASetUpTime && value < 90000000.0)
			{
				highFrequency = true;
			}
			if (value < ArbitraryGenerator.samplingFrequencyLowerThresholdForHavingEnoughASetUpTime)
			{
				lowFrequency = true;
			}
			USBDevice.getFirstWordByteLSB(1, highFrequency);
			USBDevice.getFirstWordByteLSB(0, lowFrequency);
			USBDevice.setScope();
			// The product is cast to int, which holds it for values below 240 MHz.
			int tuningWord = (int)(Math.Pow(2.0, 32.0) * value / 480000000.0);
			USBDevice.dataOut[1] = 3;
			USBDevice.dataOut[0] = 4;
			USBDevice.putTuningWord(tuningWord);
			USBDevice.send();
		}

		/// <summary>
		/// Reads the hardware ID from the second sample pair of a capture and turns it into
		/// capability flags, a dashed binary string in Menu.productID, a nine-digit key in
		/// applicationSpecificproductID and a product name. The capture is taken in one-packet
		/// mode, and resetBoard first ensures the first sample pair is not all zero. Memory-size
		/// transfers are restored before decoding.
		/// </summary>
		private static void getIdNumber()
		{
			USBDevice.doOnePacketTransfer();
			bool gainBits = true;
			USBDevice.getThirdWordByteMSB(5, gainBits);
			USBDevice.getThirdWordByteMSB(4, gainBits);
			USBDevice.setScope();
			calibrate.getNewData();
			calibrate.getNewData();
			calibrate.resetBoard();
			USBDevice.doMemorySizeTransfer();
			Menu.productID = "";
			// data2[1] comes from dataIn[2], and data1[1], read below, comes from dataIn[3].
			calibrate.IDLsbByte = SignalGenerator.data2[1];
			// FreqCode takes the byte's top two bits, 0 to 3; 197 (binary 11000101) gives 3.
			calibrate.FreqCode = calibrate.IDLsbByte >> 6;
			// Bits 7 to 1 are written most significant first by subtracting each power of two and
			// adding it back when the result goes negative; bit 0 is what remains. For 197 the
			// string becomes 1100-0101.
			calibrate.IDLsbByte -= 128;
			if (calibrate.IDLsbByte >= 0)
			{
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDLsbByte += 128;
				Menu.productID += "0";
			}
			calibrate.IDLsbByte -= 64;
			if (calibrate.IDLsbByte >= 0)
			{
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDLsbByte += 64;
				Menu.productID += "0";
			}
			calibrate.IDLsbByte -= 32;
			if (calibrate.IDLsbByte >= 0)
			{
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDLsbByte += 32;
				Menu.productID += "0";
			}
			calibrate.IDLsbByte -= 16;
			if (calibrate.IDLsbByte >= 0)
			{
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDLsbByte += 16;
				Menu.productID += "0";
			}
			Menu.productID += "-";
			calibrate.IDLsbByte -= 8;
			if (calibrate.IDLsbByte >= 0)
			{
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDLsbByte += 8;
				Menu.productID += "0";
			}
			calibrate.IDLsbByte -= 4;
			if (calibrate.IDLsbByte >= 0)
			{
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDLsbByte += 4;
				Menu.productID += "0";
			}
			calibrate.IDLsbByte -= 2;
			if (calibrate.IDLsbByte >= 0)
			{
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDLsbByte += 2;
				Menu.productID += "0";
			}
			// Only 0 or 1 can remain here, so >0 tests bit 0.
			if (calibrate.IDLsbByte > 0)
			{
				Menu.productID += "1";
			}
			else
			{
				Menu.productID += "0";
			}
			// Bit 7 of the MSB byte is dropped: values of 128 and above lose 128 and lower ones
			// get it back, and the string gets a fixed "-0" in its place.
			calibrate.IDMsbByte = SignalGenerator.data1[1] - 128;
			if (calibrate.IDMsbByte < 0)
			{
				calibrate.IDMsbByte += 128;
			}
			Menu.productID += "-0";
			// Bits 6 to 0 each set a Menu capability when they are 1: scope, arb, logic analyzer,
			// bode (plus LFRA when arb is also set), data acquisition, mixed and
			// application-specific.
			calibrate.IDMsbByte -= 64;
			if (calibrate.IDMsbByte >= 0)
			{
				Menu.scopeIsAvailable = true;
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDMsbByte += 64;
				Menu.productID += "0";
			}
			calibrate.IDMsbByte -= 32;
			if (calibrate.IDMsbByte >= 0)
			{
				Menu.arbIsAvailable = true;
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDMsbByte += 32;
				Menu.productID += "0";
			}
			calibrate.IDMsbByte -= 16;
			if (calibrate.IDMsbByte >= 0)
			{
				Menu.LogicAnalyzerIsAvailable = true;
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDMsbByte += 16;
				Menu.productID += "0";
			}
			Menu.productID += "-";
			calibrate.IDMsbByte -= 8;
			if (calibrate.IDMsbByte >= 0)
			{
				Menu.bodeIsAvailable = true;
				if (Menu.arbIsAvailable && calibrate.IDMsbByte >= 0)
				{
					Menu.LFRA = true;
				}
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDMsbByte += 8;
				Menu.productID += "0";
			}
			calibrate.IDMsbByte -= 4;
			if (calibrate.IDMsbByte >= 0)
			{
				Menu.dataAcquisitionIsAvailable = true;
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDMsbByte += 4;
				Menu.productID += "0";
			}
			calibrate.IDMsbByte -= 2;
			if (calibrate.IDMsbByte >= 0)
			{
				Menu.mixedIsAvailable = true;
				Menu.productID += "1";
			}
			else
			{
				calibrate.IDMsbByte += 2;
				Menu.productID += "0";
			}
			if (calibrate.IDMsbByte > 0)
			{
				Menu.applicationSpecificIsAvailable = true;
				Menu.productID += "1";
			}
			else
			{
				Menu.productID += "0";
			}
			// productID has 19 characters: LSB bits 7–4, a dash, bits 3–0, a dash, '0', MSB bits
			// 6–4, a dash, then MSB bits 3–0. The key joins MSB bits 6–4, MSB bits 3–0 and LSB
			// bits 7–6. Example: 1100-0101-0100-0000 yields the key 100000011.
			string prefix = Menu.productID.Remove(2);
			string suffix = Menu.productID.Remove(0, 15);
			string middle = Menu.productID.Remove(0, 10);
			middle = middle.Remove(4, 5);
			middle = middle.Remove(0, 1);
			Menu.applicationSpecificproductID = middle + suffix + prefix;
			// That key has only MSB bit 6 on and FreqCode bits 11; the next test also flags any ID
			// with scope on and arb and logic analyzer off.
			if (Menu.applicationSpecificproductID == "100000011")
			{
				Menu.Atmel = true;
			}
			if (Menu.scopeIsAvailable && !Menu.arbIsAvailable && !Menu.LogicAnalyzerIsAvailable)
			{
				Menu.Atmel = true;
			}
			// An application-specific ID first clears these capabilities, then each recognised key
			// turns on its own set, usually with FreqCode 3; a key that matches none leaves them
			// all off.
			if (Menu.applicationSpecificIsAvailable)
			{
				Menu.scopeIsAvailable = false;
				Menu.arbIsAvailable = false;
				Menu.LogicAnalyzerIsAvailable = false;
				Menu.dataAcquisitionIsAvailable = false;
				Menu.mixedIsAvailable = false;
				Menu.bodeIsAvailable = false;
				if (Menu.applicationSpecificproductID == "000100111")
				{
					Menu.productName = "VN700";
					Menu.VNAIsAvailable = true;
					Menu.scopeIsAvailable = true;
					Menu.arbIsAvailable = true;
					calibrate.FreqCode = 3;
					calibrate.arbSqaureWaveFrequencyLimitIs50M = true;
				}
				if (Menu.applicationSpecificproductID == "000000100")
				{
					Menu.scopeIsAvailable = false;
					Menu.arbIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.AMCarrierSignalIsIncreasedTo85MHz = true;
					Menu.productName = "AA004";
				}
				if (Menu.applicationSpecificproductID == "000000101")
				{
					Menu.scopeIsAvailable = true;
					Menu.arbIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.ACcoupled500PS50Ohms = true;
					Menu.productName = "AA005";
				}
				if (Menu.applicationSpecificproductID == "000000110")
				{
					Menu.scopeIsAvailable = true;
					Menu.arbIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.TDRScopeArb = true;
					Menu.TDRIsAvailable = true;
					Menu.productName = "ST985";
				}
				if (Menu.applicationSpecificproductID == "111111111")
				{
					Menu.scopeIsAvailable = true;
					Menu.arbIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.TDRScopeArb = true;
					Menu.TDRIsAvailable = true;
					Menu.productName = "VT995";
					calibrate.VT995 = true;
				}
				if (Menu.applicationSpecificproductID == "111111110")
				{
					Menu.scopeIsAvailable = true;
					Menu.arbIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.TDRScopeArb = true;
					Menu.TDRIsAvailable = true;
					Menu.productName = "XT995";
					calibrate.XT995 = true;
				}
				// This key doubles memorySize and reallocates the buffers: dataIn, dataOut and
				// data1 at twice the new size, data2 at the new size. The arb signal arrays get
				// 2^20 = 1048576 entries, and arbDataSize also sets how many samples the upload
				// loops in this class write.
				if (Menu.applicationSpecificproductID == "000000111")
				{
					calibrate.applicationSpecific1MWordRamGenerator = true;
					SignalGenerator.memorySize *= 2;
					USBDevice.dataIn = new byte[2 * SignalGenerator.memorySize];
					USBDevice.dataOut = new byte[2 * SignalGenerator.memorySize];
					SignalGenerator.data1 = new byte[2 * SignalGenerator.memorySize];
					SignalGenerator.data2 = new byte[SignalGenerator.memorySize];
					calibrate.dataMappingStartingPoint = 1;
					arbSignalPlot.arbDataSize = (int)Math.Pow(2.0, 20.0);
					ArbitraryGenerator.signal = new int[arbSignalPlot.arbDataSize];
					// The message signal stores follow, as the message and the loops over arbDataSize
					// share their index.
					ArbitraryGenerator.editedMessageSignal = new int[arbSignalPlot.arbDataSize];
					ArbitraryGenerator.modualtionMessageSignal = new double[arbSignalPlot.arbDataSize];
					Generator.signal = new int[arbSignalPlot.arbDataSize];
					arbSignalPlot.signalPlotMemorySize = arbSignalPlot.arbDataSize - 1;
					Menu.arbIsAvailable = true;
					Menu.productName = "AG900";
				}
				if (Menu.applicationSpecificproductID == "000001100")
				{
					calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer = true;
					Menu.LogicAnalyzerIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.productName = "MP665";
					LogicAnalyzer.externalTriggerIsAvailable = true;
				}
				// Adds data3 and data4 and makes dataIn and dataOut four times memorySize, as the
				// logic-analyzer fallback in getProductName also does for FreqCode 0.
				if (Menu.applicationSpecificproductID == "000001101")
				{
					calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer = true;
					calibrate.CH32Bits = true;
					calibrate.twoMByteDataTransfer = true;
					USBDevice.dataIn = new byte[4 * SignalGenerator.memorySize];
					USBDevice.dataOut = new byte[4 * SignalGenerator.memorySize];
					SignalGenerator.data3 = new byte[SignalGenerator.memorySize];
					SignalGenerator.data4 = new byte[SignalGenerator.memorySize];
					Menu.LogicAnalyzerIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.productName = "MP885";
					LogicAnalyzer.externalTriggerIsAvailable = true;
				}
				if (Menu.applicationSpecificproductID == "000001110")
				{
					Menu.scopeIsAvailable = true;
					calibrate.FreqCode = 3;
					Menu.ACcoupled1GHzVRange50Ohms = true;
					Menu.productName = "AA050";
				}
			}
			// True when scope, arb, logic analyzer, data acquisition, bode and mixed are all off
			// and FreqCode is 0; an application-specific key that forces FreqCode 3 rules it out.
			Menu.sl907 = (!Menu.scopeIsAvailable && !Menu.arbIsAvailable && !Menu.LogicAnalyzerIsAvailable && !Menu.dataAcquisitionIsAvailable && !Menu.bodeIsAvailable && !Menu.mixedIsAvailable && calibrate.FreqCode == 0);
			// Naming runs after sl907 is known, because getProductName turns sl907 into full
			// capabilities.
			calibrate.getProductName();
			Menu.menuSetUpNeedsToBeChanged = true;
		}

		/// <summary>
		/// Picks the product name from the capability flags and FreqCode for standard IDs and
		/// adjusts some flags to match. The branches are checked in order: mixed, bode, scope with
		/// arb and logic analyzer, scope with arb, scope, arb, and finally the logic-analyzer
		/// fallback. Application-specific IDs, named in getIdNumber, skip all of this apart from
		/// the sl907 step.
		/// </summary>
		private static void getProductName()
		{
			// sl907 turns on scope, arb and logic analyzer, so with mixed and bode off such a
			// device lands in the three-capability branch and takes its own name there.
			if (Menu.sl907)
			{
				Menu.scopeIsAvailable = true;
				Menu.arbIsAvailable = true;
				Menu.LogicAnalyzerIsAvailable = true;
			}
			if (!Menu.applicationSpecificIsAvailable)
			{
				if (Menu.mixedIsAvailable)
				{
					// FreqCode 3 and 2 give the same name and flags.
					if (calibrate.FreqCode == 3)
					{
						Menu.productName = "MS450";
						Menu.LogicAnalyzerIsAvailable = true;
						Menu.scopeIsAvailable = true;
						Menu.arbIsAvailable = false;
						Menu.bodeIsAvailable = false;
					}
					else if (calibrate.FreqCode == 2)
					{
						Menu.productName = "MS450";
						Menu.LogicAnalyzerIsAvailable = true;
						Menu.scopeIsAvailable = true;
						Menu.arbIsAvailable = false;
						Menu.bodeIsAvailable = false;
					}
					else if (calibrate.FreqCode == 1)
					{
						Menu.productName = "MS216";
						Menu.scopeIsAvailable = true;
					}
					else
					{
						Menu.productName = "MS410";
						Menu.LogicAnalyzerIsAvailable = true;
						Menu.scopeIsAvailable = true;
						Menu.arbIsAvailable = false;
						Menu.bodeIsAvailable = false;
					}
				}
				else if (Menu.bodeIsAvailable)
				{
					// With bode set, a scope bit selects one name regardless of FreqCode and
					// enables every instrument flag. Without it, scope and arb are enabled and
					// FreqCode picks the name, with LFRA switching the FreqCode 3 and 0 names to
					// variants.
					if (Menu.scopeIsAvailable)
					{
						Menu.productName = "VN700";
						Menu.VNAIsAvailable = true;
						Menu.scopeIsAvailable = true;
						Menu.arbIsAvailable = true;
						Menu.LogicAnalyzerIsAvailable = true;
						calibrate.arbSqaureWaveFrequencyLimitIs50M = true;
					}
					else
					{
						Menu.scopeIsAvailable = true;
						Menu.arbIsAvailable = true;
						if (calibrate.FreqCode == 3)
						{
							Menu.productName = "SF880";
							Menu.LogicAnalyzerIsAvailable = true;
							if (Menu.LFRA)
							{
								Menu.productName = "SF990";
								calibrate.SF990 = true;
							}
							calibrate.arbSqaureWaveFrequencyLimitIs50M = true;
						}
						else if (calibrate.FreqCode == 2)
						{
							Menu.productName = "SF650";
							Menu.LogicAnalyzerIsAvailable = false;
						}
						else if (calibrate.FreqCode == 1)
						{
							Menu.productName = "SF830";
							Menu.LogicAnalyzerIsAvailable = true;
						}
						else
						{
							Menu.productName = "SF610";
							Menu.LogicAnalyzerIsAvailable = false;
							if (Menu.LFRA)
							{
								Menu.productName = "SF900";
								calibrate.SF900 = true;
							}
						}
					}
				}
				else if (Menu.scopeIsAvailable && Menu.arbIsAvailable && Menu.LogicAnalyzerIsAvailable)
				{
					// sl907 is tested before FreqCode, which is 0 for every sl907 device.
					if (Menu.sl907)
					{
						Menu.productName = "SL907";
					}
					else if (calibrate.FreqCode == 3)
					{
						Menu.productName = "SL987";
						calibrate.arbSqaureWaveFrequencyLimitIs50M = true;
					}
					else if (calibrate.FreqCode == 2)
					{
						Menu.productName = "SL957";
					}
					else if (calibrate.FreqCode == 1)
					{
						Menu.productName = "SL937";
					}
					else
					{
						Menu.productName = "SL917";
					}
				}
				else if (Menu.scopeIsAvailable && Menu.arbIsAvailable)
				{
					if (calibrate.FreqCode == 3)
					{
						Menu.productName = "SG985";
						calibrate.arbSqaureWaveFrequencyLimitIs50M = true;
					}
					else if (calibrate.FreqCode == 2)
					{
						Menu.productName = "SG884";
					}
					else if (calibrate.FreqCode == 1)
					{
						Menu.productName = "SG834";
					}
					else
					{
						Menu.productName = "SG814";
					}
				}
				else if (Menu.scopeIsAvailable)
				{
					if (calibrate.FreqCode == 3)
					{
						Menu.productName = "SA985";
					}
					else if (calibrate.FreqCode == 2)
					{
						Menu.productName = "SA975";
					}
					else if (calibrate.FreqCode == 1)
					{
						Menu.productName = "SA935";
					}
					else
					{
						Menu.productName = "SA915";
					}
				}
				else if (Menu.arbIsAvailable)
				{
					if (calibrate.FreqCode == 3)
					{
						Menu.productName = "AG885";
						calibrate.arbSqaureWaveFrequencyLimitIs50M = true;
					}
					else if (calibrate.FreqCode == 2)
					{
						Menu.productName = "AG875";
					}
					else if (calibrate.FreqCode == 1)
					{
						Menu.productName = "AG825";
					}
					else
					{
						Menu.productName = "AG815";
					}
				}
				else
				{
					// Reached when mixed, bode, scope and arb are all off. FreqCode 0 makes dataIn
					// and dataOut four times memorySize, adds data3 and data4 and switches
					// FreqCode to 3; FreqCode 3 and 2 share a name.
					calibrate.onlyLogicAnalyzer = true;
					LogicAnalyzer.externalTriggerIsAvailable = true;
					if (calibrate.FreqCode == 0)
					{
						calibrate.twoMByteDataTransfer = true;
						USBDevice.dataIn = new byte[4 * SignalGenerator.memorySize];
						USBDevice.dataOut = new byte[4 * SignalGenerator.memorySize];
						SignalGenerator.data3 = new byte[SignalGenerator.memorySize];
						SignalGenerator.data4 = new byte[SignalGenerator.memorySize];
						Menu.LogicAnalyzerIsAvailable = true;
						calibrate.FreqCode = 3;
						LogicAnalyzer.externalTriggerIsAvailable = true;
						calibrate.CH32Bits = true;
						Menu.productName = "LP885";
					}
					else if (calibrate.FreqCode == 3 || calibrate.FreqCode == 2)
					{
						Menu.productName = "LP665";
					}
					else
					{
						Menu.productName = "LP625";
					}
				}
			}
		}

		/// <summary>
		/// Repeats a sequence of control-bit writes and a capture until channel-1 and channel-2
		/// sample 0 are not both zero. The first check uses data already captured, so it may return
		/// without touching the hardware, and there is no iteration limit.
		/// </summary>
		private static void resetBoard()
		{
			int sum = 0;
			sum = SignalGenerator.data1[0] + SignalGenerator.data2[0];
			while (sum == 0)
			{
				USBDevice.getThirdWordByteLSB(0, false);
				USBDevice.getThirdWordByteLSB(2, true);
				USBDevice.getFirstWordByteLSB(3, false);
				USBDevice.getThirdWordByteLSB(1, false);
				LogicAnalyzer.samplingClockActive = false;
				USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
				USBDevice.getFirstWordByteLSB(5, false);
				USBDevice.getThirdWordByteLSB(5, true);
				USBDevice.getThirdWordByteMSB(5, true);
				USBDevice.getThirdWordByteMSB(4, true);
				// setScope is sent four times with third-word LSB bit 5 and MSB bits 5 and 4 on,
				// once with them off, then twice with only the MSB bits back on, before the next
				// capture.
				USBDevice.setScope();
				USBDevice.setScope();
				USBDevice.setScope();
				USBDevice.setScope();
				USBDevice.getThirdWordByteLSB(5, false);
				USBDevice.getThirdWordByteMSB(5, false);
				USBDevice.getThirdWordByteMSB(4, false);
				USBDevice.setScope();
				bool gainBits = true;
				USBDevice.getThirdWordByteMSB(5, gainBits);
				USBDevice.getThirdWordByteMSB(4, gainBits);
				USBDevice.setScope();
				USBDevice.getThirdWordByteMSB(5, gainBits);
				USBDevice.getThirdWordByteMSB(4, gainBits);
				USBDevice.setScope();
				calibrate.getNewData();
				sum = SignalGenerator.data1[0] + SignalGenerator.data2[0];
			}
		}

		/// <summary>
		/// Loads fixed calibration results into the fields the arb and scope searches would fill,
		/// without touching the hardware; the caller then sets the progress counter to 30.
		/// </summary>
		public static void loadDefaultCal()
		{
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
		}
	}
}
