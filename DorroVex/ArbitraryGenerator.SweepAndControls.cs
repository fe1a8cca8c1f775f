/*
 * Handles the sweep and auxiliary controls of the arbitrary generator window. Text boxes for sweep
 * stop frequency, sweep time and ASK zero amplitude parse typed or wheel-adjusted entries in a
 * selectable unit, range-check them, recolor the box, then store the value and regenerate the
 * output. getSweep turns the stored start and stop frequencies, sweep time, linear or exponential
 * mode and direction into a table of sine samples plus a sampling rate sent to the hardware. A
 * separate timer-driven stepped sweep (the AA001 boxes) multiplies a frequency by a fixed
 * percentage on each tick and sends it to the DDS. Many handlers act only while neither the scope
 * nor this generator is being calibrated and the generator is on; closing, switching off, saving a
 * window image and opening a saved image are handled here too.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Diagnostics;
using System.Printing;

// CyUSB.dll 
using CyUSB;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for ArbitraryGenerator.xaml
    /// </summary>
    public partial class ArbitraryGenerator : Window
    {

       #region SWEEP STOP FREQUENCY

        // SWEEP STOP FREQUENCY

        private void textBoxStopFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Typing is live-validated only while nothing is calibrating and the generator is on;
            // at any other time the box is rewritten from the stored sweepStopFrequency, so the
            // typed text does not stay.
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getStopFrequency();

            }

            else
            {
                // Restores the box from the stored value in the current unit, which discards
                // whatever was typed.
                getIndexAdjustedTextBoxSweepStopFrequencyContent();
            }
        }

        private void getStopFrequency()
        {
            
                // An empty box or a lone "." is a half-typed entry that would not parse, so it is
                // skipped without recoloring or any message.
                if (textBoxStopFrequency.Text != "" && textBoxStopFrequency.Text != ".")
                {



                    // Built before parsing so that both the catch and the range branch can show
                    // it; the limits are always quoted in Hz, whatever unit is selected.
                    string errorMessage01 = "For sweep stop frequency \"" + textBoxStopFrequency.Text + "\"" + buttonFrequencyUnit.Content +
                        "  is not a valid entry. Please enter a value between "
                         + Convert.ToString(sweepStopFrequencyLowerLimit) + " Hz and "
                         + Convert.ToString(sweepStopFrequencyUpperLimit) + " Hz.";

                    try
                    {
                        // Scales the entry to Hz by the unit index: for example "2.5" with index 1
                        // (KHz) gives 2.5 × 10^3 = 2500 Hz, and with index 2 (MHz) gives 2,500,000
                        // Hz.
                        double entryStopFrequencyTemp = Convert.ToDouble(textBoxStopFrequency.Text) * Math.Pow(10, sweepStopFrequencyUnitIndex * 3);

                        // Both limits are inclusive; an entry outside them leaves
                        // sweepStopFrequency unchanged.
                        if (entryStopFrequencyTemp <= sweepStopFrequencyUpperLimit && entryStopFrequencyTemp >= sweepStopFrequencyLowerLimit)
                        {

                            sweepStopFrequency = entryStopFrequencyTemp;

                            // The sweep-time ceiling is derived from the larger of start and stop.
                            // With a larger frequency of 1000 Hz the factor is 60,000,000 / (512 ×
                            // 1000) ≈ 117.19, so the maximum sweep time is about 117,187 µs; at
                            // 200 kHz the factor of about 0.59 is raised to 1, so the maximum is
                            // 1000 µs.
                            if (sweepStartFrequency > sweepStopFrequency)
                            {
                                sweepTimeFactor = 60000000 / (512 * sweepStartFrequency);
                                if (sweepTimeFactor < 1)
                                {
                                    sweepTimeFactor = 1;
                                }
                                double sweepTimeMaximum = 1000 * sweepTimeFactor;
                               
                                if (sweepTime > sweepTimeMaximum)
                                {
                                    // Shrinks a sweep time that now exceeds the ceiling. The
                                    // ceiling is truncated to whole µs and then expressed in the
                                    // sweep-time unit; writing the box raises its TextChanged,
                                    // which stores the new sweep time through getSweepTime.
                                    textBoxSweepTime.Text = Convert.ToString((int)sweepTimeMaximum / Math.Pow(10, sweepTimeUnitIndex * 3));

                                }
                            }
                            else
                            {
                                sweepTimeFactor = 60000000 / (512 * sweepStopFrequency);
                                if (sweepTimeFactor < 1)
                                {
                                    sweepTimeFactor = 1;
                                }
                                double sweepTimeMaximum = 1000 * sweepTimeFactor;
                               
                                if (sweepTime > sweepTimeMaximum)
                                {
                                    textBoxSweepTime.Text = Convert.ToString((int)sweepTimeMaximum / Math.Pow(10, sweepTimeUnitIndex * 3));
                                }
                            }



                            // Regenerates the output only after the new stop frequency and any
                            // sweep-time cut are in place.
                            getSignal();

                            sweepStopFreqFault = false;
                            // A valid value shows dark green, or white while the mouse is over the
                            // box; sweepStopFreqFault is cleared here.
                            if (!mouseIsInTextBoxSweepStopFreq)
                            {
                                textBoxStopFrequency.Foreground = Brushes.DarkGreen;
                            }
                            else
                            {
                                textBoxStopFrequency.Foreground = Brushes.White;
                            }

                        }
                        else
                        {
                            // Out of range: the box turns red on every keystroke, but the message
                            // box and the fault flag appear only when the entry is confirmed with
                            // Enter.
                            textBoxStopFrequency.Foreground = Brushes.Red;

                            if (stopFrequencyIsPressed)
                            {
                                MessageBox.Show(errorMessage01, Title);
                                sweepStopFreqFault = true;

                            }
                        }
                    }
                    catch
                    {
                        // An entry that does not parse turns red. On Enter the message is shown
                        // and the box is reset to the stored value in its unit.
                        textBoxStopFrequency.Foreground = Brushes.Red;

                        if (stopFrequencyIsPressed)
                        {
                            MessageBox.Show(errorMessage01, Title);
                            getIndexAdjustedTextBoxSweepStopFrequencyContent();
                        }
                    }
                }
        }

        /// <summary>
        /// Return sets stopFrequencyIsPressed around the call so that getStopFrequency reports
        /// errors in a message box; plain typing only recolors the box.
        /// </summary>
        private void textBoxStopFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                stopFrequencyIsPressed = true;
                getStopFrequency();
                stopFrequencyIsPressed = false;
            }
        }

        private void buttonStopFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                // Cycles the unit 0 → 1 → 2 → 0 (Hz, KHz, MHz). Only the displayed text changes;
                // the stored frequency in Hz stays the same.
                sweepStopFrequencyUnitIndex++;
                sweepStopFrequencyUnitIndex %= 3;
                getIndexAdjustedTextBoxSweepStopFrequencyContent();

            }
        }

        /// <summary>
        /// Shows the stored Hz value divided by 1, 1000 or 1,000,000. The decimal places grow with
        /// the unit (2, 5 or 8) so the text keeps the same resolution, for example 2500 Hz shows as
        /// 2.50000 KHz.
        /// </summary>
        private void getIndexAdjustedTextBoxSweepStopFrequencyContent()
        {
            if (sweepStopFrequencyUnitIndex == 0)
            {
                textBoxStopFrequency.Text = String.Format("{0:0.00}", (sweepStopFrequency));
                buttonStopFrequencyUnit.Content = "Hz";
            }
            else if (sweepStopFrequencyUnitIndex == 1)
            {
                textBoxStopFrequency.Text = String.Format("{0:0.00000}", (sweepStopFrequency / 1000));
                buttonStopFrequencyUnit.Content = "KHz";
            }
            else if (sweepStopFrequencyUnitIndex == 2)
            {
                textBoxStopFrequency.Text = String.Format("{0:0.00000000}", (sweepStopFrequency / 1000000));
                buttonStopFrequencyUnit.Content = "MHz";
            }
        }


       



        #endregion



        



        #region SWEEP TIME

        // SWEEP TIME


        private void textBoxSweepTime_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The step size depends on which digit the mouse is over. mousePositionX is shifted by
            // 512 + 8 and divided into 8-pixel character cells to give imagePixel.
            int mouseToGridPositionX = 512;
            double mousePositionXOffsetPlotGrid = 8;
            double v = 1;
            double powerOfTen = 1;
            int mouseInTextBoxPositionCorrection = 2;

            int convertedMousePosition = (int)((mousePositionX - mouseToGridPositionX - mousePositionXOffsetPlotGrid));
            int imagePixel = (int)(convertedMousePosition / mousePositionXOffsetPlotGrid);

            // fullScale is the decade of the current sweep time in µs, so 5000 µs gives 3.
            int fullScale = (int)Math.Log10(sweepTime);
            int maxSize = fullScale + 1;

            // The exponent works out to fullScale − imagePixel. For example, mousePositionX 536
            // gives an offset of 16 and imagePixel 2; with 5000 µs the step is 10^(4 − 2 − 2 + 1)
            // = 10 µs.
            powerOfTen = Math.Pow(10, maxSize - mouseInTextBoxPositionCorrection - imagePixel + 1);


            // The shown value: a box left red by an entry that does not parse or is not above 0
            // takes the plain step.
            double shown;
            if (!double.TryParse(textBoxSweepTime.Text, out shown) || shown > 1 || shown <= 0 || sweepTime == 0)
            {
                v = 1;
            }
            else
            {
                // A shown value between 0 and 1 scales the step up by the smallest power of ten
                // that brings it to at least 1. For example, "0.005" mS gives v = 1000, so the
                // step follows the first significant digit of the small display.
                while (shown * v < 1)
                {
                    v *= 10;
                }
            }

            powerOfTen *= v;
            // A step below 0.01 of the current unit, expressed in µs (0.01, 10 or 10,000), is
            // raised tenfold once.
            if (powerOfTen < 0.01 * Math.Pow(10, 3 * sweepTimeUnitIndex))
            {
                powerOfTen = 10 * powerOfTen;
            }

            // From zero, Math.Log10 gives no usable decade, so the step is fixed at 1 µs.
            if (sweepTime == 0)

            {
                powerOfTen = 1;
            }

            if (e.Delta > 0)
            {
                sweepTime += powerOfTen;
            }
            else

            {
                sweepTime -= powerOfTen;
            }


            // Clamps to the fixed limits. sweepTimeFactor is not applied here, unlike the
            // typed-entry check in getSweepTime.
            if (sweepTime < sweepTimeLowerLimit)
            {
                sweepTime = sweepTimeLowerLimit;
            }
            if (sweepTime > sweepTimeUpperLimit)
            {
                sweepTime = sweepTimeUpperLimit;
            }
            // Rewrites the box from the new value first, then validates and applies it through the
            // same path as typed text.
            getIndexAdjustedTextBoxSweepTimeContent();
            getSweepTime();
        }

        private void textBoxSweepTime_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Same gate as the stop-frequency box: outside it, the box is reset from sweepTime.
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getSweepTime();

            }

            else
            {
                getIndexAdjustedTextBoxSweepTimeContent();
            }
        }

        private void textBoxSweepTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The flag enables message boxes and the fault flag in getSweepTime for this one
                // confirmed entry.
                sweepTimeIsPressed = true;
                getSweepTime();
                sweepTimeIsPressed = false;
            }
        }

        private void getSweepTime()
        {
            // Half-typed entries ("" or ".") are ignored.
            if (textBoxSweepTime.Text != "" && textBoxSweepTime.Text != ".")
            {



                // The quoted upper limit is the effective ceiling, sweepTimeUpperLimit ×
                // sweepTimeFactor, shown in mS and truncated to an integer.
                string errorMessage01 = "For sweep time \"" + textBoxSweepTime.Text + "\"" + buttonSweepTimeUnit.Content +
                    "  is not a valid entry. Please enter a value between "
                     + Convert.ToString(sweepTimeLowerLimit) + " uS and "
                     + Convert.ToString((int)(sweepTimeUpperLimit * sweepTimeFactor / 1000)) + " mS.";

                try
                {
                    // Converts to µs: index 0 is µs, 1 multiplies by 1000 (mS), 2 by 1,000,000
                    // (S).
                    double entrySweepTimeTemp = Convert.ToDouble(textBoxSweepTime.Text) * Math.Pow(10, sweepTimeUnitIndex * 3);

                    // The upper bound grows with sweepTimeFactor, so a lower sweep frequency
                    // allows a longer sweep.
                    if (entrySweepTimeTemp <= sweepTimeUpperLimit * sweepTimeFactor && entrySweepTimeTemp >= sweepTimeLowerLimit)
                    {

                        sweepTime = entrySweepTimeTemp;


                        // The table is rebuilt only after sweepTime holds the accepted value.
                        getSignal();

                        sweepTimeFault = false;
                        if (!mouseIsInTextBoxSweepTime)
                        {
                            textBoxSweepTime.Foreground = Brushes.DarkGreen;
                        }
                        else
                        {
                            textBoxSweepTime.Foreground = Brushes.White;
                        }

                    }
                    else
                    {
                        // Out of range only colors the box until Enter confirms it; then the
                        // message is shown and sweepTimeFault is set.
                        textBoxSweepTime.Foreground = Brushes.Red;

                        if (sweepTimeIsPressed)
                        {
                            MessageBox.Show(errorMessage01, Title);
                            sweepTimeFault = true;

                        }
                    }
                }
                catch
                {
                    // On an entry that does not parse, Enter also restores the box from the stored
                    // sweepTime.
                    textBoxSweepTime.Foreground = Brushes.Red;

                    if (sweepTimeIsPressed)
                    {
                        MessageBox.Show(errorMessage01, Title);
                        getIndexAdjustedTextBoxSweepTimeContent();
                    }
                }
            }
        }

        private void buttonSweepTimeUnit_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                // Cycles uS → mS → S → uS without changing the stored µs value.
                sweepTimeUnitIndex++;
                sweepTimeUnitIndex %= 3;
                getIndexAdjustedTextBoxSweepTimeContent();

            }
        }

        /// <summary>
        /// Renders sweepTime (µs) in the selected unit; the extra decimal places keep µs resolution
        /// at larger units.
        /// </summary>
        private void getIndexAdjustedTextBoxSweepTimeContent()
        {
            if (sweepTimeUnitIndex == 0)
            {
                textBoxSweepTime.Text = String.Format("{0:0.00}", (sweepTime));
                buttonSweepTimeUnit.Content = "uS";
            }
            else if (sweepTimeUnitIndex == 1)
            {
                textBoxSweepTime.Text = String.Format("{0:0.00000}", (sweepTime * 0.001));
                buttonSweepTimeUnit.Content = "mS";
            }
            else if (sweepTimeUnitIndex == 2)
            {
                textBoxSweepTime.Text = String.Format("{0:0.00000000}", (sweepTime * 0.000001));
                buttonSweepTimeUnit.Content = "S";
            }
        }

        #endregion



        #region EXPONENTIAL & LINEAR


        private void buttonLinearSweep_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {

                // Acts only on a real mode change. It reconfigures with getSetup, rebuilds the
                // sweep table with getSweep, then refreshes the points through updateArbpoints, in
                // that order.
                if (!linearSweep)
                {
                    linearSweep = true;
                    getSetup();
                    getSweep();
                    updateArbpoints();

                }

            }
        }
        private void buttonExpoSweep_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {

                // Switching to exponential follows the same setup, rebuild and refresh sequence.
                if (linearSweep)
                {
                    linearSweep = false;
                    getSetup();
                    getSweep();
                    updateArbpoints();
                }

            }

        }

        private void buttonSweepDirection_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                // Only flips the flag and calls getSetup; this handler does not call getSweep
                // itself.
                sweepDirection = !sweepDirection;
                getSetup();
            }

        }



        /// <summary>
        /// Fits one sweep into the sample table. It first picks a table length and sampling rate so
        /// that the table lasts sweepTime µs, then fills signal with a linear or exponential chirp
        /// in the chosen direction. It also records the parameters it used.
        /// </summary>
        private static void getSweep()
        {

            // Starts from the default rate each time, so repeated calls do not compound earlier
            // scaling.
            arbSamplingFreq = defaultSamplingFrequency;
            double memorySize = arbSignalPlot.arbDataSize;
            double originalSweepFreq = memorySize / arbSamplingFreq;
            // originalSweepFreq is the play time of the full table in seconds. targetSweepFreq is
            // that time divided by the requested sweep time in seconds, so a value above 1 means
            // the full table is too long.
            double targetSweepFreq = originalSweepFreq / sweepTime * 1000000;

            if (targetSweepFreq > 1)
            {
                // The table is shortened instead. With, say, a 4096-point table at 1,000,000
                // samples/s (4096 µs) and a sweep time of 1000 µs, the ratio is 4.096 and the
                // length becomes 1000 points. The rate is then corrected by the truncation ratio
                // hardwareMemorySize / intermediateMemorySize, which is at most 1.
                double intermediateMemorySize = (double)arbSignalPlot.arbDataSize / targetSweepFreq;
                hardwareMemorySize = (int)intermediateMemorySize;
                arbSamplingFreq *= hardwareMemorySize / intermediateMemorySize;
                sendSamplingfreq(arbSamplingFreq);
            }
            else
            {
                // A sweep longer than the full table keeps every point and slows the rate. In the
                // same example, a 8192 µs sweep gives a ratio of 0.5 and 500,000 samples/s.
                arbSamplingFreq *= targetSweepFreq;
                sendSamplingfreq(arbSamplingFreq);
                hardwareMemorySize = arbSignalPlot.arbDataSize;
            }




            // Start and stop within 0.1% of each other also take the linear path, because the
            // exponential form divides by a logarithm of their ratio that is near zero.
            if (linearSweep || (Math.Abs(1 - sweepStopFrequency / sweepStartFrequency) < 0.001))
            {
                // The phase below is i × (f0 + i × step), whose rate of change is f0 + 2 × i ×
                // step. Halving the step makes the instantaneous frequency reach the end frequency
                // at the last sample rather than twice the span.
                double sweepSteps = (sweepStopFrequency - sweepStartFrequency) / hardwareMemorySize;
                sweepSteps /= 2;
                if (sweepDirection)
                {
                    for (int i = 0; i < hardwareMemorySize; i++)
                    {
                        // Each sample is a sine of amplitude digitalPeak around digitalHalfScale,
                        // truncated to int. This direction runs from start to stop.
                        signal[i] = (int)(digitalPeak * Math.Sin(i * 2 * Math.PI * (sweepStartFrequency + i * sweepSteps) / arbSamplingFreq) + digitalHalfScale);
                    }
                }
                else
                {
                    // Reverse direction: starts at the stop frequency and moves by the same
                    // per-sample step toward the start frequency.
                    for (int i = 0; i < hardwareMemorySize; i++)
                    {
                        signal[i] = (int)(digitalPeak * Math.Sin(i * 2 * Math.PI * (sweepStopFrequency - i * sweepSteps) / arbSamplingFreq) + digitalHalfScale);
                    }
                }
            }
            else
            {

                // A zero frequency would make the logarithm or the division below fail, so it is
                // replaced by a tiny positive value. Note that this writes the shared field
                // itself.
                if (sweepStartFrequency == 0)
                {
                    sweepStartFrequency = 0.00000000000000000001;
                }

                if (sweepStopFrequency == 0)
                {
                    sweepStopFrequency = 0.00000000000000000001;
                }


                if (sweepDirection)
                {
                    // The phase 2π × f0 × N / (fs × a) × (e^(i × a / N) − 1), with a = ln(f1/f0),
                    // has instantaneous frequency f0 × e^(i × a / N). That is f0 at i = 0 and
                    // reaches f1 after N samples, rising by a constant ratio per sample.
                    double tempSweepClockA = (Math.Log(sweepStopFrequency / sweepStartFrequency));
                    for (int i = 0; i < hardwareMemorySize; i++)
                    {
                        signal[i] = (int)(digitalPeak * Math.Sin(2 * Math.PI * sweepStartFrequency * hardwareMemorySize / (arbSamplingFreq * tempSweepClockA) * (Math.Pow(Math.E, i * tempSweepClockA / hardwareMemorySize) - 1)) + digitalHalfScale);
                    }
                }
                else
                {

                    // Same exponential form mirrored: it starts at the stop frequency and moves
                    // toward the start frequency.
                    double tempSweepClockA = (Math.Log(sweepStartFrequency / sweepStopFrequency));
                    for (int i = 0; i < hardwareMemorySize; i++)
                    {
                        signal[i] = (int)(digitalPeak * Math.Sin(2 * Math.PI * sweepStopFrequency * hardwareMemorySize / (arbSamplingFreq * tempSweepClockA) * (Math.Pow(Math.E, i * tempSweepClockA / hardwareMemorySize) - 1)) + digitalHalfScale);
                    }
                }
            }



            // After the decrement, hardwareMemorySize is the index of the last sample written; the
            // same value becomes modulationTriggerMemoryLocation.
            hardwareMemorySize--;
            modulationTriggerMemoryLocation = hardwareMemorySize;
            // Snapshots the sweep time, frequencies and direction that this table was built from.
            previousSweepTime = sweepTime;
            previousSweepStartFrequency = sweepStartFrequency;
            previousSweepStopFrequency = sweepStopFrequency;
            previousSweepDirection = sweepDirection;

        }

        #endregion


        /// <summary>
        /// Parses the ASK zero-level amplitude in mV (unit index 0) or V (index 1, × 1000). A
        /// negative entry is rejected. Any other value is clamped to 0 … peakToPeakAmplitude, then
        /// written back in the current unit.
        /// </summary>
        private void getASKZeroAmplitude()
        {
            if (textBoxASKZeroAmplitude.Text != "" && textBoxASKZeroAmplitude.Text != ".")
            {

                string errorMessage01 = "Invalid entry";

                try
                {
                    double entryASKAmplitudeTemp = Convert.ToDouble(textBoxASKZeroAmplitude.Text) * Math.Pow(10.0, ASKZeroAmplitudeUnitIndex * 3);

                    // A negative entry is only colored red until Enter. With Enter the message is
                    // shown, the box is reset to "0" (which raises TextChanged again) and
                    // ASKZeroAmplitudeFault is set.
                    if (entryASKAmplitudeTemp < 0)
                    {
                        textBoxASKZeroAmplitude.Foreground = Brushes.Red;

                        if (ASKZeroAmplitudeIsPressed)
                        {
                            MessageBox.Show(errorMessage01, Title);
                            textBoxASKZeroAmplitude.Text = Convert.ToString(0);
                            ASKZeroAmplitudeFault = true;

                        }

                    }
                    else
                    {
                        ASKZeroAmplitudeFault = false;
                        ASKZeroAmplitude = entryASKAmplitudeTemp;

                        if (ASKZeroAmplitude<0)
                        {
                            ASKZeroAmplitude=0;

                        }

                        // Caps the zero level at the current peak-to-peak amplitude. For example,
                        // 3.5 V typed against 2000 mV peak-to-peak is stored as 2000 mV.
                        if (ASKZeroAmplitude > peakToPeakAmplitude)
                        {
                            ASKZeroAmplitude = peakToPeakAmplitude;

                        }

                     
                        getIndexAdjustedTextBoxASKZeroAmplitudeContent();
                        // The keyed table is rebuilt only while ASK is the selected signal; the
                        // reset also writes "0" into this box, whatever the signal, before any
                        // sampling rate is set.
                        if (ASK) getASK();





                    }
                }
                catch
                {
                    // An entry that does not parse is shown in red. On Enter, the box is restored
                    // from the stored ASKZeroAmplitude.
                    textBoxASKZeroAmplitude.Foreground = Brushes.Red;

                    if (ASKZeroAmplitudeIsPressed)
                    {
                        MessageBox.Show(errorMessage01, Title);
                        getIndexAdjustedTextBoxASKZeroAmplitudeContent();
                    }
                }
            }
        }

        private void textBoxASKZeroAmplitude_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int mouseToGridPositionX = 512;
            double mousePositionXOffsetPlotGrid = 8;
            double v = 1;
            double powerOfTen = 1;
            int mouseInTextBoxPositionCorrection = 2;

            
            int convertedMousePosition = (int)((mousePositionX - mouseToGridPositionX - mousePositionXOffsetPlotGrid));
            int imagePixel = (int)(convertedMousePosition / mousePositionXOffsetPlotGrid);

            // Same digit-position step as the sweep-time wheel, but scaled by the decade of
            // peakToPeakAmplitude rather than the current value.
            int fullScale = (int)Math.Log10(peakToPeakAmplitude);
            int maxSize = fullScale+1;

            powerOfTen = Math.Pow(10, maxSize-mouseInTextBoxPositionCorrection-imagePixel+1);


            // The shown value: a box left red by an entry that does not parse or is not above 0
            // takes the plain step.
            double shown;
            if (!double.TryParse(textBoxASKZeroAmplitude.Text, out shown) || shown > 1 || shown <= 0 || ASKZeroAmplitude == 0)
            {
                v = 1;
            }
            else
            {
                while (shown * v < 1)
                {
                    v *= 10;
                }
            }

            powerOfTen *= v;
            // The minimum step is 0.01 of the current unit in mV: 0.01 mV in mV mode and 10 mV in
            // V mode.
            if (powerOfTen < 0.01 * Math.Pow(10,3*ASKZeroAmplitudeUnitIndex))
            {
                powerOfTen = 10 * powerOfTen;
            }

            if (ASKZeroAmplitude == 0)

            {
                // From zero, the step is 1 mV.
                powerOfTen = 1;
            }

            if (e.Delta > 0)
            {
                ASKZeroAmplitude += powerOfTen;
            }
            else

            {
                ASKZeroAmplitude -= powerOfTen;
            }


            // Wheel changes are held within 0 … peakToPeakAmplitude before the box is rewritten
            // and re-validated.
            if (ASKZeroAmplitude < 0)
            {
                ASKZeroAmplitude = 0;
            }
            if (ASKZeroAmplitude > peakToPeakAmplitude)
            {
                ASKZeroAmplitude = peakToPeakAmplitude;
            }
            getIndexAdjustedTextBoxASKZeroAmplitudeContent();
            getASKZeroAmplitude();
        }

        private void getIndexAdjustedTextBoxASKZeroAmplitudeContent()
        {
            if (ASKZeroAmplitudeUnitIndex == 0)
            {
                // Whole mV in mV mode; three decimals in V mode, which keeps 1 mV resolution.
                textBoxASKZeroAmplitude.Text = String.Format("{0:0}", (ASKZeroAmplitude));
                buttonASKZeroAmplitudeUnit.Content = "mV";
            }
            else 
            {
                textBoxASKZeroAmplitude.Text = String.Format("{0:0.000}", (ASKZeroAmplitude/1000));
                buttonASKZeroAmplitudeUnit.Content = "V";
            }
        }

        private void textBoxASKZeroAmplitude_MouseEnter(object sender, MouseEventArgs e)
        {
            // These mouse enter and leave flags record whether the pointer is over the ASK box.
            mouseIsInTextBoxASKZeroAmplitude = true;
        }

        private void textBoxASKZeroAmplitude_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxASKZeroAmplitude = false;
        }

       

        private void textBoxASKZeroAmplitude_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return enables the message boxes and fault flag in getASKZeroAmplitude for this
                // one call.
                ASKZeroAmplitudeIsPressed = true;
                getASKZeroAmplitude();
                ASKZeroAmplitudeIsPressed = false;
            }
        }

        private void textBoxASKZeroAmplitude_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Outside the calibration and generator-on gate, the box is reset to the stored
            // amplitude.
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getASKZeroAmplitude();

            }

            else
            {
                getIndexAdjustedTextBoxASKZeroAmplitudeContent();
            }
        }



        private void buttonASKZeroAmplitudeUnit_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                ASKZeroAmplitudeUnitIndex++;
                // This unit toggles between two states (mV, V), unlike the three-state sweep
                // units.
                ASKZeroAmplitudeUnitIndex %= 2;
                getIndexAdjustedTextBoxASKZeroAmplitudeContent();

            }
        }

     

        private void ArbitraryGenerator_Closed(object sender, EventArgs e)
        {
            // Closing runs the full shutdown in getClosingSetUP.
            getClosingSetUP();


        }

        private void buttonRecallPlot_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                try
                {
                    // Create OpenFileDialog 
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                    // Set filter for file extension and default file extension 
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    // The dialog starts in a subfolder of the user's Documents folder, with a
                    // default name and a .bmp extension.
                    dlg.FileName = "ArbitraryGeneratorPlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                    // Display OpenFileDialog by calling ShowDialog method 
                    Nullable<bool> result = dlg.ShowDialog();

                    // Get the selected file name and open it 
                    if (result == true)
                    {
                        // Open document 
                        string filename = dlg.FileName;
                        // Opens the chosen file with the shell's default application for its type.
                        // Errors from the dialog or the launch are shown in a message box.
                        Process.Start(new ProcessStartInfo(filename) { UseShellExecute = true });

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        private void buttonSavePlot_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                try
                {
                    // Configure save file dialog box
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                    // Set filter for file extension and default file extension
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "ArbitraryGeneratorPlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                    // Display save file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    // Process save file dialog box results
                    if (result == true)
                    {
                        // Captures the whole window at its current size, at 96 dpi in Pbgra32.
                        int height = (int)this.ActualHeight;
                        int width = (int)this.ActualWidth;
                        RenderTargetBitmap targetBitmap = new RenderTargetBitmap(width,
                           height, 96.0, 96.0, PixelFormats.Pbgra32);
                        targetBitmap.Render(this);

                        // Save document 
                        string filename = dlg.FileName;
                        // The encoder is chosen from the lower-cased extension of the chosen name.
                        string extension = System.IO.Path.GetExtension(dlg.FileName).ToLower();

                        BitmapEncoder pngEncoder;

                        if (extension == ".bmp")
                        {
                            pngEncoder = new BmpBitmapEncoder();
                        }
                        else if (extension == ".gif")
                        {
                            pngEncoder = new GifBitmapEncoder();
                        }
                        else if (extension == ".png")
                        {
                            pngEncoder = new PngBitmapEncoder();
                        }
                        else if (extension == ".jpg")
                        {
                            pngEncoder = new JpegBitmapEncoder();
                        }
                        else
                        {

                            // Any other extension returns without writing a file.
                            return;
                        }

                        pngEncoder.Frames.Add(BitmapFrame.Create(targetBitmap));
                        // File.Create creates the file or overwrites an existing one; the using
                        // block closes the stream after the encoder writes it.
                        using (Stream stm = File.Create(filename))
                        {
                            pngEncoder.Save(stm);
                        }


                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        


        #region Turn the arb on and off Far away controls

        /// <summary>
        /// Shutdown when the window closes. It tells Menu its setup must change and that the
        /// generator is gone, switches the generator off, and sends a fixed command. It then
        /// detaches this window's elements from mainGrid and restores arbFrequencyLimit.
        /// </summary>
        private void getClosingSetUP()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            Menu.generator = false;

            // Turning off first zeroes amplitude, offset and DDS frequency before the fixed
            // command below is sent.
            turnTheGenratorOff();

            


            // The first six output bytes are filled with fixed values and sent in one
            // USBDevice.send() call.
            USBDevice.dataOut[1] = 0x3;

            USBDevice.dataOut[0] = 0x0;
            USBDevice.dataOut[3] = 0x0;
            USBDevice.dataOut[2] = 0x0;

            USBDevice.dataOut[4] = 0x80;
            USBDevice.dataOut[5] = 0x0;
            USBDevice.send();
          

            closeMessageWindow = true;


            arbGenActive = false;
            // Removes arbMini, sp and arbStandard from mainGrid, and marks the generator inactive
            // just before.
            mainGrid.Children.Remove(arbMini);
            mainGrid.Children.Remove(sp);
            mainGrid.Children.Remove(arbStandard);

            // Puts arbFrequencyLimit back to 15,000,000 after the generator closes.
            arbFrequencyLimit = 15000000;

            GC.Collect();

        }



        ~ArbitraryGenerator()
        {
            GC.Collect();
        }

        #endregion


        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void buttonSingle_Click(object sender, RoutedEventArgs e)
        {
            // Single mode stops the stepped sweep when it passes the stop frequency; continuous
            // mode wraps back to the start. The two buttons are lit to match.
            AA004SingleSweep = true;
            buttonSingle.Background = paint.getOnBrush();
            buttonContinuous.Background = paint.getOffBrush();
        }


        private void buttonContinuous_Click(object sender, RoutedEventArgs e)
        {
            AA004SingleSweep = false;
            buttonSingle.Background = paint.getOffBrush();
            buttonContinuous.Background = paint.getOnBrush();
        }


        private void buttonStart_Click(object sender, RoutedEventArgs e)
        {

            // A running sweep ignores Start. All four AA001 boxes are re-read first; an invalid
            // box shows a message and keeps its previous value.
            if (AA004SweepStopped)
            {
                getAA001DwellTime();
                getAA001FrequencyIncrement();
                getAA001StartFrequency();
                getAA001StopFrequency();

                // Stop must be strictly above start, because the sweep only moves upward by
                // multiplying.
                if (AA001StopFrequency > AA001StartFrequency)
                {
                    buttonSweeping.Content = "Sweeping";

                    AA004SweepStopped = false;
                    GC.Collect();
                    newFrequency = AA001StartFrequency;
                    // Dwell time is given in seconds (1–20) and converted to whole milliseconds
                    // for the timer interval.
                    myDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(AA001DwellTime * 1000));
                    // The handler is added on each start and removed in stopAA001Sweep, so only
                    // one Each_Tick stays attached across restarts.
                    myDispatcherTimer.Tick += new EventHandler(Each_Tick);
                    myDispatcherTimer.Start();
                }
                else
                {
                    MessageBox.Show("The stop frequency must be bigger than the start frequency.");
                }
            }
        }

        private void Each_Tick(object o, EventArgs sender)
        {
            getAA001Sweep();
        }

        private void getAA001Sweep()
        {
          
            // Checked before sending, so the last frequency sent is the last step not above the
            // stop frequency.
            if ((newFrequency > AA001StopFrequency))
            {
                if (AA004SingleSweep)
                {
                    stopAA001Sweep();
                    return;
                }
                else
                {
                    newFrequency = AA001StartFrequency;
                }
            }
          
            // AA001 values are in MHz; updateTheDDSFrequency is given Hz.
            updateTheDDSFrequency(newFrequency*1000000);
            // Geometric stepping: start 1 MHz with a 10% increment gives 1, 1.1, 1.21, 1.331 …
            // MHz.
            newFrequency = newFrequency * (1 + AA001FrequencyIncrement / 100);
        }

        private void buttonStop_Click(object sender, RoutedEventArgs e)
        {
            stopAA001Sweep();
        }

        private void stopAA001Sweep()
        {
            // Stops only a running sweep. A new EventHandler for the same method and target
            // removes the one added at start.
            if (AA004SweepStopped == false)
            {
                myDispatcherTimer.Stop();
                myDispatcherTimer.Tick -= new EventHandler(Each_Tick);
               
                GC.Collect();
                buttonSweeping.Content = "Stopped";
                AA004SweepStopped = true;
            }
        }

        private void textBoxAA001FreqStepTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {

                getAA001DwellTime();

            }
        }

        /// <summary>
        /// Accepts 1–20 s inclusive; anything else shows a message and keeps the old dwell time.
        /// </summary>
        private void getAA001DwellTime()
        {
            double maxFreqStepTime = 20;
            double minFreqStepTime = 1;
            if (textBoxAA001FreqStepTime.Text != "" && textBoxAA001FreqStepTime.Text != ".")
            {
                string errorMessage01 = "For this signal \"" + textBoxAA001FreqStepTime.Text + "\"" + "S" +
                    " is not a valid entry. Please enter a value between "
                    + Convert.ToString(minFreqStepTime) + "  and " + Convert.ToString(maxFreqStepTime) + "S.";

                try
                {
                    double entryAA001FreqStepTime = Convert.ToDouble(textBoxAA001FreqStepTime.Text);
                    if (entryAA001FreqStepTime <= maxFreqStepTime && entryAA001FreqStepTime >= minFreqStepTime)
                    {

                        AA001DwellTime = entryAA001FreqStepTime;
                    }
                    else
                    {
                        MessageBox.Show(errorMessage01, Title);

                    }
                }
                catch
                {
                    MessageBox.Show(errorMessage01, Title);

                }
            }
        }

        private void textBoxAA001FreqIncrement_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                getAA001FrequencyIncrement();

            }
        }

        private void getAA001FrequencyIncrement()
        {
            // The increment is a percentage from 0.1 to 10 inclusive.
            double maxFreqIncrement = 10;
            double minFreqIncrement = 0.1;
            if (textBoxAA001FreqIncrement.Text != "" && textBoxAA001FreqIncrement.Text != ".")
            {
                string errorMessage01 = "For this signal \"" + textBoxAA001FreqIncrement.Text + "\"" + "%" +
                    "  is not a valid entry. Please enter a value between "
                    + Convert.ToString(minFreqIncrement) + "  and " + Convert.ToString(maxFreqIncrement) + "%.";

                try
                {
                    double entryAA001FreqIncrement = Convert.ToDouble(textBoxAA001FreqIncrement.Text);
                    if (entryAA001FreqIncrement <= maxFreqIncrement && entryAA001FreqIncrement >= minFreqIncrement)
                    {

                        AA001FrequencyIncrement = entryAA001FreqIncrement;
                    }
                    else
                    {
                        MessageBox.Show(errorMessage01, Title);

                    }
                }
                catch
                {
                    MessageBox.Show(errorMessage01, Title);

                }
            }
        }

        private void textBoxAA001StartFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                getAA001StartFrequency();

            }
        }

        private void getAA001StartFrequency()
        {
            // Start frequency in MHz, from 0.01 to 84 inclusive. The stop frequency uses the same
            // range, and Start enforces the order between the two.
            double maxFreqStart = 84;
            double minFreqStart = 0.01;
            if (textBoxAA001StartFreq.Text != "" && textBoxAA001StartFreq.Text != ".")
            {
                string errorMessage01 = "For this signal \"" + textBoxAA001StartFreq.Text + "\"" + "MHz" +
                    "  is not a valid entry. Please enter a value between "
                    + Convert.ToString(minFreqStart) + "  and " + Convert.ToString(maxFreqStart) + " MHz.";

                try
                {
                    double entryAA001FreqStart = Convert.ToDouble(textBoxAA001StartFreq.Text);
                    if (entryAA001FreqStart <= maxFreqStart && entryAA001FreqStart >= minFreqStart)
                    {

                        AA001StartFrequency = entryAA001FreqStart;
                    }
                    else
                    {
                        MessageBox.Show(errorMessage01, Title);

                    }
                }
                catch
                {
                    MessageBox.Show(errorMessage01, Title);

                }
            }
        }

        private void textBoxAA001StopFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                getAA001StopFrequency();

            }
        }

        private void getAA001StopFrequency()
        {
            double maxFreqStop = 84;
            double minFreqStop = 0.01;
            if (textBoxAA001StopFreq.Text != "" && textBoxAA001StopFreq.Text != ".")
            {
                string errorMessage01 = "For this signal \"" + textBoxAA001StopFreq.Text + "\"" + "MHz" +
                    "  is not a valid entry. Please enter a value between "
                    + Convert.ToString(minFreqStop) + "  and " + Convert.ToString(maxFreqStop) + " MHz.";

                try
                {
                    double entryAA001FreqStop = Convert.ToDouble(textBoxAA001StopFreq.Text);
                    if (entryAA001FreqStop <= maxFreqStop && entryAA001FreqStop >= minFreqStop)
                    {
                        AA001StopFrequency = entryAA001FreqStop;
                    }
                    else
                    {
                        MessageBox.Show(errorMessage01, Title);

                    }
                }
                catch
                {
                    MessageBox.Show(errorMessage01, Title);

                }
            }
        }

        private void buttonContinueous_Click(object sender, RoutedEventArgs e)
        {
            // Continuous output: the one-cycle flag is cleared, continueous is its inverse, and
            // the flag is passed to getSecondWordByteLSB. When Menu.VNAIsAvailable is set, the
            // call is repeated with true. The scope is then set and getSetup runs.
            arbGenerateOneCycleOfTheOutEnable = false;
            continueous = !arbGenerateOneCycleOfTheOutEnable;
            USBDevice.getSecondWordByteLSB(0, arbGenerateOneCycleOfTheOutEnable);
            if (Menu.VNAIsAvailable)
                USBDevice.getSecondWordByteLSB(0, true);
            USBDevice.setScope();
            getSetup();
        }

        private void buttonSingleSend_Click(object sender, RoutedEventArgs e)
        {
            // Single-cycle output sets the flag the other way, repeats the call with true when
            // Menu.VNA is set, then updates the scope and setup in the same order.
            arbGenerateOneCycleOfTheOutEnable = true;
            continueous = !arbGenerateOneCycleOfTheOutEnable;
            USBDevice.getSecondWordByteLSB(0, arbGenerateOneCycleOfTheOutEnable);
            if (Menu.VNA)
                USBDevice.getSecondWordByteLSB(0, true);
            USBDevice.setScope();
            getSetup();
        }

        private void buttonSend_Click(object sender, RoutedEventArgs e)
        {
            USBDevice.send();
        }

        private void buttonOnOff_Click(object sender, RoutedEventArgs e)
        {
            // getSetup runs with the new state before the branch. Switching on runs reset;
            // switching off runs the full off sequence.
            generatorIsOn = !generatorIsOn;
	    getSetup();
            if (generatorIsOn)
            {


                reset();
            }
            else
            {
                turnTheGenratorOff();           

            }

        }

        private void turnTheGenratorOff()
        {
            // reset runs first. The generator is then forced off and reconfigured, and arbgen is
            // cleared. Amplitude, offset and DDS frequency are sent as zero, so the output goes
            // quiet even if this was called while the generator was already off.
            reset();

            generatorIsOn = false;
            getSetup();
            arbgen = false;
            sendAmplitude(0);
            sendOffset(0);
            updateTheDDSFrequency(0);

        
        }

       

    }
}
