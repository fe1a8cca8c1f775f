/*
 * Handles the spectrum analyzer window's amplitude-unit menu, auto-set, sample-rate step buttons,
 * reference-channel toggles, window title-bar buttons, resizing and the channel 1 amplitude axis
 * labels. Auto-set runs in a chain: doTheAutoSetting snapshots the channel and probe settings,
 * adjustSamplingrate picks a time/div index from the signal frequency, and getAutoSet restores the
 * snapshot, centres the frequency axis and steps each channel's volts/div index until its samples
 * fit. The unit handlers set one of seven flags that fillCh1VoltLabels reads when it converts the
 * axis values. Maximize, normalize and resize all funnel size changes through
 * addTheResizingButtons, which scales the grid and plot area by the change since the last stored
 * window size.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace BrivoMex
{
    public partial class SpectrumAnalyzer : Window
    {
        /// <summary>
        /// Selects dBuW as the amplitude unit, redraws through getSetUp and closes the unit menu by
        /// removing menuOptions from mainGrid.
        /// </summary>
        private void DBuW_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one of the seven unit flags is left true; fillCh1VoltLabels tests every flag
            // in turn, so two true flags would add both offsets to the same value.
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = true;
            dBVTrue = false;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;
            DBu.Background = Brushes.Chartreuse ;
            DBV.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.DarkBlue;
            string dbUnitLabels = "A0 (dBuW)";
            LabelCh1Amplitude0.Content = dbUnitLabels;
            LabelCh2Amplitude0.Content = dbUnitLabels;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Selects linear RMS volts; the axis labels then show V, mV or uV depending on size.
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
            string dbUnitLabels = "A0 (VRMS)";
            LabelCh1Amplitude0.Content = dbUnitLabels;
            LabelCh2Amplitude0.Content = dbUnitLabels;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);

        }

        /// <summary>
        /// Selects dBm into 50 ohms. The labels add 30 - 10·log10(50) ≈ +13.01 dB to the dBV value,
        /// so -20 dBV is shown as about -7.0 dBm.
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
            string dbUnitLabels = "A0 (dBm/50)";
            LabelCh1Amplitude0.Content = dbUnitLabels;
            LabelCh2Amplitude0.Content = dbUnitLabels;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);

        }

        /// <summary>
        /// Selects dBm into 600 ohms. The labels add 30 - 10·log10(600) ≈ +2.22 dB to the dBV
        /// value, so -20 dBV is shown as about -17.8 dBm.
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
            string dbUnitLabels = "A0(dBm/600)";
            LabelCh1Amplitude0.Content = dbUnitLabels;
            LabelCh2Amplitude0.Content = dbUnitLabels;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }



        

        /// <summary>
        /// Starts the same auto-set chain as buttonAutoCenter_Click.
        /// </summary>
        private void autoSetButton_Click(object sender, RoutedEventArgs e)
        {
            doTheAutoSetting();       
        }
        /// <summary>
        /// Does nothing while the oscilloscope or the arbitrary generator is calibrating. Otherwise
        /// it snapshots the channel and probe settings so that getAutoSet can write them back after
        /// adjustSamplingrate has changed the timing.
        /// </summary>
        private void doTheAutoSetting()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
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
        /// Sets the frequency axis from the stronger channel's frequency and then finds a volts/div
        /// index for each active channel. It must run after adjustSamplingrate has set the sampling
        /// rate, because the frequency limits below depend on SignalGenerator.Nyquist.
        /// </summary>
        private void getAutoSet()
        {
            autoSetIsTakingPlace =true;
            Oscilloscope.ch2On = isCh2OnPreAutoSet;
            Oscilloscope.ch1On = isCh1OnPreAutoSet;
            Oscilloscope.ch1ProbeSetting =ch1ProbeSettingPreAutoSet;
            Oscilloscope.ch2ProbeSetting = ch2ProbeSettingPreAutoSet;
            Oscilloscope.ch2ProbeSetting = ch2ProbeSettingPreAutoSet;
            Oscilloscope.ch1VoltageProbe = ch1voltageProbePreAutoSet;

            bool ch1OnFromSetting = Oscilloscope.ch1On;
            bool ch2OnFromSetting = Oscilloscope.ch2On;
            // Both channels start from index 1, and the loop below only ever raises the index.
            Oscilloscope.ch1VDivIndex = 1;
            Oscilloscope.ch2VDivIndex = 1;

      
            // With both channels on, the higher of the two frequencies is used; with only channel
            // 2 on, its frequency is used; otherwise channel 1's. For example, 1 kHz and 5 kHz
            // with both channels on gives 5000. Any choice below 600 Hz is raised to 600.
            double signalFreq = SignalGenerator.ch1Frequency;
            if (Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                if (SignalGenerator.ch1Frequency < SignalGenerator.ch2Frequency)
                {
                    signalFreq = SignalGenerator.ch2Frequency;
                }
            }
            else if (Oscilloscope.ch2On)
            {
                signalFreq = SignalGenerator.ch2Frequency;
            }
            if (signalFreq <  600)
            {
                signalFreq = 600;
            }

            // One displayed point covers 2·Nyquist/memorySize Hz, and the screen holds numData
            // points. For example, Nyquist 50000 with memorySize 10000 gives 10 Hz per point, and
            // numData 500 gives a 5000 Hz bandwidth step.
            bandwidthFreqResolution = 2 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
            bandwidthLowerLimit = bandwidthFreqResolution;
            
            centerFreqResolution = 2 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
            // The centre is kept at least half a screen (numData/2 points) away from both 0 and
            // Nyquist, plus 300 Hz at the low end. With the numbers above, the centre ranges from
            // 2800 to 47500 Hz.
            centerLowerLimit = centerFreqResolution * (SignalGenerator.numData*.5) + 300;
            centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * .5);
                        
            // Resets the span to the full Nyquist range with the centre in the middle, and clears
            // the zoom index and centre factor.
            span = (int)SignalGenerator.Nyquist; 
            
            centerFrequency = span / 2;
 
            span = (int)SignalGenerator.Nyquist;
           centerFrequency = span / 2 ;
           centFreq = centerFrequency;
            NIndex = 0;
            previousNyquist = SignalGenerator.Nyquist;
            centerFrequencyfactor = 1;

            // Clamps the frequency 2 Hz inside the limits, so 47600 becomes 47498. Because the
            // lower bound is checked last, it wins if the two limits ever cross.
            if (signalFreq > centerUpperLimit)
            {
                signalFreq = centerUpperLimit - 2;
            }
            if (signalFreq < centerLowerLimit)
            {
                signalFreq = centerLowerLimit + 2;
            }
            // Both text boxes receive the value, and the two handlers run with
            // centerFrequencyEnterIsPressed held true only for these calls.
            textBoxCenterFrequency.Text = Convert.ToString(signalFreq);
            textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text; 
            centerFrequencyEnterIsPressed = true;
            getTextBoxCenterFrequency();
            getTextBoxCenterFrequencyResizedWindow();
            centerFrequencyEnterIsPressed = false;

           
            // The minimum starts at 1000, above any byte value, so the first sample always
            // replaces it. A channel that is off counts as already done, so the loop waits only on
            // the active channels.
            int max1 = 0;
           int min1 = 1000;
            int max2 = 0;
           int min2 = 1000;
            bool foundTheFinalScaleForCh1 = false;
            bool foundTheFinalScaleForCh2 = false;   
            if (!Oscilloscope.ch1On ) {foundTheFinalScaleForCh1 = true;    }
            if(!Oscilloscope.ch2On) { foundTheFinalScaleForCh2 = true; } 
            // The data buffers are refreshed four times before the first measurement.
            SignalGenerator.getData();
            SignalGenerator.generateData(); 
            SignalGenerator.getData();
            SignalGenerator.generateData(); 
            SignalGenerator.getData();
            SignalGenerator.generateData(); 
            SignalGenerator.getData();
            SignalGenerator.generateData();
            // Each pass measures the minimum and maximum of the samples. If the maximum is above
            // 220 or the minimum below 30, the trace is near the ends of the 0–255 byte range, so
            // the channel's index goes up by one. The index stops at 10, which allows at most ten
            // measuring passes per channel.
            do
            {
  
                if ((Oscilloscope.ch1On) && (!foundTheFinalScaleForCh1))
                {
                    max1 = 0;
                   min1 = 1000;
                    // The last 100 samples of the buffer are left out of the measurement.
                    for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                    {
                        if (SignalGenerator.data1[i] >  max1)
                        {
                            max1 = (byte)SignalGenerator.data1[i];
                        }
                        if (SignalGenerator.data1[i] <  min1)
                        {
                            min1 = (byte)SignalGenerator.data1[i];
                        }
                    }
                        
                    if( (max1 > 220) || ( min1 < 30))
                    {
                        if (Oscilloscope.ch1VDivIndex < 10)
                        {
                            Oscilloscope.ch1VDivIndex++;
                        }
                        else
                        {
                            foundTheFinalScaleForCh1 = true;
                        }
                    }
                    else { foundTheFinalScaleForCh1 = true; }
                }  
                if (Oscilloscope.ch2On &&  (!foundTheFinalScaleForCh2))
                {
                    max2 = 0;
                    min2 = 1000;
                    for (int i = 0; i < (SignalGenerator.memorySize - 100); i++)
                    {
                        if (SignalGenerator.data2[i] > max2)
                        {
                            max2 = (byte)SignalGenerator.data2[i];
                        }
                        if (SignalGenerator.data2[i] < min2)
                        {
                            min2 = (byte)SignalGenerator.data2[i];
                        }
                    }
                    
                    if ((max2 > 220) || (min2 < 30))
                    {
                        if (Oscilloscope.ch2VDivIndex < 10)
                        {
                            Oscilloscope.ch2VDivIndex++;
                        }
                        else
                        {
                            foundTheFinalScaleForCh2 = true;
                        }
                    }
                    else { foundTheFinalScaleForCh2 = true; }
                }

                // The new indices are applied and the buffers refreshed four times, so the next
                // pass measures at the new scale.
                getSetUp();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                SignalGenerator.getData();
                SignalGenerator.generateData();
                SignalGenerator.getData();
                SignalGenerator.generateData();

            } while (!(foundTheFinalScaleForCh1 && foundTheFinalScaleForCh2));
            // Calibration runs once, after both scales are final. The on flags are then written
            // back from the values read at the start of this method.
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.ch1On = ch1OnFromSetting;
            Oscilloscope.ch2On = ch2OnFromSetting;
            getSetUp();   
        }

        /// <summary>
        /// Picks a time/div index from the signal frequency and then continues the chain into
        /// getAutoSet.
        /// </summary>
        private void adjustSamplingrate()
        {
            // This local centFreq hides the centFreq field that getAutoSet sets. The channel
            // choice and the 600 Hz floor match getAutoSet.
            double centFreq = SignalGenerator.ch1Frequency;
            if (Oscilloscope.ch1On && Oscilloscope.ch2On)
            {
                if (SignalGenerator.ch1Frequency < SignalGenerator.ch2Frequency)
                {
                    centFreq = SignalGenerator.ch2Frequency;
                }
            }
            else if (Oscilloscope.ch2On)
            {
                centFreq = SignalGenerator.ch2Frequency;
            }
             if (centFreq < 600)
            {
                centFreq = 600;
            }
            // For example, 1000 Hz with numData 500 gives timeDiv 8 and timegap 1.25e8, which
            // falls under 2e8 and selects index 26. The thresholds follow 1-2-5 steps, and a
            // timegap of 1e9 or more leaves the index unchanged.
            double timeDiv = 4 * centFreq / SignalGenerator.numData;
            double timegap = 1 / timeDiv * 1000000000;
            if (timegap < 5) { Oscilloscope.timeDivIndex = 3; }
            else if (timegap < 10) { Oscilloscope.timeDivIndex = 4; }
            else if (timegap < 20) { Oscilloscope.timeDivIndex = 5; }
            else if (timegap < 50) { Oscilloscope.timeDivIndex = 6; }
            else if (timegap < 100) { Oscilloscope.timeDivIndex = 7; }
            else if (timegap < 200) { Oscilloscope.timeDivIndex = 8; }
            else if (timegap < 500) { Oscilloscope.timeDivIndex = 9; }
            else if (timegap < 1000) { Oscilloscope.timeDivIndex = 10; }
            else if (timegap < 2000) { Oscilloscope.timeDivIndex = 11; }
            else if (timegap < 5000) { Oscilloscope.timeDivIndex = 12; }
            else if (timegap < 10000) { Oscilloscope.timeDivIndex = 13; }
            else if (timegap < 20000) { Oscilloscope.timeDivIndex = 14; }
            else if (timegap < 50000) { Oscilloscope.timeDivIndex = 15; }
            else if (timegap < 100000) { Oscilloscope.timeDivIndex = 16; }
            else if (timegap < 200000) { Oscilloscope.timeDivIndex = 17; }
            else if (timegap < 500000) { Oscilloscope.timeDivIndex = 18; }
            else if (timegap < 1000000) { Oscilloscope.timeDivIndex = 19; }
            else if (timegap < 2000000) { Oscilloscope.timeDivIndex = 20; }
            else if (timegap < 5000000) { Oscilloscope.timeDivIndex = 21; }
            else if (timegap < 10000000) { Oscilloscope.timeDivIndex = 22; }
            else if (timegap < 20000000) { Oscilloscope.timeDivIndex = 23; }
            else if (timegap < 50000000) { Oscilloscope.timeDivIndex = 24; }
            else if (timegap < 100000000) { Oscilloscope.timeDivIndex = 25; }
            else if (timegap < 200000000) { Oscilloscope.timeDivIndex = 26; }
            else if (timegap < 500000000) { Oscilloscope.timeDivIndex = 27; }
            else if (timegap < 1000000000) { Oscilloscope.timeDivIndex = 28; }
            // The new time/div and sampling rate are computed, and changeSamplingrate is raised
            // before the auto-set reads SignalGenerator.Nyquist.
            Oscilloscope.getTimeDiv();
            Oscilloscope.getsamplingRate();
            SpectrumAnalyzer.changeSamplingrate = true;

            getAutoSet();

        }
        private void buttonAutoCenter_Click(object sender, RoutedEventArgs e)
        {
            doTheAutoSetting();

        }
        /// <summary>
        /// Jumps to one of three fixed indices: below 14 goes to 14, 14–21 goes to 22, and 22 or
        /// above goes to 27.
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
            SpectrumAnalyzer.changeSamplingrate = true;
        }

        /// <summary>
        /// Jumps the other way: above 26 goes to 22, 22–26 goes to 14, and anything at 21 or below,
        /// including 14, goes to 13.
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
            SpectrumAnalyzer.changeSamplingrate = true;
        }

        /// <summary>
        /// Turning one channel on as the frequency reference clears the other. Turning it off
        /// leaves neither channel as the reference.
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
        /// Mirror of the channel 1 toggle, with the roles of the channels swapped.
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
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Closes the window and only then runs getClosingSetUP.
        /// </summary>
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            getClosingSetUP();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // WPF's DragMove throws unless the left mouse button is down, so the move is started
            // only while it is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Toggles between the work-area size and the fixed 920×720 size, then redraws either way.
        /// </summary>
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            SAwindowIsMaximized = !SAwindowIsMaximized ;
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
        /// Fills SystemParameters.WorkArea, which leaves out the taskbar, instead of setting
        /// WindowState.Maximized. It then rescales the content through addTheResizingButtons.
        /// </summary>
        private void maximizeTheWindow()
        {
            SAwindowIsNormalized =false;
            this.Top = 0;
            this.Left = 0;
            this.Width = SystemParameters.WorkArea.Width ;
            this.Height = SystemParameters.WorkArea.Height;
            addTheResizingButtons();
        }

        /// <summary>
        /// Returns to 920×720 and grows or shrinks the grid, title bar, resize panel and time label
        /// by the change in size. It swaps the resized-window panels for the normal ones and makes
        /// the plot square at numData pixels. Both scaling factors go back to 1, and the new size
        /// is stored as the base for the next delta.
        /// </summary>
        private void normalizeTheWindow()
        {
            SAwindowIsNormalized = true;
            this.Width = 920;
            this.Height = 720;
            this.WindowState = WindowState.Normal;
            double addWidth = Width - previousWindowWidth;
            double addHeight = Height - previousWindowHeight;
            mainGrid.Height = mainGrid.Height + addHeight;
            mainGrid.Width = mainGrid.Width + addWidth;
            borderTitleBar.Width = borderTitleBar.Width + addWidth;
            stackPanelresizingTheWindow.Width =  stackPanelresizingTheWindow.Width + addWidth;
            labelTime.Width = labelTime.Width + addWidth;
            removeResizedWindowStackPanels();
            removeWindowStackPanels();
            addWindowStackPanels();
            spectrumScreenHeight = SignalGenerator.numData;
            spectrumScreenWidth = SignalGenerator.numData;
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            spb.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);
            getGridLines();
            previousWindowWidth = Width;
            previousWindowHeight = Height;
            SAamplitudeFactorDueToWindowResizing = 1;
            SAdecimationFactorDueToWindowResizing = 1;
        }

        /// <summary>
        /// The window counts as normalized only at exactly 920×720.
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
        /// Enforces a minimum window of 390×300 and applies the change since the stored size to
        /// each element. Any exception ends the method silently, leaving the steps already run in
        /// place.
        /// </summary>
        private void addTheResizingButtons()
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
                double addWidth = Width - previousWindowWidth;
                double addHeight = Height - previousWindowHeight;
                // A height that would go negative is stored in mainGridHeightShoratge, so later
                // growth pays it back first. For example, 100 + (-150) gives a shortage of -50 and
                // height 0, and a later +80 gives 30. The grid width below has no such carry and
                // is simply clamped at 0.
                double heightCheck = mainGrid.Height + addHeight + mainGridHeightShoratge;
                if (heightCheck < 0)
                {
                    mainGridHeightShoratge = heightCheck;
                    heightCheck = 0;
                }
                else
                {
                    mainGridHeightShoratge = 0;
                }
                mainGrid.Height = heightCheck;

                double mainGridWidthCheck = mainGrid.Width + addWidth;
                if (mainGridWidthCheck < 0)
                {
                    mainGridWidthCheck = 0;
                }
                mainGrid.Width = mainGridWidthCheck;


                borderTitleBar.Width = borderTitleBar.Width + addWidth;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + addWidth;
                // The time label's width carries its shortage in the same way as the grid height.
                double labelTimeWidthCheck = labelTime.Width + addWidth + labelWidthShortage;
                if (labelTimeWidthCheck < 0)
                {
                    labelWidthShortage = labelTimeWidthCheck;
                    labelTimeWidthCheck = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = labelTimeWidthCheck;
                // The plot is the window less 150 pixels of height and 120 of width, at least 1,
                // and rounded up to an even number. For example, 1001×777 gives 882×628.
                spectrumScreenHeight = (int)this.Height;
                spectrumScreenWidth = (int)this.Width;
                spectrumScreenHeight = spectrumScreenHeight - 150;
                spectrumScreenWidth = spectrumScreenWidth - 120;
                
                if (spectrumScreenHeight < 1) { spectrumScreenHeight =1; }
                if (spectrumScreenWidth < 1) { spectrumScreenWidth = 1; }

                if (spectrumScreenHeight % 2 == 1)
                {
                    spectrumScreenHeight = spectrumScreenHeight + 1;
                }
                if (spectrumScreenWidth % 2 == 1)
                {
                    spectrumScreenWidth = spectrumScreenWidth + 1;
                }
                getGridLines();
                removeWindowStackPanels();
                removeResizedWindowStackPanels();
                addResizedWindowStackPanels();
                
                getColors();
                locateThePanelsAtTheProperPlace();
                previousWindowWidth = Width;
                previousWindowHeight = Height;
                // The factors scale from the default numData×numData plot; a 1000-pixel plot with
                // numData 500 gives 2.
                SAamplitudeFactorDueToWindowResizing = (spectrumScreenHeight * 1.0) / (SignalGenerator.numData);
                SAdecimationFactorDueToWindowResizing = (spectrumScreenWidth * 1.0) / (SignalGenerator.numData);
            }
            catch
            {
            }
    }

        /// <summary>
        /// Places the panels at fixed margins. The channel 2 reference panel moves up when the
        /// window is narrower than numData + 140.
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
            if (SAwindowIsNormalized)
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 68, 338, 0);
            }
             else if ( (this.Width  <  SignalGenerator.numData + 140))
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 48, 65, 0);
            }
            else
            {
                stackPanelCh2Ref.Margin = new Thickness(0, 68, 65, 0);
            }
            // Below 1350 pixels the logo's right margin is Width - 1290, which is negative for
            // widths under 1290; for example, 1000 gives -290. At 1350 this formula gives 60, the
            // same as the wider case.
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
        /// <summary>
        /// Refreshes the channel 1 and channel 2 amplitude labels and the frequency labels for the
        /// current plot size.
        /// </summary>
        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        /// <summary>
        /// Writes ten axis labels that step down from ch1dBVRange by ch1dBDiv per division and are
        /// converted to the selected unit. It then thins the labels to fit the plot height.
        /// </summary>
        private void fillCh1VoltLabels()
        {
            if (Oscilloscope.ch1On)
            {
                double height = spectrumScreenHeight;
                if (height < 0) { height = 0; }
                double divHeight = height / 10;
                stackPanelCh1VoltDivLabels.Height = height + 50;
                double[] voltages = new double[10];
                string[] numUnits = new string[10];
                for (int i = 0; i < 10; i++)
                {
                    voltages[i] = ch1dBVRange - i * ch1dBDiv;
                    numUnits[i] = "dBV";
                    // When no unit flag is set, the value stays in dBV. The dBuW offset is +43.01
                    // dB and is shown with the "dBu" suffix.
                    if (dBuTrue) {numUnits[i] = "dBu";     voltages[i]=voltages[i]+2.21;     }
                    if (dBuVTrue) {numUnits[i] = "dBuV";   voltages[i] = voltages[i] + 120;  }
                    if (dBuWTrue) {numUnits[i] = "dBu";    voltages[i] = voltages[i] + 43.01;}
                    if (VRMSTrue) { numUnits[i] = "V";     voltages[i] = Math.Pow(10, voltages[i] / 20); }
                    if(dBm50True) {voltages[i] = voltages[i] + 30 - 10 * Math.Log10(50);  numUnits[i] = "dBm";   }
                    if(dBm600True) { voltages[i] = voltages[i] + 30 - 10 * Math.Log10(600); numUnits[i] = "dBm";  }
                    // For example, a range of 0 with 10 dB per division puts -30 dBV on label 3,
                    // which is 10^(-1.5) ≈ 0.0316 V, shown as 31.6mV. Values below 1 mV are shown
                    // in uV, and there is no smaller step.
                    if (VRMSTrue && voltages[i]<1)
                    {
                            numUnits[i] = "mV";
                            voltages[i] = voltages[i] * 1000;
                            if (voltages[i] < 1)
                            {
                                numUnits[i] = "uV";
                                voltages[i] = voltages[i] * 1000;
                            }
                    }
                }
                // Only an AC/DC index of 0 (DC) or 2 (AC) rewrites the unit label; any other value
                // keeps its previous text.
                if (Oscilloscope.acDcIndexCh1 == 0 )
                {
                    labelUnitCh1.Content = (Oscilloscope.ch1DivUnit) + "DC" + Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
                }
                if (Oscilloscope.acDcIndexCh1 == 2)
                {
                    labelUnitCh1.Content = (Oscilloscope.ch1DivUnit )+ "AC" +Convert.ToString( Oscilloscope.ch1ProbeSetting) + "X";
                }
                labelv0Ch1.Content = String.Format("{0:0.0}", voltages[0]) + numUnits[0];
                labelv1Ch1.Content = String.Format("{0:0.0}", voltages[1]) + numUnits[1];
                labelv2Ch1.Content = String.Format("{0:0.0}", voltages[2]) + numUnits[2];
                labelv3Ch1.Content = String.Format("{0:0.0}", voltages[3]) + numUnits[3];
                labelv4Ch1.Content = String.Format("{0:0.0}", voltages[4]) + numUnits[4];
                labelv5Ch1.Content = String.Format("{0:0.0}", voltages[5]) + numUnits[5];
                labelv6Ch1.Content = String.Format("{0:0.0}", voltages[6]) + numUnits[6];
                labelv7Ch1.Content = String.Format("{0:0.0}", voltages[7]) + numUnits[7];
                labelv8Ch1.Content = String.Format("{0:0.0}", voltages[8]) + numUnits[8];
                labelv9Ch1.Content = String.Format("{0:0.0}", voltages[9]) + numUnits[9];
                // Each label starts one division tall, a tenth of the plot height, and the panel
                // is 50 pixels taller than the plot.
                labelUnitCh1.Height = divHeight;
                labelv0Ch1.Height = divHeight;
                labelv1Ch1.Height = divHeight;
                labelv2Ch1.Height = divHeight;
                labelv3Ch1.Height = divHeight;
                labelv4Ch1.Height = divHeight;
                labelv5Ch1.Height = divHeight;
                labelv6Ch1.Height = divHeight;
                labelv7Ch1.Height = divHeight;
                labelv8Ch1.Height = divHeight;
                labelv9Ch1.Height = divHeight;
                // Under 14 pixels per division, only the unit label and label 5 stay visible, at
                // six divisions tall. Under 28, labels 2, 5 and 8 show at three divisions tall.
                // Under 55, labels 1, 3, 5 and 7 show at two divisions tall. For example, a
                // 200-pixel plot gives 20 pixels per division, so labels 2, 5 and 8 are 60 pixels
                // each.
                if (divHeight < 14)
                {
                    divHeight = 6 * divHeight; 
                    labelUnitCh1.Height = divHeight;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = divHeight;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = 0;
                }
                else if (divHeight < 28)
                {
                    divHeight = 3 * divHeight; 
                    labelUnitCh1.Height = divHeight;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = divHeight;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = divHeight;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                    labelv8Ch1.Height = divHeight;
                    labelv9Ch1.Height = 0;
                }
                else if (divHeight < 55)
                {
                    divHeight = 2 * divHeight;
                    labelUnitCh1.Height = divHeight;
                    labelv0Ch1.Height = 0;
                    labelv1Ch1.Height = divHeight;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = divHeight;
                    labelv4Ch1.Height = 0;
                    labelv5Ch1.Height = divHeight;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = divHeight;
                    labelv8Ch1.Height = 0;
                }
            }
            else
            {
                // With channel 1 off, all of its labels are blanked rather than hidden.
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
