/*
 * Handles the sweep side of a Bode analyser window: it range-checks the sweep text boxes into
 * fields, programs a USB signal generator, and rescales or zooms the gain, impedance and phase
 * plots. The validators convert one text box each and either store the value or set the shared
 * fault flag and show a message. Generator set-up runs through getSignal. It chooses between
 * sending signalFrequency straight to sendfreq and arbitrary-memory playback, where
 * findSamplingRate, getSine and updateArbpoints upload one sine period. clearScreen resets
 * hardware, timer and plot state, and the sweep-type and vertical-scale buttons follow it with
 * getStartFrequency, getStopFrequency, getGridLines and getSetUp.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for bodeAnalyzer.xaml
    /// </summary>
    public partial class bodeAnalyzer : Window
    {
        /// <summary>
        /// Restores the idle state between sweeps: default amplitude and channel gains, full-memory
        /// arbitrary mode, a stopped timer, a cleared plot and labels, and a freshly uploaded sine.
        /// Everything runs inside one try with an empty catch. An exception at any step ends the
        /// reset there with no message and leaves the later fields as they were.
        /// </summary>
        private void clearScreen()
        {
            // stopPlotting is raised for the length of the reset and lowered again further down,
            // once the timer is stopped and the lines are removed.
            stopPlotting = true;

            try
            {
                //if impedance is being measured set the amplitude back to its default value

                if (defineAmplitude || defineSignal)
                {
                    // Amplitudes are held in millivolts, so 2000.0 is shown as 2 in the amplitude
                    // box and kept as 2 in defaultAmplitude.
                    peakToPeakAmplitude = 2000.0;
                    defaultAmplitude = peakToPeakAmplitude / 1000.0;

                    TextBoxSweepAmplitude.Text = System.Convert.ToString(peakToPeakAmplitude / 1000.0);
                    // The impedance modes change the amplitude on each step, so in those modes the
                    // channel gains go back to index 10 and are recalibrated here as well as in
                    // the general reset below.
                    Oscilloscope.ch1VDivIndex = 10;
                    Oscilloscope.ch2VDivIndex = 10;

                    Oscilloscope.getCh1USBdataForTheGainSettings();
                    Oscilloscope.getCh2USBdataForTheGainSettings();

                    Oscilloscope.changeGainsAndCalibrate();
                }

                //reset the memory size to maximum
                USBDevice.doMemorySizeTransfer();

                // With arbGen true, bits 7 to 4 of the second word MSB are all written false and
                // setScope sends them. getSignal writes the same pattern when it returns to
                // arbitrary mode.
                arbGen = true;

                USBDevice.getSecondWordByteMSB(7, !arbGen);
                USBDevice.getSecondWordByteMSB(6, !arbGen);
                USBDevice.getSecondWordByteMSB(5, !arbGen);
                USBDevice.getSecondWordByteMSB(4, !arbGen);

                USBDevice.setScope();

                //invalidate data
                dataHasBeenCollected = false;

                //resets progress bar
                labelProgressBar.Content = "";
                labelSignalFrequencyTitle.Content = "";

                //resets the number of lines to zero
                numberOfLines = 0;

                //emptying the screen
                removeLines();

                //resets this value after every sweep
                previousPhaseDifference = 0;

                // Index 10 is the normal reset value; the TDR mode overrides it with 7 on both
                // channels before the gains are sent.
                Oscilloscope.ch1VDivIndex = 10;
                Oscilloscope.ch2VDivIndex = 10;

                if (Menu.TDR)
                {
                    Oscilloscope.ch1VDivIndex = 7;
                    Oscilloscope.ch2VDivIndex = 7;
                }

                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();

                Oscilloscope.changeGainsAndCalibrate();

                // set-up the wait
                myDispatcherTimer.Stop();
                // Removing the Each_Tick handler and clearing eackTickTimerIsBuilt belong
                // together. getSignal attaches the handler only while the flag is false, so the
                // next sweep attaches exactly one handler instead of stacking another.
                myDispatcherTimer.Tick -= new EventHandler(Each_Tick);
                eackTickTimerIsBuilt = false;
                graphIscomplete = true;
                stopPlotting = false;
                screenRefreshIsTakingPlace = false;
                savedGain = null;

                setTheOutputOfTheGeneratorTo0();

                labelOverloadUnderloadGainOrImpedance.Content = "";
                labelOverloadUnderloadPhase.Content = "";

                enableControls();

                waitFortheSignalToSettle = true;

                buttonStopSweep.Background = paint.getBrush();
                buttonStopSweep.Content = "Pause";

                // The memory size is set to one less than arbDataSize before getSine, which fills
                // exactly hardwareMemorySize samples with a full period. updateArbpoints then
                // uploads all arbDataSize entries, so the last entry keeps whatever it held
                // before.
                ArbitraryGenerator.hardwareMemorySize = arbSignalPlot.arbDataSize - 1;

                getSine();
                updateArbpoints();

                // A full garbage collection is forced after the plot lines have been removed.
                GC.Collect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Packs stimulatingSignal into the generator's byte layout and sends it. If one-packet
        /// transfer is active, it switches to the memory-size transfer for the upload and restores
        /// one-packet mode afterwards through resetToOnePacketdataTransfer. Bit 7 of the first word
        /// LSB is cleared and sent by setScope before the samples go out.
        /// </summary>
        public static void updateArbpoints()
        {
            //reset the timeout to one packet data transfer
            if (USBDevice.onePacketTransfer)
            {
                USBDevice.doMemorySizeTransfer();
                USBDevice.resetToOnePacketdataTransfer = true;
            }
            //disable trigger generator stopping
            bool generatorStopperDelay = false;
            // The false bit only takes effect with the setScope call that follows it.
            USBDevice.getFirstWordByteLSB(7, generatorStopperDelay);

            //following setScope sets the trigger generator stopping
            USBDevice.setScope();

            //for data recording
            signalsForDemo.arbMemorySize = ArbitraryGenerator.hardwareMemorySize;

            // Each sample takes two bytes starting at dataOut[2], which leaves dataOut[0] and
            // dataOut[1] for the header. Sample i goes to dataOut[2*i+2] (low byte) and
            // dataOut[2*i+3] (high byte).
            int bit6;
            int bit5_4;

            //form the 16 bit data
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                // The high byte holds the sample shifted right by 6. The low byte gets bits 5 to 2
                // in its upper nibble. The subtraction leaves those bits minus 48 times (sample >>
                // 6), and after the shift by 4 that extra term is a multiple of 256, which the
                // default unchecked byte cast drops. Example: sample 100 gives high byte 1, and 25
                // - 64 = -39, which shifts to -624 and casts to 144 (0x90). Bits 1 and 0 are not
                // sent.
                bit6 = stimulatingSignal[i] >> 6;
                USBDevice.dataOut[2 * i + 3] = (byte)bit6;
                bit5_4 = (stimulatingSignal[i] / 4) - (64 * (stimulatingSignal[i] >> 6));
                bit5_4 = bit5_4 << 4;
                USBDevice.dataOut[2 * i + 2] = (byte)bit5_4;
            }

            //mark the sample two before the end of the memory
            for (int j = 0; j < arbSignalPlot.arbDataSize; j++)
            {
                // The low nibble of every low byte is zero after packing, so adding 4 sets bit 2
                // as a flag without touching sample bits. Only index hardwareMemorySize - 2 gets
                // it, and no entry does if that index lies outside 0 to arbDataSize - 1.
                if (j == ArbitraryGenerator.hardwareMemorySize - 2)
                {
                    USBDevice.dataOut[2 * j + 2] = (byte)(USBDevice.dataOut[2 * j + 2] + 4); ;
                }
            }

            // Header value 6 is written into dataOut[1] before send; dataOut[0] keeps whatever
            // value it already had.
            USBDevice.dataOut[1] = 6;

            USBDevice.send();

            // The flag was set above only when one-packet mode was active, so this restores that
            // mode and clears the flag for the next upload.
            if (USBDevice.resetToOnePacketdataTransfer)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }
        }

        //send the signal frequency to the signal generator
        public static void sendfreq(double value)
        {
            // dac_ck is set only for values strictly between
            // samplingFrequencyUpperThresholdForHavingEnoughASetUpTime and 9e7, and reload only
            // below the lower threshold. Both start false, so a value between the two thresholds
            // sends both bits false.
            bool dac_ck = false;
            bool reload = false;

            if (ArbitraryGenerator.samplingFrequencyUpperThresholdForHavingEnoughASetUpTime < value
                && value < 9e7)
            {
                dac_ck = true;
            }

            if (value < ArbitraryGenerator.samplingFrequencyLowerThresholdForHavingEnoughASetUpTime)
            {
                reload = true;
            }

            // The tuning word goes out first in its own transfer; the two bits of the first word
            // LSB follow.
            updateTheDDSFrequency(value);

            USBDevice.getFirstWordByteLSB(1, dac_ck);
            USBDevice.getFirstWordByteLSB(0, reload);

            // setScope runs only when either bit differs from the value last recorded, by this
            // method or by findSamplingRate, so repeated calls in the same range do not resend the
            // register.
            if (previousrecylePointClockPolarity != reload || previousreDacCkPolarity != dac_ck)
            {
                USBDevice.setScope();
            }

            // The recorded values are updated on every call, whether or not setScope ran.
            previousrecylePointClockPolarity = reload;
            previousreDacCkPolarity = dac_ck;
        }

        //arb generator: set the DDS frequency
        private static void updateTheDDSFrequency(double value)
        {
            // Scales the requested value by 2^32 / 4.8e8 into the tuning word and sends it behind
            // header bytes 4 and 3. Example: value 1e6 gives 4294967296 × 1e6 / 4.8e8 ≈ 8947848.5,
            // which the int cast truncates to 8947848.
            double ddsControlWordD = 1;

            ddsControlWordD = (Math.Pow(2, 32) * value / 4.8e8);
            USBDevice.dataOut[1] = 3;
            USBDevice.dataOut[0] = 4;
            USBDevice.putTuningWord((int)ddsControlWordD);
            USBDevice.send();
        }

        public static void getSine()
        {
            // Fills indices 0 to hardwareMemorySize - 1 with exactly one sine period around
            // digitalHalfScale, with amplitude digitalPeak; the int cast truncates toward zero.
            // Example: with size 4, phases 0, π/2, π and 3π/2 give about half, half + peak, half
            // and half - peak. The size must be set first, by clearScreen or findSamplingRate,
            // because the phase step is 2π divided by it.
            double increment = 2 * Math.PI / ArbitraryGenerator.hardwareMemorySize;

            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                stimulatingSignal[i] = (int)((ArbitraryGenerator.digitalPeak * Math.Sin(increment * i)) + ArbitraryGenerator.digitalHalfScale);
            }
        }

        /// <summary>
        /// Prepares the generator for the current signalFrequency. In the impedance modes it first
        /// takes the peak-to-peak amplitude from the break tables. It then either sends the
        /// frequency straight to sendfreq above arbFrequencyLimit or sets up sampled arbitrary
        /// playback below it. It ends by passing amplitude and offset, both in millivolts, to
        /// getAmplitudeAndOffsetOfTheSignal.
        /// </summary>
        private void getSignal()
        {
            //getting the impedance measurement signal for a break point

            if (defineSignal)
            {
                // A 50-ohm input doubles the table amplitude, and × 1000 turns the table's volts
                // into millivolts, while the box shows the table value itself. Example:
                // breakAmplitude 0.5 with 50 ohms stores 1000 mV and the box reads 0.50.
                int maximumImpedance = 1;
                if (inputImpedanceIs50) maximumImpedance = 2;

                peakToPeakAmplitude = maximumImpedance * 1000 * breakAmplitude[step];
                TextBoxSweepAmplitude.Text = string.Format("{0:0.00}", breakAmplitude[step]);
            }
            //Finding the matching signal in the break table
            else if (defineAmplitude)
            {
                // signalIndex starts at 0. A frequency above every breakFrequency entry therefore
                // uses the first break amplitude, the same as a frequency at or below the first
                // entry.
                int signalIndex = 0;

                int maximumImpedance = 1;
                if (inputImpedanceIs50) maximumImpedance = 2;

                // The loop takes the first entry, in array order, that is at or above
                // signalFrequency.
                for (int i = 0; i < breakFrequency.Length; i++)
                {
                    if (breakFrequency[i] >= ArbitraryGenerator.signalFrequency)
                    {
                        signalIndex = i;
                        break;
                    }
                }

                //applying the break amplitude 
                peakToPeakAmplitude = maximumImpedance * 1000 * breakAmplitude[signalIndex];
                TextBoxSweepAmplitude.Text = string.Format("{0:0.00}", breakAmplitude[signalIndex]);
            }

            // Above arbFrequencyLimit the sample memory is not used. When leaving arbitrary mode,
            // the memory is filled with zeros and uploaded and arbGen is cleared. Bit 7 is then
            // written true and bits 6 to 4 false before sendfreq sets the signal frequency
            // directly.
            if (ArbitraryGenerator.signalFrequency > ArbitraryGenerator.arbFrequencyLimit)
            {
                if (arbGen)
                {
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        stimulatingSignal[i] = 0;
                    }

                    updateArbpoints();

                    arbGen = false;

                    USBDevice.getSecondWordByteMSB(7, !arbGen);
                    USBDevice.getSecondWordByteMSB(6, arbGen);
                    USBDevice.getSecondWordByteMSB(5, arbGen);
                    USBDevice.getSecondWordByteMSB(4, arbGen);
                    USBDevice.setScope();
                }

                sendfreq(ArbitraryGenerator.signalFrequency);
            }

            //arbitrary generator range
            else
            {
                // Returning to arbitrary mode writes bits 7 to 4 all false, the same pattern
                // clearScreen uses, and sets DC gain register bit 3 true and bit 6 false. These
                // writes happen only on a change of mode, which arbGen tracks.
                if (!arbGen)
                {
                    arbGen = true;

                    USBDevice.getSecondWordByteMSB(7, !arbGen);
                    USBDevice.getSecondWordByteMSB(6, !arbGen);
                    USBDevice.getSecondWordByteMSB(5, !arbGen);
                    USBDevice.getSecondWordByteMSB(4, !arbGen);

                    USBDevice.setScope();

                    USBDevice.getDCGainregister(3, arbGen);
                    USBDevice.getDCGainregister(6, !arbGen);
                    USBDevice.setDCGains();
                }

                //This is the limit for hardware based trigger timing in the signal generator.
                if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
                {
                    // Below hardbasedTimingFrequencyThresold, sampleClock is enabled and
                    // findSamplingRate keeps a fixed memory length. No new sine is generated or
                    // uploaded in this branch.
                    sampleClock.Enabled = true;
                    findSamplingRate();
                }
                else
                {
                    // Above the threshold the dispatcher timer is built once per sweep. The
                    // sampling rate, sine and upload then run on every call, in that order:
                    // findSamplingRate sets hardwareMemorySize, getSine uses it as the period
                    // length, and updateArbpoints sends the result.
                    sampleClock.Enabled = false;

                    //it is important to have eackTickTimerIsBuilt check here. 
                    if (!eackTickTimerIsBuilt)
                    {
                        // Without this flag, every call would add another Each_Tick subscription
                        // to the same timer, and each tick would run the handler once per
                        // subscription. clearScreen removes the handler and clears the flag.
                        sampleClock.Enabled = false;

                        //reset the memory size to maximum
                        if (USBDevice.onePacketTransfer)
                        {
                            USBDevice.doMemorySizeTransfer();
                        }

                        //DispatcherTimer setup
                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)dwellTime);
                        // The interval set above comes from dwellTime in whole milliseconds, which
                        // getDwelltime limits to 1 to 10000.
                        myDispatcherTimer.Tick += new EventHandler(Each_Tick);

                        //Start the timer
                        myDispatcherTimer.Start();
                        eackTickTimerIsBuilt = true;
                        // When the timer is first built, the mode bits are resent in the same
                        // all-false pattern.
                        arbGen = true;

                        USBDevice.getSecondWordByteMSB(7, !arbGen);
                        USBDevice.getSecondWordByteMSB(6, !arbGen);
                        USBDevice.getSecondWordByteMSB(5, !arbGen);
                        USBDevice.getSecondWordByteMSB(4, !arbGen);

                        USBDevice.setScope();
                    }

                    findSamplingRate();

                    getSine();

                    updateArbpoints();
                }
            }

            // Both values are in millivolts here, set by getAmplitude, getOffset or the break
            // tables above.
            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);
        }

        /// <summary>
        /// Sets how the stored period is clocked out. Below hardbasedTimingFrequencyThresold the
        /// memory length stays at arbDataSize - 1 and only the clock follows the frequency. Above
        /// it, the number of samples per period is chosen so that the rate stays near
        /// defaultSamplingFrequency.
        /// </summary>
        public static void findSamplingRate()
        {
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                // In this range bits 7 to 4 of the second word MSB are written false, true, true,
                // false. Bits 1 and 0 of the first word LSB get false and true.
                USBDevice.getSecondWordByteMSB(7, false);
                USBDevice.getSecondWordByteMSB(6, true);
                USBDevice.getSecondWordByteMSB(5, true);
                USBDevice.getSecondWordByteMSB(4, false);

                USBDevice.setScope();
                //sending the DDS clock and the reload point clock to the signal generator
                bool dac_ck = false; bool reload = true;

                USBDevice.getFirstWordByteLSB(1, dac_ck);
                USBDevice.getFirstWordByteLSB(0, reload);

                // As in sendfreq, setScope runs a second time only if either clock bit changed
                // since it was last recorded.
                if (previousrecylePointClockPolarity != reload || previousreDacCkPolarity != dac_ck)
                {
                    USBDevice.setScope();
                }

                // The old arbSamplingFreq is kept in previousEditedSignalSamplingrate before the
                // new one is computed below.
                arbSignalPlot.previousEditedSignalSamplingrate = ArbitraryGenerator.arbSamplingFreq;
                previousrecylePointClockPolarity = reload;
                previousreDacCkPolarity = dac_ck;

                // This local does not change ArbitraryGenerator.hardwareMemorySize. Example: with
                // arbDataSize 4096 and 10 Hz, the rate is 4095 × 10 = 40950 samples per second,
                // and updateTheDDSFrequency receives 64 times that, 2620800.
                int hardwareMemorySize = arbSignalPlot.arbDataSize - 1;

                ArbitraryGenerator.arbSamplingFreq = (hardwareMemorySize * ArbitraryGenerator.signalFrequency);

                double ddsControlWord = (64 * ArbitraryGenerator.arbSamplingFreq);
                updateTheDDSFrequency(ddsControlWord);
            }
            else
            {
                // resolution is the number of samples in one period, rounded so that a whole
                // number of samples fits. Example: if defaultSamplingFrequency / signalFrequency
                // were 2500.4, then 2500 samples are used and the rate becomes 2500 ×
                // signalFrequency, slightly off the default.
                double resolutionFull = ArbitraryGenerator.defaultSamplingFrequency;
                long resolution = (long)Math.Round((resolutionFull / ArbitraryGenerator.signalFrequency));

                //resolution can not exceed the digital limit
                if (resolution >= arbSignalPlot.arbDataSize)
                {
                    // A low frequency would need more samples than the memory holds. The count is
                    // therefore capped at arbDataSize - 1, and the rate falls to that count times
                    // the frequency.
                    int hardwareMemorySize = arbSignalPlot.arbDataSize - 1;
                    resolution = hardwareMemorySize;
                }

                ArbitraryGenerator.hardwareMemorySize = (int)resolution;
                ArbitraryGenerator.arbSamplingFreq = ArbitraryGenerator.hardwareMemorySize * ArbitraryGenerator.signalFrequency;

                // The sampling rate, not the signal frequency, goes to sendfreq, which also sets
                // the dac_ck and reload bits from it.
                sendfreq(ArbitraryGenerator.arbSamplingFreq);
            }
        }

        /// <summary>
        /// Reads the amplitude box in volts and stores millivolts in peakToPeakAmplitude when the
        /// value lies within minSweepAmp to maxSweepAmp, with the maximum lowered to 3 V on a
        /// 50-ohm input. An empty box or a lone "." is skipped with no message, leaving the
        /// amplitude and fault unchanged. These validators only ever set fault; none of them clears
        /// it.
        /// </summary>
        private void getAmplitude()
        {
            double maxAmp = maxSweepAmp;
            double minAmp = minSweepAmp;

            if (inputImpedanceIs50) maxAmp = 3;

            if (TextBoxSweepAmplitude.Text != "" && TextBoxSweepAmplitude.Text != ".")
            {
                string message = "\"" + TextBoxSweepAmplitude.Text + "\"  is not a valid entry. Please enter a value between "
                               + System.Convert.ToString(minAmp) + " V and " + System.Convert.ToString(maxAmp) + " V.";
                try
                {
                    double entry = System.Convert.ToDouble(TextBoxSweepAmplitude.Text);

                    if ((entry <= maxAmp) && (entry >= minAmp))
                    {
                        peakToPeakAmplitude = 1000 * entry;
                    }
                    else
                    {
                        fault = true;
                        MessageBox.Show(message, Title);
                    }
                }
                catch
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
        }

        /// <summary>
        /// Accepts -1 to 1 V, or -0.5 to 0.5 V on a 50-ohm input, and stores millivolts in offset;
        /// for example, -0.25 stores -250. Unlike getAmplitude, an empty box is not skipped: it
        /// fails the parse and sets fault.
        /// </summary>
        private void getOffset()
        {
            double maxOffset = 1; double minOffset = -1;
            if (inputImpedanceIs50) { maxOffset = 0.5; minOffset = -0.5;}

            string message = "\"" + TextBoxSweepOffset.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minOffset) + " V and " + System.Convert.ToString(maxOffset) + " V.";

            try
            {
                double entry = System.Convert.ToDouble(TextBoxSweepOffset.Text);

                if ((entry <= maxOffset) && (entry >= minOffset))//1V offset
                {
                    offset = 1000 * entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// The bounds depend on linearSweep: a log sweep takes a percentage from 0.01 to 10, and a
        /// linear sweep a point count from 1 to 10000, with the message rebuilt for that case.
        /// sweepResolution keeps the raw entry in either unit, so linearSweep must be set before
        /// this runs.
        /// </summary>
        private void getResolution()
        {
            double maxResolution = 10.0; double minResolution = 0.01;//for log sweep resolution percenatge
            string message = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minResolution) + " % and " + System.Convert.ToString(maxResolution) + " %.";

            if (linearSweep) { maxResolution = 10000; minResolution = 1; message = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between "
  + System.Convert.ToString(minResolution) + " and " + System.Convert.ToString(maxResolution) + " ."; }//for linear sweep resoultion in points
            try
            {
                double entry = System.Convert.ToDouble(TextBoxSweepResolution.Text);

                if ((entry <= maxResolution) && (entry >= minResolution))
                {
                    sweepResolution = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// The start frequency in hertz is the box value times startFrequencyMultiplier. It must
        /// lie from minFrequency up to the stop frequency less minFrequency, so at least
        /// minFrequency separates start and stop. The upper bound is refreshed from the stop box
        /// when that box, scaled, lies within 2 × minFrequency to maxFrequency; otherwise the
        /// stored stopFrequency sets it.
        /// </summary>
        private void getStartFrequency()
        {
            double lowestFrequency = minFrequency;
            double groundFrequencyLimit = stopFrequency - minFrequency;//this for groundfrequencyLimit
            string message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(lowestFrequency) + " and " + System.Convert.ToString(groundFrequencyLimit) + " Hz.";

            try
            {
                //Below code is purly for updateing the groundFrequencyLimit on the fly
                double entry2 = System.Convert.ToDouble(TextBoxStopFreq.Text);

                // Example: a stop box of "10" with multiplier 1000 is 10000 Hz, so the start may
                // be at most 10000 - minFrequency. If the stop box cannot be parsed, the exception
                // skips the start check and the start is reported invalid.
                entry2 *= stopFrequencyMultiplier;

                if ((entry2 <= maxFrequency) && (entry2 >= (2 * minFrequency)))
                {
                    groundFrequencyLimit = (entry2 - minFrequency);
                }

                //The actual code Start
                double entry = System.Convert.ToDouble(TextBoxStartFreq.Text);

                entry *= startFrequencyMultiplier;

                if ((entry <= groundFrequencyLimit) && (entry >= lowestFrequency))
                {
                    startingFrequency = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// The stop value in hertz must lie from the start frequency plus minFrequency up to
        /// maxFrequency. The lower bound comes from the start box when its scaled value is at least
        /// minFrequency, and from the stored startingFrequency otherwise. A start box that fails to
        /// parse jumps to the catch, and the stop entry is reported invalid.
        /// </summary>
        private void getStopFrequency()
        {
            double upperFrequencyLimit = maxFrequency;
            double lowerFrequencyLimit = startingFrequency + minFrequency;
            string message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(lowerFrequencyLimit) + " and " + System.Convert.ToString(upperFrequencyLimit) + " Hz.";
            try
            {
                //Below code is purly for updateing the lowerFrequencyLimit on the fly
                double entry2 = System.Convert.ToDouble(TextBoxStartFreq.Text);

                entry2 *= startFrequencyMultiplier;

                if ((entry2 >= minFrequency))
                {
                    lowerFrequencyLimit = (entry2 + minFrequency);
                }

                //Below code is tge actual code.
                double entry = System.Convert.ToDouble(TextBoxStopFreq.Text);

                entry *= stopFrequencyMultiplier;

                if ((entry <= upperFrequencyLimit) && (entry >= lowerFrequencyLimit))
                {
                    stopFrequency = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// Accepts 1 to 10000 ms into dwellTime, which getSignal later uses as the timer interval
        /// in whole milliseconds.
        /// </summary>
        private void getDwelltime()
        {
            double maxTime = 10000;double minTime = 1;
            string message = "\"" + TextBoxIntegrationTime.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minTime) + " ms and " + System.Convert.ToString(maxTime) + " ms.";
            try
            {
                double entry = System.Convert.ToDouble(TextBoxIntegrationTime.Text);

                if ((entry <= maxTime) && (entry >= minTime))
                {
                    dwellTime = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// Accepts 1 to 2000 ppm into measurementResolution.
        /// </summary>
        private void getFFTResolution()
        {
            double maxResolution = 2000; double minResolution = 1;
            string message = "\"" + TextBoxMeasuremntResolution.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minResolution) + " ppm and " + System.Convert.ToString(maxResolution) + " ppm.";
            try
            {
                double entry = System.Convert.ToDouble(TextBoxMeasuremntResolution.Text);

                if ((entry <= maxResolution) && (entry >= minResolution))
                {
                    measurementResolution = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        /// <summary>
        /// Accepts 1 to 50000 ohms into senseResistor; the limit variables reuse the resolution
        /// names.
        /// </summary>
        private void getSenseResistor()
        {
            double maxResolution = 50000; double minResolution = 1;
            string message = "\"" + TextBoxSenseResistor.Text + "\"  is not a valid entry. Please enter a value between "
                             + System.Convert.ToString(minResolution) + " Ohms and " + System.Convert.ToString(maxResolution) + " Ohms.";
            try
            {
                double entry = System.Convert.ToDouble(TextBoxSenseResistor.Text);

                if ((entry <= maxResolution) && (entry >= minResolution))
                {
                    senseResistor = entry;
                }
                else
                {
                    fault = true;
                    MessageBox.Show(message, Title);
                }
            }
            catch
            {
                fault = true;
                MessageBox.Show(message, Title);
            }
        }

        private void buttonLinearSweep_Click(object sender, RoutedEventArgs e)
        {
            getLinearSweep();
        }

        /// <summary>
        /// Resets the screen and rebuilds a linear sweep. linearSweep is set before clearScreen,
        /// and start and stop are validated before getGridLines and getSetUp run.
        /// </summary>
        private void getLinearSweep()
        {
            int resolution = 100;
            //not displayed, assigned. this resolution most match with horizontal gridline.  
            TextBoxSweepResolution.Text = System.Convert.ToString(resolution);

            linearSweep = true;

            clearScreen();

            getStartFrequency();
            getStopFrequency();
            getGridLines();//resolution is used
            getSetUp();
        }

        private void buttonLogSweep_Click(object sender, RoutedEventArgs e)
        {
            getLogSweep();
        }

        /// <summary>
        /// Log counterpart of getLinearSweep: the resolution box gets 1, in the percentage unit
        /// that log sweeps use, and linearSweep is cleared before the same reset sequence.
        /// </summary>
        private void getLogSweep()
        {
            double resolution = 1;

            TextBoxSweepResolution.Text = System.Convert.ToString(resolution);
            linearSweep = false;

            clearScreen();

            getStartFrequency();
            getStopFrequency();

            getGridLines();

            getSetUp();
        }

        private void buttonVerticalLogScale_Click(object sender, RoutedEventArgs e)
        {
            // Switches the gain axis to log with its default range and bottom. The top scale is
            // set to 10 directly rather than to bottom + range.
            gainRange = defaultGainRangeLog;
            gainPlotBottom = gainPlotBottomScaleLog;
            gainPlotTopScale = 10;
            linearVerticalScale = false;
            clearScreen();
            getStartFrequency();
            getStopFrequency();

            getGridLines();

            getSetUp();
        }

        private void buttonLinearScale_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the linear gain axis; the top scale is set to 2 directly before the same
            // reset sequence.
            gainRange = defaultGainRangeLinear;
            gainPlotBottom = gainPlotBottomScaleLinear;
            gainPlotTopScale = 2;
            linearVerticalScale = true;

            clearScreen();
            getStartFrequency();
            getStopFrequency();

            getGridLines();

            getSetUp();
        }

        private void buttonSweepPercent_Click(object sender, RoutedEventArgs e)
        {
            getLogSweep();
        }

        private void buttonSweepSteps_Click(object sender, RoutedEventArgs e)
        {
            getLinearSweep();
        }

        /// <summary>
        /// Moves the gain or impedance window, but only while loop is false and a single plot is
        /// shown. On the linear gain scale the range doubles, capped at 512, with the bottom
        /// anchored at 0 and the top capped at maxlinearGainRange. Elsewhere the window slides down
        /// by a tenth of its range, with the bottom clamped and the range unchanged.
        /// </summary>
        private void increaseGainOffset_Click(object sender, RoutedEventArgs e)
        {
            if (loop == false)
            {
                if (numberOfPlots == 1)
                {
                    if (!ImpedanceIsBeingMeasured)
                    {
                        if (linearVerticalScale)
                        {
                            gainRange = gainRange * 2.0;
                            if (gainRange > 512) gainRange = 512;
                            gainPlotBottom = 0;
                            gainPlotTopScale = gainPlotBottom + gainRange;
                            if (gainPlotTopScale > maxlinearGainRange) gainPlotTopScale = maxlinearGainRange;
                        }
                        else
                        {
                            // Example: bottom -40 and range 80 give a new bottom of -48 and a top
                            // of 32.
                            gainPlotBottom = gainPlotBottom - gainRange / 10.0;

                            if (gainPlotBottom < gainPlotBottomLimit) gainPlotBottom = gainPlotBottomLimit;

                            gainPlotTopScale = gainPlotBottom + gainRange;
                        }
                    }
                    else
                    {
                        // Resistance, capacitance and inductance are handled independently, so
                        // every selected quantity moves by a tenth of its own range.
                        if (resistance == true)
                        {
                            resistancePlotBottomScale = resistancePlotBottomScale - (resistanceRange / 10.0);

                            if (resistancePlotBottomScale < resistancePlotBottomLimit)
                            {
                                resistancePlotBottomScale = resistancePlotBottomLimit;
                            }

                            resistancePlotTopScale = resistancePlotBottomScale + resistanceRange;
                        }

                        if (capacitance == true)
                        {
                            capacitancePlotBottomScale = capacitancePlotBottomScale - (capacitanceRange / 10.0);

                            if (capacitancePlotBottomScale < capacitancePlotBottomLimit)
                            {
                                capacitancePlotBottomScale = capacitancePlotBottomLimit;
                            }

                            capacitancePlotTopScale = capacitancePlotBottomScale + (capacitanceRange);
                        }

                        if (inductance == true)
                        {
                            inductancePlotBottomScale = inductancePlotBottomScale - (inductanceRange / 10.0);

                            if (inductancePlotBottomScale < inductancePlotBottomLimit)
                            {
                                inductancePlotBottomScale = inductancePlotBottomLimit;
                            }

                            inductancePlotTopScale = inductancePlotBottomScale + (inductanceRange);
                        }
                    }

                    // screenRefreshIsTakingPlace is raised before the redraw. The plot is redrawn
                    // only after a sweep has completed; otherwise only the grid changes.
                    screenRefreshIsTakingPlace = true;

                    getGridLines();
                    if (graphIscomplete) refreshTheGainOrImpedanceAndPhasePlot();
                }
            }
        }

        /// <summary>
        /// Opposite of increaseGainOffset. On the linear scale the range halves, with a floor of
        /// minlinearGainRange. On the log scale and for impedance the window slides up by a tenth,
        /// with the bottom clamped at the top limit. Example: bottom -40 and range 80 give a bottom
        /// of -32 and a top of 48.
        /// </summary>
        private void reduceGainOffset_Click(object sender, RoutedEventArgs e)
        {
            if (loop == false)
            {
                if (numberOfPlots == 1)
                {
                    if (!ImpedanceIsBeingMeasured)
                    {
                        if (linearVerticalScale)
                        {
                            gainRange = gainRange / 2.0;
                            if (gainRange < minlinearGainRange) gainRange = minlinearGainRange;
                            gainPlotBottom = 0;
                            gainPlotTopScale = gainPlotBottom + gainRange;
                        }
                        else
                        {
                            gainPlotBottom = gainPlotBottom + gainRange / 10.0;

                            if (gainPlotBottom > gainPlotTopLimit) gainPlotBottom = gainPlotTopLimit;

                            gainPlotTopScale = gainPlotBottom + gainRange;
                        }
                    }
                    else
                    {
                        if (resistance == true)
                        {
                            resistancePlotBottomScale = resistancePlotBottomScale + (resistanceRange / 10.0);

                            if (resistancePlotBottomScale > resistancePlotTopLimit)
                            {
                                resistancePlotBottomScale = resistancePlotTopLimit;
                            }

                            resistancePlotTopScale = resistancePlotBottomScale + resistanceRange;
                        }

                        if (capacitance == true)
                        {
                            capacitancePlotBottomScale = capacitancePlotBottomScale + (capacitanceRange / 10.0);

                            if (capacitancePlotBottomScale > capacitancePlotTopLimit)
                            {
                                capacitancePlotBottomScale = capacitancePlotTopLimit;
                            }

                            capacitancePlotTopScale = capacitancePlotBottomScale + ((capacitanceRange));
                        }

                        if (inductance == true)
                        {
                            inductancePlotBottomScale = inductancePlotBottomScale + (inductanceRange / 10.0);

                            if (inductancePlotBottomScale > inductancePlotTopLimit)
                            {
                                inductancePlotBottomScale = inductancePlotTopLimit;
                            }

                            inductancePlotTopScale = inductancePlotBottomScale + ((inductanceRange));
                        }
                    }

                    screenRefreshIsTakingPlace = true;

                    getGridLines();
                    if (graphIscomplete) refreshTheGainOrImpedanceAndPhasePlot();
                }
            }
        }

        /// <summary>
        /// Slides the phase window down by a tenth of phaseRange. If the bottom reaches
        /// phasePlotBottomLimit, the range also returns to defaultPhaseRange. Example: range 360
        /// moves the bottom down by 36.
        /// </summary>
        private void increasePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            if (loop == false)
            {
                if (numberOfPlots == 1)
                {
                    phasePlotBottomScale = phasePlotBottomScale - phaseRange / 10.0;

                    if (phasePlotBottomScale < phasePlotBottomLimit)
                    {
                        phasePlotBottomScale = phasePlotBottomLimit; phaseRange = defaultPhaseRange;
                    }

                    phasePlotTopScale = phasePlotBottomScale + phaseRange;

                    screenRefreshIsTakingPlace = true;

                    getGridLines();
                    if (graphIscomplete) refreshTheGainOrImpedanceAndPhasePlot();
                }
            }
        }

        /// <summary>
        /// Slides the phase window up by a tenth of phaseRange. The limit check reads
        /// phasePlotTopScale as the previous adjustment left it, before it is recomputed below.
        /// When that value exceeds phasePlotTopLimit, the window snaps back to the bottom limit
        /// with the default range.
        /// </summary>
        private void reducePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            if (loop == false)
            {
                if (numberOfPlots == 1)
                {
                    phasePlotBottomScale = phasePlotBottomScale + phaseRange / 10.0;

                    if (phasePlotTopScale > phasePlotTopLimit)
                    {
                        phasePlotBottomScale = phasePlotBottomLimit;
                        phaseRange = defaultPhaseRange;
                    }

                    phasePlotTopScale = phasePlotBottomScale + phaseRange;

                    screenRefreshIsTakingPlace = true;

                    getGridLines();
                    if (graphIscomplete) refreshTheGainOrImpedanceAndPhasePlot();
                }
            }
        }

        //Grid buttons
        private void buttonCh1IsRef_Click(object sender, RoutedEventArgs e)
        {
            // Each reference button sets exactly one of the three reference flags and reruns
            // getSetUp to apply it.
            ch1IsReference = true;
            ch2IsReference = false;
            internalIsRefrence = false;
            getSetUp();
        }

        private void buttonCh2IsRef_Click(object sender, RoutedEventArgs e)
        {
            ch1IsReference = false;
            ch2IsReference = true;
            internalIsRefrence = false;
            getSetUp();
        }

        private void buttonInternalIsRef_Click(object sender, RoutedEventArgs e)
        {
            ch1IsReference = false;
            ch2IsReference = false;
            internalIsRefrence = true;
            getSetUp();
        }

        /// <summary>
        /// Steps the stop unit by a factor of 1000 while keeping the frequency in hertz: the box is
        /// read in the old unit, the multiplier is stepped, and the box is rewritten in the new
        /// unit and revalidated. Past 1e6 the multiplier wraps to 1e-6 and is raised by 1000 until
        /// it is no longer below minFrequency. Example: 250 in Hz becomes 0.25 in KHz.
        /// </summary>
        private void buttonStopFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            string message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry.";
            double entry = 1;

            try
            {
                double entry2 = System.Convert.ToDouble(TextBoxStopFreq.Text);

                entry = (entry2 * stopFrequencyMultiplier);
            }
            catch
            {
                // If the box cannot be parsed, entry stays 1, so after the message the box ends up
                // holding 1 Hz in the new unit.
                fault = true; MessageBox.Show(message, Title);
            }

            // The label starts at "uHz", and each threshold the multiplier exceeds overwrites it
            // with a larger unit.
            buttonStopFrequencyUnit.Content = "uHz";

            stopFrequencyMultiplier = stopFrequencyMultiplier * 1000;

            if (stopFrequencyMultiplier > 1e+06)
            {
                stopFrequencyMultiplier = 1e-6;
            }

            while (stopFrequencyMultiplier < minFrequency)
            {
                stopFrequencyMultiplier = stopFrequencyMultiplier * 1000;
            }

            if (stopFrequencyMultiplier > 1e-06) { buttonStopFrequencyUnit.Content = "mHz"; }
            if (stopFrequencyMultiplier > 1e-03) { buttonStopFrequencyUnit.Content = "Hz"; }
            if (stopFrequencyMultiplier > 1e0) { buttonStopFrequencyUnit.Content = "KHz"; }
            if (stopFrequencyMultiplier > 1e3) { buttonStopFrequencyUnit.Content = "MHz"; }

            TextBoxStopFreq.Text = System.Convert.ToString(entry / stopFrequencyMultiplier);

            getStopFrequency();
        }

        /// <summary>
        /// Same unit cycle as the stop button, applied to the start box and
        /// startFrequencyMultiplier and ending with getStartFrequency.
        /// </summary>
        private void buttonStartFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            string message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry.";
            double entry = 1;

            try
            {
                double entry2 = System.Convert.ToDouble(TextBoxStartFreq.Text);

                entry = (entry2 * startFrequencyMultiplier);
            }
            catch
            {
                fault = true; MessageBox.Show(message, Title);
            }

            buttonStartFrequencyUnit.Content = "uHz";

            startFrequencyMultiplier = startFrequencyMultiplier * 1000;

            if (startFrequencyMultiplier > 1e+06)
            {
                startFrequencyMultiplier = 1e-6;
            }

            while (startFrequencyMultiplier < minFrequency)
            {
                startFrequencyMultiplier = startFrequencyMultiplier * 1000;
            }

            if (startFrequencyMultiplier > 1e-06) { buttonStartFrequencyUnit.Content = "mHz"; }
            if (startFrequencyMultiplier > 1e-03) { buttonStartFrequencyUnit.Content = "Hz"; }
            if (startFrequencyMultiplier > 1e0) { buttonStartFrequencyUnit.Content = "KHz"; }
            if (startFrequencyMultiplier > 1e3) { buttonStartFrequencyUnit.Content = "MHz"; }

            TextBoxStartFreq.Text = System.Convert.ToString(entry / startFrequencyMultiplier);

            getStartFrequency();
        }

        private void buttonDC_Click(object sender, RoutedEventArgs e)
        {
            // Only the coupling flag changes here; getSetUp applies it.
            DCCoupled = true;
            getSetUp();
        }

        private void buttonAC_Click(object sender, RoutedEventArgs e)
        {
            DCCoupled = false;
            getSetUp();
        }

        //delete buttons

        private void removeGain_Click(object sender, RoutedEventArgs e)
        {
            // The conditional is a plain toggle; the plot is redrawn with the new visibility right
            // after getSetUp.
            removeGainFromThePlot = removeGainFromThePlot == false ? true : false;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void removePhase_Click(object sender, RoutedEventArgs e)
        {
            removePhaseFromThePlot = removePhaseFromThePlot == false ? true : false;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void removeNoisePhase_Click(object sender, RoutedEventArgs e)
        {
            removeNoisePhaseFromThePlot = removeNoisePhaseFromThePlot == false ? true : false;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void buttonPhaseZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while the scope is being calibrated. The first click only sets
            // ch2MeausrePhase, and a later click calls zoomInPhase; getSetUp runs after either.
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                //first the CH2 must be measured
                if (ch2MeausrePhase == false)
                {
                    ch2MeausrePhase = true;
                }
                else zoomInPhase();

                getSetUp();
            }
        }

        private void buttonPhaseZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                zoomOutPhase();
            }
        }

        private void buttonGainZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Same two-click pattern as the phase zoom. zoomInGain clears ch1MeausreGain, so each
            // zoom needs a new arming click.
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                if (ch1MeausreGain == false)
                {
                    ch1MeausreGain = true;
                }
                else zoomInGain();

                getSetUp();
            }
        }

        private void buttonGainZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Zooming out needs no arming click and is blocked only during calibration.
            if (Oscilloscope.scopeIsbeingcalibrated == false)
            {
                zoomOutGain();
            }
        }

        /// <summary>
        /// Zooms the gain or impedance scale into the span selected between the two mouse positions.
        /// </summary>
        private void zoomInGain()
        {
            //y1<y2;
            double y1 = bodeMouse.gainY1, y2 = bodeMouse.gainY2;
            // Screen y grows downward, since the scale uses bodeScreenHeight - y. After the swap,
            // y1 is the upper edge and maps to the new top, and y2 maps to the new bottom.
            if (y1 > y2) { y2 = bodeMouse.gainY1; y1 = bodeMouse.gainY2; }

            double bodeRange = y2 - y1;

            //resizing the magnitude scale
            if (ImpedanceIsBeingMeasured == false)
            {
                //stop zooming in when the maximum zoom is reached
                double minimumGainRange = 1;

                if (linearVerticalScale == true) { minimumGainRange = minlinearGainRange; }

                // Zoom stops once the range is at or below 1, or at or below minlinearGainRange on
                // the linear scale. A zero-height selection, with y1 equal to y2, gives a range of
                // 0, after which gain zoom-in does nothing.
                if (gainRange > minimumGainRange)
                {
                    // The top is computed before the bottom because both use the old
                    // gainPlotBottom. Example: height 400, bottom -40, range 80, y1 100 and y2 300
                    // give a top of -40 + 80 × 300/400 = 20, a bottom of -40 + 80 × 100/400 = -20,
                    // and a range of 200/400 × 80 = 40.
                    gainPlotTopScale = gainPlotBottom
                        + gainRange * (bodeScreenHeight - y1) / bodeScreenHeight;

                    gainPlotBottom = gainPlotBottom
                        + gainRange * (bodeScreenHeight - y2) / bodeScreenHeight;

                    gainRange = ((bodeRange / bodeScreenHeight) * gainRange);
                }
            }
            else
            {

                // Each selected impedance quantity is zoomed with the same mapping, but only while
                // its own range exceeds 1.
                if (resistance && resistanceRange > 1)
                {
                    resistancePlotTopScale = resistancePlotBottomScale
                        + resistanceRange * (bodeScreenHeight - y1) / bodeScreenHeight;

                    resistancePlotBottomScale = resistancePlotBottomScale
                        + resistanceRange * (bodeScreenHeight - y2) / bodeScreenHeight;

                    resistanceRange = ((bodeRange / bodeScreenHeight) * resistanceRange);
                }

                if (capacitance && capacitanceRange > 1)
                {
                    capacitancePlotTopScale = capacitancePlotBottomScale
                        + capacitanceRange * (bodeScreenHeight - y1) / bodeScreenHeight;

                    capacitancePlotBottomScale = capacitancePlotBottomScale
                        + capacitanceRange * (bodeScreenHeight - y2) / bodeScreenHeight;

                    capacitanceRange = ((bodeRange / bodeScreenHeight) * capacitanceRange);
                }

                if (inductance && inductanceRange > 1)
                {
                    inductancePlotTopScale = inductancePlotBottomScale
                        + inductanceRange * (bodeScreenHeight - y1) / bodeScreenHeight;

                    inductancePlotBottomScale = inductancePlotBottomScale
                        + inductanceRange * (bodeScreenHeight - y2) / bodeScreenHeight;

                    inductanceRange = ((bodeRange / bodeScreenHeight) * inductanceRange);
                }
            }

            // Clearing ch1MeausreGain means the next gain zoom-in click arms the selection again
            // instead of zooming.
            ch1MeausreGain = false;

            getSetUp();

            refreshTheGainOrImpedanceAndPhasePlot();
        }
    }
}
