/*
 * Turns each channel's raw minimum and peak sample values into Min, Max, peak-to-peak and
 * frequency readouts, showing "Clip" in red when a raw value is out of range. It also colours the
 * channel controls, tears down scope state when the window closes, and drives the probe popup,
 * whose type and attenuation choices feed getScaling. getScaling and getTimeDiv derive the
 * per-division scales and units from shared static indices and probe factors. getsamplingRate then
 * chooses hardware timing or software micro-timer sampling, and OnTimedEvent generates data on
 * each tick in software mode. ch1RangeInVolts and timeDiv link these steps, so they must be
 * current before updateMeasurementsInfo or softwareTimerBasedgetsamplingRate reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for Oscilloscope.xaml
    /// </summary>
    public partial class Oscilloscope : Window
    {
        #region UpdateMeasurementsInfo
        /// <summary>
        /// Recomputes every measurement label from the shared raw values ch1Min/ch1Peak and
        /// ch2Min/ch2Peak. It uses ch1RangeInVolts and ch2RangeInVolts, which getScaling sets
        /// before it rescales the per-division values for display, so the readings here are always
        /// in base volts or amps.
        /// </summary>
        private void updateMeasurementsInfo()
        {
            // While calibration runs, nothing is updated and every label keeps its previous text
            // and colour.
            if (SignalGenerator.calibrationIsBeingDone == false)
            {
                if (ch1On == true)
                {
                    double mi, ma;
                    // This is the raw data value at the channel's DC marker: the marker position
                    // is scaled from screen pixels to data units by numData/scopeScreenHeight,
                    // halfNumData is subtracted, and the result is negated. When the scaled
                    // position equals halfNumData, the offset is 0 and raw values are used as they
                    // stand.
                    double vMidScreenCh1 = -((OscilloscopeMouse.ch1DCPosition * (SignalGenerator.numData / scopeScreenHeight) - SignalGenerator.halfNumData));

                    //Substract data value from vMidScreen, multiply by ch1Range, and divide by the numData
                    mi = (ch1Min - vMidScreenCh1) * ch1RangeInVolts / SignalGenerator.numData;
                    // With an offset of 0 and a range of 8 V, a raw peak of numData/4 gives 8 ×
                    // 0.25 = 2 V. The full numData span maps onto the 8 divisions of the range.
                    ma = (ch1Peak - vMidScreenCh1) * ch1RangeInVolts / SignalGenerator.numData;

                    // The unit letter follows the probe type. The "m" prefix for small readings is
                    // added further down.
                    String ch1MarkerVolt = "V";
                    if (ch1VoltageProbe == false)
                    {
                        ch1MarkerVolt = "A";
                    }

                    // Peak-to-peak is taken here, before mi or ma is multiplied by 1000, so it is
                    // in base units. It gets its own milli check below.
                    double pp = Math.Abs(ma - mi);
                    // Only raw values within ±253 are converted. A value outside that band makes
                    // the label read "Clip" in red instead of a number.
                    if ((ch1Min <= 253) && (ch1Min >= -253))
                    {
                        // Magnitudes of 1 or more show two decimals in base units. Anything
                        // smaller is shown in milli units, rounded to a whole number. For example,
                        // mi = -0.0374 becomes "-37" under "Min. (mV)".
                        if (Math.Abs(mi) >= 1)
                        {
                            labelCh1MinLabel.Content = "Min. (" + ch1MarkerVolt + ")";
                            labelCh1Min.Content = String.Format("{0:0.00}", mi);
                        }
                        else // Otherwise just report it in milivolts
                        {
                            labelCh1MinLabel.Content = "Min. (m" + ch1MarkerVolt + ")";
                            mi = mi * 1000;
                            labelCh1Min.Content = String.Format("{0:0}", mi);
                        }
                        // The colour is set on every pass so that a label turned red by an earlier
                        // clip goes back to lime.
                        labelCh1Min.Foreground = Brushes.Lime;
                    }
                    else
                    {
                        labelCh1Min.Content = "Clip";
                        labelCh1Min.Foreground = Brushes.Red;
                    }

                    if ((ch1Peak <= 253) && (ch1Peak >= -253))
                    {
                        if (Math.Abs(ma) >= 1)
                        {
                            labelCh1MaxLabel.Content = "Max. (" + ch1MarkerVolt + ")";
                            labelCh1Max.Content = String.Format("{0:0.00}", ma);
                        }
                        else // Otherwise just report it in milivolts
                        {
                            labelCh1MaxLabel.Content = "Max. (m" + ch1MarkerVolt + ")";
                            ma = ma * 1000;
                            labelCh1Max.Content = String.Format("{0:0}", ma);
                        }
                        labelCh1Max.Foreground = Brushes.Lime;
                    }
                    else
                    {
                        labelCh1Max.Content = "Clip";
                        labelCh1Max.Foreground = Brushes.Red;
                    }

                    // Peak-to-peak reads "Clip" as soon as the minimum is below -253 or the peak
                    // is above 253, even if the other end is within range.
                    if (ch1Min < -253 || ch1Peak > 253)
                    {
                        labelCh1PeakToPeak.Content = "Clip";
                        labelCh1PeakToPeak.Foreground = Brushes.Red;
                    }
                    else
                    {
                        // For example, pp = 0.25 shows as "250" under "mVp-p", and pp = 3.456
                        // shows as "3.46" under "Vp-p".
                        if (pp >= 1)
                        {
                            labelCh1PeakToPeakLabel.Content = ch1MarkerVolt + "p-p";
                            labelCh1PeakToPeak.Content = String.Format("{0:0.00}", pp);
                        }
                        else // Otherwise just report it in milivolts
                        {
                            labelCh1PeakToPeakLabel.Content = "m" + ch1MarkerVolt + "p-p";
                            pp = pp * 1000;
                            labelCh1PeakToPeak.Content = String.Format("{0:0}", pp);
                        }
                        labelCh1PeakToPeak.Foreground = Brushes.Lime;
                    }

                    //Displaying frequency
                    double f0Ch1 = SignalGenerator.ch1Frequency;

                    // When channel 1 is the reference and a reference frequency above 1 Hz is set,
                    // that reference replaces the measured value.
                    if ((Oscilloscope.ch1IsUsedAsTheRefFreq == true) && (Oscilloscope.refFrequency > 1))
                    {
                        f0Ch1 = Oscilloscope.refFrequency;
                    }

                    // When channel 2 is the reference and its frequency was found, channel 1 is
                    // scaled by the same ratio the reference applies to channel 2. For example,
                    // ch1 = 2000 Hz, ch2 = 1000 Hz and ref = 1050 Hz give 2000 × 1050 / 1000 =
                    // 2100 Hz. This check runs second, so it wins if both reference flags are set.
                    if ((Oscilloscope.ch2IsUsedAsTheRefFreq == true) && (SignalGenerator.ch2CanNotFindFrequency == false) && (Oscilloscope.refFrequency > 1))
                    {
                        f0Ch1 = (SignalGenerator.ch1Frequency * Oscilloscope.refFrequency) / SignalGenerator.ch2Frequency;
                    }


                    labelCh1FreqLabel.Content = "F0 (Hz)";
                    labelCh1Freq.Content = String.Format("{0:0.0}", f0Ch1);
                    // The "NA" text replaces only the Hz reading. The KHz and MHz checks below run
                    // afterwards and rewrite the label whenever f0Ch1 is above their threshold.
                    if (SignalGenerator.ch1CanNotFindFrequency == true)
                    {
                        labelCh1Freq.Content = "NA";
                    }

                    // The thresholds are checked in rising order, so the largest one that applies
                    // decides the unit. For example, 2,500,000 Hz first becomes "2500.0000" KHz
                    // and then "2.5000000" MHz.
                    if (f0Ch1 > 1000)
                    {
                        labelCh1FreqLabel.Content = "F0 (KHz)";
                        labelCh1Freq.Content = String.Format("{0:0.0000}", (f0Ch1 / 1000));
                    }

                    if (f0Ch1 > 1000000)
                    {
                        labelCh1FreqLabel.Content = "F0 (MHz)";
                        labelCh1Freq.Content = String.Format("{0:0.0000000}", (f0Ch1 / 1000000));
                    }

                }

                // Channel 2 repeats the channel 1 steps using its own DC position, range, probe
                // type and raw extremes. Channel 1 is the reference partner here.
                if (ch2On == true)
                {
                    double mi, ma;
                    // The same DC-marker offset as vMidScreenCh1, taken from the channel 2 marker
                    // position.
                    double vMidScreen = -((OscilloscopeMouse.ch2DCPosition * (SignalGenerator.numData / scopeScreenHeight) - SignalGenerator.halfNumData));


                    //Substract data value from vMidScreen, multiply by ch2Range, and divide by the numData
                    mi = (ch2Min - vMidScreen) * ch2RangeInVolts / SignalGenerator.numData;
                    ma = (ch2Peak - vMidScreen) * ch2RangeInVolts / SignalGenerator.numData;

                    String ch2MarkerVolt = "V";
                    if (ch2VoltageProbe == false)
                    {
                        ch2MarkerVolt = "A";
                    }

                    double pp = Math.Abs(ma - mi);
                    // The same ±253 raw band decides between a value and a red "Clip" for channel
                    // 2.
                    if (ch2Min <= 253 && ch2Min >= -253)
                    {
                        if (Math.Abs(mi) >= 1)
                        {
                            labelCh2MinLabel.Content = "Min. (" + ch2MarkerVolt + ")";
                            labelCh2Min.Content = String.Format("{0:0.00}", mi);
                        }
                        else // Otherwise just report it in milivolts
                        {
                            labelCh2MinLabel.Content = "Min. (m" + ch2MarkerVolt + ")";
                            mi = mi * 1000;
                            labelCh2Min.Content = String.Format("{0:0}", mi);
                        }
                        labelCh2Min.Foreground = Brushes.Lime;
                    }
                    else
                    {
                        labelCh2Min.Content = "Clip";
                        labelCh2Min.Foreground = Brushes.Red;
                    }

                    if (ch2Peak <= 253 && ch2Peak >= -253)
                    {
                        if (Math.Abs(ma) >= 1)
                        {
                            labelCh2MaxLabel.Content = "Max. (" + ch2MarkerVolt + ")";
                            labelCh2Max.Content = String.Format("{0:0.00}", ma);
                        }
                        else // Otherwise just report it in milivolts
                        {
                            labelCh2MaxLabel.Content = "Max. (m" + ch2MarkerVolt + ")";
                            ma = ma * 1000;
                            labelCh2Max.Content = String.Format("{0:0}", ma);
                        }
                        labelCh2Max.Foreground = Brushes.Lime;
                    }
                    else
                    {
                        labelCh2Max.Content = "Clip";
                        labelCh2Max.Foreground = Brushes.Red;
                    }

                    if (ch2Min < -253 || ch2Peak > 253)
                    {
                        labelCh2PeakToPeak.Content = "Clip";
                        labelCh2PeakToPeak.Foreground = Brushes.Red;
                    }
                    else
                    {
                        if (pp >= 1)
                        {
                            labelCh2PeakToPeakLabel.Content = ch2MarkerVolt + "p-p";
                            labelCh2PeakToPeak.Content = String.Format("{0:0.00}", pp);
                        }
                        else // Otherwise just report it in milivolts
                        {
                            labelCh2PeakToPeakLabel.Content = "m" + ch2MarkerVolt + "p-p";
                            pp = pp * 1000;
                            labelCh2PeakToPeak.Content = String.Format("{0:0}", pp);
                        }
                        labelCh2PeakToPeak.Foreground = Brushes.Lime;
                    }

                    //Displaying frequency
                    double f0Ch2 = SignalGenerator.ch2Frequency;

                    // When channel 2 is the reference and its value is above 1 Hz, the reference
                    // replaces the measured channel 2 frequency.
                    if ((Oscilloscope.ch2IsUsedAsTheRefFreq == true) && (Oscilloscope.refFrequency > 1))
                    {
                        f0Ch2 = Oscilloscope.refFrequency;
                    }

                    // When channel 1 is the reference and was found, channel 2 is scaled by
                    // ref/ch1Frequency. This check runs after the direct replacement, so it takes
                    // precedence.
                    if ((Oscilloscope.ch1IsUsedAsTheRefFreq == true) && (SignalGenerator.ch1CanNotFindFrequency == false) && (Oscilloscope.refFrequency > 1))
                    {
                        f0Ch2 = (SignalGenerator.ch2Frequency * Oscilloscope.refFrequency) / SignalGenerator.ch1Frequency;
                    }


                    labelCh2FreqLabel.Content = "F0 (Hz)";
                    labelCh2Freq.Content = String.Format("{0:0.0}", f0Ch2);
                    if (SignalGenerator.ch2CanNotFindFrequency == true)
                    {
                        labelCh2Freq.Content = "NA";
                    }

                    // The KHz and then MHz rescaling works as for channel 1 and can overwrite the
                    // "NA" set just above.
                    if (f0Ch2 > 1000)
                    {
                        labelCh2FreqLabel.Content = "F0 (KHz)";
                        labelCh2Freq.Content = String.Format("{0:0.0000}", (f0Ch2 / 1000));
                    }

                    if (f0Ch2 > 1000000)
                    {
                        labelCh2FreqLabel.Content = "F0 (MHz)";
                        labelCh2Freq.Content = String.Format("{0:0.0000000}", (f0Ch2 / 1000000));
                    }
                }
            }
        }
        #endregion

        #region Colors
        /// <summary>
        /// Applies the current channel colours ch1C and ch2C. Call it again after either colour
        /// changes, because each control receives a new SolidColorBrush built from the colour value
        /// at call time.
        /// </summary>
        private void getColors()
        {
            getCh1Colors();
            getCh2Colors();
        }
        private void getCh1Colors()
        {
            // Every scale label, the unit label, the resized-window controls and the channel
            // button get the channel 1 colour, so the axis text matches that trace.
            labelv0Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelUnitCh1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv1Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv2Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv3Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv4Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv5Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv6Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv7Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            labelv8Ch1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);

            ch1_volt_divResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            ch1MarkerResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            ch1vLessResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            ch1vMoreResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
            buttonCh1.Foreground = new SolidColorBrush(Oscilloscope.ch1C);
        }

        private void getCh2Colors()
        {
            labelv0Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelUnitCh2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv1Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv2Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv3Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv4Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv5Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv6Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv7Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            labelv8Ch2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);

            ch2_volt_divResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            ch2MarkerResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            ch2vLessResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            ch2vMoreResizedWindow.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
            buttonCh2.Foreground = new SolidColorBrush(Oscilloscope.ch2C);
        }
        #endregion

        #region Form Close
        /// <summary>
        /// Closing the window runs the whole teardown in getClosingSetUP.
        /// </summary>
        private void scopeWindow_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        /// <summary>
        /// Returns the program from scope mode to its idle state. It removes the overlay elements
        /// m, bp and c from the grid, switches dataRecorder back to hardware timing with the
        /// micro-timer disabled, reconfigures the device, and detaches OnTimedEvent so the timer
        /// can no longer call SignalGenerator.generateData.
        /// </summary>
        private void getClosingSetUP()
        {
            // A separate measurement window is asked to close through a shared flag only when one
            // was added.
            if (scopeMeasureWindowIsAdded == true)
            {
                closeMeasurementWindow = true;
            }
            Menu.menuSetUpNeedsToBeChanged = true;
            reset();
            mainGrid.Children.Remove(m);
            mainGrid.Children.Remove(bp);
            mainGrid.Children.Remove(c);
            // Triggering is turned off and the window is normalized before the scope is marked as
            // no longer active in Menu.
            Oscilloscope.doNotUseTriggering = true;
            normalizeTheWindow();
            Menu.scope = false;
            dataRecorder.hardwareBasedTiming = true;
            Menu.menuSetUpNeedsToBeChanged = true;
            // timerIsReady is cleared, so OnTimedEvent does nothing if a tick is already in
            // progress before the handler is detached below.
            dataRecorder.timerIsReady = false;
            dataRecorder.microTimerIsEnabled = false;
            // The flag is cleared before it is passed to getFirstWordByteLSB, which therefore
            // receives false. setScope is called after that.
            USBDevice.onePacketTransfer = false;
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.setScope();
            microTimer.Interval = 1;
            // Removing a newly built delegate still detaches the handler, because C# delegate
            // removal matches on target and method, not on the delegate instance.
            microTimer.MicroTimerElapsed -= new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            Menu.logger = false;

            GC.Collect();
        }

        ~Oscilloscope()
        {
            GC.Collect();
        }
        #endregion



        #region Private Probe Methods
        /// <summary>
        /// The shared probe popup disappears as soon as the pointer leaves it.
        /// </summary>
        private void probeOption_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
        }

        /// <summary>
        /// Opens the shared probe popup for channel 1, but only when neither calibration is running
        /// and the channel is on. The popup is removed before it is added because WPF throws if an
        /// element that is already a child is added again.
        /// </summary>
        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            if ((scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false) && (Oscilloscope.ch1On == true))
            {
                mainGrid.Children.Remove(probeOptions);
                mainGrid.Children.Add(probeOptions);
                probeOptions.Visibility = Visibility.Visible;
                if (windowIsNormalized == true)
                {
                    // A normalized window uses a fixed popup position. Otherwise the popup sits
                    // 110 units to the right of the channel 1 menu.
                    probeOptions.Margin = new Thickness(788, 90, 0, 0);
                }
                else
                {
                    probeOptions.Margin = new Thickness(menuCh1.Margin.Left + 110, menuCh1.Margin.Top, 0, 0);
                }
                // This flag decides which channel the attenuation buttons (pp01 … p1000) write to
                // until a probe button is clicked again.
                ch1ProbeIsSelected = true;
            }
        }

        /// <summary>
        /// Opens the same popup for channel 2. The fixed position is lower, and the flag is cleared
        /// so that attenuation clicks go to channel 2.
        /// </summary>
        private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
        {
            if ((scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false) && (Oscilloscope.ch2On == true))
            {
                mainGrid.Children.Remove(probeOptions);
                mainGrid.Children.Add(probeOptions);
                probeOptions.Visibility = Visibility.Visible;
                if (windowIsNormalized == true)
                {
                    probeOptions.Margin = new Thickness(788, 320, 0, 0);
                }
                else
                {
                    probeOptions.Margin = new Thickness(menuCh2.Margin.Left + 110, menuCh2.Margin.Top, 0, 0);
                }

                ch1ProbeIsSelected = false;
            }
        }

        /// <summary>
        /// Sets channel 1 to a voltage probe. getScaling and updateMeasurementsInfo choose V or A
        /// from this flag, and then getSetUp is called.
        /// </summary>
        private void buttonCh1VProbe_Click(object sender, RoutedEventArgs e)
        {
            if ((scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false) && (Oscilloscope.ch1On == true))
            {
                ch1VoltageProbe = true;

                getSetUp();
            }
        }

        /// <summary>
        /// Sets channel 1 to a current probe, so its units read A, mA, uA or KA.
        /// </summary>
        private void buttonCh1AProbe_Click(object sender, RoutedEventArgs e)
        {
            if ((scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false) && (Oscilloscope.ch1On == true))
            {
                ch1VoltageProbe = false;

                getSetUp();
            }
        }

        /// <summary>
        /// The same voltage-probe switch for channel 2, with the same calibration and channel-on
        /// guard.
        /// </summary>
        private void buttonCh2VProbe_Click(object sender, RoutedEventArgs e)
        {
            if ((scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false) && (Oscilloscope.ch2On == true))
            {
                ch2VoltageProbe = true;

                getSetUp();
            }
        }

        /// <summary>
        /// Sets channel 2 to a current probe, so its units read A, mA, uA or KA.
        /// </summary>
        private void buttonCh2AProbe_Click(object sender, RoutedEventArgs e)
        {
            if ((scopeIsbeingcalibrated == false) && (ArbitraryGenerator.arbgenIsbeingcalibrated == false) && (Oscilloscope.ch2On == true))
            {
                ch2VoltageProbe = false;

                getSetUp();
            }
        }

        /// <summary>
        /// Every attenuation handler from here to p1000 sets the factor for whichever channel the
        /// last probe button picked, then calls getSetUp. Unlike the V/A handlers, they check
        /// neither calibration nor whether the channel is on.
        /// </summary>
        private void pp01_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                // getScaling multiplies the volts-per-division table value by this factor. For
                // example, 0.01 with 0.5 V/div gives 5 mV/div.
                ch1ProbeSetting = 0.01;
            }
            else
            {
                ch2ProbeSetting = 0.01;
            }

            getSetUp();
        }

        private void pp02_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 0.02;
            }
            else
            {
                ch2ProbeSetting = 0.02;
            }

            getSetUp();
        }

        private void pp05_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 0.05;
            }
            else
            {
                ch2ProbeSetting = 0.05;
            }

            getSetUp();
        }

        /// <summary>
        /// The factors run in 1-2-5 steps from 0.01 to 1000. Each handler differs only in the value
        /// it writes.
        /// </summary>
        private void pp1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 0.1;
            }
            else
            {
                ch2ProbeSetting = 0.1;
            }
            getSetUp();
        }

        private void pp2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 0.2;
            }
            else
            {
                ch2ProbeSetting = 0.2;
            }

            getSetUp();
        }

        private void pp5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 0.5;
            }
            else
            {
                ch2ProbeSetting = 0.5;
            }

            getSetUp();
        }

        /// <summary>
        /// A factor of 1 leaves the table value unchanged.
        /// </summary>
        private void p1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 1;
            }
            else
            {
                ch2ProbeSetting = 1;
            }

            getSetUp();
        }

        private void p2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 2;
            }
            else
            {
                ch2ProbeSetting = 2;
            }

            getSetUp();
        }

        private void p5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 5;
            }
            else
            {
                ch2ProbeSetting = 5;
            }

            getSetUp();
        }

        /// <summary>
        /// A factor of 10 turns a 0.5 V/div table value into 5 V/div.
        /// </summary>
        private void p10_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 10;
            }
            else
            {
                ch2ProbeSetting = 10;
            }

            getSetUp();
        }

        private void p20_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 20;
            }
            else
            {
                ch2ProbeSetting = 20;
            }

            getSetUp();
        }

        private void p50_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 50;
            }
            else
            {
                ch2ProbeSetting = 50;
            }

            getSetUp();
        }

        private void p100_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 100;
            }
            else
            {
                ch2ProbeSetting = 100;
            }

            getSetUp();
        }

        private void p200_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 200;
            }
            else
            {
                ch2ProbeSetting = 200;
            }

            getSetUp();
        }

        private void p500_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 500;
            }
            else
            {
                ch2ProbeSetting = 500;
            }

            getSetUp();
        } 

        /// <summary>
        /// The largest factor. For example, 1000 × 2 V/div gives 2000, which getScaling displays as
        /// 2 KV.
        /// </summary>
        private void p1000_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected == true)
            {
                ch1ProbeSetting = 1000;
            }
            else
            {
                ch2ProbeSetting = 1000;
            }

            getSetUp();
        }
        #endregion

        #region Time Base and Clock Calculations
        /// <summary>
        /// Derives each channel's per-division scale as probe factor × voltPerDivVals[index] and
        /// its full-screen range as 8 divisions. It then rescales the per-division value for
        /// display only. The range and ch1ToCh2Sensetivity are computed first, so they stay in base
        /// units.
        /// </summary>
        public static void getScaling()
        {
            ch1VerticalScalePerDiv = ch1ProbeSetting * voltPerDivVals[ch1VDivIndex];
            ch2VerticalScalePerDiv = ch2ProbeSetting * voltPerDivVals[ch2VDivIndex];

            ch1RangeInVolts = 8 * ch1VerticalScalePerDiv;
            ch2RangeInVolts = 8 * ch2VerticalScalePerDiv;

            // The ratio uses the unscaled per-division values. A channel shown in mV compared with
            // one shown in V therefore still gives the true ratio.
            ch1ToCh2Sensetivity = ch1VerticalScalePerDiv / ch2VerticalScalePerDiv;

            // Determine whether values should be displayed in V, mV, uV for ch1
            if (Oscilloscope.ch1VoltageProbe == true)
            {
                ch1DivUnit = "V";
                // The checks run in order: above 1000 becomes K, below 0.001 becomes micro, below
                // 1 becomes milli, and anything else stays in base units. For example, 0.1 × 0.005
                // = 0.0005 gives 500 uV, and exactly 1000 stays at 1000 V.
                if (ch1VerticalScalePerDiv > 1000)
                {
                    ch1VerticalScalePerDiv = ch1VerticalScalePerDiv / 1000;
                    ch1DivUnit = "KV";
                }
                else if (ch1VerticalScalePerDiv < 0.001)
                {
                    ch1VerticalScalePerDiv = ch1VerticalScalePerDiv * 1000000;
                    ch1DivUnit = "uV";
                }
                else if (ch1VerticalScalePerDiv < 1)
                {
                    ch1VerticalScalePerDiv = ch1VerticalScalePerDiv * 1000;
                    ch1DivUnit = "mV";
                }
            }
            else
            {
                // A current probe uses the same thresholds, with A in place of V.
                ch1DivUnit = "A";
                if (ch1VerticalScalePerDiv > 1000)
                {
                    ch1VerticalScalePerDiv = ch1VerticalScalePerDiv / 1000;
                    ch1DivUnit = "KA";
                }
                else if (ch1VerticalScalePerDiv < 0.001)
                {
                    ch1VerticalScalePerDiv = ch1VerticalScalePerDiv * 1000000;
                    ch1DivUnit = "uA";
                }
                else if (ch1VerticalScalePerDiv < 1)
                {
                    ch1VerticalScalePerDiv = ch1VerticalScalePerDiv * 1000;
                    ch1DivUnit = "mA";
                }
            }

            // Determine whether values should be displayed in V, mV, uV for ch2
            if (Oscilloscope.ch2VoltageProbe == true)
            {
                // Channel 2 uses the same unit selection, driven by ch2VoltageProbe.
                ch2DivUnit = "V";
                if (ch2VerticalScalePerDiv > 1000)
                {
                    ch2VerticalScalePerDiv = ch2VerticalScalePerDiv / 1000;
                    ch2DivUnit = "KV";
                }
                else if (ch2VerticalScalePerDiv < 0.001)
                {
                    ch2VerticalScalePerDiv = ch2VerticalScalePerDiv * 1000000;
                    ch2DivUnit = "uV";
                }
                else if (ch2VerticalScalePerDiv < 1)
                {
                    ch2VerticalScalePerDiv = ch2VerticalScalePerDiv * 1000;
                    ch2DivUnit = "mV";
                }
            }
            else
            {
                ch2DivUnit = "A";
                if (ch2VerticalScalePerDiv > 1000)
                {
                    ch2VerticalScalePerDiv = ch2VerticalScalePerDiv / 1000;
                    ch2DivUnit = "KA";
                }
                else if (ch2VerticalScalePerDiv < 0.001)
                {
                    ch2VerticalScalePerDiv = ch2VerticalScalePerDiv * 1000000;
                    ch2DivUnit = "uA";
                }
                else if (ch2VerticalScalePerDiv < 1)
                {
                    ch2VerticalScalePerDiv = ch2VerticalScalePerDiv * 1000;
                    ch2DivUnit = "mA";
                }
            }
        }

        /// <summary>
        /// Maps timeDivIndex to a unit band: above 29 is S, 21–29 is mS, 12–20 is uS, 3–11 is nS,
        /// and 0–2 is pS. Multiplying by timeMultiplier puts every band on the nS scale, so timeDiv
        /// is comparable across bands. For example, 2 in the mS band becomes 2,000,000.
        /// </summary>
        public static void getTimeDiv()
        {
            if (Oscilloscope.timeDivIndex > 29)
            {
                //division is in seconds
                timeMultiplier = 1000000000;
                timeDiv = timeMultiplier * timeDivVals[timeDivIndex];
                timeLabelUnit = "S";
            }
            else if (Oscilloscope.timeDivIndex > 20)
            {
                //division is in ms
                timeMultiplier = 1000000;
                timeDiv = timeMultiplier * timeDivVals[timeDivIndex];
                timeLabelUnit = "mS";
            }
            else if (Oscilloscope.timeDivIndex > 11)
            {
                //division is in us
                timeMultiplier = 1000;
                timeDiv = timeMultiplier * timeDivVals[timeDivIndex];
                timeLabelUnit = "uS";
            }
            else if (Oscilloscope.timeDivIndex > 2)
            {
                //division is in ns
                timeMultiplier = 1;
                // The nS band has a multiplier of 1, so the table value is used unchanged.
                timeDiv = (timeDivVals[timeDivIndex]);
                timeLabelUnit = "nS";
            }
            else
            {
                //division is in ps
                timeMultiplier = 0.001;
                timeDiv = timeMultiplier * timeDivVals[timeDivIndex];
                timeLabelUnit = "pS";
            }
            //found that at this timeDiv the measurement could average frequencies
            if(timeDiv < 500)
            {
                SignalGenerator.numberOfTimesfreqMustBeGood = 6; //increase this if noise is large
            }
            else
            {
                SignalGenerator.numberOfTimesfreqMustBeGood = 25;
            }
        }
        #endregion

        #region Timing/Process Related Methods
        /// <summary>
        /// The micro-timer tick handler. It acts only in software timing mode once the recorder's
        /// timer is ready. It generates new data only when no transfer is pending (justSent is
        /// false) and the previous data has been generated.
        /// </summary>
        private void OnTimedEvent(object sender, MicroTimerEventArgs timerEventArgs)
        {
            if (dataRecorder.hardwareBasedTiming == false)
            {
                if (dataRecorder.timerIsReady == true)
                {
                    //Check to Make sure calibration is not being delayed
                    if ((SignalGenerator.calibrationIsBeingDone == false) || (OscilloscopeMouse.positioningIsjustBegun == false))
                    {
                        if ((USBDevice.justSent == false) && (SignalGenerator.dataHasBeenGenerated == true))
                        {
                            SignalGenerator.generateData();
                        }
                    }
                }
            }
        }
        #endregion

        #region Math and Gain Methods
        /// <summary>
        /// Acts only when the time-base index differs from previousTimeDivIndex. Indices below 28
        /// use hardware timing, and 28 and above use the software micro-timer path.
        /// </summary>
        public static void getsamplingRate()
        {
            if (Oscilloscope.timeDivIndex != Oscilloscope.previousTimeDivIndex)
            {
                // Leaving software mode triggers one memory-size transfer before the flag is set,
                // so the device data is consistent when hardware timing resumes.
                if (Oscilloscope.timeDivIndex < 28)
                {
                    if (dataRecorder.hardwareBasedTiming == false)
                    {
                        //switch from software timing to hardware timing mode, send one time to make data consistent
                        USBDevice.doMemorySizeTransfer();
                    }
                    dataRecorder.hardwareBasedTiming = true;
                    Oscilloscope.hardwareBasedgetsamplingRate();
                }
                else
                {
                    Oscilloscope.softwareTimerBasedgetsamplingRate();
                }
            }
        }

        /// <summary>
        /// Configures software-timed sampling. It resets the generator's sampling rate and
        /// recalibrates gains, sends device settings only when they differ from the previously sent
        /// ones, then derives the micro-timer interval in microseconds and the sampling rate from
        /// timeDiv. Run getTimeDiv first.
        /// </summary>
        private static void softwareTimerBasedgetsamplingRate()
        {
            dataRecorder.timingIsChanged = true;

            SignalGenerator.resetSamplingRateToDefault();
            Oscilloscope.previousClockFromDDSForSampleRate = SignalGenerator.initialSamplingRate;
            Oscilloscope.changeGainsAndCalibrate();

            // divideByEight is always false on this path. setScope runs only when the previous
            // setting was true.
            bool divideByEight = false;
            USBDevice.getFirstWordByteLSB(2, divideByEight);

            if (divideByEight != Oscilloscope.previousDivideByEight)
            {
                USBDevice.setScope();
            }

            Oscilloscope.previousDivideByEight = divideByEight;

            // The packet bytes are set on every call, but the packet is sent only when the value
            // differs from the one last recorded in previousDivideByFour.
            byte _byte = 16;
            USBDevice.dataOut[1] = 1;
            USBDevice.dataOut[0] = 6;
            USBDevice.dataOut[3] = _byte;
            if (_byte != previousDivideByFour)
            {
                USBDevice.send();
            }

            //Keeps track of previous divideByFour divisor
            Oscilloscope.previousDivideByFour = _byte;

            dataRecorder.hardwareBasedTiming = false;
            dataRecorder.microTimerIsEnabled = true;
            // This spreads 10 divisions of timeDiv (on the nS scale) over 512 samples, in
            // microseconds. For example, 10 mS/div gives 1e7, then 10 × 1e7 / 1000 / 512 ≈ 195.3,
            // rounded to 195 µs. That gives about 5128.2 Hz sampling, with a Nyquist frequency of
            // about 2564.1 Hz.
            double tempInterval = (10 * Oscilloscope.timeDiv / 1000.0 / 512.0);
            microTimerInterval = (long)System.Math.Round(tempInterval);
            // The sampling rate, Nyquist frequency and sample time come from the interval before
            // any clamping below, so they describe the intended rate.
            SignalGenerator.samplingRate = 1000000.0 / microTimerInterval;
            SignalGenerator.Nyquist = SignalGenerator.samplingRate / 2.0;
            SignalGenerator.samplingTime = 1 / SignalGenerator.samplingRate;

            //The timer interval is limited to dataRecorder.maxMicroTimerInterval
            if (microTimerInterval <= dataRecorder.maxMicroTimerInterval)
            {
                dataRecorder.timeIntervalMultiplier = 1;
            }
            else
            {
                // For long intervals, the timer runs at a shorter interval and the multiplier is
                // stored alongside it. The new interval is max + (I − m·max)/m, so m × new
                // interval gives back the original I, apart from rounding in the division.
                dataRecorder.timeIntervalMultiplier = microTimerInterval / dataRecorder.maxMicroTimerInterval;
                microTimerInterval = dataRecorder.maxMicroTimerInterval + (microTimerInterval - dataRecorder.timeIntervalMultiplier * dataRecorder.maxMicroTimerInterval) / dataRecorder.timeIntervalMultiplier;
            }

            // The one-packet transfer is requested only after the interval and multiplier are
            // final.
            USBDevice.doOnePacketTransfer();
        }
        #endregion
    }
}
