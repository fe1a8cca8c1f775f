/*
 * Calibrates the instrument's arbitrary generator and both oscilloscope channels, and decodes the
 * product ID into Menu feature flags and a name. calibrateChannels drives the sequence: reset
 * twice, write the cal control register, read the ID once, then run generator and scope
 * calibration when the flags and settings allow it. Each calibration is a feedback loop: write a
 * DAC code through the shared USBDevice.dataOut buffer (byte 1 picks the register), capture with
 * getNewData, test the channel 1 or channel 2 samples, and adjust. Results go to static fields of
 * ArbitraryGenerator and Oscilloscope, and initialOffset hands each channel search its starting
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorviVan
{
    /// <summary>
    /// Holds only static members, so values such as initialOffset, FreqCode, idHasBeenGotten and
    /// calibrationIndex persist between calls for the life of the process. The static initializers
    /// that use ArbitraryGenerator.masterRefrence run once, when this class is initialized, so they
    /// use masterRefrence as it was at that moment and not as it changes later.
    /// </summary>
    class calibrate
    {
        // Idealy the Dc caliaration adjustment is a Constant,
        // but since we have found so much variation in
        // The Cal dac values from unit to unit, we
        // have decided to check the effect of starting
        // far from the Ideal Cal dac array entry. The
        // Toatal Cal dac array must not exceed 4095,
        // because the resolution of the 12 bit Dac is limited
        // the small Dac Calibration virsus Adc value slope is
        // 1.6Volt/MasterRefrence
        // These constaants are indepent of the Eqtime resistors
        // over the ranges of Eqtime resistor that are being used.

        public static double initialOffset;

        /// <summary>
        /// Runs the full calibration path. The order matters: reset puts generator, trigger and
        /// capture settings in a known state, the two calControl writes set the decode logic, and
        /// getIdNumber sets the Menu availability flags that calibrateArbGen and calibrateScope
        /// test before doing any work. SignalGenerator.calibrationIsBeingDone is true from just
        /// after the control writes until the end of this method.
        /// </summary>
        public static void calibrateChannels()
        {
            // reset is called twice back to back and makes the same sequence of calls each time.
            reset();
            reset();

            // turn off channel chip select, deselect the CS decoding
            // and DO IO for time domain in DIO for FFF

            USBDevice.dataOut[1] = 3;  // calControl register
            // First calControl write: bytes 0, 2, 3, 4 and 5 of the shared buffer are cleared, so
            // the register receives zeros rather than whatever an earlier send left in dataOut.
            USBDevice.dataOut[0] = 0x00;
            USBDevice.dataOut[3] = 0x00;
            USBDevice.dataOut[2] = 0x00;
            USBDevice.dataOut[4] = 0x00;
            USBDevice.dataOut[5] = 0x00;

            USBDevice.send();

            // turn on channel chip select and decoding logic,
            // and DO IO for time domain in DIO and FFT

            USBDevice.dataOut[1] = 3;  // calControl register
            // Second calControl write: only bytes 0, 2, 3 and 5 are rewritten; byte 4 is not
            // assigned and keeps the zero from the first write.
            USBDevice.dataOut[0] = 0x01; //  FFF out, decode
            USBDevice.dataOut[3] = 0x18;
            USBDevice.dataOut[2] = 0x00;
            USBDevice.dataOut[5] = 0xA4;

            USBDevice.send();
            SignalGenerator.calibrationIsBeingDone = true;

            // get Product Id number and set the arbIsAvailable
            // Logic analyzer is Available and the scope is Available
            // boolean variables

            if (idHasBeenGotten == false)
            {
                // The ID is read only on the first calibration in the process; later calls rely on
                // the Menu flags and FreqCode already set, because nothing in this class sets
                // idHasBeenGotten back to false.
                getIdNumber();
                idHasBeenGotten = true;
            }
            
            // calibrate the Arb generator

            //fROM this calibration, we get the reference Voltage of the Arb Gen DDS
            //and Arb Gen. masterReference.
            //the arbGenerator class takes these calibration values
            //below and adjusts the Arb Gen and DDS output signal.
            //these calibration values are dependent on the operating
            //temperature, power on time and other power supply variables.

            if (InitializeTheInstrument.loadCal == false)
            {
                // When saved calibration is loaded the generator searches are skipped and
                // ArbitraryGenerator keeps the values it already holds.
                calibrateArbGen();
            }

            //calibrate the scope
            
            if (calibrationWindow.calscope == true)
            {
                if (InitializeTheInstrument.loadCal == false)
                {
                    calibrateScope();
                }
            }
            else
            {
                // calibrateScope advances calibrationIndex from 0 through 30 increments, so
                // setting 30 here leaves the counter where a full scope calibration would. If
                // calscope is true but loadCal is also true, neither branch touches
                // calibrationIndex.
                calibrationIndex = 30;
            }
            SignalGenerator.calibrationIsBeingDone = false;
        }

        /// <summary>
        /// Puts the generator, logic analyzer, trigger, clock and gain controls into a known state.
        /// Each USBDevice.getXxxWordByteYyy call takes a bit index and a level and its bool result
        /// is discarded; groups of such calls are followed by setScope, and DC gain register calls
        /// by setDCGains, the same pattern the rest of this class uses.
        /// </summary>
        public static void reset()
        {
            double freq = 0;
            bool dummyBool;

            // In this method High is false, and lowercase on is false while On is true; the other
            // methods here use a local High that is true, so the same name clears bits in reset
            // and sets them elsewhere.
            const bool High = false;
            bool Off = false;
            bool On = true;
            bool on = false;
            bool Zero = false;
            bool wrapper = true;
            bool Reset = false;

            // sendfreq(0) writes a zero tuning word and, because 0 is below 53.5 MHz, sets bit 0
            // and clears bit 1 of the first word LSB before its own setScope.
            SignalGenerator.reset();
            sendfreq(freq);

            // turn off LA trigger on LA/BODE/DIO

            dummyBool = USBDevice.getFirstWordByteLSB(7, Reset);

            // turn off pod input arrays

            dummyBool = USBDevice.getSecondWordByteMSB(7, Zero);
            dummyBool = USBDevice.getSecondWordByteMSB(6, Zero);
            dummyBool = USBDevice.getSecondWordByteMSB(5, Zero);
            dummyBool = USBDevice.getSecondWordByteMSB(4, Zero);

            // turn off pod output arrays

            dummyBool = USBDevice.getThirdWordByteLSB(1, Off);

            // Writes the trigger and pod bits staged above before the DC gain registers are
            // touched.
            USBDevice.setScope();

            // set the amplifier DC gains registers

            dummyBool = USBDevice.getDCGainregister(3, On);
            // Register 3 on and register 6 off is the same pair calibrateArbGen sets before its
            // searches.
            dummyBool = USBDevice.getDCGainregister(6, Off);

            USBDevice.setDCGains();

            // turn both channels on

            Oscilloscope.ch1On = true;
            // Both channel-enable flags are forced on whatever their previous values were.
            Oscilloscope.ch2On = true;

            // this procedure reset the control and data regs for the circuitry blocks of the product

            SpectrumAnalyzer.highRes = false;
            // These three flags are cleared first because the getThirdWordByteLSB calls below pass
            // samplingClockActive and externalClock as their levels, so those bits are written as
            // off.
            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;

            //control registers

            dummyBool = USBDevice.getThirdWordByteMSB(5, Off);

            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);

            //// select random AWG  Mode

            dummyBool = USBDevice.getSecondWordByteMSB(7, !Zero);

            //// turn off random AWG Mode

            dummyBool = USBDevice.getSecondWordByteMSB(6, Zero);

            // turn off Gen wrap enable Mode

            dummyBool = USBDevice.getSecondWordByteMSB(5, Zero);

            //// turn off Gen external trigger Mode

            dummyBool = USBDevice.getSecondWordByteMSB(4, Zero);

            // turn off pulse generator reset Mode

            dummyBool = USBDevice.getFirstWordByteLSB(3, Reset);

            // wrapper is true, so bit 4 of the first word LSB is set while the neighbouring
            // generator bits in this group are cleared.
            dummyBool = USBDevice.getFirstWordByteLSB(4, wrapper);

            //// Time base sampling clock Mode

            dummyBool = USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);

            //// select external sampling clock

            dummyBool = USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            dummyBool = USBDevice.getThirdWordByteLSB(7, High);

            dummyBool = USBDevice.getThirdWordByteMSB(0, High);

            //// trigger Mode set

            dummyBool = USBDevice.getThirdWordByteLSB(2, On);

            // Sends the second group of bits, in which bit 7 of the second word MSB is passed
            // !Zero (true) after the first group passed Zero for it.
            USBDevice.setScope();

            // on is false, so DC gain registers 4 and 5 are cleared here; ch1ChangeGainTo4 and
            // ch2ChangeGainTo4 set them again before any channel is calibrated.
            dummyBool = USBDevice.getDCGainregister(4, on);

            dummyBool = USBDevice.getDCGainregister(5, on);

            USBDevice.setDCGains();
        }

        /// <summary>
        /// Finds the channel 1 offset DAC setting that centres the captured samples on 127.5. It
        /// starts from initialOffset, which the caller must set first, measures the error with
        /// getch1Offset and adds error / calibrationDacLSBPerAdcLSB until the error is within ±1 or
        /// ten corrections have been sent. Each measurement is a fresh capture, so every pass costs
        /// two receives.
        /// </summary>
        public static double ch1Calibrate()
        {
            int inc = 0;
            double adjust = initialOffset;

            adjustCh1Offset(adjust);

            for (double offset = getch1Offset(); Math.Abs(offset) > 1; offset = getch1Offset())
            {
                inc++;
                // inc reaches 11 on the eleventh pass, so at most ten corrections are sent to the
                // DAC inside the loop.
                if (inc > 10) break;
                // Worked example: if calibrationDacLSBPerAdcLSB were 0.64 and the error 3.2,
                // adjust grows by 5. A positive error (average above 127.5) raises adjust and a
                // negative one lowers it.
                adjust = adjust + offset / calibrationDacLSBPerAdcLSB;
                adjustCh1Offset(adjust);
            }
            // One more capture is taken and its correction is added to the returned value only; it
            // is not written to the DAC here, so the DAC is left at the last value sent in the
            // loop.
            adjust = adjust + getch1Offset() / calibrationDacLSBPerAdcLSB;
            return (adjust);

        }

        /// <summary>
        /// Same search as ch1Calibrate, driving the channel 2 offset DAC through adjustCh2Offset
        /// and measuring data2 through getch2Offset; it also takes initialOffset as its start.
        /// </summary>
        public static double ch2Calibrate()
        {
            int inc = 0;
            double adjust = initialOffset;

            adjustCh2Offset(adjust);

            for (double offset = getch2Offset(); Math.Abs(offset) > 1; offset = getch2Offset())
            {
                inc++; // safty to prevent infinit loops
                if (inc > 10) break;
                adjust = adjust + offset / calibrationDacLSBPerAdcLSB;
                adjustCh2Offset(adjust);
            }

            adjust = adjust + getch2Offset() / calibrationDacLSBPerAdcLSB;
            return (adjust);

        }

        /// <summary>
        /// Sets channel 1 to its gain-4 configuration: DC gain registers 1, 2 and 4 on, then
        /// third-word MSB bits 7 to 3 as off, off, on, off, on. The gain-20 and gain-80 methods
        /// differ only in register 1 off (gain 20) or registers 1 and 2 off (gain 80), with bit 6
        /// and then also bit 7 turned on to match.
        /// </summary>
        public static void ch1ChangeGainTo4()
        {
            int register;
            bool inream;
            bool dummyBool = false;

            bool High = true;
            bool Hold = true;
            bool Off = false;
            bool On = true;
            bool one = true;
            bool Zero = false;

            register = 1;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 2;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 4;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            // DC gains are written before the scope control word, the order every gain method and
            // findTheffectOfOneChaOntheOtherCHOffset keep.
            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(6, Off);
            // Bits 5 and 4 of the third word MSB are also set by getIdNumber and calibrateArbGen,
            // and calibrateArbGen later sets them from Oscilloscope.ch1Gain4 and ch1Gain1, so
            // these methods overwrite each other's setting of them.
            dummyBool = USBDevice.getThirdWordByteMSB(5, On);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(3, On);

            USBDevice.setScope();

        }

        /// <summary>
        /// Gain-20 setting for channel 1: register 1 off and third-word MSB bit 6 on; registers 2
        /// and 4 and bits 7 and 5 to 3 are as in ch1ChangeGainTo4.
        /// </summary>
        public static void ch1ChangeGainTo20()
        {
            int register;
            bool inream;
            bool dummyBool = false;

            bool High = true;
            bool Off = false;
            bool On = true;
            bool one = true;
            bool Zero = false;

            register = 1;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 2;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 4;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(6, On);
            dummyBool = USBDevice.getThirdWordByteMSB(5, On);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(3, On);

            USBDevice.setScope();

        }

        /// <summary>
        /// Gain-80 setting for channel 1: registers 1 and 2 off and third-word MSB bits 7 and 6 on;
        /// register 4 and bits 5 to 3 match the other two gains.
        /// </summary>
        public static void ch1ChangeGainTo80()
        {
            int register;
            bool inream;
            bool dummyBool = false;

            bool High = true;
            bool Off = false;
            bool On = true;
            bool one = true;
            bool Zero = false;

            register = 1;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 2;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 4;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(7, On);
            dummyBool = USBDevice.getThirdWordByteMSB(6, On);
            dummyBool = USBDevice.getThirdWordByteMSB(5, On);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(3, On);

            USBDevice.setScope();
        }

        /// <summary>
        /// Channel 2 counterpart of ch1ChangeGainTo4, using DC gain registers 8, 7 and 5 and
        /// third-word MSB bits 2 to 0 plus LSB bits 7 and 6. Gain 4 has registers 8, 7 and 5 on,
        /// and MSB 2, MSB 1, MSB 0, LSB 7, LSB 6 as off, off, on, off, on.
        /// </summary>
        public static void ch2ChangeGainTo4()
        {
            int register;
            bool inream;
            bool dummyBool = false;

            bool High = true;
            bool Off = false;
            bool On = true;
            bool one = true;
            bool Zero = false;

            register = 8;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 7;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 5;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(2, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(1, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(0, On);
            dummyBool = USBDevice.getThirdWordByteLSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteLSB(6, On);

            USBDevice.setScope();

        }

        /// <summary>
        /// Gain 20 for channel 2: register 8 off and MSB bit 1 on, everything else as for gain 4.
        /// </summary>
        public static void ch2ChangeGainTo20()
        {
            int register;
            bool inream;
            bool dummyBool = false;

            bool High = true;
            bool Off = false;
            bool On = true;
            bool one = true;
            bool Zero = false;

            register = 8;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 7;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 5;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(2, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(1, On);
            dummyBool = USBDevice.getThirdWordByteMSB(0, On);
            dummyBool = USBDevice.getThirdWordByteLSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteLSB(6, On);

            USBDevice.setScope();

        }

        /// <summary>
        /// Gain 80 for channel 2: registers 8 and 7 off and MSB bits 2 and 1 on, everything else as
        /// for gain 4.
        /// </summary>
        public static void ch2ChangeGainTo80()
        {
            int register;
            bool inream;
            bool dummyBool = false;

            bool High = true;
            bool Off = false;
            bool On = true;
            bool one = true;
            bool Zero = false;

            register = 8;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 7;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 5;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(2, On);
            dummyBool = USBDevice.getThirdWordByteMSB(1, On);
            dummyBool = USBDevice.getThirdWordByteMSB(0, On);
            dummyBool = USBDevice.getThirdWordByteLSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteLSB(6, On);

            USBDevice.setScope();

        }

        /// <summary>
        /// Converts an offset on a 0 to 1250 scale into a 12-bit DAC code and writes it for channel
        /// 1. Example: value 594 gives 4096 * 594 / 1250 = 1946.4, truncated to 1946; adding 0x2000
        /// gives 10138, sent as high byte 39 and low byte 154.
        /// </summary>
        public static void adjustCh1Offset(double value)
        {
            double offs;
            int ival;

            offs = 4096 * value / 1250;
            // Clamping keeps the code within 12 bits, below the 0x2000 prefix; any value of about
            // 1249.7 or more sends 4095 and any negative value sends 0.
            if (offs > 4095)
                offs = 4095;
            if (offs < 0)
                offs = 0;

            ival = 0x2000 + (int)offs;

            // Register 4 also takes the generator amplitude and offset words; the four senders in
            // this class differ only in the prefix in the top four bits (0x2000 and 0x6000 for the
            // channels, 0xA000 for amplitude, 0xE000 for generator offset), always with the high
            // byte in dataOut[0] and the low byte in dataOut[3].
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(ival / 256);
            USBDevice.dataOut[3] = (byte)(ival % 256);

            USBDevice.send();

        }

        /// <summary>
        /// Channel 2 version of adjustCh1Offset, with the same scaling and clamping and prefix
        /// 0x6000, so value 594 is sent as 0x6000 + 1946 = 26522.
        /// </summary>
        public static void adjustCh2Offset(double value)
        {
            double offs;
            int ival;

            offs = 4096 * value / 1250;
            if (offs > 4095)
                offs = 4095;
            if (offs < 0)
                offs = 0;

            ival = 0x6000 + (int)offs;

            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(ival / 256);
            USBDevice.dataOut[3] = (byte)(ival % 256);

            USBDevice.send();

        }

        public static double gain4DefaultOffsetValueForHighSamplingRate = 594;////594 is a good offset value to start with to ensure that
        // the 6 Vp-p output products can be centered on 625

        public static double gain20DefaultOffsetValueForHighSamplingRate = 672; // This Dc value is good to cener the 6 v above 625mv
        /// <summary>
        /// Starting value for the gain-80 searches at the initial sampling rate; through
        /// adjustCh1Offset it becomes code 4096 * 837 / 1250 = 2742, against 2202 for the 672
        /// gain-20 start and 1946 for the 594 gain-4 start.
        /// </summary>
        public static double gain80DefaultOffsetValueForHighSamplingRate = 837;

        /// <summary>
        /// Captures fresh data and returns how far the channel 1 average sits from mid-scale 127.5,
        /// scaled by 1.5625 into the units adjustCh1Offset takes. All memorySize samples are
        /// averaged, so a single noisy sample moves the result very little.
        /// </summary>
        private static double getch1Offset()
        {
            double sum = 0;
            double avgval = 0;
            double code = 1.5625; // code is defined as 1250mv/800, because there are 800 lsb or Analog to Digital
            // converter, when measurement 0 through 1.25 volts

            getNewData();
            // new value
            for (int i = 0; i < SignalGenerator.memorySize; i++)
                sum += SignalGenerator.data1[i];

            avgval = (double)(sum / SignalGenerator.memorySize);

            // Example: an average of 129.5 gives an error of 2 * 1.5625 = 3.125; any average below
            // 127.5 gives a negative error.
            double error = avgval - 127.5;
            error = error * (code);

            return (error);
        }
        /// <summary>
        /// Same measurement as getch1Offset, taken on data2, the channel 2 samples.
        /// </summary>
        private static double getch2Offset()
        {
            double sum = 0;
            double avgval = 0;
            double code = 1.5625;

            getNewData();
            // new value
            for (int i = 0; i < SignalGenerator.memorySize; i++)
                sum += SignalGenerator.data2[i];

            avgval = (double)(sum / SignalGenerator.memorySize);
            double error = avgval - 127.5;
            error = error * (code);

            return (error);
        }

        /// <summary>
        /// Fills data1 and data2 from the second of two receives. dataIn holds the two channels
        /// interleaved: for sample i the odd byte 2i+1 goes to data1 (channel 1) and the even byte
        /// 2i to data2 (channel 2), so dataIn must hold at least 2 * memorySize bytes.
        /// </summary>
        private static void getNewData()
        {
            USBDevice.receive();//the computer computer throws away the first buffer of data to make sure it from something new
            USBDevice.receive();


            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                int j = 2 * i;

                SignalGenerator.data1[i] = USBDevice.dataIn[j + 1];
                SignalGenerator.data2[i] = USBDevice.dataIn[j];

            }
        }

  

        /// <summary>
        /// Prepares the controls for generator self-measurement, runs the four generator searches
        /// twice when enabled, then parks the generator at zero frequency, zero DDS amplitude and
        /// the found offset. The results are left in ArbitraryGenerator's arbGenCalOffsetvalue,
        /// arbDacRefValue, arbAmplitudeCorrectionFactor and DCbase. The transfer mode and the two
        /// third-word MSB bits it forces are restored on the way out.
        /// </summary>
        public static void calibrateArbGen()
        {
            const int gain = 3;
            const bool High = true;
            const bool Hold = true;
            const bool invert = false;
            const bool Off = false;
            const bool On = true;
            const bool one = true;
            const bool Wrapper = false;
            const bool Reset = false;
            const bool SelectOffset = false;
            const bool Zero = false;
            const bool Yes = true;
            const bool No = false;
            const bool both = true;
            bool dummyBool;

            //// tun time base off for the support of the arb
            
            dummyBool = USBDevice.getThirdWordByteLSB(1, Off);

            // turn off all input futures

            dummyBool = USBDevice.getSecondWordByteMSB(7, Zero);
            dummyBool = USBDevice.getSecondWordByteMSB(6, Zero);
            dummyBool = USBDevice.getSecondWordByteMSB(5, Zero);
            dummyBool = USBDevice.getSecondWordByteMSB(4, Zero);

            // !Reset is true, so bit 1 of the first word LSB is set here; every sendfreq call
            // later rewrites the same bit from its frequency test.
            dummyBool = USBDevice.getFirstWordByteLSB(1, !Reset);

            USBDevice.setScope();

            // gain holds the register number 3, not a gain factor; register 3 on and 6 off matches
            // what reset writes.
            dummyBool = USBDevice.getDCGainregister(gain, On);
            dummyBool = USBDevice.getDCGainregister(6, Off);
            USBDevice.setDCGains();

            // If one-packet transfer is active it is switched to memory-size transfer for the
            // searches, and resetToOnePacketdataTransfer records that it must be switched back at
            // the end.
            if (USBDevice.onePacketTransfer == true)
            {
                USBDevice.doMemorySizeTransfer();
                USBDevice.resetToOnePacketdataTransfer = true;
            }

            bool Hold6 = true;
            // Hold6 sets third-word MSB bits 5 and 4, the bits ch1ChangeGainTo4/20/80 also write;
            // they are set again from Oscilloscope.ch1Gain4 and ch1Gain1 after the searches.
            dummyBool = USBDevice.getThirdWordByteMSB(5, Hold6);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Hold6);

            dummyBool = USBDevice.getFirstWordByteLSB(7, Reset);

            const bool SecondOne = true;
            dummyBool = USBDevice.getSecondWordByteMSB(7, !SecondOne);
            dummyBool = USBDevice.getSecondWordByteMSB(6, !SecondOne);
            dummyBool = USBDevice.getSecondWordByteMSB(5, !SecondOne);

            dummyBool = USBDevice.getSecondWordByteMSB(4, !SecondOne);

            // Sends the staged bits; bit 7 of the first word LSB is cleared, and all four
            // second-word MSB bits are cleared again through !SecondOne.
            USBDevice.setScope();

            // The indicator value is discarded; the call still performs a capture (two receives)
            // before any search starts.
            getZeroIndicator();
            //sl907 allows for Arb calibration
            //to be done before the USB varifies the product name.
            if (Menu.arbIsAvailable == true || Menu.sl907 == true)
            {
                // The calibrationWindow flag decides whether the searches run; the parking writes
                // below run whenever the availability test passes, using the generator offset
                // ArbitraryGenerator already holds. The test also passes for the no-feature flag
                // that getIdNumber sets.
                if (calibrationWindow.calgen == true)
                {
                    // First pass, in dependency order: offset at zero amplitude, DAC reference at
                    // full scale, amplitude correction factor (which uses the offset and
                    // reference), then the negative full-scale DC base (which uses the factor).
                    calibrateArbGenOffset();
                    findArbDacRefVoltage();
                    calibrateArbGenAmplitudeCorrectionFactor();
                    findArbGenDacInputCodeToProduceNegativeFullScale();
                    
                    // Second pass: calibrateArbGenOffset and findArbDacRefVoltage restart from
                    // their fixed starting values, but the offset search now runs with the
                    // reference found in pass one through sendArbAmplitude(0), and the later steps
                    // use pass-two results.
                    calibrateArbGenOffset();
                    findArbDacRefVoltage();
                    calibrateArbGenAmplitudeCorrectionFactor();
                    findArbGenDacInputCodeToProduceNegativeFullScale();
                }

                    // set freq to zero
                    sendfreq(0);
                    // set AC2 DDS gain amplitude to zero
                    sendDDSAmplitude(0);

                    // set Gen offset to zero gain
                    sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
            }
            
            // Sets the two bits that Hold6 forced high back from the oscilloscope's channel 1 gain
            // state.
            dummyBool = USBDevice.getThirdWordByteMSB(5, Oscilloscope.ch1Gain4);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Oscilloscope.ch1Gain1);

            USBDevice.setScope();

            // Switches back only when this method switched away, as recorded above.
            if (USBDevice.resetToOnePacketdataTransfer == true)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }

        }

        #region calibrateArbGenOffsetNew
        //**************************************************************************
        private static double idealCalDacinputToZeroTheOutputForZeroAmplitude = 4096 * (469.77 / (ArbitraryGenerator.masterRefrence * 1000));
        /// <summary>
        /// Ideal starting codes for the generator offset DAC, each 4096 times a level divided by
        /// masterRefrence * 1000. If masterRefrence were 2.5 they would be about 769.7 (zero
        /// amplitude), 1934.5 (full-scale amplitude) and 1501.6. Being static initializers, they
        /// use masterRefrence as it was when this class was initialized.
        /// </summary>
        private static double idealCalDacinputToZeroTheOutputForFullScaleAmplitude = 4096 * (1180.75 / (ArbitraryGenerator.masterRefrence * 1000));
        private static double idealCalDacInputToshiftTheOutputDownBytwoVolts = 4096 * (916.5 / (ArbitraryGenerator.masterRefrence * 1000));

        /// <summary>
        /// Finds the generator offset DAC code at which the zero indicator changes from 1 to 0 with
        /// the generator at zero frequency, zero amplitude and an all-zero sample buffer, and
        /// stores it in ArbitraryGenerator.arbGenCalOffsetvalue. A coarse search in both directions
        /// is followed by single-code steps.
        /// </summary>
        static void calibrateArbGenOffset()
        {
            const int freq = 10000000;
            sendfreq(freq);
            // set Gen1, Gen2 arrays to zero
            int i;
            // An all-zero buffer of arbDataSize sample pairs is written to register 6 while the
            // frequency is 10 MHz, then the frequency is set to 0; dataOut must hold at least 2 *
            // arbDataSize bytes.
            for (i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                USBDevice.dataOut[2 * i + 1] = 0;
                USBDevice.dataOut[2 * i] = 0;
            }
            USBDevice.dataOut[1] = 6;  // Gen- output Register
            USBDevice.send();

            sendfreq(0);
            sendArbAmplitude(0);
            // The search restarts from the ideal code every time, discarding any earlier result.
            ArbitraryGenerator.arbGenCalOffsetvalue = idealCalDacinputToZeroTheOutputForZeroAmplitude;
            sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);

            //first guess of cal value converges more readily
            int index = 0;
            // Coarse search: step down by 64 while the indicator reads 0, halve to 32 and step up
            // while it reads 1, then 16 down, 8 up, 4 down and 2 up; when Code drops to 1 the
            // outer loop ends. Each inner loop can overshoot by one step, and the next, halved
            // step moves back across the edge.
            int Code = 64;
            while (Code > 1)
            {
                while (getZeroIndicator() == 0)
                {
                    ArbitraryGenerator.arbGenCalOffsetvalue -= Code;
                    sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
                    index++;
                    // index counts steps across all the inner loops together, so the coarse search
                    // stops after roughly 40 codes in total and keeps the current value.
                    if (index > 40) break;
                }
                
                Code /= 2;

                // this section looks us back into calibration state if we go to far awayk
                while (getZeroIndicator() == 1)
                {
                    ArbitraryGenerator.arbGenCalOffsetvalue += Code;
                    sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
                    index++;
                    if (index > 40) break;
                }
                Code /= 2;
                if (index > 40) break;
            }

            // set output to zero
            index = 0;
            // Single-code steps down until the indicator reads 1, at most 21 of them.
            Code = 1;
            while (getZeroIndicator() == 0)
            {
                ArbitraryGenerator.arbGenCalOffsetvalue -= Code;
                sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
                index++;
                if (index > 20) break;
            }

            //used to reset the indicator
            index = 0;
            // Then steps back up by 1 on a copy until the indicator returns to 0 (again at most 21
            // steps); the first code that reads 0 coming from below becomes the stored offset, so
            // the result sits just on the 0 side of the edge.
            double Valuefortrigger = ArbitraryGenerator.arbGenCalOffsetvalue;
            while (getZeroIndicator() == 1)
            {
                Valuefortrigger += Code;
                sendArbGenOffset(Valuefortrigger);
                index++;
                if (index > 20) break;
            }
            ArbitraryGenerator.arbGenCalOffsetvalue = Valuefortrigger;
        }
        #endregion


        #region findArbDacRefVoltage
        //**************************************************
        // set the reference voltage on the Arb Gen/DDS to 
        // just below the point where the clip indicator turns off
        // start off by guessing that the refrence voltage is 1.02
        // then step the value in two steps. We have to find the exact transistion where the reference voltage just exceeds the
        // maximum of the data and clip indictor value goes from 1 to 0
        
        private static void findArbDacRefVoltage()
        {
            // Finds ArbitraryGenerator.arbDacRefValue: with a full-scale buffer and
            // sendArbAmplitude(0), it lowers the reference while the indicator reads 0 and raises
            // it while it reads 1, starting from 1.02, so the result ends near the reference at
            // which the indicator switches. Unlike the offset searches there is no final
            // single-step pass.
            const int freq = 10000000;
            sendfreq(freq);
            
            // set Gen1, Gen2 arrays to full scale

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                USBDevice.dataOut[2 * i + 1] = 255;
                USBDevice.dataOut[2 * i] = 255;
                // Each even-index byte of 255 has bit 2 set, so it is reduced by 4 to 251 (bit 2
                // cleared); odd-index bytes stay 255. The other buffer fills in this class apply
                // the same bit-2 rule.
                if (((USBDevice.dataOut[2 * i] / 4) % 2) != 0)
                {
                    USBDevice.dataOut[2 * i] = (byte)(USBDevice.dataOut[2 * i] - 4);
                }
            }

            USBDevice.dataOut[1] = 6;  // Gen- output Register
            USBDevice.send();

            sendfreq(0);
            //initial DAC ref value is 1.02
            ArbitraryGenerator.arbDacRefValue = 1.02;
            // set output to max gain
            sendArbAmplitude(0);

            // Step sequence: .0064 down, .0032 up, .0016 down, .0008 up, .0004 down, .0002 up;
            // halving .0002 gives .0001, which ends the loop. The reference reaches the hardware
            // only through sendArbAmplitude(0), which reads arbDacRefValue on each call.
            double code = .0064;
            int index = 0;
            while (code > .0001)
            {
                while (getZeroIndicator() == 0)
                {
                    ArbitraryGenerator.arbDacRefValue = ArbitraryGenerator.arbDacRefValue - code;
                    sendArbAmplitude(0);
                    index++;
                    if (index > 40) break;
                }
                code = code / 2;

                // this section looks us back into calibration state if we go to far awayk
                while (getZeroIndicator() == 1)
                {
                    ArbitraryGenerator.arbDacRefValue = ArbitraryGenerator.arbDacRefValue + code;
                    sendArbAmplitude(0);
                    index++;
                    if (index > 40) break;
                }
                code = code / 2;
                if (index > 40) break;
            }
        }
        #endregion
        /// <summary>
        /// Finds the offset DAC code at which the indicator switches when the full-scale buffer
        /// plays at half amplitude (3500 of a 7000 full scale), and turns its distance from the
        /// zero-amplitude offset into ArbitraryGenerator.arbAmplitudeCorrectionFactor. It uses
        /// arbGenCalOffsetvalue and arbDacRefValue from the two earlier searches.
        /// </summary>
        private static void calibrateArbGenAmplitudeCorrectionFactor()
        {
            const int freq = 10000000;
            // Rewrites the stored zero-amplitude offset before the buffer and amplitude change;
            // the search below then starts from the ideal full-scale code instead.
            sendArbGenOffset(ArbitraryGenerator.arbGenCalOffsetvalue);
            sendfreq(freq);

            // set Gen1, Gen2 arrays to full scale

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                USBDevice.dataOut[2 * i + 1] = 255;
                USBDevice.dataOut[2 * i] = 255;

                if ((((USBDevice.dataOut[2 * i]) >> 2) % 2) != 0)
                {
                    USBDevice.dataOut[2 * i] = (byte)(USBDevice.dataOut[2 * i] - 4);
                }
            }

            USBDevice.dataOut[1] = 6;// Gen- output Register
            USBDevice.send();

            sendfreq(0);
            sendArbAmplitude(3500);
            // Integer steps 128 down, 64 up, 32 down, 16 up, 8 down, 4 up, 2 down, 1 up; 1 / 2 is
            // 0 in integer arithmetic, which ends the loop. Only the local
            // adjustedCalibrationCodeValue moves; the stored offset is not changed.
            int code = 128;
            double adjustedCalibrationCodeValue = idealCalDacinputToZeroTheOutputForFullScaleAmplitude;
            int index = 0;
            while (code > 0)
            {
                while (getZeroIndicator() == 0)
                {
                    adjustedCalibrationCodeValue -= code;
                    sendArbGenOffset(adjustedCalibrationCodeValue);
                    index++;
                    if (index > 40) break;
                }
                code /= 2;

                // this section looks us back into calibration state if we go to far awayk
                while (getZeroIndicator() == 1)
                {
                    adjustedCalibrationCodeValue += code;
                    sendArbGenOffset(adjustedCalibrationCodeValue);
                    index++;
                    if (index > 40) break;
                }
                code /= 2;
                if (index > 40) break;
            }

            // Single-code steps down until the indicator reads 1 (at most 21), so this value ends
            // on the 1 side of the edge, unlike calibrateArbGenOffset's result.
            index = 0;
            code = 1;
            while (getZeroIndicator() == 0)
            {
                adjustedCalibrationCodeValue -= code;
                sendArbGenOffset(adjustedCalibrationCodeValue);
                index++;
                if (index > 20) break;
            }

            // Ratio of ideal to measured code span. Example with masterRefrence 2.5: ideal span
            // 1934.5 - 769.7 = 1164.8; a measured span of 1150 gives 1.0129, which the next line
            // scales by 1.01 to about 1.0230.
            ArbitraryGenerator.arbAmplitudeCorrectionFactor = (idealCalDacinputToZeroTheOutputForFullScaleAmplitude - idealCalDacinputToZeroTheOutputForZeroAmplitude) / (adjustedCalibrationCodeValue - ArbitraryGenerator.arbGenCalOffsetvalue);
            ArbitraryGenerator.arbAmplitudeCorrectionFactor *= 1.01;
        }
        //  calibrateArbGenAmplitudeCorrectionFactor()
        //********************************************************************
        private static void findArbGenDacInputCodeToProduceNegativeFullScale()
        {
            // Finds ArbitraryGenerator.DCbase, the DC setting near -3500 at which the indicator
            // switches when the buffer is at mid-scale and the amplitude is driven at 7000 times
            // the correction factor. The offset sent is always arbGenCalOffsetvalue - DCbase /
            // (calDacRange / 4096), so DCbase moves the output relative to the calibrated zero.
            const int freq = 10000000;
            sendfreq(freq);

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                // Odd bytes are 128 and even bytes 0; the bit-2 test is never true for 0, so the
                // even bytes stay 0.
                USBDevice.dataOut[2 * i + 1] = 128;
                USBDevice.dataOut[2 * i] = 0;

                if ((((USBDevice.dataOut[2 * i]) >> 2) % 2) != 0)
                {
                    USBDevice.dataOut[2 * i] = (byte)(USBDevice.dataOut[2 * i] - 4);
                }
            }

            USBDevice.dataOut[1] = 6; // Gen- output Register
            USBDevice.send();

            sendfreq(0);

            // set the Arb gain amplitude to Full scale
            // We want the negative and full scale because we want to 
            //find out how to we need to correct the cal dac input to produce a negative dc voltage change of the same magnitude
            
            
            sendArbAmplitude(7000 * ArbitraryGenerator.arbAmplitudeCorrectionFactor);

            // The amplitude sent just above is 7000 * factor, which makes 1 - value / 7000 equal
            // to 1 - factor; that is zero or negative whenever the factor is at least 1, and
            // sendArbAmplitude then clamps the code to 0.
            ArbitraryGenerator.DCbase = -3500;
            // Example: if calDacRange were 5000, each code is 5000 / 4096 = 1.2207 units, and
            // DCbase -3500 starts the offset at arbGenCalOffsetvalue + 2867.2.
            double dacToVoltageConversion = ArbitraryGenerator.calDacRange / 4096.0;
            double calibratedArbGenOffSetValue = ArbitraryGenerator.arbGenCalOffsetvalue - (ArbitraryGenerator.DCbase / dacToVoltageConversion);

            sendArbGenOffset(calibratedArbGenOffSetValue);
            int index = 0;

            // DCbase is raised while the indicator reads 0 and lowered while it reads 1, in steps
            // of 64, 32, 16, 8, 4 and 2; the loop ends when code reaches 1. The shared index cap
            // works as in the other searches.
            int code = 64;

            while (code > 1)
            {
                while (getZeroIndicator() == 0)
                {
                    ArbitraryGenerator.DCbase = ArbitraryGenerator.DCbase + code;
                    calibratedArbGenOffSetValue = ArbitraryGenerator.arbGenCalOffsetvalue - ArbitraryGenerator.DCbase / dacToVoltageConversion;
                    sendArbGenOffset(calibratedArbGenOffSetValue);

                    index++;
                    if (index > 40) break;
                }
                code = code / 2;

                // this section looks us back into calibration state if we go to far awayk
                while (getZeroIndicator() == 1)
                {
                    ArbitraryGenerator.DCbase -= code;
                    calibratedArbGenOffSetValue = ArbitraryGenerator.arbGenCalOffsetvalue - ArbitraryGenerator.DCbase / dacToVoltageConversion;
                    sendArbGenOffset(calibratedArbGenOffSetValue);

                    index++;
                    if (index > 40) break;
                }
                code = code / 2;
                if (index > 40) break;
            }

            index = 0;
            code = 1;

            // Final steps of +1 until the indicator reads 1, at most 21; the formula here is the
            // same offset as above with the division written out. Only DCbase is kept; the local
            // offset value is discarded.
            while (getZeroIndicator() == 0)
            {
                ArbitraryGenerator.DCbase = ArbitraryGenerator.DCbase + code;
                calibratedArbGenOffSetValue = -(ArbitraryGenerator.DCbase * 4096 / ArbitraryGenerator.calDacRange);
                calibratedArbGenOffSetValue += ArbitraryGenerator.arbGenCalOffsetvalue;
                sendArbGenOffset(calibratedArbGenOffSetValue);

                index++;
                if (index > 20) break;
            }
        }
        //end of private sub findArbGenDacInputCodeToProduceNegativeFullScale()
        #region Calibrate DDSAmplitude Factor, Not Used

        private static void calibrateDDSAmplitudeFactor()
        {
            const bool High = true;
            const int Freq1 = 1000;
            const bool Off = false;
            bool dummyBool;

            sendfreq(Freq1);

            sendDDSAmplitude(4400);

            // set Gen1, Gen2 arrays to zero gain

            for (int n = 0; n < arbSignalPlot.arbDataSize; n++)
            {
                USBDevice.dataOut[2 * n + 3] = 0;
                USBDevice.dataOut[2 * n + 2] = 0;
                if ((((USBDevice.dataOut[2 * n + 2]) >> 2) % 2) != 0)
                {
                    USBDevice.dataOut[2 * n + 2] = (byte)(USBDevice.dataOut[2 * n + 2] - 4);
                }
            }

            USBDevice.dataOut[1] = 6;// Gen- output Register
            USBDevice.send();

            // turn off self test 

            dummyBool = USBDevice.getDCGainregister(3, Off);
            dummyBool = USBDevice.getDCGainregister(6, High);

            USBDevice.setDCGains();

            // select measured input

            dummyBool = USBDevice.getSecondWordByteMSB(7, !Off);
            dummyBool = USBDevice.getSecondWordByteMSB(6, Off);
            dummyBool = USBDevice.getSecondWordByteMSB(5, Off);
            dummyBool = USBDevice.getSecondWordByteMSB(4, Off);

            USBDevice.setScope();

            int code = 32;
            int index = 0;

            double dacarbgenvalue = idealCalDacInputToshiftTheOutputDownBytwoVolts;

            sendArbGenOffset(dacarbgenvalue);

            while (code > 0)
            {
                while (getAvgZeroIndicator() == 0)
                {
                    dacarbgenvalue -= code;
                    sendArbGenOffset(dacarbgenvalue);
                    index++;
                    if (index > 40) break;
                }
                code /= 2;
                // this section looks us back into calibration state if we go to far awayk
                while (getAvgZeroIndicator() > 0)
                {
                    dacarbgenvalue += code;
                    sendArbGenOffset(dacarbgenvalue);
                    sendArbGenOffset(dacarbgenvalue);
                    index++;
                    if (index > 40) break;
                }
                code /= 2;
                if (index > 40) break;
            }

            int Value2Adjust4Magnitude = 35;
            dacarbgenvalue = dacarbgenvalue + Value2Adjust4Magnitude;
            ArbitraryGenerator.DDSAmplitudeCorrectionFactor = (dacarbgenvalue - ArbitraryGenerator.arbGenCalOffsetvalue) / (idealCalDacInputToshiftTheOutputDownBytwoVolts - idealCalDacinputToZeroTheOutputForZeroAmplitude);

        }
        #endregion
        //end of private sub claibrateDDSAmplitudeFactor

        private static int getZeroIndicator()
        {

            // Takes a fresh capture and reports 1 when sample 20000 of channel 1 is above 127,
            // else 0. Only that one sample is read, so data1 must hold more than 20000 entries,
            // and each search step costs two receives.
            getNewData();


            int indicator = 0;
            if (SignalGenerator.data1[20000] > 127) indicator = 1;

            return (indicator);
        }

        private static double getAvgZeroIndicator()
        {
            double indicator = 0;

            getNewData();

            double multiplyer = (double)1 / (double)SignalGenerator.memorySize;

            for (int j = 0; j < SignalGenerator.memorySize; j++)
                if (SignalGenerator.data1[j] > 127) indicator += multiplyer;

            return (indicator);

        }

        /// <summary>
        /// Sends a generator offset code: the int cast drops the fraction by truncating toward zero
        /// (769.7 becomes 769), 0xE000 is added, and the word goes to register 4 as high byte then
        /// low byte.
        /// </summary>
        private static void sendArbGenOffset(double off)
        {
            int oval = (int)0xE000 + (int)off;
            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(oval / 256);
            USBDevice.dataOut[3] = (byte)(oval % 256);

            USBDevice.send();

        }

        /// <summary>
        /// 4400 for Dds and 7000 for Arbitrary
        /// </summary>
        private static void sendDDSAmplitude(double value)
        {
            // Computes the amplitude DAC code as (1 - value / 4400) * arbDacRefValue /
            // masterRefrence * 4096, clamped to 0..4095, so value 0 gives the largest code and
            // 4400 gives 0; value 2200 gives half the code of value 0.
            double masterRef = ArbitraryGenerator.masterRefrence;

            const int fullScale4DDSgain = 4400;
            const int onechannel = 4096;

            double dacref = 0;

            double temptdac = 1 - ((value) / (fullScale4DDSgain));
            dacref = temptdac * ArbitraryGenerator.arbDacRefValue;
            double temp1 = dacref / masterRef * onechannel;
            if (temp1 > 4095) temp1 = 4095;
            if (temp1 < 0) temp1 = 0;// The conversions  would easily clip and create errors by wrap aronud

            int ival = (int)0xA000 + (int)temp1;
            // Keeps the whole word sent, prefix included, in calValueForTheDDSGain.
            calValueForTheDDSGain = ival;

            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(ival / 256);
            USBDevice.dataOut[3] = (byte)(ival % 256);

            USBDevice.send();
        }

        /// <summary>
        /// Same formula as sendDDSAmplitude with a 7000 full scale and without storing the word;
        /// both send words with the 0xA000 prefix. Example: 3500 gives half the code of value 0,
        /// and 7000 or more gives 0. The searches call it with 0 to apply a new arbDacRefValue.
        /// </summary>
        private static void sendArbAmplitude(double value)
        {
            double masterRef = ArbitraryGenerator.masterRefrence;

            const int fullScale4Arbgain = 7000;
            const int onechannel = 4096;

            double dacref = 0;

            double temptdac = 1 - ((value) / (fullScale4Arbgain));
            dacref = temptdac * ArbitraryGenerator.arbDacRefValue;
            double temp1 = dacref / masterRef * onechannel;
            if (temp1 > 4095) temp1 = 4095;
            if (temp1 < 0) temp1 = 0;// The conversions  would easily clip and create errors by wrap aronud

            int ival = (int)0xA000 + (int)temp1;

            USBDevice.dataOut[1] = 4;
            USBDevice.dataOut[0] = (byte)(ival / 256);
            USBDevice.dataOut[3] = (byte)(ival % 256);

            USBDevice.send();
        }

        /// <summary>
        /// Runs 30 progress-counted steps: channel 1 then channel 2 offsets at gains 4, 20 and 80
        /// at the initial sampling rate, the same six at one tenth of it, then the two-channel
        /// values from findTheffectOfOneChaOntheOtherCHOffset, ending back at the initial rate.
        /// Each result is a ch1Calibrate or ch2Calibrate return value stored in an Oscilloscope
        /// field, and initialOffset must be set before each of those calls. Nothing runs unless a
        /// scope or the no-feature flag is present.
        /// </summary>
        public static void calibrateScope()
        {
            //added the second condition because the scope was not being calibrated
            //for some reason "sl907" was being interpreted as false
            if (Menu.scopeIsAvailable == true || Menu.sl907 == true)
            {
                bool dummyBool;
                bool Reset = false;
                bool High = true;
                bool Disable = false;


                // turn off LA trigger on LA/BODE/DIO

                dummyBool = USBDevice.getFirstWordByteLSB(2, Reset);

                // turn off FFT for the cal process

                dummyBool = USBDevice.getThirdWordByteLSB(2, High);

                // Make Sure Fft Memory Fill is Diasabled high

                dummyBool = USBDevice.getFirstWordByteLSB(3, Disable);

                // Make Sure Fft Dma Memory fill is Diasabled high

                dummyBool = USBDevice.getThirdWordByteLSB(1, Disable);

                // Make Sure Dma Memory fill is Diasabled high

                dummyBool = USBDevice.getThirdWordByteLSB(4, Disable);

                // Sends the staged trigger and FFT/DMA-fill bits before the trigger register write
                // below.
                USBDevice.setScope();

                // calibrationIndex counts progress through this method: it is reset to 0 and has
                // been incremented 30 times by the end.
                calibrationIndex = 0;
                const int Trigger = 16;

                // Only bytes 0, 1 and 3 are assigned for this send; the other bytes of dataOut
                // keep whatever earlier sends left there.
                USBDevice.dataOut[1] = 1;
                USBDevice.dataOut[0] = 6; // trigger data
                USBDevice.dataOut[3] = (byte)Trigger; // trigger data
                USBDevice.send();

                // Start the ADC Test

                SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate;

                // The initial rate is set before any channel search, so all the first-rate results
                // share it.
                SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);

                // Reset the Gains

                initialOffset = gain4DefaultOffsetValueForHighSamplingRate;
                // initialOffset is set before the gain change and before ch1Calibrate reads it;
                // the fixed defaults are used only at the initial rate.
                ch1ChangeGainTo4();

                // Channel 2 is set to gain 4 as well and stays there while channel 1 runs through
                // gains 4, 20 and 80, so these channel 1 results are taken with channel 2 at gain
                // 4.
                ch2ChangeGainTo4();

                //call the adc calibration routine

                calibrationIndex++;

                Oscilloscope.ch1Gain4CalAdjustmentAmount = ch1Calibrate();

                calibrationIndex++;
                calibrationIndex++;

                initialOffset = gain20DefaultOffsetValueForHighSamplingRate;
                ch1ChangeGainTo20();

                //call the adc calibration routine
                Oscilloscope.ch1Gain20CalAdjustmentAmount = ch1Calibrate();

                calibrationIndex++;
                calibrationIndex++;

                initialOffset = gain80DefaultOffsetValueForHighSamplingRate;
                ch1ChangeGainTo80();

                //call the adc calibration routine
                Oscilloscope.ch1Gain80CalAdjustmentAmount = ch1Calibrate();

                calibrationIndex++;
                calibrationIndex++;

                initialOffset = gain4DefaultOffsetValueForHighSamplingRate;
                // Channel 1 is returned to gain 4 and held there while channel 2 runs through its
                // three gains.
                ch1ChangeGainTo4();

                ch2ChangeGainTo4();

                //call the adc calibration routine

                calibrationIndex++;

                Oscilloscope.ch2Gain4CalAdjustmentAmount = ch2Calibrate();

                calibrationIndex++;
                calibrationIndex++;

                initialOffset = gain20DefaultOffsetValueForHighSamplingRate;
                ch2ChangeGainTo20();

                //call the adc calibration routine
                Oscilloscope.ch2Gain20CalAdjustmentAmount = ch2Calibrate();
                calibrationIndex++;
                calibrationIndex++;

                initialOffset = gain80DefaultOffsetValueForHighSamplingRate;
                ch2ChangeGainTo80();

                //call the adc calibration routine
                Oscilloscope.ch2Gain80CalAdjustmentAmount = ch2Calibrate();
                calibrationIndex++;
                calibrationIndex++;

                // do the second sampling rate calibrations and cacl table

                SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;

                // Second sampling rate, one tenth of initialSamplingRate; an initial rate of
                // 100,000,000 becomes 10,000,000.
                SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);

                calibrationIndex++;
                calibrationIndex++;

                // At the lower rate channel 1 starts each search from the matching high-rate
                // result instead of the fixed defaults.
                initialOffset = Oscilloscope.ch1Gain4CalAdjustmentAmount;
                ch1ChangeGainTo4();

                ch2ChangeGainTo4();
                //call the adc calibration routine
                Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount = ch1Calibrate();
                calibrationIndex++;
                calibrationIndex++;

                initialOffset = Oscilloscope.ch1Gain20CalAdjustmentAmount;
                ch1ChangeGainTo20();

                //call the adc calibration routine
                Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount = ch1Calibrate();
                calibrationIndex++;
                calibrationIndex++;

                initialOffset = Oscilloscope.ch1Gain80CalAdjustmentAmount;
                ch1ChangeGainTo80();

                //call the adc calibration routine
                Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount = ch1Calibrate();
                calibrationIndex++;

                initialOffset = Oscilloscope.ch1Gain4CalAdjustmentAmount;
                ch1ChangeGainTo4();

                ch2ChangeGainTo4();
                //call the adc calibration routine
                calibrationIndex++;

                Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount = ch2Calibrate();

                calibrationIndex++;
                calibrationIndex++;

                initialOffset = Oscilloscope.ch1Gain20CalAdjustmentAmount;
                ch2ChangeGainTo20();

                //call the adc calibration routine
                Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount = ch2Calibrate();
                calibrationIndex++;
                calibrationIndex++;

                initialOffset = Oscilloscope.ch1Gain80CalAdjustmentAmount;
                ch2ChangeGainTo80();

                //call the adc calibration routine
                Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount = ch2Calibrate();


                // Runs with the lower rate still selected and measures both channels with both set
                // to the same gain; it switches to the initial rate part way through.
                findTheffectOfOneChaOntheOtherCHOffset();

                calibrationIndex++;
                calibrationIndex++;
                calibrationIndex++;

                SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate;

                // findTheffectOfOneChaOntheOtherCHOffset has already selected the initial rate, so
                // this write repeats it.
                SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);

                calibrationIndex++;
            }
            else
            {
                // Without a scope, progress jumps to the last entry, numberOfComments - 1.
                calibrationIndex = calibrationWindow.numberOfComments - 1;
            }
        }



        /// <summary>
        /// Measures each channel's offset with both channels at the same gain: gain 20 then gain 80
        /// at the current (lower) rate, then both again at the initial rate. Each search is seeded
        /// with the matching single-channel result from calibrateScope, so this must run after
        /// those, and the outcomes go to the ...BothChOn fields. The register and bit settings are
        /// inline copies of the ChangeGainTo20 and ChangeGainTo80 methods.
        /// </summary>
        private static void findTheffectOfOneChaOntheOtherCHOffset()
        {
            int register;
            bool inream;
            bool dummyBool = false;

            bool High = true;
            bool Hold = true;
            bool Off = false;
            bool On = true;
            bool one = true;
            bool Zero = false;

            // channel 1 gain 20

            register = 1;
            // Same register and bit values as ch1ChangeGainTo20; the channel 2 block below matches
            // ch2ChangeGainTo20.
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 2;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 4;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(6, On);
            dummyBool = USBDevice.getThirdWordByteMSB(5, On);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(3, On);

            USBDevice.setScope();

            // channel 2 gain 20

            register = 8;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 7;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 5;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(2, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(1, On);
            dummyBool = USBDevice.getThirdWordByteMSB(0, On);
            dummyBool = USBDevice.getThirdWordByteLSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteLSB(6, On);

            USBDevice.setScope();

            // Lower-rate seeds are the single-channel lower-rate results for the same channel and
            // gain.
            initialOffset = Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount;

            Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = ch1Calibrate();

            initialOffset = Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount;

            Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmountBothChOn = ch2Calibrate();

            // Gain-80 values for channel 1: register 4 gets On rather than High, but both are
            // true, so this matches ch1ChangeGainTo80.
            register = 1;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 2;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 4;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(7, On);
            dummyBool = USBDevice.getThirdWordByteMSB(6, On);
            dummyBool = USBDevice.getThirdWordByteMSB(5, On);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(3, On);

            USBDevice.setScope();

            //


            register = 8;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 7;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 5;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(2, On);
            dummyBool = USBDevice.getThirdWordByteMSB(1, On);
            dummyBool = USBDevice.getThirdWordByteMSB(0, On);
            dummyBool = USBDevice.getThirdWordByteLSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteLSB(6, On);

            USBDevice.setScope();

            initialOffset = Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount;

            Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = ch1Calibrate();

            initialOffset = Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount;

            Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmountBothChOn = ch2Calibrate();

            // turn ch on slow sampling rate off

            SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate;

            // Switches to the initial rate before the second pair of gain settings, whose searches
            // are seeded with the initial-rate results.
            SignalGenerator.sendSampleRate(SignalGenerator.samplingRate);

            register = 1;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 2;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 4;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(6, On);
            dummyBool = USBDevice.getThirdWordByteMSB(5, On);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(3, On);

            USBDevice.setScope();

            // channel 2 gain 20

            register = 8;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 7;
            inream = High;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 5;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(2, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(1, On);
            dummyBool = USBDevice.getThirdWordByteMSB(0, On);
            dummyBool = USBDevice.getThirdWordByteLSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteLSB(6, On);

            USBDevice.setScope();

            initialOffset = Oscilloscope.ch1Gain20CalAdjustmentAmount;

            Oscilloscope.ch1Gain20CalAdjustmentAmountBothChOn = ch1Calibrate();

            initialOffset = Oscilloscope.ch2Gain20CalAdjustmentAmount;

            Oscilloscope.ch2Gain20CalAdjustmentAmountBothChOn = ch2Calibrate();

            // channel 1g80 channel 2 g80


            register = 1;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 2;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 4;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(7, On);
            dummyBool = USBDevice.getThirdWordByteMSB(6, On);
            dummyBool = USBDevice.getThirdWordByteMSB(5, On);
            dummyBool = USBDevice.getThirdWordByteMSB(4, Off);
            dummyBool = USBDevice.getThirdWordByteMSB(3, On);

            USBDevice.setScope();

            //


            register = 8;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 7;
            inream = Off;
            dummyBool = USBDevice.getDCGainregister(register, inream);
            register = 5;
            inream = On;
            dummyBool = USBDevice.getDCGainregister(register, inream);

            USBDevice.setDCGains();

            dummyBool = USBDevice.getThirdWordByteMSB(2, On);
            dummyBool = USBDevice.getThirdWordByteMSB(1, On);
            dummyBool = USBDevice.getThirdWordByteMSB(0, On);
            dummyBool = USBDevice.getThirdWordByteLSB(7, Off);
            dummyBool = USBDevice.getThirdWordByteLSB(6, On);

            USBDevice.setScope();

            initialOffset = Oscilloscope.ch1Gain80CalAdjustmentAmount;

            Oscilloscope.ch1Gain80CalAdjustmentAmountBothChOn = ch1Calibrate();

            initialOffset = Oscilloscope.ch2Gain80CalAdjustmentAmount;

            Oscilloscope.ch2Gain80CalAdjustmentAmountBothChOn = ch2Calibrate();

        }

        /// <summary>
        /// Two-bit frequency code taken from the top of the ID's low byte, 0 to 3; it keeps its
        /// default 3 until getIdNumber runs, and application-specific IDs overwrite it.
        /// </summary>
        public static int FreqCode = 3;

        /// <summary>
        /// Programs the generator frequency: two band bits written with setScope, then a tuning
        /// word of value * 2^32 / 480,000,000 sent to register 3 with dataOut[0] set to 4.
        /// </summary>
        private static void sendfreq(double value)
        {
            bool tempbool;
            const bool High = true;
            const bool Off = false;

            // Band bits: bit 1 of the first word LSB is set above 61 MHz and bit 0 below 53.5 MHz,
            // so 10 MHz and 0 set only bit 0, and values from 53.5 to 61 MHz set neither.
            if (value > 61000000) tempbool = High; else tempbool = Off;

            tempbool = USBDevice.getFirstWordByteLSB(1, tempbool);

            if (value < 53500000) tempbool = High; else tempbool = Off;

            tempbool = USBDevice.getFirstWordByteLSB(0, tempbool);

            USBDevice.setScope();

            double res = Math.Pow(2, 32);

            // Example: 10,000,000 gives 10e6 * 4294967296 / 480e6 = 89,478,485.33, passed on as
            // 89478485; 0 gives 0.
            double step = value * res / 480000000;

            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 4;
            USBDevice.putTuningWord((int)step);

            USBDevice.send();

        }

        /// <summary>
        /// Set after the first ID read; nothing in this class clears it.
        /// </summary>
        public static bool idHasBeenGotten = false;

        /// <summary>
        /// Reads the product ID and turns it into Menu flags, FreqCode, productID,
        /// applicationSpecificproductID and a product name. The ID is sample index 1 of a capture
        /// taken in one-packet mode: data2[1] supplies the low byte and data1[1] the high byte.
        /// Some IDs also resize the shared buffers, so this must run before captures that depend on
        /// their sizes.
        /// </summary>
        private static void getIdNumber()
        {
            bool dummyBool;
            bool High = true;
            dummyBool = USBDevice.getThirdWordByteMSB(5, High);
            dummyBool = USBDevice.getThirdWordByteMSB(4, High);

            USBDevice.setScope();

            // Switches to one-packet transfer for the ID captures; memory-size transfer is
            // selected again after them.
            USBDevice.doOnePacketTransfer();

            dummyBool = USBDevice.getThirdWordByteMSB(5, High);
            dummyBool = USBDevice.getThirdWordByteMSB(4, High);

            USBDevice.setScope();

            // Ten captures (twenty receives) are taken back to back; only the data from the last
            // one is decoded.
            getNewData();
            getNewData();

            getNewData();
            getNewData();

            getNewData();
            getNewData();

            getNewData();
            getNewData();

            getNewData();
            getNewData();

            USBDevice.doMemorySizeTransfer();

            Menu.productID = "";
            // IDLsbByte and IDMsbByte are consumed bit by bit below, so their final values are
            // leftovers, not the ID.
            IDLsbByte = SignalGenerator.data2[1];

            // FreqCode is bits 7 and 6 of the low byte: 0xC5 >> 6 = 3 and 0x45 >> 6 = 1.
            FreqCode = IDLsbByte >> 6;

            

            // Subtract-and-test decoding: each power of two from 128 down to 2 is subtracted, a
            // negative result appends 0 and adds the power back, otherwise 1 is appended. Example:
            // low byte 0xC5 (11000101) builds 1100-0101, with the dash after the fourth bit.
            IDLsbByte -= 128;

            if (IDLsbByte >= 0) Menu.productID += "1";
            else
            {
                IDLsbByte += 128;
                Menu.productID += "0";
            }
            IDLsbByte -= 64;
            if (IDLsbByte >= 0) Menu.productID += "1";
            else
            {
                IDLsbByte += 64;
                Menu.productID += "0";
            }
            IDLsbByte -= 32;
            if (IDLsbByte >= 0) Menu.productID += "1";
            else
            {
                IDLsbByte += 32;
                Menu.productID += "0";
            }
            IDLsbByte -= 16;
            if (IDLsbByte >= 0) Menu.productID += "1";
            else
            {
                IDLsbByte += 16;
                Menu.productID += "0";
            }
            Menu.productID += "-";
            IDLsbByte -= 8;
            if (IDLsbByte >= 0) Menu.productID += "1";
            else
            {
                IDLsbByte += 8;
                Menu.productID += "0";
            }
            IDLsbByte -= 4;
            if (IDLsbByte >= 0) Menu.productID += "1";
            else
            {
                IDLsbByte += 4;
                Menu.productID += "0";
            }
            IDLsbByte -= 2;
            if (IDLsbByte >= 0) Menu.productID += "1";
            else
            {
                IDLsbByte += 2;
                Menu.productID += "0";
            }
            // Only 1 or 0 can remain here, so > 0 tests the last bit.
            if (IDLsbByte > 0) Menu.productID += "1";
            else Menu.productID += "0";

            // Subtracting 128 and adding it back when negative removes bit 7, leaving 0..127; bit
            // 7 of the high byte is ignored, and a literal 0 is written in its place after the
            // dash.
            IDMsbByte = SignalGenerator.data1[1] - 128;

            if (IDMsbByte < 0) IDMsbByte += 128;
            Menu.productID += "-0";
            IDMsbByte -= 64;
            if (IDMsbByte >= 0)
            {
                // From here each set bit of the high byte also sets availability flags: bit 6
                // scope, 5 arb, 4 logic analyzer, 3 bode plus arb and scope, 2 data acquisition, 1
                // mixed, 0 application specific. These flags are only set here, never cleared,
                // apart from the application-specific branch below.
                Menu.scopeIsAvailable = true;
                Menu.productID += "1";
            }
            else
            {
                IDMsbByte += 64;
                Menu.productID += "0";
            }
            IDMsbByte -= 32;
            if (IDMsbByte >= 0)
            {
                Menu.arbIsAvailable = true;
                Menu.productID += "1";
            }
            else
            {
                IDMsbByte += 32;
                Menu.productID += "0";
            }
            IDMsbByte -= 16;
            if (IDMsbByte >= 0)
            {
                Menu.LogicAnalyzerIsAvailable = true;
                Menu.productID += "1";
            }
            else
            {
                IDMsbByte += 16;
                Menu.productID += "0";
            }
            Menu.productID += "-";
            IDMsbByte -= 8;
            if (IDMsbByte >= 0)
            {
                Menu.bodeIsAvailable = true;
                Menu.arbIsAvailable = true;
                Menu.scopeIsAvailable = true;
                Menu.productID += "1";
            }
            else
            {
                IDMsbByte += 8;
                Menu.productID += "0";
            }
            IDMsbByte -= 4;
            if (IDMsbByte >= 0)
            {
                Menu.dataAcquisitionIsAvailable = true;
                Menu.productID += "1";
            }
            else
            {
                IDMsbByte += 4;
                Menu.productID += "0";
            }
            IDMsbByte -= 2;
            if (IDMsbByte >= 0)
            {
                Menu.mixedIsAvailable = true;
                Menu.productID += "1";
            }
            else
            {
                IDMsbByte += 2;
                Menu.productID += "0";
            }
            if (IDMsbByte > 0)
            {
                Menu.applicationSpecificIsAvailable = true;
                Menu.productID += "1";
            }
            else Menu.productID += "0";

            // Rearranges the 19-character productID into a 9-character code: characters 11 to 13
            // give high-byte bits 6 to 4, characters 15 to 18 give bits 3 to 0, and the first two
            // characters give low-byte bits 7 and 6. Example: high byte 0x01 and low byte 0xC5
            // give productID 1100-0101-0000-0001 and code 000000111.
            var ending = Menu.productID.Remove(2);
            var begining = Menu.productID.Remove(0, 15);
            var middle = Menu.productID.Remove(0, 10);
            middle = middle.Remove(4, 5);
            middle = middle.Remove(0, 1);

            Menu.applicationSpecificproductID = middle + begining + ending;


            // This exact code (scope bit only, FreqCode 3) sets a Menu flag; the next test sets
            // the same flag for any unit with a scope but neither arb nor logic analyzer, which
            // already includes this code.
            if (Menu.applicationSpecificproductID == "100000011")//this is used for the Arb devices
            {
                Menu.Atmel = true;
            }
            if (Menu.scopeIsAvailable == true && Menu.arbIsAvailable != true
                && Menu.LogicAnalyzerIsAvailable != true)
            {
                Menu.Atmel = true;
            }
            // Application-specific units first clear every general availability flag, then one of
            // six exact codes switches on the features and name for that unit; any other code
            // leaves all of those flags off.
            if (Menu.applicationSpecificIsAvailable == true)
            {
                Menu.scopeIsAvailable = false;
                Menu.arbIsAvailable = false;
                Menu.LogicAnalyzerIsAvailable = false;
                Menu.dataAcquisitionIsAvailable = false;
                Menu.mixedIsAvailable = false;
                Menu.bodeIsAvailable = false;

                const int ExerciseZero = 0;

                if (Menu.applicationSpecificproductID == "000000100")
                {
                    Menu.scopeIsAvailable = false;
                    Menu.arbIsAvailable = true;
                    FreqCode = 3;
                    Menu.AMCarrierSignalIsIncreasedTo85MHz = true;
                    Menu.productName = "AA004";
                }
                if (Menu.applicationSpecificproductID == "000000101")
                {
                    Menu.scopeIsAvailable = true;
                    Menu.arbIsAvailable = true;
                    FreqCode = 3;
                    Menu.ACcoupled500PS50Ohms = true;
                    Menu.productName = "AA005";
                }
                if (Menu.applicationSpecificproductID == "000000110")
                {
                    Menu.scopeIsAvailable = true;
                    Menu.arbIsAvailable = true;
                    FreqCode = 3;
                   Menu.TDRScopeArb = true;
                    Menu.TDRIsAvailable = true;
                    Menu.productName = "ST985";
                }
                if (Menu.applicationSpecificproductID == "000000111")
                {
                  applicationSpecific1MWordRamGenerator = true;
                    // memorySize is doubled first, so the arrays below use the doubled value: from
                    // 1,000,000, memorySize becomes 2,000,000, dataIn, dataOut and data1 get
                    // 4,000,000 entries and data2 gets 2,000,000.
                    SignalGenerator.memorySize = (2 * SignalGenerator.memorySize);
                    USBDevice.dataIn = new byte[2 * SignalGenerator.memorySize];
                    USBDevice.dataOut = new byte[2 * SignalGenerator.memorySize];
                    SignalGenerator.data1 = new byte[2 * SignalGenerator.memorySize];
                    SignalGenerator.data2 = new byte[SignalGenerator.memorySize];
                    dataMappingStartingPoint = 1;
                    FreqCode = ExerciseZero;
                    // 2^20 = 1,048,576 generator samples, with the plot limit one less, 1,048,575.
                    arbSignalPlot.arbDataSize = (int)Math.Pow(2, 20);
                    Generator.signal = new int[arbSignalPlot.arbDataSize];
                    arbSignalPlot.signalPlotMemorySize = arbSignalPlot.arbDataSize - 1;
                    Menu.arbIsAvailable = true;
                    Menu.productName = "CI815";
                }
                if (Menu.applicationSpecificproductID == "000001100")
                {
                   applicationSpecific125MHz16ChannelLogicAnalyzer = true;
                    Menu.LogicAnalyzerIsAvailable = true;
                    FreqCode = 3;
                    Menu.productName = "MP665";
                    LogicAnalyzer.externalTriggerIsAvailable = true;
                }
                if (Menu.applicationSpecificproductID == "000001101")
                {
                   applicationSpecific125MHz32ChannelLogicAnalyzer = true;
                    // For this code memorySize is unchanged, the USB buffers become four times
                    // memorySize, and data3 and data4 are allocated at memorySize.
                    USBDevice.dataIn = new byte[2 * 2 * SignalGenerator.memorySize];
                    USBDevice.dataOut = new byte[2 * 2 * SignalGenerator.memorySize];
                    SignalGenerator.data3 = new byte[SignalGenerator.memorySize];
                    SignalGenerator.data4 = new byte[SignalGenerator.memorySize];
                    Menu.LogicAnalyzerIsAvailable = true;
                    FreqCode = 3;
                    Menu.productName = "MP885";
                    LogicAnalyzer.externalTriggerIsAvailable = true;
                }

            }

            // This no-feature flag is set only when none of the six flags tested is on and
            // FreqCode is 0, e.g. an ID whose high byte has bits 6 to 1 clear and whose low byte
            // is below 64; the application-specific flag is not part of the test.
            if (Menu.scopeIsAvailable != true && Menu.arbIsAvailable != true && Menu.LogicAnalyzerIsAvailable != true
                 && Menu.dataAcquisitionIsAvailable != true && Menu.bodeIsAvailable != true
                 && Menu.mixedIsAvailable != true && FreqCode == 0) Menu.sl907 = true;
            else Menu.sl907 = false;

            getProductName();

        }///end of getIDnumber

        /// <summary>
        /// Chooses Menu.productName from the availability flags and FreqCode, and adjusts some
        /// flags to match the chosen model. Branches are tested in the order mixed, bode, scope
        /// with arb and logic analyzer, scope with arb, scope, arb, then anything else; within
        /// each, FreqCode 3, 2, 1 and other values pick different names. Application-specific units
        /// are left unchanged here.
        /// </summary>
        private static void getProductName()
        {
            // The no-feature flag turns on scope, arb and logic analyzer, so such a unit falls
            // into the third branch and gets the name reserved for that flag there.
            if (Menu.sl907 == true)
            {
                Menu.scopeIsAvailable = true;
                Menu.arbIsAvailable = true;
                Menu.LogicAnalyzerIsAvailable = true;
            }

            if (Menu.applicationSpecificIsAvailable == false)
            {
                if (Menu.mixedIsAvailable == true)
                {
                    // With mixed set, FreqCode 3 and 1 enable logic analyzer, arb and bode, while
                    // 2 and other values enable logic analyzer and scope and disable arb and bode.
                    if (FreqCode == 3)
                    {
                        Menu.productName = "MA990";
                        Menu.LogicAnalyzerIsAvailable = true;
                        Menu.bodeIsAvailable = true;
                        Menu.arbIsAvailable = true;
                        Menu.bodeIsAvailable = true;
                    }
                    else if (FreqCode == 2)
                    {
                        Menu.productName = "MA450";
                        Menu.LogicAnalyzerIsAvailable = true;
                        Menu.scopeIsAvailable = true;
                        Menu.arbIsAvailable = false;
                        Menu.bodeIsAvailable = false;
                    }
                    else if (FreqCode == 1)
                    {
                        Menu.productName = "MA930";
                        Menu.LogicAnalyzerIsAvailable = true;
                        Menu.bodeIsAvailable = true;
                        Menu.arbIsAvailable = true;
                        Menu.bodeIsAvailable = true;
                    }
                    else
                    {
                        Menu.productName = "MA410";
                        Menu.LogicAnalyzerIsAvailable = true;
                        Menu.scopeIsAvailable = true;
                        Menu.arbIsAvailable = false;
                        Menu.bodeIsAvailable = false;
                    }
                }
                else if (Menu.bodeIsAvailable == true)
                {
                    // Bode units always get scope and arb; FreqCode 3 and 1 add the logic
                    // analyzer, while 2 and other values turn it off.
                    Menu.scopeIsAvailable = true;
                    Menu.arbIsAvailable = true;
                    if (FreqCode == 3)
                    {
                        Menu.productName = "SF880";
                        Menu.LogicAnalyzerIsAvailable = true;
                    }
                    else if (FreqCode == 2)
                    {
                        Menu.productName = "SF650";
                        Menu.LogicAnalyzerIsAvailable = false;
                    }
                    else if (FreqCode == 1)
                    {
                        Menu.productName = "SF830";
                        Menu.LogicAnalyzerIsAvailable = true;
                    }
                    else
                    {
                        Menu.productName = "SF610";
                        Menu.LogicAnalyzerIsAvailable = false;
                    }
                }
                else if (Menu.scopeIsAvailable == true && Menu.arbIsAvailable
                    && Menu.LogicAnalyzerIsAvailable == true)
                {
                    if (Menu.sl907 == true)
                        Menu.productName = "SL907";
                    else if (FreqCode == 3)
                        Menu.productName = "SL987";
                    else if (FreqCode == 2)
                        Menu.productName = "SL957";
                    else if (FreqCode == 1)
                        Menu.productName = "SL937";
                    else Menu.productName = "SL917";
                }
                else if (Menu.scopeIsAvailable == true && Menu.arbIsAvailable == true)
                {
                    if (FreqCode == 3)
                        Menu.productName = "SG985";
                    else if (FreqCode == 2)
                        Menu.productName = "SG884";
                    else if (FreqCode == 1)
                        Menu.productName = "SG834";
                    else Menu.productName = "SG814";
                }
                else if (Menu.scopeIsAvailable == true)
                {
                    if (FreqCode == 3)
                        Menu.productName = "SA985";
                    else if (FreqCode == 2)
                        Menu.productName = "SA975";
                    else if (FreqCode == 1)
                        Menu.productName = "SA935";
                    else Menu.productName = "SA915";
                }
                else if (Menu.arbIsAvailable == true)
                {
                    if (FreqCode == 3)
                        Menu.productName = "AG885";
                    else if (FreqCode == 2)
                        Menu.productName = "AG875";
                    else if (FreqCode == 1)
                        Menu.productName = "AG825";
                    else Menu.productName = "AG815";
                }
                else
                {
                    // The last branch is reached when none of mixed, bode, scope or arb is set; it
                    // also enables the logic analyzer's external trigger, and FreqCode 3 and 2
                    // share one name while other values share another.
                    LogicAnalyzer.externalTriggerIsAvailable = true;
                    if (FreqCode == 3 || FreqCode == 2)
                        Menu.productName = "LP665";
                    else Menu.productName = "LP625";
                }

            }

        }

        /// <summary>
        /// Offset DAC units per unit of measured error, used by ch1Calibrate and ch2Calibrate to
        /// turn an error into a correction; if masterRefrence were 2.5 this is 0.64, so an error of
        /// 3.2 moves the offset by 5. Like the ideal codes above, it is fixed when this class is
        /// initialized.
        /// </summary>
        public static double calibrationDacLSBPerAdcLSB = 1.6 / ArbitraryGenerator.masterRefrence;

        public static double midRange = 625;
        public static bool applicationSpecific1MWordRamGenerator = false;
        public static bool applicationSpecific125MHz16ChannelLogicAnalyzer = false;
        public static bool applicationSpecific125MHz32ChannelLogicAnalyzer = false;

        /// <summary>
        /// Set to 1 only for application-specific code 000000111; it stays 0 otherwise.
        /// </summary>
        public static int dataMappingStartingPoint = 0;

        /// <summary>
        /// Working copies of the ID bytes while getIdNumber decodes them.
        /// </summary>
        private static int IDMsbByte = 0;
        private static int IDLsbByte = 0;

        /// <summary>
        /// Last full word written by sendDDSAmplitude, prefix included; a code of 1000 is stored as
        /// 0xA000 + 1000 = 41960.
        /// </summary>
        public static int calValueForTheDDSGain = 0;

        /// <summary>
        /// Progress counter advanced by calibrateScope from 0 to 30; calibrateChannels sets it to
        /// 30 when scope calibration is turned off, and calibrateScope sets it to
        /// calibrationWindow.numberOfComments - 1 when no scope is available.
        /// </summary>
        public static int calibrationIndex = 0;

    }

}
