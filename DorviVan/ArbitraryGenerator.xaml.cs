/*
 * Handles input for the generator window's parameter text boxes: hover colouring, mouse-wheel
 * stepping of frequency, amplitude and offset, and commits from typing or the Enter key that
 * parse, range-check and store the values. Mouse enter and leave handlers only set per-box hover
 * flags; Mouse_MouseMove records the cursor position and repaints every box from those flags and
 * the matching fault flags. The wheel handlers use the stored cursor X to choose which digit to
 * step, clamp the result, rewrite the box and then commit it. Commits run only while the generator
 * is on and neither the scope nor the generator is being calibrated; otherwise a text change
 * redraws the stored value.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DorviVan
{
public partial class ArbitraryGenerator : Window
    {

        #region Event Handlers
        /// <summary>
        /// Does something only when no calibration is running and the generator is on. It resets
        /// stackPanelIndex to 0 and clears needToUpdateTheMemory before calling getSetup, so
        /// getSetup runs with that flag false.
        /// </summary>
        private void buttonSincExpoPreviousMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // This three-part gate is the same one that decides, in each TextChanged handler,
            // whether typed text is committed or overwritten.
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                stackPanelIndex = 0;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }
        #endregion


        /// <summary>
        /// Runs on every mouse move. It stores the cursor position that the wheel handlers later
        /// turn into a digit position, and it repaints each parameter box. A hovered box gets a
        /// dark green background; an unhovered box gets a white one. The text is red while that
        /// box's fault flag is set, and otherwise the contrasting colour: white on green, dark
        /// green on white. A hover change therefore shows only on the next mouse move, not at the
        /// moment the enter or leave handler sets its flag.
        /// </summary>
        private void Mouse_MouseMove(object sender, MouseEventArgs e)
        {
            // GetPosition(null) gives the position relative to the window root, and the cast to
            // int truncates it. Only X is read by the wheel handlers in this code.
            mousePositionX = (int)e.GetPosition(null).X;
            mousePositionY = (int)e.GetPosition(null).Y;

            if (mouseIsInTextBoxFreq == true)
            {
                textBoxFrequency.Background = Brushes.DarkGreen;

                if (freqFault == false)
                {
                    textBoxFrequency.Foreground = Brushes.White;

                }
                else
                {
                    textBoxFrequency.Foreground = Brushes.Red;
                }
            }
            else
            {
                textBoxFrequency.Background = Brushes.White;

                if (freqFault == false)
                {
                    textBoxFrequency.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    textBoxFrequency.Foreground = Brushes.Red;
                }
            }

            if (mouseIsInTextBoxAmp == true)
            {
                textBoxAmplitude.Background = Brushes.DarkGreen;

                if (ampFault == false)
                {
                    textBoxAmplitude.Foreground = Brushes.White;
                }
                else
                {
                    textBoxAmplitude.Foreground = Brushes.Red;

                }
            }
            else
            {
                textBoxAmplitude.Background = Brushes.White;

                if (ampFault == false)
                {
                    textBoxAmplitude.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    textBoxAmplitude.Foreground = Brushes.Red;
                }

            }

            if (mouseIsInTextBoxASKZeroAmplitude == true)
            {
                textBoxASKZeroAmplitude.Background = Brushes.DarkGreen;
                if (ASKZeroAmplitudeFault == false)
                {
                    textBoxASKZeroAmplitude.Foreground = Brushes.White;
                }
                else
                {
                    textBoxASKZeroAmplitude.Foreground = Brushes.Red;
                }
            }
            else
            {
                textBoxASKZeroAmplitude.Background = Brushes.White;
                if (ASKZeroAmplitudeFault == false)
                {
                    textBoxASKZeroAmplitude.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    textBoxASKZeroAmplitude.Foreground = Brushes.Red;
                }
            }

            // The offset box has no fault flag, so this method never paints its text red.
            if (mouseIsInTextBoxOff == true)
            {
                textBoxOffset.Background = Brushes.DarkGreen;
                textBoxOffset.Foreground = Brushes.White;

            }
            else
            {
                textBoxOffset.Background = Brushes.White;
                textBoxOffset.Foreground = Brushes.DarkGreen;
            }

            if (mouseIsInTextBoxDuty == true)
            {
                textBoxDutyCycle.Background = Brushes.DarkGreen;
                if (dutyCycleFault == false)
                {
                    textBoxDutyCycle.Foreground = Brushes.White;
                }
                else
                {
                    textBoxDutyCycle.Foreground = Brushes.Red;
                }
                // The adjusted duty-cycle label shares the duty box's hover background, so the two
                // look like a single control.
                labelAdjustedDutyCycle.Background = Brushes.DarkGreen;
            }
            else
            {
                textBoxDutyCycle.Background = Brushes.White;
                if (dutyCycleFault == false)
                {
                    textBoxDutyCycle.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    textBoxDutyCycle.Foreground = Brushes.Red;
                }
                labelAdjustedDutyCycle.Background = Brushes.White;
            }

            if (mouseIsInTextBoxDamp == true)
            {
                textBoxDampingFactor.Background = Brushes.DarkGreen;
                if (dampFault == false)
                {
                    textBoxDampingFactor.Foreground = Brushes.White;
                }
                else
                {
                    textBoxDampingFactor.Foreground = Brushes.Red;
                }
            }
            else
            {
                textBoxDampingFactor.Background = Brushes.White;
                if (dampFault == false)
                {
                    textBoxDampingFactor.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    textBoxDampingFactor.Foreground = Brushes.Red;
                }

            }

            if (mouseIsInTextBoxZero == true)
            {
                textBoxZeroCrossing.Background = Brushes.DarkGreen;
                if (ZeroFault == false)
                {
                    textBoxZeroCrossing.Foreground = Brushes.White;

                }
                else
                {
                    textBoxZeroCrossing.Foreground = Brushes.Red;

                }
            }
            else
            {
                textBoxZeroCrossing.Background = Brushes.White;
                if (ZeroFault == false)
                {
                    textBoxZeroCrossing.Foreground = Brushes.DarkGreen;

                }
                else
                {
                    textBoxZeroCrossing.Foreground = Brushes.Red;

                }
            }

            if (mouseIsInTextBoxSweepStopFreq == true)
            {
                textBoxStopFrequency.Background = Brushes.DarkGreen;

                if (sweepStopFreqFault == false)
                {
                    textBoxStopFrequency.Foreground = Brushes.White;
                }
                else
                {
                    textBoxStopFrequency.Foreground = Brushes.Red;
                }
            }
            else
            {
                textBoxStopFrequency.Background = Brushes.White;
                if (sweepStopFreqFault == false)
                {
                    textBoxStopFrequency.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    textBoxStopFrequency.Foreground = Brushes.Red;
                }
            }

            if (mouseIsInTextBoxSweepTime == true)
            {
                textBoxSweepTime.Background = Brushes.DarkGreen;
                if (sweepTimeFault == false)
                {
                    textBoxSweepTime.Foreground = Brushes.White;
                }
                else
                {
                    textBoxSweepTime.Foreground = Brushes.Red;
                }
            }
            else
            {
                textBoxSweepTime.Background = Brushes.White;
                if (sweepTimeFault == false)
                {
                    textBoxSweepTime.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    textBoxSweepTime.Foreground = Brushes.Red;
                }
            }

        }

        /////////////////////////////////////////////////////////////////////
        //
        //                               Frequency:
        //

        private void textBoxFrequency_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only records hover state; the colours change on the next Mouse_MouseMove, which
            // reads this flag.
            mouseIsInTextBoxFreq = true;
        }

        private void textBoxFrequency_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxFreq = false;
        }

        /// <summary>
        /// Picks the frequency that the box currently shows. In modulation mode, signalIndex 33
        /// uses sweepStartFrequency, 34 uses burstRate, and any other index uses carrierFrequency.
        /// Shift keying uses shiftKeyingRate, and plain mode uses signalFrequency. The same
        /// three-way choice appears in the TextChanged handler and in getFrequency. Here freq is
        /// only a local copy: the new value reaches the field through the box text and
        /// getFrequency.
        /// </summary>
        private void textBoxFrequency_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            double freq;

            if (modulation == true)
            {
                if (signalIndex == 33)
                    freq = sweepStartFrequency;
                else if (signalIndex == 34)
                    freq = burstRate;
                else
                    freq = carrierFrequency;
            }
            else if (shiftKeying == true)
            {
                freq = shiftKeyingRate;
            }
            else
                freq = signalFrequency;

            // Each character is taken as 8 pixels wide, with text starting near x = 520. The step
            // is 10^(n - digit), where n is the integer part of log10(freq). For example, freq
            // 1234 gives n = 3; a cursor at X 520 gives digit 0 and a step of 1000, while X 536
            // gives digit 2 and a step of 10. If freq is zero, Log10 yields no usable exponent,
            // and the zero check below replaces the step with 1.
            int xA = 512;
            double xResolution = 8.0D;
            int difference = (int)(mousePositionX - xA - xResolution);
            int digit = (int)(difference / xResolution);
            int precision = 2;
            int n = (int)Math.Log10(freq);
            int m = n + 1;
            double inc = Math.Pow(10.0D, (m - precision - digit + 1));

            // For a shown value in (0, 1], the step is scaled up by one factor of ten per leading
            // zero. For example, 0.05 gives leadingZeros 100, because 0.05×10 = 0.5 is still below
            // 1 and 0.05×100 = 5 is not.
            double leadingZeros = 1.0D;
            double shownFrequency;
            if (!double.TryParse(textBoxFrequency.Text, out shownFrequency) || shownFrequency > 1 || shownFrequency <= 0.0D || freq == 0.0D)
                leadingZeros = 1.0D;
            else
            {
                // This loop only ends for a positive value, which is the only case that reaches
                // it; text that does not parse keeps leadingZeros at 1.
                while (shownFrequency * leadingZeros < 1.0D)
                    leadingZeros *= 10.0D;
            }
            inc *= leadingZeros;

            // Sets a minimum step of 0.01 in the displayed unit: the threshold is 0.01 at unit
            // index 1 and 10 at index 2. The step is raised by a single factor of ten, not
            // repeatedly.
            if (inc < 0.01 * Math.Pow(10, 3 * (frequencyUnitIndex - 1)))
                inc = 10.0D * inc;
            if (freq == 0.0D)
                inc = 1.0D;

            // A positive wheel delta increases the value; a zero or negative delta decreases it.
            if (e.Delta > 0)
                freq += inc;
            else
                freq -= inc;

            // The same signalFrequency limits clamp every mode, including sweep start, burst rate,
            // carrier and shift-keying rate.
            if (freq < signalFrequencyLowerLimit)
                freq = signalFrequencyLowerLimit;
            if (freq > signalFrequencyUpperLimit)
                freq = signalFrequencyUpperLimit;

            // Writes the clamped value into the box. getFrequency then parses the box text rather
            // than the local freq, so the stored value is whatever that text holds.
            getIndexAdjustedTextBoxFrequencyContent(freq);

            getFrequency();
        }

        /// <summary>
        /// While the gate is open, each edit is committed with frequencyEnterkeyIsPressed false, so
        /// invalid partial input turns red without a message box. While the gate is closed, the box
        /// is rewritten from the stored value for the active mode, which discards the edit.
        /// </summary>
        private void textBoxFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                getFrequency();
            }
            else
            {
                if (modulation == true)
                {
                    switch (signalIndex)
                    {
                        case 33:
                            getIndexAdjustedTextBoxFrequencyContent(sweepStartFrequency);
                            break;

                        case 34:
                            getIndexAdjustedTextBoxFrequencyContent(burstRate);
                            break;

                        default:
                            getIndexAdjustedTextBoxFrequencyContent(carrierFrequency);
                            break;
                    }
                }
                else if (shiftKeying == true)
                {
                    getIndexAdjustedTextBoxFrequencyContent(shiftKeyingRate);
                }
                else
                {
                    getIndexAdjustedTextBoxFrequencyContent(signalFrequency);
                }
            }
        }

        /// <summary>
        /// The flag is set only around this single call, so getFrequency shows its message boxes
        /// only for Enter and not for ordinary typing.
        /// </summary>
        private void textBoxFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                frequencyEnterkeyIsPressed = true;
                getFrequency();
                frequencyEnterkeyIsPressed = false;
            }
        }

        /// <summary>
        /// Parses the box text, scales it by the unit, range-checks it and stores it in the field
        /// that belongs to the active mode. It then calls getSignal and, for signalIndex 0,
        /// reapplies the amplitude. Empty text and a lone "." are skipped so that partly typed
        /// numbers are not rejected.
        /// </summary>
        private void getFrequency()
        {
            if (textBoxFrequency.Text != "" && textBoxFrequency.Text != ".")
            {
                // The limits are held in Hz: the lower limit is shown ×1000 as mHz and the upper
                // limit /1e6 as MHz. For example, a lower limit of 0.01 appears as "10 mHz".
                string msg = "For " + signalName + "\"" + textBoxFrequency.Text + "\"" + buttonFrequencyUnit.Content + "  is not a valid entry. Please enter a value between " + Convert.ToString(signalFrequencyLowerLimit * 1000.0D) + " mHz and " + Convert.ToString(signalFrequencyUpperLimit / 1000000.0D) + " MHz.";

                if (calibrationWindow.setUpIsForDemo == true)
                    msg = " In the demo mode, for " + signalName + "\"" + textBoxFrequency.Text + "\"" + buttonFrequencyUnit.Content + "  is not a valid entry. Please enter a value between " + Convert.ToString(signalFrequencyLowerLimit * 1000.0D) + " mHz and " + Convert.ToString(signalFrequencyUpperLimit / 1000000.0D) + " MHz.";

                try
                {
                    double freq = Convert.ToDouble(textBoxFrequency.Text) * Math.Pow(10.0D, ((frequencyUnitIndex - 1) * 3));

                    if ((freq <= signalFrequencyUpperLimit) && (freq >= signalFrequencyLowerLimit))
                    {
                        if (modulation == true)
                        {
                            switch (signalIndex)
                            {
                                // Sweep start frequency. The larger of start and stop sets
                                // sweepTimeFactor = 6e7 / (512 × frequency), floored at 1, and a
                                // limit of 1000 × factor milliseconds. For example, 100 kHz gives
                                // 1.171875 and 1171.875 ms. When sweepTime is above that limit,
                                // the sweep-time box is rewritten to the truncated value, here
                                // "1171". From about 117 kHz upward the floor holds the limit at
                                // 1000 ms.
                                case 33:
                                    sweepStartFrequency = freq;
                                    if (sweepStartFrequency > sweepStopFrequency)
                                    {
                                        sweepTimeFactor = 60000000.0D / (512.0D * sweepStartFrequency);
                                        if (sweepTimeFactor < 1.0D)
                                            sweepTimeFactor = 1.0D;
                                        double minimumSweepTimeinMilliSeconds = 1000.0D * sweepTimeFactor;
                                        if (sweepTime > minimumSweepTimeinMilliSeconds)
                                            textBoxSweepTime.Text = Convert.ToString((int)(minimumSweepTimeinMilliSeconds));
                                    }
                                    else
                                    {
                                        // When start and stop are equal, the check above takes
                                        // this branch, and the result is the same as using the
                                        // start frequency.
                                        sweepTimeFactor = 60000000.0D / (512.0D * sweepStopFrequency);
                                        if (sweepTimeFactor < 1.0D)
                                            sweepTimeFactor = 1.0D;
                                        double minimumSweepTimeinMilliSeconds = 1000.0D * sweepTimeFactor;
                                        if (sweepTime > minimumSweepTimeinMilliSeconds)
                                            textBoxSweepTime.Text = Convert.ToString((int)(minimumSweepTimeinMilliSeconds));
                                    }

                                    break;

                                case 34:
                                    burstRate = freq;
                                    break;

                                default:
                                    carrierFrequency = freq;
                                    break;
                            }
                        }
                        else if (shiftKeying == true)
                        {
                            shiftKeyingRate = freq;
                        }
                        else
                        {
                            signalFrequency = freq;
                        }

                        // getSignal runs after any accepted frequency, whichever mode received the
                        // value.
                        getSignal();

                        // For signalIndex 0, the amplitude is re-run and sent again after the
                        // frequency changes. getAmplitude's caps depend on signalFrequency (above
                        // 5 MHz, 50 MHz and 100 MHz), so they are re-checked against the new
                        // value.
                        if (signalIndex == 0)
                        {
                            getAmplitude();
                            sendAmplitude(peakToPeakAmplitude);
                        }

                        // Clears the fault and restores the normal text colour for the current
                        // hover state, matching the scheme in Mouse_MouseMove.
                        freqFault = false;

                        if (mouseIsInTextBoxFreq == false)
                        {
                            textBoxFrequency.Foreground = Brushes.DarkGreen;
                        }
                        else
                        {
                            textBoxFrequency.Foreground = Brushes.White;
                        }
                    }
                    else
                    {
                        // An out-of-range value leaves the stored frequency unchanged. It is
                        // marked red and flagged, and the message appears only when Enter was
                        // pressed.
                        textBoxFrequency.Foreground = Brushes.Red;
                        freqFault = true;
                        if (frequencyEnterkeyIsPressed == true)
                            MessageBox.Show(msg, Title);
                    }
                }
                catch
                {
                    // Text that does not parse turns red. Only on Enter is the message shown and
                    // the box rewritten from the stored value for the active mode.
                    textBoxFrequency.Foreground = Brushes.Red;

                    if (frequencyEnterkeyIsPressed == true)
                    {
                        MessageBox.Show(msg, Title);
                        if (modulation == true)
                        {
                            switch (signalIndex)
                            {
                                case 33:
                                    getIndexAdjustedTextBoxFrequencyContent(sweepStartFrequency);
                                    break;

                                case 34:
                                    getIndexAdjustedTextBoxFrequencyContent(burstRate);
                                    break;

                                default:
                                    getIndexAdjustedTextBoxFrequencyContent(carrierFrequency);
                                    break;
                            }
                        }
                        else if (shiftKeying == true)
                        {
                            getIndexAdjustedTextBoxFrequencyContent(shiftKeyingRate);
                        }
                        else
                        {
                            getIndexAdjustedTextBoxFrequencyContent(signalFrequency);
                        }
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////
        //
        //                               Amplitude:
        //

        private void textBoxAmplitude_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only records hover state; the colours change on the next Mouse_MouseMove, which
            // reads this flag.
            mouseIsInTextBoxAmp = true;
        }

        private void textBoxAmplitude_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxAmp = false;
        }

        /// <summary>
        /// Uses the same digit-under-cursor arithmetic as the frequency wheel, but steps
        /// peakToPeakAmplitude directly. It then limits the result by the output window and by
        /// frequency-dependent caps before rewriting the box.
        /// </summary>
        private void textBoxAmplitude_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int xA = 512;
            double xResolution = 8.0D;
            int difference = (int)(mousePositionX - xA - xResolution);
            int digit = (int)(difference / xResolution);
            int precision = 2;
            int n = (int)Math.Log10(peakToPeakAmplitude);
            int m = n + 1;
            double inc = Math.Pow(10.0D, (m - precision - digit + 1));

            double leadingZeros = 1.0D;
            double shownAmplitude;
            if (!double.TryParse(textBoxAmplitude.Text, out shownAmplitude) || shownAmplitude > 1 || shownAmplitude <= 0.0D || peakToPeakAmplitude == 0.0D)
            {
                leadingZeros = 1.0D;
            }
            else
            {
                while (shownAmplitude * leadingZeros < 1.0D)
                    leadingZeros *= 10.0D;
            }

            inc = inc * leadingZeros;

            // The amplitude unit scale is 10^(3·index), so this minimum step is 0.01 at index 0
            // and 10 at index 1.
            if (inc < 0.01 * Math.Pow(10, 3 * (amplitudeUnitIndex)))
                inc = 10.0D * inc;
            if (peakToPeakAmplitude == 0.0D)
                inc = 1.0D;

            if (e.Delta > 0)
                peakToPeakAmplitude += inc;
            else
                peakToPeakAmplitude -= inc;

            // Only the lower limit is clamped here; the upper bound comes from the output-window
            // checks below.
            if (peakToPeakAmplitude < amplitudeLowerLimit)
                peakToPeakAmplitude = amplitudeLowerLimit;

            // For a waveform centred on the offset, the output spans ±pp/2 around it. For example,
            // pp 2000 and offset 500 give a max of 1500 and a min of -500.
            int maxOutput = (int)(peakToPeakAmplitude / 2.0D + offset);
            int minOutput = (int)(-peakToPeakAmplitude / 2.0D + offset);

            int amplitudeMaxLimitTemp = amplitudeMaxLimit;
            double offsetMultiplierForMinimumLimitCase = 2.0D;
            double offsetMultiplierForMaximumLimitCase = 2.0D;
            // Signal indexes 40 and 43 are treated as lying wholly above the offset: min = offset
            // and max = offset + pp. Each uses its own amplitude limit, and the minimum-case
            // multiplier is 0, so the offset is ignored there.
            if (signalIndex == 40)
            {
                minOutput = (int)offset;
                maxOutput = (int)(peakToPeakAmplitude + offset);
                amplitudeMaxLimitTemp = sincMaxAmplitudeLimit;
                offsetMultiplierForMinimumLimitCase = 0.0D;
                offsetMultiplierForMaximumLimitCase = 1.0D;
            }
            if (signalIndex == 43)
            {
                minOutput = (int)offset;
                maxOutput = (int)(peakToPeakAmplitude + offset);
                amplitudeMaxLimitTemp = cardiacMaxAmplitudeLimit;
                offsetMultiplierForMinimumLimitCase = 0.0D;
                offsetMultiplierForMaximumLimitCase = 1.0D;
            }
            // Index 44, and a burst with messageSignalIndex 2, swing a full ±pp around the offset,
            // so the allowed amplitude is halved.
            if (signalIndex == 44 || ((burst == true) && (messageSignalIndex == 2)))
            {
                maxOutput = (int)(peakToPeakAmplitude + offset);
                minOutput = (int)(-peakToPeakAmplitude + offset);
                amplitudeMaxLimitTemp = (amplitudeMaxLimit / 2);
            }


            // Both checks use the extremes computed before either adjustment, so if both are
            // violated the maximum case, applied last, wins. In the general case,
            // amplitudeMaxLimit 10000 and offset -1000 give pp = 10000 + 2×(-1000) = 8000.
            if (minOutput < outputMinLimit)
            {
                peakToPeakAmplitude = (int)(amplitudeMaxLimitTemp + offsetMultiplierForMinimumLimitCase * offset);
            }

            // In the general case, amplitudeMaxLimit 10000 and offset 1000 give pp = 10000 −
            // 2×1000 = 8000. For indexes 40 and 43 the multiplier is 1, so the result is limit −
            // offset.
            if (maxOutput > outputMaxLimit)
            {
                peakToPeakAmplitude = (int)(amplitudeMaxLimitTemp - offsetMultiplierForMaximumLimitCase * offset);
            }

            // The default cap of 7000 takes effect only through the check below. When arbgen is
            // true, the only other cap applied here is 6000 for signalIndex 0 above 5 MHz. When
            // arbgen is false, the cap is 4000 up to 50 MHz, 3000 up to 100 MHz and 2000 above.
            int arbgenAmLimit = 7000;

            if (arbgen == true)
            {
                if (signalIndex == 0)
                {
                    int arbgenSineAmLimlit = 6000;
                    if (signalFrequency > 5.0e6)
                    {
                        amplitudeMaxLimitTemp = arbgenSineAmLimlit;
                        if (peakToPeakAmplitude > amplitudeMaxLimitTemp)
                            peakToPeakAmplitude = arbgenSineAmLimlit;
                    }
                }
            }
            else
            {
                int amLimitUpTo50MHz = 4000;
                int amLimitUpTo100MHz = 3000;
                int amLimitAbove100MHz = 2000;
                if (signalFrequency > 1.0e8)
                {
                    arbgenAmLimit = amLimitAbove100MHz;
                }
                else if (signalFrequency > 5.0e7)
                {
                    arbgenAmLimit = amLimitUpTo100MHz;
                }
                else
                {
                    arbgenAmLimit = amLimitUpTo50MHz;
                }
            }
            // When arbgen and highFrequencyAM are both true, arbgenAmLimit is still 7000 at this
            // point, because the tier values are set only when arbgen is false.
            if (arbgen == false || highFrequencyAM)
            {
                if (peakToPeakAmplitude > arbgenAmLimit)
                {
                    peakToPeakAmplitude = arbgenAmLimit;
                    amplitudeMaxLimitTemp = arbgenAmLimit;
                }
            }

            // Rewrites the box from the adjusted value, and getAmplitude then parses that text and
            // applies its own copy of these limits.
            getIndexAdjustedTextBoxAmplitudeContent();

            getAmplitude();
        }

        /// <summary>
        /// Follows the same rule as the frequency box: commit while the gate is open, otherwise
        /// redraw the stored amplitude.
        /// </summary>
        private void textBoxAmplitude_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                getAmplitude();
            }
            else
                getIndexAdjustedTextBoxAmplitudeContent();
        }

        /// <summary>
        /// The flag makes getAmplitude show its message and reset the box only for Enter.
        /// </summary>
        private void textBoxAmplitude_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                amplitudeIsPressed = true;
                getAmplitude();
                amplitudeIsPressed = false;
            }
        }

        /// <summary>
        /// Parses and scales the entry, enforces the lower limit, then applies the output-window
        /// and frequency caps. It stores the result, rewrites the box and calls getSignal. Empty
        /// text and "." are skipped.
        /// </summary>
        private void getAmplitude()
        {
            if (textBoxAmplitude.Text != "" && textBoxAmplitude.Text != ".")
            {
                string msg = "Invalid entry";

                try
                {
                    double ampl = Convert.ToDouble(textBoxAmplitude.Text) * Math.Pow(10.0D, (amplitudeUnitIndex * 3));

                    // A value below the lower limit is never stored. ampFault is set, and the box
                    // reset to the limit, only on the Enter path.
                    if (ampl < amplitudeLowerLimit)
                    {
                        textBoxAmplitude.Foreground = Brushes.Red;

                        if (amplitudeIsPressed == true)
                        {
                            MessageBox.Show(msg, Title);
                            textBoxAmplitude.Text = Convert.ToString(amplitudeLowerLimit);
                            ampFault = true;
                        }
                    }
                    else
                    {
                        ampFault = false;
                        peakToPeakAmplitude = ampl;

                        int maxOutput = (int)(peakToPeakAmplitude / 2.0D + offset);
                        int minOutput = (int)(-peakToPeakAmplitude / 2.0D + offset);
                        int amplitudeMaxLimitTemp = amplitudeMaxLimit;
                        double offsetMultiplierForMinimumLimitCase = 2.0D;
                        double offsetMultiplierForMaximumLimitCase = 2.0D;

                        // For indexes 40 and 43, the maximum check subtracts 500. For example, pp
                        // 3000 with offset 0 is tested as 2500, which leaves that much more
                        // headroom than the wheel handler's check.
                        int OFFSET_TWEAK = 500;

                        if (signalIndex == 40)
                        {
                            minOutput = (int)offset;
                            maxOutput = (int)(peakToPeakAmplitude + offset - OFFSET_TWEAK);
                            amplitudeMaxLimitTemp = sincMaxAmplitudeLimit;
                            offsetMultiplierForMinimumLimitCase = 0.0D;
                            offsetMultiplierForMaximumLimitCase = 1.0D;
                        }
                        if (signalIndex == 43)
                        {
                            minOutput = (int)offset;
                            maxOutput = (int)(peakToPeakAmplitude + offset - OFFSET_TWEAK);
                            amplitudeMaxLimitTemp = cardiacMaxAmplitudeLimit;
                            offsetMultiplierForMinimumLimitCase = 0.0D;
                            offsetMultiplierForMaximumLimitCase = 1.0D;
                        }
                        if (signalIndex == 44 || ((burst == true) && (messageSignalIndex == 2)))
                        {
                            maxOutput = (int)(peakToPeakAmplitude + offset);
                            minOutput = (int)(-peakToPeakAmplitude + offset);
                            amplitudeMaxLimitTemp = (amplitudeMaxLimit / 2);
                        }

                        if (minOutput < outputMinLimit)
                        {
                            peakToPeakAmplitude = (int)(amplitudeMaxLimitTemp + offsetMultiplierForMinimumLimitCase * offset);
                        }

                        if (maxOutput > outputMaxLimit)
                        {
                            peakToPeakAmplitude = (int)(amplitudeMaxLimitTemp - offsetMultiplierForMaximumLimitCase * offset);
                        }
                        int arbgenAmLimit = 7000;

                        // The cap selection here uses a different condition from the wheel
                        // handler. arbgen true with highFrequencyAM false gives the 6000 sine cap
                        // above 5 MHz; every other combination takes the 4000/3000/2000 frequency
                        // tiers.
                        if (arbgen == true && highFrequencyAM == false)
                        {
                            if (signalIndex == 0)
                            {
                                int arbgenSineAmLimlit = 6000;
                                if (signalFrequency > 5.0e6)
                                {
                                    amplitudeMaxLimitTemp = arbgenSineAmLimlit;
                                    if (peakToPeakAmplitude > amplitudeMaxLimitTemp)
                                        peakToPeakAmplitude = arbgenSineAmLimlit;
                                }
                            }
                        }
                        else
                        {
                            int amLimitUpTo50MHz = 4000;
                            int amLimitUpTo100MHz = 3000;
                            int amLimitAbove100MHz = 2000;
                            if (signalFrequency > 1.0e8)
                            {
                                arbgenAmLimit = amLimitAbove100MHz;
                            }
                            else if (signalFrequency > 5.0e7)
                            {
                                arbgenAmLimit = amLimitUpTo100MHz;
                            }
                            else
                            {
                                arbgenAmLimit = amLimitUpTo50MHz;
                            }
                        }

                        if (arbgen == false || highFrequencyAM)
                        {
                            if (peakToPeakAmplitude > arbgenAmLimit)
                            {
                                peakToPeakAmplitude = arbgenAmLimit;
                                amplitudeMaxLimitTemp = arbgenAmLimit;
                            }
                        }

                        getIndexAdjustedTextBoxAmplitudeContent();

                        // getSignal follows the text rewrite, so it sees the clamped amplitude.
                        getSignal();
                    }
                }
                catch
                {
                    // Text that does not parse turns red. On Enter, the amplitude reverts to
                    // previousAmplitude and the box is redrawn from it.
                    textBoxAmplitude.Foreground = Brushes.Red;
                    if (amplitudeIsPressed == true)
                    {
                        MessageBox.Show(msg, Title);
                        peakToPeakAmplitude = previousAmplitude;
                        getIndexAdjustedTextBoxAmplitudeContent();
                    }

                }

            }
        }

        /////////////////////////////////////////////////////////////////////
        //
        //                                  Offset:
        //

        private void textBoxOffset_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only records hover state; the offset box has no fault colour, so only its background
            // and text colours swap on the next mouse move.
            mouseIsInTextBoxOff = true;
        }

        private void textBoxOffset_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxOff = false;
        }

        private void textBoxOffset_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int xA = 512;
            double xResolution = 8.0D;

            if (signalIndex == 10000) // dcLevel
            {
                int difference = (int)(mousePositionX - xA - xResolution);

                // For a negative value, the minus sign takes one character, so the digit index is
                // shifted back by one character width.
                if (dcLevel < 0)
                    difference = (int)(difference - xResolution);

                int digit = (int)(difference / xResolution);
                int precision = 2;
                int n = (int)Math.Log10(Math.Abs(dcLevel));
                int m = n + 1;
                double inc = Math.Pow(10.0D, (m - precision - digit + 1));

                double leadingZeros = 1.0D;
                // The leading-zero scaling uses the magnitude of the text. For "-0.05" it gives
                // 100; for "-5" it stays 1, because 5 is already at least 1.
                if (Convert.ToDouble(textBoxOffset.Text) > 1 || dcLevel == 0.0D)
                {
                    leadingZeros = 1.0D;
                }
                else
                {
                    while (Math.Abs(Convert.ToDouble(textBoxOffset.Text)) * leadingZeros < 1.0D)
                        leadingZeros *= 10.0D;
                }
                inc = inc * leadingZeros;

                // Offset units scale by 10^(3·index), so this minimum step is 0.01 at index 0 (mV)
                // and 10 at index 1 (V).
                if (inc < 0.01 * Math.Pow(10, 3 * (offsetUnitIndex)))
                    inc = 10.0D * inc;
                if (dcLevel == 0.0D)
                    inc = 1.0D;

                if (e.Delta > 0)
                    dcLevel += inc;
                else
                    dcLevel -= inc;

                // dcLevel is clamped only to its own limits, with no amplitude or output-window
                // check.
                if (dcLevel > dcLevelUpperLimit || dcLevel < dcLevelLowerLimit)
                {
                    if (dcLevel > dcLevelUpperLimit)
                        dcLevel = dcLevelUpperLimit;
                    if (dcLevel < dcLevelLowerLimit)
                        dcLevel = dcLevelLowerLimit;
                }

                // Index 0 shows whole millivolts. Otherwise the value is shown in volts with three
                // decimals, so 1250 becomes "1.250". This branch updates the unit button itself
                // and calls no commit method directly.
                if (offsetUnitIndex == 0)
                {
                    textBoxOffset.Text = string.Format("{0:0}", dcLevel);
                    buttonOffsetUnit.Content = "mV";

                }
                else
                {
                    textBoxOffset.Text = string.Format("{0:0.000}", dcLevel / 1000.0D);
                    buttonOffsetUnit.Content = "V";
                }
            }

            else
            {
                int difference = (int)(mousePositionX - xA - xResolution);

                // Uses the same sign shift and step arithmetic as the DC branch, applied to
                // offset.
                if (offset < 0)
                    difference = (int)(difference - xResolution);

                int digit = (int)(difference / xResolution);
                int precision = 2;
                int n = (int)Math.Log10(Math.Abs(offset));
                int m = n + 1;
                double inc = Math.Pow(10.0D, (m - precision - digit + 1));

                double leadingZeros = 1.0D;
                if (Convert.ToDouble(textBoxOffset.Text) > 1 || offset == 0.0D)
                {
                    leadingZeros = 1.0D;
                }
                else
                {
                    while (Math.Abs(Convert.ToDouble(textBoxOffset.Text)) * leadingZeros < 1.0D)
                        leadingZeros *= 10.0D;
                }
                inc = inc * leadingZeros;

                if (inc < 0.01 * Math.Pow(10, 3 * (offsetUnitIndex)))
                    inc = 10.0D * inc;
                if (offset == 0.0D)
                    inc = 1.0D;

                if (e.Delta > 0)
                    offset += inc;
                else
                    offset -= inc;

                // The output extremes come from the current amplitude and the new offset. Indexes
                // 40 and 43 use the 500 reduction and a minimum-case multiplier of 0.10, not the 0
                // used in the amplitude handlers.
                int maxOutput = (int)(peakToPeakAmplitude / 2.0D + offset);
                int minOutput = (int)(-peakToPeakAmplitude / 2.0D + offset);
                int amplitudeMaxLimitTemp = amplitudeMaxLimit;
                double offsetMultiplierForMinimumLimitCase = 2.0D;
                double offsetMultiplierForMaximumLimitCase = 2.0D;

                int OFFSET_TWEAK = 500;

                if (signalIndex == 40)
                {
                    minOutput = (int)offset;
                    maxOutput = (int)(peakToPeakAmplitude + offset - OFFSET_TWEAK);
                    amplitudeMaxLimitTemp = sincMaxAmplitudeLimit;
                    offsetMultiplierForMinimumLimitCase = 0.10D;
                    offsetMultiplierForMaximumLimitCase = 1.0D;
                }
                if (signalIndex == 43)
                {
                    minOutput = (int)offset;
                    maxOutput = (int)(peakToPeakAmplitude + offset - OFFSET_TWEAK);
                    amplitudeMaxLimitTemp = cardiacMaxAmplitudeLimit;
                    offsetMultiplierForMinimumLimitCase = 0.10D;
                    offsetMultiplierForMaximumLimitCase = 1.0D;
                }
                if (signalIndex == 44 || ((burst == true) && (messageSignalIndex == 2)))
                {
                    maxOutput = (int)(peakToPeakAmplitude + offset);
                    minOutput = (int)(-peakToPeakAmplitude + offset);
                    amplitudeMaxLimitTemp = (amplitudeMaxLimit / 2);
                }

                // A minimum violation sets offset = (pp − limit) / multiplier. In the general
                // case, limit 10000 and pp 4000 give −3000, so min = −2000 − 3000 = −5000. With
                // the 0.10 multiplier, limit 5000 and pp 4000 give −10000, which the final clamp
                // then bounds.
                if (minOutput < outputMinLimit)
                {
                    offset = (-amplitudeMaxLimitTemp + peakToPeakAmplitude) / offsetMultiplierForMinimumLimitCase;
                }

                // A maximum violation sets offset = (limit − pp) / multiplier. Limit 10000 and pp
                // 4000 give 3000 in the general case. Both checks use the extremes computed before
                // adjustment, so the maximum case wins if both apply.
                if (maxOutput > outputMaxLimit)
                {
                    offset = (amplitudeMaxLimitTemp - peakToPeakAmplitude) / offsetMultiplierForMaximumLimitCase;
                }

                // The offset range clamp runs last, after the output-window corrections.
                if (offset > offsetUpperLimit)
                    offset = offsetUpperLimit;
                if (offset < offsetLowerLimit)
                    offset = offsetLowerLimit;
                // Writes the adjusted offset into the box, then commits it through getOffset.
                getIndexAdjustedTextBoxOffsetContent();

                getOffset();
            }
        }

        /// <summary>
        /// Follows the same rule as the frequency box: commit while the gate is open, otherwise
        /// redraw the stored offset.
        /// </summary>
        private void textBoxOffset_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                getOffset();
            }
            else
            {
                getIndexAdjustedTextBoxOffsetContent();
            }

        }

        /// <summary>
        /// The flag is set only for the length of this getOffset call, so the call can tell an
        /// Enter commit from a text-change commit.
        /// </summary>
        private void textBoxOffset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                offsetIsPressed = true;
                getOffset();
                offsetIsPressed = false;
            }
        }

        /////////////////////////////////////////////////////////////////////
        //
        //                   Duty cycle, damping, zero crossing, sweep:
        //

        private void textBoxDutyCycle_MouseEnter(object sender, MouseEventArgs e)
        {
            // The remaining boxes follow the same pattern: their flags feed the hover colouring in
            // Mouse_MouseMove, and for the duty cycle they also colour the adjusted-duty label.
            mouseIsInTextBoxDuty = true;
        }

        private void textBoxDutyCycle_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxDuty = false;
        }

        private void textBoxDampingFactor_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxDamp = true;
        }

        private void textBoxDampingFactor_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxDamp = false;
        }

        private void textBoxZeroCrossing_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxZero = true;
        }

        private void textBoxZeroCrossing_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxZero = false;
        }

        /// <summary>
        /// The sweep stop and sweep time flags are read only by Mouse_MouseMove in this code.
        /// </summary>
        private void textBoxStopFrequency_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxSweepStopFreq = true;
        }

        private void textBoxStopFrequency_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxSweepStopFreq = false;
        }

        private void textBoxSweepTime_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxSweepTime = true;
        }

        private void textBoxSweepTime_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseIsInTextBoxSweepTime = false;
        }
    }
}
