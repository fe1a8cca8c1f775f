/*
 * Refreshes the spectrum analyzer window's controls from state held in this class and in the
 * Oscilloscope, Menu and SignalGenerator classes, and sends changed channel settings to the
 * instrument. getSetUp is the central redraw. It colours buttons and sets captions, converts each
 * enabled channel's dBV reference level into the selected unit, and formats the frequency labels.
 * It then calls getStartAndStopFrequency to turn center and span into FFT bin indices. It compares
 * channel settings with the previous* snapshot in Oscilloscope to decide whether gains must be
 * reloaded and recalibrated, then refreshes that snapshot. The four click handlers step a
 * channel's dB-per-division index within DbDivVals, flag the change and call getSetUp again so the
 * display follows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Timers;
using CyUSB;

namespace DorroVex
{
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Call this after any change to channel, unit or frequency state, because it both redraws
        /// and detects settings changes; the click handlers below call it after adjusting their
        /// index. Many controls come in pairs, one in the main layout and one named
        /// ...ResizedWindow, and each step updates both so the two layouts agree.
        /// </summary>
        public void getSetUp()
        {
           
            
            // Application.Current.Shutdown asks WPF to shut down and then returns, so the rest of
            // this method still runs when InitializeTheInstrument.dll is true.
            if (InitializeTheInstrument.dll == true)
            {
                Application.Current.Shutdown();
            }

            // probeOptions is hidden on every redraw, whatever state it was in before.
            probeOptions.Visibility = Visibility.Hidden;

            // When the window is not normalized, both per-channel label stacks are taken out here.
            // Each channel section below puts its own stack back only if that channel is on, so an
            // off channel's labels stay removed.
            if (SAwindowIsNormalized == false) 
            {
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            }
            // SAstop picks the caption of the action the button would perform: a stopped analyzer
            // offers Run, and a running one offers Pause in the main layout and Stop in the
            // resized one.
            if (SAstop == true)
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

            // Probe factors are shown with an X suffix, e.g. a setting of 10 gives 10X in the
            // label and " Probe 10X   >>>" in the menu header.
            labelCh1ProbeSetting.Content = Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
            labelCh2ProbeSetting.Content = Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
            probeSettingResizedWindowCh1.Header = " Probe " + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X   >>>";
            probeSettingResizedWindowCh2.Header = " Probe " + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X   >>>";



            #region ch1 GUI setUp
            if (Oscilloscope.ch1On == true)
            {
                if (SAwindowIsNormalized == false)
                {
                    // Removing before adding keeps the stack from being added twice, which WPF
                    // rejects for an element that already has a parent; together with the removal
                    // above, this restores the stack only for an enabled channel.
                    mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                    mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
                }

                // The voltage and current probe buttons are exclusive: the active one gets the on
                // brush, and its menu header gets the √ mark.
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
                
                // Same remove-then-add pattern, so the reference panel is present exactly once
                // while CH1 is on.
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
                
                // Keeps the FFT window chosen in the combo box while the channel is on; turning
                // the channel off resets both the combo and this index to 0.
                ch1WindowsIndex = Ch1FFtWindows.SelectedIndex;

                // The gain factor stays 1 unless Menu.ACcoupled1GHzVRange50Ohms is set, in which
                // case Oscilloscope's factor scales the probe correction below.
                double ACcoupled1GHzVRange50OhmsGainFactor = 1;
                if (Menu.ACcoupled1GHzVRange50Ohms == true)
                {
                    ACcoupled1GHzVRange50OhmsGainFactor = Oscilloscope.ACcoupled1GHzVRange50OhmsGainFactor;
                }

                // The reference level in dBV comes from the table entry for the current
                // volts-per-division index before any probe or gain correction.
                ch1dBVRange = dBVvals[Oscilloscope.ch1VDivIndex]; //dBV values
                // The correction is 20·log10(gain × probe / 10), so the table counts as valid for
                // a 10X probe: with gain 1, a 10X probe adds 0 dB, 1X subtracts 20 dB and 100X
                // adds 20 dB.
                double powerProbe = 20.0 * Math.Log10(ACcoupled1GHzVRange50OhmsGainFactor * Oscilloscope.ch1ProbeSetting / 10.0);
                ch1dBVRange += powerProbe;

                // The unit letter follows the probe type, V for voltage and A for current, and is
                // built into most of the unit strings below.
                string RefUnitCh1 = "V";
                if (Oscilloscope.ch1VoltageProbe == false)
                {
                    RefUnitCh1 = "A";
                }
                ch1dBDiv = DbDivVals[ch1dBDivIndex];
                string RefUnit = " dB" + RefUnitCh1;

                // Each unit flag is tested in its own if, not else-if, so when more than one is
                // set the last matching block decides both value and label; with none set, the
                // value stays in dB plus the unit letter.
                rangeCh1 = ch1dBVRange;
                if (dBuTrue == true)
                {
                    // dBu and dBuV are fixed offsets from dBV: 0 dBV shows as 2.21 dBu or 120.00
                    // dBuV, and dBuW adds 43.01 in the same way.
                    rangeCh1 = ch1dBVRange + 2.21;
                    RefUnit = " dBu";
                }
                if (dBuVTrue == true)
                {
                    rangeCh1 = ch1dBVRange + 120.0;
                    RefUnit = " dBu" + RefUnitCh1;
                }
                if (dBuWTrue == true)
                {
                    rangeCh1 = ch1dBVRange + 43.01;
                    RefUnit = " dBuW";
                }
                if (VRMSTrue == true)
                {
                    RefUnit = " " + RefUnitCh1 + " RMS";
                    // VRMS turns the level back into a linear amplitude: -20 dBV gives 10^(-1) =
                    // 0.1, which the milli rewrite further down shows as 100.00 mV or mA.
                    rangeCh1 = Math.Pow(10.0, ch1dBVRange / 20.0);
                }
                if (dBm50True == true)
                {
                    // dBm into 50 ohms is dBV + 30 − 10·log10(50), about dBV + 13.01. So 0 dBV
                    // gives 13.01, and since the fraction .01 is not above 0.5 it is cut to 13,
                    // while 2.6 would become 3.
                    rangeCh1 = ch1dBVRange + 30.0 - 10.0 * Math.Log10(50);
                    if (rangeCh1 - (int)rangeCh1 > 0.5)
                    {
                        rangeCh1 = 1 + (int)rangeCh1;
                    }
                    else 
                    {
                        rangeCh1 = (int)rangeCh1;
                    }
                    RefUnit = " dBm/ 50";
                }
                if (dBm600True == true)
                {
                    // dBm into 600 ohms uses the same formula with 600, about dBV + 2.22, and
                    // unlike the 50-ohm case keeps its fractional part.
                    rangeCh1 = ch1dBVRange + 30.0 - 10.0 * Math.Log10(600);
                    RefUnit = " dBm/ 600";
                }
                
                // Two decimals are always shown, so a rounded dBm/50 value of 13 appears as 13.00.
                ch1Range.Content = " " + String.Format("{0:0.00}", rangeCh1) + RefUnit;
                
                // The two dBm labels get smaller fonts, 12 for 50 ohms and 11 for 600 ohms, while
                // all other units use 15.
                if (dBm50True == true)
                {
                    ch1Range.FontSize = 12;
                }
                else if (dBm600True == true)
                {
                    ch1Range.FontSize = 11;
                }
                else
                { 
                    ch1Range.FontSize = 15;
                }
                ch1Ref.Content = "Ch1 Ref Level = " + String.Format("{0:0.00}", rangeCh1) + RefUnit;
                // Below 1 V or 1 A RMS, both labels set just above are overwritten in milli-units,
                // e.g. 0.1 becomes 100.00mV, and the RMS suffix is dropped in this form.
                if (VRMSTrue == true && rangeCh1 < 1)
                {
                    RefUnit = "m" + RefUnitCh1;
                    ch1Range.Content = " " + String.Format("{0:0.00}", 1000 * rangeCh1) + RefUnit;
                    ch1Ref.Content = "Ch1 Ref Level = " + String.Format("{0:0.00}", 1000 * rangeCh1) + RefUnit;
                }

                // ch1F0Unit receives the unit as finally displayed, including the milli form.
                ch1F0Unit = RefUnit ?? "";

                ch1DbDiv.Content = " " + Convert.ToString(ch1dBDiv) + " dB/Div";
                ch1_volt_divResizedWindow.Content = Convert.ToString(ch1dBDiv) + " dB/Div";
                // The marker buttons in both layouts mirror ch1MeausreVolt.
                if (ch1MeausreVolt == true)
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
                // With CH1 off, every channel control is greyed and the channel's settings return
                // to defaults: dB/div index 9, FFT window 0 and measurement off. Turning the
                // channel back on therefore starts from the same state.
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
                // The volts-per-division index is reset to 6 only when Menu.scope is false;
                // otherwise the existing index is kept.
                if (Menu.scope == false)
                {
                    Oscilloscope.ch1VDivIndex = 6;
                }
                Ch1FFtWindows.SelectedIndex = 0;
                ch1WindowsIndex = 0;
                ch1MeausreVolt = false;

                ch1.Content = " CH1 OFF";
                ch1ResizedWindow.Header = " Turn On CH1";
                ch1Range.Content = "";

                // The reference panel is removed and the range, scale, frequency and peak readouts
                // are blanked.
                mainGrid.Children.Remove(stackPanelCh1Ref);
                ch1DbDiv.Content = "";
                ch1Frequency.Content = "";
                ch1PeakVoltageLabel.Content = "";


            }
            #endregion

            #region ch2 GUI setUp
            // This section repeats the CH1 steps for CH2 controls and fields; the CH1 comments
            // give the unit arithmetic and worked numbers.
            if (Oscilloscope.ch2On)
            {
                mainGrid.Children.Remove(stackPanelCh2Ref);
                mainGrid.Children.Add(stackPanelCh2Ref);

                // As for CH1, the volt-division label stack comes back only in the non-normalized
                // layout, where it was removed at the top of the method.
                if (SAwindowIsNormalized == false)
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
                
                double ACcoupled1GHzVRange50OhmsGainFactor = 1;
                if (Menu.ACcoupled1GHzVRange50Ohms == true)
                {
                    ACcoupled1GHzVRange50OhmsGainFactor = Oscilloscope.ACcoupled1GHzVRange50OhmsGainFactor;
                }
                
                // Same dBV table lookup and probe correction as CH1, driven by ch2VDivIndex and
                // ch2ProbeSetting.
                ch2dBVRange = dBVvals[Oscilloscope.ch2VDivIndex]; //dBV values

                double powerProbe = 20.0 * Math.Log10(ACcoupled1GHzVRange50OhmsGainFactor * Oscilloscope.ch2ProbeSetting / 10.0);
                ch2dBVRange += powerProbe;

                ch2dBDiv = DbDivVals[ch2dBDivIndex];


                string RefUnitCh2 = "V";
                if (Oscilloscope.ch2VoltageProbe == false)
                {
                    RefUnitCh2 = "A";
                }

                string RefUnit = " dB" + RefUnitCh2;
                rangeCh2 = ch2dBVRange;
                // Independent ifs again, so the last set unit flag wins.
                if (dBuTrue == true)
                {
                    rangeCh2 = ch2dBVRange + 2.21;
                    RefUnit = " dBu";
                }
                if (dBuVTrue == true)
                {
                    rangeCh2 = ch2dBVRange + 120.0;
                    RefUnit = " dBu" + RefUnitCh2;
                }
                if (dBuWTrue == true)
                {
                    rangeCh2 = ch2dBVRange + 43.01;
                    RefUnit = " dBuW";
                }
                if (VRMSTrue == true)
                {
                    RefUnit = " " + RefUnitCh2 + " RMS";
                    rangeCh2 = Math.Pow(10.0, ch2dBVRange / 20.0);
                }
                if (dBm50True == true)
                {
                    // Same 50-ohm dBm formula and round-half-up on the fractional part as CH1.
                    rangeCh2 = ch2dBVRange + 30.0 - 10.0 * Math.Log10(50);
                    
                    if (rangeCh2 - (int)rangeCh2 > 0.5)
                    {
                        rangeCh2 = 1 + (int)rangeCh2;
                    }
                    else 
                    {
                        rangeCh2 = (int)rangeCh2;
                    }
                    RefUnit = " dBm/50";
                }
                if (dBm600True == true)
                {
                    rangeCh2 = ch2dBVRange + 30.0 - 10.0 * Math.Log10(600);
                    RefUnit = " dBm/600";
                }
                
                ch2Range.Content = " " + String.Format("{0:0.00}", rangeCh2) + RefUnit;

                if (dBm50True == true)
                {
                    ch2Range.FontSize = 12;
                }
                else if (dBm600True == true)
                {
                    ch2Range.FontSize = 11;
                }
                else 
                {
                    ch2Range.FontSize = 15;
                }
                ch2Ref.Content = "Ch2 Ref Level = " + String.Format("{0:0.00}", rangeCh2) + RefUnit;
                
                // Milli rewrite below 1 V or 1 A RMS, replacing both CH2 labels.
                if (VRMSTrue == true && rangeCh2 < 1)
                {
                    RefUnit = "m" + RefUnitCh2;
                    ch2Range.Content = " " + String.Format("{0:0.00}", 1000 * rangeCh2) + RefUnit;
                    ch2Ref.Content = "Ch2 Ref Level = " + String.Format("{0:0.00}", 1000 * rangeCh2) + RefUnit;
                }
                // ch2F0Unit holds the CH2 unit as displayed, including the milli form.
                ch2F0Unit = RefUnit ?? "";

                ch2DbDiv.Content = " " + Convert.ToString(ch2dBDiv) + " dB/Div";
                ch2_volt_divResizedWindow.Content = Convert.ToString(ch2dBDiv) + " dB/Div";
                if (ch2MeausreVolt == true)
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
                // CH2 off: controls greyed, dB/div index back to 9, FFT window 0, measurement off
                // and readouts blanked.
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
				
                // As for CH1, the volts-per-division index is reset only when Menu.scope is false.
                if (Menu.scope == false)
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
            #endregion

            // Volt labels for both channels are filled only in the non-normalized layout, after
            // both channel sections above have set their ranges and dB/div values.
            if (SAwindowIsNormalized == false)
            {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
            }

            #region TurnOnOff buttons
            // Both averaging boxes are enabled first, and the mode blocks below may then disable
            // or rewrite them. peakHold runs last, so its blank, locked boxes override what
            // sampling or averaging set.
            textBoxNumberOfAverages.IsEnabled = true;
            textBoxNumberOfAveragesResizedWindow. IsEnabled = true;
            // Regular sampling forces a count of 1 and locks both boxes.
            if (SAsampling)
            {
                textBoxNumberOfAveragesResizedWindow. IsEnabled = false;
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
                // In the other modes the boxes show numberOfSamples, or the word infinity when
                // SAhistographForever is set.
                if (SAhistographForever==false)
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
            // History mode copies numberOfSamples into numberOfSignalsInSAhistoryMode; when
            // history is off, SAhistographForever is cleared.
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
            // Averaging takes numberOfSamples as SAnumberOfAverages.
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
            // Peak hold blanks and locks both boxes and, like history, copies numberOfSamples into
            // numberOfSignalsInSAhistoryMode.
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

            #endregion

            
            // The return value is discarded; the call clamps a negative chNIndex to 0 before the
            // RBW code below uses it as an exponent.
            getN();

            // Gain data is fetched per channel only when that channel's V/div index or on state
            // differs from the snapshot taken on the previous call.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex ||
                Oscilloscope.ch1On != Oscilloscope.previousCh1On)
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
            }


            if (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex ||
                Oscilloscope.ch2On != Oscilloscope.previousCh2On)
            {
                Oscilloscope.getCh2USBdataForTheGainSettings();
            }

            // If any of the eight tracked settings differs from its snapshot, gains are changed
            // and calibrated and SARangeHasBeenChanged is set.
            if ((Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex) ||
                (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex) ||
                (Oscilloscope.ch1On != Oscilloscope.previousCh1On) ||
                (Oscilloscope.ch2On != Oscilloscope.previousCh2On) ||
                (Oscilloscope.ch1ProbeSetting != Oscilloscope.previousCh1ProbeSetting) ||
                (Oscilloscope.ch2ProbeSetting != Oscilloscope.previousCh2ProbeSetting) ||
                (Oscilloscope.ch1VoltageProbe != Oscilloscope.previousCh1VoltageProbe) ||
                (Oscilloscope.ch2VoltageProbe != Oscilloscope.previousCh2VoltageProbe)
                )
            {

                Oscilloscope.changeGainsAndCalibrate();
                SARangeHasBeenChanged = true;
            }
            // The snapshot is refreshed only after all comparisons above, so each change triggers
            // the hardware calls once; if these lines ran earlier, every comparison would find
            // equal values.
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            Oscilloscope.previousCh1On = Oscilloscope.ch1On;
            Oscilloscope.previousCh2On = Oscilloscope.ch2On;
            Oscilloscope.previousCh1ProbeSetting = Oscilloscope.ch1ProbeSetting;
            Oscilloscope.previousCh2ProbeSetting = Oscilloscope.ch2ProbeSetting;
            Oscilloscope.previousCh1VoltageProbe = Oscilloscope.ch1VoltageProbe;
            Oscilloscope.previousCh2VoltageProbe = Oscilloscope.ch2VoltageProbe;

            // The frequency section is active while at least one channel is on.
            if (Oscilloscope.ch1On || Oscilloscope.ch2On)//SA ON ***************************************
            {
                buttonZoomOut.Background = paint.getBrush();
                buttonZoomIn.Background = paint.getBrush();
                
                buttonZoomInResizedWindow.Background = paint.getBrush();
                buttonZoomOutResizedWindow.Background = paint.getBrush();
                
                buttonFFTResLess.Background = paint.getBrush();
                buttonFFTResMore.Background = paint.getBrush();
                
                textBoxCenterFrequency.IsEnabled = true;
                TextBoxSpanFrequency.IsEnabled = true;

                string freqUnitStart = " Hz";
                string freqUnitStop = " Hz";
                string freqUnitDiv = " Hz/Div";
                string freqSpanUnit = " (Hz)";
                string freqCenterUnit = " (Hz)";
                string freqRBWUnit = " (Hz)";

                // The per-division text divides span by ten divisions and by the unit: span/1e7
                // gives MHz, span/1e4 KHz and span/10 Hz. A 20 MHz span shows 2.00 MHz/Div, and a
                // 5 MHz span, below the 1e7 threshold, shows 500.00 KHz/Div.
                if (span > 1.0e7)
                {
                    freqUnitDiv = " MHz/Div";
                    labelFeqDiv.Content = String.Format("{0:0.00}", (span / 1e7)) + freqUnitDiv;
                }
                else if (span > 1.0e4)
                {
                    freqUnitDiv = " KHz/Div";
                    labelFeqDiv.Content = String.Format("{0:0.00}", (span / (1.0e4))) + freqUnitDiv;
                }
                else 
                {
                    freqUnitDiv = "Hz/Div";
                    labelFeqDiv.Content = String.Format("{0:0.00}", (span / 1.0e1)) + freqUnitDiv;
                }


                // The span box unit switches at 1e6 and 1e3, and spanFrequencyFactor is the
                // divisor for the box text; a span of 2.5e6 Hz shows 2.50 under Span (MHz).
                if (span > 1.0e6)
                {
                    freqSpanUnit = " (MHz)";
                    spanFrequencyFactor = 1000000;
                    
                }
                else if (span > 1.0e3)
                {
                    freqSpanUnit = " (KHz)";
                    spanFrequencyFactor = 1000;
                   
                }
                else 
                {
                    freqSpanUnit = " (Hz)";
                    spanFrequencyFactor = 1;
                   
                }
                labelSpan.Content = "Span" + freqSpanUnit;
                labelSpanResizedWindow.Content = "Span" + freqSpanUnit;
                
                
                // The center box uses the same thresholds, with centerFrequencyfactor as its
                // divisor.
                if (centerFrequency > 1.0e6)
                {
                    freqCenterUnit = " (MHz)";
                    centerFrequencyfactor = 1000000;
                }
                else if (centerFrequency > 1.0e3)
                {
                    freqCenterUnit = " (KHz)";
                    centerFrequencyfactor = 1000;
                }
                else 
                {
                    freqCenterUnit = " (Hz)";
                    centerFrequencyfactor = 1;
                }
                labelCenter.Content = "Center" + freqCenterUnit;
                labelCenterResizedWindow.Content = "Center" + freqCenterUnit;
               

                
                // These start and stop labels use the raw center ± span/2.
                // getStartAndStopFrequency, called afterwards, recomputes both values and snaps
                // them to FFT bins, but the labels keep the values formatted here.
                startFrequency = centerFrequency - span / 2.0;
                
                if (startFrequency > 1.0e6)
                {
                    freqUnitStart = " MHz";
                    labelStartFreq.Content = String.Format("{0:0.00}", (startFrequency / (1.0e6))) + freqUnitStart;
                }
                else if (startFrequency > 1.0e3)
                {
                    freqUnitStart = " KHz";
                    labelStartFreq.Content = String.Format("{0:0.00}", (startFrequency / (1.0e3))) + freqUnitStart;
                }
                else 
                {
                    freqUnitStart = " Hz";
                    labelStartFreq.Content = String.Format("{0:0.00}", (startFrequency)) + freqUnitStart;
                }
                
                 stopFrequency = startFrequency + span;
                 if (stopFrequency > 1.0e6)
                 {
                     freqUnitStop = " MHz";
                     labelStopFreq.Content = String.Format("{0:0.00}", (stopFrequency / (1.0e6))) + freqUnitStop;
                 }
                 else if (stopFrequency > 1.0e3)
                 {
                     freqUnitStop = " KHz";
                     labelStopFreq.Content = String.Format("{0:0.00}", (stopFrequency / (1.0e3))) + freqUnitStop;
                 }
                 else
                 {
                     freqUnitStop = " Hz";
                     labelStopFreq.Content = String.Format("{0:0.00}", (stopFrequency)) + freqUnitStop;
                 }
                
                
                // Resolution bandwidth is 2·Nyquist divided by 1024·2^chNIndex, so each step of
                // chNIndex halves it; for a Nyquist of 1e6 Hz and chNIndex 1, it is 2e6/2048 ≈
                // 976.56 Hz, shown in Hz.
                double FFTResCalculated = 2.0 * SignalGenerator.Nyquist / (Math.Pow(2.0, (double)chNIndex) * 1024.0);
                int FFTResFactor = 1;
                if (FFTResCalculated > 1.0e6)
                {
                    freqRBWUnit = " MHz";
                    FFTResFactor = 1000000;
                }
                else if (FFTResCalculated > 1.0e3)
                {
                    freqRBWUnit = " KHz";
                    FFTResFactor = 1000;
                }
                else 
                {
                    freqRBWUnit = "Hz";
                    FFTResFactor = 1;
                }

                // The center and span boxes show their values divided by the factors chosen above,
                // and each resized-window box copies the main box's text.
                textBoxCenterFrequency.Text = String.Format("{0:0.00}", (centerFrequency / centerFrequencyfactor));
                textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                TextBoxSpanFrequency.Text = String.Format("{0:0.00}", (span / spanFrequencyFactor));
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
                // Both layouts show the same RBW value, scaled by FFTResFactor.
                LabelFFTResolution.Content = "  RBW " + String.Format("{0:0.00}", FFTResCalculated / FFTResFactor) + freqRBWUnit;
                LabelFFTResolutionResizedWindow.Content = "  RBW " + String.Format("{0:0.00}", FFTResCalculated / FFTResFactor) + freqRBWUnit;
                
                // Runs after the labels and sets the bin indices start and stop along with the
                // snapped start and stop frequencies.
                getStartAndStopFrequency();

                // Frequency grid labels are filled only in the non-normalized layout, matching the
                // volt labels above.
                if (SAwindowIsNormalized == false)
                {
                    fillTheFreqLabels();
                }

            }
            else// SA OFF *****************************************************
            {
                // With both channels off, the frequency controls are greyed and their texts
                // blanked, and the sampling-mode buttons are shown off. SAhistographForever is
                // cleared and the pause button gets its running look. The FFT length index, its
                // minimum and frequency measurement are reset.
                buttonZoomOut.Background = paint.getOffBrush();
                buttonZoomIn.Background = paint.getOffBrush();

                buttonZoomInResizedWindow.Background = paint.getOffBrush();
                buttonZoomOutResizedWindow.Background  = paint.getOffBrush();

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
        /// Turns center and span into FFT bin indices start and stop, and snaps startFrequency and
        /// stopFrequency to whole bins. With a 100 Hz bin, center 10,000 Hz and span 2,500 Hz give
        /// 8,750 → bin 87 → 8,700 Hz and 11,250 → bin 112 → 11,200 Hz.
        /// </summary>
        private void getStartAndStopFrequency()
        {
            // lowestSpanPossible shows the band from 0 to bandwidthFrequency by centering on its
            // half. Otherwise the center is recomputed from centFreq truncated to int, and span is
            // left as it is.
            if (lowestSpanPossible == true)
            {
                centerFrequency = bandwidthFrequency / 2.0;
                span = bandwidthFrequency;
            }
            else
            {
                centerFrequency = getCenterFrequency((int)centFreq);
            }
            startFrequency = centerFrequency - span / 2.0;
            // Only the start is clamped at 0, and span is not reduced, so a center below span/2
            // still puts stop at center + span/2.
            if (startFrequency < 0)
            {
                startFrequency = 0.0;
            }
            stopFrequency = centerFrequency + span / 2.0;
            // Bin width is 2·Nyquist divided by getN() × SignalGenerator.numData. The integer
            // casts truncate, so both edges move down to the bin at or below them.
            double FFTResolution = 2.0 * SignalGenerator.Nyquist / (getN() * SignalGenerator.numData);
            start = (int)(startFrequency / FFTResolution);
            stop = (int)(stopFrequency / FFTResolution);
            startFrequency = (double)start * FFTResolution;
            stopFrequency = (double)stop * FFTResolution;
            // The Nyquist frequency is shown with one decimal in both layouts.
            labelNyquist.Content = String.Format("{0:0.0}", SignalGenerator.Nyquist);
            labelNyquistResizedWindow.Content = String.Format("{0:0.0}", SignalGenerator.Nyquist);
        }

        /// <summary>
        /// Clamps a negative chNIndex to 0 and returns the matching NVals entry. Being static, it
        /// works on the shared index. There is no upper clamp, so chNIndex must stay below
        /// NVals.Length.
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
        /// Raises CH1 dB per division by one step; the click is ignored while stopped or while the
        /// scope or arbitrary generator is calibrating. At the last entry, the increment reaches
        /// DbDivVals.Length, no change flag is set and the index is put back, so the index never
        /// leaves the table.
        /// </summary>
        private void ch1More_Click(object sender, RoutedEventArgs e)
        {
            if (SAstop == false && Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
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
    
                // Every step turns the marker measurement off, and getSetUp redraws with the new
                // scale.
                ch1MeausreVolt = false;
                getSetUp();
            }
        }

        /// <summary>
        /// Lowers CH1 dB per division under the same guard. At index 0 the decrement gives -1, sets
        /// no change flag, and the index is reset to 0.
        /// </summary>
        private void ch1Less_Click(object sender, RoutedEventArgs e)
        {
            if (SAstop == false && Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {

                ch1dBDivIndex--;
                if (ch1dBDivIndex >= 0)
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
        /// CH2 version of ch1More_Click, with the same guard, the same clamp at DbDivVals.Length,
        /// and change flags set only on a real step.
        /// </summary>
        private void ch2More_Click(object sender, RoutedEventArgs e)
        {
            if (SAstop == false && Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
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

        /// <summary>
        /// CH2 version of ch1Less_Click, clamping at 0 and flagging a change only when the index
        /// actually moved.
        /// </summary>
        private void ch2Less_Click(object sender, RoutedEventArgs e)
        {
            if (SAstop == false && Oscilloscope.scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                ch2dBDivIndex--;
                if (ch2dBDivIndex >= 0)
                {
                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }

                if (ch2dBDivIndex < 0)
                {
                    ch2dBDivIndex = 0;
                }
                
                ch2MeausreVolt = false;
                getSetUp();
            }
        }
    }
}
