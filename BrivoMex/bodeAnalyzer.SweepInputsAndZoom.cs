/*
 * Turns the sweep settings typed into the window into validated fields, prepares the signal
 * generator for each sweep frequency, and handles the buttons that scroll, rescale and zoom the
 * gain, impedance and phase plots. The get* validators parse one text box each; they store the
 * value when it is in range, and otherwise set fault and show a message box. getSignal combines
 * those fields with the breakFrequency and breakAmplitude tables and switches the device between
 * direct-frequency and arbitrary output. It does this with USBDevice bit calls paired with
 * setScope or setDCGains, then calls findSamplingRate for the sample rate. The plot buttons adjust
 * the bottom, top and range values of the active axis, then rebuild grid lines or setup and
 * redraw.
 */
using System;

namespace BrivoMex
{
    public partial class bodeAnalyzer 
    {
        /// <summary>
        /// When set, getSignal takes the amplitude from breakAmplitude at the current step index.
        /// It is tested before defineAmplitude, so it wins if both are set.
        /// </summary>
        bool defineSignal = false;
        /// <summary>
        /// When set and defineSignal is not, getSignal takes the amplitude of the first
        /// breakFrequency entry at or above the present signal frequency.
        /// </summary>
        bool defineAmplitude = false;
        uint crossPointAmplitude;

        /// <summary>
        /// Split point used by getSignal and findSamplingRate. Below it, sampleClock is enabled and
        /// the DDS clock is scaled from the full arb buffer. At or above it, the sample clock is
        /// off and a whole number of samples per period is chosen instead.
        /// </summary>
        uint hardbasedTimingFrequencyThresold = 1000;

        /// <summary>
        /// Prepares the generator for the current sweep point. It chooses the peak-to-peak
        /// amplitude, picks direct-frequency or arbitrary output against arbGenLimit, sets up the
        /// sampling path, and finally hands amplitude and offset on. arbGen records which mode the
        /// device was last put in and is checked before the mode bits are rewritten.
        /// </summary>
        void getSignal()
        {
            if (defineSignal)
            {
                // A 50 Ω input doubles the value, and ×1000 is the same scale getAmplitude applies
                // to volts. For example, breakAmplitude 1.5 with 50 Ω gives 3000, while the text
                // box still shows the unscaled 1.50.
                int magFactor = 1;
                if (inputImpedanceIs50)
                {
                    magFactor = 2;
                }

                peakToPeakAmplitude = magFactor * 1000 * breakAmplitude[step];
                TextBoxSweepAmplitude.Text = string.Format("{0:0.00}", breakAmplitude[step]);
            }
            else
                if (defineAmplitude)
            {
                // n stays 0 when no entry reaches the signal frequency, so a frequency above the
                // last break point uses the first amplitude. Example: breakFrequency {100, 1000,
                // 10000} at 500 Hz gives n = 1.
                int n = 0;
                int magFactor = 1;
                if (inputImpedanceIs50)
                {
                    magFactor = 2;
                }
                for (int i = 0; i < breakFrequency.Length; i++)
                {
                    if (breakFrequency[i] >= ArbitraryGenerator.signalFrequency)
                    {
                        n = i;
                        break;
                    }
                }
                peakToPeakAmplitude = magFactor * 1000 * breakAmplitude[n];
                TextBoxSweepAmplitude.Text = string.Format("{0:0.00}", breakAmplitude[n]);

            }
            // Above arbGenLimit the frequency is sent directly. The arb buffer is cleared and the
            // mode bits rewritten only on the transition out of arbitrary mode.
            if (ArbitraryGenerator.signalFrequency > arbGenLimit)
            {
                if (arbGen)
                {

                    // Clears all arbDataSize samples of stimulatingSignal and pushes the zeroed
                    // buffer with updateArbpoints while arbGen is still true.
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    { stimulatingSignal[i] = 0; }


                    updateArbpoints();

                    arbGen = false;

                    // With arbGen now false, this sets bit 7 and clears bits 6 to 4 of the second
                    // word, and setScope then sends the change.
                    USBDevice.getSecondWordByteMSB(7, !arbGen);
                    USBDevice.getSecondWordByteMSB(6, arbGen);
                    USBDevice.getSecondWordByteMSB(5, arbGen);
                    USBDevice.getSecondWordByteMSB(4, arbGen);

                    USBDevice.setScope();

                }


                sendfreq(ArbitraryGenerator.signalFrequency);
            }
            else
            {
                // On entering arbitrary mode, bits 7 to 4 are all cleared. DC gain register bit 3
                // is set and bit 6 cleared, and setDCGains sends both.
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

                // Low frequencies use sampleClock with findSamplingRate. High frequencies rely on
                // the dispatcher timer and rebuild the sine table on every call.
                if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
                {
                    sampleClock.Enabled = true;
                    findSamplingRate();
                }
                else
                {
                    sampleClock.Enabled = false;

                    // The timer is created and Each_Tick subscribed only once, guarded by
                    // eackTickTimerIsBuilt; subscribing again would run Each_Tick more than once
                    // per tick. The interval is dwellTime truncated to whole milliseconds. It is
                    // fixed when the timer is built, since nothing here sets it again.
                    if (!eackTickTimerIsBuilt)
                    {
                        sampleClock.Enabled = false;
                        if (USBDevice.onePacketTransfer)
                        {
                            USBDevice.doMemorySizeTransfer();
                        }
                        myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)dwellTime);
                        myDispatcherTimer.Tick += Each_Tick;
                        myDispatcherTimer.Start();

                        eackTickTimerIsBuilt = true;
                        // Reasserts arbitrary mode and clears bits 7 to 4 again after the optional
                        // memory-size transfer.
                        arbGen = true;
                        USBDevice.getSecondWordByteMSB(7, !arbGen);
                        USBDevice.getSecondWordByteMSB(6, !arbGen);
                        USBDevice.getSecondWordByteMSB(5, !arbGen);
                        USBDevice.getSecondWordByteMSB(4, !arbGen);

                        USBDevice.setScope();
                    }
                    // findSamplingRate sets hardwareMemorySize and arbSamplingFreq before getSine
                    // and updateArbpoints run.
                    findSamplingRate();

                    getSine();

                    updateArbpoints();
                }


            }

            // Runs on every path with whatever peakToPeakAmplitude holds, which is the earlier
            // value when neither define flag is set.
            getAmplitudeAndOffsetOfTheSignal(peakToPeakAmplitude, offset);

        }
        /// <summary>
        /// Chooses the arbitrary generator's sample rate. Below the threshold, the rate is tied to
        /// the full buffer and the DDS runs 64 times faster. Above it, the samples per period are
        /// rounded to a whole count, and the rate becomes that count times the signal frequency.
        /// </summary>
        void findSamplingRate()
        {
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                // Low-frequency path: sets bits 6 and 5 and clears bits 7 and 4 of the second
                // word.
                USBDevice.getSecondWordByteMSB(7, false);
                USBDevice.getSecondWordByteMSB(6, true);
                USBDevice.getSecondWordByteMSB(5, true);
                USBDevice.getSecondWordByteMSB(4, false);
                USBDevice.setScope();


                bool _reDacCk = false;
                bool _recyclePointClockPol = true;

                // Clock polarity bits in the first word. setScope is repeated only if either bit
                // differs from the last values stored below, so unchanged polarity sends nothing
                // extra.
                USBDevice.getFirstWordByteLSB(1, _reDacCk);
                USBDevice.getFirstWordByteLSB(0, _recyclePointClockPol);

                if (previousrecylePointClockPolarity != _recyclePointClockPol || previousreDacCkPolarity != _reDacCk)
                { USBDevice.setScope(); }
                // The old rate is saved into previousEditedSignalSamplingrate before
                // arbSamplingFreq is overwritten.
                arbSignalPlot.previousEditedSignalSamplingrate = ArbitraryGenerator.arbSamplingFreq;
                previousrecylePointClockPolarity = _recyclePointClockPol;
                previousreDacCkPolarity = _reDacCk;

                double samplingFrequency = ArbitraryGenerator.defaultSamplingFrequency;
                // Uses arbDataSize - 1 samples per period. Example: with arbDataSize 1000 and a
                // 100 Hz signal, arbSamplingFreq = 999 × 100 = 99 900 and the DDS is set to 64 ×
                // 99 900 = 6 393 600.
                int _n_points = arbSignalPlot.arbDataSize - 1;

                ArbitraryGenerator.arbSamplingFreq = _n_points * ArbitraryGenerator.signalFrequency;
                double f = 64 * ArbitraryGenerator.arbSamplingFreq;
                updateTheDDSFrequency(f);

            }
            else
            {
                double samplingFrequency = ArbitraryGenerator.defaultSamplingFrequency;
                // Rounding gives a whole number of samples per period, so one period is exact at
                // the rate sent. Example: a default rate of 1 000 000 at 3000 Hz gives
                // round(333.3) = 333 samples and a rate of 999 000. The count is capped at
                // arbDataSize - 1 so it fits the buffer.
                long samplingFrequencyRatio = (long)Math.Round(samplingFrequency / ArbitraryGenerator.signalFrequency);
                if (samplingFrequencyRatio >= arbSignalPlot.arbDataSize)
                {
                    int val = arbSignalPlot.arbDataSize - 1;
                    samplingFrequencyRatio = val;
                }

                ArbitraryGenerator.hardwareMemorySize = (int)samplingFrequencyRatio;

                ArbitraryGenerator.arbSamplingFreq = ArbitraryGenerator.hardwareMemorySize * ArbitraryGenerator.signalFrequency;
                sendfreq(ArbitraryGenerator.arbSamplingFreq);
            }

        }


        /// <summary>
        /// Reads the sweep amplitude box in volts, with the upper bound lowered to 3 V for a 50 Ω
        /// input. An empty box or a lone "." is skipped, leaving peakToPeakAmplitude and fault as
        /// they were. Unlike getSignal, no 50 Ω doubling is applied here.
        /// </summary>
        void getAmplitude()
        {
            double _maxSweepAmplitude = maxSweepAmp;
            double _minSweepAmplitude = minSweepAmp;

            if (inputImpedanceIs50)
            {
                _maxSweepAmplitude = 3;
            }

            if (TextBoxSweepAmplitude.Text != "" && TextBoxSweepAmplitude.Text != ".")
            {
                string message = "\"" + TextBoxSweepAmplitude.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minSweepAmplitude) + " V and " + System.Convert.ToString(_maxSweepAmplitude) + " V.";
                try
                {
                    double _sweepAmplitude = System.Convert.ToDouble(TextBoxSweepAmplitude.Text);
                    if (_sweepAmplitude <= _maxSweepAmplitude && _sweepAmplitude >= _minSweepAmplitude)
                    {
                        peakToPeakAmplitude = 1000.0 * _sweepAmplitude;

                    }
                    else
                    {
                        // fault is only ever set to true by these validators; none of the methods
                        // shown clear it.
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
        void getOffset()
        {
            double _maxSweepOffset = 1;
            double _minSweepOffset = -1;

            if (inputImpedanceIs50)
            {
                _maxSweepOffset = 0.5;
                _minSweepOffset = -0.5;
            }

            string message = "\"" + TextBoxSweepOffset.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minSweepOffset) + " V and " + System.Convert.ToString(_maxSweepOffset) + " V.";
            try
            {
                double _sweepOffset = System.Convert.ToDouble(TextBoxSweepOffset.Text);
                if (_sweepOffset <= _maxSweepOffset && _sweepOffset >= _minSweepOffset)
                {
                    offset = 1000 * _sweepOffset;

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

        /// <summary>
        /// Limits depend on the sweep type: 0.01 to 10 percent for a log sweep, 1 to 10000 for a
        /// linear sweep. The message is rebuilt in linear mode so it names the active limits and
        /// drops the percent sign.
        /// </summary>
        void getResolution()
        {
            double _maxSweepResolution = 10;
            double _minSweepResolution = 0.01;
            string message = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minSweepResolution) + " % and " + System.Convert.ToString(_maxSweepResolution) + " %.";

            if (linearSweep)
            {
                _maxSweepResolution = 10000;
                _minSweepResolution = 1;
                message = "\"" + TextBoxSweepResolution.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minSweepResolution) + " and " + System.Convert.ToString(_maxSweepResolution) + " .";

            }
            try
            {
                double _sweepResolution = System.Convert.ToDouble(TextBoxSweepResolution.Text);
                if (_sweepResolution <= _maxSweepResolution && _sweepResolution >= _minSweepResolution)
                {
                    sweepResolution = _sweepResolution;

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

        /// <summary>
        /// Validates the start box, converted to Hz through startFrequencyMultiplier; the start
        /// must stay at least minFrequency below the stop. The stop comes from the stop box when
        /// that parses to a value in [2 × minFrequency, maxFrequency], otherwise from the stored
        /// stopFrequency. Example: minFrequency 1 and 10 kHz in the stop box allow a start of 1 to
        /// 9999 Hz.
        /// </summary>
        void getStartFrequency()
        {
            double _minFrequency = minFrequency;
            double _maxFrequency = stopFrequency - minFrequency;

            string message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minFrequency) + " and " + System.Convert.ToString(_maxFrequency) + " Hz.";
            try
            {
                // If the stop box does not parse, control jumps to the catch before the start box
                // is read, and startingFrequency keeps its old value.
                double _maxStopFrequency = System.Convert.ToDouble(TextBoxStopFreq.Text);
                _maxStopFrequency = _maxStopFrequency * stopFrequencyMultiplier; //converting to Hz
                if (_maxStopFrequency <= maxFrequency && _maxStopFrequency >= 2 * minFrequency)
                {
                    _maxFrequency = _maxStopFrequency - minFrequency;

                }

                double _startFrequency = System.Convert.ToDouble(TextBoxStartFreq.Text);
                _startFrequency = _startFrequency * startFrequencyMultiplier; //converting to Hz
                if (_startFrequency <= _maxFrequency && _startFrequency >= _minFrequency)
                {
                    startingFrequency = _startFrequency;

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
        /// <summary>
        /// Mirror of getStartFrequency: the stop must be at least minFrequency above the start and
        /// no more than maxFrequency. The start is taken from the start box when it parses to at
        /// least minFrequency, otherwise from the stored startingFrequency.
        /// </summary>
        void getStopFrequency()
        {
            double _maxFrequency = maxFrequency;
            double _minFrequency = startingFrequency + minFrequency;

            string message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minFrequency) + " and " + System.Convert.ToString(_maxFrequency) + " Hz.";
            try
            {
                double _minStartFrequency = System.Convert.ToDouble(TextBoxStartFreq.Text);
                _minStartFrequency = _minStartFrequency * startFrequencyMultiplier; //converting to Hz
                if (_minStartFrequency >= minFrequency)
                {
                    _minFrequency = _minStartFrequency + minFrequency;

                }

                double _stopFrequency = System.Convert.ToDouble(TextBoxStopFreq.Text);
                _stopFrequency = _stopFrequency * stopFrequencyMultiplier; //converting to Hz
                if (_stopFrequency <= _maxFrequency && _stopFrequency >= _minFrequency)
                {
                    stopFrequency = _stopFrequency;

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

        /// <summary>
        /// Dwell time in milliseconds, 1 to 10000. getSignal uses it as the timer interval when it
        /// first builds the timer.
        /// </summary>
        void getDwelltime()
        {
            double _maxDwellTime = 10000;
            double _minDwellTime = 1;

            string message = "\"" + TextBoxIntegrationTime.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minDwellTime) + " ms and " + System.Convert.ToString(_maxDwellTime) + " ms.";
            try
            {
                double _dwellTime = System.Convert.ToDouble(TextBoxIntegrationTime.Text);
                if (_dwellTime <= _maxDwellTime && _dwellTime >= _minDwellTime)
                {
                    dwellTime = _dwellTime;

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
        /// <summary>
        /// Measurement resolution in ppm, 1 to 2000, stored in measurementResolution.
        /// </summary>
        void getFFTResolution()
        {
            double _maxMeasurementResolution = 2000;
            double _minMeasurementResolution = 1;

            string message = "\"" + TextBoxMeasuremntResolution.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minMeasurementResolution) + " ppm and " + System.Convert.ToString(_maxMeasurementResolution) + " ppm.";
            try
            {
                double _measurementResolution = System.Convert.ToDouble(TextBoxMeasuremntResolution.Text);
                if (_measurementResolution <= _maxMeasurementResolution && _measurementResolution >= _minMeasurementResolution)
                {
                    measurementResolution = _measurementResolution;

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
        /// <summary>
        /// Sense resistor in ohms, 1 to 50000, stored in senseResistor.
        /// </summary>
        void getSenseResistor()
        {
            double _maxSenseResistor = 50000;
            double _minSenseResistor = 1;

            string message = "\"" + TextBoxSenseResistor.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(_minSenseResistor) + " Ohms and " + System.Convert.ToString(_maxSenseResistor) + " Ohms.";
            try
            {
                double _senseResistor = System.Convert.ToDouble(TextBoxSenseResistor.Text);
                if (_senseResistor <= _maxSenseResistor && _senseResistor >= _minSenseResistor)
                {
                    senseResistor = _senseResistor;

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

        private void buttonLinearSweep_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            getLinearSweep();
        }
        /// <summary>
        /// Switches to a linear sweep by writing a default resolution of 100 into the box. It then
        /// clears the plot, revalidates start before stop, and rebuilds the grid lines and setup.
        /// getResolution is not called here.
        /// </summary>
        void getLinearSweep()
        {

            int val = 100;
            TextBoxSweepResolution.Text = System.Convert.ToString(val);
            linearSweep = true;

            clearScreen();

            getStartFrequency();
            getStopFrequency();
            getGridLines();
            getSetUp();
        }

        private void buttonLogSweep_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            getLogSweep();
        }
        /// <summary>
        /// Log counterpart of getLinearSweep, writing a resolution of 1 (percent).
        /// </summary>
        void getLogSweep()
        {
            double val = 1;
            TextBoxSweepResolution.Text = System.Convert.ToString(val);
            linearSweep = false;

            clearScreen();

            getStartFrequency();
            getStopFrequency();
            getGridLines();
            getSetUp();
        }
        /// <summary>
        /// Restores the default log gain scale with a top of 10, set directly rather than as bottom
        /// plus range. It then revalidates frequencies and rebuilds the grid and setup.
        /// </summary>
        private void buttonVerticalLogScale_Click(object sender, System.Windows.RoutedEventArgs e)
        {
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

        /// <summary>
        /// Linear-scale counterpart, with the top set to 2.
        /// </summary>
        private void buttonLinearScale_Click(object sender, System.Windows.RoutedEventArgs e)
        {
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

        /// <summary>
        /// The percent and steps resolution buttons reuse the log and linear sweep switches.
        /// </summary>
        private void buttonSweepPercent_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            getLogSweep();
        }

        private void buttonSweepSteps_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            getLinearSweep();
        }

        /// <summary>
        /// Does nothing while loop is true. In log gain mode, it moves the window down by a tenth
        /// of the range, clamped at gainPlotBottomLimit; for example, bottom -40 and range 100 give
        /// bottom -50 and top 50. In linear mode it doubles the range instead. In impedance mode
        /// each selected quantity shifts independently.
        /// </summary>
        private void increaseGainOffset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!loop)
            {
                if (!ImpedanceIsBeingMeasured)
                {
                    if (linearVerticalScale)
                    {
                        // Doubling from a bottom of 0, capped at 512: range 8 becomes 16 with top
                        // 16. The top is further limited to maxlinearGainRange.
                        gainRange = 2 * gainRange;
                        if (gainRange > 512)
                        { gainRange = 512; }
                        gainPlotBottom = 0;
                        gainPlotTopScale = gainPlotBottom + gainRange;
                        if (gainPlotTopScale > maxlinearGainRange)
                        { gainPlotTopScale = maxlinearGainRange; }
                    }
                    else
                    {
                        gainPlotBottom = gainPlotBottom - gainRange / 10;
                        if (gainPlotBottom < gainPlotBottomLimit)
                        {
                            gainPlotBottom = gainPlotBottomLimit;
                        }
                        gainPlotTopScale = gainPlotBottom + gainRange;
                    }
                }
                else
                {
                    if (resistance)
                    {

                        resistancePlotBottomScale = resistancePlotBottomScale - resistanceRange / 10;
                        if (resistancePlotBottomScale < resistancePlotBottomLimit)
                        {
                            resistancePlotBottomScale = resistancePlotBottomLimit;
                        }
                        resistancePlotTopScale = resistancePlotBottomScale + resistanceRange;
                    }
                    if (capacitance)
                    {
                        capacitancePlotBottomScale = capacitancePlotBottomScale - capacitanceRange / 10;
                        if (capacitancePlotBottomScale < capacitancePlotBottomLimit)
                        {
                            capacitancePlotBottomScale = capacitancePlotBottomLimit;
                        }
                        capacitancePlotTopScale = capacitancePlotBottomScale + capacitanceRange;
                    }
                    if (inductance)
                    {
                        inductancePlotBottomScale = inductancePlotBottomScale - inductanceRange / 10;
                        if (inductancePlotBottomScale < inductancePlotBottomLimit)
                        {
                            inductancePlotBottomScale = inductancePlotBottomLimit;
                        }
                        inductancePlotTopScale = inductancePlotBottomScale + inductanceRange;
                    }
                }
                // Flags the redraw as a screen refresh before rebuilding the grid lines. The
                // curves are redrawn only if a full graph exists.
                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete)
                { refreshTheGainOrImpedanceAndPhasePlot(); }
            }
        }

        /// <summary>
        /// Opposite of increaseGainOffset. Log mode moves the window up by a tenth of the range,
        /// holding the bottom at or below gainPlotTopLimit. Linear mode halves the range, not below
        /// minlinearGainRange, with the bottom at 0; for example, range 8 becomes 4 with top 4.
        /// </summary>
        private void reduceGainOffset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!loop)
            {
                if (!ImpedanceIsBeingMeasured)
                {
                    if (linearVerticalScale)
                    {
                        gainRange = gainRange / 2;
                        if (gainRange < minlinearGainRange)
                        { gainRange = minlinearGainRange; }
                        gainPlotBottom = 0;
                        gainPlotTopScale = gainPlotBottom + gainRange;
                    }
                    else
                    {

                        gainPlotBottom = gainPlotBottom + gainRange / 10;
                        if (gainPlotBottom > gainPlotTopLimit)
                        {
                            gainPlotBottom = gainPlotTopLimit;
                        }
                        gainPlotTopScale = gainPlotBottom + gainRange;
                    }
                }
                else
                {
                    if (resistance)
                    {

                        resistancePlotBottomScale = resistancePlotBottomScale + resistanceRange / 10;
                        if (resistancePlotBottomScale > resistancePlotTopLimit)
                        {
                            resistancePlotBottomScale = resistancePlotTopLimit;
                        }
                        resistancePlotTopScale = resistancePlotBottomScale + resistanceRange;
                    }
                    if (capacitance)
                    {
                        capacitancePlotBottomScale = capacitancePlotBottomScale + capacitanceRange / 10;
                        if (capacitancePlotBottomScale > capacitancePlotTopLimit)
                        {
                            capacitancePlotBottomScale = capacitancePlotTopLimit;
                        }
                        capacitancePlotTopScale = capacitancePlotBottomScale + capacitanceRange;
                    }
                    if (inductance)
                    {
                        inductancePlotBottomScale = inductancePlotBottomScale + inductanceRange / 10;
                        if (inductancePlotBottomScale > inductancePlotTopLimit)
                        {
                            inductancePlotBottomScale = inductancePlotTopLimit;
                        }
                        inductancePlotTopScale = inductancePlotBottomScale + inductanceRange;
                    }
                }
                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete)
                { refreshTheGainOrImpedanceAndPhasePlot(); }
            }

        }

        /// <summary>
        /// Moves the phase axis down by a tenth of its range. Reaching phasePlotBottomLimit also
        /// resets the range to defaultPhaseRange.
        /// </summary>
        private void increasePhaseOffset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!loop)
            {
                phasePlotBottomScale = phasePlotBottomScale - phaseRange / 10;
                if (phasePlotBottomScale < phasePlotBottomLimit)
                { phasePlotBottomScale = phasePlotBottomLimit; phaseRange = defaultPhaseRange; }
                phasePlotTopScale = phasePlotBottomScale + phaseRange;
                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete)
                { refreshTheGainOrImpedanceAndPhasePlot(); }
            }
        }

        /// <summary>
        /// Moves the phase axis up by a tenth of its range. The limit test reads phasePlotTopScale
        /// before it is recomputed below. When the test trips, the view returns to the bottom limit
        /// with the default range rather than clamping at the top.
        /// </summary>
        private void reducePhaseOffset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!loop)
            {
                phasePlotBottomScale = phasePlotBottomScale + phaseRange / 10;
                if (phasePlotTopScale > phasePlotTopLimit)
                {
                    phasePlotBottomScale = phasePlotBottomLimit;
                    phaseRange = defaultPhaseRange;
                }
                phasePlotTopScale = phasePlotBottomScale + phaseRange;
                screenRefreshIsTakingPlace = true;
                getGridLines();
                if (graphIscomplete)
                { refreshTheGainOrImpedanceAndPhasePlot(); }
            }
        }

        /// <summary>
        /// The three reference buttons leave exactly one of ch1IsReference, ch2IsReference and
        /// internalIsRefrence true before getSetUp.
        /// </summary>
        private void buttonCh1IsRef_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ch1IsReference = true;
            ch2IsReference = false;
            internalIsRefrence = false;
            getSetUp();
        }

        private void buttonCh2IsRef_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ch2IsReference = true;
            ch1IsReference = false;
            internalIsRefrence = false;
            getSetUp();
        }

        private void buttonInternalIsRef_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            internalIsRefrence = true;
            ch1IsReference = false;
            ch2IsReference = false;
            getSetUp();
        }


        /// <summary>
        /// Cycles the stop unit Hz → KHz → MHz → uHz → mHz while keeping the same frequency. The
        /// box value is converted to Hz with the old multiplier, the multiplier grows by 1000, and
        /// the box is rewritten in the new unit; for example, 5 KHz becomes 0.005 MHz. If the box
        /// does not parse, freq stays 1 Hz and that value is shown.
        /// </summary>
        private void buttonStopFrequencyUnit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string message = "\"" + TextBoxStopFreq.Text + "\"  is not a valid entry.";
            double freq = 1;
            try
            {
                double _stopFrequency = System.Convert.ToDouble(TextBoxStopFreq.Text);
                freq = _stopFrequency * stopFrequencyMultiplier; //converting to Hz

            }
            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);

            }
            stopFrequencyMultiplier = stopFrequencyMultiplier * 1000.0;

            // Past MHz the multiplier wraps round to the micro unit.
            if (stopFrequencyMultiplier > 1e6)
            {
                stopFrequencyMultiplier = 1.0e-6;
            }

            // Units whose multiplier is below minFrequency are skipped. With minFrequency 0.01,
            // the wrap goes 1e-6 → 1e-3 → 1 and lands on Hz.
            while (stopFrequencyMultiplier < minFrequency)
            {
                stopFrequencyMultiplier = stopFrequencyMultiplier * 1000.0;


            }


            // Thresholds rise in order so the last match wins: 1e-6 gives uHz, 1e-3 mHz, 1 Hz,
            // 1000 KHz and 1e6 MHz.
            buttonStopFrequencyUnit.Content = "uHz";
            if (stopFrequencyMultiplier > 0.000001) { buttonStopFrequencyUnit.Content = "mHz"; }
            if (stopFrequencyMultiplier > 0.001) { buttonStopFrequencyUnit.Content = "Hz"; }
            if (stopFrequencyMultiplier > 1) { buttonStopFrequencyUnit.Content = "KHz"; }
            if (stopFrequencyMultiplier > 1000) { buttonStopFrequencyUnit.Content = "MHz"; }
            TextBoxStopFreq.Text = System.Convert.ToString(freq / stopFrequencyMultiplier);
            getStopFrequency();
        }

        /// <summary>
        /// Same unit cycle for the start box and startFrequencyMultiplier, ending with
        /// getStartFrequency.
        /// </summary>
        private void buttonStartFrequencyUnit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string message = "\"" + TextBoxStartFreq.Text + "\"  is not a valid entry.";
            double freq = 1;
            try
            {
                double _startFrequency = System.Convert.ToDouble(TextBoxStartFreq.Text);
                freq = _startFrequency * startFrequencyMultiplier; //converting to Hz

            }
            catch
            {
                fault = true;
                System.Windows.MessageBox.Show(message, this.Title);

            }
            startFrequencyMultiplier = startFrequencyMultiplier * 1000.0;

            if (startFrequencyMultiplier > 1e6)
            {
                startFrequencyMultiplier = 1.0e-6;
            }

            while (startFrequencyMultiplier < minFrequency)
            {
                startFrequencyMultiplier = startFrequencyMultiplier * 1000.0;


            }


            buttonStartFrequencyUnit.Content = "uHz";
            if (startFrequencyMultiplier > 0.000001) { buttonStartFrequencyUnit.Content = "mHz"; }
            if (startFrequencyMultiplier > 0.001) { buttonStartFrequencyUnit.Content = "Hz"; }
            if (startFrequencyMultiplier > 1) { buttonStartFrequencyUnit.Content = "KHz"; }
            if (startFrequencyMultiplier > 1000) { buttonStartFrequencyUnit.Content = "MHz"; }
            TextBoxStartFreq.Text = System.Convert.ToString(freq / startFrequencyMultiplier);
            getStartFrequency();
        }

        /// <summary>
        /// The coupling buttons only set DCCoupled and leave getSetUp to apply it.
        /// </summary>
        private void buttonDC_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DCCoupled = true;
            getSetUp();
        }

        private void buttonAC_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DCCoupled = false;
            getSetUp();
        }

        /// <summary>
        /// Each remove button toggles its flag, so a second click brings the trace back; getSetUp
        /// runs before the redraw.
        /// </summary>
        private void removeGain_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            removeGainFromThePlot = !removeGainFromThePlot;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void removePhase_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            removePhaseFromThePlot = !removePhaseFromThePlot;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        private void removeNoisePhase_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            removeNoisePhaseFromThePlot = !removeNoisePhaseFromThePlot;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }

        /// <summary>
        /// Ignored while the scope is being calibrated. If ch2MeausrePhase is clear, the click only
        /// sets it. With the flag set, the click zooms to the two phase marks held by bodeMouse.
        /// </summary>
        private void buttonPhaseZoomIn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {

                if (!ch2MeausrePhase)
                {
                    ch2MeausrePhase = true;
                }
                else
                {
                    zoomInPhase();
                }
                getSetUp();
            }
        }

        /// <summary>
        /// Calls zoomOutPhase directly, with no flag step.
        /// </summary>
        private void buttonPhaseZoomOut_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                zoomOutPhase();
            }
        }
        /// <summary>
        /// Same two-click pattern for gain using ch1MeausreGain, which zoomInGain always clears
        /// again.
        /// </summary>
        private void buttonGainZoomIn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                if (!ch1MeausreGain)
                {
                    ch1MeausreGain = true;
                }
                else
                {
                    zoomInGain();
                }
                getSetUp();
            }

        }

        private void buttonGainZoomOut_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                zoomOutGain();
            }

        }
        /// <summary>
        /// Turns the two mouse marks into axis values and makes them the new top and bottom. Screen
        /// Y grows downward, so after sorting gainy1 ≤ gainy2, gainy1 gives the top. Example with
        /// bodeScreenHeight 400, bottom -60, range 100 and marks at 100 and 300: top = -60 + 100 ×
        /// 300/400 = 15, bottom = -60 + 100 × 100/400 = -35, range = 200/400 × 100 = 50.
        /// </summary>
        void zoomInGain()
        {
            double gainy1 = bodeMouse.gainY1;
            double gainy2 = bodeMouse.gainY2;

            if (gainy1 > gainy2)
            {
                gainy2 = bodeMouse.gainY1;
                gainy1 = bodeMouse.gainY2;
            }

            double screenY = gainy2 - gainy1;

            if (!ImpedanceIsBeingMeasured)
            {
                double _minimumRange = 1;
                if (linearVerticalScale)
                { _minimumRange = minlinearGainRange; }
                // Zooming stops once the range is at or below 1, or at or below minlinearGainRange
                // on a linear scale. The flag is still cleared below.
                if (gainRange > _minimumRange)
                { // its not too small

                    // The top is computed first because both lines need the old bottom; swapping
                    // them would shift the top by the change in bottom.
                    gainPlotTopScale = gainPlotBottom + gainRange * (bodeScreenHeight - gainy1) / bodeScreenHeight;
                    gainPlotBottom = gainPlotBottom + gainRange * (bodeScreenHeight - gainy2) / bodeScreenHeight;

                    gainRange = screenY / bodeScreenHeight * gainRange;

                }
            }
            else
            {
                // Impedance mode applies the same mapping to each selected quantity whose range is
                // above 1, all using the gain marks.
                if (resistance)
                {
                    if (resistanceRange > 1)
                    {
                        resistancePlotTopScale = resistancePlotBottomScale + resistanceRange * (bodeScreenHeight - gainy1) / bodeScreenHeight;
                        resistancePlotBottomScale = resistancePlotBottomScale + resistanceRange * (bodeScreenHeight - gainy2) / bodeScreenHeight;

                        resistanceRange = screenY / bodeScreenHeight * resistanceRange;

                    }
                }
                if (capacitance)
                {
                    if (capacitanceRange > 1)
                    {
                        capacitancePlotTopScale = capacitancePlotBottomScale + capacitanceRange * (bodeScreenHeight - gainy1) / bodeScreenHeight;
                        capacitancePlotBottomScale = capacitancePlotBottomScale + capacitanceRange * (bodeScreenHeight - gainy2) / bodeScreenHeight;

                        capacitanceRange = screenY / bodeScreenHeight * capacitanceRange;

                    }
                }
                if (inductance)
                {
                    if (inductanceRange > 1)
                    {
                        inductancePlotTopScale = inductancePlotBottomScale + inductanceRange * (bodeScreenHeight - gainy1) / bodeScreenHeight;
                        inductancePlotBottomScale = inductancePlotBottomScale + inductanceRange * (bodeScreenHeight - gainy2) / bodeScreenHeight;

                        inductanceRange = screenY / bodeScreenHeight * inductanceRange;

                    }
                }
            }

            ch1MeausreGain = false;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }
        /// <summary>
        /// Widens the visible range around its middle, clamped at the limits. For linear gain, the
        /// widening is half the range, or the whole range once it exceeds half of
        /// maxlinearGainRange, split equally below and above. Example: bottom 0 and top 4 give
        /// bottom -1 clamped to 0, top 5 and range 5.
        /// </summary>
        void zoomOutGain()
        {
            if (!ImpedanceIsBeingMeasured)
            {
                if (linearVerticalScale)
                {
                    double _maxRange = maxlinearGainRange;
                    if (gainRange < _maxRange)
                    {
                        double _offset = gainRange / 2;
                        if (gainRange > maxlinearGainRange / 2)
                        { _offset = gainRange; }
                        gainPlotBottom = gainPlotBottom - _offset / 2;
                        if (gainPlotBottom < 0)
                        { gainPlotBottom = 0; }
                        gainPlotTopScale = gainPlotTopScale + _offset / 2;
                        if (gainPlotTopScale >= maxlinearGainRange)
                        {
                            gainPlotTopScale = maxlinearGainRange;
                        }
                        gainRange = gainPlotTopScale - gainPlotBottom;
                    }

                }
                else
                {
                    // For log gain, the bottom drops by a quarter of the range, or half if it sits
                    // exactly on a limit, and the range doubles up to defaultGainRangeLog.
                    // Example: bottom -40, range 20 and a default of 100 give bottom -45, range 40
                    // and top -5.
                    double _maxRange = defaultGainRangeLog;
                    if (gainRange < _maxRange)
                    {
                        double _offset = gainRange / 2;
                        if (gainPlotBottom == gainPlotTopLimit || gainPlotBottom == gainPlotBottomLimit)
                        { _offset = gainRange; }
                        gainPlotBottom = gainPlotBottom - _offset / 2;

                        if (gainPlotBottom < gainPlotBottomLimit)
                        { gainPlotBottom = gainPlotBottomLimit; }

                        if (gainPlotBottom > gainPlotTopLimit)
                        { gainPlotBottom = gainPlotTopLimit; }

                        gainRange = 2 * gainRange;
                        if (gainRange > _maxRange)
                        { gainRange = _maxRange; }
                        gainPlotTopScale = gainPlotBottom + gainRange;

                        gainRange = gainPlotTopScale - gainPlotBottom;

                        // Once the range is within 5 of the full range, the view snaps to the full
                        // range with the bottom at -90.
                        if (_maxRange - gainRange < 5)
                        {
                            gainRange = _maxRange;
                            gainPlotBottom = -90;
                            gainPlotTopScale = _maxRange - 90;
                        }
                    }
                }
            }
            else
            {
                // Each selected impedance quantity widens by half its range, or its whole range
                // when touching a limit, split equally. It is then clamped, and snapped to the
                // full limits when the range comes within 5 of the top limit.
                if (resistance)
                {
                    if (resistanceRange < resistancePlotTopLimit)
                    {
                        double _offset = resistanceRange / 2;
                        if (resistancePlotTopScale == resistancePlotTopLimit || resistancePlotBottomScale == resistancePlotBottomLimit)
                        { _offset = resistanceRange; }
                        resistancePlotBottomScale = resistancePlotBottomScale - _offset / 2;
                        resistancePlotTopScale = resistancePlotTopScale + _offset / 2;

                        if (resistancePlotBottomScale < resistancePlotBottomLimit)
                        { resistancePlotBottomScale = resistancePlotBottomLimit; }

                        if (resistancePlotTopScale > resistancePlotTopLimit)
                        {
                            resistancePlotTopScale = resistancePlotTopLimit;
                        }

                        resistanceRange = resistancePlotTopScale - resistancePlotBottomScale;


                        if (resistancePlotTopLimit - resistanceRange < 5)
                        {
                            resistanceRange = resistancePlotTopLimit;
                            resistancePlotBottomScale = resistancePlotBottomLimit;
                            resistancePlotTopScale = resistancePlotTopLimit;
                        }
                    }
                }
                if (capacitance)
                {
                    if (capacitanceRange < capacitancePlotTopLimit)
                    {
                        double _offset = capacitanceRange / 2;
                        if (capacitancePlotTopScale == capacitancePlotTopLimit || capacitancePlotBottomScale == capacitancePlotBottomLimit)
                        { _offset = capacitanceRange; }
                        capacitancePlotBottomScale = capacitancePlotBottomScale - _offset / 2;
                        capacitancePlotTopScale = capacitancePlotTopScale + _offset / 2;

                        if (capacitancePlotBottomScale < capacitancePlotBottomLimit)
                        { capacitancePlotBottomScale = capacitancePlotBottomLimit; }

                        if (capacitancePlotTopScale > capacitancePlotTopLimit)
                        {
                            capacitancePlotTopScale = capacitancePlotTopLimit;
                        }

                        capacitanceRange = capacitancePlotTopScale - capacitancePlotBottomScale;
                        if (capacitancePlotTopLimit - capacitanceRange < 5)
                        {
                            capacitanceRange = capacitancePlotTopLimit;
                            capacitancePlotBottomScale = capacitancePlotBottomLimit;
                            capacitancePlotTopScale = capacitancePlotTopLimit;
                        }

                    }
                }
                if (inductance)
                {
                    if (inductanceRange < inductancePlotTopLimit)
                    {
                        double _offset = inductanceRange / 2;
                        if (inductancePlotTopScale == inductancePlotTopLimit || inductancePlotBottomScale == inductancePlotBottomLimit)
                        { _offset = inductanceRange; }
                        inductancePlotBottomScale = inductancePlotBottomScale - _offset / 2;
                        inductancePlotTopScale = inductancePlotTopScale + _offset / 2;

                        if (inductancePlotBottomScale < inductancePlotBottomLimit)
                        { inductancePlotBottomScale = inductancePlotBottomLimit; }
                        if (inductancePlotTopScale > inductancePlotTopLimit)
                        {
                            inductancePlotTopScale = inductancePlotTopLimit;
                        }

                        inductanceRange = inductancePlotTopScale - inductancePlotBottomScale;
                        if (inductancePlotTopLimit - inductanceRange < 5)
                        {
                            inductanceRange = inductancePlotTopLimit;
                            inductancePlotBottomScale = inductancePlotBottomLimit;
                            inductancePlotTopScale = inductancePlotTopLimit;
                        }
                    }
                }
            }

            // Clears ch1MeausreGain, so the next zoom-in click only sets it again before zooming.
            ch1MeausreGain = false;
            getSetUp();
            refreshTheGainOrImpedanceAndPhasePlot();
        }
        /// <summary>
        /// Phase version of zoomInGain, using the phase marks. When phaseRange is 1 or less,
        /// nothing happens and ch2MeausrePhase stays set.
        /// </summary>
        void zoomInPhase()
        {
            if (phaseRange > 1)
            {
                double phasey1 = bodeMouse.phaseY1;
                double phasey2 = bodeMouse.phaseY2;
                if (phasey1 > phasey2)
                {
                    phasey2 = bodeMouse.phaseY1;
                    phasey1 = bodeMouse.phaseY2;
                }

                double screenY = phasey2 - phasey1;


                phasePlotTopScale = phasePlotBottomScale + phaseRange * (bodeScreenHeight - phasey1) / bodeScreenHeight;
                phasePlotBottomScale = phasePlotBottomScale + phaseRange * (bodeScreenHeight - phasey2) / bodeScreenHeight;

                phaseRange = screenY / bodeScreenHeight * phaseRange;



                ch2MeausrePhase = false;
                getSetUp();
                refreshTheGainOrImpedanceAndPhasePlot();
            }
        }


    }
}
