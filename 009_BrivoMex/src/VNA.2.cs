using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BrivoMex
{
    /// <summary>
    /// VectorNetworkAnalyzer.xaml 的交互逻辑
    /// </summary>
    public partial class VNA : Window
    {
        private void updateArbpoints()
        {
            // A one-packet link is switched to memory-size transfers for the whole sample block.
            // The flag records that it must be switched back after the send.
            if (USBDevice.onePacketTransfer)
            {
                USBDevice.doMemorySizeTransfer();
                USBDevice.resetToOnePacketdataTransfer = true;
            }

            // Clears bit 7 of the first word and pushes it with setScope before the samples go
            // out.
            bool LEDon = false;
            USBDevice.getFirstWordByteLSB(7, LEDon);
            USBDevice.setScope();

            // Copies the memory size in use at upload time so the demo signals match it.
            signalsForDemo.arbMemorySize = ArbitraryGenerator.hardwareMemorySize;

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                // Sample i takes bytes 2i+2 and 2i+3, which leaves bytes 0 and 1 for the command
                // header set below. The high byte is the sample shifted right by 6, so a sample of
                // 1000 gives 15.
                USBDevice.dataOut[2 * i + 3] = (byte)(stimulatingSignal[i] >> 6);
                // The low byte is bits 2 to 7 of the sample moved up by 4 and cast to a byte, so
                // bits 0 to 3 are always zero.
                USBDevice.dataOut[2 * i + 2] = (byte)(((stimulatingSignal[i] / 4) % 64) << 4);
            }

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                // Only the sample at index hardwareMemorySize - 2 is flagged, and only when that
                // index is below arbDataSize.
                if (i == (ArbitraryGenerator.hardwareMemorySize - 2))
                {
                    // Adding 4 sets bit 2, which the packing above leaves zero, so the flag never
                    // carries into the sample bits.
                    USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] + 4);
                }

            }

            // Command 0x06 is written after the loops. Sample 0 starts at byte 2, so the loops
            // never touch bytes 0 and 1.
            USBDevice.dataOut[1] = 0x06;
            USBDevice.send();

            // One-packet mode is restored only after send(), so the bulk write goes out in
            // memory-size mode.
            if (USBDevice.resetToOnePacketdataTransfer)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }

        }

        private void sendfreq(double value)
        {
            bool minusClockHasEnoughSetUpTimeAt375MHz = false;
            bool clkHasEnougSetupTime = false;

            // Above the upper threshold bit 1 is set; below the lower threshold bit 0 is set.
            // Between the two thresholds both bits stay clear.
            if (value > ArbitraryGenerator.samplingFrequencyUpperThresholdForHavingEnoughASetUpTime)
            {
                minusClockHasEnoughSetUpTimeAt375MHz = true;
            }

            if (value < ArbitraryGenerator.samplingFrequencyLowerThresholdForHavingEnoughASetUpTime)
            {
                clkHasEnougSetupTime=true;
            }

            // The DDS frequency goes out first, so the setScope below pushes the polarity bits
            // that match the new frequency.
            updateTheDDSFrequency(value);

            USBDevice.getFirstWordByteLSB(1, minusClockHasEnoughSetUpTimeAt375MHz);
            USBDevice.getFirstWordByteLSB(0, clkHasEnougSetupTime);

            // setScope runs only when a polarity bit differs from the last one sent, which avoids
            // a scope write on every frequency change.
            if ((previousrecylePointClockPolarity != clkHasEnougSetupTime) || (previousreDacCkPolarity!= minusClockHasEnoughSetUpTimeAt375MHz))
            {
                USBDevice.setScope();
            }

            // The stored polarities are updated only after the comparison, so the next change is
            // still detected.
            previousrecylePointClockPolarity=clkHasEnougSetupTime;
            previousreDacCkPolarity=minusClockHasEnoughSetUpTimeAt375MHz;
        
        }

        private void updateTheDDSFrequency(double value)
        {
            double countValue = 1.0;
            // DDS tuning word = 2^32 * f / 480 MHz. For 1 MHz this is 4294967296 / 480 =
            // 8947848.5, truncated to 8947848. The count fits Int32 only for f below 240 MHz.
            countValue = Math.Pow(2.0, 32.0) * value / 4.8e8;

            // Command 0x03 with 0x04 in byte 0. babaislazy fills in the count before send().
            USBDevice.dataOut[1] = 0x03;
            USBDevice.dataOut[0] = 0x04;

            USBDevice.babaislazy((Int32)countValue);

            USBDevice.send();
        }

        private void getSine()
        {
            double sineArgument;
            // Builds one full sine period over hardwareMemorySize points, centred on
            // digitalHalfScale with swing digitalPeak. hardwareMemorySize must be set before this
            // runs.
            sineArgument = 2.0 * (double)Math.PI / (double)ArbitraryGenerator.hardwareMemorySize;
            for (int i = 0; i < ArbitraryGenerator.hardwareMemorySize; i++)
            {
                stimulatingSignal[i] = (int)(ArbitraryGenerator.digitalPeak * (double)Math.Sin((double)(sineArgument * i)) + ArbitraryGenerator.digitalHalfScale);
            }
        }

        private void getSignal()
        {
            // Above arbGenLimit the DDS produces the signal directly. The arb memory is cleared
            // and the mode bits rewritten only on the first call after leaving arb mode.
            if (ArbitraryGenerator.signalFrequency > arbGenLimit)
            {
                //edit the signal
                if (arbGen)//clear the memory
                {

                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        stimulatingSignal[i] = 0;
                    }
                    updateArbpoints();
                    // arbGen must be false before the bits below are written from it: bit 7 set,
                    // bits 6 to 4 clear.
                    arbGen = false;

                    //because after setting every points of the continuas point in the plot you'll have already update the USB Lines we should set the scope here 
                    USBDevice.getSecondWordByteMSB(7, !arbGen);//not arb
                    USBDevice.getSecondWordByteMSB(6, arbGen);
                    USBDevice.getSecondWordByteMSB(5, arbGen);
                    USBDevice.getSecondWordByteMSB(4, arbGen);
                    USBDevice.setScope();
                }

                //update the frequency
                sendfreq(ArbitraryGenerator.signalFrequency);
            }
            else// arb gen
            {
                //off transfer the signal to arbBuffer
                if (!arbGen)//we transfer the last sine wave we created that was already 
                {
                    // arbGen is set first, so every bit below, written from !arbGen, comes out
                    // clear.
                    arbGen = true;
                    USBDevice.getSecondWordByteMSB(7, !arbGen);//not arb
                    USBDevice.getSecondWordByteMSB(6, !arbGen);
                    USBDevice.getSecondWordByteMSB(5, !arbGen);
                    USBDevice.getSecondWordByteMSB(4, !arbGen);
                    USBDevice.setScope();

                    //we only wanan do this once
                    USBDevice.getDCGainregister(3, arbGen);
                    // DC gain bit 3 is set and bit 6 cleared, the same pair
                    // getAmplitudeAndOffsetOfTheSignal writes when gainRegister is true.
                    USBDevice.getDCGainregister(6, !arbGen);
                    USBDevice.setDCGains();

                }

                // Below the threshold playback is hardware-timed and the sample memory is not
                // rewritten here. Above it, a fresh sine is computed and uploaded on every call.
                if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
                {
                    sampleClock.Enabled = true;
                    findSamplingRate();
                }
                else
                {
                    sampleClock.Enabled = false;
                    // The timer and its Tick handler are set up only once; without the flag each
                    // call would add another Each_Tick subscription. The interval is dwellTime
                    // truncated to whole milliseconds.
                    if (!eackTickTimerIsBuilt)
                    {
                        sampleClock.Enabled = false;
                        if (USBDevice.onePacketTransfer)
                        {
                            USBDevice.doMemorySizeTransfer();
                        }
                        
                        //end of high speed

                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0,(int) dwellTime);
                       myDispatcherTimer.Tick += new EventHandler(Each_Tick); 
                      
                        myDispatcherTimer.Start();          

                        eackTickTimerIsBuilt = true;
                        arbGen = true;

                        //because after setting every points of the continuas point in the plot you'll have already update the USB Lines we should set the scope here 
                        USBDevice.getSecondWordByteMSB(7, !arbGen);//not arb
                        USBDevice.getSecondWordByteMSB(6, !arbGen);
                        USBDevice.getSecondWordByteMSB(5, !arbGen);
                        USBDevice.getSecondWordByteMSB(4, !arbGen);
                        USBDevice.setScope();
                    }

                    // Order matters: findSamplingRate sets hardwareMemorySize, getSine fills that
                    // many points, then updateArbpoints uploads them.
                    findSamplingRate();
                    getSine();
                    updateArbpoints();


                }   
                    
            }

            // Runs last on every path because the amplitude and offset scaling depend on the
            // arbGen value chosen above.
            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);

        }

        private void findSamplingRate()
        {
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)//hardware based timing
            {
                //use internal DDS to make a waveform playbck at each data point
                USBDevice.getSecondWordByteMSB(7, false);
                USBDevice.getSecondWordByteMSB(6, true);
                USBDevice.getSecondWordByteMSB(5, true);
                USBDevice.getSecondWordByteMSB(4, false);
                USBDevice.setScope();

                // Hardware timing always uses bit 0 set and bit 1 clear, the same pair sendfreq
                // picks for a value below its lower threshold.
                bool clkHasEnougSetupTime = true;
                bool minusClkHasEnoughSetUpTime = false;

                USBDevice.getFirstWordByteLSB(1, minusClkHasEnoughSetUpTime);
                USBDevice.getFirstWordByteLSB(0, clkHasEnougSetupTime);
                
                if((previousrecylePointClockPolarity != clkHasEnougSetupTime) || (previousreDacCkPolarity != minusClkHasEnoughSetUpTime))
                {
                    USBDevice.setScope();

                }

                // Saves the old sampling rate before arbSamplingFreq is overwritten below. Moving
                // this line further down would store the new rate.
                arbSignalPlot.previousEditedSignalSamplingrate = ArbitraryGenerator.arbSamplingFreq;//

                previousrecylePointClockPolarity = clkHasEnougSetupTime;
                previousreDacCkPolarity = minusClkHasEnoughSetUpTime;


                // One period spans arbDataSize - 1 points. The sample rate is that count times the
                // signal frequency, and the DDS runs 64 times faster. With arbDataSize 1025 and
                // 100 Hz: 1024 * 100 = 102400 Hz sampling and a 6553600 Hz DDS clock.
                Int32 attemptedMemorySizeAtDefaultSampleRate = (Int32)((arbSignalPlot.arbDataSize - 1));

                ArbitraryGenerator.arbSamplingFreq = attemptedMemorySizeAtDefaultSampleRate * ArbitraryGenerator.signalFrequency;
                double DDS_clk_freq = 64 * ArbitraryGenerator.arbSamplingFreq;

                updateTheDDSFrequency(DDS_clk_freq);

            }
            else//software timing based
            {

                double defaultSamplingFrequency = ArbitraryGenerator.defaultSamplingFrequency;
                // Points per period = round(fs / f0), capped at arbDataSize - 1. The rate is then
                // rebuilt from the rounded count so a whole number of samples fills one period: fs
                // = 1e6 Hz and f0 = 3000 Hz give 333 points and 999000 Hz.
                Int64 attemptedMemorySizeAtDefaultSampleRate = (Int64)Math.Round((defaultSamplingFrequency / ArbitraryGenerator.signalFrequency));//memory size =fs/f0 where fs samplingFreq, f0 signalFrequency
                if (attemptedMemorySizeAtDefaultSampleRate >= arbSignalPlot.arbDataSize)
                {
                    attemptedMemorySizeAtDefaultSampleRate = ((Int64)(arbSignalPlot.arbDataSize - 1));
                }

                ArbitraryGenerator.hardwareMemorySize = (Int32)attemptedMemorySizeAtDefaultSampleRate;
                ArbitraryGenerator.arbSamplingFreq = ArbitraryGenerator.hardwareMemorySize * ArbitraryGenerator.signalFrequency;
                sendfreq(ArbitraryGenerator.arbSamplingFreq);

            }

        }

        private void getAmplitude()
        {
            double maxAmp = maxSweepAmp;
            double minAmp = minSweepAmp;
            // An empty box or a lone "." is skipped without a message, and peakToPeakAmplitude
            // keeps its old value.
            if (TextBoxSweepAmplitude.Text != "" && TextBoxSweepAmplitude.Text != ".")
            {
                string message = "\"" + TextBoxSweepAmplitude.Text + "\"  is not a valid entry. Please enter a value between "
                    + Convert.ToString(minAmp) + " V and " + Convert.ToString(maxAmp) + " V.";
                try
                {
                    double val = Convert.ToDouble(TextBoxSweepAmplitude.Text);
                    if (val <= maxAmp && val >= minAmp)
                    {
                        peakToPeakAmplitude = 1000 * val;
                    }
                    else
                    {
                        // On invalid input the stored value keeps its old value and fault is set.
                        // Nothing here clears fault.
                        fault = true;
                        System.Windows.MessageBox.Show(message, this.Title);
                    }
                }

                catch
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }

            }

        }

        private void getOffset()
        {
            double maxOffset = 1.0;
            double minOffset = -1.0;

            string message = "\"" + TextBoxSweepOffset.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(minOffset) + " V and " + Convert.ToString(maxOffset) + " V.";

            try
            {
                double val = Convert.ToDouble(TextBoxSweepOffset.Text);
                if ((val <= maxOffset) && (val >= minOffset))
                {
                    //offset in Volts
                    offset = 1000 * val;
                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }
        }

        private void getResolution()
        {
            double maxResolution = 10.0;//10%

            double minResolution = 0.01;  //0.01%


            string message = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(minResolution) + " % and " + Convert.ToString(maxResolution) + " %.";

            try
            {
                // Percent, from 0.01 to 10.
                double val = Convert.ToDouble(TextBoxSweepResolution.Text);
                if ((val <= maxResolution) && (val >= minResolution))
                {
                    //the newrRsolution depends only on the plot
                    sweepResolution = val;
                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }

        }

        private void getStartFrequency()
        {
            // The start must leave at least minFrequency below the stop frequency.
            double upperLimitStartFreq = stopFrequency - minFrequency;
            double lowerLimitStartFreq = minFrequency;

            // The limits in this message come from the stored stopFrequency, before the stop box
            // is read.
            string message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(lowerLimitStartFreq) + " and " + Convert.ToString(upperLimitStartFreq) + " Hz.";

            try
            {


                // The stop box sets the upper limit only when its own value lies between 2 *
                // minFrequency and maxFrequency. Otherwise the limit from the stored stopFrequency
                // applies.
                double val = Convert.ToDouble(TextBoxStopFreq.Text);
                val = val * stopFrequencyMultiplier;//this upper limit of the start freq dpend on the stopfreq
                if ((val <= maxFrequency) && (val >= (2 * minFrequency)))
                {

                    upperLimitStartFreq = val - minFrequency;
                }


                val = Convert.ToDouble(TextBoxStartFreq.Text);
                val = val * startFrequencyMultiplier;
                if ((val <= upperLimitStartFreq) && (val >= lowerLimitStartFreq))
                {
                    startingFrequency = val;

                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }



        }

        private void getStopFrequency()
        {
            double upperLimitStopFreq = maxFrequency;
            double lowerLimitStopFreq = startingFrequency + minFrequency;


            string message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(lowerLimitStopFreq) + " and " + Convert.ToString(upperLimitStopFreq) + " Hz.";
            try
            {

                // The start box raises the lower limit only when its value in Hz is at least
                // minFrequency.
                double val = Convert.ToDouble(TextBoxStartFreq.Text);
                val = val * startFrequencyMultiplier;

                if (val >= minFrequency)
                {

                    lowerLimitStopFreq = val + minFrequency;
                }
                val = Convert.ToDouble(TextBoxStopFreq.Text);
                val = val * stopFrequencyMultiplier;

                if ((val <= upperLimitStopFreq) && (val >= lowerLimitStopFreq))
                {
                    //stop frequency
                    stopFrequency = val;
                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }

        }

        private void getDwelltime()
        {
            double maxTime = 10000.0;//10s
            double minTime = 1.0;

            string message = "\"" + TextBoxIntegrationTime.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(minTime) + " ms and " + Convert.ToString(maxTime) + " ms.";

            try
            {
                // Milliseconds. The timer interval later uses this value truncated to whole
                // milliseconds.
                double val = Convert.ToDouble(TextBoxIntegrationTime.Text);
                if ((val <= maxTime) && (val >= minTime))
                {

                    dwellTime = val;
                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }

        }

        private void getFFTResolution()
        {
            double maxResolution = 2000.0;
            double minResolution = 1.0;

            string message = "\"" + TextBoxMeasuremntResolution.Text + "\"  is not a valid entry. Please enter a value between "
                + Convert.ToString(minResolution) + " ppm and " + Convert.ToString(maxResolution) + " ppm.";
            try
            {
                // Parts per million, from 1 to 2000.
                double val = Convert.ToDouble(TextBoxMeasuremntResolution.Text);
                if ((val <= maxResolution) && (val >= minResolution))
                {

                    measurementResolution = val;
                }

                else
                {
                    fault = true;
                    System.Windows.MessageBox.Show(message, this.Title);

                }
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }

        }

        private void increaseGainOffset_Click(object sender, RoutedEventArgs e)
        {
            if (!loop)
            {
                // Does nothing while loop is set. Each click pans by a tenth of the visible range,
                // 10 dB for a 100 dB range, and keeps the range; the bottom is clamped and the top
                // rebuilt from it.
                gainPlotBottom -= gainRange / 10.0;

                if (gainPlotBottom < gainPlotBottomLimit)
                {
                    gainPlotBottom = gainPlotBottomLimit;
                }

                gainPlotTopScale = gainPlotBottom + gainRange;
                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete)
                {
                    refreshTheGainAndPhasePlot();
                }
            }

        }

        private void reduceGainOffset_Click(object sender, RoutedEventArgs e)
        {
            if (!loop)
            {
                gainPlotBottom += gainRange / 10.0;

                if (gainPlotBottom > gainPlotTopLimit)
                {
                    // Here gainPlotTopLimit caps the bottom edge, not the top edge.
                    gainPlotBottom = gainPlotTopLimit;
                }


                gainPlotTopScale = gainPlotBottom + gainRange;
                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete)
                {
                    refreshTheGainAndPhasePlot();
                }
            }
        }

        private void increasePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            if (!loop)
            {
                phasePlotBottomScale = phasePlotBottomScale - phaseRange / 10.0;

                // Hitting the bottom limit also resets the range to defaultPhaseRange.
                if (phasePlotBottomScale < phasePlotBottomLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                    phaseRange = defaultPhaseRange;
                }

                phasePlotTopScale = phasePlotBottomScale + phaseRange;
                screenRefreshIsTakingPlace = true;
                getGridLines();

                if (graphIscomplete)
                {
                    refreshTheGainAndPhasePlot();
                }
            }
        }


        private void reducePhaseOffset_Click(object sender, RoutedEventArgs e)
        {
            if (!loop)
            {
                phasePlotBottomScale = phasePlotBottomScale + phaseRange / 10.0;

                // phasePlotTopScale still holds the value from before this click. On overflow the
                // view jumps to the bottom limit with the default range.
                if (phasePlotTopScale > phasePlotTopLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                    phaseRange = defaultPhaseRange;
                }


                phasePlotTopScale = phasePlotBottomScale + phaseRange;
                screenRefreshIsTakingPlace = true;
                getGridLines();

                if (graphIscomplete)
                {
                    refreshTheGainAndPhasePlot();
                }
            }
        }

        private void buttonStopFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            //to prevent a mistake we convert if it is a number but at this point the number will be saved


            string message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry.";
            // If the box cannot be parsed, val stays 1 and the box shows 1 Hz in the new unit.
            double val = 1;
            try
            {
                val = Convert.ToDouble(TextBoxStopFreq.Text);
                val = val * stopFrequencyMultiplier;
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }


            // The multiplier steps by 1000 up to 1E6 (MHz), then wraps to 1E-6 and is raised until
            // it reaches minFrequency. Units below minFrequency are skipped.
            stopFrequencyMultiplier = (stopFrequencyMultiplier) * 1000;

            if (stopFrequencyMultiplier > 1E6)
            {
                stopFrequencyMultiplier = 1E-6;
            }

            while (stopFrequencyMultiplier < minFrequency)
            {
                stopFrequencyMultiplier = (stopFrequencyMultiplier) * 1000;

            }

            buttonStopFrequencyUnit.Content = "uHz";
            if (stopFrequencyMultiplier > 1E-6)
            {
                buttonStopFrequencyUnit.Content = "mHz";
            }

            if (stopFrequencyMultiplier > 1E-3)
            {
                buttonStopFrequencyUnit.Content = "Hz";
            }

            if (stopFrequencyMultiplier > 1)
            {
                buttonStopFrequencyUnit.Content = "KHz";
            }

            if (stopFrequencyMultiplier > 1E3)
            {
                buttonStopFrequencyUnit.Content = "MHz";
            }

            // The text is rescaled so the frequency in Hz is unchanged: 2.5 in kHz is 2500 Hz and
            // becomes 0.0025 in MHz.
            TextBoxStopFreq.Text = Convert.ToString(val / stopFrequencyMultiplier);
            // Revalidates so stopFrequency and the fault flag follow the new text.
            getStopFrequency();

        }

        private void buttonStartFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            //to prevent a mistake we convert if it is a number but at this point the number will be saved


            string message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry.";
            double val = 1;
            try
            {
                val = Convert.ToDouble(TextBoxStartFreq.Text);
                val = val * startFrequencyMultiplier;
            }

            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);
            }

            // Same cycle and rescaling as the stop-frequency unit button.
            startFrequencyMultiplier = (startFrequencyMultiplier) * 1000;
            if (startFrequencyMultiplier > 1E6)
            {
                startFrequencyMultiplier = 1E-6;
            }

            while (startFrequencyMultiplier < minFrequency)
            {
                startFrequencyMultiplier = (startFrequencyMultiplier) * 1000;

            }



            buttonStartFrequencyUnit.Content = "uHz";
            if (startFrequencyMultiplier > 1E-6)
            {
                buttonStartFrequencyUnit.Content = "mHz";
            }

            if (startFrequencyMultiplier > 1E-3)
            {
                buttonStartFrequencyUnit.Content = "Hz";
            }

            if (startFrequencyMultiplier > 1)
            {
                buttonStartFrequencyUnit.Content = "KHz";
            }

            if (startFrequencyMultiplier > 1E3)
            {
                buttonStartFrequencyUnit.Content = "MHz";
            }

            TextBoxStartFreq.Text = Convert.ToString(val / startFrequencyMultiplier);
            getStartFrequency();

        }

        private void buttonDC_Click(object sender, RoutedEventArgs e)
        {
            DCCoupled = true;
            getSetUp();//apply gain settings
        }

        private void buttonAC_Click(object sender, RoutedEventArgs e)
        {
            DCCoupled = false;
            getSetUp();//apply gain settings
        }

        private void removeGain_Click(object sender, RoutedEventArgs e)
        {
            // Each click toggles the flag; settings are reapplied before the redraw.
            removeGainFromThePlot = !removeGainFromThePlot;
            getSetUp();//apply gain settings
            refreshTheGainAndPhasePlot();
        }

        private void removePhase_Click(object sender, RoutedEventArgs e)
        {
            removePhaseFromThePlot = !removePhaseFromThePlot;
            getSetUp();//apply gain settings
            refreshTheGainAndPhasePlot();
        }

        private void removeNoisePhase_Click(object sender, RoutedEventArgs e)
        {
            removeNoisePhaseFromThePlot = !removeNoisePhaseFromThePlot;
            getSetUp();//apply gain settings
            refreshTheGainAndPhasePlot();
        }

        private void buttonPhaseZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // The first click only arms the marker for a selection; the second click zooms to
                // it.
                if (!phaseMarker)
                {
                    phaseMarker = true;
                }
                else
                {
                    zoomInPhase();
                }
                getSetUp();//apply gain settings
            }
        }

        private void buttonPhaseZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                zoomOutPhase();
            }
        }

        private void buttonGainZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!gainMarker)
                {
                    gainMarker = true;
                }
                else
                {
                    zoomInGain();
                }
                getSetUp();//apply gain settings
            }
        }

        private void buttonGainZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                zoomOutGain();
            }
        }

        //limit the touchRange 
        private void zoomInGain()
        {
            double yPos1 = VNAMouse.gainY1;
            double yPos2 = VNAMouse.gainY2;

            // Orders the two marker rows so yPos1 is the upper one, since screen y grows downward.
            if (yPos1 > yPos2)
            {
                yPos2 = VNAMouse.gainY1;
                yPos1 = VNAMouse.gainY2;
            }

            double newRange = yPos2 - yPos1;
            double gainRangeLimit = 1.0;

            // Zoom is refused once the range is 1 or less, but the marker is still cleared.
            if (gainRange > gainRangeLimit)
            {
                // Rows map to values as bottom + range * (screenHeight - y) / screenHeight. The
                // top is computed first because both lines use the old bottom. Bottom -90, range
                // 100, height 400 and rows 100 and 300 give top -15, bottom -65, range 50.
                gainPlotTopScale = gainPlotBottom + gainRange * (screenHeight - yPos1) / screenHeight;
                gainPlotBottom = gainPlotBottom + gainRange * (screenHeight - yPos2) / screenHeight;
                gainRange = newRange / screenHeight * gainRange;

            }
            gainMarker = false;
            getSetUp();//apply gain settings
            refreshTheGainAndPhasePlot();

        }

        private void zoomOutGain()
        {
            double defaultRange = defaultGainRangeLog;
            if (gainRange < defaultRange)
            {
                // The bottom moves down by a quarter of the old range, or by half when it sits on
                // a limit. The range then doubles, up to the default. Bottom -50 with range 20
                // becomes bottom -55, range 40, top -15.
                double range = gainRange / 2;
                if ((gainPlotBottom == gainPlotTopLimit) || (gainPlotBottom == gainPlotBottomLimit))
                {
                    range = gainRange;
                }

                gainPlotBottom = gainPlotBottom - (range) / 2;


                if (gainPlotBottom < gainPlotBottomLimit)
                {
                    gainPlotBottom = gainPlotBottomLimit;
                }

                if (gainPlotBottom > gainPlotTopLimit)
                {
                    gainPlotBottom = gainPlotTopLimit;
                }

                gainRange = 2 * gainRange;

                if (gainRange > defaultRange)
                {

                    gainRange = defaultRange;


                }

                gainPlotTopScale = gainPlotBottom + gainRange;

                //to get rid of rounding error in big numbers
                gainRange = gainPlotTopScale - gainPlotBottom;
                // Within 5 of the default range the view snaps to the full default with the bottom
                // at -90.
                if (defaultRange - gainRange < 5)
                {
                    gainRange = defaultRange;
                    gainPlotBottom = -90;
                    gainPlotTopScale = defaultRange - 90;
                }

            }
            gainMarker = false;
            getSetUp();//apply gain settings
            refreshTheGainAndPhasePlot();
        }

        //limit the touch range to 1degree
        private void zoomInPhase()
        {
            //limit the gain plot range so that you wont go past "1" dB of gain on a spectrum
            //there should be two types of zoom in one happens at the left border where the graph exceeds some amount
            //the other zoom happens when you use the potPhaseZoomIn button which is allow to relocate the gain plot to some other location
            //by requireing a zoom rectangle on the graph
            //however we only need to limit the first type of zoom it doesn't make sense to zoom on a range
            //smaller than 1 degree

            double phaseRangeLimit = 1.0;

            // At 1 degree or less the zoom is refused and the marker stays armed.
            if (phaseRange > phaseRangeLimit)
            {
                double yPos1 = VNAMouse.phaseY1;
                double yPos2 = VNAMouse.phaseY2;

                //flip
                if (yPos1 > yPos2)
                {
                    yPos2 = VNAMouse.phaseY1;
                    yPos1 = VNAMouse.phaseY2;
                }

                double newRange = yPos2 - yPos1;
                // Same row mapping as zoomInGain. The top uses the old bottom, so it must be
                // computed first.
                phasePlotTopScale = phasePlotBottomScale + phaseRange * (screenHeight - yPos1) / screenHeight;
                phasePlotBottomScale = phasePlotBottomScale + phaseRange * (screenHeight - yPos2) / screenHeight;
                phaseRange = newRange / screenHeight * phaseRange;
                phaseMarker = false;
                getSetUp();//apply gain settings
                refreshTheGainAndPhasePlot();

            }
        }

        private void zoomOutPhase()
        {
            if (phaseRange < defaultPhaseRange)
            {
                // Each edge moves out by a quarter of the range, or by half at a limit, then the
                // range is rebuilt from the clamped edges. Top 30 and bottom -30 become 45 and
                // -45, range 90.
                double range = phaseRange / 2;

                if ((phasePlotTopScale == phasePlotTopLimit) || (phasePlotBottomScale == phasePlotBottomLimit))
                {
                    range = phaseRange;
                }

                phasePlotTopScale = phasePlotTopScale + (range) / 2;

                if (phasePlotTopScale > phasePlotTopLimit)
                {
                    phasePlotTopScale = phasePlotTopLimit;
                }

                phasePlotBottomScale = phasePlotBottomScale - (range) / 2;
                if (phasePlotBottomScale < phasePlotBottomLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                }

                phaseRange = phasePlotTopScale - phasePlotBottomScale;
                phaseMarker = false;
                getSetUp();//apply gain settings
                refreshTheGainAndPhasePlot();
            }

        }

        private void removeImpedance_Click(object sender, RoutedEventArgs e)
        {
            getSetUp();//apply gain settings

        }

        private void setTheOutputOfTheGeneratorTo0()
        {
            double virtualAmplitude = 0;
            double virtualOffset = 0;

            sendfreq(1000000);//we have to send a 1MHz frequency so that it gets Through the gain settings in case the previous frequency was less than 200KHz

            //                  ===============
            //                   clear the memory
            //                  ===============

            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
            {
                stimulatingSignal[i] = 0;
            }
            updateArbpoints();


            // After the memory is zeroed the frequency goes to 0.
            sendfreq(0);

            //we call setOffset for the first time and Amplitude here, since initially Amplitude is zero, meter doesn't display anything for offset
            settingTheOffsetForTheFirstTime = true;
            // Both flags force the first DAC writes even when the counts match the last ones sent.
            settingTheAndAmplitudeForTheFirstTime = true;

            if (peakToPeakAmplitude > 0)
            {
                // Ramps the amplitude down in ten 10 percent steps, from 90 percent at i = 1 to 0
                // at i = 10, with the offset held at 0. After the first step only changed counts
                // are sent.
                for (int i = 1; i < 11; i++)
                {

                    virtualAmplitude = peakToPeakAmplitude - 0.1 * i * peakToPeakAmplitude;
                    getAmplitudeAndOffsetOfTheSignal(virtualAmplitude, virtualOffset);
                }
            }

            else
            {
                getAmplitudeAndOffsetOfTheSignal(virtualAmplitude, virtualOffset);
            }

            // Set again so that the next call rewrites both DACs.
            settingTheOffsetForTheFirstTime = true;
            settingTheAndAmplitudeForTheFirstTime = true;

        }

        //calculations of counts and register settings are based on these value specially DDS counts
        //Note if we don't want to calibrate, so that we don't mess up with gain a count of four on scope should gives us two dac counts
        //this is the same as using 1 count from the virtual scope front panel
        private void getAmplitudeAndOffsetOfTheSignal(double amp, double dc)
        {
            // amp and dc are in mV, since getAmplitude and getOffset store volts times 1000.
            Int32 maxCountVal = 7000;//This dac our calSource_d/a is inside fpga and we can take to the pins so it can take a full range
            double refernceVal = ArbitraryGenerator.masterRefrence;

            double initHWOffset = 0;//initial hardware Offset
            double externalHWOffset = 0;

            double requiredAmplitude = 0;//requiredAmplitude can be thought of as peak to peak amplitude 
            double requiredOffset = 0;//requiredOffset

            double dacAmplitudeCountScale;
            const Int32 dacFullCountScale = 4096;//1<<12
            Int32 dacACCount;
            Int32 dacDCCount;

            externalHWOffset = dc;
            requiredAmplitude = amp;

            if (arbGen)
            {
                refernceVal = ArbitraryGenerator.arbDacRefValue;
                // In arb mode requiredOffset holds the corrected amplitude. The gain register is
                // set only while that value is at most 2000.
                requiredOffset = requiredAmplitude * ArbitraryGenerator.arbAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactor();;//this is peak to peak this means that this value ranges between rage*-1 and range*1

                if (requiredOffset > 2000)
                {
                    gainRegister = false;
                }
                else
                {
                    gainRegister = true;//false y1 means 1000:1
                }

            }
            else
            {

                gainRegister = false;//true means 1000:1 or 100:1 for all others
                refernceVal = ArbitraryGenerator.DDSRefValue;

                requiredOffset = requiredAmplitude * ArbitraryGenerator.DDSAmplitudeCorrectionFactor * ArbitraryGenerator.getAmplitudeCorrectionFactorForDDS();;//output goes goes from -7V to 7 V if you use 1000:1 setting

                // In DDS mode the corrected amplitude is scaled onto the 0 to 7000 count range
                // using DDSPeakToPeakAmplitudeMaxLimit.
                requiredOffset = requiredOffset * maxCountVal / ArbitraryGenerator.DDSPeakToPeakAmplitudeMaxLimit;

            }


            //we only use the reference in this way in buffer mode the other modes have a different offset because of how we use the divider
            if ((previousGainRegister != gainRegister) || gainRegisterFirstSetting)
            {
                // The gain bits are rewritten only when gainRegister changes or on the first call,
                // which saves a USB write on every amplitude update.
                USBDevice.getDCGainregister(3, gainRegister);
                USBDevice.getDCGainregister(6, !gainRegister);
                USBDevice.setDCGains();
                previousGainRegister = gainRegister;
                gainRegisterFirstSetting = false;
            }

            if (arbGen)
            {
                // In arb mode the offset is lowered by half the peak-to-peak amplitude.
                initHWOffset = externalHWOffset - 0.5 * (requiredAmplitude);
            }
            else
            {
                initHWOffset = externalHWOffset;
            }

            // The AC count falls as the amplitude rises. A requiredOffset of 3500 gives a ratio of
            // 0.5; with refernceVal equal to masterRefrence that is 0.5 * 4096 = 2048 counts.
            double requiredRatio = 1 - requiredOffset / maxCountVal;
            double requiredAmplitudeDividerOutput = requiredRatio * refernceVal;

            requiredAmplitudeDividerOutput = requiredRatio * refernceVal;;

            dacAmplitudeCountScale = (double)(dacFullCountScale) / ArbitraryGenerator.masterRefrence;
            dacACCount = (Int32)(requiredAmplitudeDividerOutput * dacAmplitudeCountScale);
            // The count is clamped to 0..4095 so it stays in the low 12 bits and never spills into
            // the command nibble of the SPI word.
            if (dacACCount > 4095)
            {
                dacACCount = 4095;
            }

            if (dacACCount < 0)
            {
                dacACCount = 0;
            }

            // The DAC is written only when the count changes, unless the first-time flag forces a
            // write.
            if ((dacACCount != previousAmplitudeq) || settingTheAndAmplitudeForTheFirstTime)
            {
                Int32 SPIWord;
                // Nibble 0xA is the command and the low 12 bits carry the count. A count of 2048
                // gives 0xA800, sent as byte 0 = 0xA8 and byte 3 = 0x00.
                SPIWord = 0xA000 + dacACCount;

                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(SPIWord / 256);
                USBDevice.dataOut[3] = (byte)(SPIWord % 256);
                USBDevice.send();
                previousAmplitudeq = dacACCount;

                settingTheAndAmplitudeForTheFirstTime = false;

            }

            // The offset is negated and scaled by 4096 / calDacRange, then the calibration offset
            // is added. A larger positive offset therefore gives a smaller count.
            dacDCCount = (Int32)(-1 * (initHWOffset * dacFullCountScale / ArbitraryGenerator.calDacRange));
            dacDCCount = (Int32)(dacDCCount + ArbitraryGenerator.arbGenCalOffsetvalue);//this is Calibration Offset

            if (dacDCCount > 4095)
            {
                dacDCCount = 4095;
            }

            if (dacDCCount < 0)
            {
                dacDCCount = 0;
            }

            if ((dacDCCount != previousOffsetq) || settingTheOffsetForTheFirstTime)
            {
                Int32 SPIWord;
                // Same layout as the amplitude word, with 0xE as the command nibble.
                SPIWord = 0xe000 + dacDCCount;
                USBDevice.dataOut[1] = 0x04;
                USBDevice.dataOut[0] = (byte)(SPIWord / 256);
                USBDevice.dataOut[3] = (byte)(SPIWord % 256);
                USBDevice.send();
                previousOffsetq = dacDCCount;
                settingTheOffsetForTheFirstTime = false;
            }

        }

        private void sendSampleRate(double freq)
        {

            double countValue;

            // Same tuning-word formula as updateTheDDSFrequency, sent under command 0x02 instead
            // of 0x03.
            USBDevice.dataOut[1] = 0x02;
            USBDevice.dataOut[0] = 0x04;
            countValue = (Math.Pow(2.0, 32.0)) * freq / 4.8e8;

            USBDevice.babaislazy((Int32)countValue);

            USBDevice.send();
        }

        private void OnTimedEvent(Object sender, MicroTimerEventArgs timerEventArgs)
        {

            lowFrequencyCounter++;
            if (waitFortheSignalToSettle)
            {
                timerCounter++;
                // Settling ends once ticks times microTimerInterval exceeds
                // numberOfMictroSecondsToWait. With a 100 µs interval and a 5000 µs wait, that is
                // the 51st tick.
                if ((double)(timerCounter) * microTimerInterval > numberOfMictroSecondsToWait)
                {
                    waitFortheSignalToSettle = false;
                    timerCounter = 0;
                }
            }


            //in the final round we want a slightly wider Band than the original one
            //we just widen the band during data colection than return it back to its original range

            if ((!graphIscomplete) && (!stopPlotting))
            {
                // A point is read only under software timing, outside calibration, with no send
                // pending, before the buffer is full and after settling.
                if ((!SignalGenerator.hardwareBasedTiming) && (!SignalGenerator.calibrationIsBeingDone) && (!USBDevice.justSent) && (!dataHasBeenCollected) && (!waitFortheSignalToSettle))
                {
                    collectDataForsoftwareBasedTiming();

                }

            }

            else
            {
                // Once the graph is complete or plotting stops, both counters return to 0 so the
                // next sweep starts at the first point.
                dataPoint = 0;
                lowFrequencyCounter = 0;

            }

        }

        private static void getHardwareBasedTiminData()
        {
            USBDevice.receive();
            // dataIn is interleaved: odd bytes belong to channel 1 and even bytes to channel 2.
            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                int i2 = 2 * i;
                SignalGenerator.data1[i] = USBDevice.dataIn[i2 + 1];
                SignalGenerator.data2[i] = USBDevice.dataIn[i2];
            }

        }

        private void collectDataForsoftwareBasedTiming()
        {

            if (!calibrationWindow.setUpIsForDemo)
            {

                // A failed receive only re-sends the scope settings. No point is stored and
                // dataPoint is unchanged for the next call.
                if (!USBDevice.receive())
                {
                    USBDevice.setScope();

                }//we need data to be there otherways Hanger of doesnt see data and Hangs everytime it usbs
                else
                {
                    //else we usb the pc must wait until the data is here. or it waits at the set scope. the better one is waiting at receive
                    double ch1Data = 0;
                    double ch2Data = 0;

                    // Each point is the mean of halfNumData samples per channel, scaled by the
                    // channel gain factor, minus the bias.
                    for (int i = 0; i < SignalGenerator.halfNumData; i++)
                    {
                        int i2 = 2 * i;
                        ch1Data = ch1Data + Oscilloscope.ch1GainFactor * USBDevice.dataIn[i2 + 1];
                        ch2Data = ch2Data + Oscilloscope.ch2GainFactor * USBDevice.dataIn[i2];
                    }

                    //ch1 gains and dc calibrations before and after are the same and we dont
                    // offset it based on whether we have ac Or DC-filter
                    signal1[dataPoint] = (ch1Data) / SignalGenerator.halfNumData - SignalGenerator.bias;
                    signal2[dataPoint] = (ch2Data) / SignalGenerator.halfNumData - SignalGenerator.bias;

                    //we stop working with the actual channel vals and from now on ch1Val and Ch2val mean the stimulus and response

                    if (signal1[dataPoint] > maxampCh1)
                    {
                        maxampCh1 = signal1[dataPoint];
                    }

                    if (signal1[dataPoint] < minampCh1)
                    {
                        minampCh1 = signal1[dataPoint];
                    }

                    if (signal2[dataPoint] > maxampCh2)
                    {
                        maxampCh2 = signal2[dataPoint];
                    }

                    if (signal2[dataPoint] < minampCh2)
                    {
                        minampCh2 = signal2[dataPoint];
                    }

                    // The min and max values are never reset here, so they carry over between
                    // calls.
                    dataPoint++;
                    // After lowFreqFFtLength points the index wraps, and dataHasBeenCollected
                    // stops further reads in OnTimedEvent.
                    if (dataPoint == lowFreqFFtLength)
                    {
                        dataPoint = 0;
                        dataHasBeenCollected = true;
                        lowFrequencyCounter = 0;

                    }

                }//end of got usb data
            }//end of ardgen

            else ////============================= demo mode                
            {


                // Demo mode reads dataIn without a receive and without the channel gain factors.
                int ch1Data = 0;
                int ch2Data = 0;

                for (int i = 0; i < SignalGenerator.halfNumData; i++)
                {
                    int i2 = 2 * i;
                    ch1Data = ch1Data + USBDevice.dataIn[i2 + 1];
                    ch2Data = ch2Data + USBDevice.dataIn[i2];
                }

                //ch1 gains and dc calibrations before and after are the same and we dont
                // offset it based on whether we have ac Or DC-filter
                signal1[dataPoint] = (ch1Data) / SignalGenerator.halfNumData - SignalGenerator.bias;
                signal2[dataPoint] = (ch2Data) / SignalGenerator.halfNumData - SignalGenerator.bias;

                //we stop working with the actual channel vals and from now on ch1Val and Ch2val mean the stimulus and response

                if (signal1[dataPoint] > maxampCh1)
                {
                    maxampCh1 = signal1[dataPoint];
                }

                if (signal1[dataPoint] < minampCh1)
                {
                    minampCh1 = signal1[dataPoint];
                }

                if (signal2[dataPoint] > maxampCh2)
                {
                    maxampCh2 = signal2[dataPoint];
                }

                if (signal2[dataPoint] < minampCh2)
                {
                    minampCh2 = signal2[dataPoint];
                }

                dataPoint++;
                if (dataPoint == lowFreqFFtLength)
                {
                    dataPoint = 0;
                    dataHasBeenCollected = true;
                    lowFrequencyCounter = 0;


                }

            }//end of else
        }

        private void adjustRangepriorToStart()
        {
            // Both channels follow peakToPeakAmplitude in mV. The index counts back from the last
            // entry of voltVals as the amplitude drops: 2000 mV ends at Length - 3 and below 750
            // at Length - 6, so voltVals needs at least six entries.
            double peakToPeakAmp = peakToPeakAmplitude;
            double peakOffSetAmp = peakToPeakAmplitude;

            Oscilloscope.ch1VDivIndex = voltVals.Length - 1;
            Oscilloscope.ch2VDivIndex = voltVals.Length - 1;



            if (peakToPeakAmp < 7800)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 2;
            }

            if (peakToPeakAmp < 3900)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 3;
            }

            if (peakToPeakAmp < 1500)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 4;
            }

            if (peakToPeakAmp < 1500)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 5;
            }

            if (peakToPeakAmp < 750)
            {
                Oscilloscope.ch1VDivIndex = voltVals.Length - 6;
            }



            if (peakOffSetAmp < 7800)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 2;
            }

            if (peakOffSetAmp < 3900)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 3;
            }

            if (peakOffSetAmp < 1500)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 4;
            }

            if (peakOffSetAmp < 1500)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 5;
            }

            if (peakOffSetAmp < 750)
            {
                Oscilloscope.ch2VDivIndex = voltVals.Length - 6;
            }





            // Gains are reprogrammed and calibrated only when an index changes. The previous
            // indices are stored afterwards for the next comparison.
            if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex))
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();
            }

            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
        }





    }
}
