/*
 * Reads and checks the offset, duty cycle, damping factor and zero-crossing entries of a WPF
 * window and turns them into waveform data sent to a USB generator. Each field takes edits from
 * typing, Return, the mouse wheel and a unit button. The handlers ignore changes and put back the
 * stored value while the scope or generator is being calibrated or the generator is off. Accepted
 * values go through getSignal. getSignal picks the arbitrary-memory path (arbgen) or the fast path
 * by comparing the frequency with arbFrequencyLimit. It rebuilds the waveform only when its inputs
 * differ from the stored previous* values, and updateArbpoints packs the samples into
 * USBDevice.dataOut and sends them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrivoMex
{
    public partial class ArbitraryGenerator : Window
    {

        /// <summary>
        /// Parses textBoxOffset into millivolts and applies it. In DC mode (signalIndex 10000,
        /// which calls getDC) the value becomes dcLevel, is clamped to the DC limits and is
        /// uploaded directly. In every other mode it becomes offset, is checked against the output
        /// range and is applied through getSignal. A lone "-", "." or an empty box is skipped so a
        /// partly typed number gives no error.
        /// </summary>
        private void getOffset()
        {
            if (signalIndex == 10000)
            {
                if (textBoxOffset.Text != "-" && textBoxOffset.Text != "" && textBoxOffset.Text != ".")
                {
                    // The message is built before parsing so the catch block can show the raw text
                    // the user typed.
                    String error = "  For DC output, \"" + textBoxOffset.Text + "\"" + buttonOffsetUnit.Content + "  is not a valid entry. Please enter a value between " + System.Convert.ToString(dcLevelLowerLimit) + " mV and " + System.Convert.ToString(dcLevelUpperLimit) + " mV.";
                    try
                    {
                        // offsetUnitIndex 0 means mV (factor 1) and 1 means V (factor 1000), so
                        // "1.5" typed in V gives 1500 mV.
                        double DCLevel = System.Convert.ToDouble(textBoxOffset.Text) * (Math.Pow(10, (offsetUnitIndex * 3)));
                        dcLevel = DCLevel;


                        // An out-of-range value is still used after clamping, so the output
                        // follows the nearest limit even though the text turns red.
                        if (dcLevel > dcLevelUpperLimit || dcLevel < dcLevelLowerLimit)
                        {
                            textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                            // offsetIsPressed is true only while Return is being handled, so the
                            // message box appears only on Return and not on every keystroke.
                            if (offsetIsPressed == true)
                            {
                                System.Windows.MessageBox.Show(error, Title);
                            }
                            if (dcLevel > dcLevelUpperLimit)
                            {
                                dcLevel = dcLevelUpperLimit;
                            }
                            if (dcLevel < dcLevelLowerLimit)
                            {
                                dcLevel = dcLevelLowerLimit;
                            }
                            // Rewrites the clamped level in the current unit: a whole number with
                            // "mV" for index 0, or three decimals with "V" for index 1, e.g. 2500
                            // mV becomes "2.500" V.
                            if (offsetUnitIndex == 0)
                            {
                                textBoxOffset.Text = String.Format("{0:0}", dcLevel);
                                buttonOffsetUnit.Content = "mV";
                            }
                            else
                            {
                                textBoxOffset.Text = String.Format("{0:0.000}", dcLevel / 1000.0);
                                buttonOffsetUnit.Content = "V";
                            }
                        }

                        // Maps millivolts to a DAC code around digitalHalfScale, scaling by
                        // amplitudeResolution over amplitudeMaxLimit. A dcLevel of 0 gives
                        // digitalHalfScale - 1, and the cast truncates toward zero. A result below
                        // 0 is raised to 0 so the code never goes negative.
                        int level = (int)(digitalHalfScale + arbSignalPlot.amplitudeResolution * (((1.0 * dcLevel) / amplitudeMaxLimit)) - 1);
                        if (level < 0)
                        {
                            level = 0;
                        }
                        // getDC builds the constant waveform from this code. updateArbpoints is
                        // then called directly instead of getSignal, so the new level is uploaded
                        // at once.
                        getDC(level);
                        updateArbpoints();
                    }
                    catch
                    {
                        textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                        if (offsetIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(error, Title);
                            // After the message, the box is rewritten from the stored value so the
                            // rejected text disappears.
                            getIndexAdjustedTextBoxOffsetContent();
                        }
                    }
                }
            }
            else
            {
                if (textBoxOffset.Text != "-" && textBoxOffset.Text != "" && textBoxOffset.Text != ".")
                {

                    String error = "Invalid entry";
                    try
                    {
                        // Uses the same unit scaling as the DC branch. The new offset is stored
                        // before it is checked, and the lines below replace it if it is out of
                        // range.
                        double off = System.Convert.ToDouble(textBoxOffset.Text) * (Math.Pow(10, (offsetUnitIndex * 3)));
                        offset = off;


                        // Works out the highest and lowest output the waveform would reach, e.g. a
                        // 1000 mV peak-to-peak with offset 200 gives 700 and -300.
                        int maxOffsetPossible = (int)(peakToPeakAmplitude / 2 + offset);
                        int minOffsetPossible = (int)(-peakToPeakAmplitude / 2 + offset);
                        int localAmplitudeMaxLimit = amplitudeMaxLimit;
                        double minRatio = 2.0;
                        double maxRatio = 2.0;

                        // For signalIndex 40 (getSinc) and 43 (getCardiac) the waveform sits from
                        // the offset upward. The reach is offset up to peak-to-peak + offset -
                        // 500, and its own amplitude cap applies. The ratios change how far back a
                        // bad offset is pulled.
                        if (signalIndex == 40)
                        {
                            minOffsetPossible = (int)offset;
                            maxOffsetPossible = (int)(peakToPeakAmplitude + offset - 500);
                            localAmplitudeMaxLimit = sincMaxAmplitudeLimit;
                            minRatio = 0.1;
                            maxRatio = 1;
                        }
                        if (signalIndex == 43)
                        {
                            minOffsetPossible = (int)offset;
                            maxOffsetPossible = (int)(peakToPeakAmplitude + offset - 500);
                            localAmplitudeMaxLimit = cardiacMaxAmplitudeLimit;
                            minRatio = 0.1;
                            maxRatio = 1;
                        }
                        // For signalIndex 44, or a burst whose message signal index is 2, the
                        // swing is taken as a full peak-to-peak on each side of the offset. The
                        // cap is halved.
                        if (signalIndex == 44 || (burst && messageSignalIndex == 2))
                        {
                            maxOffsetPossible = (int)(peakToPeakAmplitude + offset);
                            minOffsetPossible = (int)(-peakToPeakAmplitude + offset);
                            localAmplitudeMaxLimit = amplitudeMaxLimit / 2;
                        }
                        // A reach below outputMinLimit resets the offset. With the default ratio
                        // 2, a cap of 3500 and a peak-to-peak of 1000 give (-3500 + 1000) / 2 =
                        // -1250.
                        if (minOffsetPossible < outputMinLimit)
                        {
                            textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                            offset = (-localAmplitudeMaxLimit + peakToPeakAmplitude) / minRatio;
                        }
                        // Checked after the lower bound, so if both bounds are exceeded this upper
                        // correction wins. With ratio 2, a cap of 3500 and a peak-to-peak of 1000
                        // give 1250. With ratio 1 (signalIndex 40 or 43) they give 2500.
                        if (maxOffsetPossible > outputMaxLimit)
                        {
                            textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                            offset = (localAmplitudeMaxLimit - peakToPeakAmplitude) / maxRatio;
                        }
                        // A final hard clamp to the offset limits, applied after the
                        // waveform-based correction. A ratio of 0.1 can push the lower correction
                        // far out, e.g. -25000, and this clamp brings it back in.
                        if (offset > offsetUpperLimit)
                        {
                            offset = offsetUpperLimit;
                        }
                        if (offset < offsetLowerLimit)
                        {
                            offset = offsetLowerLimit;
                        }
                        // getSignal sends the new offset through updateTheParameterThatIsChanged,
                        // because offset now differs from previousOffset.
                        getSignal();

                        // Redisplays the offset as it was actually applied, so a corrected value
                        // replaces what was typed.
                        getIndexAdjustedTextBoxOffsetContent();
                    }
                    catch
                    {
                        textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                        if (offsetIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(error, Title);
                            getIndexAdjustedTextBoxOffsetContent();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each wheel notch moves the duty cycle by 1 in the wheel's direction, clamped to the
        /// duty-cycle limits. The new value is written to the box and applied. The wheel does
        /// nothing while modulation or shift keying is active.
        /// </summary>
        private void textBoxDutyCycle_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (modulation == false && shiftKeying==false)
            {
                if (e.Delta > 0)
                {
                    dutyCycle = dutyCycle + 1;
                }
                else
                {
                    dutyCycle = dutyCycle - 1;
                }

                if (dutyCycle < dutyCycleLowerLimit)
                {
                    dutyCycle = dutyCycleLowerLimit;
                }
                if (dutyCycle > dutyCycleUpperLimit)
                {
                    dutyCycle = dutyCycleUpperLimit;
                }
                textBoxDutyCycle.Text = System.Convert.ToString(dutyCycle);
                getDutyCycle();
            }
        }

        /// <summary>
        /// Applies every edit as it is typed, but only while the generator is on and neither the
        /// scope nor the generator is being calibrated. Otherwise the box reverts to the stored
        /// duty cycle, so edits are refused during those states.
        /// </summary>
        private void textBoxDutyCycle_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                getDutyCycle();
            }
            else
            {
                textBoxDutyCycle.Text = System.Convert.ToString(dutyCycle);
            }
        }

        /// <summary>
        /// The pressed flag is set only for this call, so range and parse errors become message
        /// boxes only on Return. While typing they only turn the text red.
        /// </summary>
        private void textBoxDutyCycle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dutyCycleIsPressed = true;
                getDutyCycle();
                dutyCycleIsPressed = false;
            }
        }
        /// <summary>
        /// Accepts an integer duty cycle within the limits, stores it and rebuilds the waveform
        /// through getSignal. The text turns dark green, or white while the mouse is over the box.
        /// Nothing happens while modulation or shift keying is active, or when the box is empty.
        /// </summary>
        private void getDutyCycle()
        {
            if (modulation == false && shiftKeying == false)
            {
                if (textBoxDutyCycle.Text != "")
                {
                    String error = "For the duty cycle, \"" + textBoxDutyCycle.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(dutyCycleLowerLimit) + " and " + System.Convert.ToString(dutyCycleUpperLimit) + ".";
                    try
                    {
                        // Convert.ToInt16 throws on "12.5", on letters and on values outside the
                        // short range, and all of these land in the catch block.
                        int duty = System.Convert.ToInt16(textBoxDutyCycle.Text);
                        if (duty <= dutyCycleUpperLimit && duty >= dutyCycleLowerLimit)
                        {
                            dutyCycle = duty;
                            getSignal();
                            // dutyCycleFault is cleared on any valid value. It is set only when an
                            // out-of-range value is confirmed with Return.
                            dutyCycleFault = false;
                            if (mouseIsInTextBoxDuty == false)
                            {
                                textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.DarkGreen;
                            }
                            else
                            {
                                textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.White;
                            }
                        }
                        else
                        {
                            textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.Red;
                            if (dutyCycleIsPressed == true)
                            {
                                System.Windows.MessageBox.Show(error, Title);
                                dutyCycleFault = true;
                            }
                        }
                    }
                    catch
                    {
                        textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.Red;
                        if (dutyCycleIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(error, Title);
                            // A text that cannot be parsed is replaced by the stored value after
                            // the message, unlike an out-of-range number, which is left visible.
                            textBoxDutyCycle.Text = System.Convert.ToString(dutyCycle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Steps the damping factor by 0.1 per notch within its limits. Unlike the duty cycle and
        /// zero crossings, this works regardless of modulation or shift keying.
        /// </summary>
        private void textBoxDampingFactor_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                dampingFactor = dampingFactor + 0.1;
            }
            else
            {
                dampingFactor = dampingFactor - 0.1;
            }

            if (dampingFactor < dampingFactorLowerLimit)
            {
                dampingFactor = dampingFactorLowerLimit;
            }
            if (dampingFactor > dampingFactorUpperLimit)
            {
                dampingFactor = dampingFactorUpperLimit;
            }
            textBoxDampingFactor.Text = System.Convert.ToString(dampingFactor);
            getDampingFactor();
        }

        /// <summary>
        /// Same rule as the duty-cycle box: edits apply live only while the generator is on and not
        /// calibrating. Otherwise the text reverts.
        /// </summary>
        private void textBoxDampingFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                getDampingFactor();
            }
            else
            {
                textBoxDampingFactor.Text = System.Convert.ToString(dampingFactor);
            }
        }

        /// <summary>
        /// Same Return-only message behaviour as the duty-cycle box, through
        /// dampingFactorIsPressed.
        /// </summary>
        private void textBoxDampingFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dampingFactorIsPressed = true;
                getDampingFactor();
                dampingFactorIsPressed = false;
            }
        }
        /// <summary>
        /// Parses a decimal damping factor, accepts it only within its limits and rebuilds through
        /// getSignal. A lone "." is skipped so a number such as ".5" can be typed.
        /// </summary>
        private void getDampingFactor()
        {
            if (textBoxDampingFactor.Text != "" && textBoxDampingFactor.Text != ".")
            {
                String error = "For the damping factor, \"" + textBoxDampingFactor.Text + "\"  is not a valid entry. Please enter a value between " + System.Convert.ToString(dampingFactorLowerLimit) + " and " + System.Convert.ToString(dampingFactorUpperLimit) + ".";
                try
                {
                    double damping = System.Convert.ToDouble(textBoxDampingFactor.Text);
                    if (damping <= dampingFactorUpperLimit && damping >= dampingFactorLowerLimit)
                    {
                        dampingFactor = damping;
                        getSignal();
                        // dampFault is cleared on success and set only by an out-of-range value
                        // confirmed with Return.
                        dampFault = false;
                        if (mouseIsInTextBoxDamp == false)
                        {
                            textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.DarkGreen;
                        }
                        else
                        {
                            textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.White;
                        }
                    }
                    else
                    {
                        textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.Red;
                        if (dampingFactorIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(error, Title);
                            dampFault = true;
                        }
                    }
                }
                catch
                {
                    textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.Red;
                    if (dampingFactorIsPressed == true)
                    {
                        System.Windows.MessageBox.Show(error, Title);
                        // Unparsable text is replaced by the stored damping factor after the
                        // message.
                        textBoxDampingFactor.Text = System.Convert.ToString(dampingFactor);
                    }
                }
            }
        }

        /// <summary>
        /// The wheel steps by 2 so the count stays even, then clamps to the zero-crossing limits.
        /// It is disabled during modulation or shift keying.
        /// </summary>
        private void textBoxZeroCrossing_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (modulation == false && shiftKeying == false)
            {
                if (e.Delta > 0)
                {
                    zeroCrossings = zeroCrossings + 2;
                }
                else
                {
                    zeroCrossings = zeroCrossings - 2;
                }

                if (zeroCrossings < zeroCrossingsLowerLimit)
                {
                    zeroCrossings = zeroCrossingsLowerLimit;
                }
                if (zeroCrossings > zeroCrossingsUpperLimit)
                {
                    zeroCrossings = zeroCrossingsUpperLimit;
                }
                textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
                getZeroCrossing();
            }
        }

        /// <summary>
        /// Same live-edit gate as the other boxes: when the generator is off or calibrating, the
        /// count reverts.
        /// </summary>
        private void textBoxZeroCrossing_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                getZeroCrossing();
            }
            else
            {
                textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
            }
        }

        /// <summary>
        /// Same Return-only message behaviour as the other boxes, through zeroCrossingIsPressed.
        /// </summary>
        private void textBoxZeroCrossing_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                zeroCrossingIsPressed = true;
                getZeroCrossing();
                zeroCrossingIsPressed = false;
            }
        }
        /// <summary>
        /// Accepts an integer zero-crossing count within the limits and rounds it to an even
        /// number. The rounded value is written back and the waveform is rebuilt through getSignal.
        /// </summary>
        private void getZeroCrossing()
        {
            if (modulation == false && shiftKeying == false)
            {
                if (textBoxZeroCrossing.Text != "")
                {
                    String error = "For the zero crossings, \"" + textBoxZeroCrossing.Text + "\"  is not a valid entry. Please enter an even integer " + System.Convert.ToString(zeroCrossingsLowerLimit) + " and " + System.Convert.ToString(zeroCrossingsUpperLimit) + ".";
                    try
                    {
                        int zeros = System.Convert.ToInt16(textBoxZeroCrossing.Text);
                        if (zeros <= zeroCrossingsUpperLimit && zeros >= zeroCrossingsLowerLimit)
                        {
                            // Rounds toward zero to an even number: 7 gives 6, and -3 gives -2
                            // because the C# remainder takes the sign of the dividend.
                            zeroCrossings = zeros - (zeros % 2);     //be sure that zeros is an even number
                            // Writing the rounded value back shows the count actually in use, e.g.
                            // typing 7 displays 6.
                            textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
                            getSignal();
                            ZeroFault = false;
                            if (mouseIsInTextBoxZero == false)
                            {
                                textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.DarkGreen;
                            }
                            else
                            {
                                textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.White;
                            }
                        }
                        else
                        {
                            textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.Red;
                            if (zeroCrossingIsPressed == true)
                            {
                                System.Windows.MessageBox.Show(error, Title);
                                // ZeroFault is set only when an out-of-range count is confirmed
                                // with Return.
                                ZeroFault = true;
                            }
                        }
                    }
                    catch
                    {
                        textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.Red;
                        if (zeroCrossingIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(error, Title);
                            textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cycles the frequency unit index through 0, 1, 2, 3 and back to 0, then redisplays the
        /// active frequency in the new unit. Nothing is sent to the hardware. While the generator
        /// is off or calibrating, the click is ignored.
        /// </summary>
        private void buttonFrequencyUnit_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                frequencyUnitIndex++;
                frequencyUnitIndex = frequencyUnitIndex % 4;
                // Picks which frequency the box shows. In modulation it is the sweep start for
                // index 33, the burst rate for 34, and the carrier for any other index. In shift
                // keying it is the keying rate. Otherwise it is the signal frequency.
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
                else
                {
                    if (shiftKeying == true)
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

        /// <summary>
        /// Toggles the amplitude unit index between 0 and 1 and redisplays the amplitude. Only the
        /// display changes.
        /// </summary>
        private void buttonAmplitudeUnit_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                amplitudeUnitIndex++;
                amplitudeUnitIndex = amplitudeUnitIndex % 2;
                getIndexAdjustedTextBoxAmplitudeContent();
            }
        }

        /// <summary>
        /// Toggles the offset unit index between 0 (mV) and 1 (V) and redisplays the offset.
        /// getOffset then scales any typed number by this index.
        /// </summary>
        private void buttonOffsetUnit_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == false && arbgenIsbeingcalibrated == false && generatorIsOn == true)
            {
                offsetUnitIndex++;
                offsetUnitIndex = offsetUnitIndex % 2;
                getIndexAdjustedTextBoxOffsetContent();
            }
        }


        /// <summary>
        /// Uploads the signal array to the generator memory. It first fixes the sampling rate and
        /// filter bypass. It then packs each sample into two bytes of USBDevice.dataOut with marker
        /// bits and sends it all with command byte 6. For the upload it switches from one-packet
        /// transfer to memory-size transfer and switches back at the end.
        /// </summary>
        private static void updateArbpoints()
        {
            if (USBDevice.onePacketTransfer == true)
            {
                USBDevice.doMemorySizeTransfer();
                USBDevice.resetToOnePacketdataTransfer = true;
            }
            // Filter bypass is cleared first in standard mode. The index checks below can then set
            // it again.
            if (standard == true)
            {
                filterBypass = false;
            }
            int i;

            // Sends the sampling rate only when it differs from the rate last recorded for the
            // edited signal, which avoids a redundant USB command.
            if (arbSamplingFreq != arbSignalPlot.previousEditedSignalSamplingrate)
            {
                sendSamplingfreq(arbSamplingFreq);
                arbSignalPlot.previousEditedSignalSamplingrate = arbSamplingFreq;
            }

            // For zero frequency or DC the upload runs at 50000000. After the upload the rate is
            // set to 0, at the end of this method.
            if (signalFrequency == 0 || (signalIndex == 10000))
            {
                arbSamplingFreq = 50000000;
                sendSamplingfreq(arbSamplingFreq);
            }

            if (signalIndex == 1 || signalIndex == 44)
            {
                filterBypass = true;
            }
            if (signalIndex == 5 && Menu.sl907 == false)
            {
                filterBypass = true;
            }

            // With the filter bypassed each sample is inverted against 2^14 (16384). For example,
            // 4000 becomes 12384. Only the first hardwareMemorySize entries are inverted.
            if (filterBypass == true)
            {
                int maxDigitalValue = (int)Math.Pow(2, 14);
                for (i = 0; i < hardwareMemorySize; i++)
                {
                    signal[i] = maxDigitalValue - signal[i];
                }
            }
            // Bit 7 of the first word carries the bypass state, and setScope sends the register,
            // so the hardware knows about the inversion before the data arrives.
            USBDevice.getFirstWordByteLSB(7, filterBypass);
            USBDevice.setScope();

            // Zero frequency overwrites all arbDataSize samples with half of amplitudeResolution.
            // This runs after the inversion step, so this midscale value is not inverted.
            if (signalFrequency == 0)
            {
                for (i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    signal[i] = (arbSignalPlot.amplitudeResolution) / 2;
                }
            }

            // mlPoint is the length of one marker period: the whole memory normally, or the
            // modulation trigger spacing in modulation. positiveSignal is half of it.
            int mlPoint = hardwareMemorySize;

            if (modulation == true)
            {
                mlPoint = modulationTriggerMemoryLocation;
            }

            int positiveSignal = mlPoint / 2;

            if (calibrationWindow.setUpIsForDemo == true)
            {
                // In demo setup the demo holder gets the signal array reference itself, so later
                // changes to signal are seen there too.
                signalsForDemo.signalForDemo = signal;

            }

            signalsForDemo.arbMemorySize = hardwareMemorySize;

            // When data mapping starts at 1, sample 0 is sent alone as high and low byte with
            // command byte 1. The loop below then packs from sample 1. For example, 4000 is sent
            // as 15 and 160.
            if (calibrate.dataMappingStartingPoint == 1)
            {
                USBDevice.dataOut[7] = (byte)(signal[0] >> 8);
                USBDevice.dataOut[6] = (byte)(signal[0] % 256);
                USBDevice.dataOut[1] = 1;
                USBDevice.send();
            }

            // Each sample becomes two bytes: the high byte is the sample shifted right by 6, and
            // the low byte holds (sample / 4) % 64 shifted left by 4. For example, 8196 gives 128
            // and 16. The low bits of the low byte are then used as markers.
            for (i = 0; i < (arbSignalPlot.arbDataSize - calibrate.dataMappingStartingPoint); i++)
            {
                USBDevice.dataOut[2 * i + 3] = (byte)(signal[i + calibrate.dataMappingStartingPoint] >> 6);
                USBDevice.dataOut[2 * i + 2] = (byte)(((signal[i + calibrate.dataMappingStartingPoint] / 4) % 64) << 4);
                int o = i;
                // Raises a zero trigger location to 1 so the modulo on the next lines cannot
                // divide by zero.
                if (modulationTriggerMemoryLocation == 0)
                {
                    modulationTriggerMemoryLocation = 1;
                }
                if (modulation == true)
                {
                    o = i % modulationTriggerMemoryLocation;
                }
                // Bit 0 of the low byte is set here, then cleared below outside the first half of
                // each period. For a period of 1024, positions 2 to 512 keep bit 0 set.
                // signalIndex 5 keeps bit 0 set at every position.
                if (USBDevice.dataOut[2 * i + 2] % 2 == 0)
                {
                    USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] + 1);
                }
                if (o > positiveSignal || o < 2)
                {
                    if (signalIndex != 5)
                    {
                        USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] - 1);
                    }
                }
                // Clears bit 2 if it is set. The shift-keying step below then adds 4 to mark
                // chosen positions, and the marks do not carry into other bits.
                if (((USBDevice.dataOut[2 * i + 2] / 4) % 2) != 0)
                {
                    USBDevice.dataOut[2 * i + 2] = (byte)(USBDevice.dataOut[2 * i + 2] - 4);
                }
            }

            if (shiftKeyingGated == false)
            {
                // Without gated shift keying, only the word two places before the end of the
                // hardware memory gets bit 2.
                int k = (hardwareMemorySize - 2);         //set shift keying flip flop low
                USBDevice.dataOut[2 * k + 2] = (byte)(USBDevice.dataOut[2 * k + 2] + 4);
            }
            else
            {
                //set shift keying flip flop high for carrier memory
                for (int j = shiftKeyCarrierHardWareMemorySize - 2; j < arbSignalPlot.arbDataSize / 2; j++)
                {
                    USBDevice.dataOut[2 * j + 2] = (byte)(USBDevice.dataOut[2 * j + 2] + 4);
                }
                //set shift keying flip flop low for hop memory
                for (int n = arbSignalPlot.arbDataSize / 2 + shiftKeyHopHardWareMemorySize - 2; n < arbSignalPlot.arbDataSize; n++)
                {
                    USBDevice.dataOut[2 * n + 2] = (byte)(USBDevice.dataOut[2 * n + 2] + 4);
                }
            }

            // Command byte 6 marks a full memory upload, the same command getSignal uses to clear
            // memory.
            USBDevice.dataOut[1] = 6;
            USBDevice.send();


            // Pairs with the 50000000 rate set above. Zero-frequency and DC output end with the
            // sampling clock at 0, so the uploaded constant is held.
            if (signalFrequency == 0 || (signalIndex == 10000))
            {
                sendSamplingfreq(0);
            }
            // Restores one-packet transfer only if this method switched it off, using the flag set
            // at its start.
            if (USBDevice.resetToOnePacketdataTransfer == true)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }

        }

        /// <summary>
        /// Central apply step for every parameter change. It moves the hardware between the
        /// arbitrary-memory path (arbgen true) and the fast path above arbFrequencyLimit. It sends
        /// changed amplitude, offset and frequency, regenerates the waveform for the current
        /// signalIndex only when its inputs changed, and handles the resets needed when leaving
        /// certain modes. previousIndex is updated last, so every transition test compares against
        /// the mode in use before this call.
        /// </summary>
        private void getSignal()
        {
            // DC mode forces the frequency to 10000 so it always stays below or on the
            // arbitrary-memory side of the limit check.
            if (signalIndex == 10000)
            {
                signalFrequency = 10000;
            }
            // Above the limit, a generator still in arbitrary mode first has its whole memory
            // zeroed with command 6. It then switches the second-word bits 4 to 7 and the DC gain
            // registers to the fast setting and reapplies the setup and amplitude. This work
            // happens only on the transition, because arbgen becomes false.
            if (signalFrequency > arbFrequencyLimit)
            {
                if (arbgen == true)
                {
                    if (USBDevice.onePacketTransfer == true)
                    {
                        USBDevice.doMemorySizeTransfer();
                        USBDevice.resetToOnePacketdataTransfer = true;
                    }
                    USBDevice.setScope();
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        USBDevice.dataOut[2 * i + 3] = 0;
                        USBDevice.dataOut[2 * i + 2] = 0;
                    }
                    USBDevice.dataOut[1] = 6;
                    USBDevice.send();


                    arbgen = false;
                    USBDevice.getSecondWordByteMSB(7, !arbgen);       //The DC gain bypass is de-activated for the fast rate
                    USBDevice.getSecondWordByteMSB(6, arbgen);
                    USBDevice.getSecondWordByteMSB(5, arbgen);
                    USBDevice.getSecondWordByteMSB(4, arbgen);

                    // setScope is called twice here, while the return path below calls it once.
                    USBDevice.setScope();
                    USBDevice.setScope();
                    USBDevice.getDCGainregister(3, arbgen);
                    USBDevice.getDCGainregister(6, !arbgen);
                    USBDevice.setDCGains();

                    getSetup();
                    getAmplitude();
                    sendAmplitude(peakToPeakAmplitude);
                    if (USBDevice.resetToOnePacketdataTransfer == true)
                    {
                        USBDevice.doOnePacketTransfer();
                        USBDevice.resetToOnePacketdataTransfer = false;
                    }
                }
                updateTheParameterThatIsChanged();
            }
            else
            {
                // Coming back below the limit re-enables arbitrary mode. The register bits are
                // flipped back and the amplitude is resent, once per transition.
                if (arbgen == false)
                {
                    arbgen = true;
                    USBDevice.getSecondWordByteMSB(7, !arbgen);
                    USBDevice.getSecondWordByteMSB(6, !arbgen);
                    USBDevice.getSecondWordByteMSB(5, !arbgen);
                    USBDevice.getSecondWordByteMSB(4, !arbgen);
                    USBDevice.setScope();
                    USBDevice.getDCGainregister(3, arbgen);
                    USBDevice.getDCGainregister(6, !arbgen);
                    USBDevice.setDCGains();
                    sendAmplitude(peakToPeakAmplitude);
                }
            }
            updateTheParameterThatIsChanged();

            // Resends the offset when the frequency has crossed the limit in either direction
            // since the last call. previousSignalFrequency still holds the old value here, because
            // it is updated further down.
            if ((arbgen == true && previousSignalFrequency > arbFrequencyLimit) || (arbgen == false && previousSignalFrequency < arbFrequencyLimit))
            {
                sendOffset(offset);
            }
            // Each case rebuilds only when an input it depends on has changed, which avoids a full
            // memory upload on unrelated edits. Cases 330, 331 and 332 rebuild on every call.
            if (arbgen == true)
            {
                switch (signalIndex)
                {
                    case 0:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            getSine();
                            updateArbpoints();
                            sendAmplitude(peakToPeakAmplitude);
                        }
                        break;
                    case 1:
                        if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex)
                        {
                            getSquare();
                            updateArbpoints();
                        }
                        break;
                    case 5:
                        if (signalIndex != previousIndex)
                        {
                            getNoise();
                            updateArbpoints();
                        }
                        break;
                    case 20:
                        if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex)
                        {
                            getTriangle();
                            updateArbpoints();
                        }
                        break;
                    case 21:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            getRampFalling();
                            updateArbpoints();
                        }
                        break;
                    case 22:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            getRampRising();
                            updateArbpoints();
                        }
                        break;
                    case 30:
                        // Cases 30, 31, 301 and 34 call getModulatingSignal without
                        // updateArbpoints here. Case 301 also sends a fixed amplitude of 7000.
                        if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
                        {
                            getModulatingSignal();
                        }
                        break;
                    case 31:
                        if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
                        {
                            getModulatingSignal();
                        }
                        break;
                    case 301:
                        if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
                        {
                            getModulatingSignal();
                            sendAmplitude(7000);
                        }
                        break;
                    case 33:
                        if (sweepStartFrequency != previousSweepStartFrequency || signalIndex != previousIndex || sweepStopFrequency != previousSweepStopFrequency || sweepTime != previousSweepTime || sweepDirection != previousSweepDirection)
                        {
                            getSweep();
                            updateArbpoints();
                        }
                        break;
                    case 34:
                        if (signalIndex != previousIndex || burstRate != previousBurstRate || burstCount != previousBurstCount || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
                        {
                            // Before a burst is rebuilt, its sampling frequency and cycle divider
                            // go back to their defaults.
                            burstSamplingFrequency = burstDefaultSamplingFrequency;
                            burstMemoryCycleDivider = 1;
                            getModulatingSignal();
                        }
                        break;
                    case 330:
                        getPSK();
                        break;
                    case 331:
                        getFSK();
                        break;
                    case 332:
                        getASK();
                        break;
                    case 40:
                        if (signalFrequency != previousSignalFrequency || previousZeroCrossings != zeroCrossings || signalIndex != previousIndex)
                        {
                            // Keeps peak-to-peak plus offset within sincMaxAmplitudeLimit by
                            // lowering the amplitude, and shows the change. For example, with a
                            // limit of 3500 and an offset of 500, a 3200 peak-to-peak becomes
                            // 3000.
                            if (peakToPeakAmplitude + offset > sincMaxAmplitudeLimit)
                            {
                                peakToPeakAmplitude = sincMaxAmplitudeLimit - offset;
                                getIndexAdjustedTextBoxAmplitudeContent();
                            }
                            getSinc();
                            updateArbpoints();
                            sendAmplitude(peakToPeakAmplitude);
                        }
                        break;
                    case 41:
                        if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex)
                        {
                            getExponentFalling();
                            updateArbpoints();
                        }
                        break;
                    case 42:
                        if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex)
                        {
                            getExponentRising();
                            updateArbpoints();
                        }
                        break;
                    case 43:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            // Same amplitude cap as case 40, using cardiacMaxAmplitudeLimit.
                            if (peakToPeakAmplitude + offset > cardiacMaxAmplitudeLimit)
                            {
                                peakToPeakAmplitude = cardiacMaxAmplitudeLimit - offset;
                                getIndexAdjustedTextBoxAmplitudeContent();
                            }
                            getCardiac();
                            updateArbpoints();
                            sendAmplitude(peakToPeakAmplitude);
                        }
                        break;
                    case 44:
                        if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex)
                        {
                            getPulse();
                            updateArbpoints();
                        }
                        break;
                    // DC mode zeroes the offset and shows it in the current unit. It fixes the
                    // amplitude at 7000 and loads a midscale constant through getDC. getOffset
                    // then sets the actual level.
                    case 10000:
                        offset = 0;
                        if (offsetUnitIndex == 0)
                        {
                            textBoxOffset.Text = String.Format("{0:0}", offset);
                            buttonOffsetUnit.Content = "mV";
                        }
                        else
                        {
                            textBoxOffset.Text = String.Format("{0:0.000}", offset / 1000);
                            buttonOffsetUnit.Content = "V";
                        }


                        peakToPeakAmplitude = 7000;
                        sendAmplitude(peakToPeakAmplitude);

                        getDC(digitalHalfScale);
                        updateArbpoints();
                        break;
                    default:
                        break;
                }
            }
            // Leaving case 301, which sent a fixed 7000, resends the user amplitude and stops the
            // sweep.
            if (previousIndex == 301 && signalIndex != 301)
            {
                sendAmplitude(peakToPeakAmplitude);
                stopAA001Sweep();
            }
            // Leaving DC mode resets the offset to 0 and the amplitude to 1000 mV. Both are shown
            // in the current units ("1000" or "1.00") and sent to the hardware.
            if (previousIndex == 10000 && signalIndex != 10000)
            {
                offset = 0;
                if (offsetUnitIndex == 0)
                {
                    textBoxOffset.Text = String.Format("{0:0}", offset);
                    buttonOffsetUnit.Content = "mV";
                }
                else
                {
                    textBoxOffset.Text = String.Format("{0:0.000}", offset / 1000);
                    buttonOffsetUnit.Content = "V";
                }
                sendOffset(offset);

                if (amplitudeUnitIndex == 0)
                {
                    textBoxAmplitude.Text = "1000";
                }
                else
                {
                    textBoxAmplitude.Text = "1.00";
                }
                peakToPeakAmplitude = 1000;
                sendAmplitude(peakToPeakAmplitude);
            }
            // Resends the amplitude after leaving index 0 or 44, or after a burst whose message
            // was a pulse. The new modes 10000, 301, 40 and 43 are skipped because their cases
            // send their own amplitude.
            if ((previousIndex == 0 && signalIndex != 0) || (previousIndex == 44 && signalIndex != 44 || previousBurstMessageSignalWasPulse == true))
            {
                if (signalIndex != 10000 && (signalIndex != 301 && (signalIndex != 40 && signalIndex != 43)))
                {
                    sendAmplitude(peakToPeakAmplitude);
                }
            }
            if (previousIndex == 44 || previousBurstMessageSignalWasPulse == true)
            {
                previousBurstMessageSignalWasPulse = false;
            }
            // The frequency is not recorded for index 5, so a later mode still compares against
            // the last non-5 frequency.
            if (signalIndex != 5)
            {
                previousSignalFrequency = signalFrequency;
            }
            // Entering or leaving index 40 or 43 changes the offset limits used in getOffset, so
            // the offset is resent on either transition.
            if ((signalIndex == 40 && previousIndex != 40) || (signalIndex != 40 && previousIndex == 40))
            {
                sendOffset(offset);
            }
            if ((signalIndex == 43 && previousIndex != 43) || (signalIndex != 43 && previousIndex == 43))
            {
                sendOffset(offset);
            }

            previousIndex = signalIndex;

            getTheSymbolOfTheSignal();
        }

        /// <summary>
        /// Sends only what differs from its previous* copy, the amplitude and then the offset, and
        /// records each one sent. Outside modulation and shift keying a frequency change sets the
        /// sampling rate: it is derived in arbitrary mode, or sent as the frequency itself on the
        /// fast path.
        /// </summary>
        private void updateTheParameterThatIsChanged()
        {
            if (peakToPeakAmplitude != previousAmplitude)
            {
                sendAmplitude(peakToPeakAmplitude);
                previousAmplitude = peakToPeakAmplitude;
            }
            if (offset != previousOffset)
            {
                sendOffset(offset);
                previousOffset = offset;
            }
            if (modulation == false && shiftKeying == false)
            {
                // previousSignalFrequency is updated later in getSignal, not here. A frequency
                // change therefore still counts as new for the switch in getSignal after this
                // call.
                if (signalFrequency != previousSignalFrequency)
                {
                    if (arbgen == true)
                    {
                        getSamplingRate();
                    }
                    else
                    {
                        sendSamplingfreq(signalFrequency);          //the sampling frequency and the hardware memory size are fixed for rates less than 50 kHz
                    }
                }
            }
        }
        /// <summary>
        /// Chooses how the sampling rate is set. Shift keying takes priority over sweep, and each
        /// rebuilds its own signal and returns early. Any other mode falls through to
        /// findSamplingRate.
        /// </summary>
        private static void getSamplingRate()
        {
            if (shiftKeying == true)
            {
                getDigitalModulatingSignal();
                return;
            }
            if (sweep == true)
            {
                getSweep();
                return;
            }
            findSamplingRate();
        }
    }
}
