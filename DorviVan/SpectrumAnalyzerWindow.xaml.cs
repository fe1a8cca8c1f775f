/*
 * Code-behind for a spectrum analyzer window that sets the display unit, runs an automatic setup
 * of timing, center frequency and vertical gain, steps the sampling time base, picks a reference
 * channel, and resizes its own layout and axis labels. Auto-set runs in sequence: doTheAutoSetting
 * saves channel and probe state, then adjustSamplingrate picks a time-per-division index from the
 * active generator frequency. Last comes getAutoSet, which restores that state, centers the
 * frequency and raises each channel's volts-per-division index until its samples fit. Resizing
 * works from the change against previousWindowWidth and previousWindowHeight, recomputes
 * spectrumScreenWidth, spectrumScreenHeight and two scale factors, then repositions panels and
 * rebuilds labels. The unit flags set by handlers such as DBM600_Click decide how
 * fillCh1VoltLabels and fillCh2VoltLabels convert and name the ten level labels.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for spectrumAnalyzerWindow.xaml
    /// </summary>
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Selects dBm referred to 600 as the display unit by clearing every other unit flag, so
        /// only the dBm600 offset applies when the label fill methods run. Both channel amplitude
        /// headers are retitled, getSetUp is run, and menuOptions is taken out of mainGrid's
        /// children.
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
            string v0Label = "A0" + "(dBm" + "/600)";
            LabelCh1Amplitude0.Content = v0Label;
            LabelCh2Amplitude0.Content = v0Label;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }
        /// <summary>
        /// Same entry point as buttonAutoCenter_Click; both go through doTheAutoSetting.
        /// </summary>
        private void autoSetButton_Click(object sender, RoutedEventArgs e)
        {
            doTheAutoSetting();
        }
        /// <summary>
        /// Entry point for auto-set; it does nothing while the oscilloscope or the arbitrary
        /// generator is being calibrated. It records the channel on states and probe settings in
        /// the PreAutoSet fields before adjustSamplingrate runs. adjustSamplingrate ends by calling
        /// getAutoSet, which writes those saved values back onto Oscilloscope before measuring.
        /// </summary>
        private void doTheAutoSetting()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Set on every accepted auto-set, because the steps that follow replace the time
                // base and the center frequency.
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
        /// Second half of auto-set, reached from adjustSamplingrate after the time base is set. It
        /// restores the state saved by doTheAutoSetting and resets the span and center-frequency
        /// limits from SignalGenerator.Nyquist. It then sets the center from the active generator
        /// frequency and loops, raising volts-per-division until each active channel's samples sit
        /// between 30 and 220. It ends by recalibrating gains, restoring the on states taken at
        /// entry and running getSetUp.
        /// </summary>
        private void getAutoSet()
        {
            autoSetIsTakingPlace = true;
            Oscilloscope.ch2On = isCh2OnPreAutoSet;
            Oscilloscope.ch1On = isCh1OnPreAutoSet;

            Oscilloscope.ch1ProbeSetting = ch1ProbeSettingPreAutoSet;
            Oscilloscope.ch2ProbeSetting = ch2ProbeSettingPreAutoSet;

            Oscilloscope.ch2ProbeSetting = ch2ProbeSettingPreAutoSet;
            Oscilloscope.ch1VoltageProbe = ch1voltageProbePreAutoSet;

            // The on states are copied here and written back at the end, so the window finishes
            // with the states it had at this point whatever the loop and changeGainsAndCalibrate
            // do to them.
            bool channel1On = Oscilloscope.ch1On;
            bool channel2On = Oscilloscope.ch2On;
            // Both channels restart from the lowest index; the loop below only ever raises it, up
            // to 10.
            Oscilloscope.ch1VDivIndex = 1;
            Oscilloscope.ch2VDivIndex = 1;

            // Channel 1's generator frequency is the default; the higher of the two is used when
            // both scope channels are on, and channel 2's when only channel 2 is on. This is the
            // same choice adjustSamplingrate makes.
            double refFreq = SignalGenerator.ch1Frequency;
            if(Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                if(SignalGenerator.ch1Frequency < SignalGenerator.ch2Frequency)
                {
                    refFreq = SignalGenerator.ch2Frequency;
                }
            }
            else if (Oscilloscope.ch2On)
            {
                refFreq = SignalGenerator.ch2Frequency;
            }

            // Anything under 600, including zero, is raised to 600.
            if(refFreq < 600)
            {
                refFreq = 600;
            }

            // Example with Nyquist 50000, numData 500 and memorySize 10000: centerFreqResolution
            // is 100000/10000 = 10, bandwidthFreqResolution is 10*500 = 5000, centerLowerLimit is
            // 10*250 + 300 = 2800 and centerUpperLimit is 50000 - 2500 = 47500. That leaves half
            // of numData bins of room on each side, plus 300 at the low end.
            bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize  ;
            bandwidthLowerLimit = bandwidthFreqResolution;
            centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize  ;
            centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300;
            centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * 0.5);

            // The span starts at the full Nyquist value with the center at its middle, e.g. 50000
            // gives 25000; the int cast drops any fraction.
            span = (int)(SignalGenerator.Nyquist);
            centerFrequency = span / 2.0;

            span = (int)(SignalGenerator.Nyquist);
            centerFrequency = span / 2.0;

            centFreq = centerFrequency;
            NIndex = 0;
            // Together with NIndex 0 and centerFrequencyfactor 1, recording the current Nyquist
            // matches the full-span state set just above.
            previousNyquist = SignalGenerator.Nyquist;
            centerFrequencyfactor = 1;
            // The clamp keeps refFreq 2 inside each limit before it fills the text boxes.
            if (refFreq > centerUpperLimit) refFreq = centerUpperLimit - 2;
            // The upper clamp runs first, so if the limits ever crossed, the lower clamp would
            // win. With the example limits, 60000 becomes 47498 and 900 becomes 2802.
            if (refFreq < centerLowerLimit) refFreq = centerLowerLimit + 2;
            // Both the normal and the resized-window text boxes get the same value.
            textBoxCenterFrequency.Text = Convert.ToString(refFreq);
            textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;

            // The flag is true only for the two reader calls below and is cleared right after, so
            // it does not stay set for later calls.
            centerFrequencyEnterIsPressed = true;
            getTextBoxCenterFrequency();
            getTextBoxCenterFrequencyResizedWindow();
            centerFrequencyEnterIsPressed = false;

            // Despite the names, minValue tracks the highest sample (starting from 0) and maxValue
            // the lowest (starting from 1000) in the scans below.
            int minValueCh1 = 0, maxValueCh1 = 1000;
            int minValueCh2 = 0, maxValueCh2 = 1000;

            // A channel that is off counts as done from the start, so the loop waits only on
            // active channels; with both off it runs a single pass.
            bool VDivisionCh1IsChanged = false;
            bool VDivisionCh2IsChanged = false;
            if (!Oscilloscope.ch1On) VDivisionCh1IsChanged = true;
            if (!Oscilloscope.ch2On) VDivisionCh2IsChanged = true;

            // Four getData and generateData rounds run before the first measurement, and four more
            // after each getSetUp inside the loop.
            SignalGenerator.getData(); SignalGenerator.generateData();
            SignalGenerator.getData(); SignalGenerator.generateData();
            SignalGenerator.getData(); SignalGenerator.generateData();
            SignalGenerator.getData(); SignalGenerator.generateData();

            do
            {
                if (Oscilloscope.ch1On && !VDivisionCh1IsChanged)
                {
                    minValueCh1 = 0;
                    maxValueCh1 = 1000;

                    // The last 100 samples of memorySize are left out of the scan.
                    for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                    {
                        if (SignalGenerator.data1[i] > minValueCh1) minValueCh1 = SignalGenerator.data1[i];
                        if (SignalGenerator.data1[i] < maxValueCh1) maxValueCh1 = SignalGenerator.data1[i];
                    }

                    // A channel is out of band when its peak exceeds 220 or its trough drops below
                    // 30. Its index then steps up by one and is measured again next pass. At index
                    // 10 the channel is marked done anyway, e.g. a peak of 250 at index 1 moves it
                    // to 2.
                    if (minValueCh1 > 220 || maxValueCh1 < 30)
                    {
                        if (Oscilloscope.ch1VDivIndex < 10) Oscilloscope.ch1VDivIndex += 1;
                        else VDivisionCh1IsChanged = true;
                    }
                    else
                    {
                        VDivisionCh1IsChanged = true;
                    }
                }
                // Same search for channel 2 on data2, independent of channel 1, so each channel
                // stops at its own index.
                if (Oscilloscope.ch2On && !VDivisionCh2IsChanged)
                {
                    minValueCh2 = 0;
                    maxValueCh2 = 1000;
                    for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                    {
                        if (SignalGenerator.data2[i] > minValueCh2) minValueCh2 = SignalGenerator.data2[i];
                        if (SignalGenerator.data2[i] < maxValueCh2) maxValueCh2 = SignalGenerator.data2[i];
                    }

                    if (minValueCh2 > 220 || maxValueCh2 < 30)
                    {
                        if (Oscilloscope.ch2VDivIndex < 10) Oscilloscope.ch2VDivIndex += 1;
                        else VDivisionCh2IsChanged = true;
                    }
                    else
                    {
                        VDivisionCh2IsChanged = true;
                    }
                }
                // getSetUp applies the new indices before the data is regenerated and measured on
                // the next pass.
                getSetUp();

                SignalGenerator.getData(); SignalGenerator.generateData();
                SignalGenerator.getData(); SignalGenerator.generateData();
                SignalGenerator.getData(); SignalGenerator.generateData();
                SignalGenerator.getData(); SignalGenerator.generateData();
            }
            while (!(VDivisionCh1IsChanged && VDivisionCh2IsChanged));
            // Gains are recalibrated for the final indices before the on states are put back.
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.ch1On = channel1On;
            Oscilloscope.ch2On = channel2On;
            getSetUp();
        }
        /// <summary>
        /// Chooses the time-per-division index from the same reference frequency as getAutoSet,
        /// applies it through getTimeDiv and getsamplingRate, sets changeSamplingrate and then runs
        /// getAutoSet.
        /// </summary>
        private void adjustSamplingrate()
        {

            double freq = SignalGenerator.ch1Frequency;
            if (Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                if (SignalGenerator.ch1Frequency < SignalGenerator.ch2Frequency)
                {
                    freq = SignalGenerator.ch2Frequency;
                }
            }
            else if (Oscilloscope.ch2On)
            {
                freq = SignalGenerator.ch2Frequency;
            }
            if (freq < 600) freq = 600;

            // Example with numData 500: a reference of 1000000 gives 4*1000000/500 = 8000, and
            // 1/8000 scaled by 10^9 is 125000, under 200000, so index 17. The 600 floor gives 4.8,
            // about 208333333, so index 27.
            freq = 4 * freq / SignalGenerator.numData;
            double timediv = 1 / freq;
            timediv = timediv * 1000000000;
            // Thresholds run in 1-2-5 steps from 5 to 10^9 and map to indices 3 to 28. A value of
            // 10^9 or more matches no branch and leaves timeDivIndex as it was.
            if (timediv < 5) Oscilloscope.timeDivIndex = 3;
            else if (timediv < 10) Oscilloscope.timeDivIndex = 4;
            else if (timediv < 20) Oscilloscope.timeDivIndex = 5;
            else if (timediv < 50) Oscilloscope.timeDivIndex = 6;
            else if (timediv < 100) Oscilloscope.timeDivIndex = 7;
            else if (timediv < 200) Oscilloscope.timeDivIndex = 8;
            else if (timediv < 500) Oscilloscope.timeDivIndex = 9;
            else if (timediv < 1000) Oscilloscope.timeDivIndex = 10;
            else if (timediv < 2000) Oscilloscope.timeDivIndex = 11;
            else if (timediv < 5000) Oscilloscope.timeDivIndex = 12;
            else if (timediv < 10000) Oscilloscope.timeDivIndex = 13;
            else if (timediv < 20000) Oscilloscope.timeDivIndex = 14;
            else if (timediv < 50000) Oscilloscope.timeDivIndex = 15;
            else if (timediv < 100000) Oscilloscope.timeDivIndex = 16;
            else if (timediv < 200000) Oscilloscope.timeDivIndex = 17;
            else if (timediv < 500000) Oscilloscope.timeDivIndex = 18;
            else if (timediv < 1000000) Oscilloscope.timeDivIndex = 19;
            else if (timediv < 2000000) Oscilloscope.timeDivIndex = 20;
            else if (timediv < 5000000) Oscilloscope.timeDivIndex = 21;
            else if (timediv < 10000000) Oscilloscope.timeDivIndex = 22;
            else if (timediv < 20000000) Oscilloscope.timeDivIndex = 23;
            else if (timediv < 50000000) Oscilloscope.timeDivIndex = 24;
            else if (timediv < 100000000) Oscilloscope.timeDivIndex = 25;
            else if (timediv < 200000000) Oscilloscope.timeDivIndex = 26;
            else if (timediv < 500000000) Oscilloscope.timeDivIndex = 27;
            else if (timediv < 1000000000) Oscilloscope.timeDivIndex = 28;

            // The two getters run after the index changes and in this order, as in the two Nyquist
            // buttons.
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();

            changeSamplingrate = true;
            getAutoSet();
        }

        /// <summary>
        /// Same as autoSetButton_Click.
        /// </summary>
        private void buttonAutoCenter_Click(object sender, RoutedEventArgs e)
        {
            doTheAutoSetting();
        }

        /// <summary>
        /// Moves timeDivIndex one rung along the ladder 13, 14, 22, 27 toward larger indices. Index
        /// 13 or below goes to 14, 14 to 21 goes to 22, and 22 or above goes to 27, where further
        /// presses stay. It only sets changeSamplingrate; no auto-set or center update is called
        /// here.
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
        /// Mirror of the decrease button: 27 or above goes to 22, 22 to 26 goes to 14, and anything
        /// lower goes to 13, where further presses stay. From any rung of 13, 14, 22, 27, the two
        /// buttons move one rung up or down.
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
        /// Toggles channel 1 as the reference. Turning it on clears channel 2; turning it off
        /// leaves neither as reference. refChannelIsCHangedFromSpectrum is set after getSetUp.
        /// </summary>
        private void buttonCh1IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1IsUsedAsTheRefFreq = !Oscilloscope.ch1IsUsedAsTheRefFreq;
            if (Oscilloscope.ch1IsUsedAsTheRefFreq) Oscilloscope.ch2IsUsedAsTheRefFreq = false;
            getSetUp();
            refChannelIsCHangedFromSpectrum = true;
        }

        /// <summary>
        /// Same toggle for channel 2, clearing channel 1 when it turns on.
        /// </summary>
        private void buttonCh2IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch2IsUsedAsTheRefFreq = !Oscilloscope.ch2IsUsedAsTheRefFreq;
            if (Oscilloscope.ch2IsUsedAsTheRefFreq) Oscilloscope.ch1IsUsedAsTheRefFreq = false;
            getSetUp();
            refChannelIsCHangedFromSpectrum = true;
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Close is called first, so the window's Closing and Closed events fire before
        /// getClosingSetUP runs.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
            getClosingSetUP();
        }
        /// <summary>
        /// Drags the window by its title bar; DragMove is called only while the left button is
        /// held, as WPF requires.
        /// </summary>
        void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// SAwindowIsMaximized flips on each press, and both branches rerun getSetUp after the
        /// layout change.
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
        /// Fills the work area, which excludes the taskbar, from the top-left corner and marks the
        /// window as not at its standard size. addTheResizingButtons then applies the size change
        /// measured against previousWindowWidth and previousWindowHeight.
        /// </summary>
        private void maximizeTheWindow()
        {
            SAwindowIsNormalized = false;
            this.Top = 0;
            this.Left = 0;
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
            addTheResizingButtons();
        }

        /// <summary>
        /// Returns to the fixed 920 by 720 size. The main grid, title bar, resizing panel and time
        /// label grow or shrink by the change from the previous size, and the resized-window panels
        /// are swapped for the normal ones. The spectrum screen goes back to numData by numData
        /// with both scale factors at 1, which equals numData/numData.
        /// </summary>
        private void normalizeTheWindow()
        {
            SAwindowIsNormalized = true;
            this.Width = 920;
            this.Height = 720;
            WindowState = WindowState.Normal;
            double deltaWidth = this.Width - previousWindowWidth;
            double deltaHeight = this.Height - previousWindowHeight;
            mainGrid.Height = mainGrid.Height + deltaHeight;
            mainGrid.Width = mainGrid.Width + deltaWidth;
            borderTitleBar.Width = borderTitleBar.Width + deltaWidth;

            stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + deltaWidth;

            labelTime.Width = labelTime.Width + deltaWidth;

            removeResizedWindowStackPanels();
            removeWindowStackPanels();
            addWindowStackPanels();

            spectrumScreenHeight = SignalGenerator.numData;
            spectrumScreenWidth = SignalGenerator.numData;

            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            spb.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);

            getGridLines();

            // The new size becomes the base for the next resize; without this the next resize
            // would apply the same change twice.
            previousWindowWidth = this.Width;
            previousWindowHeight = this.Height;

            SAamplitudeFactorDueToWindowResizing = 1;
            SAdecimationFactorDueToWindowResizing = 1;
        }

        /// <summary>
        /// The normalized flag is true only at exactly 920 by 720; any other size, even a small
        /// drag, counts as resized before the layout is recomputed.
        /// </summary>
        private void resizeTheWindow()
        {
            if (this.Width != 920 || this.Height != 720)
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
        /// Recomputes the layout after a size change. It adds the change since previousWindowWidth
        /// and previousWindowHeight to the main grid, title bar, resizing panel and time label,
        /// then sizes the spectrum screen from the window. After that it rebuilds grid lines,
        /// panels, colors and labels and recomputes the scale factors. Any exception inside ends
        /// the method silently, so steps after the failing one, including the previous-size update,
        /// are skipped for that call.
        /// </summary>
        private void addTheResizingButtons()
        {
           
            try
            {
                double deltaWidth = this.Width - previousWindowWidth;
                double deltaHeight = this.Height - previousWindowHeight;

                // mainGridHeightShoratge carries a shrink the grid could not absorb below zero.
                // Example: height 100 with delta -150 gives -50, so the grid is set to 0 and -50
                // is stored; a later +80 gives 0 + 80 - 50 = 30 rather than 80.
                double mainGridHeight = mainGrid.Height + deltaHeight + mainGridHeightShoratge;

                if (mainGridHeight < 0)
                {
                    mainGridHeightShoratge = mainGridHeight;
                    mainGridHeight = 0;
                }
                else
                {
                    mainGridHeightShoratge = 0;
                }

                mainGrid.Height = mainGridHeight;

                double mainGridWidth = mainGrid.Width + deltaWidth;
                // Width is only clamped at 0, with no carried shortfall, unlike the grid height
                // and the time label.
                if (mainGridWidth < 0)
                {
                    mainGridWidth = 0;
                }
                mainGrid.Width = mainGridWidth;

                borderTitleBar.Width = borderTitleBar.Width + deltaWidth;

                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + deltaWidth;

                // Same carry as the grid height, held in labelWidthShortage.
                double labelWidth = labelTime.Width + deltaWidth + labelWidthShortage;
                if (labelWidth < 0)
                {
                    labelWidthShortage = labelWidth;
                    labelWidth = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = labelWidth;

               

                // The spectrum area is the window size less 150 vertically and 120 horizontally,
                // at least 1, then rounded up to an even number. Example: 1001 by 800 gives 881,
                // raised to 882, by 650; a window under 150 high gives 1, raised to 2.
                spectrumScreenHeight =(int)(this.Height);
                spectrumScreenWidth = (int)(this.Width);

                spectrumScreenHeight = spectrumScreenHeight - 150;
                spectrumScreenWidth = spectrumScreenWidth - 120;

                if (spectrumScreenHeight < 1) spectrumScreenHeight = 1;
                if (spectrumScreenWidth < 1) spectrumScreenWidth = 1;

                if (spectrumScreenHeight % 2 == 1) spectrumScreenHeight++;
                if (spectrumScreenWidth % 2 == 1) spectrumScreenWidth++;

                // Grid lines are redrawn once the screen size is known, and the resized-window
                // panels replace both panel sets before colors and positions are applied.
                getGridLines();

                removeWindowStackPanels();
                removeResizedWindowStackPanels();
                addResizedWindowStackPanels();

                getColors();

                locateThePanelsAtTheProperPlace();

                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;

                // Example with numData 500: a 650 high screen gives an amplitude factor of 1.3,
                // and an 882 wide one a decimation factor of 1.764.
                SAamplitudeFactorDueToWindowResizing = (double)spectrumScreenHeight / SignalGenerator.numData;
                SAdecimationFactorDueToWindowResizing = (double)spectrumScreenWidth / SignalGenerator.numData;
               
            } catch { }

        }

        /// <summary>
        /// Places the fixed panels at set margins, moves the channel 2 reference panel and the logo
        /// panel according to window width, then rebuilds all axis labels.
        /// </summary>
        private void locateThePanelsAtTheProperPlace()
        {
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            spb.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);

            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);

            stackPanelTopResizedWindow.Margin = new Thickness(50, 25, 0, 0);

            borderUtilityResizedWindow.Margin = new Thickness(50, 2, 0, 0);
            borderSamplingResizedWindow.Margin = new Thickness(900, 2, 0, 0);
            // Three placements: the normal layout, a resized window narrower than numData plus 140
            // (20 higher), and a wider resized window.
            if (SAwindowIsNormalized)
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 68, 338, 0);
            }
            else if (this.Width < SignalGenerator.numData + 140)
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 48, 65, 0);
            }
            else
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 68, 65, 0);
            }
            if (this.Width < 1350)
            {
                // Below 1350 the right margin is Width - 1290, e.g. 1300 gives 10 and 1200 gives
                // -90; it reaches 60 at 1350, where the fixed value takes over.
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1290, 0);
            } else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }
            getTheLabels();
        }

        /// <summary>
        /// Refreshes both channels' level labels, then the frequency labels.
        /// </summary>
        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        /// <summary>
        /// Fills the ten level labels for channel 1 from ch1dBVRange downward in ch1dBDiv steps,
        /// converts them to the chosen unit, and thins them when rows get short. When channel 1 is
        /// off, all labels including the unit label are emptied, and their heights are left as they
        /// were.
        /// </summary>
        private void fillCh1VoltLabels()
        {
            if (Oscilloscope.ch1On)
            {
                double screenHeightAux = spectrumScreenHeight;
                if (screenHeightAux < 0) screenHeightAux = 0;
                // One label row per tenth of the screen height; the stack panel is 50 taller than
                // the screen.
                double height_step = screenHeightAux / 10;

                stackPanelCh1VoltDivLabels.Height = screenHeightAux + 50;

                double[] dBVRanges = new double[10];
                string[] unitLabels = new string[10];

                for (int cnt = 0; cnt < 10; cnt++)
                {
                    // Values start in dBV, e.g. range 0 and 10 per division give 0, -10 … -90.
                    // Then dBu adds 2.21, dBuV adds 120, and VRMS gives 10^(dBV/20) volts. dBm
                    // into 50 adds 30 - 10*log10(50), about 13.01, and dBm into 600 adds 30 -
                    // 10*log10(600), about 2.22.
                    dBVRanges[cnt] = ch1dBVRange - cnt * ch1dBDiv;
                    unitLabels[cnt] = "dBV";

                    if (dBuTrue)
                    {
                        unitLabels[cnt] = "dBu";
                        dBVRanges[cnt] = dBVRanges[cnt] + 2.21;
                    }
                    if (dBuVTrue)
                    {
                        unitLabels[cnt] = "dBuV";
                        dBVRanges[cnt] = dBVRanges[cnt] + 120;
                    }
                    if (dBuWTrue)
                    {
                        unitLabels[cnt] = "dBu";
                        dBVRanges[cnt] = dBVRanges[cnt] + 43.01;
                    }
                    if (VRMSTrue)
                    {
                        unitLabels[cnt] = "V";
                        dBVRanges[cnt] = Math.Pow(10, (dBVRanges[cnt] / 20));
                    }
                    if (dBm50True)
                    {
                        dBVRanges[cnt] = dBVRanges[cnt] + 30 - 10 * Math.Log10(50);
                        unitLabels[cnt] = "dBm";
                    }
                    if (dBm600True)
                    {
                        dBVRanges[cnt] = dBVRanges[cnt] + 30 - 10 * Math.Log10(600);
                        unitLabels[cnt] = "dBm";
                    }
                    // Small voltages are rescaled per label: -20 dBV is 0.1 V, shown as 100.0mV,
                    // and -80 dBV is 0.0001 V, shown as 100.0uV. One column can therefore mix V,
                    // mV and uV.
                    if (VRMSTrue)
                    {
                        if (dBVRanges[cnt] < 1)
                        {
                            unitLabels[cnt] = "mV";
                            dBVRanges[cnt] = 1000 * dBVRanges[cnt];

                            if (dBVRanges[cnt] < 1)
                            {
                                unitLabels[cnt] = "uV";
                                dBVRanges[cnt] = 1000 * dBVRanges[cnt];
                            }
                        }
                    }
                }

                // Index 0 shows DC and index 2 shows AC, each with the probe factor and X; any
                // other index keeps the previous unit text.
                if (Oscilloscope.acDcIndexCh1 == 0)
                {
                    labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "DC" + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
                }
                if (Oscilloscope.acDcIndexCh1 == 2)
                {
                    labelUnitCh1.Content = Oscilloscope.ch1DivUnit + "AC" + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
                }

                // Each value is shown with one decimal place followed by its unit.
                labelv0Ch1.Content = string.Format("{0:0.0}", dBVRanges[0]) + unitLabels[0];
                labelv1Ch1.Content = string.Format("{0:0.0}", dBVRanges[1]) + unitLabels[1];
                labelv2Ch1.Content = string.Format("{0:0.0}", dBVRanges[2]) + unitLabels[2];
                labelv3Ch1.Content = string.Format("{0:0.0}", dBVRanges[3]) + unitLabels[3];
                labelv4Ch1.Content = string.Format("{0:0.0}", dBVRanges[4]) + unitLabels[4];
                labelv5Ch1.Content = string.Format("{0:0.0}", dBVRanges[5]) + unitLabels[5];
                labelv6Ch1.Content = string.Format("{0:0.0}", dBVRanges[6]) + unitLabels[6];
                labelv7Ch1.Content = string.Format("{0:0.0}", dBVRanges[7]) + unitLabels[7];
                labelv8Ch1.Content = string.Format("{0:0.0}", dBVRanges[8]) + unitLabels[8];
                labelv9Ch1.Content = string.Format("{0:0.0}", dBVRanges[9]) + unitLabels[9];

                labelUnitCh1.Height = height_step;
                labelv0Ch1.Height = height_step;
                labelv1Ch1.Height = height_step;
                labelv2Ch1.Height = height_step;
                labelv3Ch1.Height = height_step;
                labelv4Ch1.Height = height_step;
                labelv5Ch1.Height = height_step;
                labelv6Ch1.Height = height_step;
                labelv7Ch1.Height = height_step;
                labelv8Ch1.Height = height_step;
                labelv9Ch1.Height = height_step;

                // Short rows are merged so fewer labels show, each at a multiple of the step.
                // Under 14 only the unit label and v5 show at six steps; under 28, v2, v5 and v8
                // show at three steps; under 55, v1, v3, v5 and v7 show at two steps. Example: a
                // 300 high screen gives a step of 30, so labels are 60 high; from 550 up every
                // label keeps a single step.
                if (height_step < 14) // e.g. 7=(210/30)
                {

                    height_step = 6 * height_step;

                    labelUnitCh1.Height = height_step;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = height_step;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = 0;

                }
                else if (height_step < 28) // e.g. 14=(210/15)
                {
                    height_step = 3 * height_step;

                    labelUnitCh1.Height = height_step;

                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = height_step;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = height_step;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = height_step;
                    labelv9Ch1.Height = 0;
                }
                else if (height_step < 55) // e.g. 21=(210/10) 
                {
                    height_step = 2 * height_step;

                    labelUnitCh1.Height = height_step;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = height_step;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = height_step;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = height_step;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = height_step;
                    labelv8Ch1.Height = 0;
                }
            }
            else
            {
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

        /// <summary>
        /// Same as fillCh1VoltLabels for channel 2, using ch2dBVRange, ch2dBDiv, acDcIndexCh2 and
        /// ch2ProbeSetting with the same unit flags, so both channels show in the same unit.
        /// </summary>
        private void fillCh2VoltLabels()
        {
            if (Oscilloscope.ch2On)
            {
                double screenHeightAux = spectrumScreenHeight;
                if (screenHeightAux < 0) screenHeightAux = 0;
                double height_step = screenHeightAux / 10;

                stackPanelCh2VoltDivLabels.Height = screenHeightAux + 50;

                double[] dBVRanges = new double[10];
                string[] unitLabels = new string[10];

                for (int cnt = 0; cnt < 10; cnt++)
                {
                    // Same order as channel 1: start in dBV, apply the selected unit's offset or
                    // the volts conversion, then rescale small volts to mV or uV.
                    dBVRanges[cnt] = ch2dBVRange - cnt * ch2dBDiv;
                    unitLabels[cnt] = "dBV";

                   if (dBuTrue)
                    {
                        unitLabels[cnt] = "dBu";
                        dBVRanges[cnt] = dBVRanges[cnt] + 2.21;
                    }
                    if (dBuVTrue)
                    {
                        unitLabels[cnt] = "dBuV";
                        dBVRanges[cnt] = dBVRanges[cnt] + 120;
                    }
                    if (dBuWTrue)
                    {
                        unitLabels[cnt] = "dBu";
                        dBVRanges[cnt] = dBVRanges[cnt] + 43.01;
                    }
                    if (VRMSTrue)
                    {
                        unitLabels[cnt] = "V";
                        dBVRanges[cnt] = Math.Pow(10, (dBVRanges[cnt] / 20));
                    }
                    if (dBm50True)
                    {
                        dBVRanges[cnt] = dBVRanges[cnt] + 30 - 10 * Math.Log10(50);
                        unitLabels[cnt] = "dBm";
                    }
                    if (dBm600True)
                    {
                        dBVRanges[cnt] = dBVRanges[cnt] + 30 - 10 * Math.Log10(600);
                        unitLabels[cnt] = "dBm";
                    }
                    if (VRMSTrue)
                    {
                        if (dBVRanges[cnt] < 1)
                        {
                            unitLabels[cnt] = "mV";
                            dBVRanges[cnt] = 1000 * dBVRanges[cnt];

                            if (dBVRanges[cnt] < 1)
                            {
                                unitLabels[cnt] = "uV";
                                dBVRanges[cnt] = 1000 * dBVRanges[cnt];
                            }
                        }
                    }
                }

                // Same DC and AC choice as channel 1; other index values keep the previous text.
                if(Oscilloscope.acDcIndexCh2 == 0)
                    {
                    labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "DC" + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
                }
                if (Oscilloscope.acDcIndexCh2 == 2)
                {
                    labelUnitCh2.Content = Oscilloscope.ch2DivUnit + "AC" + Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";
                }
                

                // One decimal place followed by the unit, as for channel 1.
                labelv0Ch2.Content = string.Format("{0:0.0}", dBVRanges[0]) + unitLabels[0];
                labelv1Ch2.Content = string.Format("{0:0.0}", dBVRanges[1]) + unitLabels[1];
                labelv2Ch2.Content = string.Format("{0:0.0}", dBVRanges[2]) + unitLabels[2];
                labelv3Ch2.Content = string.Format("{0:0.0}", dBVRanges[3]) + unitLabels[3];
                labelv4Ch2.Content = string.Format("{0:0.0}", dBVRanges[4]) + unitLabels[4];
                labelv5Ch2.Content = string.Format("{0:0.0}", dBVRanges[5]) + unitLabels[5];
                labelv6Ch2.Content = string.Format("{0:0.0}", dBVRanges[6]) + unitLabels[6];
                labelv7Ch2.Content = string.Format("{0:0.0}", dBVRanges[7]) + unitLabels[7];
                labelv8Ch2.Content = string.Format("{0:0.0}", dBVRanges[8]) + unitLabels[8];
                labelv9Ch2.Content = string.Format("{0:0.0}", dBVRanges[9]) + unitLabels[9];

                labelUnitCh2.Height = height_step;

                labelv0Ch2.Height = height_step;
                labelv1Ch2.Height = height_step;
                labelv2Ch2.Height = height_step;
                labelv3Ch2.Height = height_step;
                labelv4Ch2.Height = height_step;
                labelv5Ch2.Height = height_step;
                labelv6Ch2.Height = height_step;
                labelv7Ch2.Height = height_step;
                labelv8Ch2.Height = height_step;

                // Same thinning thresholds as channel 1, so both columns show the same rows at a
                // given screen height.
                if (height_step < 14) // e.g. 7=(210/30)
                {

                    height_step = 6 * height_step;

                    labelUnitCh2.Height = height_step;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = height_step;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = 0;

                }
                else if (height_step < 28) // e.g. 14=(210/15)
                {
                    height_step = 3 * height_step;

                    labelUnitCh2.Height = height_step;

                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = height_step;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = height_step;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                    labelv8Ch2.Height = height_step;
                    labelv9Ch2.Height = 0;
                }
                else if (height_step < 55) // e.g. 21=(210/10) 
                {
                    height_step = 2 * height_step;

                    labelUnitCh2.Height = height_step;
                    labelv0Ch2.Height = 0;
                    labelv1Ch2.Height = height_step;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = height_step;
                    labelv4Ch2.Height = 0;
                    labelv5Ch2.Height = height_step;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = height_step;
                    labelv8Ch2.Height = 0;
                }
            }
            else
            {
                // When channel 2 is off its level labels and unit label are emptied; their heights
                // are left unchanged.
                labelv0Ch2.Content = "";
                labelv1Ch2.Content = "";
                labelv2Ch2.Content = "";
                labelv3Ch2.Content = "";
                labelv4Ch2.Content = "";
                labelv5Ch2.Content = "";
                labelv6Ch2.Content = "";
                labelv7Ch2.Content = "";
                labelv8Ch2.Content = "";
                labelv9Ch2.Content = "";
                labelUnitCh2.Content = "";
            }
        }
    }
}
