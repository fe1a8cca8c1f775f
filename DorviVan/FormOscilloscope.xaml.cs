/*
 * Brings the oscilloscope window's controls into line with the scope-setting fields held on this
 * partial class and pushes any changed settings on to the hardware side. getSetUp first adjusts
 * some settings: it applies the measurement-mode trigger, the Menu AC-coupling preset and the
 * resets made when both channels are off. It then paints the main controls and their ResizedWindow
 * twins with the on, off and neutral brushes from paint. Next it compares the current fields with
 * the previous* snapshot and calls the gain, coupling, trigger and sampling-rate routines only for
 * values that changed. Last it sets signalInterpolation.shiftFix and stores the new snapshot, so
 * it must run after every settings change to take effect.
 */
using CyUSB;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DorviVan
{
    public partial class Oscilloscope : System.Windows.Window
    {
        /// <summary>
        /// This method applies the current scope settings to the controls and sets the scope according to the setting 
        /// </summary>
        public void getSetUp()
        {
            // The probe options popup is hidden on every refresh, so it never stays open across a
            // settings change.
            probeOptions.Visibility = Visibility.Hidden;
            // When measurements run in auto mode, the trigger edge and source come from
            // scopeMeasurements and override the user's choice. This happens before the trigger
            // buttons are painted and before the trigger change check near the end, so a
            // measurement-driven change can still lead to getTrigger in this same call.
            if (scopeMeasurements.measurementsIsBeingDone == true && scopeMeasurements.auto == true)
            {
                risingTrig = scopeMeasurements.risingTrigger;
                trigIndex= scopeMeasurements.triggeringIndex;
            }
            // In the non-normalized layout both volt/div label panels are taken off the grid here.
            // They go back only in the branch for a channel that is on, so a channel that is off
            // loses its labels.
            if (windowIsNormalized == false)
            {
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            }   
            // This preset forces AC coupling (index 2) and a 1X probe on both channels, whatever
            // was chosen before. Because the coupling and probe values are compared with the
            // snapshot later on, forcing them can trigger changeACDCSetting and
            // changeGainsAndCalibrate.
            if (Menu.ACcoupled500PS50Ohms==true)
            {
                acDcIndexCh1 = 2;
                acDcIndexCh2 = 2;
                ch1ProbeSetting = 1;
                ch2ProbeSetting = 1;
            }
            // The averages boxes start enabled on every call, and the sampling branch below turns
            // them off again.
            textBoxNumberOfAverages.IsEnabled = true;
            textBoxNumberOfAveragesResizedWindow.IsEnabled = true;
            // Regular sampling uses no sample count, so the count boxes are disabled. Only the
            // resized-window box is set to "1"; the main box keeps its old text.
            if (sampling == true)
            {
                textBoxNumberOfAverages.IsEnabled = false;
                buttonRegularSampling.Background = paint.getOnBrush();
                textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                buttonRegularSamplingResizedWindow.Background = paint.getOnBrush();
                textBoxNumberOfAveragesResizedWindow.Text = "1";
          
            }
            else
            {
                buttonRegularSamplingResizedWindow.Background = paint.getOffBrush();
                buttonRegularSampling.Background = paint.getOffBrush();
                // histographForever shows "infinity" in the main box only; the resized-window box
                // keeps its previous text.
                if (histographForever == false)
                {
                    textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                    textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                }
                else
                {
                    textBoxNumberOfAverages.Text = "infinity";
                }
            }
            // Peak detect, envelope, average and history are each tested on their own. Each mode
            // that is on copies numberOfSamples into its own counter, so with numberOfSamples = 16
            // and both envelope and average on, both numberOfSignalsInEnvelopeMode and
            // numberOfAverages become 16.
            if (pk_detect == true)
            {
                buttonPeakDetect.Background = paint.getOnBrush();
                numberOfSignalsInPeakDetectMode = numberOfSamples;
                buttonPeakDetectResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                buttonPeakDetect.Background = paint.getOffBrush();
                buttonPeakDetectResizedWindow.Background = paint.getOffBrush();
            }
            if (envelope == true)
            {
                buttonEnvelopesampling.Background = paint.getOnBrush();
                buttonEnvelopesamplingResizedWindow.Background = paint.getOnBrush();
                numberOfSignalsInEnvelopeMode = numberOfSamples;

            }
            else
            {
                buttonEnvelopesampling.Background = paint.getOffBrush();
                buttonEnvelopesamplingResizedWindow.Background = paint.getOffBrush();
            }
            if (average == true)
            {
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOnBrush();
                numberOfAverages = numberOfSamples;
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOffBrush();
            }
            if (history == true)
            {
                History.Background = paint.getOnBrush();
                HistoryResizedWindow.Background = paint.getOnBrush();
                numberOfSignalsInhistoryMode = numberOfSamples;
            }
            else
            {
                History.Background = paint.getOffBrush();
                HistoryResizedWindow.Background = paint.getOffBrush();
                // Turning history off also clears the endless histogram mode, so it cannot stay
                // set while history is off.
                histographForever = false;
            }
            // The three trigger modes are painted in the order auto, normal, single. If more than
            // one flag is true the last one painted wins, and if none is true the three buttons
            // keep their old brushes.
            if (autoTrigger == true)
            {
                buttonAutoTriggering.Background = paint.getOnBrush();
                buttonNormalTrigger.Background = paint.getOffBrush();
                buttonSingleTrigger.Background = paint.getOffBrush();
            }
            if (normalTrigger == true)
            {
                buttonNormalTrigger.Background = paint.getOnBrush();
                buttonAutoTriggering.Background = paint.getOffBrush();
                buttonSingleTrigger.Background = paint.getOffBrush();
            }
            if (singleTrigger == true)
            {
                buttonSingleTrigger.Background = paint.getOnBrush();
                buttonNormalTrigger.Background = paint.getOffBrush();
                buttonAutoTriggering.Background = paint.getOffBrush();
            }

            // Probe factors show as a whole-number multiplier, e.g. ch1ProbeSetting = 10 gives
            // "10X" and " Probe 10X   >>>".
            labelCh1ProbeSetting.Content = Convert.ToString(ch1ProbeSetting) + "X";
            labelCh2ProbeSetting.Content = Convert.ToString(ch2ProbeSetting) + "X";
            probeSettingResizedWindowCh1.Header = " Probe " + Convert.ToString(ch1ProbeSetting) + "X   >>>";
            probeSettingResizedWindowCh2.Header = " Probe " + Convert.ToString(ch2ProbeSetting) + "X   >>>";

            // stop shows "Run" on both buttons so the next click resumes. While running, the main
            // button reads "Pause" and the resized one reads "Stop".
            if (stop == true)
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

            if (ch1On == true)
            {
                // Removing before adding keeps Add from throwing if the panel is still on the
                // grid, because a WPF element can have only one logical parent.
                if (windowIsNormalized == false)
                {
                    mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                    mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
                }
                // When CH1 is on and CH2 is off, the CH2 offset is shifted by its calibration
                // amount plus 600, once only. ch2IsTurnedOffAndOffset stops the shift from being
                // applied again on later calls. It is cleared where CH2 is turned back on, so the
                // next time CH2 goes off while CH1 is on, the shift is applied again.
                if (ch2On == false && ch2IsTurnedOffAndOffset == false)
                {
                    calibrate.adjustCh2Offset(ch2Gain4CalAdjustmentAmount + 600);
                    ch2IsTurnedOffAndOffset = true;
                }
                // CH1 is on, so its off-and-offset flag is cleared. The ch2On branch can then
                // apply the CH1 offset shift again the next time CH1 is off.
                ch1IsTurnedOffAndOffset = false;
                ch1ResizedWindow.Header = " Turn Off CH1";
                ch1.Content = "CH1 ON";
                ch1.Background = paint.getOnBrush();
                // The voltage and current probe buttons are exclusive. The check mark in the
                // resized-window menu follows ch1VoltageProbe.
                if (ch1VoltageProbe == true)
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
                buttonCh1.Background = paint.getOnBrush();
                ch1_volt_div.Background = Brushes.Black;
                ch1_volt_div.Foreground = Brushes.Lime;
                ch1vLess.Background = paint.getBrush();
                ch1vMore.Background = paint.getBrush();
                buttonCh1Probe.Background = paint.getBrush();
                // Coupling index 0 paints DC, 1 paints GND and 2 paints AC. Any other value leaves
                // the three coupling buttons and menu headers as they were.
                switch (acDcIndexCh1)
                {
                    case 0:
                        dcCh1.Background = paint.getOnBrush();
                        acCh1.Background = paint.getOffBrush();
                        gndCh1.Background = paint.getOffBrush();
                        ch1DCResizedWindow.Header = "√  DC";
                        ch1GNDResizedWindow.Header = "   GND";
                        ch1ACResizedWindow.Header = "   AC";
                        break;
                    case 1:
                        dcCh1.Background = paint.getOffBrush();
                        acCh1.Background = paint.getOffBrush();
                        gndCh1.Background = paint.getOnBrush();
                        ch1GNDResizedWindow.Header = "√  GND";
                        ch1DCResizedWindow.Header = "   DC";
                        ch1ACResizedWindow.Header = "   AC";
                        break;

                    case 2:
                        dcCh1.Background = paint.getOffBrush();
                        acCh1.Background = paint.getOnBrush();
                        gndCh1.Background = paint.getOffBrush();
                        ch1ACResizedWindow.Header = "√  AC";
                        ch1DCResizedWindow.Header = "   DC";
                        ch1GNDResizedWindow.Header = "   GND";
                        break;
                }
            }
            else
            {
                // With CH1 off, its invert and voltage-marker flags are cleared, and so are both
                // CH1+CH2 and CH1−CH2. Math modes therefore survive only while both channels are
                // on. The flags are cleared before the invert and math blocks below, which then
                // paint those controls as off.
                invCh1 = false;
                ch1PlusCh2 = false;
                ch1MinusCh2 = false;
                meausreVoltCh1 = false;
                ch1.Content = "CH1 OFF";
                ch1ResizedWindow.Header = " Turn On CH1";
                ch1.Background = paint.getOffBrush();
                buttonCh1.Background = paint.getOffBrush();
                ch1_volt_div.Background = Brushes.Transparent;
                ch1_volt_div.Foreground = Brushes.Transparent;
                dcCh1.Background = paint.getOffBrush();
                acCh1.Background = paint.getOffBrush();
                gndCh1.Background = paint.getOffBrush();
                ch1DeltaV.Background = paint.getOffBrush();
                ch1vLess.Background = paint.getOffBrush();
                ch1vMore.Background = paint.getOffBrush();
                Ch1PlusCh2.Background = paint.getOffBrush();
                invertCh1.Background = paint.getOffBrush();
                buttonCh1Probe.Background = paint.getOffBrush();
                buttonCh1VProbe.Background = paint.getOffBrush();
                buttonCh1AProbe.Background = paint.getOffBrush();
                // The CH1 measurement readouts are blanked so that values from before the channel
                // went off are not shown.
                labelCh1Min.Content = "";
                labelCh1Max.Content = "";
                labelCh1PeakToPeak.Content = "";
                labelCh1Freq.Content = "";
            }

            // This is painted after the channel branches on purpose, so a flag cleared just above
            // shows up right away.
            if (invCh1==true)
            {
                invertCh1.Background = paint.getOnBrush();
                invertCh1ResizedWindow.Header = "√ Invert CH1";
            }
            else
            {
                invertCh1.Background = paint.getOffBrush();
                invertCh1ResizedWindow.Header = "  Invert CH1";
            }

            // The CH1+CH2 state is shown in both channels' resized-window menus, since it belongs
            // to both channels.
            if (ch1PlusCh2 == true)
            {
                Ch1PlusCh2.Background = paint.getOnBrush();
                ch1PlusCh2ResizedWindowCh1.Header = "√ CH1 + CH2";
                ch1PlusCh2ResizedWindowCh2.Header = "√ CH1 + CH2";
            }
            else
            {
                Ch1PlusCh2.Background = paint.getOffBrush();
                ch1PlusCh2ResizedWindowCh1.Header = "  CH1 + CH2";
                ch1PlusCh2ResizedWindowCh2.Header = "  CH1 + CH2";
            }

            if (ch2On == true)
            {
          
                if (windowIsNormalized == false)
                {
                    mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
                    mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
                }
                // This mirrors the CH1 case. With CH2 on and CH1 off, the CH1 offset is shifted
                // once by its calibration amount plus 600, guarded by ch1IsTurnedOffAndOffset. If
                // both channels are off, neither shift runs.
                if (ch1On == false && ch1IsTurnedOffAndOffset == false)
                {
                    calibrate.adjustCh1Offset(ch1Gain4CalAdjustmentAmount + 600);
                    ch1IsTurnedOffAndOffset = true;
                }
                ch2IsTurnedOffAndOffset = false;

                if (ch2VoltageProbe == true)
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
                ch2_volt_div.Background = Brushes.Black;
                ch2_volt_div.Foreground = Brushes.Lime;
                ch2vLess.Background = paint.getBrush();
                ch2vMore.Background = paint.getBrush();
                buttonCh2Probe.Background = paint.getBrush();
                // Same coupling mapping as CH1: 0 is DC, 1 is GND and 2 is AC. Other values change
                // nothing.
                switch (acDcIndexCh2)
                {
                    case 0:
                        dcCh2.Background = paint.getOnBrush();
                        acCh2.Background = paint.getOffBrush();
                        gndCh2.Background = paint.getOffBrush();
                        ch2DCResizedWindow.Header = "√  DC";
                        ch2GNDResizedWindow.Header = "   GND";
                        ch2ACResizedWindow.Header = "   AC";
                        break;
                    case 1:
                        dcCh2.Background = paint.getOffBrush();
                        acCh2.Background = paint.getOffBrush();
                        gndCh2.Background = paint.getOnBrush();
                        ch2GNDResizedWindow.Header = "√  GND";
                        ch2DCResizedWindow.Header = "   DC";
                        ch2ACResizedWindow.Header = "   AC";
                        break;

                    case 2:
                        dcCh2.Background = paint.getOffBrush();
                        acCh2.Background = paint.getOnBrush();
                        gndCh2.Background = paint.getOffBrush();
                        ch2ACResizedWindow.Header = "√  AC";
                        ch2DCResizedWindow.Header = "   DC";
                        ch2GNDResizedWindow.Header = "   GND";
                        break;
                }
            }
            else
            {
                // Turning CH2 off clears CH2 invert, both math modes and the CH2 voltage markers,
                // and blanks the CH2 readouts.
                invCh2 = false;
                ch1MinusCh2 = false;
                ch1PlusCh2 = false;
                meausreVoltCh2 = false;
                ch2.Content = "CH2 OFF";
                ch2ResizedWindow.Header = " Turn On CH2";
                dcCh2.Background = paint.getOffBrush();
                acCh2.Background = paint.getOffBrush();
                gndCh2.Background = paint.getOffBrush();
                ch2.Background = paint.getOffBrush();
                buttonCh2.Background = paint.getOffBrush();
                ch2DeltaV.Background = paint.getOffBrush();
                ch2vLess.Background = paint.getOffBrush();
                ch2vMore.Background = paint.getOffBrush();
                ch2_volt_div.Background = Brushes.Transparent;
                ch2_volt_div.Foreground = Brushes.Transparent;
                buttonCh2Probe.Background = paint.getOffBrush();
                buttonCh2VProbe.Background = paint.getOffBrush();
                buttonCh2AProbe.Background = paint.getOffBrush();
                Ch1MinusCh2.Background = paint.getOffBrush();
                invertCh2.Background = paint.getOffBrush();
                labelCh2Min.Content = "";
                labelCh2Max.Content = "";
                labelCh2PeakToPeak.Content = "";
                labelCh2Freq.Content = "";
            }

            // As with CH1, invert and CH1−CH2 are painted after the channel branches so they
            // reflect any flags cleared there.
            if (invCh2 == true)
            {
                invertCh2.Background = paint.getOnBrush();
                invertCh2ResizedWindow.Header = "√ Invert CH2";
            }
            else
            {
                invertCh2.Background = paint.getOffBrush();
                invertCh2ResizedWindow.Header = "  Invert CH2";
            }

            if (ch1MinusCh2 == true)
            {
                Ch1MinusCh2.Background = paint.getOnBrush();
                ch1MinusCh2ResizedWindowCh1.Header = "√ CH1 - CH2";
                ch1MinusCh2ResizedWindowCh2.Header = "√ CH1 - CH2";
            }
            else
            {
                Ch1MinusCh2.Background = paint.getOffBrush();
                ch1MinusCh2ResizedWindowCh1.Header = "  CH1 - CH2";
                ch1MinusCh2ResizedWindowCh2.Header = "  CH1 - CH2";
            }
            // The shared controls (bandwidth, display mode, time base, trigger, markers) are only
            // made active when at least one channel is on. Otherwise the else branch below resets
            // them.
            if (ch1On == true || ch2On == true)
            {
          
                // With the bandwidth limit on, the user's scopeBandwidth is shown in editable
                // boxes. With it off, the box shows the model default and cannot be edited.
                if (bandwidthLimit == true)
                {
                    buttonBandwidthLimit.Background = paint.getOnBrush();
                    buttonBandwidthLimitResizedWindow.Background = paint.getOnBrush();
                    textBoxBandwidth.IsEnabled = true;
                    textBoxBandwidthResizedWindow.IsEnabled = true;
                    textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                }
                else
                {
                    buttonBandwidthLimit.Background = paint.getOffBrush();
                    buttonBandwidthLimitResizedWindow.Background = paint.getOffBrush();

                    // The default bandwidth is chosen in this order: sl907 gives 60, then FreqCode
                    // 3 gives 1000, 2 gives 500, 1 gives 300, and anything else gives 100. For
                    // example, a non-sl907 unit with FreqCode 2 shows 500 in both disabled boxes.
                    if (Menu.sl907 == true)
                    {
                        scopeBandwidth = 60;
                    }
                    else if (calibrate.FreqCode == 3)
                    {
                        scopeBandwidth = 1000;
                    }
                    else if (calibrate.FreqCode == 2)
                    {
                        scopeBandwidth = 500;
                    }
                    else if (calibrate.FreqCode == 1)
                    {
                        scopeBandwidth = 300;
                    }
                    else
                    {
                        scopeBandwidth = 100;
                    }
                    textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                    textBoxBandwidth.IsEnabled = false;
                    textBoxBandwidthResizedWindow.IsEnabled = false;
                }

                // The resized-window XY and YT buttons use fixed red and black brushes rather than
                // the paint brushes used for the main buttons.
                if (xy == true)
                {
                    XY.Background = paint.getOnBrush();
                    buttonXYResizedWindow.Background = Brushes.Red;
                }
                else
                {
                    XY.Background = paint.getOffBrush();
                    buttonXYResizedWindow.Background = Brushes.Black;
                }
                if (yt == true)
                {
                    buttonYT.Background = paint.getOnBrush();
                    buttonYTResizedWindow.Background = Brushes.Red;
                }
                else
                {
                    buttonYT.Background = paint.getOffBrush();
                     buttonYTResizedWindow.Background = Brushes.Black;
                }
                buttonMeausre.Background = paint.getBrush();
                buttonZoomIn.Background = paint.getBrush();
                buttonZoomOut.Background = paint.getBrush();
                buttonZoomInResizedWindow.Background = paint.getBrush();
                buttonZoomOutResizedWindow.Background = paint.getBrush();                
                timeLess.Background = paint.getBrush();
                timeMore.Background = paint.getBrush();
                
                time_label.Background = Brushes.Black;
                time_label.Foreground = Brushes.Lime;
                // trigIndex 1, 2, 3 and 0 light the CH1, CH2, alternate and external source
                // buttons. Any other value leaves all four source buttons unchanged. The
                // rising-edge painting inside each case is redone by the edge block that follows.
                if (trigIndex == 1)
                {
                    ch1Trigger.Background = paint.getOnBrush();
                    ch2Trigger.Background = paint.getOffBrush();
                    altTrigger.Background = paint.getOffBrush();
                    ExTrigger.Background = paint.getOffBrush();
                    if (risingTrig == true)
                    {
                        trigRising.Background = paint.getOnBrush();
                    }
                }
                else if (trigIndex == 2)
                {
                    ch2Trigger.Background = paint.getOnBrush();
                    ch1Trigger.Background = paint.getOffBrush();
                    ExTrigger.Background = paint.getOffBrush();
                    altTrigger.Background = paint.getOffBrush();
                    if (risingTrig == true)
                    {
                        trigRising.Background = paint.getOnBrush();
                    }
                }
                else if (trigIndex == 3)
                {
                    altTrigger.Background = paint.getOnBrush();
                    ch2Trigger.Background = paint.getOffBrush();
                    ch1Trigger.Background = paint.getOffBrush();
                    ExTrigger.Background = paint.getOffBrush();
                    if (risingTrig == true)
                    {
                        trigRising.Background = paint.getOnBrush();
                    }
                }

                else if (trigIndex == 0)
                {
                    ExTrigger.Background = paint.getOnBrush();
                    ch1Trigger.Background = paint.getOffBrush();
                    ch2Trigger.Background = paint.getOffBrush();
                    altTrigger.Background = paint.getOffBrush();
                    if (risingTrig == true)
                    {
                        trigRising.Background = paint.getOnBrush();
                    }
                }
                // This block decides both edge buttons and their resized-window twins, whatever
                // the source branch did above.
                if (risingTrig == true)
                {
                    trigRising.Background = paint.getOnBrush();
                    trigFalling.Background = paint.getOffBrush();
                    risingTriggerResizedWindow.Background = paint.getOnBrush();
                    fallingTriggerResizedWindow.Background = paint.getOffBrush();
                }
                else
                {
                    trigFalling.Background = paint.getOnBrush();
                    trigRising.Background = paint.getOffBrush();
                    risingTriggerResizedWindow.Background = paint.getOffBrush();
                    fallingTriggerResizedWindow.Background = paint.getOnBrush();
                }
                // The time and voltage marker buttons reflect measureTime and the per-channel
                // flags. A flag cleared when a channel went off therefore shows as off here.
                if (measureTime == true)
                {
                    measureTimeBotton.Background = paint.getOnBrush();
                    timeMarkerResizedWindow.Background = paint.getOnBrush();
                }
                else
                {
                    measureTimeBotton.Background = paint.getOffBrush();
                    timeMarkerResizedWindow.Background = paint.getOffBrush();
                }
                if (meausreVoltCh1 == true)
                {
                    ch1DeltaV.Background = paint.getOnBrush();
                    ch1MarkerResizedWindow.Background = paint.getOnBrush();
                }
                else
                {
                    ch1DeltaV.Background = paint.getOffBrush();
                    ch1MarkerResizedWindow.Background = paint.getOffBrush();
                }
                if (meausreVoltCh2 == true)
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
                // With both channels off, the scope is reset to defaults before the change checks
                // run. Those defaults are bandwidth limit off, CH1 rising trigger, auto trigger
                // mode, regular sampling, no averaging modes and no XY. So a trigger source or
                // edge that differed from the snapshot will make getTrigger run below in this same
                // call.
                buttonBandwidthLimit.Background = paint.getOffBrush();

                // This uses the same default-bandwidth selection as the channels-on path. In this
                // branch only the main text box is updated.
                if (Menu.sl907 == true)
                {
                    scopeBandwidth = 60;
                }
                else if (calibrate.FreqCode == 3)
                {
                    scopeBandwidth = 1000;
                }
                else if (calibrate.FreqCode == 2)
                {
                    scopeBandwidth = 500;
                }
                else if (calibrate.FreqCode == 1)
                {
                    scopeBandwidth = 300;
                }
                else
                {
                    scopeBandwidth = 100;
                }
                textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                textBoxBandwidth.IsEnabled = false;
                // The trigger is forced to CH1 on the rising edge while no channel is on.
                trigIndex = 1;
                risingTrig = true;
                measureTime = false;
                buttonZoomIn.Background = paint.getOffBrush();
                buttonZoomOut.Background = paint.getOffBrush();
                buttonZoomInResizedWindow.Background = paint.getOffBrush();
                buttonZoomOutResizedWindow.Background = paint.getOffBrush();
                measureTimeBotton.Background = paint.getOffBrush();
                buttonMeausre.Background = paint.getOffBrush();
                ch1DeltaV.Background = paint.getOffBrush();
                ch2DeltaV.Background = paint.getOffBrush();
                ch1Trigger.Background = paint.getOffBrush();
                ch2Trigger.Background = paint.getOffBrush();
                trigRising.Background = paint.getOffBrush();
                trigFalling.Background = paint.getOffBrush();
                ExTrigger.Background = paint.getOffBrush();
                time_label.Background = Brushes.Transparent;
                time_label.Foreground = Brushes.Transparent;
                timeLess.Background = paint.getOffBrush();
                timeMore.Background = paint.getOffBrush();
                buttonYT.Background = paint.getOffBrush();
                XY.Background = paint.getOffBrush();
                invertCh1.Background = paint.getOffBrush();
                Ch1PlusCh2.Background = paint.getOffBrush();
                invertCh2.Background = paint.getOffBrush();
                Ch1MinusCh2.Background = paint.getOffBrush();
                buttonAutoTriggering.Background = paint.getOffBrush();
                buttonNormalTrigger.Background = paint.getOffBrush();
                buttonSingleTrigger.Background = paint.getOffBrush();
                buttonRegularSampling.Background = paint.getOffBrush();
                buttonPeakDetect.Background = paint.getOffBrush();
                buttonEnvelopesampling.Background = paint.getOffBrush();
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();
                History.Background = paint.getOffBrush();
                histographForever = false;
                textBoxNumberOfAverages.IsEnabled = false;
                showRefSignal = false;
                singleTrigger = false;
                autoTrigger = true;
                normalTrigger = false;
                xy = false;
                ch1Order = true;
                singleTrigger = false;
                // Only sampling is turned back on; peak detect, envelope, average and history stay
                // off. The mode flags are consistent again the next time a channel is turned on.
                sampling = true;
                pk_detect = false;
                envelope = false;
                average = false;
                bandwidthLimit = false;
            }
            // The volt/div texts are built from ch1VerticalScalePerDiv, ch2VerticalScalePerDiv and
            // the unit strings right after getScaling. For example, 0.5 with unit "V" reads
            // "0.5V/Div".
            getScaling();
            ch1_volt_div.Content = Convert.ToString(ch1VerticalScalePerDiv) + ch1DivUnit + "/Div";
            ch2_volt_div.Content = Convert.ToString(ch2VerticalScalePerDiv) + ch2DivUnit + "/Div";
            ch1_volt_divResizedWindow.Content = Convert.ToString(ch1VerticalScalePerDiv) + ch1DivUnit + "/Div";
            ch2_volt_divResizedWindow.Content = Convert.ToString(ch2VerticalScalePerDiv) + ch2DivUnit + "/Div";
            // The side volt labels exist only in the non-normalized layout, which matches the
            // panels re-added above.
            if (windowIsNormalized == false)
            {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
            }
            getTimeDiv();
            // The time label indexes timeDivVals with timeDivIndex, so timeDivIndex must be a
            // valid index into that array.
            time_label.Content = Convert.ToString(timeDivVals[timeDivIndex]) + timeLabelUnit + "/Div";
            time_labelResizedWindow.Content = Convert.ToString(timeDivVals[timeDivIndex]) + timeLabelUnit + "/Div";
            // When the time base changes, the sampling rate is redone and time markers and zoom
            // are reset, because they would no longer match. getsamplingRate runs before the shift
            // calculation below reads SignalGenerator.samplingRate.
            if (timeDivIndex!=previousTimeDivIndex)
            {
                getsamplingRate();
                measureTime = false;
                zoomOut = false;
                zoomInInitialPoint = 0;
                if (windowIsNormalized == false)
                {
                    fillTheTimeLabels();
                }
            }
            // The trigger is reprogrammed only when the source or edge differs from the snapshot.
            // That includes changes forced earlier in this call by measurements or by the
            // both-channels-off reset.
            if (trigIndex!=previousTrigIndex||risingTrig!=previousRisingTrig)
            {
                getTrigger();
            }
            // A new CH1 scale or on/off state fetches new gain data. The channel's vertical
            // position is reset unless settings are being loaded, so positions loaded with the
            // settings are kept.
            if (ch1VDivIndex!=previousch1VDivIndex||ch1On!=previousCh1On)
            {
                getCh1USBdataForTheGainSettings();
                if (loadSettings == false)
                {
                    ch1PositionAdustValue = 0;
                    ch1MousePositionReset = true;
                }
            }
            if (ch2VDivIndex != previousch2VDivIndex || ch2On != previousCh2On)
            {
                getCh2USBdataForTheGainSettings();
                if (loadSettings == false)
                {
                    ch2PositionAdustValue = 0;
                    ch2MousePositionReset = true;
                }
            }
            // Any change in vertical scale, channel on/off, probe factor or probe type marks the
            // range as changed and recalibrates the gains. One recalibration covers both channels.
            if (ch1VDivIndex != previousch1VDivIndex || ch2VDivIndex != previousch2VDivIndex ||ch1On != previousCh1On || ch2On != previousCh2On || ch1ProbeSetting!=previousCh1ProbeSetting||ch2ProbeSetting!=previousCh2ProbeSetting||ch1VoltageProbe!=previousCh1VoltageProbe||ch2VoltageProbe!=previousCh2VoltageProbe)
            {
                scopeRangeHasBeenChanged = true;
                changeGainsAndCalibrate(); 
            }
            // Coupling is sent again only when either channel's coupling index changed. This
            // includes the change forced by the AC-coupling preset.
            if(acDcIndexCh1!=previousAcDcIndexCh1 || acDcIndexCh2 != previousAcDcIndexCh2)
            {
                changeACDCSetting();

            }
            // Loading settings forces both coupling and gain setup even when nothing differs from
            // the snapshot. changeGainsAndCalibrate can therefore run twice in one call if the
            // range also changed.
            if (loadSettings == true)
            {
                changeACDCSetting();
                changeGainsAndCalibrate();
            }
            // halfWidthOfThescreen is five divisions of timeDiv scaled by 1e-9 times the sampling
            // rate. Its whole part becomes the interpolation shift and its fraction is turned into
            // a correction. For example, timeDiv = 2 and samplingRate = 1.25e9 give 12.5, so the
            // shift is 12. The correction is (int)(4300 × 0.5 / 2) = 1075, plus 180 for timeDiv 2
            // is 1255, and shiftFix = 1255 + 75 = 1330.
            halfWidthOfThescreen = 5d * timeDiv * SignalGenerator.samplingRate * 1e-9;
            shiftForInterPolatedSignal = (int)halfWidthOfThescreen;
            double fractionaldel = halfWidthOfThescreen - shiftForInterPolatedSignal;
            int fixthedel = (int)(4300 * fractionaldel / timeDiv);
            // These per-timebase adjustments apply only when timeDiv equals one of these four
            // values exactly. Any other timebase uses the plain formula plus 75.
            if (timeDiv == 50)
            {
                fixthedel = fixthedel - 30;
            }
            if (timeDiv == 20)
            {
                fixthedel = fixthedel + 5;
            }
            if (timeDiv == 5)
            {
                fixthedel = fixthedel - 65;
            }
            if (timeDiv == 2)
            {
                fixthedel = fixthedel + 180;
            }
            signalInterpolation.shiftFix = fixthedel + 75;
            // The snapshot is stored last so that every comparison above sees the values from the
            // previous call. Without it, each call would resend the gain, coupling and trigger
            // settings even when nothing had changed. The three trigger-related flags at the end
            // are saved here but are not compared anywhere in this method.
            previousCh1ProbeSetting = ch1ProbeSetting;
            previousCh2ProbeSetting = ch2ProbeSetting;
            previousCh1VoltageProbe = ch1VoltageProbe;
            previousCh2VoltageProbe = ch2VoltageProbe;
            previousch1VDivIndex = ch1VDivIndex;
            previousch2VDivIndex = ch2VDivIndex;
            previousAcDcIndexCh1 = acDcIndexCh1;
            previousAcDcIndexCh2 = acDcIndexCh2;
            previousTrigIndex = trigIndex;
            previousTimeDivIndex = timeDivIndex;
            previousCh1On = ch1On;
            previousCh2On = ch2On;
            previousRisingTrig = risingTrig;
            previousForNormalTrigger = forNormalTrigger;
            previousEnableLOwFrequencyCondition = enableLowFrequencyTriggerCondition;
            previousDontUseExternalTrigger = donotUseExternalTrigger;
        }
    }
}
