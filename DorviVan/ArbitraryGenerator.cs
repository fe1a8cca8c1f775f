/*
 * Validates the offset or DC level, duty cycle, damping factor and zero-crossing entries, cycles
 * the unit buttons, and turns the current settings into a sample table that is packed and sent to
 * the USB device. Each text box has three entry paths. MouseWheel steps and clamps the value,
 * TextChanged validates on every edit, and a Return key press does the same but raises an
 * IsPressed flag so that only this path shows message boxes. Accepted values flow into getSignal.
 * It compares the settings against the previous* fields, switches the board between the
 * arbitrary-memory path and the direct path at arbFrequencyLimit, rebuilds the waveform and calls
 * updateArbpoints to pack and transmit it. The previous* fields are shared state and are refreshed
 * only after the comparisons that read them.
 */
#pragma warning disable 1591

namespace DorviVan
{
    /// <summary>
    /// ArbitraryGenerator
    /// </summary>
    public partial class ArbitraryGenerator : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Reads textBoxOffset in one of two ways. In DC mode the entry becomes the output level
        /// and is turned into a DAC code. For other signals it becomes the offset, which is pulled
        /// back so the waveform plus offset stays inside the output limits. Messages appear only
        /// when offsetIsPressed is set by the Return path.
        /// </summary>
        private void getOffset()
        {
            string mes;
            // Index 10000 is the DC output case handled in getSignal's switch, so here the box
            // sets dcLevel rather than offset.
            if (signalIndex == 10000)
            {
                // A lone "-" or "." or an empty box is a half-typed number, so it is ignored
                // rather than flagged red while the user is still typing.
                if (textBoxOffset.Text != "-" && textBoxOffset.Text != "" && textBoxOffset.Text != ".")
                {
                    // The message quotes the raw text and the unit, so it is built before parsing,
                    // while the text is still what the user typed.
                    mes = "  For DC output, \"" +
                          textBoxOffset.Text +
                          "\"" +
                          buttonOffsetUnit.Content +
                          "  is not a valid entry. Please enter a value between " +
                          System.Convert.ToString(dcLevelLowerLimit) +
                          " mV and " +
                          System.Convert.ToString(dcLevelUpperLimit) +
                          " mV.";
                    try
                    {
                        // offsetUnitIndex is only 0 or 1 (toggled modulo 2), so the factor is 1 or
                        // 1000 and the level is kept in mV. For example, "1.5" shown in V becomes
                        // 1500 mV.
                        double enteredLevel = System.Convert.ToDouble(textBoxOffset.Text) * System.Math.Pow(10, offsetUnitIndex * 3);
                        dcLevel = enteredLevel;
                        // Out-of-range levels are shown in red, are reported only on Return, and
                        // are clamped to the nearest limit. The box is then rewritten with the
                        // clamped value so the display matches what is sent.
                        if (dcLevel > dcLevelUpperLimit || dcLevel < dcLevelLowerLimit)
                        {
                            textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;

                            if (offsetIsPressed == true)
                                System.Windows.MessageBox.Show(mes, Title);

                            if (dcLevel > dcLevelUpperLimit)
                                dcLevel = dcLevelUpperLimit;

                            if (dcLevel < dcLevelLowerLimit)
                                dcLevel = dcLevelLowerLimit;

                            // The clamped level is written back in the current unit. For example,
                            // a clamped 5000 mV is shown as "5" in mV or "5.000" in V.
                            if (offsetUnitIndex == 0)
                            {
                                textBoxOffset.Text = string.Format("{0:0}", dcLevel);
                                buttonOffsetUnit.Content = "mV";
                            }
                            else
                            {
                                textBoxOffset.Text = string.Format("{0:0.000}", dcLevel / 1000);
                                buttonOffsetUnit.Content = "V";
                            }
                        }
                        // Maps the level linearly onto DAC codes around mid-scale, and the int
                        // cast truncates. With digitalHalfScale 8192, amplitudeResolution 16384
                        // and amplitudeMaxLimit 10000, a level of 2500 gives 8192 + 4096 - 1 =
                        // 12287. A code below zero is raised to 0.
                        int dcClicks = (int)(digitalHalfScale + arbSignalPlot.amplitudeResolution * (1 * dcLevel / amplitudeMaxLimit) - 1);
                        if (dcClicks < 0)
                            dcClicks = 0;

                        // getDC fills the table with the constant code, and updateArbpoints sends
                        // it. Both run even after clamping, so the output follows the clamped
                        // level.
                        getDC(dcClicks);
                        updateArbpoints();
                    }
                    catch
                    {
                        // Reached when the text does not parse. Only the Return path shows the
                        // message and rewrites the box from the stored offset state.
                        textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                        if (offsetIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(mes, Title);
                            getIndexAdjustedTextBoxOffsetContent();
                        }
                    }
                }
            }
            else
            {
                if (textBoxOffset.Text != "-" && textBoxOffset.Text != "" && textBoxOffset.Text != ".")
                {
                    string mess = "Invalid entry";
                    try
                    {
                        offset = System.Convert.ToDouble(textBoxOffset.Text) * System.Math.Pow(10, offsetUnitIndex * 3);
                        // By default the waveform spans offset ± half the peak-to-peak amplitude.
                        // For example, 2000 mV peak-to-peak with a 500 mV offset spans -500 to
                        // 1500.
                        int maxRegion = (int)((peakToPeakAmplitude / 2) + offset);
                        int minRegion = (int)((-peakToPeakAmplitude / 2) + offset);
                        int theLimit = amplitudeMaxLimit;
                        double devider = 2;
                        double multiplier = 2;
                        // For index 40 the waveform is treated as sitting above the offset, with a
                        // 500 mV allowance at the top. The check uses sincMaxAmplitudeLimit, and
                        // the correction formulas below are rescaled through devider and
                        // multiplier.
                        if (signalIndex == 40)
                        {
                            minRegion = (int)offset;
                            maxRegion = (int)(peakToPeakAmplitude + offset - 500);
                            theLimit = sincMaxAmplitudeLimit;
                            devider = 0.1;
                            multiplier = 1;
                        }
                        // Index 43 uses the same one-sided region as index 40, but checks against
                        // cardiacMaxAmplitudeLimit.
                        if (signalIndex == 43)
                        {
                            minRegion = (int)offset;
                            maxRegion = (int)(peakToPeakAmplitude + offset - 500);
                            theLimit = cardiacMaxAmplitudeLimit;
                            devider = 0.1;
                            multiplier = 1;
                        }
                        // For index 44, or a burst whose message signal index is 2, the region
                        // spans a full peak-to-peak on each side of the offset, and the limit used
                        // for correction is halved.
                        if ((signalIndex == 44) || (burst == true && messageSignalIndex == 2))
                        {
                            maxRegion = (int)(peakToPeakAmplitude + offset);
                            minRegion = (int)(-peakToPeakAmplitude + offset);
                            theLimit = amplitudeMaxLimit / 2;
                        }
                        // When the bottom of the region falls below the output range, the offset
                        // is recomputed from the limit. For example, a limit of 10000, a
                        // peak-to-peak of 2000 and a devider of 2 give (-10000 + 2000) / 2 =
                        // -4000. If both ends are out of range, the top check runs second and its
                        // value wins.
                        if (minRegion < outputMinLimit)
                        {
                            textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                            offset = (-theLimit + peakToPeakAmplitude) / devider;
                        }
                        if (maxRegion > outputMaxLimit)
                        {
                            textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                            offset = (theLimit - peakToPeakAmplitude) / multiplier;
                        }

                        // Whatever the branches above produced, the offset finally has to lie
                        // within offsetLowerLimit..offsetUpperLimit.
                        if (offset > offsetUpperLimit)
                            offset = offsetUpperLimit;

                        if (offset < offsetLowerLimit)
                            offset = offsetLowerLimit;

                        // getSignal sends the new offset through updateTheParameterThatIsChanged
                        // when it differs from previousOffset. The box is then redrawn so it shows
                        // the clamped offset, not the typed one.
                        getSignal();
                        getIndexAdjustedTextBoxOffsetContent();
                    }
                    catch
                    {
                        // illustrate the errors by turning into red font
                        textBoxOffset.Foreground = System.Windows.Media.Brushes.Red;
                        // Only a Return press reports the error and resets the text. Live typing
                        // just leaves the text red.
                        if (offsetIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(mess, Title);
                            getIndexAdjustedTextBoxOffsetContent();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The duty cycle is locked while modulation or shift keying is active. Each wheel event
        /// moves it by exactly 1, whatever the size of Delta, and it is then clamped to its limits.
        /// </summary>
        private void textBoxDutyCycle_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (modulation || shiftKeying)
                return;

            if (e.Delta > 0)
                dutyCycle++;
            else
                dutyCycle--;

            if (dutyCycle < dutyCycleLowerLimit)
                dutyCycle = dutyCycleLowerLimit;

            if (dutyCycle > dutyCycleUpperLimit)
                dutyCycle = dutyCycleUpperLimit;

            // Setting Text also raises TextChanged, which runs the same validation when the
            // generator is on and not calibrating.
            textBoxDutyCycle.Text = System.Convert.ToString(dutyCycle);
            getDutyCycle();
        }

        /// <summary>
        /// While either instrument is calibrating or the generator is off, every edit is undone by
        /// rewriting the stored duty cycle. Because the rewritten text equals the stored value, the
        /// re-entered handler makes no further change.
        /// </summary>
        private void textBoxDutyCycle_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == true || arbgenIsbeingcalibrated == true || generatorIsOn == false)
            {
                textBoxDutyCycle.Text = System.Convert.ToString(dutyCycle);
                return;
            }
            getDutyCycle();
        }

        /// <summary>
        /// The flag is raised only around this call, so message boxes and the fault flag appear for
        /// Return and never for keystroke-by-keystroke validation.
        /// </summary>
        private void textBoxDutyCycle_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                dutyCycleIsPressed = true;
                getDutyCycle();
                dutyCycleIsPressed = false;
            }
        }

        /// <summary>
        /// Parses with Convert.ToInt16, so fractional text such as "50.5" or values outside the
        /// short range throw and land in the catch. Only whole numbers inside the inclusive limits
        /// reach getSignal.
        /// </summary>
        private void getDutyCycle()
        {
            if (modulation || shiftKeying)
                return;
            if (textBoxDutyCycle.Text != "")
            {
                string mess = "For the duty cycle, \"" + textBoxDutyCycle.Text + "\"" + "  is not a valid entry. Please enter a value between " + System.Convert.ToString(dutyCycleLowerLimit) + " and " + System.Convert.ToString(dutyCycleUpperLimit) + ".";
                try
                {
                    double parsedValue = System.Convert.ToInt16(textBoxDutyCycle.Text);
                    if (parsedValue <= dutyCycleUpperLimit && parsedValue >= dutyCycleLowerLimit)
                    {
                        dutyCycle = parsedValue;
                        getSignal();
                        dutyCycleFault = false;

                        // Valid text turns dark green, or white while the mouse is over the box,
                        // matching the hover colouring tracked by mouseIsInTextBoxDuty.
                        if (mouseIsInTextBoxDuty == false)
                            textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.DarkGreen;
                        else
                            textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.Red;
                        if (dutyCycleIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(mess, Title);
                            // dutyCycleFault is set only on the Return path. A live out-of-range
                            // edit turns the text red but leaves the flag unchanged.
                            dutyCycleFault = true;
                        }
                    }
                }
                catch
                {
                    textBoxDutyCycle.Foreground = System.Windows.Media.Brushes.Red;
                    if (dutyCycleIsPressed == true)
                    {
                        System.Windows.MessageBox.Show(mess, Title);
                        // On unparseable text, Return restores the last accepted duty cycle into
                        // the box.
                        textBoxDutyCycle.Text = System.Convert.ToString(dutyCycle);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike duty cycle and zero crossings, damping is not locked during modulation or shift
        /// keying. Each wheel event moves it by 0.1 before clamping.
        /// </summary>
        private void textBoxDampingFactor_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
                dampingFactor += 0.1;
            else
                dampingFactor -= 0.1;

            if (dampingFactor < dampingFactorLowerLimit)
                dampingFactor = dampingFactorLowerLimit;

            if (dampingFactor > dampingFactorUpperLimit)
                dampingFactor = dampingFactorUpperLimit;

            textBoxDampingFactor.Text = System.Convert.ToString(dampingFactor);
            getDampingFactor();
        }

        /// <summary>
        /// Same calibration and generator-off guard as the duty-cycle box: edits are reverted to
        /// the stored damping factor.
        /// </summary>
        private void textBoxDampingFactor_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == true || arbgenIsbeingcalibrated == true || generatorIsOn == false)
            {
                textBoxDampingFactor.Text = System.Convert.ToString(dampingFactor);
                return;
            }
            getDampingFactor();
        }

        /// <summary>
        /// Raising dampingFactorIsPressed only around the call limits the message box and dampFault
        /// to Return presses.
        /// </summary>
        private void textBoxDampingFactor_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                dampingFactorIsPressed = true;
                getDampingFactor();
                dampingFactorIsPressed = false;
            }
        }

        private void getDampingFactor()
        {
            if (textBoxDampingFactor.Text != "" && textBoxDampingFactor.Text != ".")
            {
                string mess = "For the damping factor, \"" + textBoxDampingFactor.Text + "\"" + "  is not a valid entry. Please enter a value between " + System.Convert.ToString(dampingFactorLowerLimit) + " and " + System.Convert.ToString(dampingFactorUpperLimit) + ".";
                try
                {
                    double parsedValue = System.Convert.ToDouble(textBoxDampingFactor.Text);
                    if (parsedValue <= dampingFactorUpperLimit && parsedValue >= dampingFactorLowerLimit)
                    {
                        dampingFactor = parsedValue;
                        getSignal();
                        dampFault = false;

                        if (mouseIsInTextBoxDamp == false)
                            textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.DarkGreen;
                        else
                            textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.Red;
                        if (dampingFactorIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(mess, Title);
                            // dampFault is raised only when the user confirmed an out-of-range
                            // value with Return.
                            dampFault = true;
                        }
                    }
                }
                catch
                {
                    textBoxDampingFactor.Foreground = System.Windows.Media.Brushes.Red;
                    if (dampingFactorIsPressed == true)
                    {
                        System.Windows.MessageBox.Show(mess, Title);
                        // Unparseable text is replaced by the last accepted damping factor, but
                        // only on Return.
                        textBoxDampingFactor.Text = System.Convert.ToString(dampingFactor);
                    }
                }
            }
        }

        /// <summary>
        /// Locked during modulation or shift keying. Stepping by 2 keeps the value's parity, so an
        /// even count stays even after clamping to even limits.
        /// </summary>
        private void textBoxZeroCrossing_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (modulation || shiftKeying)
                return;

            if (e.Delta > 0)
                zeroCrossings += 2; // increase by 2 so its always even
            else
                zeroCrossings -= 2;  // decrease by 2 so its always even

            if (zeroCrossings < zeroCrossingsLowerLimit)
                zeroCrossings = zeroCrossingsLowerLimit;

            if (zeroCrossings > zeroCrossingsUpperLimit)
                zeroCrossings = zeroCrossingsUpperLimit;

            textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
            getZeroCrossing();
        }

        /// <summary>
        /// Calibration or an inactive generator reverts the box to the stored zero-crossing count.
        /// </summary>
        private void textBoxZeroCrossing_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == true || arbgenIsbeingcalibrated == true || generatorIsOn == false)
            {
                textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
                return;
            }
            getZeroCrossing();
        }

        /// <summary>
        /// The flag makes this the only path that shows a message box or sets ZeroFault.
        /// </summary>
        private void textBoxZeroCrossing_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                zeroCrossingIsPressed = true;
                getZeroCrossing();
                zeroCrossingIsPressed = false;
            }
        }

        /// <summary>
        /// Parses as a whole number with ToInt16 and checks the inclusive limits before evening it
        /// out. The limit check therefore sees the raw entry, not the rounded one.
        /// </summary>
        private void getZeroCrossing()
        {
            if (modulation || shiftKeying)
                return;
            if (textBoxZeroCrossing.Text != "")
            {
                string mess = "For the zero crossings, \"" + textBoxZeroCrossing.Text + "\"" + "  is not a valid entry. Please enter an even integer " + System.Convert.ToString(zeroCrossingsLowerLimit) + " and " + System.Convert.ToString(zeroCrossingsUpperLimit) + ".";
                try
                {
                    double parsedValue = System.Convert.ToInt16(textBoxZeroCrossing.Text);
                    if (parsedValue <= zeroCrossingsUpperLimit && parsedValue >= zeroCrossingsLowerLimit)
                    {
                        // Subtracting the remainder rounds toward zero to an even count, because
                        // C#'s % takes the sign of the dividend. So 7 becomes 6 and -3 becomes -2.
                        zeroCrossings = parsedValue - (parsedValue % 2); // make it an even integer
                        // Rewriting the box raises TextChanged again, which validates the now even
                        // value and finds it unchanged.
                        textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
                        getSignal();
                        ZeroFault = false;
                        if (mouseIsInTextBoxZero == false)
                            textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.DarkGreen;
                        else
                            textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.Red;
                        if (zeroCrossingIsPressed == true)
                        {
                            System.Windows.MessageBox.Show(mess, Title);
                            ZeroFault = true;
                        }
                    }
                }
                catch
                {
                    textBoxZeroCrossing.Foreground = System.Windows.Media.Brushes.Red;
                    if (zeroCrossingIsPressed == true)
                    {
                        System.Windows.MessageBox.Show(mess, Title);
                        textBoxZeroCrossing.Text = System.Convert.ToString(zeroCrossings);
                    }
                }
            }
        }

        /// <summary>
        /// Changes only how a frequency is displayed, never the stored value. Ignored during
        /// calibration or while the generator is off.
        /// </summary>
        private void buttonFrequencyUnit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == true || arbgenIsbeingcalibrated == true || generatorIsOn == false)
                return;

            frequencyUnitIndex++;
            // The frequency unit cycles through four indexes, 0 to 3, wrapping back to 0.
            frequencyUnitIndex = frequencyUnitIndex % 4;
            // The box shows the frequency that is editable in the current mode: sweep start
            // frequency for a sweep, burst rate for a burst, carrier frequency for other
            // modulation, the keying rate for shift keying, or the plain signal frequency.
            if (modulation == true)
            {
                switch (signalIndex)// modulation constructor
                {
                    case (int)signalTypes.sweep:
                        getIndexAdjustedTextBoxFrequencyContent(sweepStartFrequency);
                        break;
                    case (int)signalTypes.burst:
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
                    getIndexAdjustedTextBoxFrequencyContent(shiftKeyingRate);
                else
                    getIndexAdjustedTextBoxFrequencyContent(signalFrequency);
            }
        }

        private void buttonAmplitudeUnit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == true || arbgenIsbeingcalibrated == true || generatorIsOn == false)
                return;

            amplitudeUnitIndex++;
            // The amplitude unit toggles between index 0 and 1, the same two units the offset
            // uses; the box is then redrawn from the stored amplitude.
            amplitudeUnitIndex = amplitudeUnitIndex % 2;
            getIndexAdjustedTextBoxAmplitudeContent();
        }

        private void buttonOffsetUnit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Oscilloscope.scopeIsbeingcalibrated == true || arbgenIsbeingcalibrated == true || generatorIsOn == false)
                return;

            offsetUnitIndex++;
            // Toggles the offset display between mV (index 0) and V (index 1), as the formatting
            // in getOffset and getSignal shows.
            offsetUnitIndex = offsetUnitIndex % 2;
            getIndexAdjustedTextBoxOffsetContent();
        }

        /// <summary>
        /// Transmits the shared signal table. It pauses one-packet mode, sets the sampling rate and
        /// the filter bypass, packs each sample into two bytes with enable and trigger flag bits,
        /// sends the buffer and then restores the transfer mode. Every caller must have filled
        /// signal first.
        /// </summary>
        private static void updateArbpoints()
        {
            // stop the one packet update so that you can update the memory size
            if (USBDevice.onePacketTransfer == true)
            {
                // Memory-size transfer is needed to send a whole table. The reset flag makes the
                // end of this method switch back to one-packet transfer.
                USBDevice.doMemorySizeTransfer();
                USBDevice.resetToOnePacketdataTransfer = true;
            }
            filterBypass = false;
            // The sampling frequency is resent only when it differs from the last one sent for an
            // edited signal, avoiding a redundant USB command.
            if (arbSamplingFreq != arbSignalPlot.previousEditedSignalSamplingrate)
            {
                sendSamplingfreq(arbSamplingFreq);
                arbSignalPlot.previousEditedSignalSamplingrate = arbSamplingFreq;
            }

            // A zero frequency or DC output plays from a fixed 50 MHz sampling rate (50 ×
            // 1,000,000). Sampling 0 is sent after the data at the end of this method.
            if ((signalFrequency == 0) || (signalIndex == 10000))
            {
                arbSamplingFreq = 50 * 1000000;
                sendSamplingfreq(arbSamplingFreq);
            }

            // Square and pulse waves above 8 MHz are sent with the filter bypassed.
            if (signalIndex == (int)signalTypes.square || signalIndex == (int)signalTypes.pulse)
            {
                if (signalFrequency > 8000000)
                    filterBypass = true;
            }


            // arbitrary1 always bypasses the filter unless Menu.sl907 is set.
            if (signalIndex == (int)signalTypes.arbitrary1)
            {
                if (Menu.sl907 == false)
                    filterBypass = true;
            }


            int maxHead, minHead;

            // In bypass, each sample is mirrored about 2^14 = 16384. For example, 1000 becomes
            // 15384. This covers hardwareMemorySize entries and runs before the bypass bit is sent
            // as bit 7 of the first word.
            if (filterBypass)
            {
                maxHead = (int)(System.Math.Pow(2, 14));
                for (minHead = 0; minHead < hardwareMemorySize; minHead++)
                {
                    signal[minHead] = maxHead - signal[minHead];
                }
            }
            USBDevice.getFirstWordByteLSB(7, filterBypass);
            USBDevice.setScope();

            // A zero frequency replaces the table with a flat mid-scale level, half of
            // amplitudeResolution. This runs after the inversion, so the flat level is not
            // mirrored.
            if (signalFrequency == 0)
            {
                for (int i = 0; i < arbSignalPlot.arbDataSize; ++i)
                {
                    signal[i] = (int)(arbSignalPlot.amplitudeResolution / 2);
                }
            }

            // With modulation, only the first modulationTriggerMemoryLocation samples count as one
            // period for the output-enable window, and halfSignal is half of that. For example,
            // 4096 gives 2048.
            int effectiveArbSize = hardwareMemorySize;
            if (modulation == true)
                effectiveArbSize = modulationTriggerMemoryLocation; //second half is carrier


            int halfSignal = effectiveArbSize / 2;// half means everything becomes low on the second half            
            // Array assignment shares the reference, so in demo mode signalsForDemo sees later
            // edits to signal.
            if (calibrationWindow.setUpIsForDemo == true)
                signalsForDemo.signalForDemo = signal;

            signalsForDemo.arbMemorySize = hardwareMemorySize;

            // When data mapping starts at index 1, signal[0] goes out in its own packet, high byte
            // at dataOut[7] and low byte at dataOut[6], under command DataMemorySizeLess4Dp + 1.
            // The loop then packs from signal[1].
            if (calibrate.dataMappingStartingPoint == 1)
            {
                // the data mapping starts at 1, so the first sample is sent on its own
                USBDevice.dataOut[7] = (byte)(signal[0] >> 8);
                USBDevice.dataOut[6] = (byte)(signal[0] % 0x100);
                USBDevice.dataOut[1] = ((int)WhatForEndpoint2.DataMemorySizeLess4Dp) + (0x01);
                USBDevice.send();
            }

            // Each sample becomes two bytes at dataOut[2i+2] and [2i+3]. The high byte holds bits
            // 6..13, and the low byte holds bits 2..5 in its upper nibble, leaving the lower
            // nibble for flags. For example, 10000 packs as 156 (0x9C) and 64 (0x40), and bits
            // 0..1 are dropped.
            for (int i = 0; i < (arbSignalPlot.arbDataSize - calibrate.dataMappingStartingPoint); i++)
            {
                USBDevice.dataOut[(2 * i) + 3] = (byte)(signal[i + calibrate.dataMappingStartingPoint] >> 6);//The first 2 bits are for trigger and enabling output for the first packet after the first byte
                USBDevice.dataOut[(2 * i) + 2] = (byte)(((signal[i + calibrate.dataMappingStartingPoint] / 4) % 0x40) << 4); // the last 2 bits of the 16 are removed, by dividing by 2 twice;

                int orderOfDataInSignalArray = i;
                // Forcing at least 1 keeps the modulo below from dividing by zero, and the change
                // is written back to the shared field.
                if (modulationTriggerMemoryLocation == 0)
                    modulationTriggerMemoryLocation = 1;

                // The position within one modulation period decides the enable window, so the
                // window repeats for every period stored in memory.
                if (modulation == true)
                    orderOfDataInSignalArray = i % modulationTriggerMemoryLocation;

                // The packed lower nibble is zero here, so bit 0, the output enable, is always
                // clear and is set for every sample first.
                if ((USBDevice.dataOut[(2 * i) + 2] % 2) == 0)
                    USBDevice.dataOut[(2 * i) + 2]++;// Enabling output turned on for all the memory location first packet

                // Output is then disabled for the first two positions and for every position past
                // halfSignal, except for arbitrary1. With halfSignal 2048, positions 2..2048 stay
                // enabled.
                if ((orderOfDataInSignalArray > halfSignal || orderOfDataInSignalArray < 2) && signalIndex != (int)signalTypes.arbitrary1)
                    USBDevice.dataOut[(2 * i) + 2]--;// everything is low

                // reset the first trigger enable bits everywhere (in preparation of turing on enable trigger)
                if (((USBDevice.dataOut[(2 * i) + 2] / 4) % 2) != 0)
                    USBDevice.dataOut[(2 * i) + 2] -= 4;
            }

            // for the last byte, turn on trigger, but not enabling output
            if (shiftKeyingGated == false)
            {
                for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                {
                    if (i == hardwareMemorySize - 2)
                    {
                        USBDevice.dataOut[(2 * i) + 2] += 4;
                    }
                }
            }
            else
            {
                // For gated keying the table holds two halves. The carrier half triggers from
                // shiftKeyCarrierHardWareMemorySize - 2 to its end, and the hop half from its own
                // size - 2 past the midpoint to the end.
                for (int i = 0; i < (arbSignalPlot.arbDataSize / 2); i++)
                {
                    if (i >= shiftKeyCarrierHardWareMemorySize - 2)
                    {
                        USBDevice.dataOut[(2 * i) + 2] += 4;
                    }
                }
                for (int i = (arbSignalPlot.arbDataSize / 2); i < arbSignalPlot.arbDataSize; i++)
                {
                    if (i >= (arbSignalPlot.arbDataSize / 2) + shiftKeyHopHardWareMemorySize - 2)
                    {
                        USBDevice.dataOut[(2 * i) + 2] += 4;
                    }
                }
            }

            // The command byte switches to ArbitraryData for the full buffer, replacing the
            // single-sample command possibly set above.
            USBDevice.dataOut[1] = (int)WhatForEndpoint2.ArbitraryData;

            USBDevice.send();
            // Pairs with the 50 MHz setting above: a zero frequency or DC output ends with
            // sampling frequency 0.
            if ((signalFrequency == 0) || (signalIndex == 10000))
                sendSamplingfreq(0);
            // Restores one-packet transfer only if this method paused it.
            if (USBDevice.resetToOnePacketdataTransfer == true)
            {
                USBDevice.doOnePacketTransfer();
                USBDevice.resetToOnePacketdataTransfer = false;
            }
        }

        /// <summary>
        /// Central dispatcher called after any parameter change. It picks the output path from the
        /// frequency, sends amplitude, offset and sampling changes, rebuilds the table for the
        /// active signal when its parameters changed, and repairs amplitude and offset when leaving
        /// special signals.
        /// </summary>
        private void getSignal()
        {
            if (signalIndex == 10000)
                signalFrequency = 10000; // for some reason, on calibration, the board has to be issued a frequency. (Otherwise it stays off, if the values are all zeros)

            // Above arbFrequencyLimit the arbitrary memory is not used. On the first crossing the
            // table is zeroed and sent, routing and gain bits are switched, and setup and
            // amplitude are re-sent.
            if (signalFrequency > arbFrequencyLimit)
            {
                if (arbgen == true)
                {
                    // stop the one packet update so you can downloadcolors
                    if (USBDevice.onePacketTransfer == true)
                    {
                        USBDevice.doMemorySizeTransfer();
                        USBDevice.resetToOnePacketdataTransfer = true;
                    }
                    USBDevice.setScope(); // set dac
                    // Writing zeros into every sample pair silences the arbitrary output before
                    // the routing is switched away from it.
                    for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                    {
                        USBDevice.dataOut[(2 * i) + 3] = 0;// all low
                        USBDevice.dataOut[(2 * i) + 2] = 0;
                    }
                    USBDevice.dataOut[1] = (int)WhatForEndpoint2.ArbitraryData;
                    USBDevice.send();
                    // arbgen is cleared before the bit calls because their arguments are derived
                    // from it. Here bit 7 is set and bits 6, 5 and 4 are cleared; in gains, bit 3
                    // is cleared and bit 6 set.
                    arbgen = false;
                    // enable scope
                    USBDevice.getSecondWordByteMSB(7, !arbgen); // disable arbgen from scope
                    USBDevice.getSecondWordByteMSB(6, arbgen);// enable scope from arbgen
                    USBDevice.getSecondWordByteMSB(5, arbgen);// enable differential circuit on scope input
                    USBDevice.getSecondWordByteMSB(4, arbgen);// enable acdc on scope        

                    USBDevice.setScope(); // set dac           
                    USBDevice.setScope();

                    USBDevice.getDCGainregister(3, arbgen);// change from scope to arbgen
                    USBDevice.getDCGainregister(6, !arbgen);// change from scope to arbgen
                    USBDevice.setDCGains();
                    getSetup();// set scope/arbgen to dcgain
                    getAmplitude();// send peaktopeak amplitude
                    sendAmplitude(peakToPeakAmplitude);
                    // reset the USB to one packet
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
                // if the last frequency is larger than higher than the limit
                if (arbgen == false)
                {
                    // Going back below the limit sets arbgen first, so bits 7, 6, 5 and 4 are all
                    // cleared, and gains get bit 3 set and bit 6 cleared, the reverse of the
                    // direct path.
                    arbgen = true;
                    // enable scope
                    USBDevice.getSecondWordByteMSB(7, !arbgen); // disable arbgen from scope
                    USBDevice.getSecondWordByteMSB(6, !arbgen);// enable scope from arbgen
                    USBDevice.getSecondWordByteMSB(5, !arbgen);// enable differential circuit on scope input
                    USBDevice.getSecondWordByteMSB(4, !arbgen);// enable acdc on scope              
                    USBDevice.setScope(); // set dac

                    USBDevice.getDCGainregister(3, arbgen);// change from scope to arbgen
                    USBDevice.getDCGainregister(6, !arbgen);// change from scope to arbgen
                    USBDevice.setDCGains();
                    sendAmplitude(peakToPeakAmplitude);
                }
            }
            updateTheParameterThatIsChanged();

            // previousSignalFrequency still holds the last frequency here, because it is only
            // updated near the end. So this detects a crossing of the limit in either direction
            // and resends the offset.
            if ((arbgen == true && previousSignalFrequency > arbFrequencyLimit) || (arbgen == false && previousSignalFrequency < arbFrequencyLimit)) // otherwise update in updateTheParameterThatIsChanged()
                sendOffset(offset);// for the special case

            // Each case rebuilds its table only when a parameter it uses differs from the
            // previous* copy, so an unrelated edit does not resend the whole memory.
            if (arbgen == true)
            {
                switch (signalIndex)// internal 
                {
                    case (int)signalTypes.sine:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            getSine();
                            updateArbpoints();
                            sendAmplitude(peakToPeakAmplitude);
                        }
                        break;

                    case (int)signalTypes.square:
                        if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex)
                        {
                            getSquare();
                            updateArbpoints();
                        }
                        break;

                    // arbitrary1 is rebuilt only when the signal index changes; frequency changes
                    // alone do not regenerate its table.
                    case (int)signalTypes.arbitrary1:
                        if (signalIndex != previousIndex)
                        {
                            getNoise();
                            updateArbpoints();
                        }
                        break;

                    case (int)signalTypes.triangle:
                        if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex)
                        {
                            getTriangle();
                            updateArbpoints();
                        }
                        break;

                    case (int)signalTypes.rampFalling:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            getRampFalling();
                            updateArbpoints();
                        }
                        break;

                    case (int)signalTypes.rampRising:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            getRampRising();
                            updateArbpoints();
                        }
                        break;

                    // The modulation cases rebuild through getModulatingSignal, with no
                    // updateArbpoints call in this method.
                    case (int)signalTypes.modulation:
                        if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
                        {
                            getModulatingSignal();
                        }
                        break;

                    case (int)signalTypes.frequencyModulation:
                        if ((signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase))
                        {
                            getModulatingSignal();
                        }
                        break;

                    case (int)signalTypes.sweep:
                        if (sweepStartFrequency != previousSweepStartFrequency || signalIndex != previousIndex || sweepStopFrequency != previousSweepStopFrequency || sweepTime != previousSweepTime || sweepDirection != previousSweepDirection)
                        {
                            getSweep();
                            updateArbpoints();
                        }
                        break;

                    case (int)signalTypes.burst:
                        if ((signalIndex != previousIndex || burstRate != previousBurstRate || burstCount != previousBurstCount || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase))
                        {
                            // The burst sampling settings are reset to their defaults before each
                            // rebuild, so values from an earlier burst do not carry over.
                            burstSamplingFrequency = burstDefaultSamplingFrequency; // default; for the case of sinc and linearRamp message signal
                            burstMemoryCycleDivider = 1;
                            getModulatingSignal();
                        }
                        break;

                    case (int)signalTypes.sinc:
                        if (signalFrequency != previousSignalFrequency || previousZeroCrossings != zeroCrossings || signalIndex != previousIndex)
                        {
                            // The amplitude is cut so that amplitude plus offset fits the sinc
                            // limit, and the box is redrawn. For example, with a limit of 5000 and
                            // an offset of 1000, 4500 becomes 4000.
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

                    case (int)signalTypes.exponentFalling:
                        if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex)
                        {
                            getExponentFalling();
                            updateArbpoints();
                        }
                        break;

                    case (int)signalTypes.exponentRising:
                        if (signalFrequency != previousSignalFrequency || previousDampingfactor != dampingFactor || signalIndex != previousIndex)// find difference from previoussetting
                        {
                            getExponentRising();
                            updateArbpoints();
                        }
                        break;

                    case (int)signalTypes.cardiac:
                        if (signalFrequency != previousSignalFrequency || signalIndex != previousIndex)
                        {
                            // Same fitting as sinc, but against cardiacMaxAmplitudeLimit.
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

                    case (int)signalTypes.pulse:
                        if (signalFrequency != previousSignalFrequency || dutyCycle != previousDutyCycle || signalIndex != previousIndex)
                        {
                            getPulse();
                            updateArbpoints();
                        }
                        break;

                    case 10000:// DC output
                        // DC output starts at a 0 offset, shown in the current unit, and the table
                        // is filled with the mid-scale code before sending. getOffset then moves
                        // the level.
                        offset = 0;
                        if (offsetUnitIndex == 0)
                        {
                            textBoxOffset.Text = string.Format("{0:0}", offset);
                            buttonOffsetUnit.Content = "mV";
                        }
                        else
                        {
                            textBoxOffset.Text = string.Format("{0:0.000}", offset / 1000);
                            buttonOffsetUnit.Content = "V";
                        }
                        peakToPeakAmplitude = 7000; // for increasing the buffer output signal, increased otherwise it fizzeles at 0 amplitude
                        sendAmplitude(peakToPeakAmplitude);// increased to offset the level shift of the signal            
                        getDC(digitalHalfScale);
                        updateArbpoints();
                        break;

                    case 301://Frequency Response of AA-001

                        // Rebuilds only on index, carrier or phase changes, and sends a fixed 7000
                        // amplitude. Leaving index 301 later restores the amplitude and stops its
                        // sweep.
                        if (signalIndex != previousIndex || carrierFrequency != previousCarrierFrequency || messageSignalPhase != previousBurstPhase)
                        {
                            getModulatingSignal();
                            sendAmplitude(7000); // calculate at 7000 amplitude otherwise it will be zero after lowering
                        }
                        break;

                    // The keyed signals, PSK, FSK and ASK, are rebuilt on every call, with no
                    // previous-value check.
                    case 330://PSK
                        getPSK();
                        break;

                    case 331://FSK
                        getFSK();
                        break;

                    case 332://ASK
                        getASK();
                        break;
                }
            } // if arbgen is true

            if (previousIndex == 301 && signalIndex != 301)
            {
                sendAmplitude(peakToPeakAmplitude);// reset to original
                stopAA001Sweep();
            }
            // Leaving DC output undoes its fixed settings: the offset returns to 0 and the
            // amplitude to 1000, with both boxes redrawn in the current unit.
            if (previousIndex == 10000 && signalIndex != 10000)
            {
                offset = 0;// back to 0 after the DC output
                if (offsetUnitIndex == 0)
                {
                    textBoxOffset.Text = string.Format("{0:0}", offset);
                    buttonOffsetUnit.Content = "mV";
                }
                else
                {
                    textBoxOffset.Text = string.Format("{0:0.000}", offset / 1000);
                    buttonOffsetUnit.Content = "V";
                }
                sendOffset(offset);

                if (amplitudeUnitIndex == 0)
                    textBoxAmplitude.Text = "1000";
                else
                    textBoxAmplitude.Text = "1.00";

                peakToPeakAmplitude = 1000;          // decreased from 7000 to initial value to avoid the level shift of internal output signals
                sendAmplitude(peakToPeakAmplitude);  // back to original value (1V)
            }
            // Leaving sine or pulse, or a burst whose message was a pulse, resends the stored
            // amplitude. The skipped indexes set their own amplitude above.
            if ((previousIndex == (int)signalTypes.sine && signalIndex != (int)signalTypes.sine) || (previousIndex == (int)signalTypes.pulse && signalIndex != (int)signalTypes.pulse) || previousBurstMessageSignalWasPulse == true)
            {
                if (signalIndex != 10000 && signalIndex != 301 && signalIndex != (int)signalTypes.sinc && signalIndex != (int)signalTypes.cardiac)
                    sendAmplitude(peakToPeakAmplitude);// back to original value from buffer peak
            }
            if (previousIndex == (int)signalTypes.pulse || previousBurstMessageSignalWasPulse == true)
                previousBurstMessageSignalWasPulse = false;

            // arbitrary1 does not update previousSignalFrequency, so the next signal still
            // compares against the frequency in use before it.
            if (signalIndex != (int)signalTypes.arbitrary1)
                previousSignalFrequency = signalFrequency;

            // Entering or leaving sinc, and likewise cardiac, resends the offset.
            if ((signalIndex == (int)signalTypes.sinc && previousIndex != (int)signalTypes.sinc) || (signalIndex != (int)signalTypes.sinc && previousIndex == (int)signalTypes.sinc))
                sendOffset(offset);

            if ((signalIndex == (int)signalTypes.cardiac && previousIndex != (int)signalTypes.cardiac) || (signalIndex != (int)signalTypes.cardiac && previousIndex == (int)signalTypes.cardiac))
                sendOffset(offset);

            // Updated last because every comparison above needs the old index.
            previousIndex = signalIndex;
            getTheSymbolOfTheSignal();
        }

        /// <summary>
        /// Sends only the settings that changed and then records them as previous. A frequency
        /// change is ignored here during modulation or shift keying. Otherwise it picks a new
        /// sampling rate on the arbitrary path, or passes the frequency straight through as the
        /// sampling frequency on the direct path. previousSignalFrequency is left for getSignal to
        /// update.
        /// </summary>
        private void updateTheParameterThatIsChanged()
        {
            if (peakToPeakAmplitude != previousAmplitude)
            {
                sendAmplitude(peakToPeakAmplitude); // apply the setting only
                previousAmplitude = peakToPeakAmplitude;
            }
            if (offset != previousOffset)
            {
                sendOffset(offset);// apply the setting only
                previousOffset = offset;
            }
            if ((modulation == false) && (shiftKeying == false))
            {
                if (signalFrequency != previousSignalFrequency)
                {
                    if (arbgen == true)
                        getSamplingRate();
                    else
                        sendSamplingfreq(signalFrequency);// apply the setting only
                }
            }
        }

        /// <summary>
        /// Chooses how the sampling rate is derived. Shift keying is checked before sweep, and only
        /// plain signals use findSamplingRate.
        /// </summary>
        private void getSamplingRate()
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
#pragma warning restore 1591
