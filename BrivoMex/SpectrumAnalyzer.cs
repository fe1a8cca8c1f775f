/*
 * Refreshes the spectrum analyzer window so its buttons, labels and text boxes match the shared
 * settings, and asks the oscilloscope layer to change gains and recalibrate when those settings
 * differ from the last refresh. getSetUp is the central routine. It reads static state on
 * Oscilloscope, Menu and SignalGenerator plus this window's own fields. For each enabled channel
 * it turns the volts-per-division index into a reference level in the selected unit, then builds
 * the frequency axis, RBW and FFT bin range through getN and getStartAndStopFrequency. The dB/div
 * click handlers only move an index within DbDivVals, raise change flags and call getSetUp again,
 * so the visible state is rebuilt from fields each time. The previous-value fields on Oscilloscope
 * are compared first and then overwritten, so a recalibration happens once per actual change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrivoMex
{
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Rebuilds the whole window from fields. Most UI writes are made twice, once to the main
        /// control and once to its ResizedWindow twin, so both layouts show the same state. Besides
        /// the UI it writes fields (reference levels, units, FFT window indices, the start/stop
        /// bins) and may trigger hardware gain updates, so callers depend on its side effects as
        /// well as on the display.
        /// </summary>
        public void getSetUp()
        {
            probeOptions.Visibility = Visibility.Hidden;
            // In the non-normalized layout, both channels' volt/div label stacks are taken out
            // first. Each stack is put back further down only if its channel is on, so a disabled
            // channel is left without labels.
            if (!SAwindowIsNormalized)
            {
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            }
            // While stopped, both stop buttons offer Run; otherwise they offer Pause or Stop.
            // freeze and buttonStopResizedWindow use different brushes for the same state.
            if (SAstop)
            {
                freeze.Background = paint.getOnBrush();
                buttonStopResizedWindow.Background = paint.getBrush();
                freeze.Content = "Run";
                buttonStopResizedWindow.Content = "Run";
                labelStopResizedWindow.Content = "Stopped";
            }
            else
            {
                freeze.Background = paint.getUtilityBrush();
                buttonStopResizedWindow.Background = paint.getOnBrush();
                freeze.Content = "Pause";
                buttonStopResizedWindow.Content = "Stop";
                labelStopResizedWindow.Content = "Running";
            }
            // The probe attenuation is shown as a multiplier such as 10X, and the resized-window
            // menu headers repeat the same value.
            labelCh1ProbeSetting.Content = Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
            labelCh2ProbeSetting.Content = Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
            probeSettingResizedWindowCh1.Header = " Probe " + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X   >>>";
            probeSettingResizedWindowCh2.Header = " Probe " + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X   >>>";
            if (Oscilloscope.ch1On)
            {
                if (!SAwindowIsNormalized)
                {
                    // Remove comes before Add because WPF rejects adding an element that is
                    // already a child of the panel, while removing an absent element does nothing.
                    // This pair therefore works whether or not the stack is currently in the grid.
                    mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                    mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
                }
                // The check mark in the menu headers and the on/off brushes show which probe type
                // is selected.
                if (Oscilloscope.ch1VoltageProbe)
                {
                    buttonCh1VProbe.Background = paint.getOnBrush();
                    buttonCh1AProbe.Background = paint.getOffBrush();
                    VProbeResizedWindowCh1.Header = "√ Voltage Probe";
                    IProbeResizedWindowCh1.Header = "  Current Probe";
                }
                else
                {
                    buttonCh1VProbe.Background = paint.getOffBrush();
                    buttonCh1AProbe.Background = paint.getOnBrush();
                    VProbeResizedWindowCh1.Header = "  Voltage Probe";
                    IProbeResizedWindowCh1.Header = "√ Current Probe";
                }
                buttonCh1Probe.Background = paint.getBrush();
                mainGrid.Children.Remove(stackPanelCh1Ref);
                mainGrid.Children.Add(stackPanelCh1Ref);
                ch1.Background = paint.getOnBrush();
                ch1More.Background = paint.getBrush();
                ch1Less.Background = paint.getBrush();
                ch1RangeLess.Background = paint.getBrush();
                ch1RangeMore.Background = paint.getBrush();
                Ch1FFtWindows.Background = paint.getBrush();
                ch1.Content = " CH1 ON";
                ch1ResizedWindow.Header = " Turn Off CH1";

                // Keeps the FFT window chosen in the combo box; the off branch resets both the box
                // and this index to 0.
                ch1WindowsIndex = Ch1FFtWindows.SelectedIndex;

                // Without the AC-coupled 50 ohm range, the gain factor is 1 and the dB offset is
                // 0, so neither affects the level below.
                double ch1GainFactor = 1.0;
                double ch1_gain_dB = 0.0;
                if (Menu.ACcoupled1GHzVRange50Ohms)
                {
                    ch1GainFactor = Oscilloscope.ACcoupled1GHzVRange50OhmsGainFactor;
                    ch1_gain_dB = ACcoupled1GHzVRange50OhmsdBFactor;
                }
                ch1dBVRange = dBVvals[Oscilloscope.ch1VDivIndex] + ch1_gain_dB;
                // The probe correction is relative to a 10X probe and is 20*log10(gain*probe/10).
                // With gain 1 and a 10X probe it is 20*log10(1) = 0 dB. A 1X probe gives
                // 20*log10(0.1) = -20 dB, and a 100X probe gives +20 dB.
                double probecf = 20 * Math.Log10(ch1GainFactor * Oscilloscope.ch1ProbeSetting / 10.0);
                ch1dBVRange += probecf;
                // The unit letter follows the probe type: V for a voltage probe, A for a current
                // probe.
                string cspan = "V";
                if (!Oscilloscope.ch1VoltageProbe)
                {
                    cspan = "A";
                }
                ch1dBDiv = DbDivVals[ch1dBDivIndex];
                string unit = " dB" + cspan;

                // Each unit flag is tested in its own if, not else-if, so if several flags are set
                // the last matching block wins. With none set, the value stays in dBV (or dBA).
                rangeCh1 = ch1dBVRange;
                if (dBuTrue)
                {
                    // 0 dBu is 0.775 V, so dBu = dBV + 20*log10(1/0.775) ≈ dBV + 2.21. For
                    // example, -10 dBV shows as -7.79 dBu.
                    rangeCh1 = ch1dBVRange + 2.21;
                    unit = " dBu";
                }
                if (dBuVTrue)
                {
                    // 1 V equals 10^6 µV, which is +120 dB, so 0 dBV shows as 120.00 dBuV (or
                    // dBuA).
                    rangeCh1 = ch1dBVRange + 120.00;
                    unit = " dBu" + cspan;
                }
                if (dBuWTrue)
                {
                    rangeCh1 = ch1dBVRange + 43.01;
                    unit = " dBuW";
                }
                if (VRMSTrue)
                {
                    unit = " " + cspan + " RMS";
                    // The linear RMS value is 10^(dBV/20). For example, -20 dBV gives 0.1, and 0
                    // dBV gives 1.
                    rangeCh1 = Math.Pow(10.0, (ch1dBVRange / 20.0));
                }
                if (dBm50True)
                {
                    // Power into 50 ohms is V²/R, so dBm = dBV + 30 - 10*log10(50) ≈ dBV + 13.01.
                    // For example, 0 dBV gives 13.01, which the next step rounds to 13.
                    rangeCh1 = ch1dBVRange + 30.0 - 10.0 * Math.Log10(50.0);
                    // Rounds to a whole number: a fractional part above 0.5 rounds up, and 0.5 or
                    // less rounds down. The (int) cast truncates toward zero, so for negative
                    // values the difference is never above 0.5; -3.7 becomes -3.
                    if ((rangeCh1 - ((int)rangeCh1)) > 0.5)
                    {
                        rangeCh1 = 1 + (int)rangeCh1;
                    }
                    else
                    {
                        rangeCh1 = (int)rangeCh1;
                    }
                    unit = " dBm/ 50";
                }
                if (dBm600True)
                {
                    // Into 600 ohms, dBm = dBV + 30 - 27.78 ≈ dBV + 2.22. Unlike the 50 ohm case,
                    // this value is not rounded.
                    rangeCh1 = ch1dBVRange + 30.0 - 10.0 * Math.Log10(600.0);
                    unit = " dBm/ 600";
                }

                // The level is always formatted with two decimals; the label's font size then
                // depends on which dBm unit, if any, is active.
                ch1Range.Content = " " + (string.Format("{0:0.00}", rangeCh1)) + unit;
                if (dBm50True)
                {
                    ch1Range.FontSize = 12;
                }
                else if (dBm600True)
                {
                    ch1Range.FontSize = 11;
                }
                else
                {
                    ch1Range.FontSize = 15;
                }
                ch1Ref.Content = "Ch1 Ref Level = " + (string.Format("{0:0.00}", rangeCh1)) + unit;
                // A linear reading below 1 is rescaled to milli-units, so 0.1 becomes 100.00 mV
                // (or mA). This overwrites both labels set just above, and the m-prefixed unit is
                // the one stored next.
                if ((VRMSTrue) && (rangeCh1 < 1))
                {
                    unit = "m" + cspan;
                    ch1Range.Content = " " + (string.Format("{0:0.00}", 1000 * rangeCh1)) + unit;
                    ch1Ref.Content = "Ch1 Ref Level = " + (string.Format("{0:0.00}", 1000 * rangeCh1)) + unit;
                }
                // The unit actually shown is kept in ch1F0Unit so it remains available after this
                // call. Every assignment to unit is a concatenation, so it is never null here and
                // the ?? fallback never applies.
                ch1F0Unit = unit ?? "";

                // The dB/div text comes from DbDivVals at ch1dBDivIndex, which the click handlers
                // keep within the table's bounds.
                ch1DbDiv.Content = " " + Convert.ToString(ch1dBDiv) + " dB/Div";
                ch1_volt_divResizedWindow.Content = Convert.ToString(ch1dBDiv) + " dB/Div";

                // The marker buttons of both layouts show whether the CH1 marker measurement is
                // active.
                if (ch1MeausreVolt)
                {
                    ch1DeltaV.Background = paint.getOnBrush();
                    ch1MarkerResizedWindow.Background = paint.getOnBrush();
                }
                else
                {
                    ch1DeltaV.Background = paint.getOffBrush();
                    ch1MarkerResizedWindow.Background = paint.getOffBrush();
                }
            }
            else
            {
                // With CH1 off, every CH1 control is greyed and its settings go back to defaults:
                // dB/div index 9, FFT window 0 and marker off. The volts/div index is reset to 6
                // only when Menu.scope is false; otherwise the oscilloscope's value is kept.
                buttonCh1Probe.Background = paint.getOffBrush();
                buttonCh1VProbe.Background = paint.getOffBrush();
                buttonCh1AProbe.Background = paint.getOffBrush();
                Ch1FFtWindows.Background = paint.getOffBrush();
                ch1DeltaV.Background = paint.getOffBrush();
                ch1.Background = paint.getOffBrush();
                ch1More.Background = paint.getOffBrush();
                ch1Less.Background = paint.getOffBrush();
                ch1DeltaV.Background = paint.getOffBrush();
                ch1RangeLess.Background = paint.getOffBrush();
                ch1RangeMore.Background = paint.getOffBrush();
                ch1dBDivIndex = 9;
                if (!Menu.scope)
                {
                    Oscilloscope.ch1VDivIndex = 6;
                }
                Ch1FFtWindows.SelectedIndex = 0;
                ch1WindowsIndex = 0;
                ch1MeausreVolt = false;
                ch1.Content = " CH1 OFF";
                ch1ResizedWindow.Header = " Turn On CH1";
                // The CH1 readouts are blanked and the reference-level stack is taken out of the
                // grid.
                ch1Range.Content = "";
                mainGrid.Children.Remove(stackPanelCh1Ref);
                ch1DbDiv.Content = "";
                ch1Frequency.Content = "";
                ch1PeakVoltageLabel.Content = "";
            }

            // CH2 follows the same steps as CH1 and writes its own fields: ch2dBVRange, rangeCh2,
            // ch2F0Unit and ch2WindowsIndex.
            if (Oscilloscope.ch2On)
            {
                mainGrid.Children.Remove(stackPanelCh2Ref);
                mainGrid.Children.Add(stackPanelCh2Ref);
                if (!SAwindowIsNormalized)
                {
                    mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
                    mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
                }
                if (Oscilloscope.ch2VoltageProbe)
                {
                    buttonCh2VProbe.Background = paint.getOnBrush();
                    buttonCh2AProbe.Background = paint.getOffBrush();
                    VProbeResizedWindowCh2.Header = "√ Voltage Probe";
                    IProbeResizedWindowCh2.Header = "  Current Probe";
                }
                else
                {
                    buttonCh2VProbe.Background = paint.getOffBrush();
                    buttonCh2AProbe.Background = paint.getOnBrush();
                    VProbeResizedWindowCh2.Header = " Voltage Probe";
                    IProbeResizedWindowCh2.Header = "√ Current Probe";
                }
                ch2.Content = "CH2 ON";
                ch2ResizedWindow.Header = " Turn Off CH2";
                ch2.Background = paint.getOnBrush();
                buttonCh2.Background = paint.getOnBrush();
                buttonCh2Probe.Background = paint.getBrush();
                mainGrid.Children.Remove(stackPanelCh2Ref);
                mainGrid.Children.Add(stackPanelCh2Ref);
                ch2.Background = paint.getOnBrush();
                ch2More.Background = paint.getBrush();
                ch2Less.Background = paint.getBrush();
                ch2RangeLess.Background = paint.getBrush();
                ch2RangeMore.Background = paint.getBrush();
                Ch2FFtWindows.Background = paint.getBrush();
                ch2.Content = "CH2 ON";
                ch2ResizedWindow.Header = " Turn Off CH2";

                ch2WindowsIndex = Ch2FFtWindows.SelectedIndex;

                double ch2GainFactor = 1.0;
                double ch2_gain_dB = 0.0;
                if (Menu.ACcoupled1GHzVRange50Ohms)
                {
                    ch2GainFactor = Oscilloscope.ACcoupled1GHzVRange50OhmsGainFactor;
                    ch2_gain_dB = ACcoupled1GHzVRange50OhmsdBFactor;
                }
                // This is the same conversion as CH1: the dBV table entry for ch2VDivIndex, plus
                // the optional gain in dB, plus 20*log10(gain*probe/10).
                ch2dBVRange = dBVvals[Oscilloscope.ch2VDivIndex] + ch2_gain_dB;
                double probecf = 20 * Math.Log10(ch2GainFactor * Oscilloscope.ch2ProbeSetting / 10.0);
                ch2dBVRange += probecf;
                ch2dBDiv = DbDivVals[ch2dBDivIndex];
                string cspan = "V";
                if (!Oscilloscope.ch2VoltageProbe)
                {
                    cspan = "A";
                }
                string unit = " dB" + cspan;

                // As for CH1, the unit blocks are independent ifs, so the last set flag decides
                // both the value and the unit.
                rangeCh2 = ch2dBVRange;
                if (dBuTrue)
                {
                    rangeCh2 = ch2dBVRange + 2.21;
                    unit = " dBu";
                }
                if (dBuVTrue)
                {
                    rangeCh2 = ch2dBVRange + 120.00;
                    unit = " dBu" + cspan;
                }
                if (dBuWTrue)
                {
                    rangeCh2 = ch2dBVRange + 43.01;
                    unit = " dBuW";
                }
                if (VRMSTrue)
                {
                    unit = " " + cspan + " RMS";
                    rangeCh2 = Math.Pow(10.0, (ch2dBVRange / 20.0));
                }
                if (dBm50True)
                {
                    // Same rounding as CH1: it rounds half down, and negative values truncate
                    // toward zero.
                    rangeCh2 = ch2dBVRange + 30.0 - 10.0 * Math.Log10(50.0);
                    if ((rangeCh2 - ((int)rangeCh2)) > 0.5)
                    {
                        rangeCh2 = 1 + (int)rangeCh2;
                    }
                    else
                    {
                        rangeCh2 = (int)rangeCh2;
                    }
                    unit = " dBm/50";
                }
                if (dBm600True)
                {
                    rangeCh2 = ch2dBVRange + 30.0 - 10.0 * Math.Log10(600.0);
                    unit = " dBm/600";
                }

                ch2Range.Content = " " + (string.Format("{0:0.00}", rangeCh2)) + unit;
                if (dBm50True)
                {
                    ch2Range.FontSize = 12;
                }
                else if (dBm600True)
                {
                    ch2Range.FontSize = 11;
                }
                else
                {
                    ch2Range.FontSize = 15;
                }
                ch2Ref.Content = "Ch2 Ref Level = " + (string.Format("{0:0.00}", rangeCh2)) + unit;
                // A CH2 linear reading below 1 is shown in mV or mA, times 1000, in both labels.
                if ((VRMSTrue) && (rangeCh2 < 1))
                {
                    unit = "m" + cspan;
                    ch2Range.Content = " " + (string.Format("{0:0.00}", 1000 * rangeCh2)) + unit;
                    ch2Ref.Content = "Ch2 Ref Level = " + (string.Format("{0:0.00}", 1000 * rangeCh2)) + unit;
                }
                // The CH2 unit shown, including any m prefix, is kept for use after this call.
                ch2F0Unit = unit ?? "";

                ch2DbDiv.Content = " " + Convert.ToString(ch2dBDiv) + " dB/Div";
                ch2_volt_divResizedWindow.Content = Convert.ToString(ch2dBDiv) + " dB/Div";

                if (ch2MeausreVolt)
                {
                    ch2DeltaV.Background = paint.getOnBrush();
                    ch2MarkerResizedWindow.Background = paint.getOnBrush();
                }
                else
                {
                    ch2DeltaV.Background = paint.getOffBrush();
                    ch2MarkerResizedWindow.Background = paint.getOffBrush();
                }
            }
            else
            {
                // With CH2 off, its controls and settings go back to the same defaults as CH1:
                // dB/div index 9, FFT window 0 and marker off, with volts/div index 6 only when
                // Menu.scope is false.
                buttonCh2Probe.Background = paint.getOffBrush();
                buttonCh2VProbe.Background = paint.getOffBrush();
                buttonCh2AProbe.Background = paint.getOffBrush();
                Ch2FFtWindows.Background = paint.getOffBrush();
                ch2DeltaV.Background = paint.getOffBrush();
                ch2.Background = paint.getOffBrush();
                ch2More.Background = paint.getOffBrush();
                ch2Less.Background = paint.getOffBrush();
                ch2DeltaV.Background = paint.getOffBrush();
                ch2RangeLess.Background = paint.getOffBrush();
                ch2RangeMore.Background = paint.getOffBrush();
                ch2dBDivIndex = 9;
                if (!Menu.scope)
                {
                    Oscilloscope.ch2VDivIndex = 6;
                }
                Ch2FFtWindows.SelectedIndex = 0;
                ch2WindowsIndex = 0;
                ch2MeausreVolt = false;
                ch2.Content = "CH2 OFF";
                ch2ResizedWindow.Header = " Turn On CH2";
                ch2Range.Content = "";
                mainGrid.Children.Remove(stackPanelCh2Ref);
                ch2DbDiv.Content = "";
                ch2Frequency.Content = "";
                ch2PeakVoltageLabel.Content = "";
            }

            // The volt label stacks are refilled only in the non-normalized layout, after both
            // channels' ranges and dB/div values above have been recomputed.
            if (!SAwindowIsNormalized)
            {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
            }

            // Both average boxes are enabled at the start of each call. The sampling and peak hold
            // blocks below may disable them again, so their final state depends only on the
            // current flags.
            textBoxNumberOfAverages.IsEnabled = true;
            textBoxNumberOfAveragesResizedWindow.IsEnabled = true;

            // Regular sampling fixes the average count at 1 and locks both boxes.
            if (SAsampling)
            {
                textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                textBoxNumberOfAverages.IsEnabled = false;
                buttonRegularSampling.Background = paint.getOnBrush();
                buttonRegularSamplingResizedWindow.Background = paint.getOnBrush();
                textBoxNumberOfAverages.Text = "1";
                textBoxNumberOfAveragesResizedWindow.Text = "1";
            }
            else
            {
                buttonRegularSampling.Background = paint.getOffBrush();
                buttonRegularSamplingResizedWindow.Background = paint.getOffBrush();
                // In forever mode the count box shows "infinity" instead of numberOfSamples.
                if (!SAhistographForever)
                {
                    textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                    textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                }
                else
                {
                    textBoxNumberOfAverages.Text = "infinity";
                    textBoxNumberOfAveragesResizedWindow.Text = "infinity";
                }
            }
            // History mode copies numberOfSamples into the history count. When history is off,
            // SAhistographForever is cleared; it was already read above for the text box, so an
            // "infinity" text changes only on a later call.
            if (SAhistory)
            {
                HistoryResizedWindow.Background = paint.getOnBrush();
                buttonHistory.Background = paint.getOnBrush();
                numberOfSignalsInSAhistoryMode = numberOfSamples;
            }
            else
            {
                HistoryResizedWindow.Background = paint.getOffBrush();
                buttonHistory.Background = paint.getOffBrush();
                SAhistographForever = false;
            }
            // Averaging takes its count from numberOfSamples.
            if (SAaverage)
            {
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOnBrush();
                SAnumberOfAverages = numberOfSamples;
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOnBrush();
                SAnumberOfAverages = numberOfSamples;
            }
            else
            {
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOffBrush();
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();
            }
            // Peak hold runs after the sampling block, so it blanks and disables the boxes even if
            // regular sampling set them to 1. It also copies numberOfSamples into the history
            // count.
            if (peakHold)
            {
                textBoxNumberOfAveragesResizedWindow.Text = "";
                textBoxNumberOfAverages.Text = "";
                textBoxNumberOfAverages.IsEnabled = false;
                textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                buttonPeakHoldResizedWindow.Background = paint.getOnBrush();
                buttonPeakHold.Background = paint.getOnBrush();
                numberOfSignalsInSAhistoryMode = numberOfSamples;
            }
            else
            {
                buttonPeakHoldResizedWindow.Background = paint.getOffBrush();
                buttonPeakHold.Background = paint.getOffBrush();
            }
            // The return value is discarded. The call is made for getN's side effect of resetting
            // a negative chNIndex to 0 before later code indexes with it.
            getN();  // set N

            // Hardware gain data is fetched for a channel only when that channel's volts/div index
            // or on/off state differs from the last call.
            if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch1On != Oscilloscope.previousCh1On))
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
            }
            if ((Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex) || (Oscilloscope.ch2On != Oscilloscope.previousCh2On))
            {
                Oscilloscope.getCh2USBdataForTheGainSettings();
            }
            // A change in any of the eight tracked settings triggers one changeGainsAndCalibrate
            // call and raises SARangeHasBeenChanged. The settings are the volts/div index, on
            // state, probe factor and probe type, for each channel.
            if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) || (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex) || (Oscilloscope.ch1On != Oscilloscope.previousCh1On) || (Oscilloscope.ch2On != Oscilloscope.previousCh2On) || (Oscilloscope.ch1ProbeSetting != Oscilloscope.previousCh1ProbeSetting) || (Oscilloscope.ch2ProbeSetting != Oscilloscope.previousCh2ProbeSetting) || (Oscilloscope.ch1VoltageProbe != Oscilloscope.previousCh1VoltageProbe) || (Oscilloscope.ch2VoltageProbe != Oscilloscope.previousCh2VoltageProbe))
            {
                Oscilloscope.changeGainsAndCalibrate();
                SARangeHasBeenChanged = true;
            }
            // The previous-value fields are updated only after all three comparisons. Copying them
            // earlier would make every comparison equal and skip the gain updates; the next call
            // then compares against the state applied now.
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            Oscilloscope.previousCh1On = Oscilloscope.ch1On;
            Oscilloscope.previousCh2On = Oscilloscope.ch2On;
            Oscilloscope.previousCh1ProbeSetting = Oscilloscope.ch1ProbeSetting;
            Oscilloscope.previousCh2ProbeSetting = Oscilloscope.ch2ProbeSetting;
            Oscilloscope.previousCh1VoltageProbe = Oscilloscope.ch1VoltageProbe;
            Oscilloscope.previousCh2VoltageProbe = Oscilloscope.ch2VoltageProbe;

            // The frequency axis is built only when at least one channel is on. Otherwise, the
            // frequency controls are greyed and their fields are cleared in the else branch.
            if (Oscilloscope.ch1On || Oscilloscope.ch2On)
            {
                buttonZoomOut.Background = paint.getBrush();
                buttonZoomIn.Background = paint.getBrush();
                buttonZoomInResizedWindow.Background = paint.getBrush();
                buttonZoomOutResizedWindow.Background = paint.getBrush();
                buttonFFTResLess.Background = paint.getBrush();
                buttonFFTResMore.Background = paint.getBrush();
                textBoxCenterFrequency.IsEnabled = true;
                TextBoxSpanFrequency.IsEnabled = true;
                string span_unit = " Hz";
                string startF_unit = " Hz";
                string div_unit = " Hz/Div";
                string cf_unit = " (Hz)";
                string span_avail_unit = " (Hz)";
                string bw_unit = " (Hz)";
                // The per-division value is span/10, expressed in MHz, KHz or Hz. A span of
                // 20,000,000 Hz gives 20e6/1e7 = 2.00 MHz/Div, and 50,000 Hz gives 5.00 KHz/Div.
                // MHz is used only above a 10 MHz span, so a 5 MHz span shows 500.00 KHz/Div.
                if (span > 10000000.0)
                {
                    div_unit = " MHz/Div";
                    labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10000000.0)) + div_unit;
                }
                else
                    if (span > 10000.0)
                {
                    div_unit = " KHz/Div";
                    labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10000.0)) + div_unit;
                }
                else
                {
                    div_unit = "Hz/Div";
                    labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10.0)) + div_unit;
                }

                // The span text box uses its own scale, switching at 1 MHz and 1 kHz rather than
                // the per-division thresholds. The chosen factor is kept in spanFrequencyFactor
                // and used below to format the box's value.
                if (span > (1000 * 1000)) // MHz
                {
                    span_avail_unit = " (MHz)";
                    spanFrequencyFactor = 1000000;
                }
                else
                    if (span > 1000) // KHz
                {
                    span_avail_unit = " (KHz)";
                    spanFrequencyFactor = 1000;
                }
                else
                {
                    span_avail_unit = " (Hz)";
                    spanFrequencyFactor = 1;
                }
                labelSpan.Content = "Span" + span_avail_unit;
                labelSpanResizedWindow.Content = "Span" + span_avail_unit;

                // The center frequency gets the same MHz/kHz/Hz scale choice, stored in
                // centerFrequencyfactor.
                if (centerFrequency > (1000 * 1000)) // MHz
                {
                    cf_unit = " (MHz)";
                    centerFrequencyfactor = 1000000;
                }
                else
                    if (centerFrequency > 1000) // KHz
                {
                    cf_unit = " (KHz)";
                    centerFrequencyfactor = 1000;
                }
                else
                {
                    cf_unit = " (Hz)";
                    centerFrequencyfactor = 1;
                }
                labelCenter.Content = "Center" + cf_unit;
                labelCenterResizedWindow.Content = "Center" + cf_unit;

                // These start and stop labels use centerFrequency and span as they stand on entry
                // and are not clamped at 0. getStartAndStopFrequency, called further down,
                // recomputes both and clamps start.
                startFrequency = centerFrequency - span / 2;
                if (startFrequency > (1000.0 * 1000.0))
                {
                    startF_unit = " MHz";
                    labelStartFreq.Content = string.Format("{0:0.00}", (startFrequency / 1000000.0)) + startF_unit;
                }
                else
                    if (startFrequency > 1000.0)
                {
                    startF_unit = " KHz";
                    labelStartFreq.Content = string.Format("{0:0.00}", (startFrequency / 1000.0)) + startF_unit;
                }
                else
                {
                    startF_unit = " Hz";
                    labelStartFreq.Content = string.Format("{0:0.00}", startFrequency) + startF_unit;
                }
                stopFrequency = startFrequency + span;
                if (stopFrequency > (1000.0 * 1000.0))
                {
                    span_unit = " MHz";
                    labelStopFreq.Content = string.Format("{0:0.00}", ((stopFrequency) / 1000000.0)) + span_unit;
                }
                else
                    if (stopFrequency > 1000.0)
                {
                    span_unit = " KHz";
                    labelStopFreq.Content = string.Format("{0:0.00}", ((stopFrequency) / 1000.0)) + span_unit;
                }
                else
                {
                    span_unit = " Hz";
                    labelStopFreq.Content = string.Format("{0:0.00}", ((stopFrequency))) + span_unit;
                }


                // RBW is the sample rate 2*Nyquist divided by 2^chNIndex and by 1024. For example,
                // a Nyquist of 50,000,000 and chNIndex 0 give 1e8/1024 ≈ 97,656 Hz, shown as 97.66
                // KHz. Each step of chNIndex halves it.
                double res = (2.0 * SignalGenerator.Nyquist) / Math.Pow(2.0, chNIndex) / 1024.0;
                int rBWfactor = 1;  // Hz
                if (res > 1000000.0)
                {
                    bw_unit = " MHz";
                    rBWfactor = 1000000;
                }
                else
                    if (res > 1000.0)
                {
                    bw_unit = " KHz";
                    rBWfactor = 1000;
                }
                else
                {
                    bw_unit = "Hz";
                    rBWfactor = 1;
                }
                // The boxes show the value in the unit chosen above; a center of 2,500,000 Hz with
                // factor 1,000,000 shows as 2.50.
                textBoxCenterFrequency.Text = string.Format("{0:0.00}", (centerFrequency / centerFrequencyfactor));
                textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                TextBoxSpanFrequency.Text = string.Format("{0:0.00}", (span / spanFrequencyFactor));
                TextBoxSpanResizedWindow.Text = TextBoxSpanFrequency.Text;

                // The marker buttons of both layouts follow measureFreq.
                if (measureFreq)
                {
                    buttonMeasureFreq.Background = paint.getOnBrush();
                    buttonMarkerResizedWindow.Background = paint.getOnBrush();                    
                }
                else
                {
                    buttonMeasureFreq.Background = paint.getOffBrush();
                    buttonMarkerResizedWindow.Background = paint.getOffBrush();
                }

                LabelFFTResolution.Content = "  RBW " + string.Format("{0:0.00}", (res / rBWfactor)) + bw_unit;
                LabelFFTResolutionResizedWindow.Content = "  RBW " + string.Format("{0:0.00}", (res / rBWfactor)) + bw_unit;

                // getStartAndStopFrequency runs after the labels above and may change
                // centerFrequency and span. fillTheFreqLabels is called after it, in the
                // non-normalized layout only.
                getStartAndStopFrequency();
                if (!SAwindowIsNormalized)
                {
                    fillTheFreqLabels();
                }
            }
            else
            {
                // With both channels off, the freeze button is forced back to its Pause look while
                // SAstop itself is left unchanged. chNIndex, chNIndexMin and measureFreq are reset
                // to their starting values.
                buttonZoomOut.Background = paint.getOffBrush();
                buttonZoomIn.Background = paint.getOffBrush();
                buttonZoomInResizedWindow.Background = paint.getOffBrush();
                buttonZoomOutResizedWindow.Background = paint.getOffBrush();
                buttonFFTResLess.Background = paint.getOffBrush();
                buttonFFTResMore.Background = paint.getOffBrush();
                buttonRegularSampling.Background = paint.getOffBrush();
                buttonHistory.Background = paint.getOffBrush();
                SAhistographForever = false;
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();

                freeze.Background = paint.getUtilityBrush();
                freeze.Content = "Pause";
                textBoxCenterFrequency.Text = "";
                textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                TextBoxSpanFrequency.Text = "";
                TextBoxSpanResizedWindow.Text = TextBoxSpanFrequency.Text;
                textBoxCenterFrequency.IsEnabled = false;
                TextBoxSpanFrequency.IsEnabled = false;
                labelStartFreq.Content = "";
                labelStopFreq.Content = "";
                labelFeqDiv.Content = "";
                buttonMeasureFreq.Background = paint.getOffBrush();
                chNIndex = 0;
                chNIndexMin = 0;
                measureFreq = false;
            }
        }
        /// <summary>
        /// Sets centerFrequency, startFrequency, stopFrequency and the integer FFT bin range
        /// start..stop. With lowestSpanPossible the view covers 0 to bandwidthFrequency. Otherwise
        /// the center comes from getCenterFrequency on the truncated centFreq and the current span
        /// is kept.
        /// </summary>
        private void getStartAndStopFrequency()
        {
            if (lowestSpanPossible)
            {
                centerFrequency = bandwidthFrequency / 2.0;
                span = bandwidthFrequency;
            }
            else
            {
                centerFrequency = getCenterFrequency((int)centFreq);
            }
            startFrequency = centerFrequency - span / 2.0;
            // Start is clamped at 0 but stop is not moved, so close to 0 Hz the covered range is
            // narrower than span.
            if (startFrequency < 0)
            {
                startFrequency = 0;
            }
            stopFrequency = centerFrequency + span / 2.0;

            // The bin width in Hz is 2*Nyquist / (N*numData). start and stop are truncated bin
            // indices, and the frequencies are then snapped down to those bins. For example, with
            // fres 100 Hz a start of 1,250 Hz becomes bin 12, which is 1,200 Hz.
            double fres = 2.0 * SignalGenerator.Nyquist / ((getN() * SignalGenerator.numData));
            start = (int)(startFrequency / fres);
            stop = (int)(stopFrequency / fres);
            startFrequency = start * fres;
            stopFrequency = stop * fres;
            labelNyquist.Content = Convert.ToString(SignalGenerator.Nyquist);
            labelNyquistResizedWindow.Content = "BW= " + Convert.ToString(SignalGenerator.Nyquist) + " Hz";
        }

        /// <summary>
        /// Returns the NVals entry for chNIndex. A negative index is reset to 0 in the shared
        /// static field itself, so the correction persists for every later caller.
        /// </summary>
        public static int getN()
        {
            if (chNIndex < 0)
            {
                chNIndex = 0;
            }
            return NVals[chNIndex];
        }
        /// <summary>
        /// The click is ignored while stopped or while the scope or arbitrary generator is
        /// calibrating. It steps the CH1 dB/div index up by one; if that passes the table end, it
        /// steps back and leaves the last entry without raising change flags. With 12 entries, 10
        /// -&gt; 11 raises the flags, while 11 -&gt; 12 -&gt; 11 does not. Either way the marker is
        /// turned off and the window is rebuilt.
        /// </summary>
        private void ch1More_Click(object sender, RoutedEventArgs e)
        {
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch1dBDivIndex++;
                if (ch1dBDivIndex < DbDivVals.Length)
                {
                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                if (ch1dBDivIndex == DbDivVals.Length)
                {
                    ch1dBDivIndex--;
                }
                ch1MeausreVolt = false;
                getSetUp();
            }
        }
        /// <summary>
        /// Steps the CH1 dB/div index down, raising the change flags only when the new index is
        /// above 0. From 0 the index goes to -1 and is clamped back to 0 without flags; the marker
        /// is then cleared and getSetUp rebuilds the window.
        /// </summary>
        private void ch1Less_Click(object sender, RoutedEventArgs e)
        {
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch1dBDivIndex--;
                if (ch1dBDivIndex > 0)
                {
                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                if (ch1dBDivIndex < 0)
                {
                    ch1dBDivIndex = 0;
                }
                ch1MeausreVolt = false;
                getSetUp();
            }
        }
        /// <summary>
        /// The CH2 version of ch1More_Click, with the same guard, bounds and flags applied to
        /// ch2dBDivIndex and the CH2 change flags.
        /// </summary>
        private void ch2More_Click(object sender, RoutedEventArgs e)
        {
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch2dBDivIndex++;
                if (ch2dBDivIndex < DbDivVals.Length)
                {
                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }
                if (ch2dBDivIndex == DbDivVals.Length)
                {
                    ch2dBDivIndex--;
                }
                ch2MeausreVolt = false;
                getSetUp();
            }
        }
    }
}
