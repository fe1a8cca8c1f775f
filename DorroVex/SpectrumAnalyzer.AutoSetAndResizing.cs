/*
 * Drives the spectrum analyzer window's amplitude-unit choice, auto-set, sampling-rate stepping,
 * reference-channel toggles and window sizing, all through shared fields of the window and of the
 * static Oscilloscope and SignalGenerator classes. Auto-set runs in a fixed chain:
 * doTheAutoSetting snapshots the channel state, then adjustSamplingrate picks a time/div index and
 * calls getAutoSet, which restores the snapshot, centers the display on a reference frequency and
 * raises each channel's V/div index until its samples fit. Maximizing or resizing goes through
 * addTheResizingButtons, which derives the drawable screen size and scale factors, rebuilds the
 * panels and ends in locateThePanelsAtTheProperPlace and the label fillers. Most handlers finish
 * with getSetUp so the display is redrawn from the updated flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;



namespace DorroVex
{
    public partial class SpectrumAnalyzer : Window
    {

        #region selecting dB/VRMS/dBu/dBm/
        /// <summary>
        /// Selects dBu: each unit handler sets exactly one of the seven unit flags true and the
        /// rest false, so fillCh1VoltLabels applies a single conversion. It then relabels both
        /// amplitude headers, redraws through getSetUp and closes the options menu by removing
        /// menuOptions from mainGrid.
        /// </summary>
        private void DBu_Click(object sender, RoutedEventArgs e)
        {
            dBuTrue = true;
            dBuVTrue = false;
            dBuWTrue = false;
            dBVTrue = false;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;
            DBu.Background = Brushes.Chartreuse;
            DBV.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.DarkBlue;
            string tti = "A0 (dBu)";
            LabelCh1Amplitude0.Content = tti;
            LabelCh2Amplitude0.Content = tti;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Selects dBuV. fillCh1VoltLabels reads dBuVTrue and adds its offset to every dBV grid
        /// value.
        /// </summary>
        private void DBuV_Click(object sender, RoutedEventArgs e)
        {
            dBuTrue = false;
            dBuVTrue = true;
            dBuWTrue = false;
            dBVTrue = false;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;
            DBu.Background = Brushes.Chartreuse;
            DBV.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.DarkBlue;
            string tti = "A0 (dBuV)";
            LabelCh1Amplitude0.Content = tti;
            LabelCh2Amplitude0.Content = tti;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Selects dBuW. fillCh1VoltLabels reads dBuWTrue and adds its offset to every dBV grid
        /// value.
        /// </summary>
        private void DBuW_Click(object sender, RoutedEventArgs e)
        {
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = true;
            dBVTrue = false;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;
            DBu.Background = Brushes.Chartreuse;
            DBV.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.DarkBlue;
            string tti = "A0 (dBuW)";
            LabelCh1Amplitude0.Content = tti;
            LabelCh2Amplitude0.Content = tti;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Selects RMS volts. fillCh1VoltLabels turns each dBV value into volts and rescales small
        /// ones to mV or uV.
        /// </summary>
        private void VRMS_Click(object sender, RoutedEventArgs e)
        {
            VRMSTrue = true;
            dBVTrue = false;
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            dBm50True = false;
            dBm600True = false;
            DBV.Background = Brushes.DarkBlue;
            DBu.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.Chartreuse;
            string tti = "A0 (VRMS)";
            LabelCh1Amplitude0.Content = tti;
            LabelCh2Amplitude0.Content = tti;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Selects dBm into 50 ohms. fillCh1VoltLabels applies the power offset for that load.
        /// </summary>
        private void DBM50_Click(object sender, RoutedEventArgs e)
        {
            VRMSTrue = false;
            dBVTrue = false;
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            dBm50True = true;
            dBm600True = false;
            DBV.Background = Brushes.DarkBlue;
            DBu.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.Chartreuse;
            string tti = "A0 (dBm/50)";
            LabelCh1Amplitude0.Content = tti;
            LabelCh2Amplitude0.Content = tti;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Selects dBm into 600 ohms. fillCh1VoltLabels applies the power offset for that load.
        /// </summary>
        private void DBM600_Click(object sender, RoutedEventArgs e)
        {
            VRMSTrue = false;
            dBVTrue = false;
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            dBm50True = false;
            dBm600True = true;
            DBV.Background = Brushes.DarkBlue;
            DBu.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.Chartreuse;
            string tti = "A0(dBm/600)";
            LabelCh1Amplitude0.Content = tti;
            LabelCh2Amplitude0.Content = tti;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }
        #endregion

        /// <summary>
        /// Both the auto-set and auto-center buttons run the same routine.
        /// </summary>
        private void autoSetButton_Click(object sender, RoutedEventArgs e)
        {

            doTheAutoSetting();
        }

        /// <summary>
        /// Starts auto-set unless the scope or the arbitrary generator is being calibrated; in that
        /// case the call does nothing. The channel on/off states, probe settings and voltage probes
        /// are saved first, because getAutoSet (reached through adjustSamplingrate) copies these
        /// saved values back into Oscilloscope before it scans. The saves must therefore come
        /// before adjustSamplingrate.
        /// </summary>
        private void doTheAutoSetting()
        {
            if (!(Oscilloscope.scopeIsbeingcalibrated || ArbitraryGenerator.arbgenIsbeingcalibrated))
            {
                bandwidthOrTiminghasChanged = true;
                isCh2OnPreAutoSet = Oscilloscope.ch2On;
                isCh1OnPreAutoSet = Oscilloscope.ch1On;

                isCh2OnPreAutoSet = Oscilloscope.ch2On;
                isCh1OnPreAutoSet = Oscilloscope.ch1On;

                ch1ProbeSettingPreAutoSet = Oscilloscope.ch1ProbeSetting;
                ch2ProbeSettingPreAutoSet = Oscilloscope.ch2ProbeSetting;

                ch1voltageProbePreAutoSet = Oscilloscope.ch1VoltageProbe;
                ch2voltageProbePreAutoSet = Oscilloscope.ch2VoltageProbe;

                adjustSamplingrate();
            }

        }

        /// <summary>
        /// Sets the spectrum view and the channel gains. It restores the saved channel states,
        /// resets both V/div indices to 1, chooses a reference frequency and centers the display on
        /// it. It then refreshes the sampled data and, pass by pass, raises each active channel's
        /// V/div index until its samples fit between 30 and 220 or the index reaches 10. Finally it
        /// recalibrates the gains, puts back the channel states and redraws.
        /// </summary>
        void getAutoSet()
        {
            autoSetIsTakingPlace = true;

            Oscilloscope.ch2On = isCh2OnPreAutoSet;
            Oscilloscope.ch1On = isCh1OnPreAutoSet;

            Oscilloscope.ch1ProbeSetting = ch1ProbeSettingPreAutoSet;
            Oscilloscope.ch2ProbeSetting = ch2ProbeSettingPreAutoSet;

            Oscilloscope.ch2ProbeSetting = ch2ProbeSettingPreAutoSet;

            Oscilloscope.ch1VoltageProbe = ch1voltageProbePreAutoSet;

            #region switching channels and change gains accordingly


            // Local copies of the on/off states, written back to Oscilloscope at the end of the
            // method.
            bool isCh1On = Oscilloscope.ch1On;
            bool isCh2On = Oscilloscope.ch2On;
            Oscilloscope.ch1VDivIndex = 1;
            Oscilloscope.ch2VDivIndex = 1;

            // Reference frequency: the higher of the two generator frequencies when both channels
            // are on, ch2's when only ch2 is on, otherwise ch1's. It is raised to at least 600.
            double refFrequency = SignalGenerator.ch1Frequency;

            if (Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                if (SignalGenerator.ch1Frequency < SignalGenerator.ch2Frequency)
                {
                    refFrequency = SignalGenerator.ch2Frequency;
                }
            }
            else if (Oscilloscope.ch2On)
            {
                refFrequency = SignalGenerator.ch2Frequency;
            }

            if (refFrequency < 600)
            {
                refFrequency = 600;
            }

            #endregion

            // Worked example: with Nyquist 50000, numData 500 and memorySize 10000, the bandwidth
            // resolution is 100000*500/10000 = 5000. The center resolution is 10, so
            // centerLowerLimit = 10*250+300 = 2800 and centerUpperLimit = 50000-2500 = 47500.
            bandwidthFreqResolution = (2 * SignalGenerator.Nyquist) * SignalGenerator.numData /
                                        SignalGenerator.memorySize;
            bandwidthLowerLimit = bandwidthFreqResolution;

            centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
            centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300;
            centerUpperLimit = SignalGenerator.Nyquist -
                                (centerFreqResolution * (SignalGenerator.numData * 0.5));

            // The span covers the full range up to Nyquist, and the center starts at half of it.
            span = (int)SignalGenerator.Nyquist;

            centerFrequency = span / 2;




            #region resetting settings back to the values at autoset

            span = (int)SignalGenerator.Nyquist;

            centerFrequency = span / 2;

            #endregion

            // Resets the center-frequency tracking state and records the current Nyquist, so later
            // changes can be compared with it.
            centFreq = centerFrequency;
            NIndex = 0;
            previousNyquist = SignalGenerator.Nyquist;

            centerFrequencyfactor = 1;


            // Clamps the reference frequency inside the center limits, keeping a margin of 2. The
            // lower check runs second, so if the lower limit ever exceeds the upper one, the lower
            // limit wins.
            if (refFrequency > centerUpperLimit)
            {
                refFrequency = centerUpperLimit - 2;
            }

            if (refFrequency < centerLowerLimit)
            {
                refFrequency = centerLowerLimit + 2;
            }
            // The value goes into both the normal and the resized-window text boxes. The two
            // handlers then run with centerFrequencyEnterIsPressed set, as though Enter had been
            // pressed, and the flag is cleared afterwards.
            textBoxCenterFrequency.Text = Convert.ToString(refFrequency);
            textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;


            centerFrequencyEnterIsPressed = true;
            getTextBoxCenterFrequency();
            getTextBoxCenterFrequencyResizedWindow();
            centerFrequencyEnterIsPressed = false;



            // Per-channel scan results and loop flags. A channel that is off counts as finished
            // from the start, so the loop below depends only on the active channels.
            int maxGainCh1 = 0;
            int minGainCh1 = 1000;
            int maxGainCh2 = 0;
            int minGainCh2 = 1000;
            bool ch1ReachesTheEnd = false;
            bool ch2ReachesTheEnd = false;
            if (!Oscilloscope.ch1On)
            { ch1ReachesTheEnd = true; }
            if (!Oscilloscope.ch2On)
            { ch2ReachesTheEnd = true; }

            // Runs the read/generate pair four times, so the first scan reads data produced under
            // the settings just applied.
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();
            SignalGenerator.getData();
            SignalGenerator.generateData();


            // Each pass either finishes a channel or raises its V/div index by one. The index
            // starts at 1 and stops at 10, so the loop needs at most about ten passes.
            do
            {

                #region
                if (Oscilloscope.ch1On)
                {
                    if (!ch1ReachesTheEnd)
                    {
                        // Scans the first memorySize-100 samples of data1 for their maximum and
                        // minimum. The starting values 0 and 1000 make the first sample replace
                        // both.
                        maxGainCh1 = 0;
                        minGainCh1 = 1000;
                        for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                        {
                            if (SignalGenerator.data1[i] > maxGainCh1)
                            {
                                maxGainCh1 = SignalGenerator.data1[i];
                            }
                            if (SignalGenerator.data1[i] < minGainCh1)
                            {
                                minGainCh1 = SignalGenerator.data1[i];
                            }
                        }

                        // Samples above 220 or below 30 count as out of range, so the V/div index
                        // goes up one step. At index 10 the channel is finished even if it still
                        // does not fit. Example: a peak of 240 at index 3 moves the channel to
                        // index 4 for the next pass.
                        if ((maxGainCh1 > 220) || (minGainCh1 < 30))
                        {
                            if (Oscilloscope.ch1VDivIndex < 10)
                            {
                                Oscilloscope.ch1VDivIndex++;
                            }
                            else
                            {
                                ch1ReachesTheEnd = true;
                            }

                        }
                        else
                        {
                            ch1ReachesTheEnd = true;
                        }
                    }
                }
                #endregion

                if (Oscilloscope.ch2On)
                {
                    if (!ch2ReachesTheEnd)
                    {
                        // Does the same scan and stepping for channel 2 on data2.
                        maxGainCh2 = 0;
                        minGainCh2 = 1000;
                        for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                        {
                            if (SignalGenerator.data2[i] > maxGainCh2)
                            {
                                maxGainCh2 = SignalGenerator.data2[i];
                            }
                            if (SignalGenerator.data2[i] < minGainCh2)
                            {
                                minGainCh2 = SignalGenerator.data2[i];
                            }
                        }

                        if ((maxGainCh2 > 220) || (minGainCh2 < 30))
                        {
                            if (Oscilloscope.ch2VDivIndex < 10)
                            {
                                Oscilloscope.ch2VDivIndex++;
                            }
                            else
                            {
                                ch2ReachesTheEnd = true;
                            }
                        }
                        else
                        {
                            ch2ReachesTheEnd = true;
                        }
                    }
                }


                // Applies the new V/div indices through getSetUp and refreshes the data four times
                // before the next pass checks the samples.
                getSetUp();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                SignalGenerator.getData();
                SignalGenerator.generateData();

            } while (!((ch1ReachesTheEnd) && (ch2ReachesTheEnd)));




            // Called once, after both channels have settled on their final V/div index.
            Oscilloscope.changeGainsAndCalibrate();


           
            #region
            //switching channels back to the previous states before autoset
            Oscilloscope.ch1On = isCh1On;
            Oscilloscope.ch2On = isCh2On;
            #endregion

            getSetUp();

        }

        /// <summary>
        /// Chooses Oscilloscope.timeDivIndex from the reference frequency, using the same channel
        /// rule and 600 floor as getAutoSet. It applies the index, flags the sampling-rate change
        /// and then runs getAutoSet.
        /// </summary>
        void adjustSamplingrate()
        {
            double frequency = SignalGenerator.ch1Frequency;

            if (Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                if (SignalGenerator.ch1Frequency < SignalGenerator.ch2Frequency)
                {
                    frequency = SignalGenerator.ch2Frequency;
                }
            }
            else if (Oscilloscope.ch2On)
            {
                frequency = SignalGenerator.ch2Frequency;
            }

            if (frequency < 600)
                frequency = 600;

            // Example: with numData 500 and a 1000 reference, frequency becomes 4*1000/500 = 8 and
            // fs = 1e9/8 = 125,000,000. That is below 200,000,000, so the index becomes 26.
            frequency = 4 * (frequency)  / SignalGenerator.numData;
            double fs = 1 / frequency * 1000000000;

            // Thresholds rise in a 1-2-5 pattern, and each step up gives the next index from 3 to
            // 28. When fs is 1,000,000,000 or more, no branch matches and timeDivIndex keeps its
            // previous value.
            if (fs < 5)
            {
                Oscilloscope.timeDivIndex = 3;
            }
            else if (fs < 10)
            {
                Oscilloscope.timeDivIndex = 4;
            }
            else if (fs < 20)
            {
                Oscilloscope.timeDivIndex = 5;
            }
            else if (fs < 50)
            {
                Oscilloscope.timeDivIndex = 6;
            }
            else if (fs < 100)
            {
                Oscilloscope.timeDivIndex = 7;
            }
            else if (fs < 200)
            {
                Oscilloscope.timeDivIndex = 8;
            }
            else if (fs < 500)
            {
                Oscilloscope.timeDivIndex = 9;
            }
            else if (fs < 1000)
            {
                Oscilloscope.timeDivIndex = 10;
            }
            else if (fs < 2000)
            {
                Oscilloscope.timeDivIndex = 11;
            }
            else if (fs < 5000)
            {
                Oscilloscope.timeDivIndex = 12;
            }
            else if (fs < 10000)
            {
                Oscilloscope.timeDivIndex = 13;
            }
            else if (fs < 20000)
            {
                Oscilloscope.timeDivIndex = 14;
            }
            else if (fs < 50000)
            {
                Oscilloscope.timeDivIndex = 15;
            }
            else if (fs < 100000)
            {
                Oscilloscope.timeDivIndex = 16;
            }
            else if (fs < 200000)
            {
                Oscilloscope.timeDivIndex = 17;
            }
            else if (fs < 500000)
            {
                Oscilloscope.timeDivIndex = 18;
            }
            else if (fs < 1000000)
            {
                Oscilloscope.timeDivIndex = 19;
            }
            else if (fs < 2000000)
            {
                Oscilloscope.timeDivIndex = 20;
            }
            else if (fs < 5000000)
            {
                Oscilloscope.timeDivIndex = 21;
            }
            else if (fs < 10000000)
            {
                Oscilloscope.timeDivIndex = 22;
            }
            else if (fs < 20000000)
            {
                Oscilloscope.timeDivIndex = 23;
            }
            else if (fs < 50000000)
            {
                Oscilloscope.timeDivIndex = 24;
            }
            else if (fs < 100000000)
            {
                Oscilloscope.timeDivIndex = 25;
            }
            else if (fs < 200000000)
            {
                Oscilloscope.timeDivIndex = 26;
            }
            else if (fs < 500000000)
            {
                Oscilloscope.timeDivIndex = 27;
            }
            else if (fs < 1000000000)
            {
                Oscilloscope.timeDivIndex = 28;
            }

            // The time/div and sampling rate must be recomputed from the new index before
            // getAutoSet reads SignalGenerator.Nyquist and the data.
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            changeSamplingrate = true;

            getAutoSet();



        }









        private void buttonAutoCenter_Click(object sender, RoutedEventArgs e)
        {
            doTheAutoSetting();
        }

        /// <summary>
        /// Moves the time/div index to a preset: below 14 goes to 14, 14 to 21 goes to 22, and 22
        /// or above goes to 27. Repeated clicks from index 20 give 22, then 27, then 27 again.
        /// </summary>
        private void buttonDecreaseNyquist_Click(object sender, RoutedEventArgs e)
        {
            if (Oscilloscope.timeDivIndex < 14)
            {
                Oscilloscope.timeDivIndex = 14;
            }
            else if (Oscilloscope.timeDivIndex < 22)
            {
                Oscilloscope.timeDivIndex = 22;
            }
            else
            {
                Oscilloscope.timeDivIndex = 27;
            }
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            changeSamplingrate = true;
        }

        /// <summary>
        /// Moves the time/div index the other way: above 26 goes to 22, 22 to 26 goes to 14, and
        /// anything lower goes to 13. From 27, clicks give 22, 14, then 13 again and again.
        /// </summary>
        private void buttonIncreaseNyquist_Click(object sender, RoutedEventArgs e)
        {

            if (Oscilloscope.timeDivIndex > 26)
            {
                Oscilloscope.timeDivIndex = 22;
            }
            else if (Oscilloscope.timeDivIndex > 21)
            {
                Oscilloscope.timeDivIndex = 14;
            }
            else
            {
                Oscilloscope.timeDivIndex = 13;
            }

            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            changeSamplingrate = true;
        }







        /// <summary>
        /// Toggles ch1 as the frequency reference. Turning it on clears ch2's flag, so at most one
        /// channel is the reference. Turning it off leaves neither channel as the reference.
        /// </summary>
        private void buttonCh1IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {

            Oscilloscope.ch1IsUsedAsTheRefFreq = !Oscilloscope.ch1IsUsedAsTheRefFreq;
            if (Oscilloscope.ch1IsUsedAsTheRefFreq)
            {
                Oscilloscope.ch2IsUsedAsTheRefFreq = false;
            }
            getSetUp();
            refChannelIsCHangedFromSpectrum = true;
        }

        /// <summary>
        /// Mirror of the ch1 toggle: turning ch2 on clears ch1's flag.
        /// </summary>
        private void buttonCh2IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch2IsUsedAsTheRefFreq = !Oscilloscope.ch2IsUsedAsTheRefFreq;
            if (Oscilloscope.ch2IsUsedAsTheRefFreq)
            {
                Oscilloscope.ch1IsUsedAsTheRefFreq = false;
            }
            getSetUp();
            refChannelIsCHangedFromSpectrum = true;
        }



        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// WPF's DragMove is only valid while the left button is down, so the pressed check guards
        /// the call.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// Toggles between filling the work area and the fixed 920x720 layout, then redraws with
        /// getSetUp in either case.
        /// </summary>
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {

            SAwindowIsMaximized = !SAwindowIsMaximized;
            if (SAwindowIsMaximized)
            {
                maximizeTheWindow();

                getSetUp();
            }
            else
            {
                normalizeTheWindow();

                getSetUp();
            }

        }



        /// <summary>
        /// Places the window at the work area's top-left corner and sizes it to the work area. It
        /// then runs the common resize path, which adjusts the grid and panels by the size change.
        /// </summary>
        void maximizeTheWindow()
        {
            SAwindowIsNormalized = false;
            this.Top = 0;
            this.Left = 0;

            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;

            addTheResizingButtons();
        }

        /// <summary>
        /// Returns to the fixed 920x720 layout. The grid, title bar, resize panel and time label
        /// grow or shrink by the difference from the last recorded size. The normal-size panels
        /// replace the resized ones, and the spectrum screen becomes numData by numData with both
        /// scale factors at 1.
        /// </summary>
        void normalizeTheWindow()
        {
            SAwindowIsNormalized = true;
            this.Width = 920;
            this.Height = 720;
            WindowState = WindowState.Normal;


            // The deltas are taken against previousWindowWidth and previousWindowHeight, so those
            // must hold the last applied size. They are updated at the end of this method.
            double windowerWidth = this.Width - previousWindowWidth;
            double windowerHeight = this.Height - previousWindowHeight;

            mainGrid.Height = mainGrid.Height + windowerHeight;
            mainGrid.Width = mainGrid.Width + windowerWidth;

            borderTitleBar.Width = borderTitleBar.Width + windowerWidth;
            stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + windowerWidth;

            labelTime.Width = labelTime.Width + windowerWidth;

            removeResizedWindowStackPanels();
            removeWindowStackPanels();
            addWindowStackPanels();

            spectrumScreenHeight = SignalGenerator.numData;
            spectrumScreenWidth = SignalGenerator.numData;

            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            spb.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);

            getGridLines();

            previousWindowWidth = this.Width;
            previousWindowHeight = this.Height;

            SAamplitudeFactorDueToWindowResizing = 1;
            SAdecimationFactorDueToWindowResizing = 1;

        }

        /// <summary>
        /// Marks the window as normalized only when it is exactly 920x720, then applies the size
        /// through the common resize path.
        /// </summary>
        void resizeTheWindow()
        {
            if ((this.Width != 920) || (this.Height != 720))
            {
                SAwindowIsNormalized = false;
            }
            else
            {
                SAwindowIsNormalized = true;
            }
            addTheResizingButtons();
        }

        /// <summary>
        /// Applies the current window size. It enforces a minimum of 390x300, shifts the grid,
        /// title bar, resize panel and time label by the change since the last call, and derives
        /// the drawable spectrum size. It then rebuilds the grid lines and panels, and the scale
        /// factors relative to numData. Any exception ends the method silently, so later steps,
        /// including the update of previousWindowWidth and previousWindowHeight, may not run.
        /// </summary>
        void addTheResizingButtons()
        {
            try
            {
                if (this.Width < 390)
                {
                    this.Width = 390;
                }
                if (this.Height < 300)
                {
                    this.Height = 300;
                }

                double windowerWidth = this.Width - previousWindowWidth;
                double windowerHeight = this.Height - previousWindowHeight;

                // mainGridHeightShoratge carries any amount the grid height could not go below 0.
                // Example: a height of 100 shrinking by 150 gives -50, so the height becomes 0 and
                // -50 is kept. A later growth of 80 then gives 0+80-50 = 30.
                double tmpHeight = mainGrid.Height + windowerHeight + mainGridHeightShoratge;
                if (tmpHeight < 0)
                {
                    mainGridHeightShoratge = tmpHeight;
                    tmpHeight = 0;
                }
                else
                {
                    mainGridHeightShoratge = 0;
                }
                mainGrid.Height = tmpHeight;

                // Width is clamped at 0 without a carried shortage.
                double tmpWidth = mainGrid.Width + windowerWidth;

                if (tmpWidth < 0)
                {
                    tmpWidth = 0;
                }

                mainGrid.Width = tmpWidth;

                borderTitleBar.Width = borderTitleBar.Width + windowerWidth;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + windowerWidth;

                // The time label keeps a carried shortage the same way the grid height does.
                double tmplabelTime = labelTime.Width + windowerWidth + labelWidthShortage;

                if (tmplabelTime < 0)
                {
                    labelWidthShortage = tmplabelTime;
                    tmplabelTime = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }

                labelTime.Width = tmplabelTime;


                // The spectrum screen is the window minus 150 in height and 120 in width, at least
                // 1, and rounded up to an even number. Example: a 1000x705 window gives 880 wide
                // and 555 tall, which becomes 556.
                spectrumScreenHeight = (int)this.Height;
                spectrumScreenWidth = (int)this.Width;

                spectrumScreenHeight = spectrumScreenHeight - 150;
                spectrumScreenWidth = spectrumScreenWidth - 120;


                if (spectrumScreenHeight < 1)
                {
                    spectrumScreenHeight = 1;
                }
                if (spectrumScreenWidth < 1)
                {
                    spectrumScreenWidth = 1;
                }

                if (spectrumScreenHeight % 2 == 1)
                {
                    spectrumScreenHeight++;
                }

                if (spectrumScreenWidth % 2 == 1)
                {
                    spectrumScreenWidth++;
                }


                getGridLines();






                // Takes down both panel sets before adding the resized-window set, so only one set
                // is in the visual tree.
                removeWindowStackPanels();
                removeResizedWindowStackPanels();
                addResizedWindowStackPanels();

                getColors();

                locateThePanelsAtTheProperPlace();


                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;

                // Scales drawing relative to the numData-square normal screen. Example: 556 rows
                // with numData 500 gives an amplitude factor of 1.112.
                SAamplitudeFactorDueToWindowResizing = 1.0 * spectrumScreenHeight/SignalGenerator.numData;
                SAdecimationFactorDueToWindowResizing = 1.0 * spectrumScreenWidth/SignalGenerator.numData;
            }

            catch
            {
            }
        }

        /// <summary>
        /// Pins the screen layers at a 50,50 offset and places the resized-window panels. The ch2
        /// reference panel and logo positions depend on the window size, and the labels are
        /// refreshed afterwards.
        /// </summary>
        void locateThePanelsAtTheProperPlace()
        {
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            spb.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);

            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            stackPanelTopResizedWindow.Margin = new Thickness(50, 25, 0, 0);
            borderUtilityResizedWindow.Margin = new Thickness(50, 2, 0, 0);
            borderSamplingResizedWindow.Margin = new Thickness(900, 2, 0, 0);

            // The ch2 reference panel sits higher when the window is resized but narrower than
            // numData+140, and keeps the normal top offset otherwise.
            if (SAwindowIsNormalized)
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 68, 338, 0);
            }
            else if (this.Width < (SignalGenerator.numData + 140))
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 48, 65, 0);
            }
            else
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 68, 65, 0);
            }


            // Below a width of 1350 the logo's right margin is Width-1290, which is negative under
            // 1290. Example: at 1000 wide the margin is -290.
            if (this.Width < 1350)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1290, 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }


            getTheLabels();
        }

        void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        /// <summary>
        /// Fills the ten ch1 grid labels when ch1 is on and clears them when it is off. Label i
        /// shows ch1dBVRange - i*ch1dBDiv converted to the selected unit. Each label gets a tenth
        /// of the screen height, and only some are shown when that tenth is small.
        /// </summary>
        void fillCh1VoltLabels()
        {
            //ch1 screen is now refreshed, so we can adjust its voltage division
            if (Oscilloscope.ch1On)
            {
                double h = spectrumScreenHeight;

                // Guards against a negative height before dividing it among the labels. The panel
                // is made 50 taller than the screen.
                if (h < 0)
                {
                    h = 0;
                }

                double stackPanelCh1VoltDivLabelsHeight = h / 10.0;
                stackPanelCh1VoltDivLabels.Height = (h + 50);
                double[] voltBar = new double[10];

                string[] unit = new string[10];

                for (int i = 0; i < 10; i++)
                {
                    unit[i] = "dBV";
                    voltBar[i] = ch1dBVRange - (i * ch1dBDiv);
                    if (dBuTrue)
                    {
                        unit[i] = "dBu";
                        // These offsets convert the dBV value to the chosen unit. The unit text
                        // stays "dBu" for the dBuW option as well.
                        voltBar[i] += 2.21;
                    }
                    if (dBuVTrue)
                    {
                        unit[i] = "dBuV";
                        voltBar[i] += 120;
                    }
                    if (dBuWTrue)
                    {
                        unit[i] = "dBu";
                        voltBar[i] += 43.01;
                    }
                    if (VRMSTrue)
                    {
                        unit[i] = "V";
                        // dBV to volts: 10^(dBV/20). Example: -20 dBV gives 0.1 V, which the check
                        // below shows as 100 mV.
                        voltBar[i] = Math.Pow(10, voltBar[i]/20);
                    }
                    if (dBm50True)
                    {
                        // Well-known power relation: dBm = dBV + 30 - 10*log10(R). That adds about
                        // 13.01 for 50 ohms and about 2.22 for 600 ohms.
                        voltBar[i] = voltBar[i] + 30 - 10 * Math.Log10(50);
                        unit[i] = "dBm";
                    }
                    if (dBm600True)
                    {
                        voltBar[i] = voltBar[i] + 30 - 10 * Math.Log10(600);
                        unit[i] = "dBm";
                    }
           
                    // Values under 1 V are shown in mV, and again in uV if still under 1. Example:
                    // -80 dBV is 0.0001 V, then 0.1 mV, then 100 uV.
                    if ((VRMSTrue) && (voltBar[i] < 1))
                    {
                        unit[i] = "mV";
                        voltBar[i] *= 1000;

                        if (voltBar[i] < 1)
                        {
                            unit[i] = "uV";
                            voltBar[i] = voltBar[i] * 1000;
                        }

                    }
                }



                // The unit label is rewritten only for AC/DC index 0 or 2. Any other index leaves
                // its previous text.
                if (Oscilloscope.acDcIndexCh1 == 0)
                {
                    labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "DC" + System.Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
                }
                if (Oscilloscope.acDcIndexCh1 == 2)
                {
                    labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "AC" + System.Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
                }

                // Each value is shown with one decimal place. Example: range 0 and 10 dB/div in
                // dBu give 2.2dBu, -7.8dBu and so on down to -87.8dBu.
                labelv0Ch1.Content = string.Format("{0:0.0}", voltBar[0]) + unit[0];
                labelv1Ch1.Content = string.Format("{0:0.0}", voltBar[1]) + unit[1];
                labelv2Ch1.Content = string.Format("{0:0.0}", voltBar[2]) + unit[2];
                labelv3Ch1.Content = string.Format("{0:0.0}", voltBar[3]) + unit[3];
                labelv4Ch1.Content = string.Format("{0:0.0}", voltBar[4]) + unit[4];
                labelv5Ch1.Content = string.Format("{0:0.0}", voltBar[5]) + unit[5];
                labelv6Ch1.Content = string.Format("{0:0.0}", voltBar[6]) + unit[6];
                labelv7Ch1.Content = string.Format("{0:0.0}", voltBar[7]) + unit[7];
                labelv8Ch1.Content = string.Format("{0:0.0}", voltBar[8]) + unit[8];
                labelv9Ch1.Content = string.Format("{0:0.0}", voltBar[9]) + unit[9];

                labelUnitCh1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv0Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv1Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv2Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv3Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv4Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv5Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv6Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv7Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv8Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                labelv9Ch1.Height = stackPanelCh1VoltDivLabelsHeight;


                // Thins the labels when each would be too short. Below 14 (for example a 100-high
                // screen giving 10), only the unit and v5 labels are set, at six times the height,
                // 60. Below 28 (200 high gives 20), the unit, v2, v5 and v8 labels get three times
                // the height, 60. Below 55 (400 high gives 40), the unit and every other label
                // from v1 get twice the height, 80. At 55 or more, all labels keep the tenth.
                if (stackPanelCh1VoltDivLabelsHeight < 14)
                {
                    stackPanelCh1VoltDivLabelsHeight = 6 * stackPanelCh1VoltDivLabelsHeight;
                    labelUnitCh1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = 0;
                }
                else if (stackPanelCh1VoltDivLabelsHeight < 28)
                {
                    stackPanelCh1VoltDivLabelsHeight = 3 * stackPanelCh1VoltDivLabelsHeight;
                    labelUnitCh1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv9Ch1.Height = 0;
                }
                else if (stackPanelCh1VoltDivLabelsHeight < 55)
                {
                    stackPanelCh1VoltDivLabelsHeight = 2 * stackPanelCh1VoltDivLabelsHeight;
                    labelUnitCh1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = stackPanelCh1VoltDivLabelsHeight;
                    labelv8Ch1.Height = 0;
                }
            }
            else
            {
                // With ch1 off, all value labels and the unit label are emptied, while their
                // heights stay as they were.
                labelv0Ch1.Content = "";
                labelv1Ch1.Content = "";
                labelv2Ch1.Content = "";
                labelv3Ch1.Content = "";
                labelv4Ch1.Content = "";
                labelv5Ch1.Content = "";
                labelv6Ch1.Content = "";
                labelv7Ch1.Content = "";
                labelv8Ch1.Content = "";
                labelv9Ch1.Content = "";

                labelUnitCh1.Content = "";
            }
        }
    }
}
