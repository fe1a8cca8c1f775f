/*
 * Rebuilds the spectrum analyzer's on-screen state from shared settings and handles the
 * per-channel dB/Div buttons. getSetUp reads the run/stop, probe, channel on/off, display-unit and
 * sampling flags, many of them static fields on Oscilloscope. From them it paints buttons, writes
 * range, reference and frequency labels, and stores derived values such as rangeCh1, ch1F0Unit and
 * the start and stop bins for the rest of the window to use. It compares channel settings against
 * a previous-value snapshot kept on Oscilloscope and requests new gains and calibration only when
 * something changed. getStartAndStopFrequency and getN supply the frequency window and FFT length,
 * and each click handler adjusts an index and then calls getSetUp to redraw.
 */
using System;
using AaControls;
using System.Windows;
using System.Windows.Controls;


using BelriDor;
using Microsoft.Win32;


namespace DorviVan
{   /// <summary>
    /// Interaction logic for SpectrumAnalyzer.xaml
    /// </summary>
    public partial class SpectrumAnalyzer : Window // FFT
    {  
        //==========================================================================================================
        public void getSetUp()
        {
            // Refreshes every control from current state, so it is called after any setting
            // changes (the click handlers below call it last). The order of the blocks matters:
            // the peak-hold block runs after the sampling block and overwrites the averages text
            // it wrote, and the previous-setting snapshot is only updated after it has been
            // compared.
            probeOptions.Visibility = Visibility.Visible;
            // When the window is not normalized, both volt-division label panels are taken off the
            // grid first; each channel block below puts its own panel back only if that channel is
            // on, so a channel that is off loses its labels.
            if (!SAwindowIsNormalized)
            {
                this.mainGrid.Children.Remove(this.stackPanelCh1VoltDivLabels);
                this.mainGrid.Children.Remove(this.stackPanelCh2VoltDivLabels);
            }

            if (SAstop)
            {
                freeze.Background = paint.getOnBrush();
                this.buttonStopResizedWindow.Background = paint.getBrush();
                freeze.Content = "Run";
                this.buttonStopResizedWindow.Content = "Run";
                this.labelStopResizedWindow.Content = "Stopped";
            }
            else
            {
                freeze.Background = paint.getUtilityBrush();
                this.buttonStopResizedWindow.Background = paint.getOnBrush();
                freeze.Content = "Pause";
                this.buttonStopResizedWindow.Content = "Stop";
                this.labelStopResizedWindow.Content = "Running";
            }

            this.labelCh1ProbeSetting.Content = Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
            this.labelCh2ProbeSetting.Content = Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";

            probeSettingResizedWindowCh1.Header = " Probe " + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X   >>>";
            probeSettingResizedWindowCh2.Header = " Probe " + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X   >>>";

            if (Oscilloscope.ch1On)
            {
                if (!SAwindowIsNormalized)
                {
                    // Removing before adding means Add never sees an element that is already a
                    // child of the grid, which WPF rejects with an exception; it also moves the
                    // panel to the end of the children collection.
                    this.mainGrid.Children.Remove(this.stackPanelCh1VoltDivLabels);
                    this.mainGrid.Children.Add(this.stackPanelCh1VoltDivLabels);
                }

                // With CH1 on and CH2 off, the CH2 offset is shifted once by its calibration
                // amount plus 600. The flag stops the shift from being repeated on every refresh
                // until CH2 is turned on again, which clears it in the CH2 block.
                if (!Oscilloscope.ch2On && !Oscilloscope.ch2IsTurnedOffAndOffset)
                {
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain4CalAdjustmentAmount + 600);
                    Oscilloscope.ch2IsTurnedOffAndOffset = true;
                }
                // CH1 is on, so its own offset-while-off flag is cleared; the CH2 block reads this
                // flag to decide whether CH1 still needs its one-time offset.
                Oscilloscope.ch1IsTurnedOffAndOffset = false;

                if(Oscilloscope.ch1VoltageProbe)
                {
                    this.buttonCh1VProbe.Background = paint.getOnBrush();
                    this.buttonCh1AProbe.Background = paint.getOffBrush();
                    this.VProbeResizedWindowCh1.Header = "√ Voltage Probe";
                    this.IProbeResizedWindowCh1.Header = "  Current Probe";
                }
                else
                {
                    this.buttonCh1VProbe.Background = paint.getOffBrush();
                    this.buttonCh1AProbe.Background = paint.getOnBrush();
                    this.VProbeResizedWindowCh1.Header = "  Voltage Probe";
                    this.IProbeResizedWindowCh1.Header = "√ Current Probe";
                }

                this.buttonCh1Probe.Background = paint.getBrush();

                this.mainGrid.Children.Remove(this.stackPanelCh1Ref);
                this.mainGrid.Children.Add(this.stackPanelCh1Ref);

                this.ch1.Background = paint.getOnBrush();
                this.ch1More.Background = paint.getBrush();
                this.ch1Less.Background = paint.getBrush();
                this.ch1RangeLess.Background = paint.getBrush();
                this.ch1RangeMore.Background = paint.getBrush();
                this.Ch1FFtWindows.Background = paint.getBrush();
                this.ch1.Content = " CH1 ON";
                this.ch1ResizedWindow.Header = " Turn Off CH1";

                // Remembers which FFT window the combo box currently selects so the processing
                // code can pick it up without touching the control.
                this.ch1WindowsIndex = this.Ch1FFtWindows.SelectedIndex;
                // The base range in dBV comes from the volt-division index, then the probe
                // attenuation is folded in as 20·log10(probe/10). With a 10X probe the correction
                // is 0 dB, with 1X it is −20 dB, and with 100X it is +20 dB.
                this.ch1dBVRange = dBVvals[Oscilloscope.ch1VDivIndex];

                double temp_dB = 20 * Math.Log10(Oscilloscope.ch1ProbeSetting / 10.0);
                ch1dBVRange += temp_dB;

                // The base unit letter is V for a voltage probe and A for a current probe; it is
                // reused in the dB, dBu and RMS tags below.
                string temp_tag = "V";
                if (!Oscilloscope.ch1VoltageProbe) { temp_tag = "A"; }

                ch1dBDiv = DbDivVals[ch1dBDivIndex];
                
                string tag = " dB" + temp_tag;     // just a standard dB

                rangeCh1 = ch1dBVRange;

                // The unit blocks are independent ifs, not else-ifs, so if more than one unit flag
                // were true the last matching block would decide both the value and the tag. Each
                // conversion starts again from ch1dBVRange; dBu adds 2.21 dB, dBuV adds 120 dB and
                // dBuW adds 43.01 dB.
                if (dBuTrue)    // conversion from dBV to dBu
                {
                    rangeCh1 = ch1dBVRange + 2.21;
                    tag = " dBu";
                }
                if (dBuVTrue)   // conversion from dBV to dBuV
                {
                    rangeCh1 = ch1dBVRange + 120;
                    tag = " dBu" + temp_tag;

                }
                if (dBuWTrue)   // conversion from dBV to dBuW
                {
                    rangeCh1 = ch1dBVRange + 43.01;
                    tag = " dBuW";
                }
                // Converts dB to a linear RMS amplitude as 10^(dB/20); for example, −20 dBV gives
                // 0.1 and 0 dBV gives 1.
                if (VRMSTrue)   // conversion from dBV to V RMS
                {
                    tag = " " + temp_tag + " RMS";
                    rangeCh1 = Math.Pow(10, ch1dBVRange / 20);
                }
                if (dBm50True)  // conversion from dBV to dBm/50Ω
                {

                    // Adds 30 − 10·log10(50) ≈ +13.01 dB, then rounds to a whole number. A
                    // fraction above 0.5 rounds up and anything else is cut by the int cast, which
                    // truncates toward zero. For example, −7 dBV gives 6.01 and then 6, while 7.6
                    // gives 8.
                    rangeCh1 = ch1dBVRange + 30 - 10 * Math.Log10(50);

                    if ((rangeCh1 - (int)rangeCh1) > 0.5)
                    {
                        rangeCh1 = 1 + (int)rangeCh1;
                    }
                    else
                    {
                        rangeCh1 = (int)rangeCh1;
                    }

                    tag = " dBm/ 50";
                }
                if (dBm600True)  // conversion from dBV to dBm/600Ω
                {
                    // Adds 30 − 10·log10(600) ≈ +2.22 dB; unlike the 50 Ω case, this value is not
                    // rounded.
                    rangeCh1 = ch1dBVRange + 30 - 10 * Math.Log10(600);
                    tag = " dBm/ 600";
                }

                ch1Range.Content = " " + string.Format("{0:0.00}", rangeCh1) + tag;

                // The dBm tags are the longest, so the range label uses a smaller font for them
                // (12 for 50 Ω, 11 for 600 Ω) and 15 otherwise.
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
                ch1Ref.Content = "Ch1 Ref Level = " + string.Format("{0:0.00}", rangeCh1) + tag;

                // RMS values below 1 are rewritten in milli-units. For example, 0.25 V RMS becomes
                // "250.00mV". The tag then loses its leading space and the " RMS" suffix, and that
                // shorter tag is what ch1F0Unit receives.
                if (VRMSTrue && rangeCh1 < 1)
                {
                    tag = "m" + temp_tag;
                    ch1Range.Content = " " + string.Format("{0:0.00}", rangeCh1 * 1000) + tag;
                    ch1Ref.Content = "Ch1 Ref Level = " + string.Format("{0:0.00}", rangeCh1 * 1000) + tag;
                }
                // ch1F0Unit keeps the unit string matching the displayed range, so other readouts
                // can label values in the same unit.
                ch1F0Unit = tag ?? "";

                ch1DbDiv.Content = " " + Convert.ToString(ch1dBDiv) + " dB/Div";
                this.ch1_volt_divResizedWindow.Content = Convert.ToString(ch1dBDiv) + " dB/Div";

                // The marker buttons follow the voltage-measure flag; the dB/Div click handlers
                // clear that flag before calling this method, so changing the scale always shows
                // the marker as off.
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
                // The channel-off branch greys every CH1 control and puts its settings back to
                // defaults: dB/Div index 9, FFT window 0, marker off, and volt-division index 6
                // unless Menu.scope is set. It also blanks the range, dB/Div, frequency and peak
                // labels and removes the reference panel.
                this.buttonCh1Probe.Background = paint.getOffBrush();
                this.buttonCh1VProbe.Background = paint.getOffBrush();
                this.buttonCh1AProbe.Background = paint.getOffBrush();
                this.Ch1FFtWindows.Background = paint.getOffBrush();
                ch1DeltaV.Background = paint.getOffBrush();
                this.ch1.Background = paint.getOffBrush();
                this.ch1More.Background = paint.getOffBrush();
                this.ch1Less.Background = paint.getOffBrush();
                ch1DeltaV.Background = paint.getOffBrush();
                this.ch1RangeLess.Background = paint.getOffBrush();
                this.ch1RangeMore.Background = paint.getOffBrush();
                ch1dBDivIndex = 9;
                if (!Menu.scope) { Oscilloscope.ch1VDivIndex = 6; }
                this.Ch1FFtWindows.SelectedIndex = 0;
                ch1WindowsIndex = 0;
                ch1MeausreVolt = false;
                this.ch1.Content = " CH1 OFF";
                this.ch1ResizedWindow.Header = " Turn On CH1";
                this.ch1Range.Content = "";
                this.mainGrid.Children.Remove(this.stackPanelCh1Ref);
                this.ch1DbDiv.Content = "";
                this.ch1Frequency.Content = "";
                this.ch1PeakVoltageLabel.Content = "";

            }

            if (Oscilloscope.ch2On)
            {
                // Same steps as for CH1, with the channel roles swapped: the CH2 reference panel
                // is re-added, and its volt-division panel is re-added only when the window is not
                // normalized.
                this.mainGrid.Children.Remove(this.stackPanelCh2Ref);
                this.mainGrid.Children.Add(this.stackPanelCh2Ref);
                if (!SAwindowIsNormalized)
                {
                    this.mainGrid.Children.Remove(this.stackPanelCh2VoltDivLabels);
                    this.mainGrid.Children.Add(this.stackPanelCh2VoltDivLabels);
                }

                // Mirror of the CH1 case: with CH2 on and CH1 off, the CH1 offset is shifted once
                // and the flag prevents repeating it until CH1 comes back on.
                if (!Oscilloscope.ch1On && !Oscilloscope.ch1IsTurnedOffAndOffset)
                {
                    calibrate.adjustCh1Offset(Oscilloscope.ch1Gain4CalAdjustmentAmount + 600);
                    Oscilloscope.ch1IsTurnedOffAndOffset = true;
                }
                Oscilloscope.ch2IsTurnedOffAndOffset = false;

                if (Oscilloscope.ch2VoltageProbe)
                {
                    this.buttonCh2VProbe.Background = paint.getOnBrush();
                    this.buttonCh2AProbe.Background = paint.getOffBrush();
                    this.VProbeResizedWindowCh2.Header = "√ Voltage Probe";
                    this.IProbeResizedWindowCh2.Header = "  Current Probe";
                }
                else
                {
                    this.buttonCh2VProbe.Background = paint.getOffBrush();
                    this.buttonCh2AProbe.Background = paint.getOnBrush();
                    this.VProbeResizedWindowCh2.Header = " Voltage Probe";
                    this.IProbeResizedWindowCh2.Header = "√ Current Probe";
                }

                this.ch2.Content = "CH2 ON";
                this.ch2ResizedWindow.Header = " Turn Off CH2";
                this.ch2.Background = paint.getOnBrush();
                this.buttonCh2.Background = paint.getOnBrush();
                this.buttonCh2Probe.Background = paint.getBrush();
                this.mainGrid.Children.Remove(this.stackPanelCh2Ref);
                this.mainGrid.Children.Add(this.stackPanelCh2Ref);

                this.ch2.Background = paint.getOnBrush();
                this.ch2More.Background = paint.getBrush();
                this.ch2Less.Background = paint.getBrush();
                this.ch2RangeLess.Background = paint.getBrush();
                this.ch2RangeMore.Background = paint.getBrush();
                this.Ch2FFtWindows.Background = paint.getBrush();
                this.ch2.Content = "CH2 ON";
                this.ch2ResizedWindow.Header = " Turn Off CH2";

                this.ch2WindowsIndex = this.Ch2FFtWindows.SelectedIndex;

                // Same range derivation as CH1: dBV from the volt-division table plus
                // 20·log10(probe/10), then the dB/Div value from its own index.
                this.ch2dBVRange = dBVvals[Oscilloscope.ch2VDivIndex];
                double temp_dB = 20 * Math.Log10(Oscilloscope.ch2ProbeSetting / 10.0);
                ch2dBVRange += temp_dB;
                ch2dBDiv = DbDivVals[ch2dBDivIndex];

                string temp_tag = "V";
                if (!Oscilloscope.ch2VoltageProbe) { temp_tag = "A"; }

                string tag = " dB" + temp_tag;     // just a standard dB

                rangeCh2 = ch2dBVRange;

                // The same unit conversions as CH1 are applied. Because these are separate ifs,
                // the last true flag decides the final value and tag.
                if (dBuTrue)    // conversion from dBV to dBu
                {

                    rangeCh2 = ch2dBVRange + 2.21;
                    tag = " dBu";
                }
                if (dBuVTrue)   // conversion from dBV to dBuV
                {

                    rangeCh2 = ch2dBVRange + 120;
                    tag = " dBu" + temp_tag;
                }
                if (dBuWTrue)   // conversion from dBV to dBuW
                {

                    rangeCh2 = ch2dBVRange + 43.01;
                    tag = " dBuW";
                }
                if (VRMSTrue)   // conversion from dBV to V RMS
                {
                    tag = " " + temp_tag + " RMS";
                    rangeCh2 = Math.Pow(10, ch2dBVRange / 20);
                }
                if (dBm50True)  // conversion from dBV to dBm/50Ω
                {

                    // Same rounding as CH1: +13.01 dB, then a fraction above 0.5 rounds up and
                    // anything else is truncated toward zero by the int cast.
                    rangeCh2 = ch2dBVRange + 30 - 10 * Math.Log10(50);

                    if ((rangeCh2 - (int)rangeCh2) > 0.5)
                    {
                        rangeCh2 = 1 + (int)rangeCh2;
                    }
                    else
                    {
                        rangeCh2 = (int)rangeCh2;
                    }
                    tag = " dBm/50";
                }
                if (dBm600True)  // conversion from dBV to dBm/600Ω
                {

                    rangeCh2 = ch2dBVRange + 30 - 10 * Math.Log10(600);
                    tag = " dBm/600";
                }

                this.ch2Range.Content = " " + string.Format("{0:0.00}", rangeCh2) + tag;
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
                ch2Ref.Content = "Ch2 Ref Level = " + string.Format("{0:0.00}", rangeCh2) + tag;
                // Below 1 V RMS the CH2 range and reference are shown ×1000 with an "m" prefix,
                // and ch2F0Unit receives that prefixed tag.
                if (VRMSTrue && rangeCh2 < 1)
                {
                    tag = "m" + temp_tag;
                    ch2Range.Content = " " + string.Format("{0:0.00}", rangeCh2 * 1000) + tag;
                    ch2Ref.Content = "Ch2 Ref Level = " + string.Format("{0:0.00}", rangeCh2 * 1000) + tag;
                }

                ch2F0Unit = tag ?? "";

                ch2DbDiv.Content = " " + Convert.ToString(ch2dBDiv) + " dB/Div";
                this.ch2_volt_divResizedWindow.Content = Convert.ToString(ch2dBDiv) + " dB/Div";

                if (ch2MeausreVolt)
                {
                    this.ch2DeltaV.Background = paint.getOnBrush();
                    ch2MarkerResizedWindow.Background = paint.getOnBrush();
                }
                else
                {
                    this.ch2DeltaV.Background = paint.getOffBrush();
                    ch2MarkerResizedWindow.Background = paint.getOffBrush();
                }
                
            }
            else
            {
                // The CH2 off branch mirrors CH1: controls are greyed, the dB/Div index resets to
                // 9, the volt-division index resets to 6 unless Menu.scope is set, window and
                // marker are reset, and the labels are cleared.
                buttonCh2Probe.Background = paint.getOffBrush();
                this.buttonCh2VProbe.Background = paint.getOffBrush();
                this.buttonCh2AProbe.Background = paint.getOffBrush();
                this.Ch2FFtWindows.Background = paint.getOffBrush();
                ch2DeltaV.Background = paint.getOffBrush();
                this.ch2.Background = paint.getOffBrush();
                this.ch2More.Background = paint.getOffBrush();
                this.ch2Less.Background = paint.getOffBrush();
                this.ch2DeltaV.Background = paint.getOffBrush();
                this.ch2RangeLess.Background = paint.getOffBrush();
                this.ch2RangeMore.Background = paint.getOffBrush();
                ch2dBDivIndex = 9;
                if (!Menu.scope) { Oscilloscope.ch2VDivIndex = 6; }
                this.Ch2FFtWindows.SelectedIndex = 0;
                ch2WindowsIndex = 0;
                ch2MeausreVolt = false;
                this.ch2.Content = "CH2 OFF";
                this.ch2ResizedWindow.Header = " Turn On CH2";
                this.ch2Range.Content = "";
                this.mainGrid.Children.Remove(this.stackPanelCh2Ref);
                this.ch2DbDiv.Content = "";
                this.ch2Frequency.Content = "";
                this.ch2PeakVoltageLabel.Content = "";

            }

            // The volt-division labels are only regenerated when the window is not normalized,
            // which matches the panels having been re-added above only in that state.
            if (!SAwindowIsNormalized)
            {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
            }    

            // Both averages boxes start enabled, and the blocks below may disable them again. In
            // regular sampling they are locked at "1". Otherwise they show numberOfSamples, or
            // "infinity" when the histograph runs forever.
            textBoxNumberOfAverages.IsEnabled = true;
            this.textBoxNumberOfAveragesResizedWindow.IsEnabled = true;
            if (SAsampling)
            {
                this.textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                this.textBoxNumberOfAverages.IsEnabled = false;
                this.buttonRegularSampling.Background = paint.getOnBrush();
                this.buttonRegularSamplingResizedWindow.Background = paint.getOnBrush();
                this.textBoxNumberOfAverages.Text = "1";
                this.textBoxNumberOfAveragesResizedWindow.Text = "1";
            }
            else
            {
                this.buttonRegularSampling.Background = paint.getOffBrush();
                this.buttonRegularSamplingResizedWindow.Background = paint.getOffBrush();

                if (!SAhistographForever)
                {
                    this.textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                    this.textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                }
                else
                {
                    this.textBoxNumberOfAverages.Text = "infinity";
                    this.textBoxNumberOfAveragesResizedWindow.Text = "infinity";
                }
            }

            // History mode takes its signal count from numberOfSamples. Turning history off also
            // clears the run-forever flag, so a later refresh shows a number again instead of
            // "infinity".
            if (SAhistory)
            {

                this.HistoryResizedWindow.Background = paint.getOnBrush();
                this.buttonHistory.Background = paint.getOnBrush();
                numberOfSignalsInSAhistoryMode = numberOfSamples;
            }
            else
            {
                this.HistoryResizedWindow.Background = paint.getOffBrush();
                this.buttonHistory.Background = paint.getOffBrush();
                SAhistographForever = false;
            }

            // Averaging mode copies numberOfSamples into SAnumberOfAverages, which holds the
            // display average count.
            if (SAaverage)
            {
                this.buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOnBrush();
                this.SAnumberOfAverages = numberOfSamples;
                this.buttonChangeTheNumberOfDisplayAverages.Background = paint.getOnBrush();
                this.SAnumberOfAverages = numberOfSamples;
            }
            else
            {
                this.buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOffBrush();
                this.buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();
            }

            // Peak hold runs after the sampling block and overrides it: both averages boxes are
            // blanked and disabled whatever text was written above, and the history signal count
            // is set from numberOfSamples.
            if (peakHold)
            {
                this.textBoxNumberOfAveragesResizedWindow.Text = "";
                this.textBoxNumberOfAverages.Text = "";
                this.textBoxNumberOfAverages.IsEnabled = false;
                this.textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                this.buttonPeakHoldResizedWindow.Background = paint.getOnBrush();
                this.buttonPeakHold.Background = paint.getOnBrush();
                numberOfSignalsInSAhistoryMode = numberOfSamples;
            }
            else
            {
                this.buttonPeakHoldResizedWindow.Background = paint.getOffBrush();
                this.buttonPeakHold.Background = paint.getOffBrush();
            }

            // Called for its side effect: getN clamps a negative chNIndex to 0. The returned
            // length is not used here.
            getN();
            
            // Gain data for a channel is fetched only when its volt-division index or on/off state
            // differs from the last snapshot, so repeated refreshes with unchanged settings do not
            // touch the hardware path.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch1On != Oscilloscope.previousCh1On)
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
            }
            if (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex || Oscilloscope.ch2On != Oscilloscope.previousCh2On)
            {
                Oscilloscope.getCh2USBdataForTheGainSettings();
            }
            
            // Any change in volt division, on/off, probe factor or probe type since the last
            // refresh triggers one gain change and calibration, and marks the range as changed for
            // the analyzer code that reads SARangeHasBeenChanged.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex 
                    || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex 
                    || Oscilloscope.ch1On != Oscilloscope.previousCh1On 
                    || Oscilloscope.ch2On != Oscilloscope.previousCh2On 
                    || Oscilloscope.ch1ProbeSetting != Oscilloscope.previousCh1ProbeSetting
                    || Oscilloscope.ch2ProbeSetting != Oscilloscope.previousCh2ProbeSetting
                    || Oscilloscope.ch1VoltageProbe != Oscilloscope.previousCh1VoltageProbe
                    || Oscilloscope.ch2VoltageProbe != Oscilloscope.previousCh2VoltageProbe) 
            { 
                Oscilloscope.changeGainsAndCalibrate();   SARangeHasBeenChanged = true;
            }
            // The snapshot is updated only after both comparisons above. Moving these assignments
            // earlier would make every comparison equal, so gain changes and calibration would
            // never run.
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            Oscilloscope.previousCh1On = Oscilloscope.ch1On;
            Oscilloscope.previousCh2On = Oscilloscope.ch2On;
            Oscilloscope.previousCh1ProbeSetting = Oscilloscope.ch1ProbeSetting;
            Oscilloscope.previousCh2ProbeSetting = Oscilloscope.ch2ProbeSetting;
            Oscilloscope.previousCh1VoltageProbe = Oscilloscope.ch1VoltageProbe;
            Oscilloscope.previousCh2VoltageProbe = Oscilloscope.ch2VoltageProbe;

            // Frequency controls are only active when at least one channel is on; otherwise the
            // else branch greys them, clears the frequency text and labels, and resets chNIndex,
            // chNIndexMin and the frequency marker.
            if (Oscilloscope.ch1On || Oscilloscope.ch2On)
            {
                this.buttonZoomOut.Background = paint.getBrush();
                this.buttonZoomIn.Background = paint.getBrush();
                this.buttonZoomInResizedWindow.Background = paint.getBrush();
                this.buttonZoomOutResizedWindow.Background = paint.getBrush();


                this.buttonFFTResLess.Background = paint.getBrush();
                this.buttonFFTResMore.Background = paint.getBrush();

                this.textBoxCenterFrequency.IsEnabled = true;
                this.TextBoxSpanFrequency.IsEnabled = true;
                string tagStart = " Hz";
                string tagStop = " Hz";
                string tagSpan = " Hz/Div";

                string wSpan, wCent;
                string resTag;

                // The per-division label assumes ten divisions across the span. The unit is picked
                // from the span itself: 20,000,000 Hz shows "2.00 MHz/Div", 50,000 Hz shows "5.00
                // KHz/Div", and 5,000 Hz shows "500.00Hz/Div".
                if (span > 10000000)
                {
                    tagSpan = " MHz/Div";
                    labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10000000)) + tagSpan;
                }
                else if (span > (10 * 1000))
                {
                    tagSpan = " KHz/Div";
                    labelFeqDiv.Content = string.Format("{0:0.00}", (span / (10 * 1000))) + tagSpan;
                }
                else
                {
                    tagSpan = "Hz/Div";
                    labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10.0)) + tagSpan;
                }

                // Picks the unit of the span text box and the factor that converts the entry back
                // to Hz. For example, a span of 3,000,000 Hz is shown as 3.00 under "Span (MHz)"
                // with a factor of 1,000,000.
                if (span > 1000000)
                {
                    wSpan = " (MHz)";
                    spanFrequencyFactor = 1000 * 1000;
                }
                else if (span > 1000)
                {
                    wSpan = " (KHz)";
                    spanFrequencyFactor = 1000;
                }
                else
                {
                    wSpan = " (Hz)";
                    spanFrequencyFactor = 1;
                }
                labelSpan.Content = "Span" + wSpan;
                labelSpanResizedWindow.Content = "Span" + wSpan;
                // The center frequency gets its own unit and factor on the same thresholds, so the
                // two boxes may show different units; for example, center 1,500,000 Hz under MHz
                // while a span of 200,000 Hz is in KHz.
                if (centerFrequency > 1000000)
                {
                    wCent = " (MHz)";
                    centerFrequencyfactor = 1000 * 1000;
                }
                else if (centerFrequency > 1000)
                {
                    wCent = " (KHz)";
                    centerFrequencyfactor = 1000;
                }
                else
                {
                    wCent = " (Hz)";
                    centerFrequencyfactor = 1;
                }
                labelCenter.Content = "Center" + wCent;
                labelCenterResizedWindow.Content = "Center" + wCent;

                // Start and stop are half a span either side of the center. These labels are
                // written before getStartAndStopFrequency runs at the end of this block, so they
                // show the values before that method recomputes the center and snaps start and
                // stop to FFT bins.
                startFrequency = centerFrequency - span / 2;
                if (startFrequency > 1000000)
                {
                    tagStart = " MHz";
                    labelStartFreq.Content = string.Format("{0:0.00}", startFrequency / (1000.0 * 1000)) + tagStart;
                }
                else if (startFrequency > 1000)
                {
                    tagStart = " KHz";
                    labelStartFreq.Content = string.Format("{0:0.00}", startFrequency / 1000.0) + tagStart;
                }
                else
                {
                    tagStart = " Hz";
                    labelStartFreq.Content = string.Format("{0:0.00}", startFrequency) + tagStart;
                }
                stopFrequency = startFrequency + span;
                if (stopFrequency > 1000000)
                {
                    tagStop = " MHz";
                    labelStopFreq.Content = string.Format("{0:0.00}", stopFrequency / (1000.0 * 1000)) + tagStop;
                }
                else if (stopFrequency > 1000)
                {
                    tagStop = " KHz";
                    labelStopFreq.Content = string.Format("{0:0.00}", stopFrequency / 1000.0) + tagStop;
                }
                else
                {
                    tagStop = " Hz";
                    labelStopFreq.Content = string.Format("{0:0.00}", stopFrequency) + tagStop;
                }

                // Resolution bandwidth is the sample rate (2·Nyquist) over the FFT length
                // 2^chNIndex·1024. For chNIndex 0 that is 2·Nyquist/1024, and each step up in
                // chNIndex halves it.
                double preResolution = (2 * SignalGenerator.Nyquist) / (Math.Pow(2, chNIndex) * 1024.0);
                int preRes = 1;     // just a scale number
                if (preResolution > 1000 * 1000)
                {
                    resTag = " MHz";
                    preRes = 1000 * 1000;
                }
                else if (preResolution > 1000)
                {
                    resTag = " KHz";
                    preRes = 1000;
                }
                else
                {
                    resTag = "Hz";
                    preRes = 1;
                }

                    // The boxes show the frequencies divided by the factors chosen above, so a
                    // value typed back must be multiplied by the same factor to get Hz.
                    textBoxCenterFrequency.Text = string.Format("{0:0.00}", (centerFrequency / centerFrequencyfactor));
                    textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                    TextBoxSpanFrequency.Text = string.Format("{0:0.00}",span / spanFrequencyFactor);
                    TextBoxSpanResizedWindow.Text = TextBoxSpanFrequency.Text;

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

                LabelFFTResolution.Content = "  RBW " + string.Format("{0:0.00}", (preResolution / preRes)) + resTag;
                LabelFFTResolutionResizedWindow.Content = "  RBW " + string.Format("{0:0.00}", (preResolution / preRes)) + resTag;

                // Recomputes the center, clamps the start at 0 and snaps start and stop to bin
                // boundaries, storing the bin indices that the rest of the analyzer uses.
                getStartAndStopFrequency();

                // The frequency axis labels are only redrawn when the window is not normalized,
                // matching the volt labels above.
                if (!SAwindowIsNormalized) { fillTheFreqLabels(); }
            }
            else
            {
                this.buttonZoomOut.Background = paint.getOffBrush();
                this.buttonZoomIn.Background = paint.getOffBrush();
                this.buttonZoomInResizedWindow.Background = paint.getOffBrush();
                this.buttonZoomOutResizedWindow.Background = paint.getOffBrush();
                this.buttonFFTResLess.Background = paint.getOffBrush();
                this.buttonFFTResMore.Background = paint.getOffBrush();
                this.buttonRegularSampling.Background = paint.getOffBrush();
                this.buttonHistory.Background = paint.getOffBrush();
                SAhistographForever = false;
                this.buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();
                freeze.Background = paint.getUtilityBrush();
                freeze.Content = "Pause";
                this.textBoxCenterFrequency.Text = "";
                this.textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                this.TextBoxSpanFrequency.Text = "";
                this.TextBoxSpanResizedWindow.Text = TextBoxSpanFrequency.Text;
                this.textBoxCenterFrequency.IsEnabled = false;
                this.TextBoxSpanFrequency.IsEnabled = false;
                this.labelStartFreq.Content = "";
                this.labelStopFreq.Content = "";
                this.labelFeqDiv.Content = "";
                this.buttonMeasureFreq.Background = paint.getOffBrush();
                this.chNIndex = 0;
                this.chNIndexMin = 0;
                measureFreq = false;
            }
        }
        //=================================================
        private void getStartAndStopFrequency()
        {
            // With the lowest-span option set, the window covers 0 up to the full bandwidth: the
            // center is half the bandwidth and the span is the whole bandwidth. Otherwise the
            // center is recomputed from centFreq, truncated to an int.
            if (lowestSpanPossible)
            {
                centerFrequency = bandwidthFrequency / 2;
                span = bandwidthFrequency;
            }
            else { centerFrequency = getCenterFrequency((int)this.centFreq); }
            startFrequency = centerFrequency - span / 2;
            // A start below zero is raised to 0, but the stop is still center plus half the span.
            // The window can therefore be narrower than span near 0 Hz; for example, center 1,000
            // Hz with span 4,000 gives 0 to 3,000 Hz.
            if (startFrequency < 0) { startFrequency = 0; }
            stopFrequency = centerFrequency + span / 2;

            // Bin width is the sample rate over the FFT length from getN times numData. Start and
            // stop are converted to bin indices by truncation and then snapped back to exact bin
            // frequencies. For example, with 100 Hz bins, a start of 1,250 Hz becomes bin 12 and
            // then 1,200 Hz.
            double resolution = (2 * SignalGenerator.Nyquist) / (getN() * SignalGenerator.numData);

            start = (int)(startFrequency / resolution);
            stop = (int)(stopFrequency / resolution);

            startFrequency = start * resolution;
            stopFrequency = stop * resolution;

            labelNyquist.Content = Convert.ToString(SignalGenerator.Nyquist);
            labelNyquistResizedWindow.Content = "BW= " + Convert.ToString(SignalGenerator.Nyquist) + " Hz";
        }
       
               //=================================================
        public int getN()
        {
            // Negative indices are raised to 0 before the lookup, so callers that step chNIndex
            // down never index NVals at −1. There is no upper clamp here, so the index must stay
            // within NVals.
            if (chNIndex < 0) { chNIndex = 0; }
            return NVals[chNIndex];
        }
        //=================================================
        private void ch1More_Click(object sender, RoutedEventArgs e)
        {
            // Scale buttons do nothing while stopped or while the scope or arbitrary generator is
            // calibrating. Otherwise the dB/Div index steps up, and the changed flags are set only
            // if the new index is still inside DbDivVals.
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch1dBDivIndex++;
                if (ch1dBDivIndex < DbDivVals.Length)
                {
                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                // At the top of the table the index is pulled back to the last entry, so a click
                // there leaves the scale unchanged and raises no changed flags; the voltage marker
                // is still cleared and the screen redrawn.
                if (ch1dBDivIndex == DbDivVals.Length) { ch1dBDivIndex--; }
                ch1MeausreVolt = false;
                getSetUp();
            }
        }
        //=================================================
        private void ch1Less_Click(object sender, RoutedEventArgs e)
        {
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                // Steps the dB/Div index down. The changed flags are set only when the result is
                // above 0, so stepping onto index 0 redraws without flagging a change. Below 0,
                // the index is clamped back to 0.
                ch1dBDivIndex--;
                if (ch1dBDivIndex > 0)
                {
                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                if (ch1dBDivIndex < 0) { ch1dBDivIndex = 0; }
                // The voltage marker is switched off before the redraw, so getSetUp paints the
                // marker buttons as off.
                ch1MeausreVolt = false;
                getSetUp();
            }

        }
        //=================================================
        private void ch2More_Click(object sender, RoutedEventArgs e)
        {
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Same logic as the CH1 button, applied to the CH2 dB/Div index and CH2 changed
                // flags: it is guarded by stop and calibration state and clamped to the last table
                // entry.
                ch2dBDivIndex++;
                if (ch2dBDivIndex < DbDivVals.Length)
                {
                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }
                if (ch2dBDivIndex == DbDivVals.Length) { ch2dBDivIndex--; }
                // Clearing the CH2 marker before getSetUp makes the redraw show the CH2 marker
                // buttons as off after a scale change.
                ch2MeausreVolt = false;
                getSetUp();
            }
        }
        //=================================================
    }
}
