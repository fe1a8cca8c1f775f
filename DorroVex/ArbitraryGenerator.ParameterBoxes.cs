/*
 * Turns mouse-wheel steps, typing and Enter presses in the generator window's frequency,
 * amplitude, offset, duty-cycle, damping-factor and zero-crossing boxes into stored settings,
 * clamps them to their limits and pushes them on through getSignal, or through getDC for signal
 * index 10000. Most boxes follow one pattern. The wheel handler steps a value, writes the box and
 * calls the box's get method. TextChanged calls that get method only while the generator is on and
 * neither the scope nor this generator is being calibrated; otherwise it rewrites the box from the
 * stored value. KeyDown on Return sets a pressed flag around the get call, so warning dialogs and
 * text resets happen only for Enter. The frequency value is stored in one of several fields,
 * chosen by modulation, shiftKeying and signalIndex.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorroVex
{
    public partial class ArbitraryGenerator : Window
    {
        /// <summary>
        /// Steps the frequency of the active mode by a power of ten chosen from the cursor column.
        /// Only the local f is changed here. The new value takes effect when getFrequency reads
        /// back the box that was written from f.
        /// </summary>
        private void textBoxFrequency_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            double f;
            // Picks the value the box shows in the current mode: sweep start, burst rate or
            // carrier under modulation, then the shift-keying rate, then the plain signal
            // frequency. The same three-way choice appears in TextChanged and in getFrequency's
            // store and restore paths, so a new mode has to be added to all of them.
            if (modulation)
            {
                if (signalIndex == 33)//Sweep
                {
                    f = sweepStartFrequency;
                }
                else if (signalIndex == 34)//Burst
                {
                    f = burstRate;
                }
                else
                {
                    f = carrierFrequency;
                }
            }
            else if (shiftKeying)
            {
                f = shiftKeyingRate;
            }
            else
            {
                f = signalFrequency;
            }

            // The cursor offset from this reference, less x0, selects which digit the wheel
            // changes.
            int mouseX = 512;
            //Starting position for last digit(1) of frequency set
            double x0 = 8;

            //Cursor position
            int mouseLocation = mousePositionX - mouseX - (int)x0;

            //Cursor increment width
            double xLocation = 8; //Screen Location

            // Each 8-pixel column to the right of the reference makes the step one decade smaller.
            // The int cast truncates toward zero, so positions up to 7 pixels left of the
            // reference still give 0.
            int deltaX = (int)(mouseLocation / xLocation);

            //Display 3 decimal points: 2+1
            //1=>decimal point, 2=>pre-set
            int decimalPt = 2;

            //Get Frequency total digits
            int mag = (int)Math.Log10(f);

            //Total digits of current frequency set
            int numDigits = mag + 1;


            //Display 3 decimal points: 2+1, 1=>decimal point
            double temp = Math.Pow(10, (double)(numDigits - decimalPt - deltaX + 1));


            // The step computed just above is 10^(numDigits - 1 - deltaX). Example: f = 1234 gives
            // mag 3 and numDigits 4. With the cursor at the reference (deltaX 0) the step is 1000;
            // three columns to the right (deltaX 3) it is 1.
            double tempDelta = 1;

            //Handling scaling for small frequencies
            // The shown value: a box left red by an entry that does not parse or is not above 0
            // takes the plain step.
            double shown;
            // shown reads the box in its own unit, while f is in Hz. Only values in (0, 1] are
            // scaled, and exactly 1 leaves tempDelta at 1 because the loop test 1 * 1 < 1 fails.
            if (!double.TryParse(textBoxFrequency.Text, out shown) || shown > 1 || shown <= 0 || f == 0)
            {
                tempDelta = 1;
            }
            else
            {
                // Multiplies by 10 until the shown value reaches 1. Example: text "0.05" gives
                // 0.05 * 100 = 5, so tempDelta = 100.
                while (shown * tempDelta < 1)
                {
                    tempDelta *= 10;
                }
            }

            // Example: f = 0.05 Hz shown as "0.05" with deltaX 2 gives mag -1 (the int cast
            // truncates -1.3) and numDigits 0. The step is then 10^-3 = 0.001, and times tempDelta
            // 100 it becomes 0.1.
            temp *= tempDelta;

            // Raises a step below 0.01 of the current display unit by one decade, once only. With
            // frequencyUnitIndex 2 one box unit is 1000 Hz and the threshold is 10. A step of 1
            // becomes 10, while a step of 0.1 only becomes 1.
            if (temp < 0.01 * Math.Pow(10, 3 * (frequencyUnitIndex - 1)))
            {
                temp = 10 * temp;
            }

            // Math.Log10(0) is negative infinity, so the step computed above has no meaning at
            // zero and a fixed step of 1 replaces it.
            if (f == 0)
            {
                temp = 1;
            }

            //Wheel Moves Frequency Up
            if (e.Delta > 0)
            {
                // e.Delta is positive for a wheel turn away from the user; any other value,
                // including 0, steps down.
                f = f + temp;
            }
            else  //Wheel Moves Frequency Down
            {
                f = f - temp;
            }

            // The plain signal frequency limits are used for every mode, including sweep start,
            // burst rate, carrier and shift-keying rate.
            if (f < signalFrequencyLowerLimit)
            {
                f = signalFrequencyLowerLimit;
            }

            if (f > signalFrequencyUpperLimit)
            {
                f = signalFrequencyUpperLimit;
            }

            // getFrequency stores what it parses from the written text, not f itself, so the
            // stored field matches the box as written.
            getIndexAdjustedTextBoxFrequencyContent(f);

            getFrequency();
        }

        /// <summary>
        /// Keeps the box and the stored value in step while the user types.
        /// </summary>
        private void textBoxFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
            // While the generator is on and nothing is being calibrated, each edit is parsed
            // silently: the Enter flag is false, so no dialog shows. Otherwise the box is
            // rewritten from the stored value of the active mode, which undoes the edit.
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getFrequency();
            }
            else
            {
                if (modulation)
                {
                    switch (signalIndex)
                    {
                        // The signal-index cases match the wheel handler: 33 shows the sweep start
                        // frequency and 34 shows the burst rate.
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
                else if(shiftKeying)
                {
                    getIndexAdjustedTextBoxFrequencyContent(shiftKeyingRate);
                }
                else
                {
                    getIndexAdjustedTextBoxFrequencyContent(signalFrequency);
                }
            }
        }

        private void textBoxFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The flag lets getFrequency show its warning and restore the box only on an Enter
                // press.
                frequencyEnterkeyIsPressed = true;

                getFrequency();

                // Cleared right after, so later TextChanged calls stay silent.
                frequencyEnterkeyIsPressed = false;
            }
        }

        /// <summary>
        /// Parses the frequency box in its unit into Hz. A value within limits is stored in the
        /// field for the active mode, the signal is rebuilt and the box is colored. Out-of-range
        /// text leaves the stored field unchanged and marks the box red.
        /// </summary>
        private void getFrequency()
        {
            double tempCounter;

            // Empty text and a lone "." are partial entries while typing. They are skipped without
            // coloring so the parse does not fail on them.
            if (textBoxFrequency.Text != "" && textBoxFrequency.Text != ".")
            {
                // The limits are held in Hz, so the message shows the lower limit times 1000 as
                // mHz and the upper limit divided by 1e6 as MHz.
                string frequencyOutOfRangeWarning = "For " + signalName + "\"" + textBoxFrequency.Text + "\"" + buttonFrequencyUnit.Content + "  is not a valid entry. Please enter a value between " + Convert.ToString(1000 * signalFrequencyLowerLimit) + " mHz and " + Convert.ToString(signalFrequencyUpperLimit / 1e6) + " MHz.";
                // In demo mode only the leading wording of the message changes; the limits shown
                // are the same fields.
                if (calibrationWindow.setUpIsForDemo)
                {
                    frequencyOutOfRangeWarning = " In the demo mode, for " + signalName + "\"" + textBoxFrequency.Text + "\"" + buttonFrequencyUnit.Content + "  is not a valid entry. Please enter a value between " + Convert.ToString(1000 * signalFrequencyLowerLimit) + " mHz and " + Convert.ToString(signalFrequencyUpperLimit / 1e6) + " MHz.";
                }
                try
                {
                    double frequency = Convert.ToDouble(textBoxFrequency.Text) * Math.Pow(10, (frequencyUnitIndex - 1) * 3);
                    // Both limits are inclusive.
                    if (frequency <= signalFrequencyUpperLimit && frequency >= signalFrequencyLowerLimit)
                    {
                        if (modulation)
                        {
                            switch (signalIndex)
                            {
                                case 33:
                                    // Signal index 33 stores the sweep start frequency and then
                                    // keeps the sweep time within what the new frequencies allow.
                                    sweepStartFrequency = frequency;
                                    // The factor is taken from the larger of start and stop.
                                    // Example: start 100 Hz and stop 1000 Hz give 60000000 / (512
                                    // * 1000) = 117.1875.
                                    if (sweepStartFrequency > sweepStopFrequency)
                                    {
                                        sweepTimeFactor = 60000000.0 / (512 * sweepStartFrequency); //After testing
                                    }
                                    else
                                    {
                                        sweepTimeFactor = 60000000.0 / (512 * sweepStopFrequency); //After testing
                                    }

                                    // Any sweep whose larger frequency is above 60000000 / 512 =
                                    // 117187.5 Hz gives a factor below 1, which is held at 1.
                                    if (sweepTimeFactor < 1)//Reset to fastest sweep
                                    {
                                        sweepTimeFactor = 1;
                                    }
                                    // tempCounter is the longest sweep time allowed for this
                                    // factor. Example: 117.2 gives 117187.5, and the box is set to
                                    // 117187 us, written in the box's unit.
                                    tempCounter = 1000 * sweepTimeFactor;

                                    // Only a sweep time longer than the allowed maximum is
                                    // changed; a shorter one is left alone. sweepTime itself is
                                    // not assigned here, only the sweep-time box text.
                                    if (sweepTime > tempCounter)
                                    {
                                        textBoxSweepTime.Text = Convert.ToString((int)tempCounter / Math.Pow(10, sweepTimeUnitIndex * 3));
                                    }
                                    break;
                                case 34:
                                    // Signal index 34 stores the burst rate; any other index under
                                    // modulation stores the carrier frequency.
                                    burstRate = frequency;
                                    break;
                                default:
                                    carrierFrequency = frequency;
                                    break;
                            }
                        }
                        else if(shiftKeying)
                        {
                                // With shift keying and no modulation, the box sets the keying
                                // rate instead of the signal frequency.
                                shiftKeyingRate = frequency;
                        }
                        else
                        {
                            signalFrequency = frequency;
                        }

                        // getSignal runs once for every accepted value, whichever field was
                        // changed.
                        getSignal();
                        // For signal index 0 the amplitude caps in getAmplitude read
                        // signalFrequency: above 5 MHz on the arbgen path, and the frequency tiers
                        // on the other path. The amplitude is therefore re-checked and re-sent
                        // after a frequency change.
                        if (signalIndex == 0)
                        {
                            getAmplitude();
                            sendAmplitude(peakToPeakAmplitude);
                        }

                        // A valid entry clears freqFault. The text is dark green normally and
                        // white while the mouse is inside the box.
                        freqFault = false;
                        if (!mouseIsInTextBoxFreq)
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
                        // Out of range, the box turns red and freqFault is set on every call,
                        // including silent TextChanged calls. The warning shows only on Enter, and
                        // the text is left for the user to correct.
                        textBoxFrequency.Foreground = Brushes.Red;
                        freqFault = true;
                        if (frequencyEnterkeyIsPressed)
                        {
                            MessageBox.Show(frequencyOutOfRangeWarning, Title);
                        }
                    }
                }
                catch
                {
                    // On unparsable text the box turns red only; freqFault is not changed.
                    textBoxFrequency.Foreground = Brushes.Red;
                    if (frequencyEnterkeyIsPressed)
                    {
                        MessageBox.Show(frequencyOutOfRangeWarning, Title);
                        // On Enter the bad text is discarded by rewriting the box from the stored
                        // value of the active mode, with the same mode choice as the store path
                        // above.
                        if (modulation)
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
                        else if(shiftKeying)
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

        /// <summary>
        /// Steps peakToPeakAmplitude by a cursor-chosen power of ten. It then applies the
        /// output-window and frequency-dependent caps before writing the box and calling
        /// getAmplitude, which parses the box again.
        /// </summary>
        private void textBoxAmplitude_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Cursor-to-digit mapping and step size follow the frequency wheel, with the amplitude
            // in place of f.
            int mouseX = 512;
            //Starting position for last digit(1) of amplitude set
            double x0 = 8;

            //Cursor position
            int mouseLocation = mousePositionX - mouseX - (int)x0;

            //Cursor position
            double xLocation = 8;//Screen Location

            //Calculated the scope location
            int deltaX = (int)(mouseLocation / xLocation);

            //Display 3 decimal points: 2+1
            //1=>decimal point, 2=>pre-set
            int decimalPt = 2;

            //Get amplitude magnitude
            int mag = (int)Math.Log10(peakToPeakAmplitude);

            //Total digits of current amplitude set
            int numDigits = mag + 1;

            //Display 3 decimal points: 2+1, 1=>decimal point
            double temp = Math.Pow(10, (double)(numDigits - decimalPt - deltaX + 1));

            // As in the frequency wheel: the step is scaled for shown values below 1.
            double tempDelta = 1;
            //Handling scaling for small magnitudes
            // The shown value: a box left red by an entry that does not parse or is not above 0
            // takes the plain step.
            double shown;
            // A box reading exactly 1 or more, or text that does not parse, leaves the step
            // unscaled.
            if (!double.TryParse(textBoxAmplitude.Text, out shown) || shown > 1 || shown <= 0 || peakToPeakAmplitude == 0)
            {
                tempDelta = 1;
            }
            else
            {
                while (shown * tempDelta < 1)
                {
                    tempDelta *= 10;
                }
            }

            temp *= tempDelta;

            // amplitudeUnitIndex has no -1 here, matching the index * 3 conversion in
            // getAmplitude. The threshold is 0.01 for index 0 and 10 for index 1; a step below it
            // is raised once by ten.
            if (temp < 0.01 * Math.Pow(10, 3 * amplitudeUnitIndex))
            {
                temp = 10 * temp;
            }

            // Log10 of zero is negative infinity, so a zero amplitude takes a fixed step of 1.
            if (peakToPeakAmplitude == 0)
            {
                temp = 1;
            }

            //Wheel Moves Amplitude Up
            if (e.Delta > 0)
            {
                peakToPeakAmplitude = peakToPeakAmplitude + temp;
            }
            else //Wheel Moves Amplitude Down
            {
                peakToPeakAmplitude = peakToPeakAmplitude - temp;
            }

            //post-limits of Amplitude
            if (peakToPeakAmplitude < amplitudeLowerLimit)
            {
                // Only the lower limit is applied here. The upper bound comes from the
                // output-window and cap checks that follow.
                peakToPeakAmplitude = amplitudeLowerLimit;
            }

            // The default shape spans the offset plus or minus half the peak-to-peak. Example:
            // 2000 with offset 500 gives a high edge of 1500 and a low edge of -500.
            int outputHigh = (int)(peakToPeakAmplitude / 2 + offset);
            int outputLow = (int)(-(peakToPeakAmplitude / 2) + offset);
            int maxAmplitudeLimit = amplitudeMaxLimit;
            // de and f weight the offset when the amplitude is recomputed for an edge that leaves
            // the output window. With the default 2 the crossed edge lands at half of
            // maxAmplitudeLimit.
            double de = 2;
            double f = 2;

            // For the shapes marked Sinc and Cardiac the waveform sits above the offset. The low
            // edge is the offset and the high edge is the offset plus the full peak-to-peak. The
            // ceiling comes from their own limits, and the weights become 0 and 1.
            if (signalIndex == 40)
            {
                outputLow = (int)offset;
                outputHigh = (int)(peakToPeakAmplitude + offset);
                maxAmplitudeLimit = sincMaxAmplitudeLimit;
                de = 0;
                f = 1;
            } //Sinc

            if (signalIndex == 43)
            {
                outputLow = (int)offset;
                outputHigh = (int)(peakToPeakAmplitude + offset);
                maxAmplitudeLimit = cardiacMaxAmplitudeLimit;
                de = 0;
                f = 1;
            }//Cardiac

            // This shape swings by the full peak-to-peak on both sides of the offset, so its
            // ceiling is half of amplitudeMaxLimit. The same case applies during burst when
            // messageSignalIndex is 2.
            if (signalIndex == 44 || (burst && messageSignalIndex == 2))
            {
                outputHigh = (int)(peakToPeakAmplitude + offset);
                outputLow = (int)(-peakToPeakAmplitude + offset);
                maxAmplitudeLimit = amplitudeMaxLimit / 2;
            }//Square for 33A20 (25+-25) only

            // If the low edge is below the window, the amplitude becomes maxAmplitudeLimit + de *
            // offset, which puts the default low edge at -maxAmplitudeLimit / 2. Example: limit
            // 10000 and offset -1000 give an amplitude of 8000 and a low edge of -4000 - 1000 =
            // -5000.
            if (outputLow < outputMinLimit)
            {
                peakToPeakAmplitude = (int)(maxAmplitudeLimit + de * offset);
            }//post check for non-square waveforms
            // If the high edge is above the window, the amplitude becomes maxAmplitudeLimit - f *
            // offset. That puts the default high edge at maxAmplitudeLimit / 2, and the Sinc and
            // Cardiac high edge at maxAmplitudeLimit. When both edges are out, this later check
            // decides, and the int casts drop any fraction.
            if (outputHigh > outputMaxLimit)
            {
                peakToPeakAmplitude = (int)(maxAmplitudeLimit - f * offset);
            }//post check for non-square waveforms

            // maxAmplitude starts at 7000 and is lowered only on the non-arbgen path. On the
            // arbgen path the cap check below therefore uses 7000 when highFrequencyAM is set.
            int maxAmplitude = 7000;
            //Set upper limit for 33A25
            if (arbgen)
            {
                // On the arbgen path only signal index 0 above 5 MHz is capped, directly here, at
                // 6000.
                if (signalIndex == 0)//Sine waveform   
                {
                    int reducedMaxAmplitude = 6000;//set maxAmplitude to 6000mV during frequency >5Mhz
                    if (signalFrequency > 5000000)
                    {
                        maxAmplitudeLimit = reducedMaxAmplitude;
                        if (peakToPeakAmplitude > maxAmplitudeLimit)
                        {
                            peakToPeakAmplitude = reducedMaxAmplitude;
                        }
                    }
                }
            }
            //Limit the largest peak to peak amplitude output to 4V on 20Mhz , on 50MHz to 3V, 
            //, 100MHz to 2V model 33A20, 8Y_2019
            else
            {
                int speedBumpMaxAmplitude = 4000;//20Mhz to 50Mhz
                int lowFreqMaxAmplitude = 3000;//50Mhz to 100Mhz
                int highFreqMaxAmplitude = 2000;//100Mhz to 160Mhz max DDS speed
                // Frequency tiers: above 1e8 Hz the cap is 2000, above 5e7 Hz it is 3000, and at
                // or below 5e7 Hz it is 4000. Example: 8e7 Hz gives 3000.
                if (signalFrequency > 1e8)
                {
                    maxAmplitude = highFreqMaxAmplitude;
                }
                else if (signalFrequency > 5e7)
                {
                    maxAmplitude = lowFreqMaxAmplitude;
                }
                else
                {
                    maxAmplitude = speedBumpMaxAmplitude;
                }
            }//Not 33A25
            // The cap applies on the non-arbgen path, and on the arbgen path when highFrequencyAM
            // is set.
            if (!arbgen || highFrequencyAM)
            {
                if (peakToPeakAmplitude > maxAmplitude)
                {
                    peakToPeakAmplitude = maxAmplitude;
                    maxAmplitudeLimit = maxAmplitude;
                }
            }//Limit Amplitude

            //Change TextBox content
            getIndexAdjustedTextBoxAmplitudeContent();

            // The box now shows the capped amplitude. getAmplitude re-parses that text, runs the
            // full checks, stores the result and calls getSignal.
            getAmplitude();
        }

        private void textBoxAmplitude_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same gate as the frequency box: live parsing only while the generator is on and
            // nothing is being calibrated.
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getAmplitude();
            }
            else
            {
                // Otherwise the box is rebuilt from peakToPeakAmplitude, undoing the edit.
                getIndexAdjustedTextBoxAmplitudeContent();
            }
        }

        private void textBoxAmplitude_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marks the call as an Enter press, so getAmplitude may show its dialog, reset the
                // text and set ampFault.
                amplitudeIsPressed = true;

                getAmplitude();

                amplitudeIsPressed = false;
            }
        }

        /// <summary>
        /// Parses the amplitude box in its unit and rejects values below amplitudeLowerLimit. Other
        /// values are stored in peakToPeakAmplitude and narrowed by the output-window and frequency
        /// caps. The box is rewritten with the final value before getSignal.
        /// </summary>
        private void getAmplitude()
        {
            if (textBoxAmplitude.Text != "" && textBoxAmplitude.Text != ".")
            {
                // One short message serves both the below-minimum case and the parse-failure case.
                string outOfBoundsWarning = "Invalid entry";
                try
                {
                    // amplitudeUnitIndex is a power of 1000 over the stored unit: "1.5" with index
                    // 1 gives 1500.
                    double amplitude = Convert.ToDouble(textBoxAmplitude.Text) * Math.Pow(10, amplitudeUnitIndex * 3);
                    // Below the minimum, the stored amplitude is not changed. With Enter, the box
                    // is set to the minimum in its own unit and ampFault is set; the box text
                    // is then handled by the TextChanged handler.
                    if (amplitude < amplitudeLowerLimit)
                    {
                        textBoxAmplitude.Foreground = Brushes.Red;
                        if (amplitudeIsPressed)
                        {
                            MessageBox.Show(outOfBoundsWarning, Title);
                            textBoxAmplitude.Text = Convert.ToString(amplitudeLowerLimit / Math.Pow(10, amplitudeUnitIndex * 3));
                            ampFault = true;
                        }
                    }
                    else
                    {
                        // ampFault is cleared for any value at or above the minimum, even if the
                        // caps below reduce it.
                        ampFault = false;
                        peakToPeakAmplitude = amplitude;
                        int outputHigh = (int)(peakToPeakAmplitude / 2 + offset);
                        int outputLow = (int)(-(peakToPeakAmplitude / 2) + offset);
                        int maxAmplitudeLimit = amplitudeMaxLimit;
                        double de = 2;
                        double f = 2;

                        if (signalIndex == 40)
                        {
                            outputLow = (int)offset;
                            // Here the high edge for Sinc is the offset plus peak-to-peak minus
                            // 500, so the window check triggers 500 later than without that term.
                            // The Cardiac case below does the same.
                            outputHigh = (int)(peakToPeakAmplitude + offset - 500);
                            maxAmplitudeLimit = sincMaxAmplitudeLimit;
                            de = 0;
                            f = 1;
                        } //Sinc

                        if (signalIndex == 43)
                        {
                            outputLow = (int)offset;
                            outputHigh = (int)(peakToPeakAmplitude + offset - 500);
                            maxAmplitudeLimit = cardiacMaxAmplitudeLimit;
                            de = 0;
                            f = 1;
                        }//Cardiac

                        // Square-style swing of the full peak-to-peak on each side; as in the
                        // wheel, this also covers burst with messageSignalIndex 2.
                        if (signalIndex == 44 || (burst && messageSignalIndex == 2))
                        {
                            outputHigh = (int)(peakToPeakAmplitude + offset);
                            outputLow = (int)(-peakToPeakAmplitude + offset);
                            maxAmplitudeLimit = amplitudeMaxLimit / 2;
                        }//Square

                        // Same recomputation as in the wheel handler: the amplitude is reset so
                        // the crossed edge lands on the limit, and the high-edge check wins if
                        // both apply.
                        if (outputLow < outputMinLimit)
                        {
                            peakToPeakAmplitude = (int)(maxAmplitudeLimit + de * offset);
                        }
                        if (outputHigh > outputMaxLimit)
                        {
                            peakToPeakAmplitude = (int)(maxAmplitudeLimit - f * offset);
                        }

                        int maxAmplitude = 7000;
                        //Set upper limit for maxAmplitude to 6000 mV on 33A25
                        if (arbgen && !highFrequencyAM)
                        {
                            if (signalIndex == 0)//Sine waveform
                            {
                                int reducedMaxAmplitude = 6000;//set maxAmplitude to 6000mV when frequency >5Mhz
                                if (signalFrequency > 5000000)
                                {
                                    maxAmplitudeLimit = reducedMaxAmplitude;
                                    if (peakToPeakAmplitude > maxAmplitudeLimit)
                                    {
                                        peakToPeakAmplitude = reducedMaxAmplitude;
                                    }
                                }
                            }
                        }
                        //Limit the largest peak to peak amplitude output to 4V on 20Mhz , on 50MHz to 3V, 
                        //, 100MHz to 2V model 33A20, 8Y_2019
                        else//Not a 33A25
                        {
                            int speedBumpMaxAmplitude = 4000;//20Mhz to 50Mhz
                            int lowFreqMaxAmplitude = 3000;//50Mhz to 100Mhz
                            int highFreqMaxAmplitude = 2000;//100Mhz to 160Mhz max DDS speed
                            if (signalFrequency > 1e8)
                            {
                                maxAmplitude = highFreqMaxAmplitude;
                            }
                            else if (signalFrequency > 5e7)
                            {
                                maxAmplitude = lowFreqMaxAmplitude;
                            }
                            else
                            {
                                maxAmplitude = speedBumpMaxAmplitude;
                            }
                        }//Not a 33A25
                        // This condition is exactly the else branch above, so the cap used is
                        // always one of the tier values, never the 7000 start value.
                        if (!arbgen || highFrequencyAM)
                        {
                            if (peakToPeakAmplitude > maxAmplitude)
                            {
                                peakToPeakAmplitude = maxAmplitude;
                                maxAmplitudeLimit = maxAmplitude;
                            }
                        } //Limit Amplitude

                        // whether getAmp is called from up-down arrow or text field
                        getIndexAdjustedTextBoxAmplitudeContent();
                        // The box is rewritten first, so it shows the capped value; getSignal then
                        // works from the stored amplitude.
                        getSignal();
                    }
                }
                catch
                {
                    // Parse failure turns the box red. On Enter, the amplitude is set back to
                    // previousAmplitude and the box is rewritten from it.
                    textBoxAmplitude.Foreground = Brushes.Red;
                    if (amplitudeIsPressed)
                    {
                        MessageBox.Show(outOfBoundsWarning, Title);
                        peakToPeakAmplitude = previousAmplitude;
                        getIndexAdjustedTextBoxAmplitudeContent();
                    }
                }
            }
        }

        /// <summary>
        /// Has two paths. Signal index 10000 steps dcLevel, clamps it and writes the box in mV or V
        /// without calling getOffset. Every other signal steps offset, pulls it back into the
        /// output window and the offset limits, and then calls getOffset.
        /// </summary>
        private void textBoxOffset_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (signalIndex == 10000)//DC level
            {
                //Starting position for last digit(1) of amplitude set
                double x0 = 8;
                int mouseX = 512;
                int mouseLocation;
                int deltaX;
                int decimalPt;
                int mag;
                int numDigits;
                double temp;
                double tempDelta;

                //Cursor position
                if (dcLevel < 0)
                {
                    // A negative value is shown with a leading minus sign, so the reference moves
                    // one more 8-pixel column to the right to keep the digit columns aligned.
                    mouseLocation = mousePositionX - mouseX - ((int)x0 + 8);
                }
                else
                {
                    mouseLocation = mousePositionX - mouseX - (int)x0;
                }

                //Cursor position
                double xLocation = 8;//Screen Location

                //Calculated the scope location
                deltaX = (int)(mouseLocation / xLocation);

                //Display 3 decimal points: 2+1
                //1=>decimal point, 2=>pre-set
                decimalPt = 2;

                //Get DC level magnitude
                mag = (int)Math.Log10(Math.Abs(dcLevel));

                //Total digits of current DC level set
                numDigits = mag + 1;

                //Display 3 decimal points: 2+1, 1=>decimal point
                temp = Math.Pow(10, (double)(numDigits - decimalPt - deltaX + 1));

                // Math.Abs in the magnitude above lets negative levels step like positive ones:
                // -250 gives mag 2, as 250 does.
                tempDelta = 1;
                //Handling scaling for small magnitudes
                // The shown value: a box left red by an entry that does not parse (a lone "-"
                // while typing) or reading 0 takes the plain step.
                double shown;
                // A negative shown value passes this test, being neither above 1 nor 0, and is
                // scaled by its absolute value: "-0.05" gives tempDelta 100.
                if (!double.TryParse(textBoxOffset.Text, out shown) || shown > 1 || shown == 0 || dcLevel == 0)
                {
                    tempDelta = 1;
                }
                else
                {
                    // Abs is taken because the value can be negative.
                    while (Math.Abs(shown) * tempDelta < 1)
                    {
                        tempDelta *= 10;
                    }
                }


                temp *= tempDelta;

                // offsetUnitIndex 0 is mV and 1 is V, as the text formatting below shows, so the
                // minimum step is 0.01 mV or 10 mV.
                if (temp < 0.01 * Math.Pow(10, 3 * offsetUnitIndex))
                {
                    temp = 10 * temp;
                }

                // A zero level would give Log10(0), negative infinity, in the magnitude above, so
                // a fixed step of 1 mV is used.
                if (dcLevel == 0)
                {
                    temp = 1;
                }

                //Wheel Moves Amplitude Up
                if (e.Delta > 0)
                {
                    // dcLevel is held in mV whatever unit the box shows.
                    dcLevel = dcLevel + temp;
                }
                else //Wheel Moves Amplitude Down
                {
                    dcLevel = dcLevel - temp;
                }

                //post-limits of dc level
                if (dcLevel > dcLevelUpperLimit || dcLevel < dcLevelLowerLimit)
                {
                    // Clamped to the DC limits in mV.
                    if (dcLevel > dcLevelUpperLimit)
                    {
                        dcLevel = dcLevelUpperLimit;
                    }
                    if (dcLevel < dcLevelLowerLimit)
                    {
                        dcLevel = dcLevelLowerLimit;
                    }
                }

                //Change TextBox content
                if (offsetUnitIndex == 0)
                {
                    // In mV the level is shown rounded to a whole number. In V it is divided by
                    // 1000 and shown with three decimals, so 1500 mV becomes "1.500", and the unit
                    // button is rewritten to match. getOffset is not called here; it runs from
                    // TextChanged when the text differs and the generator is on.
                    textBoxOffset.Text = String.Format("{0:0}", dcLevel);
                    buttonOffsetUnit.Content = "mV";
                }
                else
                {
                    textBoxOffset.Text = String.Format("{0:0.000}", dcLevel / 1000);
                    buttonOffsetUnit.Content = "V";
                }
            }
            else
            {
                //Starting position for last digit(1) of amplitude set
                double x0 = 8;
                int mouseX = 512;
                int mouseLocation;
                int deltaX;
                int decimalPt;
                int mag;
                int numDigits;
                double temp;
                double tempDelta;

                //Cursor position
                if (offset < 0)
                {
                    // Same minus-sign column shift as on the DC path.
                    mouseLocation = mousePositionX - mouseX - ((int)x0 + 8);
                }
                else
                {
                    mouseLocation = mousePositionX - mouseX - (int)x0;
                }

                //Cursor position
                double xLocation = 8;//Screen Location

                //Calculated the scope location
                deltaX = (int)(mouseLocation / xLocation);

                //Display 3 decimal points: 2+1
                //1=>decimal point, 2=>pre-set
                decimalPt = 2;

                //Get offset magnitude
                mag = (int)Math.Log10(Math.Abs(offset));

                //Total digits of current offset set
                numDigits = mag + 1;

                //Display 3 decimal points: 2+1, 1=>decimal point
                temp = Math.Pow(10, (double)(numDigits - decimalPt - deltaX + 1));

                tempDelta = 1;
                //Handling scaling for small magnitudes
                // The shown value: a box left red by an entry that does not parse (a lone "-"
                // while typing) or reading 0 takes the plain step.
                double shown;
                if (!double.TryParse(textBoxOffset.Text, out shown) || shown > 1 || shown == 0 || offset == 0)
                {
                    tempDelta = 1;
                }
                else
                {
                    while (Math.Abs(shown) * tempDelta < 1)
                    {
                        tempDelta *= 10;
                    }
                }

                temp *= tempDelta;

                if (temp < 0.01 * Math.Pow(10, 3 * offsetUnitIndex))
                {
                    temp = 10 * temp;
                }

                // Zero offset takes a fixed step of 1 for the same Log10 reason as the DC path.
                if (offset == 0)
                {
                    temp = 1;
                }

                //Wheel Moves Amplitude Up
                if (e.Delta > 0)
                {
                    offset = offset + temp;
                }
                else //Wheel Moves Amplitude Down
                {
                    offset = offset - temp;
                }

                // The same edge formulas as the amplitude checks, but here the offset, not the
                // amplitude, is recomputed. Sinc and Cardiac use a weight de of 0.1.
                int outputHigh = (int)(peakToPeakAmplitude / 2 + offset);
                int outputLow = (int)(-(peakToPeakAmplitude / 2) + offset);
                int maxAmplitudeLimit = amplitudeMaxLimit;
                double de = 2;
                double f = 2;

                if (signalIndex == 40)
                {
                    outputLow = (int)offset;
                    outputHigh = (int)(peakToPeakAmplitude + offset - 500);
                    maxAmplitudeLimit = sincMaxAmplitudeLimit;
                    de = 0.1;
                    f = 1;
                } //Sinc

                if (signalIndex == 43)
                {
                    outputLow = (int)offset;
                    outputHigh = (int)(peakToPeakAmplitude + offset - 500);
                    maxAmplitudeLimit = cardiacMaxAmplitudeLimit;
                    de = 0.1;
                    f = 1;
                }//Cardiac

                if (signalIndex == 44 || (burst && messageSignalIndex == 2))
                {
                    outputHigh = (int)(peakToPeakAmplitude + offset);
                    outputLow = (int)(-peakToPeakAmplitude + offset);
                    maxAmplitudeLimit = amplitudeMaxLimit / 2;
                }//Square for 33A20 only

                // Moves the offset so the crossed edge lands on the limit. For the default shape,
                // offset = (peak-to-peak - maxAmplitudeLimit) / 2 puts the low edge at
                // -maxAmplitudeLimit / 2. Example: 4000 peak-to-peak and limit 10000 give an
                // offset of -3000 and a low edge of -2000 - 3000 = -5000.
                if (outputLow < outputMinLimit)
                {
                    offset = (-maxAmplitudeLimit + peakToPeakAmplitude) / de;
                }//post check for non-square waveforms
                // offset = (maxAmplitudeLimit - peak-to-peak) / f. For the default shape this puts
                // the high edge at maxAmplitudeLimit / 2; for Sinc and Cardiac (f 1) it makes
                // offset plus peak-to-peak equal maxAmplitudeLimit.
                if (outputHigh > outputMaxLimit)
                {
                    offset = (maxAmplitudeLimit - peakToPeakAmplitude) / f;
                }//post check for non-square waveforms


                //Limits of offset
                if (offset > offsetUpperLimit)
                {
                    // The offset limits are applied after the window checks and can move the
                    // offset again.
                    offset = offsetUpperLimit;
                }
                if (offset < offsetLowerLimit)
                {
                    offset = offsetLowerLimit;
                }

                //Change TextBox content
                getIndexAdjustedTextBoxOffsetContent();

                // getOffset re-parses the written box and repeats the window checks before
                // getSignal.
                getOffset();
            }
        }

        private void textBoxOffset_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                // Same gate as the other boxes.
                getOffset();
            }
            else
            {
                // When inactive, the box is restored from the stored offset.
                getIndexAdjustedTextBoxOffsetContent();
            }
        }

        private void textBoxOffset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Lets getOffset show its warning and restore the text only for an Enter press.
                offsetIsPressed = true;

                getOffset();

                offsetIsPressed = false;
            }
        }

        /// <summary>
        /// Parses the offset box into mV. For signal index 10000 the value becomes dcLevel, is
        /// clamped and is turned into a digital code for getDC. For other signals it becomes
        /// offset, is pulled into the output window and offset limits, and getSignal rebuilds the
        /// waveform.
        /// </summary>
        private void getOffset()
        {
            if (signalIndex == 10000)//DC
            {
                // Skips "-", "" and "." so a value, negative ones included, can be typed from its
                // first character without a parse failure.
                if (textBoxOffset.Text != "-" && textBoxOffset.Text != "" && textBoxOffset.Text != ".")
                {
                    // The DC limits are quoted in mV as stored, whatever unit the box shows.
                    string dcOutOfBoundsWarning = "  For DC output, \"" + textBoxOffset.Text + "\"" + buttonOffsetUnit.Content + "  is not a valid entry. Please enter a value between " + Convert.ToString(dcLevelLowerLimit) + " mV and " + Convert.ToString(dcLevelUpperLimit) + " mV.";
                    try
                    {
                        double offset = Convert.ToDouble(textBoxOffset.Text) * Math.Pow(10, offsetUnitIndex * 3);
                        // dcLevel takes the parsed value before the range check and is clamped
                        // afterwards. An out-of-range entry therefore sets the level to the
                        // nearest limit instead of keeping the old one.
                        dcLevel = offset;
                        if (dcLevel > dcLevelUpperLimit || dcLevel < dcLevelLowerLimit)
                        {
                            // Out of range, the box turns red and the warning shows only on Enter.
                            // The text is always rewritten with the clamped value.
                            textBoxOffset.Foreground = Brushes.Red;
                            if (offsetIsPressed)
                            {
                                MessageBox.Show(dcOutOfBoundsWarning, Title);
                            }
                            //Limits of offset
                            if (dcLevel > dcLevelUpperLimit)
                            {
                                dcLevel = dcLevelUpperLimit;
                            }
                            if (dcLevel < dcLevelLowerLimit)
                            {
                                dcLevel = dcLevelLowerLimit;
                            }

                            //Change TextBox content
                            if (offsetUnitIndex == 0)
                            {
                                textBoxOffset.Text = String.Format("{0:0}", dcLevel);
                                buttonOffsetUnit.Content = "mV";
                            }
                            else
                            {
                                textBoxOffset.Text = String.Format("{0:0.000}", dcLevel / 1000);
                                buttonOffsetUnit.Content = "V";
                            }
                        }
                        //Convert DC level into digital value

                        int typicalDigitalOffset = (int)(digitalHalfScale + arbSignalPlot.amplitudeResolution * ((1.0 * dcLevel)/ amplitudeMaxLimit) - 1);

                        // The line above maps the level linearly around digitalHalfScale: 0 mV
                        // gives digitalHalfScale - 1, and amplitudeMaxLimit gives digitalHalfScale
                        // + amplitudeResolution - 1, truncated by the int cast. Codes below 0 are
                        // raised to 0.
                        if (typicalDigitalOffset < 0)
                        {
                            typicalDigitalOffset = 0;
                        }
                        // The DC path hands the code to getDC and then calls updateArbpoints,
                        // instead of getSignal as on the other path.
                        getDC(typicalDigitalOffset);
                        updateArbpoints();
                    }
                    catch
                    {
                        // Parse failure leaves dcLevel unchanged. On Enter the warning shows and
                        // the box is rebuilt from the stored value.
                        textBoxOffset.Foreground = Brushes.Red;
                        if (offsetIsPressed)
                        {
                            MessageBox.Show(dcOutOfBoundsWarning, Title);
                            getIndexAdjustedTextBoxOffsetContent();//Get previous contents of the textBox.
                        }
                    }
                }
            }
            else//Sin waves
            {
                if (textBoxOffset.Text != "-" && textBoxOffset.Text != "" && textBoxOffset.Text != ".")
                {
                    string outOfBoundsWarning = "Invalid entry";
                    try
                    {
                        // offset is overwritten with the parsed value before the window checks.
                        // The adjusted result below, not the typed text, is what getSignal uses
                        // and what the box is rewritten to.
                        double tempOffset = Convert.ToDouble(textBoxOffset.Text) * Math.Pow(10, offsetUnitIndex * 3);
                        offset = tempOffset;
                        int outputHigh = (int)(peakToPeakAmplitude / 2 + offset);
                        int outputLow = (int)(-(peakToPeakAmplitude / 2) + offset);
                        int maxAmplitudeLimit = amplitudeMaxLimit;
                        double de = 2;
                        double f = 2;

                        if (signalIndex == 40)
                        {
                            outputLow = (int)offset;
                            outputHigh = (int)(peakToPeakAmplitude + offset - 500);
                            maxAmplitudeLimit = sincMaxAmplitudeLimit;
                            de = 0.1;
                            f = 1;
                        } //Sinc

                        if (signalIndex == 43)
                        {
                            outputLow = (int)offset;
                            outputHigh = (int)(peakToPeakAmplitude + offset - 500);
                            maxAmplitudeLimit = cardiacMaxAmplitudeLimit;
                            de = 0.1;
                            f = 1;
                        }//Cardiac

                        if (signalIndex == 44 || (burst && messageSignalIndex == 2))
                        {
                            outputHigh = (int)(peakToPeakAmplitude + offset);
                            outputLow = (int)(-peakToPeakAmplitude + offset);
                            maxAmplitudeLimit = amplitudeMaxLimit / 2;
                        }//Square for 33A20 only

                        // Same recomputation as in the wheel handler. The box turns red to show
                        // the entry was adjusted, but the adjusted offset is still applied.
                        if (outputLow < outputMinLimit)
                        {
                            textBoxOffset.Foreground = Brushes.Red;
                            offset = (-maxAmplitudeLimit + peakToPeakAmplitude) / de;//for accurate limit.
                        }
                        if (outputHigh > outputMaxLimit)
                        {
                            textBoxOffset.Foreground = Brushes.Red;
                            offset = (maxAmplitudeLimit - peakToPeakAmplitude) / f;//for accurate limit.
                        }

                        //Limits of offset
                        if (offset > offsetUpperLimit)
                        {
                            // Offset limits come last and can override the window result.
                            offset = offsetUpperLimit;
                        }

                        if (offset < offsetLowerLimit)
                        {
                            offset = offsetLowerLimit;
                        }

                        // getSignal runs before the box is rewritten, so the waveform uses the
                        // final offset and the rewrite then shows that value.
                        getSignal();
                        getIndexAdjustedTextBoxOffsetContent();
                    }
                    catch
                    {
                        // Parse failure leaves offset unchanged. On Enter the warning shows and
                        // the box text is restored.
                        textBoxOffset.Foreground = Brushes.Red;
                        if (offsetIsPressed)
                        {
                            MessageBox.Show(outOfBoundsWarning, Title);
                            getIndexAdjustedTextBoxOffsetContent();//Get previous contents of the textBox.
                        }
                    }
                }
            }
        }

        private void textBoxDutyCycle_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel changes the duty cycle only without modulation and shift keying. It steps
            // by 1, clamps to the limits, writes the text and has getDutyCycle parse it again.
            if (!modulation && !shiftKeying)
            {
                //Wheel Moves Duty Cycle Up
                if (e.Delta > 0)
                {
                    dutyCycle = dutyCycle + 1;
                }
                else //Wheel Moves Duty Cycle Down
                {
                    dutyCycle = dutyCycle - 1;
                }

                //post-limits of Duty Cycle
                if (dutyCycle < dutyCycleLowerLimit)
                {
                    dutyCycle = dutyCycleLowerLimit;
                }
                if (dutyCycle > dutyCycleUpperLimit)
                {
                    dutyCycle = dutyCycleUpperLimit;
                }

                // The clamped value is written as an integer string, which getDutyCycle's Int16
                // parse accepts.
                textBoxDutyCycle.Text = Convert.ToString(dutyCycle);

                getDutyCycle();
            }
        }

        private void textBoxDutyCycle_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getDutyCycle();
            }
            else
            {
                // When inactive, the box is reset to the stored duty cycle.
                textBoxDutyCycle.Text = Convert.ToString(dutyCycle);
            }
        }

        private void textBoxDutyCycle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enables the dialog, fault flag and text reset in getDutyCycle for this call
                // only.
                dutyCycleIsPressed = true;

                getDutyCycle();

                dutyCycleIsPressed = false;
            }
        }

        /// <summary>
        /// Uses the same store, color and fault pattern as getFrequency, but for whole numbers.
        /// </summary>
        private void getDutyCycle()
        {
            if (!modulation && !shiftKeying && textBoxDutyCycle.Text != "")
            {
                string dutyCycleOutOfRangeWarning = "For the duty cycle, \"" + textBoxDutyCycle.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(dutyCycleLowerLimit) + " and " + Convert.ToString(dutyCycleUpperLimit) + ".";
                try
                {
                    // Convert.ToInt16 accepts only whole numbers in the Int16 range. Text like
                    // "50.5" or "40000" throws and is handled by the catch.
                    int dCycle = Convert.ToInt16(textBoxDutyCycle.Text);
                    // Both limits are inclusive. Accepted values are stored and sent through
                    // getSignal.
                    if (dCycle <= dutyCycleUpperLimit && dCycle >= dutyCycleLowerLimit)
                    {
                        dutyCycle = dCycle;

                        getSignal();

                        // A valid entry always clears dutyCycleFault, with the same green or white
                        // coloring as the frequency box.
                        dutyCycleFault = false;
                        if (!mouseIsInTextBoxDuty)
                        {
                            textBoxDutyCycle.Foreground = Brushes.DarkGreen;
                        }
                        else
                        {
                            textBoxDutyCycle.Foreground = Brushes.White;
                        }
                    }
                    else
                    {
                        // Out of range, the box turns red on every call, but dutyCycleFault is set
                        // only on Enter.
                        textBoxDutyCycle.Foreground = Brushes.Red;
                        if (dutyCycleIsPressed)
                        {
                            MessageBox.Show(dutyCycleOutOfRangeWarning, Title);
                            dutyCycleFault = true;
                        }
                    }
                }
                catch
                {
                    // Parse failure turns the box red. On Enter the text is reset to the stored
                    // duty cycle.
                    textBoxDutyCycle.Foreground = Brushes.Red;
                    if (dutyCycleIsPressed)
                    {
                        MessageBox.Show(dutyCycleOutOfRangeWarning, Title);
                        textBoxDutyCycle.Text = Convert.ToString(dutyCycle);
                    }
                }
            }
        }

        //Damping Factor
        private void textBoxDampingFactor_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            //Wheel Moves Damping Factor Up
            if (e.Delta > 0)
            {
                // Steps by 0.1 in any mode, since no modulation or shift-keying check guards this
                // handler.
                dampingFactor = dampingFactor + 0.1;
            }
            else //Wheel Moves Damping Factor Down
            {
                dampingFactor = dampingFactor - 0.1;
            }

            //post-limits of Damping Factor
            if (dampingFactor < dampingFactorLowerLimit)
            {
                dampingFactor = dampingFactorLowerLimit;
            }
            if (dampingFactor > dampingFactorUpperLimit)
            {
                dampingFactor = dampingFactorUpperLimit;
            }

            // The text is written before getDampingFactor parses it back. Its range check is
            // inclusive, so clamped limit values are accepted.
            textBoxDampingFactor.Text = Convert.ToString(dampingFactor);


            getDampingFactor();
        }

        private void textBoxDampingFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getDampingFactor();
            }
            else
            {
                // When inactive, the box is reset to the stored damping factor.
                textBoxDampingFactor.Text = Convert.ToString(dampingFactor);
            }
        }

        private void textBoxDampingFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enables the dialog, dampFault and text reset in getDampingFactor for this call
                // only.
                dampingFactorIsPressed = true;

                getDampingFactor();

                dampingFactorIsPressed = false;
            }


        }

        /// <summary>
        /// Follows the getDutyCycle pattern but parses a double, and skips "" and ".".
        /// </summary>
        private void getDampingFactor()
        {
            if (textBoxDampingFactor.Text != "" && textBoxDampingFactor.Text != ".")
            {
                string dampingFactorOutOfRangeWarning = "For the damping factor, \"" + textBoxDampingFactor.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(dampingFactorLowerLimit) + " and " + Convert.ToString(dampingFactorUpperLimit) + ".";
                try
                {
                    double dFactor = Convert.ToDouble(textBoxDampingFactor.Text);
                    if (dFactor <= dampingFactorUpperLimit && dFactor >= dampingFactorLowerLimit)
                    {
                        dampingFactor = dFactor;

                        getSignal();

                        // Within the inclusive limits the value is stored, getSignal runs and
                        // dampFault is cleared.
                        dampFault = false;
                        if (!mouseIsInTextBoxDamp)
                        {
                            textBoxDampingFactor.Foreground = Brushes.DarkGreen;
                        }
                        else
                        {
                            textBoxDampingFactor.Foreground = Brushes.White;
                        }
                    }
                    else
                    {
                        // Out of range, the box turns red on every call; dampFault is set and the
                        // warning shown only on Enter.
                        textBoxDampingFactor.Foreground = Brushes.Red;
                        if (dampingFactorIsPressed)
                        {
                            MessageBox.Show(dampingFactorOutOfRangeWarning, Title);
                            dampFault = true;
                        }
                    }
                }
                catch
                {
                    // Parse failure turns the box red. On Enter the text is reset to the stored
                    // damping factor.
                    textBoxDampingFactor.Foreground = Brushes.Red;
                    if (dampingFactorIsPressed)
                    {
                        MessageBox.Show(dampingFactorOutOfRangeWarning, Title);
                        textBoxDampingFactor.Text = Convert.ToString(dampingFactor);
                    }
                }
            }
        }

        //Zero Crossing
        private void textBoxZeroCrossing_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Like the duty cycle, zero crossings are changed by the wheel only without modulation
            // and shift keying.
            if (!modulation && !shiftKeying)
            {
                //Wheel Moves zero crossing Up
                if (e.Delta > 0)
                {
                    // Steps by 2, so the count keeps its parity unless it is clamped to a limit.
                    zeroCrossings = zeroCrossings + 2;
                }
                else //Wheel Moves zero crossing Down
                {
                    zeroCrossings = zeroCrossings - 2;
                }

                //post-limits of zero crossing
                if (zeroCrossings < zeroCrossingsLowerLimit)
                {
                    zeroCrossings = zeroCrossingsLowerLimit;
                }
                if (zeroCrossings > zeroCrossingsUpperLimit)
                {
                    zeroCrossings = zeroCrossingsUpperLimit;
                }

                // The clamped count is written as text before getZeroCrossing runs.
                textBoxZeroCrossing.Text = Convert.ToString(zeroCrossings);

                getZeroCrossing();
            }
        }

        private void textBoxZeroCrossing_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same gate as the other boxes: live parsing only while the generator is on and
            // nothing is being calibrated.
            if (!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated && generatorIsOn)
            {
                getZeroCrossing();
            }
            else
            {
                // When inactive, the box is reset to the stored count.
                textBoxZeroCrossing.Text = Convert.ToString(zeroCrossings);
            }
        }

        private void textBoxZeroCrossing_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The flag is set only for the duration of this getZeroCrossing call.
                zeroCrossingIsPressed = true;

                getZeroCrossing();

                zeroCrossingIsPressed = false;
            }
        }
    }
}
