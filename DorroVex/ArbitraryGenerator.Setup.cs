using System;
using System.Collections.Generic;
using Microsoft.Win32;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CyUSB;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for ArbitraryGenerator.xaml
    /// </summary>
    public partial class ArbitraryGenerator : Window
    {
        /// <summary>
        /// Rebuilds the window for the current signalIndex and stackPanelIndex. It first clears all
        /// mode flags and strips the optional controls (initializeAllVariables), then lets
        /// getTheNewConditions set the flags for the chosen signal, and only then adds back the
        /// panels and rows those flags call for. After the layout is done it picks the value for
        /// the frequency box, regenerates standard signals, and hands the burst and trigger-out
        /// flags to USBDevice. The order matters because the later steps read flags that the
        /// earlier steps reset and then set.
        /// </summary>
        private void getSetup()
        {
            // When this flag is set, the application is asked to shut down.
            if (InitializeTheInstrument.dll)           
            {                
                Application.Current.Shutdown();                    
            }

            // The On/Off button's colour and text follow generatorIsOn.
            if (generatorIsOn)
            {
                buttonOnOff.Background = paint.getOnBrush();
                buttonOnOff.Content = "On";
            }
            else
            {
                buttonOnOff.Background = paint.getOffBrush();
                buttonOnOff.Content = "Off";
            }

            // Continuous and single-send modes light opposite buttons. The Send button gets the
            // plain brush only in single-send mode, and the off brush in continuous mode.
            if (continueous)
            {
                buttonContinueous.Background = paint.getOnBrush();
                buttonSingleSend.Background = paint.getOffBrush();
                buttonSend.Background = paint.getOffBrush();
            }
            else
            { 
                buttonContinueous.Background = paint.getOffBrush();
                buttonSingleSend.Background = paint.getOnBrush();
                buttonSend.Background = paint.getBrush();
            }

            // The gating label is hidden by default. Only the gated burst and gated shift keying
            // branches below turn it white again.
            labelGating.Foreground = Brushes.Transparent;
            //determine if a message window is going to be openned
            if(signalIndex != previousIndex)
                closeMessageWindow = true;

            // Must run before getTheNewConditions, because it clears the mode flags (ramp,
            // special, modulation, shiftKeying, sweep, addMessageWindow and others) that
            // getTheNewConditions then sets for the chosen signal. It also removes the optional
            // panels, so the code below adds back only what the new signal needs.
            initializeAllVariables();

            // Lights the chosen signal's button and sets its frequency limits, signalName and mode
            // flags. All the layout steps below depend on these values.
            getTheNewConditions();

            // Arbitrary mode (index 1000) sets standard to false, so the parameter, text box and
            // unit panels stay off the grid.
            if (standard)
            {
                mainGrid.Children.Add(stackPanelParameters);
                mainGrid.Children.Add(stackPanelTextBoxes);
                mainGrid.Children.Add(stackPanelUnits);
            }

            // Noise gets the frequency cover label.
            if (signalIndex == 5)
                mainGrid.Children.Add(labelfrequencyCover);

            // The remove-then-add pattern ensures the panel is never added while it is already a
            // child, which WPF rejects. It also leaves the panel last in the grid's children.
            if(signalStackPanel) 
            {     mainGrid.Children.Remove(stackPanelSignals); mainGrid.Children.Add(stackPanelSignals); }

            // initializeAllVariables sets at most one of these panel flags from stackPanelIndex,
            // so only the matching group panel is added.
            if(rampStackPanel)     mainGrid.Children.Add(stackPanelRamp);

            if(modulationStackpanel)   mainGrid.Children.Add(stackPanelModulation);     
            
            if(keyingStackpanel) mainGrid.Children.Add(stackPanelKeying);

            if(specialStackpanel) mainGrid.Children.Add(stackPanelSpecial);
                      
          // Modulated signals (AM, FM, sweep, burst, 301) light the Modulated group button.
          if (modulation)  buttonModulated.Background = paint.getOnBrush();

            // Shift keying counts under both the Modulated button and the digital modulation
            // button, so both are lit.
            if (shiftKeying)
            {
                buttonModulated.Background = paint.getOnBrush();
                buttonDigitalModulation.Background = paint.getOnBrush();
            }

            if (ramp) buttonRamp.Background = paint.getOnBrush();

            if (special) buttonSpecial.Background = paint.getOnBrush();

            // Default label; the carrier, sweep, burst and shift keying branches below replace it.
            labelFrequency.Content = "Signal Frequency";

            // Holds the value that will be shown in the frequency box at the call below. It starts
            // as signalFrequency, and each mode branch replaces it with its own quantity: carrier,
            // start frequency, burst rate or shift keying rate.
            double signalFrequencyTemp = signalFrequency;

            // Makes the stored previous frequency differ from the current one, for example 1000
            // becomes 1001, so the two compare unequal.
            previousSignalFrequency = signalFrequency + 1.0;

            // 30 and 31 (AM, FM) and 301 show and edit the carrier frequency instead of the signal
            // frequency.
            if (signalIndex == 30 || signalIndex == 31 || signalIndex == 301)
            {
                labelFrequency.Content = "Carrier Frequency";

                signalFrequencyTemp = carrierFrequency;
            }
            else if (signalIndex == 33)
            {
                labelFrequency.Content = "Start Frequency";

                signalFrequencyTemp = sweepStartFrequency;
            }

            // Only signal 34 (burst) sets the burst flag, which is later sent to USBDevice. It
            // also re-adds the single/gated burst panel.
            if (signalIndex == 34)
            {
                burst = true;
                messageSignalTitleNeedstoBeChanged = true;

                labelFrequency.Content = "Burst Rate";

                signalFrequencyTemp = burstRate;

                mainGrid.Children.Remove(stackPanelSingleOrGatedBurst);
                mainGrid.Children.Add(stackPanelSingleOrGatedBurst);

                // A single burst disables the trigger output and activates the Send Burst button;
                // the normal and gated buttons are shown off.
                if(singleBurst)
                {
                    triggerOutIsDisabled = true;
                    buttonSingleBurst.Background = paint.getOnBrush();
                    buttonSendBurst.Background = paint.getBrush();
                    buttonGatedBurst.Background = paint.getOffBrush();
                    buttonNormalBurst.Background = paint.getOffBrush();

                }
                else
                {
                    buttonSingleBurst.Background = paint.getOffBrush();
                    buttonSendBurst.Background = paint.getOffBrush();
                }

                // A gated burst also disables the trigger output and shows the gating label. The
                // normal burst button is lit only when neither gated nor single burst is chosen.
                if (burstGated)
                {
                    triggerOutIsDisabled = true;
                    buttonGatedBurst.Background = paint.getOnBrush();
                    buttonNormalBurst.Background = paint.getOffBrush();
                    labelGating.Foreground = Brushes.White;
               }
                else
                {
                    buttonGatedBurst.Background = paint.getOffBrush();

                    if (!singleBurst) buttonNormalBurst.Background = paint.getOnBrush();
                }
               
            }
            else
            {
               // Leaving burst clears its sub-modes, so a later return to burst starts in normal
               // mode and the frequency cover check near the end sees them as false.
               burstGated = false;

               singleBurst = false;

                burst = false;

                messageSignalTitleNeedstoBeChanged = false;

                mainGrid.Children.Remove(stackPanelSingleOrGatedBurst);
            }

            // The sweep flag is set only by case 33. The three inner panels get items in matching
            // order (stop frequency, sweep time, then the linear/exponential/direction controls),
            // so each label lines up with its box and unit.
            if (sweep)
            {
                stackPanelTextBoxes.Children.Add(textBoxStopFrequency);
                stackPanelTextBoxes.Children.Add(textBoxSweepTime);
                stackPanelTextBoxes.Children.Add(buttonExpoSweep);

                stackPanelUnits.Children.Add(buttonStopFrequencyUnit);
                stackPanelUnits.Children.Add(buttonSweepTimeUnit);
                stackPanelUnits.Children.Add(buttonSweepDirection);

                stackPanelParameters.Children.Add(labelStopFrequency);
                stackPanelParameters.Children.Add(labelSweepTime);

                stackPanelParameters.Children.Add(buttonLinearSweep);

                // Linear and exponential sweep are mutually exclusive highlights driven by one
                // flag.
                if (linearSweep)
                {
                    buttonLinearSweep.Background = paint.getOnBrush();
                    buttonExpoSweep.Background = paint.getOffBrush();
                }
                else
                {
                    buttonLinearSweep.Background = paint.getOffBrush();
                    buttonExpoSweep.Background = paint.getOnBrush();
                }

                // true is shown as an upward sweep and false as downward.
                if (sweepDirection)
                    buttonSweepDirection.Content = "Up";            
                else
                    buttonSweepDirection.Content = "Dn";
            }
            else
            {
                stackPanelTextBoxes.Children.Remove(textBoxStopFrequency);
                stackPanelTextBoxes.Children.Remove(textBoxSweepTime);
                stackPanelTextBoxes.Children.Remove(buttonExpoSweep);

                stackPanelUnits.Children.Remove(buttonStopFrequencyUnit);
                stackPanelUnits.Children.Remove(buttonSweepTimeUnit);
                stackPanelUnits.Children.Remove(buttonSweepDirection);

                stackPanelParameters.Children.Remove(labelStopFrequency);
                stackPanelParameters.Children.Remove(labelSweepTime);

                stackPanelParameters.Children.Remove(buttonLinearSweep);

            }

            // shiftKeying is set only by cases 330, 331 and 332. Its rate replaces any frequency
            // chosen above, and the gated/normal keying panel is re-added.
            if (shiftKeying)
            {
                labelFrequency.Content = "Shift Keying Rate";

                signalFrequencyTemp = shiftKeyingRate;

                mainGrid.Children.Remove(stackPanelSingleOrGatedShiftkeying);
                mainGrid.Children.Add(stackPanelSingleOrGatedShiftkeying);

                // Gated keying, like gated burst, disables the trigger output and shows the gating
                // label.
                if (shiftKeyingGated)
                {
                    triggerOutIsDisabled = true;
                    buttonGatedShiftkeying.Background = paint.getOnBrush();
                    buttonNormalShiftkeying.Background = paint.getOffBrush();
                    labelGating.Foreground = Brushes.White; ;
                }
                else
                {
                    buttonGatedShiftkeying.Background = paint.getOffBrush();

                    buttonNormalShiftkeying.Background = paint.getOnBrush();
                }

            }
            else
            {
                // Leaving shift keying drops its gated sub-mode, so it cannot keep the frequency
                // cover or trigger-out state alive for another signal.
                ASK = false;
                PSK = false;
                shiftKeyingGated = false;

                mainGrid.Children.Remove(stackPanelSingleOrGatedShiftkeying);
            }
            
            // The burst mode panel shows only with the modulation group (index 2). This undoes the
            // add above when signal 34 is still selected but another group panel is open.
            if(stackPanelIndex != 2)
                mainGrid.Children.Remove(stackPanelSingleOrGatedBurst);

            // Square (1), triangle (20) and pulse (44) get the duty cycle row. It is removed and
            // re-added so it is never added twice, and the box is refreshed from dutyCycle.
            if (signalIndex == 1 || signalIndex == 20 || signalIndex == 44) //square, triangle, and pulse
            {
                mainGrid.Children.Remove(labelAdjustedDutyCycle);

                stackPanelUnits.Children.Remove(buttonDutyCycleUnit);

                stackPanelParameters.Children.Remove(labelDutyCycle);
                stackPanelTextBoxes.Children.Remove(textBoxDutyCycle);

                mainGrid.Children.Add(labelAdjustedDutyCycle);

                stackPanelUnits.Children.Add(buttonDutyCycleUnit);

                stackPanelParameters.Children.Add(labelDutyCycle);
                stackPanelTextBoxes.Children.Add(textBoxDutyCycle);

                textBoxDutyCycle.Text = Convert.ToString(dutyCycle);
            }

            // Any signal other than sinc (40) resets zeroCrossings to 10 unless a recall is
            // loading stored settings. Switching to sinc therefore starts from 10 crossings.
            if (signalIndex != 40 && !recallIsCalled) zeroCrossings = 10;
            
            // The falling and rising exponent signals (41, 42) get the damping row. Every other
            // signal resets dampingFactor to its default, except during a recall.
            if(signalIndex == 41 || signalIndex == 42)
            {
                stackPanelTextBoxes.Children.Remove(textBoxDampingFactor);

                stackPanelUnits.Children.Remove(buttonDampingUnit);

                stackPanelParameters.Children.Remove(labelDamp);
                
                stackPanelTextBoxes.Children.Add(textBoxDampingFactor);

                stackPanelUnits.Children.Add(buttonDampingUnit);

                stackPanelParameters.Children.Add(labelDamp);

                textBoxDampingFactor.Text = Convert.ToString(dampingFactor);
            }
            else if (!recallIsCalled) dampingFactor = defaultDampingFactor;
           
            // DC (10000) covers both the frequency and the amplitude fields, since only the offset
            // applies.
            if(signalIndex == 10000)
            {
                mainGrid.Children.Add(labelfrequencyCover);
                mainGrid.Children.Add(labelAmplitudeCover);
            }

            // Gated burst, single burst and gated keying cover the frequency field. These flags
            // were cleared above unless their mode is active, so only those modes reach this add.
            if(burstGated || singleBurst || shiftKeyingGated)
                mainGrid.Children.Add(labelfrequencyCover);


            // Signal 301 adds its own two AA001 panels, which initializeAllVariables removes on
            // every call.
            if (signalIndex == 301)
            {
                mainGrid.Children.Add(stackPanelAA001);
                mainGrid.Children.Add(stackPanelAA001Send);
            }


            // addMessageWindow is set by AM, FM, burst, 301 and the keying cases in
            // getTheNewConditions.
            if (addMessageWindow) addMessageSignalWindow();
          

            // Fills the frequency box from the mode-dependent value chosen above, for example
            // burstRate when signal 34 is selected.
            getIndexAdjustedTextBoxFrequencyContent(signalFrequencyTemp);

            // This flag can only force the trigger output off; it never turns it back on.
            if (arbGenerateOneCycleOfTheOutEnable)  
                    triggerOutIsDisabled = arbGenerateOneCycleOfTheOutEnable;

            // Standard signals are regenerated unless a caller cleared needToUpdateTheMemory. The
            // flag is then set back to true, so clearing it skips exactly one regeneration.
            if (standard)
            {
                if (needToUpdateTheMemory)
                {
                    getSignal();
                }

                needToUpdateTheMemory = true;
            }

            // The recall flag lasts for a single setup. Later setups reset zero crossings and
            // damping again.
            recallIsCalled = false;

            // Both flags are final only here, because the burst, gated and one-cycle branches
            // above can all change triggerOutIsDisabled. They are handed to USBDevice before
            // setScope is called.
            USBDevice.getThirdWordByteLSB(1, burst);
            USBDevice.getFirstWordByteLSB(6, triggerOutIsDisabled);
            USBDevice.setScope();

            if (needToChangeTheAmplitude)                
                sendAmplitude(peakToPeakAmplitude);
                  
            // The adjusted duty cycle is shown only when hardwareMemorySize is below 100 and the
            // value differs from the requested one. For example, with dutyCycle 50 and
            // adjustedDutyCycle 48 the label reads " >>> 48"; otherwise it is blank.
            if (hardwareMemorySize < 100 && dutyCycle != adjustedDutyCycle)
                labelAdjustedDutyCycle.Content = Convert.ToString(" >>> " + adjustedDutyCycle);
            else
                labelAdjustedDutyCycle.Content = Convert.ToString("");

            //display the symbol of the operator according to whether the waveform is ramp or sine
            getTheSymbolOfTheSignal();
        }
                       
        /// <summary>
        /// Restores the defaults: sine (index 0) in the signals group, first units, standard
        /// continuous output turned on, and default values for every frequency, amplitude, offset
        /// and shape parameter, written into the text boxes. It does not rebuild the layout itself.
        /// </summary>
        private void getDefaultValues()
        {
            // The plot memory size is one less than arbDataSize; for example, 1000 gives 999.
            arbSignalPlot.signalPlotMemorySize = arbSignalPlot.arbDataSize - 1;

            arbSignalPlot.editedSignalsamplingrate = arbSignalPlot.maxSamplingRate;

            generatorIsOn = true;

            //set the arbgen mode to standard
            if (standard) filterBypass = false;
                      
            standard = true;
            continueous = true;
            // The apply-edited-wave button does not belong in standard mode, so it is taken off
            // the grid.
            mainGrid.Children.Remove(buttonApplyTheEditedWave);

            signalIndex = 0;
            stackPanelIndex = 0;

            // The text box and the value are reset together, so the box matches ASKZeroAmplitude.
            textBoxASKZeroAmplitude.Text = "0";  ASKZeroAmplitude = 0.0;

            // The unit indexes are zeroed before the helpers below run, so each box is written in
            // the first unit.
            frequencyUnitIndex = 0;
            amplitudeUnitIndex = 0;
            offsetUnitIndex = 0;

            linearSweep = true;
            sweepDirection = true;

            dutyCycle = defaultDutyCycle;
            dampingFactor = defaultDampingFactor;
            zeroCrossings = defaultZeroCrossings;

            signalFrequency = defaultSignalFrequency;
            carrierFrequency = defaultCarrierFrequency;
            burstRate = defaultBurstRate;
            shiftKeyingRate = defaultShiftKeyingRate;
            sweepStartFrequency = defaultSweepStartFrequency;
            sweepStopFrequency = defaultSweepStopFrequency;
            sweepTime = defaultSweepTime; 

            peakToPeakAmplitude = defaultAmplitude;
            textBoxAmplitude.Text = Convert.ToString(peakToPeakAmplitude);
            offset = defaultOffset;

            // Each index-adjusted helper formats its value for the unit index set above.
            getIndexAdjustedTextBoxFrequencyContent(signalFrequency);
            getIndexAdjustedTextBoxAmplitudeContent();
            getIndexAdjustedTextBoxOffsetContent();
            getIndexAdjustedTextBoxSweepTimeContent();
            getIndexAdjustedTextBoxSweepStopFrequencyContent();

            textBoxDutyCycle.Text = Convert.ToString(dutyCycle);
            textBoxDampingFactor.Text = Convert.ToString(dampingFactor);
            textBoxZeroCrossing.Text = Convert.ToString(zeroCrossings);

            carrierFrequency = defaultCarrierFrequency;
            sweepStartFrequency = defaultSweepStartFrequency;
            burstRate = defaultBurstRate;
            shiftKeyingRate = defaultShiftKeyingRate;
        }

        /// <summary>
        /// Clears every mode and panel flag, removes all optional panels and parameter rows, and
        /// paints every signal button off with Standard on. getTheNewConditions and getSetup then
        /// relight and re-add only what the selected signal needs, so this must run first.
        /// </summary>
        private void initializeAllVariables()
        {
            standard = true;
            ramp = false;
            special = false;
            modulation = false;
            shiftKeying = false;
            ASK = false;
            PSK = false;

            // The signals panel is the fallback; any stackPanelIndex outside 0 to 4 leaves it
            // selected.
            signalStackPanel = true;
            rampStackPanel = false;
            modulationStackpanel = false;
            specialStackpanel = false;
            keyingStackpanel = false;

            addMessageWindow = false;

            closeMessageWindow = false;

            burst = false;
            sweep = false;

            triggerOutIsDisabled = false;

            // Exactly one group panel flag ends up true for indexes 0 to 4. Each non-signals case
            // also turns the signals panel off.
            switch (stackPanelIndex)
            {
                case 0: signalStackPanel = true; break;
                case 1: rampStackPanel = true; signalStackPanel = false; break;
                case 2: modulationStackpanel = true; signalStackPanel = false; break;
                case 3: specialStackpanel = true; signalStackPanel = false; break;
                case 4: keyingStackpanel = true; signalStackPanel = false; break;
            }

            // Every optional panel is taken off the grid here, so the later adds in getSetup and
            // in case 332 cannot leave a panel added twice.
            mainGrid.Children.Remove(stackPanelFSKzeroAmplitude);
            mainGrid.Children.Remove(stackPanelTextBoxes);
            mainGrid.Children.Remove(stackPanelParameters);
            mainGrid.Children.Remove(stackPanelUnits);
            mainGrid.Children.Remove(stackPanelRamp);
            mainGrid.Children.Remove(stackPanelModulation);
            mainGrid.Children.Remove(stackPanelSpecial);
            mainGrid.Children.Remove(stackPanelKeying);
            mainGrid.Children.Remove(stackPanelSignals);
            mainGrid.Children.Remove(labelAdjustedDutyCycle);
            mainGrid.Children.Remove(labelfrequencyCover);
            mainGrid.Children.Remove(labelAmplitudeCover);
            mainGrid.Children.Remove(stackPanelAA001);
            mainGrid.Children.Remove(stackPanelAA001Send);

            // The optional rows are removed from all three inner panels, so rows added back for a
            // previous signal do not carry over.
            stackPanelTextBoxes.Children.Remove(textBoxDampingFactor);
            stackPanelTextBoxes.Children.Remove(textBoxZeroCrossing);
            stackPanelTextBoxes.Children.Remove(textBoxDutyCycle);
            stackPanelTextBoxes.Children.Remove(textBoxStopFrequency);
            stackPanelTextBoxes.Children.Remove(textBoxSweepTime);
            stackPanelTextBoxes.Children.Remove(buttonExpoSweep);

            stackPanelUnits.Children.Remove(buttonDampingUnit);
            stackPanelUnits.Children.Remove(buttonZeroCrossingUnit);
            stackPanelUnits.Children.Remove(buttonDutyCycleUnit);
            stackPanelUnits.Children.Remove(buttonStopFrequencyUnit);
            stackPanelUnits.Children.Remove(buttonSweepTimeUnit);
            stackPanelUnits.Children.Remove(buttonSweepDirection);

            stackPanelParameters.Children.Remove(labelDamp);
            stackPanelParameters.Children.Remove(labelZeroCrossing);
            stackPanelParameters.Children.Remove(labelDutyCycle);
            stackPanelParameters.Children.Remove(labelStopFrequency);
            stackPanelParameters.Children.Remove(labelSweepTime);

            stackPanelParameters.Children.Remove(buttonLinearSweep);

            // All signal buttons start off and Standard starts on; getTheNewConditions lights the
            // chosen signal's button, and arbitrary mode flips Standard off.
            buttonArbitrary.Background = paint.getOffBrush();
            buttonstandard.Background = paint.getOnBrush();
            buttonDC.Background = paint.getOffBrush();
            buttonSine.Background = paint.getOffBrush();
            buttonSquare.Background = paint.getOffBrush();
            buttonRamp.Background = paint.getOffBrush();
            buttonNoise.Background = paint.getOffBrush();
            buttonModulated.Background = paint.getOffBrush();
            buttonSpecial.Background = paint.getOffBrush();
            buttonRampFalling.Background = paint.getOffBrush();
            buttonRampRising.Background = paint.getOffBrush();
            buttonAM.Background = paint.getOffBrush();
            buttonFM.Background = paint.getOffBrush();
            buttonSweep.Background = paint.getOffBrush();
            buttonBurst.Background = paint.getOffBrush();
            buttonDigitalModulation.Background = paint.getOffBrush();
            buttonASK.Background = paint.getOffBrush();
            buttonPSK.Background = paint.getOffBrush();
            buttonFSK.Background = paint.getOffBrush();
            buttonTriangle.Background = paint.getOffBrush();
            buttonPulse.Background = paint.getOffBrush();
            buttonSinc.Background = paint.getOffBrush();
            buttonFallingExpo.Background = paint.getOffBrush();
            buttonRisingExpo.Background = paint.getOffBrush();
            buttonCardiac.Background = paint.getOffBrush();

            // Triangle renames this label to "Symmetry", so it is reset for every other signal.
            labelDutyCycle.Content = "Duty Cycle";
                      
        }
     
        /// <summary>
        /// Sets per-signal state for signalIndex: lights its button, sets frequency limits and
        /// signalName, raises the mode flags that getSetup reads, and opens or closes the message
        /// window. Afterwards it switches the high-frequency AM hardware path on or off, but only
        /// when the choice of signal 301 changes.
        /// </summary>
        private void getTheNewConditions()
        {
            // The bump is a whole unit, for example 2.5 becomes 3.5, so the stored value no longer
            // equals the current one.
            if (previousIndex == 1000) previousAmplitude++; //in case user makes same amplitude change twice

            buttonstandard.Background = paint.getOnBrush();

            labelOffset.Content = "DC Offset";

            labelAmplitude.Content = "Amplitude VPP";

            // An index with no case here lights no signal button and keeps the limits and
            // signalName from the previous signal.
            switch (signalIndex)
            {
                case 0: //sine
                    {
                        highFrequencyAM = false;

                        buttonSine.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        signalFrequencyUpperLimit = sineFrequencyUpperLimit;

                        signalFrequencyLowerLimit = sineFrequencyLowerLimit;

                        signalName = "sine waveforms, ";
                        break;
                    }

                case 1: //square
                    {
                        highFrequencyAM = false;

                        buttonSquare.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        signalFrequencyUpperLimit = squareFrequencyUpperLimit;

                        signalFrequencyLowerLimit = squareFrequencyLowerLimit;

                        signalName = "square waveforms, ";


                        break;
                    }

                // Noise sets no limits or signalName, so the previous ones remain. Its frequency
                // goes back to the default.
                case 5: //noise
                    {
                        highFrequencyAM = false;

                        buttonNoise.Background = paint.getOnBrush();

                        signalFrequency = defaultSignalFrequency;

                        previousSignalFrequency = 1.0; //to have it not equal to current frequency

                        closeMessageWindow = true;

                        break;
                    }

                case 20://triangle
                    {
                        highFrequencyAM = false;

                        // For triangle, the duty cycle row added in getSetup is labelled as
                        // symmetry.
                        labelDutyCycle.Content = "Symmetry";

                        buttonTriangle.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        // Triangle is grouped with the ramps, so getSetup lights the Ramp button
                        // for it.
                        ramp = true;

                        signalFrequencyUpperLimit = triangleFrequencyUpperLimit;

                        signalFrequencyLowerLimit = triangleFrequencyLowerLimit;

                        signalName = "triangle waveforms, ";

                        break;
                    }

                case 21://falling ramp
                    {
                        highFrequencyAM = false;

                        buttonRampFalling.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        ramp = true;

                        signalFrequencyUpperLimit = rampFrequencyUpperLimit;

                        signalFrequencyLowerLimit = rampFrequencyLowerLimit;

                        signalName = "falling ramp waveforms, ";

                        break;
                    }

                case 22://rising ramp
                    {
                        highFrequencyAM = false;

                        buttonRampRising.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        ramp = true;

                        signalFrequencyUpperLimit = rampFrequencyUpperLimit;

                        signalFrequencyLowerLimit = rampFrequencyLowerLimit;

                        signalName = "rising ramp waveforms, ";

                        break;
                    }

                // AM opens a message signal window and counts as modulation, so getSetup also
                // lights the Modulated button.
                case 30: //AM
                    {
                        highFrequencyAM = false;

                        buttonAM.Background = paint.getOnBrush();

                        addMessageWindow = true;

                        modulation = true;

                        signalFrequencyUpperLimit = amCarrierFrequencyUpperLimit;

                        signalFrequencyLowerLimit = amCarrierFrequencyLowerLimit;

                        signalName = "AM carrier, ";
                        break;
                    }

                case 31: //FM
                    {
                        highFrequencyAM = false;

                        buttonFM.Background = paint.getOnBrush();

                        addMessageWindow = true;

                        modulation = true;

                        signalFrequencyUpperLimit = fmCarrierFrequencyUpperLimit;

                        signalFrequencyLowerLimit = fmCarrierFrequencyLowerLimit;

                        signalName = "FM carrier, ";

                        break;
                    }

                // Sweep counts as modulation but needs no message window. Its sweep flag makes
                // getSetup add the stop frequency and sweep time rows.
                case 33: //Sweep
                    {
                        highFrequencyAM = false;

                        buttonSweep.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        addMessageWindow = false;

                        modulation = true;

                        sweep = true;

                        signalFrequencyUpperLimit = sweepStartFrequencyUpperLimit;

                        signalFrequencyLowerLimit = sweepStartFrequencyLowerLimit;

                        signalName = "sweep start frequency, ";

                        break;
                    }

                case 34: //Burst
                    {
                        highFrequencyAM = false;

                        buttonBurst.Background = paint.getOnBrush();

                        addMessageWindow = true;

                        modulation = true;

                        signalFrequencyUpperLimit = burstRateUpperLimit;

                        signalFrequencyLowerLimit = burstRateLowerLimit;

                        signalName = "Burst, ";

                        break;
                    }
                case 40: //sinc
                    {
                        highFrequencyAM = false;

                        // The zero crossing row is removed and re-added so it is not duplicated,
                        // and its box is refreshed from zeroCrossings.
                        stackPanelUnits.Children.Remove(buttonZeroCrossingUnit);
                        stackPanelParameters.Children.Remove(labelZeroCrossing);
                        stackPanelTextBoxes.Children.Remove(textBoxZeroCrossing);
                        
                        stackPanelUnits.Children.Add(buttonZeroCrossingUnit);
                        stackPanelParameters.Children.Add(labelZeroCrossing);
                        stackPanelTextBoxes.Children.Add(textBoxZeroCrossing);
                        
                        textBoxZeroCrossing.Text = Convert.ToString(zeroCrossings);

                        buttonSinc.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        special = true;

                        signalFrequencyUpperLimit = sincFrequencyUpperLimit;

                        signalFrequencyLowerLimit = sincFrequencyLowerLimit;

                        signalName = "sinc waveforms, ";

                        break;
                    }
                case 41: //falling exponent
                    {
                        highFrequencyAM = false;
                        buttonFallingExpo.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        special = true;

                        signalFrequencyUpperLimit = expoFrequencyUpperLimit;

                        signalFrequencyLowerLimit = expoFrequencyLowerLimit;

                        signalName = "falling exponent waveforms, ";

                        break;
                    }

                case 42: //rising exponent
                    {
                        highFrequencyAM = false;
                        buttonRisingExpo.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        special = true;

                        signalFrequencyUpperLimit = expoFrequencyUpperLimit;

                        signalFrequencyLowerLimit = expoFrequencyLowerLimit;

                        signalName = "rising exponent waveforms, ";
                        break;
                    }

                case 43: //cardiac
                    {
                        highFrequencyAM = false;

                        buttonCardiac.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        special = true;

                        signalFrequencyUpperLimit = cardiacFrequencyUpperLimit;

                        signalFrequencyLowerLimit = cardiacFrequencyLowerLimit;

                        signalName = "cardiac waveforms, ";

                        break;
                    }

                case 44://pulse
                    {
                        highFrequencyAM = false;
                        // Pulse amplitude is labelled without "VPP".
                        labelAmplitude.Content = "Amplitude";

                        buttonPulse.Background = paint.getOnBrush();

                        closeMessageWindow = true;

                        special = true;

                        signalFrequencyUpperLimit = squareFrequencyUpperLimit;

                        signalFrequencyLowerLimit = squareFrequencyLowerLimit;

                        signalName = "pulse waveforms, ";

                        break;
                    }

                // Arbitrary mode turns Standard off, marks the edited data as not yet sent, and
                // sends amplitudeMaxLimit as the amplitude. previousIndex 1000 triggers the
                // amplitude bump at the top of the next call.
                case 1000: //arbitrary
                    {
                        highFrequencyAM = false;

                        buttonArbitrary.Background = paint.getOnBrush();
                        buttonstandard.Background = paint.getOffBrush();

                        previousIndex = 1000;

                        standard = false;

                        arbSignalPlot.dataIsSentToHardware = false;

                        sendAmplitude(amplitudeMaxLimit);

                        closeMessageWindow = true;

                        break;
                    }

                case 10000: //DC
                    {
                        highFrequencyAM = false;
                        buttonDC.Background = paint.getOnBrush();

                        closeMessageWindow = true;
                                              
                        signalName = "DC voltages, ";
                       
                        // For DC, the offset field is the output level itself.
                        labelOffset.Content = "DC Level";

                        break;
                    }

                // This is the only case that sets highFrequencyAM to true, which starts the AA004
                // setup below. Its upper limit comes from the AA001 limit and its lower limit from
                // the AM carrier limit.
                case 301: //AA001 AM
                    {
                        highFrequencyAM = true;
                        
                        buttonAM.Background = paint.getOnBrush();

                        addMessageWindow = true;

                        modulation = true;

                        signalFrequencyUpperLimit = AA001carrierFrequencyUpperLimit;

                        signalFrequencyLowerLimit = amCarrierFrequencyLowerLimit; 

                        signalName = "AM carrier, ";
                        break;
                    }

                case 330: //PSK
                    {
                        highFrequencyAM = false;
                        buttonPSK.Background = paint.getOnBrush();

                        addMessageWindow = true;

                        shiftKeying = true;

                        PSK = true;

                        break;
                    }
                case 331:
                    {
                        highFrequencyAM = false;
                        buttonFSK.Background = paint.getOnBrush();

                        addMessageWindow = true;

                        shiftKeying = true;

                        break;
                    }

                case 332:
                    {
                        highFrequencyAM = false;
                        // ASK edits the amplitude of a '1' and adds the zero-amplitude panel for a
                        // '0'. That panel was removed in initializeAllVariables, so this add is
                        // not a duplicate.
                        labelAmplitude.Content = "'1' VPP";
                        buttonASK.Background = paint.getOnBrush();

                        mainGrid.Children.Add(stackPanelFSKzeroAmplitude);

                        ASK = true;

                        addMessageWindow = true;

                        shiftKeying = true;
                        break;
                    }


            }//switch


            // The three keying cases set no limits or name of their own; shared shift keying rate
            // limits and a shared name are applied here.
            if (shiftKeying)
            {
                signalFrequencyUpperLimit = shiftKeyingRateUpperLimit;

                signalFrequencyLowerLimit = shiftKeyingRateLowerLimit;

                signalName = "Shift Keying, ";
            }
                       

            // AA004SetUpIsDone remembers whether the high-frequency AM path is active, so the
            // hardware is reconfigured only on a change. For example, choosing 301 twice sets it
            // up once, and moving from 301 to sine runs the branch below once. The flags are
            // passed to USBDevice before setScope and setDCGains.
            if (!AA004SetUpIsDone && highFrequencyAM)
            {
                AA004SetUpIsDone = true;

                USBDevice.getThirdWordByteLSB(0, highFrequencyAM);
                USBDevice.setScope();

                USBDevice.getDCGainregister(6, false);

                USBDevice.getDCGainregister(3, false);

                USBDevice.setDCGains();

            }
            
            // Leaving signal 301 reverses the setup. Gain register 6 is passed true, and register
            // 3 is passed the arbgen flag, instead of the false values used on entry.
            if (AA004SetUpIsDone && !highFrequencyAM)
            {
                AA004SetUpIsDone = false;

                USBDevice.getThirdWordByteLSB(0, highFrequencyAM);
                USBDevice.setScope();

                USBDevice.getDCGainregister(6, true);

                USBDevice.getDCGainregister(3, arbgen);

                USBDevice.setDCGains();

            }
        }

    }
}
