/*
 * Refreshes the oscilloscope window after a setting change. It paints the buttons, menu headers
 * and labels of both the main and the resized layout from the current flag and index fields, then
 * sends only the changed settings to the instrument. The display part picks the on or off brush
 * from paint for each flag. The hardware part compares each setting with its previous* copy and
 * calls the matching routine (sampling rate, trigger, channel gain data, gain calibration, AC/DC
 * coupling) only where a value differs or settings are being loaded. The method works entirely on
 * shared fields of the partial Oscilloscope class, and it ends by copying the current values into
 * the previous* fields so the next call reacts only to new changes.
 */
namespace DorroVex {
    /// <summary>
    /// Oscilloscope
    /// </summary>
    public partial class Oscilloscope : System.Windows.Window {

        /*==========================================================*/
        /*Get setup*/
        /*==========================================================*/
        // this function will be called each time a setting is changes

        public void getSetUp() {
            // The method takes no arguments and returns nothing. Display updates come first, and
            // several branches reset fields along the way, such as the channel-off resets at 181
            // and 278 and the both-off defaults at 452 onward. The change checks from 540 onward
            // read those reset values, so the hardware routines act on the settings as adjusted
            // here, not as they stood on entry. When InitializeTheInstrument.dll is true,
            // application shutdown is requested.
            if (InitializeTheInstrument.dll) {
                System.Windows.Application.Current.Shutdown();
            }

            // Hides the probe options panel on every call, so any settings change closes it.
            probeOptions.Visibility = System.Windows.Visibility.Hidden;
            // With automatic measurements running, the trigger source and edge come from
            // scopeMeasurements and override the user's choice. Because this happens before the
            // comparisons at 550, a changed source or edge from the measurement code still reaches
            // getTrigger.
            if ((scopeMeasurements.measurementsIsBeingDone) && scopeMeasurements.auto) {
                risingTrig = scopeMeasurements.risingTrigger;
                trigIndex = scopeMeasurements.triggeringIndex;
            }

            // In the non-normalized layout, both volt/div label panels are taken out of the grid
            // here. They are put back at 131 and 229 only for channels that are on, so an off
            // channel loses its labels.
            if (windowIsNormalized == false) {
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
            }

            // These two Menu modes force both channels to AC coupling (index 2, per the switch at
            // 154) and a 1X probe. This runs before the comparisons at 571 and 582, so any forced
            // change still triggers changeGainsAndCalibrate and changeACDCSetting in this call.
            if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms) {
                acDcIndexCh1 = 2;
                acDcIndexCh2 = 2;
                ch1ProbeSetting = 1;
                ch2ProbeSetting = 1;
            }

            // The average text boxes are enabled first and then disabled again only in regular
            // sampling mode, so every other mode leaves them editable.
            textBoxNumberOfAverages.IsEnabled = true;
            textBoxNumberOfAveragesResizedWindow.IsEnabled = true;
            if (sampling == true) {
                textBoxNumberOfAverages.IsEnabled = false;
                buttonRegularSampling.Background = paint.getOnBrush();
                textBoxNumberOfAveragesResizedWindow.IsEnabled = false;
                buttonRegularSamplingResizedWindow.Background = paint.getOnBrush();
                textBoxNumberOfAveragesResizedWindow.Text = "1";
            } else {
                buttonRegularSamplingResizedWindow.Background = paint.getOffBrush();
                buttonRegularSampling.Background = paint.getOffBrush();
                // In a non-sampling mode with histographForever off, both boxes show the sample
                // count. For example, numberOfSamples 16 gives the text "16".
                if (histographForever == false) {
                    textBoxNumberOfAverages.Text = System.Convert.ToString(numberOfSamples);
                    textBoxNumberOfAveragesResizedWindow.Text = System.Convert.ToString(numberOfSamples);
                } else {
                    textBoxNumberOfAverages.Text = "infinity";
                }
            }

            // Each acquisition mode that is on copies numberOfSamples into its own count field:
            // peak detect here, envelope at 68, average at 77 and history at 87. A mode that is
            // off keeps its previous count.
            if (pk_detect == true) {
                buttonPeakDetect.Background = paint.getOnBrush();
                numberOfSignalsInPeakDetectMode = numberOfSamples;
                buttonPeakDetectResizedWindow.Background = paint.getOnBrush();

            } else {
                buttonPeakDetect.Background = paint.getOffBrush();
                buttonPeakDetectResizedWindow.Background = paint.getOffBrush();
            }

            if (envelope == true) {
                buttonEnvelopesampling.Background = paint.getOnBrush();
                buttonEnvelopesamplingResizedWindow.Background = paint.getOnBrush();
                numberOfSignalsInEnvelopeMode = numberOfSamples;
            } else {
                buttonEnvelopesampling.Background = paint.getOffBrush();
                buttonEnvelopesamplingResizedWindow.Background = paint.getOffBrush();
            }

            if (average == true) {
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOnBrush();
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOnBrush();
                numberOfAverages = numberOfSamples;

            } else {
                buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();
                buttonChangeTheNumberOfDisplayAveragesResizedWindow.Background = paint.getOffBrush();

            }
            // Turning history off also clears histographForever, so the endless-history state
            // cannot remain set while history is off.
            if (history == true) {
                History.Background = paint.getOnBrush();
                HistoryResizedWindow.Background = paint.getOnBrush();
                numberOfSignalsInhistoryMode = numberOfSamples;
            } else {
                History.Background = paint.getOffBrush();
                HistoryResizedWindow.Background = paint.getOffBrush();
                histographForever = false;
            }
            // The three trigger-mode blocks run in sequence, each painting its own button on and
            // the other two off. If more than one flag is set, the last block to run decides the
            // display: single beats normal, and normal beats auto. If none is set, the buttons
            // keep their old colors.
            if (autoTrigger == true) {
                buttonAutoTriggering.Background = paint.getOnBrush();
                buttonNormalTrigger.Background = paint.getOffBrush();
                buttonSingleTrigger.Background = paint.getOffBrush();
            }
            if (normalTrigger == true) {
                buttonNormalTrigger.Background = paint.getOnBrush();
                buttonAutoTriggering.Background = paint.getOffBrush();
                buttonSingleTrigger.Background = paint.getOffBrush();
            }
            if (singleTrigger == true) {
                buttonSingleTrigger.Background = paint.getOnBrush();
                buttonNormalTrigger.Background = paint.getOffBrush();
                buttonAutoTriggering.Background = paint.getOffBrush();
            }

            // The probe factor is shown as a number followed by X. For example, ch1ProbeSetting 10
            // gives "10X" and the menu header " Probe 10X   >>>".
            labelCh1ProbeSetting.Content = System.Convert.ToString(ch1ProbeSetting) + "X";
            labelCh2ProbeSetting.Content = System.Convert.ToString(ch2ProbeSetting) + "X";
            probeSettingResizedWindowCh1.Header = " Probe " + System.Convert.ToString(ch1ProbeSetting) + "X   >>>";
            probeSettingResizedWindowCh2.Header = " Probe " + System.Convert.ToString(ch2ProbeSetting) + "X   >>>";

            // The stop flag switches both run buttons to offer "Run" and the status label to
            // "Stopped". Otherwise they offer "Pause" or "Stop" and the label shows "Running".
            if (stop == true) {
                freeze.Background = paint.getOnBrush();
                buttonStopResizedWindow.Background = paint.getBrush();
                freeze.Content = "Run";
                buttonStopResizedWindow.Content = "Run";
                labelStopResizedWindow.Content = "Stopped";
            } else {
                freeze.Background = paint.getUtilityBrush();
                buttonStopResizedWindow.Background = paint.getOnBrush();
                freeze.Content = "Pause";
                buttonStopResizedWindow.Content = "Stop";
                labelStopResizedWindow.Content = "Running";
            }

            if (ch1On == true) {
                // Removing the panel before adding it keeps it in the grid at most once, even
                // though the whole channel branch runs on every call.
                if (windowIsNormalized == false) {
                    mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                    mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
                }
                ch1ResizedWindow.Header = " Turn Off CH1";
                ch1.Content = "CH1 ON";
                ch1.Background = paint.getOnBrush();
                // The voltage and current probe buttons are mutually exclusive: one boolean
                // selects which is painted on, and the resized menu marks that one with a check.
                if (ch1VoltageProbe == true) {
                    buttonCh1VProbe.Background = paint.getOnBrush();
                    buttonCh1AProbe.Background = paint.getOffBrush();
                    VProbeResizedWindowCh1.Header = "√ Voltage Probe";
                    IProbeResizedWindowCh1.Header = "  Current Probe";
                } else {
                    buttonCh1VProbe.Background = paint.getOffBrush();
                    buttonCh1AProbe.Background = paint.getOnBrush();
                    VProbeResizedWindowCh1.Header = "  Voltage Probe";
                    IProbeResizedWindowCh1.Header = "√ Current Probe";
                }
                buttonCh1.Background = paint.getOnBrush();
                // An active channel's volt/div label uses lime text on black. The off branch makes
                // both colors transparent, which hides the label without removing it.
                ch1_volt_div.Background = System.Windows.Media.Brushes.Black;
                ch1_volt_div.Foreground = System.Windows.Media.Brushes.Lime;
                ch1vLess.Background = paint.getBrush();
                ch1vMore.Background = paint.getBrush();
                buttonCh1Probe.Background = paint.getBrush();

                // acDcIndexCh1 selects the coupling that is shown: 0 is DC, 1 is GND and 2 is AC.
                // The chosen button gets the on brush and a check in the resized menu. Any other
                // value matches no case and leaves these controls unchanged.
                switch (acDcIndexCh1) {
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
            } else {
                // Turning CH1 off clears its invert, sum, difference and voltage-cursor flags. The
                // blocks at 208 and 216 then paint those options off, and the cursor check at 436
                // sees the cleared value. The CH1 min, max, peak-to-peak and frequency readouts
                // are blanked.
                invCh1 = false;
                ch1PlusCh2 = false;
                ch1MinusCh2 = false;
                meausreVoltCh1 = false;
                ch1.Content = "CH1 OFF";
                ch1ResizedWindow.Header = " Turn On CH1";
                ch1.Background = paint.getOffBrush();
                buttonCh1.Background = paint.getOffBrush();
                ch1_volt_div.Background = System.Windows.Media.Brushes.Transparent;
                ch1_volt_div.Foreground = System.Windows.Media.Brushes.Transparent;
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
                labelCh1Min.Content = "";
                labelCh1Max.Content = "";
                labelCh1PeakToPeak.Content = "";
                labelCh1Freq.Content = "";
            }

            // Runs after the CH1 branch, so an invert flag cleared by turning CH1 off is already
            // false when this block paints it.
            if (invCh1 == true) {
                invertCh1.Background = paint.getOnBrush();
                invertCh1ResizedWindow.Header = "√ Invert CH1";
            } else {
                invertCh1.Background = paint.getOffBrush();
                invertCh1ResizedWindow.Header = "  Invert CH1";
            }

            if (ch1PlusCh2 == true) {
                Ch1PlusCh2.Background = paint.getOnBrush();
                ch1PlusCh2ResizedWindowCh1.Header = "√ CH1 + CH2";
                ch1PlusCh2ResizedWindowCh2.Header = "√ CH1 + CH2";
            } else {
                Ch1PlusCh2.Background = paint.getOffBrush();
                ch1PlusCh2ResizedWindowCh1.Header = "  CH1 + CH2";
                ch1PlusCh2ResizedWindowCh2.Header = "  CH1 + CH2";
            }

            // Mirrors the CH1 handling for CH2: the label panel is re-added, the probe type and
            // coupling are shown, and the volt/div label gets lime-on-black colors.
            if (ch2On == true) {
                if (windowIsNormalized == false) {
                    mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
                    mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
                }
                if (ch2VoltageProbe == true) {
                    buttonCh2VProbe.Background = paint.getOnBrush();
                    buttonCh2AProbe.Background = paint.getOffBrush();
                    VProbeResizedWindowCh2.Header = "√ Voltage Probe";
                    IProbeResizedWindowCh2.Header = "  Current Probe";
                } else {
                    buttonCh2VProbe.Background = paint.getOffBrush();
                    buttonCh2AProbe.Background = paint.getOnBrush();
                    VProbeResizedWindowCh2.Header = " Voltage Probe";
                    IProbeResizedWindowCh2.Header = "√ Current Probe";
                }
                ch2.Content = "CH2 ON";
                ch2ResizedWindow.Header = " Turn Off CH2";
                ch2.Background = paint.getOnBrush();
                buttonCh2.Background = paint.getOnBrush();
                ch2_volt_div.Background = System.Windows.Media.Brushes.Black;
                ch2_volt_div.Foreground = System.Windows.Media.Brushes.Lime;
                ch2vLess.Background = paint.getBrush();
                ch2vMore.Background = paint.getBrush();
                buttonCh2Probe.Background = paint.getBrush();
                // The same index mapping as for CH1: 0 is DC, 1 is GND, 2 is AC, and any other
                // value leaves the buttons as they were.
                switch (acDcIndexCh2) {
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
            } else {
                // Turning CH2 off clears both the sum and the difference flags, because each of
                // them needs both channels, and also clears CH2 invert and its voltage cursor.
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
                ch2_volt_div.Background = System.Windows.Media.Brushes.Transparent;
                ch2_volt_div.Foreground = System.Windows.Media.Brushes.Transparent;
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

            if (invCh2 == true) {
                invertCh2.Background = paint.getOnBrush();
                invertCh2ResizedWindow.Header = "√ Invert CH2";
            } else {
                invertCh2.Background = paint.getOffBrush();
                invertCh2ResizedWindow.Header = "  Invert CH2";
            }

            // Painted after the CH2 branch, so a difference flag cleared by turning CH2 off shows
            // as off in this same call.
            if (ch1MinusCh2 == true) {
                Ch1MinusCh2.Background = paint.getOnBrush();
                ch1MinusCh2ResizedWindowCh1.Header = "√ CH1 - CH2";
                ch1MinusCh2ResizedWindowCh2.Header = "√ CH1 - CH2";
            } else {
                Ch1MinusCh2.Background = paint.getOffBrush();
                ch1MinusCh2ResizedWindowCh1.Header = "  CH1 - CH2";
                ch1MinusCh2ResizedWindowCh2.Header = "  CH1 - CH2";
            }
            // The controls that apply to the whole scope are painted active only while at least
            // one channel is on. The else branch at 452 both dims them and resets their settings
            // to defaults.
            if (ch1On || ch2On) {
                // With the bandwidth limit on, the boxes are editable and show the current
                // scopeBandwidth. With it off, the boxes are locked and show the full bandwidth
                // chosen by the chain below.
                if (bandwidthLimit == true) {
                    buttonBandwidthLimit.Background = paint.getOnBrush();
                    buttonBandwidthLimitResizedWindow.Background = paint.getOnBrush();
                    textBoxBandwidth.IsEnabled = true;
                    textBoxBandwidthResizedWindow.IsEnabled = true;
                    textBoxBandwidth.Text = System.Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = System.Convert.ToString(scopeBandwidth);
                } else {
                    buttonBandwidthLimit.Background = paint.getOffBrush();
                    buttonBandwidthLimitResizedWindow.Background = paint.getOffBrush();
                    // The full bandwidth is chosen by instrument variant. Menu.sl907 takes
                    // priority and gives 60. Otherwise calibrate.FreqCode 3, 2 and 1 give 1000,
                    // 500 and 300, and any other code gives 100. For example, FreqCode 2 without
                    // sl907 sets 500 in both boxes.
                    if (Menu.sl907) {
                        scopeBandwidth = 60;
                    } else if (calibrate.FreqCode == 3) {
                        scopeBandwidth = 1000;
                    } else if (calibrate.FreqCode == 2) {
                        scopeBandwidth = 500;
                    } else if (calibrate.FreqCode == 1) {
                        scopeBandwidth = 300;
                    } else {
                        scopeBandwidth = 100;
                    }
                    if (calibrate.SF900) {
                        scopeBandwidth = 500;
                    }
                    if (calibrate.SF900) {
                        scopeBandwidth = 1000;
                    }
                    textBoxBandwidth.Text = System.Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = System.Convert.ToString(scopeBandwidth);
                    textBoxBandwidth.IsEnabled = false;
                    textBoxBandwidthResizedWindow.IsEnabled = false;
                }

                // The resized layout shows the XY and YT states with fixed red or black brushes
                // instead of the paint on/off brushes used by the main buttons.
                if (xy == true) {
                    XY.Background = paint.getOnBrush();
                    buttonXYResizedWindow.Background = System.Windows.Media.Brushes.Red;
                } else {
                    XY.Background = paint.getOffBrush();
                    buttonXYResizedWindow.Background = System.Windows.Media.Brushes.Black;
                }

                if (yt == true) {
                    buttonYT.Background = paint.getOnBrush();
                    buttonYTResizedWindow.Background = System.Windows.Media.Brushes.Red;
                } else {
                    buttonYT.Background = paint.getOffBrush();
                    buttonYTResizedWindow.Background = System.Windows.Media.Brushes.Black;
                }

                // Zoom, time-base and measure buttons get the normal brush while a channel is on,
                // and the off brush in the else branch.
                buttonMeausre.Background = paint.getBrush();
                buttonZoomIn.Background = paint.getBrush();
                buttonZoomOut.Background = paint.getBrush();
                buttonZoomInResizedWindow.Background = paint.getBrush();
                buttonZoomOutResizedWindow.Background = paint.getBrush();
                timeLess.Background = paint.getBrush();
                timeMore.Background = paint.getBrush();
                time_label.Background = System.Windows.Media.Brushes.Black;
                time_label.Foreground = System.Windows.Media.Brushes.Lime;

                // trigIndex selects the highlighted source: 1 is CH1, 2 is CH2, 3 is the alternate
                // trigger and 0 is the external trigger. The other three source buttons are
                // painted off. Any other value leaves all four unchanged.
                if (trigIndex == 1) {
                    ch1Trigger.Background = paint.getOnBrush();
                    ch2Trigger.Background = paint.getOffBrush();
                    altTrigger.Background = paint.getOffBrush();
                    ExTrigger.Background = paint.getOffBrush();
                    if (risingTrig) {
                        trigRising.Background = paint.getOnBrush();
                    }
                } else if (trigIndex == 2) {
                    ch2Trigger.Background = paint.getOnBrush();
                    ch1Trigger.Background = paint.getOffBrush();
                    ExTrigger.Background = paint.getOffBrush();
                    altTrigger.Background = paint.getOffBrush();
                    if (risingTrig) {
                        trigRising.Background = paint.getOnBrush();
                    }
                } else if (trigIndex == 3) {
                    altTrigger.Background = paint.getOnBrush();
                    ch2Trigger.Background = paint.getOffBrush();
                    ch1Trigger.Background = paint.getOffBrush();
                    ExTrigger.Background = paint.getOffBrush();
                    if (risingTrig) {
                        trigRising.Background = paint.getOnBrush();
                    }
                } else if (trigIndex == 0) {
                    ExTrigger.Background = paint.getOnBrush();
                    ch1Trigger.Background = paint.getOffBrush();
                    ch2Trigger.Background = paint.getOffBrush();
                    altTrigger.Background = paint.getOffBrush();
                    if (risingTrig) {
                        trigRising.Background = paint.getOnBrush();
                    }
                }

                // The edge buttons in both layouts are always set as a pair here, so exactly one
                // of rising or falling shows as on.
                if (risingTrig == true) {
                    trigRising.Background = paint.getOnBrush();
                    trigFalling.Background = paint.getOffBrush();
                    risingTriggerResizedWindow.Background = paint.getOnBrush();
                    fallingTriggerResizedWindow.Background = paint.getOffBrush();
                } else {
                    trigFalling.Background = paint.getOnBrush();
                    trigRising.Background = paint.getOffBrush();
                    risingTriggerResizedWindow.Background = paint.getOffBrush();
                    fallingTriggerResizedWindow.Background = paint.getOnBrush();
                }

                // The time cursor and the two voltage-cursor buttons reflect their flags. A
                // voltage flag cleared by a channel-off branch above therefore shows as off here.
                if (measureTime == true) {
                    measureTimeBotton.Background = paint.getOnBrush();
                    timeMarkerResizedWindow.Background = paint.getOnBrush();
                } else {
                    measureTimeBotton.Background = paint.getOffBrush();
                    timeMarkerResizedWindow.Background = paint.getOffBrush();
                }

                if (meausreVoltCh1) {
                    ch1DeltaV.Background = paint.getOnBrush();
                    ch1MarkerResizedWindow.Background = paint.getOnBrush();
                } else {
                    ch1DeltaV.Background = paint.getOffBrush();
                    ch1MarkerResizedWindow.Background = paint.getOffBrush();
                }

                if (meausreVoltCh2) {
                    ch2DeltaV.Background = paint.getOnBrush();
                    ch2MarkerResizedWindow.Background = paint.getOnBrush();
                } else {
                    ch2DeltaV.Background = paint.getOffBrush();
                    ch2MarkerResizedWindow.Background = paint.getOffBrush();
                }
            } else {
                // Both channels are off. This branch locks the bandwidth box at the variant's full
                // bandwidth and dims every scope-wide control. It also resets the settings to
                // defaults: CH1 rising-edge trigger, auto trigger mode, regular sampling, no
                // bandwidth limit, and XY, time cursor and reference signal off. Since trigIndex
                // and risingTrig are changed before the check at 550, a changed value reaches
                // getTrigger in this call.
                buttonBandwidthLimit.Background = paint.getOffBrush();
                if (Menu.sl907) {
                    scopeBandwidth = 60;
                } else if (calibrate.FreqCode == 3) {
                    scopeBandwidth = 1000;
                } else if (calibrate.FreqCode == 2) {
                    scopeBandwidth = 500;
                } else if (calibrate.FreqCode == 1) {
                    scopeBandwidth = 300;
                } else {
                    scopeBandwidth = 100;
                }
                textBoxBandwidth.Text = System.Convert.ToString(scopeBandwidth);
                textBoxBandwidth.IsEnabled = false;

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
                time_label.Background = System.Windows.Media.Brushes.Transparent;
                time_label.Foreground = System.Windows.Media.Brushes.Transparent;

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

                sampling = true;
                pk_detect = false;
                envelope = false;
                average = false;
                bandwidthLimit = false;
            }
            // getScaling runs before the labels below are built from ch1VerticalScalePerDiv,
            // ch1DivUnit and the CH2 equivalents. For example, a scale of 2 with the unit "mV"
            // gives the text "2mV/Div".
            getScaling();

            ch1_volt_div.Content = System.Convert.ToString(ch1VerticalScalePerDiv) + ch1DivUnit + "/Div";
            ch2_volt_div.Content = System.Convert.ToString(ch2VerticalScalePerDiv) + ch2DivUnit + "/Div";
            ch1_volt_divResizedWindow.Content = System.Convert.ToString(ch1VerticalScalePerDiv) + ch1DivUnit + "/Div";
            ch2_volt_divResizedWindow.Content = System.Convert.ToString(ch2VerticalScalePerDiv) + ch2DivUnit + "/Div";

            // The volt/div tick labels are refilled only in the non-normalized layout, the same
            // layout whose label panels are removed and re-added above.
            if (windowIsNormalized == false) {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
            }
            // getTimeDiv runs before the time label is built from timeDivVals[timeDivIndex], so
            // timeDivIndex must be a valid index into timeDivVals at this point.
            getTimeDiv();
            time_label.Content = System.Convert.ToString(timeDivVals[timeDivIndex]) +
                                   timeLabelUnit + "/Div";
            time_labelResizedWindow.Content = System.Convert.ToString(timeDivVals[timeDivIndex]) +
                       timeLabelUnit + "/Div";

            // A new time base recomputes the sampling rate and cancels the time cursor and any
            // zoom by resetting zoomInInitialPoint to 0. In the non-normalized layout it also
            // refills the time labels. For example, moving timeDivIndex from 5 to 6 takes this
            // path once; the next call sees both values equal.
            if (timeDivIndex != previousTimeDivIndex) {
                getsamplingRate();
                measureTime = false;
                zoomOut = false;
                zoomInInitialPoint = 0;
                if (windowIsNormalized == false) {
                    fillTheTimeLabels();
                }
            }

            // The trigger is reprogrammed only when its source or edge differs from the last call.
            // Because getTrigger runs in this same call, defaults or measurement-driven values set
            // above are applied right away.
            if ((trigIndex != previousTrigIndex) ||
                (risingTrig != previousRisingTrig)) {
                getTrigger();
            }

            // A new CH1 volt/div or on/off state fetches the CH1 gain data over USB. Unless
            // settings are being loaded, it also zeroes the vertical position and sets the
            // mouse-position reset flag, so a loaded position is kept while a manual range change
            // starts from center.
            if ((ch1VDivIndex != previousch1VDivIndex) || (ch1On != previousCh1On)) {
                getCh1USBdataForTheGainSettings();
                if (loadSettings == false) {
                    ch1PositionAdustValue = 0;
                    ch1MousePositionReset = true;
                }
            }

            if ((ch2VDivIndex != previousch2VDivIndex) || (ch2On != previousCh2On)) {
                getCh2USBdataForTheGainSettings();
                if (loadSettings == false) {
                    ch2PositionAdustValue = 0;
                    ch2MousePositionReset = true;
                }
            }

            // Any change to either channel's volt/div index, on/off state, probe factor or probe
            // type marks the range as changed and recalibrates the gains. This method sets
            // scopeRangeHasBeenChanged but never clears it.
            if (((ch1VDivIndex != previousch1VDivIndex) ||
                (ch2VDivIndex != previousch2VDivIndex)) ||
                ((ch1On != previousCh1On) || (ch2On != previousCh2On) ||
                (ch1ProbeSetting != previousCh1ProbeSetting) ||
                (ch2ProbeSetting != previousCh2ProbeSetting) ||
                (ch1VoltageProbe != previousCh1VoltageProbe) ||
                (ch2VoltageProbe != previousCh2VoltageProbe))) {
                scopeRangeHasBeenChanged = true;
                changeGainsAndCalibrate();
            }

            // The coupling is sent to the hardware only when either channel's AC/DC index differs
            // from the last call, including changes forced at 29.
            if ((acDcIndexCh1 != previousAcDcIndexCh1) ||
                (acDcIndexCh2 != previousAcDcIndexCh2)) {
                changeACDCSetting();
            }
            // While settings are being loaded, coupling and gains are applied even when the loaded
            // values match the previous snapshot. This makes sure a loaded configuration reaches
            // the instrument.
            if (loadSettings) {
                changeACDCSetting();
                changeGainsAndCalibrate();
            }

            // The snapshot has to come last so that the next call compares against the state that
            // was just applied. If a field is left out, its change block keeps firing on every
            // later call once the value differs from its stale copy.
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
