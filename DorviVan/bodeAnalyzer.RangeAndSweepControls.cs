/*
 * Prepares and drives a frequency sweep. It reads and range-checks the sweep settings from text
 * boxes into fields, picks the oscilloscope clock and divisor, and steps both input channels'
 * volts/div index until the captured samples fit. It produces the stimulus either from the DDS
 * tuning word alone or by filling arbitrary-waveform memory with one sine period. The plot buttons
 * rescale or clear the display. Fields such as previousDDSFreq, previousDivEight, previousDivFour
 * and previousclockPolarity cache what was last written, so hardware writes happen only when a
 * value changes. USBDevice.dataOut is a shared buffer: callers fill its address bytes and payload
 * and then call send or setScope. The settings readers report bad input by setting fault and
 * showing a message box, and none of them clear fault.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Microsoft.Win32;
using System.CodeDom;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Media.Effects;
using Cypress.USB.USBTrace;
using System.Runtime.InteropServices.ComTypes;

namespace DorviVan
{
    public partial class bodeAnalyzer
    {

        
        /// <summary>
        /// Steps Oscilloscope.ch1VDivIndex and ch2VDivIndex until each channel's samples neither
        /// touch the 0 or 255 rails nor span fewer than 90 counts. Each pass scans the first range
        /// samples of data1 or data2 and moves the index up on clipping or down on a small signal.
        /// When an index changed, it reprograms the gains and regenerates data, so the next pass
        /// measures at the new setting.
        /// </summary>
        private void adjustRange()
        {
            // Fewer samples are scanned as frequency rises. The tests run in ascending order and
            // the last true one wins: 50 kHz passes the first two, so range = memorySize / 100,
            // while 5 Hz keeps the full memorySize.
            int range = SignalGenerator.memorySize;

            if (ArbitraryGenerator.signalFrequency > 10) { range = SignalGenerator.memorySize / 10; }
            if (ArbitraryGenerator.signalFrequency > 10000) { range = SignalGenerator.memorySize / 100; }
            if (ArbitraryGenerator.signalFrequency > 1000000) { range = SignalGenerator.memorySize / 1000; }

            int ch1Max = 0;
            // Min starts above the 255 ceiling the clipping test uses, and max starts at 0, so the
            // first scanned sample replaces both.
            int ch1Min = 1000;

            int ch2Max = 0;
            int ch2Min = 1000;
            bool end = false;

            bool ch1RangeIsSet = false;
            bool ch2RangeIsSet = false;
            // Each flag is set once its channel has been stepped down. After that, a clipped
            // reading steps the index back up one notch and ends that channel's search, so it
            // settles on the smaller index that does not clip instead of bouncing between two
            // neighbours.
            bool ch1didIncrease = false;
            bool ch2didIncrease = false;



            // A channel whose flag is set is no longer scanned or changed, while the other keeps
            // adjusting. The loop exits only when both flags are set.
            while (end == false)
            {   //run the loop until ch1 and ch2 range is fixed
                
                if (ch1RangeIsSet == false)
                {
                    ch1Max = 0;
                    ch1Min = 1000;
                    for (int i = 0; i < range; i++)
                    {
                        int dataValue = SignalGenerator.data1[i];
                        //figure out maximum value of the amplitude
                        if (dataValue > ch1Max) { ch1Max = dataValue; }
                        //figure out minimum value of the amplitude
                        if (dataValue < ch1Min) { ch1Min = dataValue; }
                    }
                    // Clipping means any extreme at exactly 0 or 255. The index rises only while
                    // it is below the last voltVals entry; at that entry a clipped signal falls
                    // through to the small-signal test instead.
                    if ((ch1Max == 0 || ch1Min == 0 || ch1Max == 255 || ch1Min == 255) && Oscilloscope.ch1VDivIndex < voltVals.Length - 1)
                    {
                        //if signal is cliped increase range
                        Oscilloscope.ch1VDivIndex = Oscilloscope.ch1VDivIndex + 1; if (ch1didIncrease) { ch1RangeIsSet = true; }

                    }
                    else {
                        // Index 5 is the lowest this branch steps down to. For example, max 150
                        // and min 100 give a span of 50, below 90, so an index of 8 drops to 7 and
                        // the channel is marked as having been reduced.
                        if (ch1Max - ch1Min < 90 && Oscilloscope.ch1VDivIndex > 5)
                        { //if signal is too small reduce the range
                            Oscilloscope.ch1VDivIndex = Oscilloscope.ch1VDivIndex - 1;
                            ch1didIncrease = true;
                        }
                        else
                        {
                            ch1RangeIsSet = true; //if signal is optimized use it
                        }
                    }

                }
                //for channel two

                if (ch2RangeIsSet == false)
                {
                    ch2Max = 0;
                    ch2Min = 1000;
                    for (int i = 0; i < range; i++)
                    {
                        int dataValue = SignalGenerator.data2[i];
                        //figure out maximum value of the amplitude
                        if (dataValue > ch2Max) { ch2Max = dataValue; }
                        //figure out minimum value of the amplitude
                        if (dataValue < ch2Min) { ch2Min = dataValue; }
                    }
                    if ((ch2Max == 0 || ch2Min == 0 || ch2Max == 255 || ch2Min == 255) && Oscilloscope.ch2VDivIndex < voltVals.Length - 1)
                    {
                        //if signal is cliped increase range
                        Oscilloscope.ch2VDivIndex = Oscilloscope.ch2VDivIndex + 1; if (ch2didIncrease) { ch2RangeIsSet = true; }

                    }
                    else {
                        if (ch2Max - ch2Min < 90 && Oscilloscope.ch2VDivIndex > 5)
                        { //if signal is too small reduce the range
                            Oscilloscope.ch2VDivIndex = Oscilloscope.ch2VDivIndex - 1;
                            ch2didIncrease = true;
                        }
                        else
                        {
                            ch2RangeIsSet = true; //if signal is optimized use it
                        }
                    }

                }

                //reset the waveform generator
                if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)
                {
                    // Gain data for both channels is fetched before changeGainsAndCalibrate
                    // applies it. The previous indices are then updated, so an unchanged pass does
                    // not reprogram the hardware again.
                    Oscilloscope.getCh1USBdataForTheGainSettings();
                    Oscilloscope.getCh2USBdataForTheGainSettings();
                    Oscilloscope.changeGainsAndCalibrate();

                    Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
                    Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
                    // Fresh samples must be produced after the gain change, or the next pass would
                    // judge the new index by data captured at the old one. When
                    // measurementResolution is below 10, generateData runs four times instead of
                    // two.
                    SignalGenerator.generateData();
                    SignalGenerator.generateData();
                    if (measurementResolution < 10)
                    {
                        SignalGenerator.generateData();
                        SignalGenerator.generateData();
                    }

                }

                // Reached only when neither channel is still adjusting.
                if (ch1RangeIsSet == true && ch2RangeIsSet == true) { end = true; }//if both ranges are set finish
            }

        }

        /// <summary>
        /// Chooses the DDS clock cs, the sampling rate and the clock divisor from signalFrequency.
        /// Each is written to the device only when it differs from the value cached at the end of
        /// the last call.
        /// </summary>
        private void adjustSamplingrate()
        {
            //before generating the output signal and starting the scope just quickly send the samplinrate
            //we need to restart the overflow sensing geometry first
            USBDevice.timeOutTime = 1000;

            // These defaults (divisor 16, divIsEight off, timeDiv 2000) hold for every frequency
            // of 100 Hz and above.
            bool divIsEight = false;
            int divisionFactor = 16;
            double cs = 0;//variable for storing clock speed
            Oscilloscope.timeDiv = 2000;

            if (ArbitraryGenerator.signalFrequency < 100)
            {

                // Below 100 Hz, cs = 409600 * 32 = 13,107,200, but samplingRate is set to 409600
                // itself, unlike the other bands where it equals cs. The timeout is raised to 3000
                // for this band.
                double clockSpeed = 409600;
                divIsEight = true; divisionFactor = 18;
                cs = clockSpeed * 32;
                USBDevice.timeOutTime = 3000;

                SignalGenerator.samplingRate = clockSpeed;
                Oscilloscope.timeDiv = 3000;
            }
            else
            {
                // Bands by signal frequency: below 6 MHz uses 131.072e6 with timeDiv 5000; below
                // 51 MHz uses 102.4e6; below 95 MHz uses 96e6; below 120 MHz uses 80e6; anything
                // higher uses 102e6. For example, 70 MHz selects 96e6.
                if (ArbitraryGenerator.signalFrequency < 6000000) { cs = 131.072e6; Oscilloscope.timeDiv = 5000; }
                else if (ArbitraryGenerator.signalFrequency < 51000000) cs = 102.4e6;
                else if (ArbitraryGenerator.signalFrequency < 95000000) cs = 96e6;
                else if (ArbitraryGenerator.signalFrequency < 120000000) cs = 80e6;
                else cs = 102e6;

                SignalGenerator.samplingRate = cs;
            }

            // A new rate is followed by generateData, so the data reflects it. If cs matches the
            // last call, neither step runs.
            if (cs != previousDDSFreq)
            {
                SignalGenerator.sendSampleRate(cs);
                SignalGenerator.generateData();
            }

            //first two bytes
            USBDevice.getFirstWordByteLSB(2, divIsEight);

            // getFirstWordByteLSB(2, divIsEight) has already recorded the new flag, but setScope
            // pushes it only when the flag differs from the previous call.
            if (divIsEight != previousDivEight)
            {
                USBDevice.setScope();//send if only something has changed
            }
            //clockdivisor just do not need sending and scope setting
            USBDevice.dataOut[1] = 0x01;
            // Together with dataOut[1] = 0x01, this writes divisionFactor (16 or 18, which fits a
            // byte) into byte 3. The write is sent only when the divisor changed.
            USBDevice.dataOut[0] = 0x06;//0x06 is clock divisor address
            USBDevice.dataOut[3] = Convert.ToByte(divisionFactor);

            if (divisionFactor != previousDivFour)
            {
                USBDevice.send();
            }

            USBDevice.setEndpoints(2, 134);
            // The caches are updated last, so the next call compares against what this call chose
            // even when nothing was sent.
            previousDivEight = divIsEight; previousDivFour = divisionFactor; previousDDSFreq = cs;
        }

        /// <summary>
        /// Only raises stopPlotting. clearScreen puts it back to false.
        /// </summary>
        private void buttonStopSweep_Click(object sender, RoutedEventArgs e)
        {
            stopPlotting = true;
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            clearScreen();
        }

        /// <summary>
        /// Resets the three previous-X positions to the plot's left margin, so the next segments
        /// start at the left edge. It then takes every stored segment out of mainGrid, skipping
        /// null entries.
        /// </summary>
        private void removeLines()
        {
            gainLinePreviousX = borderScreen.Margin.Left;
            phaseLinePreviousX = borderScreen.Margin.Left;
            impedanceLinePreviousX = borderScreen.Margin.Left;
            if (gainLine != null)
            {
                // phaseLine, prirevexLine and ImpedanceLine are indexed with gainLine's length, so
                // they are assumed to be at least as long as gainLine.
                for (int i = 0; i < gainLine.Length; i++)
                {
                    if (gainLine[i] != null) mainGrid.Children.Remove(gainLine[i]);
                    if (phaseLine[i] != null) mainGrid.Children.Remove(phaseLine[i]);
                    if (prirevexLine[i] != null) mainGrid.Children.Remove(prirevexLine[i]);
                    if (ImpedanceLine[i] != null) mainGrid.Children.Remove(ImpedanceLine[i]);
                }
            }
        }

        /// <summary>
        /// Returns the analyzer to its idle defaults: it removes lines, sets both volts/div indices
        /// to 10 and reprograms the gains, stops the timer, clears the flags, zeroes the generator
        /// output, clears the labels and re-enables the controls. The empty catch means an
        /// exception in any step silently skips every step after it.
        /// </summary>
        private void clearScreen()
        {
            //code to remove lines added
            try
            {
                removeLines();
                //reset the initial conditions for the lines
                previousPhaseDifference = 0;
                previousSignalFrequency = 0;

                //put the channel gains back to their default values
                Oscilloscope.ch1VDivIndex = 10;
                Oscilloscope.ch2VDivIndex = 10;

                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();

                Oscilloscope.changeGainsAndCalibrate();
                myDispatcherTimer.Stop();
                // A freshly built EventHandler removes an earlier subscription because delegates
                // with the same target and method compare equal. If Each_Tick was not attached,
                // nothing changes.
                myDispatcherTimer.Tick -= new EventHandler(Each_Tick);
                graphIscomplete = true;
                stopPlotting = false;
                screenRefreshIsTakingPlace = false;
                savedGain = null;
                setTheOutputOfTheGeneratorTo0();
                labelOverloadUnderloadGainOrImpedance.Content = "";
                labelOverloadUnderloadPhase.Content = "";
                enableControls();
                GC.Collect();

            }
            catch { }
        }

        /// <summary>
        /// Loads stimulatingSignal into arbitrary-waveform memory. The DDS sampling frequency is
        /// resent only if it differs from the last one sent. Each sample takes two bytes starting
        /// at index 2, after the two header bytes.
        /// </summary>
        private void updateArbpoints()
        {

            bool newBit = false;
            //only set the DAC frequency if new one is asked

            if (ArbitraryGenerator.arbSamplingFreq != arbSignalPlot.previousEditedSignalSamplingrate)
            {
                sendfreq(ArbitraryGenerator.arbSamplingFreq);
                arbSignalPlot.previousEditedSignalSamplingrate = ArbitraryGenerator.arbSamplingFreq; //Save freq 
            }

            USBDevice.getFirstWordByteLSB(7, newBit);


            //data out beginning address
            USBDevice.setScope();
            signalsForDemo.arbMemorySize = ArbitraryGenerator.hardwareMemorySize;
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++) //This sends only data2 arb data is always ch2
            {
                // Each sample is packed as a 12-bit value made from sample bits 2 and up. Byte
                // 2i+3 holds its upper 8 bits, and the upper nibble of byte 2i+2 holds its lower 4
                // bits. For example, 1000 >> 2 = 250 = 0x0FA gives 0x0F = 15 and 0xA0 = 160. The
                // lower nibble is left free for flag bits.
                USBDevice.dataOut[(i * 2) + 3] = (byte)(stimulatingSignal[i] >> 6);//msb first
                USBDevice.dataOut[(i * 2) + 2] = (byte)(((stimulatingSignal[i] / 4) % 64) << 4);
            }
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                // Only the sample at index hardwareMemorySize - 2 gets 0x04 in its free nibble. If
                // that index is not below arbDataSize, no sample is marked.
                if (i == (ArbitraryGenerator.hardwareMemorySize - 2))
                {
                    USBDevice.dataOut[(i * 2) + 2] = (byte)(USBDevice.dataOut[(i * 2) + 2] + 0x04); //Send Chip Enable End for this sequence
                }
            }
            // The header byte is written after the packing loops, which start at index 2, so the
            // samples never overwrite it.
            USBDevice.dataOut[1] = 0x06;
            USBDevice.send();
        }

        /// <summary>
        /// Sets the mode bits of the second word, picks the turbo flags from value, writes the DDS
        /// tuning word, and then records the flags in bits 1 and 0 of the first word. setScope runs
        /// only when lowTurbo differs from the previous call. Whatever value is passed in, the
        /// cached previousEditedSignalSamplingrate is set from ArbitraryGenerator.arbSamplingFreq.
        /// </summary>
        private void sendfreq(double value)
        {
            bool highTurbo = false; bool lowTurbo = false;

            // Bit 7 is the inverse of arbGen. getSignal clears arbGen before calling this on its
            // way out of arbitrary mode, so that call writes bit 7 as true.
            if (arbGen) USBDevice.getSecondWordByteMSB(7, false);
            else USBDevice.getSecondWordByteMSB(7, true);
            USBDevice.getSecondWordByteMSB(6, false); USBDevice.getSecondWordByteMSB(5, false);//should always be zero
            USBDevice.getSecondWordByteMSB(4, false);//turbo

            // A value between the two thresholds leaves both flags false.
            if (value > ArbitraryGenerator.samplingFrequencyUpperThresholdForHavingEnoughASetUpTime) { highTurbo = true; }
            if (value < ArbitraryGenerator.samplingFrequencyLowerThresholdForHavingEnoughASetUpTime) { lowTurbo = true; }


            updateTheDDSFrequency(value);

            USBDevice.getFirstWordByteLSB(1, highTurbo);
            USBDevice.getFirstWordByteLSB(0, lowTurbo);

            if (previousclockPolarity != lowTurbo) USBDevice.setScope();
            arbSignalPlot.previousEditedSignalSamplingrate = ArbitraryGenerator.arbSamplingFreq;
            previousclockPolarity = lowTurbo;
        }

        /// <summary>
        /// Computes the 32-bit DDS tuning word as 2^32 * value / 480e6 and sends it to address
        /// 0x04. For example, 10 MHz gives 4294967296 * 10e6 / 480e6 = 89,478,485.3, and the int
        /// cast keeps 89,478,485.
        /// </summary>
        private void updateTheDDSFrequency(double value)
        {
            double wordValue = 1;
            wordValue = Math.Pow(2, 32) * value / 480e6;
            USBDevice.dataOut[1] = 0x03;
            USBDevice.dataOut[0] = 0x04;
            USBDevice.putTuningWord((int)wordValue);
            USBDevice.send(); //Send Information to device   
        }

        /// <summary>
        /// Fills the first hardwareMemorySize entries of stimulatingSignal with exactly one sine
        /// period centred on digitalHalfScale with amplitude digitalPeak. stimulatingSignal must be
        /// at least that long. For example, with 100 samples the step is 2π/100 and index 25 sits
        /// at the peak, half scale plus digitalPeak. The int cast truncates toward zero.
        /// </summary>
        private void getSine()
        {
            double deltaTheta = 2 * Math.PI / (ArbitraryGenerator.hardwareMemorySize);
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                stimulatingSignal[i] = (int)(ArbitraryGenerator.digitalPeak * Math.Sin(deltaTheta * i) + ArbitraryGenerator.digitalHalfScale);
            }
        }

        /// <summary>
        /// Produces the stimulus for the current signalFrequency. It can first look up the
        /// amplitude from the break tables. Above arbGenLimit it drives the DDS directly; otherwise
        /// it builds a sampled sine in arbitrary memory. Either way it ends by applying amplitude
        /// and offset.
        /// </summary>
        private void getSignal()
        {
            if (defineAmplitude)
            {
                int a = 0;
                // a becomes the first index whose break frequency is at or above the signal
                // frequency. If none qualifies, it stays 0 and the first amplitude is used. For
                // example, breaks {100, 1000, 10000} at 500 Hz give a = 1. The stored amplitude is
                // 1000 times the volts, the same scaling getAmplitude uses.
                for (int i = 0; i < breakFrequency.Length; i++)
                {
                    if (breakFrequency[i] >= ArbitraryGenerator.signalFrequency)
                    { a = i; break; }
                }
                peakToPeakAmplitude = 1000 * (breakAmplitude[a]);
                TextBoxSweepAmplitude.Text = String.Format("{0:0.00}", breakAmplitude[a]);
            }

            // The switch out of arbitrary mode runs only on the transition, while arbGen is still
            // true. It parks the DDS at 10 MHz, zeroes arbDataSize samples of arbitrary memory
            // with the same 0x06 header updateArbpoints uses, then sets the mode bits and DC gain
            // registers. On every call after that, only sendfreq(signalFrequency) runs.
            if ((ArbitraryGenerator.signalFrequency > arbGenLimit))
            {
                if (arbGen)
                {

                    arbGen = false;
                    USBDevice.setScope();
                    sendfreq(10000000);
                    //set zero data2
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++) //This sends only data2 arb data is always ch2
                    {
                        USBDevice.dataOut[(i * 2) + 3] = 0;//msb first
                        USBDevice.dataOut[(i * 2) + 2] = 0;
                    }
                    USBDevice.dataOut[1] = 0x06;
                    USBDevice.send();


                    // With arbGen now false, bit 7 is written true and bits 6 to 4 false. DC gain
                    // register bit 3 follows arbGen and bit 6 is its inverse.
                    USBDevice.getSecondWordByteMSB(7, !arbGen);
                    USBDevice.getSecondWordByteMSB(6, arbGen); USBDevice.getSecondWordByteMSB(5, arbGen);
                    USBDevice.getSecondWordByteMSB(4, arbGen);
                    USBDevice.setScope(); USBDevice.setScope();


                    USBDevice.getDCGainregister(3, arbGen);
                    USBDevice.getDCGainregister(6, !arbGen);
                    USBDevice.setDCGains();

                }
                sendfreq(ArbitraryGenerator.signalFrequency);


            }
            else
            {
                // The switch into arbitrary mode also runs only on the transition. It writes bits
                // 7 to 4 all false and flips DC gain register bits 3 and 6 the opposite way to the
                // branch above.
                if (!arbGen)
                {
                    arbGen = true;
                    USBDevice.getSecondWordByteMSB(7, !arbGen);
                    USBDevice.getSecondWordByteMSB(6, !arbGen); USBDevice.getSecondWordByteMSB(5, !arbGen);
                    USBDevice.getSecondWordByteMSB(4, !arbGen);

                    USBDevice.setScope();


                    USBDevice.getDCGainregister(3, arbGen);
                    USBDevice.getDCGainregister(6, !arbGen);
                    USBDevice.setDCGains();


                }


                // Order matters here. findSamplingRate sets hardwareMemorySize and
                // arbSamplingFreq, getSine needs the size, and updateArbpoints sends the result.
                // Because findSamplingRate's sendfreq already caches arbSamplingFreq,
                // updateArbpoints finds the rate unchanged and does not resend it.
                findSamplingRate();
                getSine();
                updateArbpoints();

            }

            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);

        }

        /// <summary>
        /// Chooses how many memory samples make up one period: the rounded ratio of
        /// defaultSamplingFrequency to the signal frequency, capped at arbDataSize - 1. The
        /// arbitrary sampling frequency is then set to samples × frequency, so exactly one period
        /// fits. For example, a ratio of 100 at 1 MHz gives 100 samples clocked at 100 MHz. If the
        /// ratio exceeds the cap, the count is clipped and the sampling frequency drops with it.
        /// </summary>
        private void findSamplingRate()
        {
            double shortenProcess = 1;

            double localSignalFrequency = ArbitraryGenerator.signalFrequency; //UsedGenerationFreq

            if (calibrationWindow.setUpIsForDemo)
            {
                // In demo setup, the frequency is scaled by the ratio of defaultSamplingFrequency
                // to SignalGenerator.samplingRate before the sample count is computed.
                localSignalFrequency = ArbitraryGenerator.signalFrequency * (ArbitraryGenerator.defaultSamplingFrequency / SignalGenerator.samplingRate);
            }

            double samplingFreq = ArbitraryGenerator.defaultSamplingFrequency;

            long samplingClockInTenthOfANanoSec = (long)(Math.Round(samplingFreq / localSignalFrequency));
            if (samplingClockInTenthOfANanoSec >= arbSignalPlot.arbDataSize)
            {
                int lastVal = arbSignalPlot.arbDataSize - 1;
                shortenProcess = (samplingClockInTenthOfANanoSec * 1.0 / lastVal);
                samplingClockInTenthOfANanoSec = (int)(lastVal);
            }

            ArbitraryGenerator.hardwareMemorySize = (int)samplingClockInTenthOfANanoSec;
            ArbitraryGenerator.arbSamplingFreq = ArbitraryGenerator.hardwareMemorySize * localSignalFrequency;
            sendfreq(ArbitraryGenerator.arbSamplingFreq);

        }

        /// <summary>
        /// Empty text or a lone "." leaves peakToPeakAmplitude unchanged and raises no fault.
        /// Otherwise the value must lie between minSweepAmp and maxSweepAmp volts, with the maximum
        /// forced to 3 V at 50 Ω input. It is stored multiplied by 1000.
        /// </summary>
        private void getAmplitude()
        {

            double max = maxSweepAmp;
            double min = minSweepAmp;

            if (inputImpedanceIs50)
            {
                max = 3;
            }

            if (TextBoxSweepAmplitude.Text != "" && TextBoxSweepAmplitude.Text != ".")
            {
                // The message is built after max has been adjusted, so it shows the limits
                // actually applied.
                string ErrorMessage = "\"" + TextBoxSweepAmplitude.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + " V and " + Convert.ToString(max) + " V.";
                try
                {
                    double a = Convert.ToDouble(TextBoxSweepAmplitude.Text);
                    if (a <= max && a >= min) { peakToPeakAmplitude = 1000 * a; }
                    else
                    {
                        fault = true; MessageBox.Show(ErrorMessage, this.Title);
                    }

                }
                catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }
            }
        }

        private void getOffset()
        {
            double max = 1;
            double min = -1;

            if (inputImpedanceIs50) { max = 0.5; min = -0.5; }
            string ErrorMessage = "\"" + TextBoxSweepOffset.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + " V and " + Convert.ToString(max) + " V.";
            try
            {
                double a = Convert.ToDouble(TextBoxSweepOffset.Text);
                if (a <= max && a >= min) { offset = 1000 * a; }
                else
                {
                    fault = true; MessageBox.Show(ErrorMessage, this.Title);
                }

            }
            catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }
        }

        /// <summary>
        /// In percent mode, 0.01 to 10 is accepted. In step mode, 10 to 10000 is accepted and the
        /// message is rebuilt without the % unit.
        /// </summary>
        private void getResolution()
        {
            double max = 10;
            double min = 0.01;

            string ErrorMessage = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + " % and " + Convert.ToString(max) + " %.";
            if (!frequencyIncrementisInPercent) { max = 10000; min = 10; ErrorMessage = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + " and " + Convert.ToString(max) + " ."; }
            try
            {
                double a = Convert.ToDouble(TextBoxSweepResolution.Text);
                if (a <= max && a >= min) { sweepResolution = a; }
                else
                {
                    fault = true; MessageBox.Show(ErrorMessage, this.Title);
                }


            }
            catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }
        }

        /// <summary>
        /// The upper limit is the stop box value times previousStopFrequencyMultiplier, minus 1,
        /// when that product lies in 1 to maxFrequency; otherwise stopFrequency - 1 stands. For
        /// example, stop "2" with a multiplier of 1000 gives a limit of 1999 Hz, so start "1.5"
        /// with a start multiplier of 1000 (1500 Hz) is accepted. The message text is built from
        /// stopFrequency - 1 before this recalculation.
        /// </summary>
        private void getStartFrequency()
        {
            double lowerLimit = 1;
            double upperLimit = stopFrequency - 1;

            string ErrorMessage = "\"" + TextBoxStartFreq.Text + "\"" + buttonStartFrequencyUnit.Content + "  is not a valid entry. Please enter a value between " + Convert.ToString(lowerLimit) + " Hz and " + Convert.ToString(upperLimit) + " Hz.";
            try
            {
                double a = Convert.ToDouble(TextBoxStopFreq.Text); a = a * previousStopFrequencyMultiplier;
                if (a <= maxFrequency && a >= 1) { upperLimit = a - 1; } //stop frequency defines the upper limit

                a = Convert.ToDouble(TextBoxStartFreq.Text); a = a * previousStartFrequencyMultiplier;
                if (a <= upperLimit && a >= lowerLimit) { startFrequency = a; }
                else
                {
                    fault = true; MessageBox.Show(ErrorMessage, this.Title);
                }

            }
            catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }
        }

        /// <summary>
        /// The stop value must lie in 1 to maxFrequency and be strictly above the current
        /// startFrequency. That is why the sweep setups call getStartFrequency first.
        /// </summary>
        private void getStopFrequency()
        {
            double lowerLimit = 1;
            double upperLimit = maxFrequency;
            string ErrorMessage = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(lowerLimit) + " Hz and " + Convert.ToString(upperLimit) + " Hz.";
            try
            {
                double a = Convert.ToDouble(TextBoxStopFreq.Text); a = a * previousStopFrequencyMultiplier;
                if (a <= upperLimit && a >= lowerLimit)
                {
                    if (a > startFrequency)
                        stopFrequency = a;
                    else { fault = true; MessageBox.Show("The stop frequency must be bigger than the start frequency."); }
                }
                else
                {
                    fault = true; MessageBox.Show(ErrorMessage, this.Title);
                }

            }
            catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }

        }

        /// <summary>
        /// Dwell time is accepted in 1 to 10000 ms. The field is left unchanged on failure.
        /// </summary>
        private void getDwelltime()
        {
            double lowerLimit = 1;
            double upperLimit = 10000;
            string ErrorMessage = "\"" + TextBoxIntegrationTime.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(lowerLimit) + " ms and " + Convert.ToString(upperLimit) + " ms.";
            try
            {
                double a = Convert.ToDouble(TextBoxIntegrationTime.Text);
                if (a <= upperLimit && a >= lowerLimit) { dwellTime = a; }
                else
                {
                    fault = true; MessageBox.Show(ErrorMessage, this.Title);
                }

            }
            catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }
        }

        /// <summary>
        /// Accepted from 1 to 2000 ppm. adjustRange regenerates data more times when this falls
        /// below 10.
        /// </summary>
        private void getFFTResolution()
        {
            double lowerLimit = 1;
            double upperLimit = 2000;
            string ErrorMessage = "\"" + TextBoxMeasuremntResolution.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(lowerLimit) + " ppm and " + Convert.ToString(upperLimit) + " ppm.";
            try
            {
                double a = Convert.ToDouble(TextBoxMeasuremntResolution.Text);
                if (a <= upperLimit && a >= lowerLimit) { measurementResolution = a; }
                else
                {
                    fault = true; MessageBox.Show(ErrorMessage, this.Title);
                }

            }
            catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }
        }

        /// <summary>
        /// Sense resistance is accepted in 1 to 50000 Ω.
        /// </summary>
        private void getSenseResistor()
        {
            double lowerLimit = 1;
            double upperLimit = 50000;
            string ErrorMessage = "\"" + TextBoxSenseResistor.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(lowerLimit) + " Ohms and " + Convert.ToString(upperLimit) + " Ohms.";
            try
            {
                double a = Convert.ToDouble(TextBoxSenseResistor.Text);
                if (a <= upperLimit && a >= lowerLimit) { senseResistor = a; }
                else
                {
                    fault = true; MessageBox.Show(ErrorMessage, this.Title);
                }

            }
            catch { fault = true; MessageBox.Show(ErrorMessage, this.Title); }
        }

        private void buttonLinearSweep_Click(object sender, RoutedEventArgs e)
        {
            getLinearSweep();
        }

        /// <summary>
        /// Switches to a linear sweep of 100-unit steps, clears the screen, then re-reads start
        /// before stop, since the stop check compares against startFrequency. After that it redraws
        /// the grid and the setup.
        /// </summary>
        private void getLinearSweep()
        {
            int resolution = 100;
            TextBoxSweepResolution.Text = Convert.ToString(resolution);
            frequencyIncrementisInPercent = false;
            linearSweep = true;
            clearScreen();
            getStartFrequency();
            getStopFrequency();
            getGridLines();
            getSetUp();
        }

        private void buttonLogSweep_Click(object sender, RoutedEventArgs e)
        {
            getLogSweep();
        }

        /// <summary>
        /// Same sequence as the linear sweep, but with a 1 % increment in percent mode.
        /// </summary>
        private void getLogSweep()
        {
            double resolution = 1;
            TextBoxSweepResolution.Text = Convert.ToString(resolution);
            frequencyIncrementisInPercent = true;
            linearSweep = false;
            clearScreen();
            getStartFrequency();
            getStopFrequency();
            getGridLines();
            getSetUp();
        }

        private void buttonVerticalLogScale_Click(object sender, RoutedEventArgs e)
        {
            // The log scale starts with a top of 10 and the linear scale with a top of 2. Both
            // then clear the screen and re-read the frequencies.
            ch1GainRange = defaultGainRangeLog;
            gainPlotBottom = gainPlotBottomScaleLog;
            gainPlotTopScale = 10; linearVerticalScale = false;
            clearScreen();
            getStartFrequency();
            getStopFrequency();
            getGridLines();
            getSetUp();
        }

        private void buttonLinearScale_Click(object sender, RoutedEventArgs e)
        {
            ch1GainRange = defaultGainRangeLinear;
            gainPlotBottom = gainPlotBottomScaleLinear;
            gainPlotTopScale = 2; linearVerticalScale = true;
            clearScreen();
            getStartFrequency();
            getStopFrequency();
            getGridLines();
            getSetUp();
        }

        /// <summary>
        /// The percent button gives a log sweep and the steps button a linear sweep.
        /// </summary>
        private void buttonSweepPercent_Click(object sender, RoutedEventArgs e)
        {
            getLogSweep();
        }

        private void buttonSweepSteps_Click(object sender, RoutedEventArgs e)
        {
            getLinearSweep();
        }

        private void increaseGainOffset_Click(object sender, RoutedEventArgs e)
        {
            // For gain on a linear scale, the range doubles up to 512, with the bottom pinned at 0
            // and the top capped at maxlinearGainRange; for example, 8 becomes 16. On a log scale,
            // the window slides down by a tenth of its range, clamped at gainPlotBottomLimit. In
            // impedance mode, each selected quantity slides the same way, and the flags are
            // independent, so several can move at once.
            if (!ImpedanceIsBeingMeasured)
            {
                if (linearVerticalScale)
                {
                    ch1GainRange = 2 * ch1GainRange; if (ch1GainRange > 512) { ch1GainRange = 512; }
                    gainPlotBottom = 0;
                    gainPlotTopScale = gainPlotBottom + ch1GainRange; if (gainPlotTopScale > maxlinearGainRange) { gainPlotTopScale = maxlinearGainRange; }
                }
                else
                {
                    gainPlotBottom = gainPlotBottom - (ch1GainRange / 10); if (gainPlotBottom < gainPlotBottomLimit) { gainPlotBottom = gainPlotBottomLimit; }
                    gainPlotTopScale = gainPlotBottom + ch1GainRange;
                }

            }
            else
            {
                if (resistance)
                {
                    resistancePlotBottomScale = resistancePlotBottomScale - (resistanceRange / 10); if (resistancePlotBottomScale < resistancePlotBottomLimit) { resistancePlotBottomScale = resistancePlotBottomLimit; } resistancePlotTopScale = resistancePlotBottomScale + resistanceRange;
                }
                if (capacitance)
                {
                    capacitancePlotBottomScale = capacitancePlotBottomScale - (capacitanceRange / 10); if (capacitancePlotBottomScale < capacitancePlotBottomLimit) { capacitancePlotBottomScale = capacitancePlotBottomLimit; } capacitancePlotTopScale = capacitancePlotBottomScale + capacitanceRange;
                }
                if (inductance)
                {
                    inductancePlotBottomScale = inductancePlotBottomScale - (inductanceRange / 10); if (inductancePlotBottomScale < inductancePlotBottomLimit) { inductancePlotBottomScale = inductancePlotBottomLimit; } inductancePlotTopScale = inductancePlotBottomScale + inductanceRange;
                }
            }
            // The grid is redrawn at once, but the curves are redrawn only after the sweep has
            // finished. clearScreen resets the refresh flag.
            screenRefreshIsTakingPlace = true;
            getGridLines();
            if (graphIscomplete) { refreshTheGainOrImpedanceAndPhasePlot(); }
        }

        private void reduceGainOffset_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the increase handler. Linear range halves with a floor of
            // minlinearGainRange, for example 16 to 8. Log and impedance windows slide up by a
            // tenth of their range, clamped at their top limits.
            if (!ImpedanceIsBeingMeasured)
            {
                if (linearVerticalScale)
                {
                    ch1GainRange = ch1GainRange / 2; if (ch1GainRange < minlinearGainRange) { ch1GainRange = minlinearGainRange; }
                    gainPlotBottom = 0; gainPlotTopScale = gainPlotBottom + ch1GainRange;
                }
                else
                {
                    gainPlotBottom = gainPlotBottom + (ch1GainRange / 10); if (gainPlotBottom > gainPlotTopLimit) { gainPlotBottom = gainPlotTopLimit; }
                    gainPlotTopScale = gainPlotBottom + ch1GainRange;
                }

            }
            else
            {
                if (resistance)
                {
                    resistancePlotBottomScale = resistancePlotBottomScale + (resistanceRange / 10); if (resistancePlotBottomScale > resistancePlotTopLimit) { resistancePlotBottomScale = resistancePlotTopLimit; } resistancePlotTopScale = resistancePlotBottomScale + resistanceRange;
                }
                if (capacitance)
                {
                    capacitancePlotBottomScale = capacitancePlotBottomScale + (capacitanceRange / 10); if (capacitancePlotBottomScale > capacitancePlotTopLimit) { capacitancePlotBottomScale = capacitancePlotTopLimit; }
                    capacitancePlotTopScale = capacitancePlotBottomScale + capacitanceRange;
                }
                if (inductance)
                {
                    inductancePlotBottomScale = inductancePlotBottomScale + (inductanceRange / 10); if (inductancePlotBottomScale > inductancePlotTopLimit) { inductancePlotBottomScale = inductancePlotTopLimit; } inductancePlotTopScale = inductancePlotBottomScale + inductanceRange;
                }
            }
            screenRefreshIsTakingPlace = true;
            getGridLines();
            if (graphIscomplete) { refreshTheGainOrImpedanceAndPhasePlot(); }
        }

        private void increasePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            // The window slides down by a tenth of its range; a range of 360 moves by 36. Going
            // below phasePlotBottomLimit clamps there and restores defaultPhaseRange.
            phasePlotBottomScale = phasePlotBottomScale - (ch2PhaseRange / 10);
            if (phasePlotBottomScale < phasePlotBottomLimit) { phasePlotBottomScale = phasePlotBottomLimit; ch2PhaseRange = defaultPhaseRange; }
            phasePlotTopScale = phasePlotBottomScale + ch2PhaseRange;
            screenRefreshIsTakingPlace = true;
            getGridLines();
            if (graphIscomplete) { refreshTheGainOrImpedanceAndPhasePlot(); }
        }

        private void reducePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            phasePlotBottomScale = phasePlotBottomScale + (ch2PhaseRange / 10);
            // The limit test reads phasePlotTopScale as left by the previous change, before this
            // shift updates it. When that exceeds phasePlotTopLimit, the window returns to the
            // bottom limit with the default range.
            if (phasePlotTopScale > phasePlotTopLimit) { phasePlotBottomScale = phasePlotBottomLimit; ch2PhaseRange = defaultPhaseRange; }
            phasePlotTopScale = phasePlotBottomScale + ch2PhaseRange;
            screenRefreshIsTakingPlace = true;
            getGridLines();
            if (graphIscomplete) { refreshTheGainOrImpedanceAndPhasePlot(); }
        }

        private void buttonCh1IsRef_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one of the three reference flags ends up true, and getSetUp applies the
            // choice.
            ch1IsReference = true; ch2IsReference = false; internalIsRefrence = false; getSetUp();
        }

        private void buttonCh2IsRef_Click(object sender, RoutedEventArgs e)
        {
            ch2IsReference = true; ch1IsReference = false; internalIsRefrence = false; getSetUp();
        }

        private void buttonInternalIsRef_Click(object sender, RoutedEventArgs e)
        {
            internalIsRefrence = true; ch1IsReference = false; ch2IsReference = false; getSetUp();
        }

        private void buttonStopFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            // Each click multiplies by 1000 and wraps past 1e6, so the unit cycles 1, 1000, 1e6,
            // 1.
            stopFrequencyMultiplier = 1000 * stopFrequencyMultiplier; if (stopFrequencyMultiplier > 1000000) stopFrequencyMultiplier = 1;
            getSetUp();
        }

        private void buttonStartFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            startFrequencyMultiplier = 1000 * startFrequencyMultiplier; if (startFrequencyMultiplier > 1000000) startFrequencyMultiplier = 1;
            getSetUp();
        }

        private void buttonDC_Click(object sender, RoutedEventArgs e)
        {
            // Both coupling buttons only set DCCoupled and rerun getSetUp.
            DCCoupled = true; getSetUp();
        }

        private void buttonAC_Click(object sender, RoutedEventArgs e)
        {
            DCCoupled = false; getSetUp();
        }

        private void removeGain_Click(object sender, RoutedEventArgs e)
        {
            // Toggling visibility rebuilds the setup and then redraws the plot.
            removeGainFromThePlot = !removeGainFromThePlot;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void removePhase_Click(object sender, RoutedEventArgs e)
        {
            removePhaseFromThePlot = !removePhaseFromThePlot;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void removeNoisePhase_Click(object sender, RoutedEventArgs e)
        {
            removeNoisePhaseFromThePlot = !removeNoisePhaseFromThePlot;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void buttonPhaseZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Ignored during scope calibration. The first click only turns on phase measurement;
            // later clicks zoom in.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!ch2MeausrePhase) { ch2MeausrePhase = true; }
                else { zoomInPhase(); }
                getSetUp();
            }
        }

        private void buttonPhaseZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Zoom out skips the getSetUp call that zoom in makes.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                zoomOutPhase();
            }
        }

        private void buttonGainZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // Follows the phase pattern: the first click enables gain measurement, and later
                // clicks zoom in.
                if (!ch1MeausreGain) { ch1MeausreGain = true; }
                else { zoomInGain(); }
                getSetUp();
            }
        }

        private void buttonGainZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                zoomOutGain();
            }
        }
    }
}
