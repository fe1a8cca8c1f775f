/*
 * Connects the generator window's buttons and text-box hover events to shared generator state.
 * Every click handler acts only when neither the oscilloscope nor this generator is being
 * calibrated and the generator is on. Most handlers then set signalIndex or stackPanelIndex, cap
 * signalFrequency at a per-waveform ceiling where one applies, and call getSetup so it acts on the
 * new selection. Burst and shift-keying handlers set mode flags around getSetup, then call
 * getModulatingSignal or getDigitalModulatingSignal. The editor path runs through
 * getTheEditorSignal and getEditedSignal, and the hover handlers only store flags that
 * Mouse_MouseMove turns into colors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
    
namespace DorroVex {
    public partial class ArbitraryGenerator : System.Windows.Window {

        /// <summary>
        /// Switches the generator to the edited signal. It sets signalIndex to 1000 and programs
        /// the device registers only when arbgen is false, then always calls getSetup. Because
        /// arbgen stays true afterwards, later calls skip the register block until arbgen is
        /// cleared elsewhere. buttonNoise_Click also sets arbgen to true without these register
        /// calls, so after a noise selection this block does not run.
        /// </summary>
        private void getEditedSignal() {
            // signalIndex is set before any register work, so getSetup at the end sees 1000 on
            // both paths.
            signalIndex = 1000;
            if (!arbgen) {
                // arbgen is set to true before the calls below, so every !arbgen argument is false
                // and every arbgen argument is true. Moving this line below the calls would flip
                // all of those arguments.
                arbgen = true;
                // Four calls for positions 7 down to 4, each passed false. setScope below follows
                // them, so it is called only after all four values are set.
                USBDevice.getSecondWordByteMSB(7, !arbgen);
                USBDevice.getSecondWordByteMSB(6, !arbgen);
                USBDevice.getSecondWordByteMSB(5, !arbgen);
                USBDevice.getSecondWordByteMSB(4, !arbgen);
                USBDevice.setScope();
                // Position 3 gets true and position 6 gets false. setDCGains is called only after
                // both values are set.
                USBDevice.getDCGainregister(3, arbgen);
                USBDevice.getDCGainregister(6, !arbgen);
                USBDevice.setDCGains();
            }
            // Runs whether or not the register block ran, so repeated clicks still refresh the
            // setup with signalIndex 1000.
            getSetup();
        }
    
        /// <summary>
        /// Returns to the standard waveform set. It clears filterBypass, sets standard, resets both
        /// indices to 0 and hands over to preReset instead of calling getSetup directly.
        /// </summary>
        private void buttonstandard_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                filterBypass = false;
                standard = true;
                // The apply button exists only on the editor path. getTheEditorSignal adds it, and
                // this line removes it again.
                this.mainGrid.Children.Remove(this.buttonApplyTheEditedWave);
                signalIndex = 0;
                stackPanelIndex = 0;
                // Called last, so preReset sees signalIndex and stackPanelIndex already at 0 and
                // standard already true.
                preReset();
            }
        }

        /// <summary>
        /// Shows the editor view. It clears standard, selects the edited signal through
        /// getEditedSignal, removes every waveform and parameter panel from mainGrid, and leaves
        /// only the apply button. It repeats the caller's guard, so it does nothing when called
        /// while a calibration runs or the generator is off.
        /// </summary>
        private void getTheEditorSignal() {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                standard = false;
                // Runs before the panels are removed, so getSetup inside getEditedSignal still
                // sees the previous layout.
                getEditedSignal();
                this.mainGrid.Children.Remove(this.stackPanelSingleOrGatedBurst);
                this.mainGrid.Children.Remove(this.labelAdjustedDutyCycle);
                this.mainGrid.Children.Remove(this.stackPanelTextBoxes);
                this.mainGrid.Children.Remove(this.stackPanelParameters);
                this.mainGrid.Children.Remove(this.stackPanelUnits);
                this.mainGrid.Children.Remove(this.stackPanelRamp);
                this.mainGrid.Children.Remove(this.stackPanelModulation);
                this.mainGrid.Children.Remove(this.stackPanelSpecial);
                this.mainGrid.Children.Remove(this.stackPanelKeying);
                this.mainGrid.Children.Remove(this.stackPanelSignals);
                // The button is removed before it is added. A WPF element can have only one
                // parent, so without the removal a second click while the editor is shown would
                // try to add the same child twice.
                this.mainGrid.Children.Remove(this.buttonApplyTheEditedWave);
                this.mainGrid.Children.Add(this.buttonApplyTheEditedWave);
            }
        }

        /// <summary>
        /// Opens the editor view. The same path runs for the apply button below.
        /// </summary>
        private void buttonArbitrary_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                getTheEditorSignal();
            }
        }

        /// <summary>
        /// Re-applies the edited wave. It goes through getTheEditorSignal again, so signalIndex
        /// returns to 1000 and getSetup runs again.
        /// </summary>
        private void buttonApplyTheEditedWave_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                getTheEditorSignal();
            }
        }

        /// <summary>
        /// Sets signalIndex to 10000. There is no frequency ceiling here, so signalFrequency keeps
        /// whatever value it had.
        /// </summary>
        private void buttonDC_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 10000;
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 0 with no frequency ceiling. This is also the index that
        /// buttonstandard_Click restores.
        /// </summary>
        private void buttonSine_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 0;
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 1 and caps the frequency at squareFrequencyUpperLimit before
        /// getSetup runs.
        /// </summary>
        private void buttonSquare_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 1;
                // Only values strictly above the limit are changed. A value equal to the limit, or
                // lower, is left alone and the text box is not rewritten.
                if ((signalFrequency > squareFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = squareFrequencyUpperLimit;
                    // Converts back to the unit shown in the text box by dividing by 1000 for each
                    // unit step above the first. For example, with frequencyUnitIndex 3 the
                    // divisor is 10^6, so 2500000 becomes 2.5. With index 1 the divisor is 1 and
                    // the value is shown unchanged.
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    // Always shows two decimals, rounded, so 2.5 appears as "2.50". String.Format
                    // uses the current culture's decimal separator.
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 44. When the frequency has to be capped, it also forces the
        /// amplitude to 1000 and the offset to 0. sendAmplitude runs after getSetup on every click,
        /// capped or not.
        /// </summary>
        private void buttonPulse_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 44;
                if ((signalFrequency > squareFrequencyUpperLimit)) {
                    // These are reset only inside the over-limit branch. Below the limit, the
                    // user's amplitude and offset are kept.
                    peakToPeakAmplitude = 1000;
                    offset = 0;
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = squareFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
                // Called after getSetup, so the amplitude sent is the one set above or the one
                // already stored, and it is sent after the setup has run.
                sendAmplitude(peakToPeakAmplitude);
            }
        }

        /// <summary>
        /// Opens the ramp panel by setting stackPanelIndex to 1. needToUpdateTheMemory is cleared
        /// before getSetup, and every menu-switch handler in this file does the same.
        /// </summary>
        private void buttonRamp_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 1;
                // Must be set before getSetup, because getSetup runs immediately afterwards and
                // reads the flag's value at that moment.
                needToUpdateTheMemory = false;
                getSetup();
            }
        }

        /// <summary>
        /// Opens the modulation panel, index 2. buttonKeyingPreviousMenu_Click returns to this same
        /// index.
        /// </summary>
        private void buttonModulated_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 2;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }

        /// <summary>
        /// Opens the special-waveform panel, index 3.
        /// </summary>
        private void buttonSpecial_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 3;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 5. It also sets arbgen to true without programming any registers.
        /// </summary>
        private void buttonNoise_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                // Because arbgen is now true, a later getEditedSignal skips its register block.
                arbgen = true;
                signalIndex = 5;
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 20 and caps the frequency at triangleFrequencyUpperLimit.
        /// </summary>
        private void buttonTriangle_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 20;
                if ((signalFrequency > triangleFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = triangleFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 21. It shares rampFrequencyUpperLimit with the rising ramp below.
        /// </summary>
        private void buttonRampFalling_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 21;
                if ((signalFrequency > rampFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = rampFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 22 with the same ramp ceiling as the falling ramp.
        /// </summary>
        private void buttonRampRising_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 22;
                if ((signalFrequency > rampFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = rampFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 40 and caps the frequency at sincFrequencyUpperLimit. It then makes
        /// hardwareMemorySize odd and resends the sampling frequency, all before getSetup.
        /// </summary>
        private void buttonSinc_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 40;
                if ((signalFrequency > sincFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = sincFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
			    // Runs only when the size is even. An odd size is left as it is, and no sampling
			    // frequency is sent in that case.
			    if (hardwareMemorySize%2 == 0)
			    {
			      hardwareMemorySize++;
			      if (hardwareMemorySize > arbSignalPlot.arbDataSize)
			        hardwareMemorySize -= 2;
			      // Uses the frequency after the cap above, so the sampling rate is the number of
			      // memory points times the number of periods per unit of time.
			      arbSamplingFreq = hardwareMemorySize*signalFrequency;
			      sendSamplingfreq(arbSamplingFreq);
			    } 
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 41. It shares expoFrequencyUpperLimit with the rising exponential.
        /// </summary>
        private void buttonFallingExpo_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 41;
                if ((signalFrequency > expoFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = expoFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 42 with the same exponential ceiling.
        /// </summary>
        private void buttonRisingExpo_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 42;
                if ((signalFrequency > expoFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = expoFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 43 and caps the frequency at cardiacFrequencyUpperLimit.
        /// </summary>
        private void buttonCardiac_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 43;
                if ((signalFrequency > cardiacFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = cardiacFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Starts with signalIndex 30. When the menu option on Menu is set, it switches to 301,
        /// sets highFrequencyAM and writes "1000" into the amplitude text box. The carrier cap runs
        /// after this on both paths.
        /// </summary>
        private void buttonAM_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 30;
                // highFrequencyAM is only ever set to true here. Clicking again with the option
                // off does not clear it.
                if (Menu.AMCarrierSignalIsIncreasedTo85MHz) {
                    signalIndex = 301;
                    highFrequencyAM = true;
                    this.textBoxAmplitude.Text = "1000";
                }
                // Uses amCarrierFrequencyUpperLimit whether the index ended up as 30 or 301.
                if ((signalFrequency > amCarrierFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = amCarrierFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 31 and caps the frequency at fmCarrierFrequencyUpperLimit.
        /// </summary>
        private void buttonFM_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 31;
                if ((signalFrequency > fmCarrierFrequencyUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = fmCarrierFrequencyUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 33 with no frequency cap. The sweep limits live in their own text
        /// boxes.
        /// </summary>
        private void buttonSweep_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 33;
                getSetup();
            }
        }

        /// <summary>
        /// Sets signalIndex to 34 and keeps the rate between burstRateLowerLimit and
        /// burstRateUpperLimit before getSetup.
        /// </summary>
        private void buttonBurst_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                signalIndex = 34;
                if ((signalFrequency > burstRateUpperLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = burstRateUpperLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                // Checked after the upper limit, so if the lower limit were ever above the upper
                // one, the lower limit would win.
                if ((signalFrequency < burstRateLowerLimit)) {
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                    signalFrequency = burstRateLowerLimit;
                    double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                    * (frequencyUnitIndex - 1))));
                    this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                }
                getSetup();
            }
        }

        /// <summary>
        /// Burst mode handlers set the two mode flags before getSetup. They reset the sampling
        /// frequency and memory divider after it, so getModulatingSignal, which builds the burst
        /// in getBurst, always starts from the defaults.
        /// </summary>
        private void buttonNormalBurst_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                singleBurst = false;
                burstGated = false;
                getSetup();
                burstSamplingFrequency = burstDefaultSamplingFrequency;
                burstMemoryCycleDivider = 1;
                getModulatingSignal();
            }
        }

        /// <summary>
        /// Same sequence as the normal burst, plus updateArbpoints at the end, once the gated burst
        /// has been built.
        /// </summary>
        private void buttonGatedBurst_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                singleBurst = false;
                burstGated = true;
                getSetup();
                burstSamplingFrequency = burstDefaultSamplingFrequency;
                burstMemoryCycleDivider = 1;
                getModulatingSignal();
                updateArbpoints();
            }
        }

        /// <summary>
        /// Marks single-burst mode. The burst is not sent here; buttonSendBurst_Click does that.
        /// </summary>
        private void buttonSingleBurst_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                singleBurst = true;
                burstGated = false;
                getSetup();
                burstSamplingFrequency = burstDefaultSamplingFrequency;
                burstMemoryCycleDivider = 1;
                getModulatingSignal();
            }
        }

        /// <summary>
        /// Only sets updateModulatingSignal, and only in single-burst mode. In normal or gated mode
        /// this click changes nothing.
        /// </summary>
        private void buttonSendBurst_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                if (singleBurst) {
                    updateModulatingSignal = true;
                }
            }
        }

        /// <summary>
        /// Opens the shift-keying panel by setting stackPanelIndex to 4.
        /// </summary>
        private void buttonDigitalModulation_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 4;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }

        /// <summary>
        /// Clears shiftKeyingGated before getSetup, then rebuilds the keying signal with
        /// getDigitalModulatingSignal, so the builder sees the new mode.
        /// </summary>
        private void buttonNormalShiftkeying_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                shiftKeyingGated = false;
                getSetup();
                getDigitalModulatingSignal();
            }
        }

        /// <summary>
        /// The gated counterpart of the handler above. Only the value of shiftKeyingGated differs.
        /// </summary>
        private void buttonGatedShiftkeying_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                shiftKeyingGated = true;
                getSetup();
                getDigitalModulatingSignal();
            }
        }

        /// <summary>
        /// Selects phase shift keying with signalIndex 330. Unlike the waveform buttons, it always
        /// resets the frequency to defaultShiftKeyingRate, whatever its current value.
        /// </summary>
        private void buttonPSK_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                // The assignment is unconditional, so any frequency the user entered earlier is
                // replaced.
                signalFrequency = defaultShiftKeyingRate;
                double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                * (frequencyUnitIndex - 1))));
                this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                signalIndex = 330;
                getSetup();
                // Both flags are set after getSetup, so the getSetup call in this click still sees
                // their old values.
                shiftKeyingInfoNeedsBereset = true;
                addPhaseTheSignalIsPSK = true;
            }
        }

        /// <summary>
        /// Selects frequency shift keying with signalIndex 331. It sets only the FSK flag, together
        /// with the shared reset flag.
        /// </summary>
        private void buttonFSK_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                signalFrequency = defaultShiftKeyingRate;
                double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                * (frequencyUnitIndex - 1))));
                this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                signalIndex = 331;
                getSetup();
                shiftKeyingInfoNeedsBereset = true;
                changeCarrierFrequencyTheSignalIsFSK = true;
            }
        }

        /// <summary>
        /// Selects amplitude shift keying with signalIndex 332. It sets only the ASK flag, together
        /// with the shared reset flag.
        /// </summary>
        private void buttonASK_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                signalFrequency = defaultShiftKeyingRate;
                double jumpingVariable = (signalFrequency / Math.Pow(10, (3 
                                * (frequencyUnitIndex - 1))));
                this.textBoxFrequency.Text = String.Format("{0:0.00}", jumpingVariable);
                signalIndex = 332;
                getSetup();
                shiftKeyingInfoNeedsBereset = true;
                changeCarrierFrequencyTheSignalIsASK = true;
            }
        }

        /// <summary>
        /// Returns from the ramp panel to the main panel, index 0.
        /// </summary>
        private void buttonRampPreviousMenu_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 0;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }

        /// <summary>
        /// Returns from the modulation panel to the main panel, index 0.
        /// </summary>
        private void buttonModulationPreviousMenu_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 0;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }

        /// <summary>
        /// Goes back to index 2, the modulation panel, not to the main panel, because the keying
        /// panel is opened from there.
        /// </summary>
        private void buttonKeyingPreviousMenu_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 2;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }
        
        /// <summary>
        /// Returns from the sinc and exponential panel to the main panel, index 0.
        /// </summary>
        private void buttonSincExpoPreviousMenu_Click(object sender, RoutedEventArgs e) {
            if ((!Oscilloscope.scopeIsbeingcalibrated && !arbgenIsbeingcalibrated) && generatorIsOn) {
                stackPanelIndex = 0;
                needToUpdateTheMemory = false;
                getSetup();
            }
        }

        /// <summary>
        /// Stores the mouse position, then repaints each text box from its hover flag and its fault
        /// flag. Colors change only on a mouse move, not at the moment of enter or leave.
        /// </summary>
        private void Mouse_MouseMove(object sender, MouseEventArgs e) {
            System.Windows.Point p = e.GetPosition(null);
            // The cast to int drops the fractional part, so 12.7 is stored as 12.
            mousePositionX = ((int)(p.X));
            mousePositionY = ((int)(p.Y));
            // A hovered box gets a dark green background with white text. Otherwise the box gets a
            // white background with dark green text. A set fault flag turns the text red in both
            // cases.
            if (mouseIsInTextBoxFreq) {
                this.textBoxFrequency.Background = Brushes.DarkGreen;
                if (!freqFault)
                    this.textBoxFrequency.Foreground = Brushes.White;
                else
                    this.textBoxFrequency.Foreground = Brushes.Red;
            }
            else {
                this.textBoxFrequency.Background = Brushes.White;
                if (!freqFault)
                    this.textBoxFrequency.Foreground = Brushes.DarkGreen;
                else
                    this.textBoxFrequency.Foreground = Brushes.Red;
            }
            if (mouseIsInTextBoxAmp) {
                this.textBoxAmplitude.Background = Brushes.DarkGreen;
                if (!ampFault)
                    this.textBoxAmplitude.Foreground = Brushes.White;
                else
                    this.textBoxAmplitude.Foreground = Brushes.Red;
            }
            else {
                this.textBoxAmplitude.Background = Brushes.White;
                if (!ampFault)
                    this.textBoxAmplitude.Foreground = Brushes.DarkGreen;
                else
                    this.textBoxAmplitude.Foreground = Brushes.Red;
            }
            if (mouseIsInTextBoxASKZeroAmplitude) {
                this.textBoxASKZeroAmplitude.Background = Brushes.DarkGreen;
                if (!ASKZeroAmplitudeFault)
                    this.textBoxASKZeroAmplitude.Foreground = Brushes.White;
                else
                    this.textBoxASKZeroAmplitude.Foreground = Brushes.Red;
            }
            else {
                this.textBoxASKZeroAmplitude.Background = Brushes.White;
                if (!ASKZeroAmplitudeFault) this.textBoxASKZeroAmplitude.Foreground = Brushes.DarkGreen;
                else this.textBoxASKZeroAmplitude.Foreground = Brushes.Red;
            }
            // The offset box has no fault flag, so its text never turns red here.
            if (mouseIsInTextBoxOff) {
                this.textBoxOffset.Background = Brushes.DarkGreen;
                this.textBoxOffset.Foreground = Brushes.White;
            }
            else {
                this.textBoxOffset.Background = Brushes.White;
                this.textBoxOffset.Foreground = Brushes.DarkGreen;
            }
            if (mouseIsInTextBoxDuty) {
                this.textBoxDutyCycle.Background = Brushes.DarkGreen;
                if (!dutyCycleFault)
                    this.textBoxDutyCycle.Foreground = Brushes.White;
                else
                    this.textBoxDutyCycle.Foreground = Brushes.Red;
                // The adjusted duty-cycle label follows the duty-cycle box's hover background.
                this.labelAdjustedDutyCycle.Background = Brushes.DarkGreen;
            }
            else {
                // The fault flag is read on every move, so red text stays red until that flag is
                // cleared.
                this.textBoxDutyCycle.Background = Brushes.White;
                if (!dutyCycleFault)
                    this.textBoxDutyCycle.Foreground = Brushes.DarkGreen;
                else
                    this.textBoxDutyCycle.Foreground = Brushes.Red;
                this.labelAdjustedDutyCycle.Background = Brushes.White;
            }
            if (mouseIsInTextBoxDamp) {
                this.textBoxDampingFactor.Background = Brushes.DarkGreen;
                if (!dampFault)
                    this.textBoxDampingFactor.Foreground = Brushes.White;
                else
                    this.textBoxDampingFactor.Foreground = Brushes.Red;
            }
            else {
                this.textBoxDampingFactor.Background = Brushes.White;
                if (!dampFault)
                    this.textBoxDampingFactor.Foreground = Brushes.DarkGreen;
                else
                    this.textBoxDampingFactor.Foreground = Brushes.Red;
            }
            if (mouseIsInTextBoxZero) {
                this.textBoxZeroCrossing.Background = Brushes.DarkGreen;
                if (!ZeroFault)
                    this.textBoxZeroCrossing.Foreground = Brushes.White;
                else
                    this.textBoxZeroCrossing.Foreground = Brushes.Red;
            }
            else {
                this.textBoxZeroCrossing.Background = Brushes.White;
                if (!ZeroFault)
                    this.textBoxZeroCrossing.Foreground = Brushes.DarkGreen;
                else
                    this.textBoxZeroCrossing.Foreground = Brushes.Red;
            }
            if (mouseIsInTextBoxSweepStopFreq) {
                this.textBoxStopFrequency.Background = Brushes.DarkGreen;
                if (!sweepStopFreqFault)
                    this.textBoxStopFrequency.Foreground = Brushes.White;
                else
                    this.textBoxStopFrequency.Foreground = Brushes.Red;
            }
            else {
                this.textBoxStopFrequency.Background = Brushes.White;
                if (!sweepStopFreqFault)
                    this.textBoxStopFrequency.Foreground = Brushes.DarkGreen;
                else
                    this.textBoxStopFrequency.Foreground = Brushes.Red;
            }
            if (mouseIsInTextBoxSweepTime) {
                this.textBoxSweepTime.Background = Brushes.DarkGreen;
                if (!sweepTimeFault)
                    this.textBoxSweepTime.Foreground = Brushes.White;
                else
                    this.textBoxSweepTime.Foreground = Brushes.Red;
            } else {
                this.textBoxSweepTime.Background = Brushes.White;
                if (!sweepTimeFault)
                    this.textBoxSweepTime.Foreground = Brushes.DarkGreen;
                else
                    this.textBoxSweepTime.Foreground = Brushes.Red;
            }
        }

        /// <summary>
        /// Each enter and leave pair only sets or clears one hover flag. Mouse_MouseMove reads
        /// these flags on the next move.
        /// </summary>
        private void textBoxFrequency_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxFreq = true;
        }

        private void textBoxFrequency_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxFreq = false;
        }

        /// <summary>
        /// Hover flag for the amplitude box, read by Mouse_MouseMove together with ampFault.
        /// </summary>
        private void textBoxAmplitude_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxAmp = true;
        }

        private void textBoxAmplitude_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxAmp = false;
        }

        /// <summary>
        /// Hover flag for the offset box, the only box without a fault color.
        /// </summary>
        private void textBoxOffset_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxOff = true;
        }

        private void textBoxOffset_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxOff = false;
        }

        /// <summary>
        /// Hover flag for the duty-cycle box, which also drives the adjusted duty-cycle label.
        /// </summary>
        private void textBoxDutyCycle_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxDuty = true;
        }

        private void textBoxDutyCycle_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxDuty = false;
        }

        /// <summary>
        /// Hover flag for the damping-factor box, read together with dampFault.
        /// </summary>
        private void textBoxDampingFactor_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxDamp = true;
        }

        private void textBoxDampingFactor_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxDamp = false;
        }

        /// <summary>
        /// Hover flag for the zero-crossing box, read together with ZeroFault.
        /// </summary>
        private void textBoxZeroCrossing_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxZero = true;
        }

        private void textBoxZeroCrossing_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxZero = false;
        }

        /// <summary>
        /// Hover flag for the sweep stop-frequency box, read together with sweepStopFreqFault.
        /// </summary>
        private void textBoxStopFrequency_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxSweepStopFreq = true;
        }

        private void textBoxStopFrequency_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxSweepStopFreq = false;
        }

        /// <summary>
        /// Hover flag for the sweep-time box, read together with sweepTimeFault.
        /// </summary>
        private void textBoxSweepTime_MouseEnter(object sender, MouseEventArgs e) {
            mouseIsInTextBoxSweepTime = true;
        }

        private void textBoxSweepTime_MouseLeave(object sender, MouseEventArgs e) {
            mouseIsInTextBoxSweepTime = false;
        }
    }
}
