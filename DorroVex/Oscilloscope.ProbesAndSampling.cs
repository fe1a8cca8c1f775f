/*
 * Handles the oscilloscope window's probe choices, its vertical and horizontal scale arithmetic,
 * its sample-rate setup and its teardown on close. Probe buttons store per-channel probe factors
 * and voltage-or-current mode in static fields, then call getSetUp; getScaling turns those factors
 * and the volts-per-division table into per-division values and unit labels. getDllSetUp compares
 * each setting with the copy saved on its previous run and calls only the steps whose inputs
 * changed. One of those steps is getsamplingRate, which uses hardware sample timing below
 * time-division index 28 and a software micro timer from 28 up. The saved copies are refreshed at
 * the end of getDllSetUp, so every step it calls still sees the old values.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for Oscilloscope.xaml
    /// </summary>
    public partial class Oscilloscope : Window
    {
        /// <summary>
        /// Applies the channel 2 colour ch2C to the channel 2 scale labels, unit label,
        /// resized-window controls and channel button; each control gets its own new brush, so no
        /// two controls share one brush instance.
        /// </summary>
        void getCh2Colors() 
        {
            labelv0Ch2.Foreground = new SolidColorBrush(ch2C);
            labelUnitCh2.Foreground = new SolidColorBrush(ch2C);
            labelv1Ch2.Foreground = new SolidColorBrush(ch2C);
            labelv2Ch2.Foreground = new SolidColorBrush(ch2C);
            labelv3Ch2.Foreground = new SolidColorBrush(ch2C);
            labelv4Ch2.Foreground = new SolidColorBrush(ch2C);
            labelv5Ch2.Foreground = new SolidColorBrush(ch2C);
            labelv6Ch2.Foreground = new SolidColorBrush(ch2C);
            labelv7Ch2.Foreground = new SolidColorBrush(ch2C);
            labelv8Ch2.Foreground = new SolidColorBrush(ch2C);
            ch2_volt_divResizedWindow.Foreground = new SolidColorBrush(ch2C);
            ch2MarkerResizedWindow.Foreground = new SolidColorBrush(ch2C);
            ch2vLessResizedWindow.Foreground = new SolidColorBrush(ch2C);
            ch2vMoreResizedWindow.Foreground = new SolidColorBrush(ch2C);
            buttonCh2.Foreground = new SolidColorBrush(ch2C);
        }
        private void scopeWindow_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }
        /// <summary>
        /// Tears down the scope session: closes the measurement window if one was added, resets
        /// state, removes three child controls from the main grid, disables triggering and stops
        /// software timing.
        /// </summary>
        private void getClosingSetUP() 
        {
            // Either the measurement window or the RF window being added leads to the same measure
            // instance being closed.
            if (scopeMeasureWindowIsAdded || RFwindowIsAdded)
            {
                // Set before measure.Close so the flag is already true while that call runs.
                closeMeasurementWindow = true;
                measure.Close();
            }
            Menu.menuSetUpNeedsToBeChanged = true;
            reset();
            mainGrid.Children.Remove(m);
            mainGrid.Children.Remove(bp);
            mainGrid.Children.Remove(c);
            doNotUseTriggering = true;
            normalizeTheWindow();
             // Clearing the added flag and disabling the timer stop the software-timed acquisition
             // path.
             mciroTimerIsAdded = false;
             microTimer.Enabled = false;
             Menu.scope = false;
            // Restoring hardware timing also makes OnTimedEvent do nothing if a timer tick still
            // arrives after close.
            SignalGenerator.hardwareBasedTiming = true;
            USBDevice.doMemorySizeTransfer();
            GC.Collect();
        } ~Oscilloscope() { GC.Collect(); }

        /// <summary>
        /// Hides the probe menu as soon as the pointer leaves it by taking it out of the grid; the
        /// channel probe buttons add it back.
        /// </summary>
        private void probeOption_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(probeOptions);
        }
       
        /// <summary>
        /// Opens the probe factor menu for channel 1, but only when neither the scope nor the
        /// arbitrary generator is being calibrated and channel 1 is on; otherwise the click does
        /// nothing.
        /// </summary>
        private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated) 
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated) 
                {
                    if (ch1On)
                    {
                        // Removing before adding keeps the menu from being a child twice, since
                        // WPF throws when an element that already has a parent is added again;
                        // re-adding also places it last, so it draws above its siblings.
                        mainGrid.Children.Remove(probeOptions);
                        mainGrid.Children.Add((probeOptions));
                        probeOptions.Visibility = Visibility.Visible;
                        // In the normalized layout the menu sits at a fixed spot; otherwise it is
                        // placed 110 units to the right of menuCh1, at the same height.
                        if (windowIsNormalized)
                        {
                            probeOptions.Margin = new Thickness(788, 90, 0, 0);
                        }
                        else 
                        {
                            probeOptions.Margin = new Thickness(menuCh1.Margin.Left + 110, menuCh1.Margin.Top, 0, 0);
                        }

                        // Tells the pp and p buttons that the next factor chosen belongs to
                        // channel 1.
                        ch1ProbeIsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the channel 1 handler but gated on ch2On, with its own fixed spot and placed
        /// beside menuCh2 instead.
        /// </summary>
        private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (ch2On)
                    {
                        mainGrid.Children.Remove(probeOptions);
                        mainGrid.Children.Add((probeOptions));
                        probeOptions.Visibility = Visibility.Visible;

                        if (windowIsNormalized)
                        {
                            probeOptions.Margin = new Thickness(788, 320, 0, 0);
                        }
                        else
                        {
                            probeOptions.Margin = new Thickness(menuCh2.Margin.Left + 110, menuCh2.Margin.Top, 0, 0);
                        }

                        // False routes the next factor choice to channel 2; this one flag is
                        // shared by both channels' menus.
                        ch1ProbeIsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Switches channel 1 to voltage mode, which makes getScaling label it in V, KV, mV or uV,
        /// then calls getSetUp; ignored during calibration or when channel 1 is off.
        /// </summary>
        private void buttonCh1VProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (ch1On)
                    {
                        ch1VoltageProbe = true;
                        getSetUp();
                    }
                }
            }
        }

        /// <summary>
        /// Switches channel 1 to current mode, so getScaling uses A, KA, mA or uA; the guards match
        /// the voltage button.
        /// </summary>
        private void buttonCh1AProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (ch1On)
                    {
                        ch1VoltageProbe = false;
                        getSetUp();
                    }
                }
            }
        }

        /// <summary>
        /// Channel 2 counterpart of the voltage button, gated on ch2On.
        /// </summary>
        private void buttonCh2VProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (ch2On)
                    {
                        ch2VoltageProbe = true;
                        getSetUp();
                    }
                }
            }
        }

        /// <summary>
        /// Channel 2 counterpart of the current button, gated on ch2On.
        /// </summary>
        private void buttonCh2AProbe_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated)
            {
                if (!ArbitraryGenerator.arbgenIsbeingcalibrated)
                {
                    if (ch2On)
                    {
                        ch2VoltageProbe = false;
                        getSetUp();
                    }
                }
            }
        }

        /// <summary>
        /// Each pp and p handler writes one probe factor, here 0.01, to whichever channel last
        /// opened the probe menu, then calls getSetUp. getScaling multiplies the table volts per
        /// division by this factor, so a 1 V table entry becomes 10 mV. Unlike the channel buttons,
        /// these handlers check no calibration flag themselves.
        /// </summary>
        private void pp01_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = .01;
            }
            else 
            {
                ch2ProbeSetting = .01;
            }
            getSetUp();
        }

        private void pp02_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = .02;
            }
            else
            {
                ch2ProbeSetting = .02;
            }
            getSetUp();
        }

        private void pp05_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = .05;
            }
            else
            {
                ch2ProbeSetting = .05;
            }
            getSetUp();
        }

        private void pp1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = .1;
            }
            else
            {
                ch2ProbeSetting = .1;
            }
            getSetUp();
        }

        private void pp2_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = .2;
            }
            else
            {
                ch2ProbeSetting = .2;
            }
            getSetUp();
        }

        private void pp5_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = .5;
            }
            else
            {
                ch2ProbeSetting = .5;
            }
            getSetUp();
        }

        /// <summary>
        /// A factor of 1 leaves the table value unscaled.
        /// </summary>
        private void p1_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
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
            if (ch1ProbeIsSelected)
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
            if (ch1ProbeIsSelected)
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
        /// With a factor of 10, a 0.5 table entry gives 5 per division, shown as 5 V in voltage
        /// mode.
        /// </summary>
        private void p10_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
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
            if (ch1ProbeIsSelected)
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
            if (ch1ProbeIsSelected)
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
            if (ch1ProbeIsSelected)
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
            if (ch1ProbeIsSelected)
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
            if (ch1ProbeIsSelected)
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
        /// The largest factor: a table entry of 2 becomes 2000 per division, which getScaling shows
        /// as 2 KV.
        /// </summary>
        private void p1000_Click(object sender, RoutedEventArgs e)
        {
            if (ch1ProbeIsSelected)
            {
                ch1ProbeSetting = 1000;
            }
            else
            {
                ch2ProbeSetting = 1000;
            }
            getSetUp();
        }

        /// <summary>
        /// Derives each channel's per-division value as termination times probe factor times
        /// voltPerDivVals at the channel's index, then rescales it into a display unit. Example:
        /// termination 1, probe 10 and a table value of 0.05 give 0.5 per division, a range of 4,
        /// and a label of 500 mV.
        /// </summary>
        public static void getScaling()
        {
            double termination = 1;
            // With the 50 ohm AC-coupled range selected, a gain factor replaces the default
            // termination of 1 for both channels.
            if(Menu.ACcoupled1GHzVRange50Ohms)
            {
                termination = ACcoupled1GHzVRange50OhmsGainFactor;
            }
            
            ch1VerticalScalePerDiv = termination * ch1ProbeSetting *voltPerDivVals[ch1VDivIndex];
            ch2VerticalScalePerDiv = termination * ch2ProbeSetting *voltPerDivVals[ch2VDivIndex];

            // The range spans eight divisions and is taken before the unit rescaling below, so it
            // stays in base units.
            ch1RangeInVolts = 8*ch1VerticalScalePerDiv;

            ch2RangeInVolts = 8*ch2VerticalScalePerDiv;

            // This ratio also uses base-unit values; it is floating-point division, so a zero
            // channel 2 value yields infinity or NaN rather than an exception.
            ch1ToCh2Sensetivity = ch1VerticalScalePerDiv / ch2VerticalScalePerDiv;

            // Unit ladder: above 1000 divides down to K, below 0.001 multiplies by a million to u,
            // below 1 multiplies by 1000 to m. At the boundaries exactly 1000 stays 1000 V and
            // exactly 0.001 becomes 1 mV. The value is overwritten in place, so after this method
            // the scale field holds the display number, not base units.
            if (ch1VoltageProbe)
            {
                ch1DivUnit = "V";
                if (ch1VerticalScalePerDiv > 1000)
                {
                    ch1VerticalScalePerDiv /= 1000;
                    ch1DivUnit = "KV";
                }
                else if (ch1VerticalScalePerDiv < .001)
                {
                    ch1VerticalScalePerDiv *= 1000000;
                    ch1DivUnit = "uV";
                }
                else if (ch1VerticalScalePerDiv < 1)
                {
                    ch1VerticalScalePerDiv *= 1000;
                    ch1DivUnit = "mV";
                }

            }
            else
            {
                // Current mode uses the same ladder with ampere units.
                ch1DivUnit = "A";
                if (ch1VerticalScalePerDiv > 1000)
                {
                    ch1VerticalScalePerDiv /= 1000;
                    ch1DivUnit = "KA";
                }
                else if (ch1VerticalScalePerDiv < .001)
                {
                    ch1VerticalScalePerDiv *= 1000000;
                    ch1DivUnit = "uA";
                }
                else if (ch1VerticalScalePerDiv < 1)
                {
                    ch1VerticalScalePerDiv *= 1000;
                    ch1DivUnit = "mA";
                }
            }

            // Channel 2 repeats the ladder using its own probe mode.
            if (ch2VoltageProbe)
            {
                ch2DivUnit = "V";
                if (ch2VerticalScalePerDiv > 1000)
                {
                    ch2VerticalScalePerDiv /= 1000;
                    ch2DivUnit = "KV";
                }
                else if (ch2VerticalScalePerDiv < .001)
                {
                    ch2VerticalScalePerDiv *= 1000000;
                    ch2DivUnit = "uV";
                }
                else if (ch2VerticalScalePerDiv < 1)
                {
                    ch2VerticalScalePerDiv *= 1000;
                    ch2DivUnit = "mV";
                }

            }
            else
            {
                ch2DivUnit = "A";
                if (ch2VerticalScalePerDiv > 1000)
                {
                    ch2VerticalScalePerDiv /= 1000;
                    ch2DivUnit = "KA";
                }
                else if (ch2VerticalScalePerDiv < .001)
                {
                    ch2VerticalScalePerDiv *= 1000000;
                    ch2DivUnit = "uA";
                }
                else if (ch2VerticalScalePerDiv < 1)
                {
                    ch2VerticalScalePerDiv *= 1000;
                    ch2DivUnit = "mA";
                }
            }
            
        }

        /// <summary>
        /// Maps timeDivIndex to a band: above 29 uses S, 21 to 29 mS, 12 to 20 uS, 3 to 11 nS, and
        /// 2 or below pS, each with its own timeMultiplier applied to timeDivVals to give timeDiv.
        /// </summary>
        public static void getTimeDiv()
        {          
            if (timeDivIndex > 29)
            {
                timeMultiplier = 1e9;
                timeDiv = timeMultiplier*timeDivVals[timeDivIndex];
                timeLabelUnit = "S";
            }
            else if (timeDivIndex > 20)
            {
                timeMultiplier = 1e6;
                timeDiv = timeMultiplier * timeDivVals[timeDivIndex];
                timeLabelUnit = "mS";
            }
            else if (timeDivIndex > 11)
            {
                timeMultiplier = 1000;
                timeDiv = timeMultiplier*timeDivVals[timeDivIndex];
                timeLabelUnit = "uS";
            }
            else if (timeDivIndex > 2)
            {
                 // The nS band uses the table value directly, the same as multiplying by 1.
                 timeMultiplier = 1; 
                timeDiv = timeDivVals[timeDivIndex];
                timeLabelUnit = "nS";
            }
            else 
            {
                 timeMultiplier = .001; 
                timeDiv = timeMultiplier*timeDivVals[timeDivIndex];
                timeLabelUnit = "pS";
            }

            // The threshold tests timeDiv after the multiplier, so a table value of 0.4 in the uS
            // band (timeDiv 400) gives 6, while the same value in the mS band (400,000) gives 25.
            if (timeDiv < 500)
            {
                SignalGenerator.numberOfTimesfreqMustBeGood = 6;
            }
            else 
            {
                SignalGenerator.numberOfTimesfreqMustBeGood = 25;
            }
        }

        /// <summary>
        /// Micro timer callback; it does nothing while hardware timing is active. Otherwise it asks
        /// SignalGenerator for new data only when the recorder timer is ready, calibration and a
        /// just-begun positioning are not both active, nothing was just sent over USB, and the
        /// previous data has been generated.
        /// </summary>
        private static void OnTimedEvent(Object sender, MicroTimerEventArgs timerEventArgs)
        {
            if (!SignalGenerator.hardwareBasedTiming)
            {
                {
                    if (dataRecorder.timerIsReady)
                    {
                        if (!SignalGenerator.calibrationIsBeingDone || !OscilloscopeMouse.positioningIsjustBegun)
                        {
                            {
                                if (!USBDevice.justSent && SignalGenerator.dataHasBeenGenerated)
                                {
                                    SignalGenerator.generateData();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reconfigures timing only when the time-division index differs from previousTimeDivIndex.
        /// Indexes below 28 use hardware sample timing; 28 and above use the software micro timer,
        /// whose handler is attached on first use.
        /// </summary>
        public static void getsamplingRate()
        {
            if(timeDivIndex != previousTimeDivIndex)
            {
                if (timeDivIndex < 28)
                {
                    // Coming back from software timing triggers a memory-size transfer before
                    // hardware timing is set again; staying in hardware mode skips it.
                    if(!SignalGenerator.hardwareBasedTiming)
                    {
                        USBDevice.doMemorySizeTransfer();
                    }
               
                    SignalGenerator.hardwareBasedTiming = true;
                    hardwareBasedgetsamplingRate();
                }
                else
                {
                    if (!mciroTimerIsAdded)
                    {
                        addDllMicroTimerT();
                    }
                    softwareTimerBasedgetsamplingRate();
                }
            }

            // Runs on every call, even with an unchanged index, so when
            // InitializeTheInstrument.dll is set the timer's enabled state and interval follow
            // dataRecorder and microTimerInterval.
            if (InitializeTheInstrument.dll)
            {
                microTimer.Enabled = dataRecorder.microTimerIsEnabled;
                microTimer.Interval = microTimerInterval;
            }
        }

        /// <summary>
        /// The flag guards against a second subscription, which would make OnTimedEvent run twice
        /// per tick; the interval starts at the initial value until microTimerInterval is applied.
        /// </summary>
        private static void addDllMicroTimerT()
        {
            mciroTimerIsAdded = true;
            microTimer.MicroTimerElapsed += new MicroTimer.MicroTimerElapsedEventHandler(OnTimedEvent);
            microTimer.Interval = initialMicroTimerInterval;
        }

        /// <summary>
        /// Sets up software-timed acquisition: a fixed 20,000,000 rate is sent to SignalGenerator,
        /// the divide-by-eight flag is cleared and the divide-by-four byte is reset to 0x10, then
        /// the timer interval is derived from timeDiv.
        /// </summary>
        private static void softwareTimerBasedgetsamplingRate()
        {
            settingHasChangedForLinePlotting = true;
            double sampleRate = 20000000;
            SignalGenerator.sendSampleRate(sampleRate);
            changeGainsAndCalibrate();
            bool divideByEight = false;
            // setScope runs only when the divide-by-eight state actually changes;
            // previousDivideByEight is updated right after, so the next call compares against this
            // one.
            USBDevice.getFirstWordByteLSB(2, divideByEight);
            if (divideByEight != previousDivideByEight)
            {
                USBDevice.setScope();
            }
            previousDivideByEight = divideByEight;
            byte divideByFour = 0x10;
            // The command bytes are written on every call, but sent only when the divide-by-four
            // byte differs from the last one.
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x06;
            USBDevice.dataOut[3] = divideByFour;
            if (divideByFour != previousDivideByFour)
            {
                USBDevice.send();
            }
            previousDivideByFour = divideByFour;

            // Clearing this lets OnTimedEvent start acquiring; it happens only after the device
            // commands above.
            SignalGenerator.hardwareBasedTiming = false;

            dataRecorder.microTimerIsEnabled = true;
            // The micro timer acquires only once the timing is set up (OnTimedEvent).
            dataRecorder.timerIsReady = true;

            // Ten divisions of timeDiv, divided by 1000 and spread over 512 points. Example:
            // timeDiv 5,120,000 gives 10 × 5,120 / 512 = 100 microseconds, so samplingRate is 1e6
            // / 100 = 10,000 and Nyquist is 5,000.
            double howFrequentlyShouldThisTimerCall = (10 * timeDiv / 1000.0) / 512; // in microseconds
            microTimerInterval = (long)Math.Round(howFrequentlyShouldThisTimerCall);

            // The rate uses the rounded interval before the splitting below, so it reflects the
            // full period, not the shortened timer step; a rounded interval of 0 makes the rate
            // infinite.
            SignalGenerator.samplingRate = 1e6 / microTimerInterval;

            SignalGenerator.Nyquist = SignalGenerator.samplingRate / 2.0;
            SignalGenerator.samplingTime = 1.0 / SignalGenerator.samplingRate;

            // Intervals above dataRecorder.maxMicroTimerInterval are split: timeIntervalMultiplier
            // counts whole maximum steps, and the timer interval becomes the maximum plus the
            // leftover divided by that count.
            if(microTimerInterval <= dataRecorder.maxMicroTimerInterval)
            {
                dataRecorder.timeIntervalMultiplier = 1;
            }
            else
            {
                dataRecorder.timeIntervalMultiplier = microTimerInterval / dataRecorder.maxMicroTimerInterval;
                microTimerInterval = dataRecorder.maxMicroTimerInterval + (microTimerInterval - dataRecorder.timeIntervalMultiplier * dataRecorder.maxMicroTimerInterval) / dataRecorder.timeIntervalMultiplier;
            }

            USBDevice.doOnePacketTransfer();
        }

        /// <summary>
        /// Picks the hardware sample clock, decimation factor, divider settings and USB timeout for
        /// timeDivIndex, sends the settings that changed to the device, and ends with getTrigger.
        /// </summary>
        public static void hardwareBasedgetsamplingRate()
        {
            if(Menu.Atmel)
            {
                USBDevice.getFirstWordByteLSB(0, false);
            }
            // From index 11 up, both the initial and the default rate are reset to the original
            // rate first, so the divisions below always start from it.
            if (timeDivIndex > 10)
            {
                SignalGenerator.initialSamplingRate = SignalGenerator.originalSamplingRate;
                SignalGenerator.defaultSamplingRate = SignalGenerator.originalSamplingRate;
            }
            
            
            
            bool divideByEight = false;
            byte divideByFour = 0x10;
            // A two-second timeout is the default; cases 22 and above raise it to 3000.
            USBDevice.timeOutTime = 2000;
            double clockFromDDSForSampleRate = SignalGenerator.initialSamplingRate;
            // Below index 12 no decimation is applied, and below 11 the default rate is used.
            // Index 11 falls to the switch's default branch, keeping the initial rate and a factor
            // of 1.
            if (timeDivIndex < 12)
            {
                reconstructionDecimationfactor = 1;
            }
            SignalGenerator.samplingRate = clockFromDDSForSampleRate;
            if (timeDivIndex < 11)
            {
                SignalGenerator.samplingRate = SignalGenerator.defaultSamplingRate;
                clockFromDDSForSampleRate = SignalGenerator.defaultSamplingRate;
            }
            else
            {
                // From 14 up the rate drops to a tenth of the initial rate or less, and the
                // decimation factor grows with the time per division. From 22 up, the clock sent
                // to the clock source is a multiple of the sampling rate, set together with a
                // divide-by-four byte above 0x10 or the divide-by-eight flag. For example, at 23
                // the clock is initial/80 × 8 = initial/10.
                switch (timeDivIndex)
                {
                    case 12://1us
                        reconstructionDecimationfactor = 2;
                        break;
                    case 13://2us
                        reconstructionDecimationfactor = 4;
                        break;
                    case 14://5us
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate/10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 1;
                        break;
                    case 15://10us
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate/10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 2;
                        break;
                    case 16://20us
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 4;
                        break;
                    case 17://50us
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 10;
                        break;
                    case 18://100us
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 20;
                        break;
                    case 19://200us
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate /10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 40;
                        break;
                    case 20://500us
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 100;
                        break;
                    case 21://1ms
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 10;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate;
                        reconstructionDecimationfactor = 200;
                        break;
                    case 22://2ms
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 20;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 2;
                        divideByFour = 0x11;
                        reconstructionDecimationfactor = 200;   
                        USBDevice.timeOutTime = 3000;
                        break;
                    case 23://5ms
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate /80;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 8;
                        divideByEight = true;
                        reconstructionDecimationfactor = 125;
                        USBDevice.timeOutTime = 3000;
                        break;
                    case 24://10ms 
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 100;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 8;
                        divideByEight = true;
                        reconstructionDecimationfactor = 200;
                        USBDevice.timeOutTime = 3000;
                        break;
                    case 25://20ms
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate /160;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 16;
                        divideByFour = 0x11;
                        divideByEight = true;
                        reconstructionDecimationfactor = 250;
                        USBDevice.timeOutTime = 3000;
                        break;
                    case 26://50ms
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 160;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 16;
                        divideByFour = 0x11;
                        divideByEight = true;
                        reconstructionDecimationfactor = 625;
                        USBDevice.timeOutTime = 3000;
                        break;
                    case 27://100ms
                        SignalGenerator.samplingRate = SignalGenerator.initialSamplingRate / 250;
                        clockFromDDSForSampleRate = SignalGenerator.samplingRate * 32;
                        divideByFour = 0x12;
                        divideByEight = true;
                        reconstructionDecimationfactor = 800;
                        USBDevice.timeOutTime = 3000;
                        break;
                    default:
                        break;
                }
            }
            // Trigger index 0 in normal or single mode switches the USB endpoints before the
            // dividers are sent.
            if (trigIndex == 0)
            {
                if (normalTrigger || singleTrigger)
                {
                    USBDevice.setEndpoints(0x02, 0x86);
                }
            }
            // As in the software path, setScope runs only when divide-by-eight changes and send
            // only when divide-by-four changes.
            USBDevice.getFirstWordByteLSB(2, divideByEight);
            if (divideByEight != previousDivideByEight)
            {
                USBDevice.setScope();
            }
            USBDevice.dataOut[1] = 0x01;
            USBDevice.dataOut[0] = 0x06;
            USBDevice.dataOut[3] = divideByFour;
            if (divideByFour != previousDivideByFour)
            {
                USBDevice.send();
            }
            // Crossing between 13 and 14 in either direction, where the rate first drops to a
            // tenth, calls changeGainsAndCalibrate. previousTimeDivIndex still holds the old index
            // here because getDllSetUp updates it afterwards.
            if ((timeDivIndex >= 14 && previousTimeDivIndex < 14) || (timeDivIndex <= 13 && previousTimeDivIndex > 13))
            {
                changeGainsAndCalibrate();
            }
            // On Atmel hardware in normal or single trigger mode, indexes above 25 with a trigger
            // index other than 3 halve both the decimation factor and the rate, so at index 27 the
            // factor of 800 becomes 400.
            bool divideBYanother2 = false;
            if(normalTrigger || singleTrigger)
            {
                if(Menu.Atmel)
                {
                if (trigIndex != 3 && timeDivIndex > 25)
                {
                    divideBYanother2 = true;
                    reconstructionDecimationfactor = reconstructionDecimationfactor/2;
                    SignalGenerator.samplingRate = SignalGenerator.samplingRate / 2.0;
                }
                }
            }
            
            // The extra halving is sent to the device only when it toggles, and its previous value
            // is saved inside this branch.
            if (previousDivideBYanother2 != divideBYanother2)
            {
                USBDevice.getFirstWordByteLSB(7, divideBYanother2);
                USBDevice.setScope();
                previousDivideBYanother2 = divideBYanother2;
            }
            SignalGenerator.Nyquist = SignalGenerator.samplingRate / 2.0;
            SignalGenerator.samplingTime = 1.0 / SignalGenerator.samplingRate;
            // The clock is sent again only when it or the sampling rate has changed; the previous
            // clock and divider values are saved afterwards for the next comparison.
            if (clockFromDDSForSampleRate != previousClockFromDDSForSampleRate || SignalGenerator.samplingRate != SignalGenerator.preiviousSamplingRate)
            {
                SignalGenerator.sendSampleRate(clockFromDDSForSampleRate);
            }
            previousClockFromDDSForSampleRate = clockFromDDSForSampleRate;
            previousDivideByEight = divideByEight;
            previousDivideByFour = divideByFour;
            getTrigger();
        }

        /// <summary>
        /// Applies the current settings to the instrument and is skipped entirely while calibration
        /// runs. Each hardware step is called only when its inputs differ from the previous-run
        /// copies, and those copies are refreshed at the end, so this order has to be kept.
        /// </summary>
        public static void getDllSetUp()
        {
            if (!InitializeTheInstrument.calibrationInProgress)
            {
                if (scopeMeasurements.measurementsIsBeingDone)
                {
                    // Automatic measurements overwrite the trigger edge and index before anything
                    // below compares them.
                    if (scopeMeasurements.auto)
                    {                    
                            risingTrig = scopeMeasurements.risingTrigger;
                            trigIndex = scopeMeasurements.triggeringIndex;
                    }
                }
                // Both channels are forced on each time, whatever they were set to before.
                ch1On = true;
                ch2On = true;
                // Scaling is recomputed on every run, unlike the conditional steps below.
                getScaling();
                // In high-speed transfer mode, timing and trigger changes are not applied. Since
                // previousTimeDivIndex is still updated below, a time-division change made in that
                // mode is not applied on a later run either.
                if (!USBDevice.highSpeedTransferMode)
                {
                    getTimeDiv();
                    if (timeDivIndex != previousTimeDivIndex)
                    {
                        getsamplingRate();
                    }
                    if (trigIndex != previousTrigIndex || risingTrig != previousRisingTrig)
                    {
                        getTrigger();
                    }
                }
                // Gain data is rebuilt only for a channel whose volts-per-division index changed.
                if (ch1VDivIndex != previousch1VDivIndex)
                {
                    getCh1USBdataForTheGainSettings();
               }
                if (ch2VDivIndex != previousch2VDivIndex)
                {
                    getCh2USBdataForTheGainSettings();
                }
                // Any change to either channel's index, probe factor or probe mode leads to one
                // changeGainsAndCalibrate call.
                if (ch1VDivIndex != previousch1VDivIndex || ch2VDivIndex != previousch2VDivIndex || ch1ProbeSetting != previousCh1ProbeSetting || ch2ProbeSetting != previousCh2ProbeSetting || ch1VoltageProbe !=previousCh1VoltageProbe || ch2VoltageProbe != previousCh2VoltageProbe)
                {
                   changeGainsAndCalibrate();
                }
                if (acDcIndexCh1 != previousAcDcIndexCh1 || acDcIndexCh2 != previousAcDcIndexCh2)
                {
                    changeACDCSetting();
                }

                // The snapshot is taken last; moving it earlier would make every comparison above
                // see equal values and skip the device updates.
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
                previousRisingTrig = risingTrig;
                previousForNormalTrigger = forNormalTrigger;
                previousEnableLOwFrequencyCondition = enableLowFrequencyTriggerCondition;
                previousDontUseExternalTrigger = donotUseExternalTrigger;
            }
        }
    }
}
