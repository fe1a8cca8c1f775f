/*
 * Drives the oscilloscope window's refresh and its user controls. update polls flags that other
 * windows and the mouse code raise, acts on each raised flag (usually by calling getSetUp) and
 * then clears it, and moves a calibration run's progress text forward. Button and text-box
 * handlers change acquisition mode, zoom, bandwidth, averaging count, colors and reference channel
 * by setting shared fields and then calling getSetUp so the new state takes effect. Text boxes are
 * checked on every edit, but they show a message and revert only when the entry is committed with
 * Enter. The sizing routines keep the grid, panels, screen size and scaling factors in step with
 * the window, using the change from the last recorded width and height.
 */
using CyUSB;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DorviVan
{
    public partial class Oscilloscope : Window
    {
        #region update
        /// <summary>
        /// This subroutine updates the scope screen
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            // Nearly all of the refresh work is skipped while InitializeTheInstrument.dll is true.
            // The close request at the end is still checked in that case.
            if (InitializeTheInstrument.dll==false)
            {
                // The quoted run of spaces is a literal in the custom date format, and {0,-155}
                // pads the result on the right to 155 characters. Because the format carries no
                // seconds, the string changes about once a minute.
                string time = String.Format("{0,-155}", DateTime.Now.ToString(@"'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
                // The label is written only when the text differs from the last one shown, which
                // avoids reassigning Content on every tick.
                if (previousTime != time)
                {
                    labelTime.Content = time; previousTime = time;
                }
                // The micro timer's enabled state and interval are copied from shared values on
                // every tick, so changes made elsewhere reach the timer here.
                microTimer.Enabled = dataRecorder.microTimerIsEnabled;
                microTimer.Interval = microTimerInterval;
                // Each of these one-shot flags is cleared after its action runs, so the action
                // happens once per request and not on every tick.
                if (scopeMeasurements.autosetIsNeeded == true)
                {
                    needToDoAutoSet(); scopeMeasurements.autosetIsNeeded = false;
                }

                if (scopeMeasurements.timingIsChanging == true)
                {
                    scopeMeasurements.timingIsChanging = false;
                    getSetUp();
                }
                if (OscilloscopeMouse.mouseGridSizeIsChanged == true)
                {
                    fillCh1VoltLabels();
                    fillCh2VoltLabels();
                    OscilloscopeMouse.mouseGridSizeIsChanged = false;
                }

                // While a channel's position is being dragged with the mouse, its volt labels are
                // rebuilt on every tick and the flag is left set.
                if (OscilloscopeMouse.ch1PositionMouseDrag)
                    fillCh1VoltLabels();
                if (OscilloscopeMouse.ch2PositionMouseDrag)
                    fillCh2VoltLabels();

                if (SpectrumAnalyzer.refChannelIsCHangedFromSpectrum)
                {
                    SpectrumAnalyzer.refChannelIsCHangedFromSpectrum = false;
                    if (refFrequency > 1) Convert.ToString(refFrequency);
                    getSetUp();
                }

                if (SpectrumAnalyzer.SARangeHasBeenChanged == true)
                {
                    getSetUp(); SpectrumAnalyzer.SARangeHasBeenChanged = false;
                }

                if (SpectrumAnalyzer.changeSamplingrate == true)
                {
                    getSetUp(); SpectrumAnalyzer.changeSamplingrate = false;
                }
                if (scopeIsbeingcalibrated == true && calScope==true)
                {
                    // A new Thread object is built on each pass through this block, but it is
                    // started only on the first pass, when once is still false.
                    System.Threading.Thread myThread = new System.Threading.Thread(doCalibration);
                    // The first pass puts the calibration text block on top of the grid, starts
                    // the calibration thread, clears all 31 comment flags (indices 0 to 30) and
                    // marks calibration as active for the signal generator.
                    if (once == false)
                    {
                        once = true;
                        // Removing the element before adding it keeps the text block from being
                        // added to the grid twice, and re-adding it places it last in the Children
                        // collection.
                        mainGrid.Children.Remove(textBlockCal);
                        mainGrid.Children.Add(textBlockCal);
                        myThread.Start();
                        calibrate.calibrationIndex = 0;
                        textBlockCal.Text = textBlockCal.Text + "\n";
                        SignalGenerator.calibrationIsBeingDone = true;
                        for (int i = 0; i < 31; i++) commentIsAlreadyWritten[i] = false;
                    }
                    // Each calibration step's comment is appended only once, even though this
                    // check runs on every tick while the index stays the same.
                    if (commentIsAlreadyWritten[calibrate.calibrationIndex] == false)
                    {
                        // If the calibration index moved forward by more than one step since the
                        // last tick, the skipped comments are appended first. For example, with
                        // previousIndex 3 and calibrationIndex 6, comments 4 and 5 are added and
                        // then comment 6.
                        if ((calibrate.calibrationIndex - previousIndex) > 1)
                        {
                            for (int i = (previousIndex + 1); i < calibrate.calibrationIndex; i++)
                            {
                                textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[i];
                                commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                            }
                        }
                        textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[calibrate.calibrationIndex];
                        commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        previousIndex = calibrate.calibrationIndex;
                    }
                    // Index 30 is the final step. The text is cleared, the bandwidth and averages
                    // boxes are enabled again, and reset runs. The time base is then set up at
                    // index 11 and again at index 15.
                    if (calibrate.calibrationIndex == 30)
                    {
                        textBlockCal.Text = ""; once = false; scopeIsbeingcalibrated = false; textBoxBandwidth.IsEnabled = true; textBoxNumberOfAverages.IsEnabled = true;
                        calibrate.calibrationIndex = 0; myThread.Abort(); SignalGenerator.calibrationIsBeingDone = false; reset(); timeDivIndex = 11; getSetUp(); timeDivIndex = 15; getSetUp();
                    }

                }
                if (windowIsNormalized == true)
                {
                    updateMeasurementsInfo();
                }
                // While the color picker is open, the chosen color is applied on each tick to
                // every target whose done-flag is false. Several targets can be open at once if
                // more than one menu entry was clicked before the picker closed.
                if (ColorPicker.coloringIsDone == false)
                {
                    if (ch1ColorIsDone == false)
                    {
                        ch1C = c.SelectedColor;
                        getCh1Colors();
                    }
                    if (ch2ColorIsDone == false)
                    {
                        ch2C = c.SelectedColor;
                        getCh2Colors();
                    }
                    if (screenColorIsDone == false)
                    {
                        screenBrush = new SolidColorBrush(c.SelectedColor);
                        borderScreen.Background = screenBrush;
                    }

                    if (gridColorIsDone == false)
                    {
                        GColor = c.SelectedColor;
                        getGridLines();
                    }
                }
                else
                {
                    // Once the picker reports it is done, it is taken off the grid and every color
                    // target is marked done, so later ticks stop copying its color.
                    mainGrid.Children.Remove(c); screenColorIsDone = true; gridColorIsDone = true; ch1ColorIsDone = true; ch2ColorIsDone = true;
                }
            }

            // This check runs whether or not the instrument flag above is set. The flag is cleared
            // before Close so the request is handled only once.
            if(Scope.closeTheOscilloscope==true)
            {
                Scope.closeTheOscilloscope = false; 
                this.Close();
                getClosingSetUP(); 
            }
        }
        #endregion update
        private void buttonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Zooming is blocked during scope or arbitrary-generator calibration and in XY mode.
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false && xy==false)
            {
                triggerOrTiminghasChanged = true;
                SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                zoomIn = true;
                // When a region was selected with the mouse, the time-per-division index is chosen
                // so that the scaled division value is closest to the selection width. The current
                // trigger shift and time index are saved first so that zoom-out can restore them.
                if (OscilloscopeMouse.zoomSectionIsSelected == true)
                {
                    previousTriggerPoint = triggerPointShift;
                    preZoomTimeIndex = timeDivIndex;
                    int s = 0; double freqChange = OscilloscopeMouse.zoomTime2 - OscilloscopeMouse.zoomTime1;
                    double minDiff = 2e10; int newFreqIndex = 0;

                    // Only indices 3 and up are searched. Indices 3 to 11 use the value as stored,
                    // indices 12 to 20 multiply it by 1000, and indices above 20 multiply it by
                    // 1000000.
                    for (int i = 3; i < timeDivVals.Length; i++)
                    {
                        if (i > 20) s = 1000000; else if (i > 11) s = 1000; else if (i > 2) s = 1;
                        double x = Math.Abs(s * timeDivVals[i] - freqChange);
                        if (x < minDiff)
                        {
                            newFreqIndex = i;
                            minDiff = x;
                        }
                    }
                    timeDivIndex = newFreqIndex;

                    // The selection start is scaled by 1e-8 and divided by the sampling time to
                    // get a sample count, which moves the trigger shift. For example, zoomTime1
                    // 500 gives 5e-6, and with a sampling time of 1e-6 the shift grows by 5.
                    double mainValue = OscilloscopeMouse.zoomTime1 * 1e-8; triggerPointShift = (int)(triggerPointShift + mainValue / SignalGenerator.samplingTime);
                    zoomInInitialPoint = triggerPointShift;
                    // zoomIn is cleared here, so after a region zoom measureTime ends up false.
                    // Without a selection, measureTime becomes true.
                    zoomIn = false; zoomOut = false; measureTime = false;
                    OscilloscopeMouse.zoomSectionIsSelected = false;

                }
                measureTime = zoomIn; getSetUp();
            }
        }

        private void buttonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false && xy==false)
            {
                triggerOrTiminghasChanged = true;
                SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                // The saved time index is applied and set up first. The saved trigger point and
                // zoom-out flag are then set, and getSetUp runs a second time with that state.
                timeDivIndex = preZoomTimeIndex;
                getSetUp(); zoomInInitialPoint = previousTriggerPoint; zoomOut = true; zoomIn = false; measureTime = zoomIn;
                OscilloscopeMouse.zoomSectionIsSelected = false;
                getSetUp();
            }
        }

        private void buttonRegularSampling_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                // Setting the averages text fires its TextChanged handler straight away, while the
                // mode flags still hold the previous mode. Each mode button leaves exactly one of
                // the five mode flags true.
                textBoxNumberOfAverages.Text = "1"; sampling = true; pk_detect = false; envelope = false;
                average = false; history = false; getSetUp();
            }
        }

        private void buttonPeakDetect_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                // Peak detect, envelope, averaging and history all require hardware-based timing.
                // Without it they show a message and change nothing.
                if (dataRecorder.hardwareBasedTiming == false)
                {
                    MessageBox.Show("This feature is only avialable for a timing of less than 200 ms/div.");
                    return;
                }
                // Setting the text starts getNumberOfAverages before pk_detect is switched on.
                textBoxNumberOfAverages.Text = Convert.ToString(10);
                numberOfSignalsInPeakDetectMode = 10;
                sampling = false; pk_detect = true; envelope = false; average = false; history = false; getSetUp();
            }
        }

        private void buttonEnvelopesampling_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                if (dataRecorder.hardwareBasedTiming == false)
                {
                    MessageBox.Show("This feature is only avialable for a timing of less than 200 ms/div.");
                    return;
                }
                textBoxNumberOfAverages.Text = Convert.ToString(10); numberOfSignalsInEnvelopeMode = 10;
                sampling = false; pk_detect = false; envelope = true; average = false; history = false; getSetUp();
            }
        }

        private void buttonChangeTheNumberOfDisplayAverages_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                if (dataRecorder.hardwareBasedTiming == false)
                {
                    MessageBox.Show("This feature is only avialable for a timing of less than 200 ms/div.");
                    return;
                }
                textBoxNumberOfAverages.Text = Convert.ToString(10); numberOfAverages = 10;
                sampling = false; pk_detect = false; envelope = false; history = false; average = true; getSetUp();
            }
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                if (dataRecorder.hardwareBasedTiming == false)
                {
                    MessageBox.Show("This feature is only avialable for a timing of less than 200 ms/div.");
                    return;
                }
                // history is set true before the remaining mode flags and before getSetUp, but
                // after the text change has already been handled.
                textBoxNumberOfAverages.Text = Convert.ToString(10); numberOfSignalsInhistoryMode = 10; history = true;
                sampling = false; pk_detect = false; envelope = false; average = false; getSetUp();
            }
        }

        private void textBoxBandwidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The value is checked on every keystroke. Message boxes and reverting are left to the
            // Enter key through bandwidthIsPressed.
            getbandwidth();
        }

        private void getbandwidth()
        {
            // Valid entries run from 20 to 50 inclusive. A fractional entry is truncated by the
            // int cast, so 35.7 is stored as 35.
            int minNumber = 20; int maxNumber = 50;
            string myString = "For the bandwidth " + '"' + textBoxBandwidth.Text + '"' + "  is not a valid entry. Please enter a value between " + Convert.ToString(minNumber) + "and "
                + Convert.ToString(maxNumber + ".");
            try
            {
                double newBW = Convert.ToDouble(textBoxBandwidth.Text);
                if (newBW <= maxNumber && newBW >= minNumber)
                {
                    textBoxBandwidth.Foreground = Brushes.Black;
                    textBoxBandwidthResizedWindow.Foreground = Brushes.Black;
                    scopeBandwidth = (int)newBW; getSetUp();
                }
                else
                {
                    // An out-of-range number is shown in red only while the bandwidth limit is on.
                    // It is shown in red in both boxes.
                    if (bandwidthLimit == true)
                    {
                        textBoxBandwidth.Foreground = Brushes.Red;
                        textBoxBandwidthResizedWindow.Foreground = Brushes.Red;
                    }
                    // bandwidthIsPressed is true only inside the Enter-key handler. Writing the
                    // old value back into the box fires TextChanged again with a valid number.
                    if (bandwidthIsPressed == true)
                    {
                        MessageBox.Show(myString, Title);
                        textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                        textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                    }
                }
            }
            catch
            {
                textBoxBandwidth.Foreground = Brushes.Red;
                if (bandwidthIsPressed == true)
                {
                    MessageBox.Show(myString, Title);
                    textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                }
            }
        }

        private void textBoxBandwidth_KeyDown(object sender, KeyEventArgs e)
        {
            // The flag is raised only for the length of this call, so only a committed entry can
            // show a message and revert the text.
            if (e.Key == Key.Return) { bandwidthIsPressed = true; getbandwidth(); bandwidthIsPressed = false; }
        }

        private void buttonBandwidthLimit_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                // Turning the limit on restores the bandwidth saved when it was last turned off.
                // Turning it off saves the current value. Setting the text also runs getbandwidth
                // through TextChanged.
                bandwidthLimit = !bandwidthLimit;
                if (bandwidthLimit == true) { scopeBandwidth = previousScopeBandwidth; textBoxBandwidth.Text = Convert.ToString(scopeBandwidth); textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth); }
                else
                    previousScopeBandwidth = scopeBandwidth;

                getSetUp();
            }
        }

        private void textBoxNumberOfAverages_TextChanged(object sender, TextChangedEventArgs e)
        {
            getNumberOfAverages();
        }

        private void getNumberOfAverages()
        {
            // Validation is skipped while InitializeTheInstrument.dll is true.
            if(InitializeTheInstrument.dll==false)
            {
                // The valid count runs from 1 to maxNumberOfAveraging. A valid entry is stored in
                // numberOfSamples and copied into the resized-window box.
                int x1 = 1; int x2 = maxNumberOfAveraging;
                string myString = "For the number of averages " + '"' + textBoxNumberOfAverages.Text + '"' + "  is not a valid entry. Please enter a value between " + Convert.ToString(x1) + "and "
                    + Convert.ToString(x2 + " A blank space represents infinity for the history mode.");
                try
                {
                    // In history mode, 0, an empty box, or the inf and infinity words in lower or
                    // upper case in either box mean an unlimited history. A stored count of 257
                    // means the same.
                    if (history == true)
                    {
                        histographForever = false;
                        if (textBoxNumberOfAverages.Text == "0") histographForever = true;
                        if (textBoxNumberOfAverages.Text == "") histographForever = true;
                        if (textBoxNumberOfAverages.Text == "inf") histographForever = true;
                        if (textBoxNumberOfAverages.Text == "infinity") histographForever = true;
                        if (textBoxNumberOfAverages.Text == "INF") histographForever = true;
                        if (textBoxNumberOfAverages.Text == "INFINITY") histographForever = true;

                        if (textBoxNumberOfAveragesResizedWindow.Text == "0") histographForever = true;
                        if (textBoxNumberOfAveragesResizedWindow.Text == "") histographForever = true;
                        if (textBoxNumberOfAveragesResizedWindow.Text == "inf") histographForever = true;
                        if (textBoxNumberOfAveragesResizedWindow.Text == "infinity") histographForever = true;
                        if (textBoxNumberOfAveragesResizedWindow.Text == "INF") histographForever = true;
                        if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY") histographForever = true;

                        if (numberOfSamples == 257) histographForever = true;

                        // The boxes are rewritten with words, so the number parse below is skipped
                        // while histographForever stays true.
                        if (histographForever == true)
                        {
                            textBoxNumberOfAverages.Text = "infinite";
                            textBoxNumberOfAveragesResizedWindow.Text = "inf";
                        }
                    }
                    if (histographForever == false)
                    {
                        // Convert.ToInt16 throws for text that is not a number or is outside the
                        // short range. Either case goes to the catch block.
                        int temp = Convert.ToInt16(textBoxNumberOfAverages.Text);
                        if (temp <= x2 && temp >= x1)
                        {
                            textBoxNumberOfAverages.Foreground = Brushes.Black;
                            textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Black;
                            numberOfSamples = temp;
                            textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                            getSetUp();
                        }
                        else
                        {
                            textBoxNumberOfAverages.Foreground = Brushes.Red;
                            if (numberOfAveragesIsPressed == true)
                            {
                                MessageBox.Show(myString, Title); textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                            }
                        }
                    }
                }
                catch
                {
                    // In history mode any entry that cannot be parsed is treated as an unlimited
                    // history instead of an error.
                    if (history == true)
                    {
                        histographForever = true;
                        textBoxNumberOfAverages.Text = "infinite";
                        textBoxNumberOfAveragesResizedWindow.Text = "inf";
                    }
                    else
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.Red;
                        // The resized-window box is checked for null before it is colored, but the
                        // Enter branch below uses it without that check.
                        if (textBoxNumberOfAveragesResizedWindow != null)
                            textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                        if (numberOfAveragesIsPressed == true)
                        {
                            MessageBox.Show(myString, Title);
                            textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                            textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                        }
                    }

                }
            }
        }

        private void textBoxNumberOfAverages_KeyDown(object sender, KeyEventArgs e)
        {
            // The flag limits error messages and reverting to entries committed with Enter, as in
            // the bandwidth box.
            if (e.Key == Key.Return) { numberOfAveragesIsPressed = true; getNumberOfAverages(); numberOfAveragesIsPressed = false; }
        }

        #region  menuOptions

        private void buttonOptions_Click(object sender, RoutedEventArgs e)
        {
            if (scopeIsbeingcalibrated == false && ArbitraryGenerator.arbgenIsbeingcalibrated == false)
            {
                // Removing the menu before adding it avoids adding an element that is already a
                // child of the grid, which WPF rejects, and it places the menu last.
                mainGrid.Children.Remove(menuOptions); mainGrid.Children.Add(menuOptions);
            }
        }

        private void menuOptions_MouseLeave(object sender, MouseEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions);
        }

        private void exit_Click(object sender, RoutedEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions); mainGrid.Children.Remove(c);
        }

        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            // Each color entry marks one target as not done and opens the shared picker c. update
            // then applies the picker's color to that target on every tick until the picker
            // reports it is done.
            ColorPicker.coloringIsDone = false; screenColorIsDone = false; mainGrid.Children.Remove(c); mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10); mainGrid.Children.Remove(menuOptions);
        }

        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false; gridColorIsDone = false; mainGrid.Children.Remove(c); mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10); mainGrid.Children.Remove(menuOptions);
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false; ch1ColorIsDone = false; mainGrid.Children.Remove(c); mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10); mainGrid.Children.Remove(menuOptions);
        }

        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false; ch2ColorIsDone = false; mainGrid.Children.Remove(c); mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10); mainGrid.Children.Remove(menuOptions);
        }
        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            // The header text is set in both the normal and resized menus so they match. getSetUp
            // applies the new channel order.
            ch1Order = !ch1Order;      
            if (ch1Order == true) { chOnTop.Header = "CH1 On Front"; chOnTopResizedWindow.Header = "CH1 On Front"; }
            else
            { chOnTop.Header = "CH2 On Front"; chOnTopResizedWindow.Header = "CH2 On Front"; }  
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            if (fineGridIsOn == true)
            {
                fineGrid.Header = "Remove Fine Grid";
            }
            else
            {
                fineGrid.Header = "Add Fine Grid";
            }
            // The grid lines are rebuilt straight away with or without the fine grid, and the menu
            // is closed.
            getGridLines();
            mainGrid.Children.Remove(menuOptions);
        }
        #endregion menuOptions

        private void buttonCh1IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            // The two reference-channel flags exclude each other. Turning one on clears the other,
            // and both can be off. The change flag is raised after getSetUp runs.
            ch1IsUsedAsTheRefFreq = !ch1IsUsedAsTheRefFreq;
            if(ch1IsUsedAsTheRefFreq==true)
            {
                ch2IsUsedAsTheRefFreq = false;
            }
            getSetUp();
            refChannelIsCHangedFromOscilloscope = true;
        }
        private void buttonCh2IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            ch2IsUsedAsTheRefFreq = !ch2IsUsedAsTheRefFreq;
            if (ch2IsUsedAsTheRefFreq == true)
            {
                ch1IsUsedAsTheRefFreq = false;
            }
            getSetUp();
            refChannelIsCHangedFromOscilloscope = true;
        }
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Close runs before getClosingSetUP, which is also the order used for a close
            // requested through Scope.closeTheOscilloscope.
            this.Close(); getClosingSetUP();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is called only while the left button is held, since WPF throws if it is
            // called without the left button down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            windowIsMaximized = !windowIsMaximized;
            if (windowIsMaximized == true)
            {
                // The resized-window trigger combo boxes are synced before maximizing. The type
                // index is 0 for auto, 1 for normal and 2 for single, and if more than one flag is
                // set the last match wins.
                comboBoxResizedWindowTriggering.SelectedIndex = trigIndex;
                if (autoTrigger==true) comboBoxResizedWindowTriggeringType.SelectedIndex = 0; if(normalTrigger==true) comboBoxResizedWindowTriggeringType.SelectedIndex = 1; if (singleTrigger==true) comboBoxResizedWindowTriggeringType.SelectedIndex = 2;
                maximizeTheWindow(); getSetUp();
            }
            else
            {
                normalizeTheWindow(); getSetUp();
            }
        }

        #region the subroutines for maximizing, normalizing and resizing the window 
        /// <summary>
        /// The window fills the desktop work area. addTheResizingButtons then works from the change
        /// against the last recorded size.
        /// </summary>
        private void maximizeTheWindow()
        {
            windowIsNormalized = false;
            Top = 0;
            Left = 0;
            Width = SystemParameters.WorkArea.Width;
            Height = SystemParameters.WorkArea.Height;
            addTheResizingButtons(); 
        }
        private void normalizeTheWindow()
        {
            windowIsNormalized = true;
            // 920 by 720 is the normal size. resizeTheWindow also uses it to decide whether the
            // window counts as normalized.
            Width = 920; Height = 720; WindowState = WindowState.Normal;
            double dW = Width - previousWindowWidth; double dH = Height - previousWindowHeight; mainGrid.Height = mainGrid.Height + dH;
            mainGrid.Width = mainGrid.Width + dW; borderTitleBar.Width = borderTitleBar.Width + dW; stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + dW;
            labelTime.Width = labelTime.Width + dW;
            removeResizedWindowStackPanels(); removeWindowStackPanels(); addWindowStackPanels();
            // The screen returns to numData by numData, and both scaling factors return to 1, so
            // traces are drawn without resizing.
            scopeScreenHeight = SignalGenerator.numData; scopeScreenWidth = SignalGenerator.numData;
            borderScreen.Margin = new Thickness(50, 50, 0, 0); bp.Margin = new Thickness(50, 50, 0, 0);
            // The current size is recorded as the baseline for the next size change.
            m.Margin = new Thickness(50, 50, 0, 0); getGridLines(); previousWindowWidth = Width; previousWindowHeight = Height;
            amplitudeFactorDueToWindowResizing = 1; decimationFactorDueToWindowResizing = 1;
        }
        private void resizeTheWindow()
        {
            // Any size other than exactly 920 by 720 counts as not normalized. update shows the
            // measurement info only when the window is normalized.
            if (this.Width != 920 || this.Height != 720) windowIsNormalized = false; else windowIsNormalized = true;
            addTheResizingButtons();
        }
        private void addTheResizingButtons()
        {
            try
            {
                // Width and height changes are taken from the last recorded size, so
                // previousWindowWidth and previousWindowHeight must be updated at the end of each
                // pass.
                double dW = Width - previousWindowWidth; double dH = Height - previousWindowHeight;
                double h = mainGrid.Height + dH + mainGridHeightShoratge;
                // A height that would go below zero is clamped to 0, and the missing part is kept
                // as a negative carry that later growth must make up first. For example, a
                // 100-high grid with dH of -150 gives h = -50, which stores -50 and sets 0. A
                // later dH of +80 gives 0 + 80 - 50 = 30.
                if (h < 0)
                {
                    mainGridHeightShoratge = h;
                    h = 0;
                }
                else mainGridHeightShoratge = 0;
                mainGrid.Height = h;

                // The grid width is clamped at 0 with no carry, unlike the height and the time
                // label.
                double w = mainGrid.Width + dW;
                if (w < 0) w = 0;
                mainGrid.Width = w;

                borderTitleBar.Width = borderTitleBar.Width + dW;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + dW;

                // The time label's width keeps its own negative carry, handled the same way as the
                // grid height.
                double s = labelTime.Width + dW + labelWidthShortage;
                if (s < 0)
                {
                    labelWidthShortage = s;
                    s = 0;
                }
                else labelWidthShortage = 0;
                labelTime.Width = s;

                // The scope screen is the window less 150 pixels of height and 120 of width. Each
                // side is at least 1 and is rounded up to an even number. For example, a window
                // 1001 by 801 gives 882 by 652.
                scopeScreenHeight = (int)Height;
                scopeScreenWidth = (int)Width;
                scopeScreenHeight -= 150;
                scopeScreenWidth -= 120;
                if (scopeScreenHeight < 1) scopeScreenHeight = 1;
                if (scopeScreenWidth < 1) scopeScreenWidth = 1;
                if ((scopeScreenHeight % 2) == 1) scopeScreenHeight = scopeScreenHeight + 1;
                if ((scopeScreenWidth % 2) == 1) scopeScreenWidth = scopeScreenWidth + 1;
                getGridLines();
                // The normal panels are removed before the resized ones are added, and the colors
                // are then reapplied.
                removeWindowStackPanels(); removeResizedWindowStackPanels(); addResizedWindowStackPanels(); getColors();
                locateThePanelsAtTheProperPlace(); previousWindowWidth = Width; previousWindowHeight = Height;
                // The factors scale drawing from numData points to the screen size. For example,
                // if numData were 600, a screen 660 high would give an amplitude factor of 1.1.
                amplitudeFactorDueToWindowResizing = 1.0 * scopeScreenHeight / SignalGenerator.numData;
                decimationFactorDueToWindowResizing = 1.0 * scopeScreenWidth / SignalGenerator.numData;
            }
            catch { }
        }

        private void locateThePanelsAtTheProperPlace()
        {
            borderScreen.Margin = new Thickness(50, 50, 0, 0); bp.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0); stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            stackPanelTopResizedWindow.Margin = new Thickness(50, 25, 0, 0); borderUtilityResizedWindow.Margin = new Thickness(50, 2, 0, 0);
            borderSamplingResizedWindow.Margin = new Thickness(775, 2, 0, 0);
            // The logo's right margin is Width minus 1180 below a width of 1240, which gives 0 at
            // 1180 and 60 at 1240, and a fixed 60 from 1240 up. getTheLabels sits after the else
            // statement, so it runs in both cases.
            if (Width < 1240)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, Width - 1180, 0);
            }
            else
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0); getTheLabels();
        }

        private void getTheLabels()
        {
            // Both channels' volt labels and the time labels are rebuilt together, so all axis
            // labels match the new screen size.
            fillCh1VoltLabels(); fillCh2VoltLabels(); fillTheTimeLabels();
        }
        #endregion the subroutines for maximizing, normalizing and resizing the window 
    }
}
