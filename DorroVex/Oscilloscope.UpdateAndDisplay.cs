/*
 * Runs the oscilloscope window's periodic refresh and its front-panel handlers. update runs on
 * each tick. It polls flags that the measurement, mouse, spectrum analyzer, calibration and colour
 * picker code raise, acts on each flag and clears most of them. The button and text-box handlers
 * change shared mode and setting fields, then call getSetUp to rebuild the display from those
 * fields; most of them do nothing while either the scope or the arbitrary generator is
 * calibrating. The window-size methods work out the screen area and the scale factors from how far
 * the window changed since the last recorded size, then reposition the panels and refill the axis
 * labels.
 */
using System;
using System.Printing;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace DorroVex
{
    public partial class Oscilloscope
    {

        /// <summary>
        /// Tick handler that runs the display housekeeping. Each block checks one condition and
        /// handles it independently of the others, so several requests raised between two ticks are
        /// all served on the same tick.
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            //Display the date and the time
            string time = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            // The format pads the text to 155 characters, left-aligned, and only reaches minute
            // resolution, so the string changes at most once a minute; comparing it first avoids
            // reassigning the label content on every tick.
            if (previousTime != time)
            {
                labelTime.Content = time;
                previousTime = time;
            }

            // The microsecond timer's enabled state follows the recorder's flag on every tick, and
            // its interval is restored from microTimerInterval each time, so the forced interval
            // of 1 in xy mode lasts only while xy stays set.
            microTimer.Enabled = dataRecorder.microTimerIsEnabled;
            microTimer.Interval = microTimerInterval;
            if (xy)
            {
                microTimer.Interval = 1;
            }

            // These flags are raised elsewhere and consumed here; each one is cleared once handled
            // so that getSetUp or the autoset runs only once per request.
            if (scopeMeasurements.autosetIsNeeded)
            {
                needToDoAutoSet();
                scopeMeasurements.autosetIsNeeded = false;
            }
            if (scopeMeasurements.timingIsChanging)
            {
                scopeMeasurements.timingIsChanging = false;
                getSetUp();
            }
            // A grid size change affects both channels' labels, so both columns are refilled
            // before the flag is cleared.
            if (OscilloscopeMouse.mouseGridSizeIsChanged)
            {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
                OscilloscopeMouse.mouseGridSizeIsChanged = false;
            }
            // The drag flags are not cleared here, so the labels are refilled on every tick for as
            // long as a position drag is in progress.
            if (OscilloscopeMouse.ch1PositionMouseDrag)
            {
                fillCh1VoltLabels();
            }
            if (OscilloscopeMouse.ch2PositionMouseDrag)
            {
                fillCh2VoltLabels();
            }
            // A reference channel chosen from the spectrum analyzer changes what the scope
            // displays, so the set-up is rebuilt.
            if (SpectrumAnalyzer.refChannelIsCHangedFromSpectrum)
            {
                SpectrumAnalyzer.refChannelIsCHangedFromSpectrum = false;
                if (refFrequency > 1)
                {
                    Convert.ToString(refFrequency);
                }
                getSetUp();
            }
            if (SpectrumAnalyzer.SARangeHasBeenChanged)
            {
                getSetUp();
                SpectrumAnalyzer.SARangeHasBeenChanged = false;
            }
            if (SpectrumAnalyzer.changeSamplingrate)
            {
                getSetUp();
                SpectrumAnalyzer.changeSamplingrate = false;
            }
            // Calibration runs doCalibration on a worker thread, which advances
            // calibrate.calibrationIndex; this block mirrors that progress into textBlockCal, one
            // comment line per step.
            if (scopeIsbeingcalibrated && calScope)
            {
                // A new Thread object is built on every tick while calibrating, but it is started
                // only on the first pass.
                Thread thread1 = new Thread(doCalibration);
                // once stays true until step 30 completes, so the start-up steps below run only on
                // the first tick of a calibration run.
                if (!once)
                {//This prevents multithreadig. allows doing one calibration at the time
                    once = true;
                    // Removing textBlockCal before adding it stops it from being added twice, and
                    // the add puts it last among mainGrid's children so it is drawn above them.
                    mainGrid.Children.Remove(textBlockCal);
                    mainGrid.Children.Add(textBlockCal);
                    thread1.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";
                    SignalGenerator.calibrationIsBeingDone = true;
                    // One flag per calibration step, indexes 0 to 30, all cleared so that a later
                    // run writes its comments again.
                    for (int i = 0; i < 31; i++)
                    {//reinitialize for future calibrations
                        commentIsAlreadyWritten[i] = false;
                    }
                }

                // Each step's comment is appended only the first time its index is seen, however
                // many ticks that index lasts.
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {
                    //bug fix to avoid space
                    if (calibrate.calibrationIndex - previousIndex > 1)
                    {
                        // The worker can pass through several steps between two ticks. For
                        // example, with previousIndex 4 and calibrationIndex 7, comments 5 and 6
                        // are appended here, and then comment 7 is appended below.
                        for (int i = previousIndex + 1; i < calibrate.calibrationIndex; i++)
                        {
                            textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[i];
                            commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        }

                    }
                    textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[calibrate.calibrationIndex];
                    commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                    previousIndex = calibrate.calibrationIndex;
                }
                // Step 30 is the last one; the text is cleared, the controls locked during
                // calibration are re-enabled and the generator is told calibration has ended.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = "";
                    once = false;
                    scopeIsbeingcalibrated = false;

                    textBoxBandwidth.IsEnabled = true;
                    textBoxNumberOfAverages.IsEnabled = true;

                    calibrate.calibrationIndex = 0;
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset(); //resets the new DAC outputs.
                    // The time base is set to index 11 and rebuilt, then set to index 15 and
                    // rebuilt again, so the display ends at index 15 after both set-ups have run.
                    timeDivIndex = 11;
                    getSetUp(); //allows the display to be reset.
                    timeDivIndex = 15;
                    getSetUp();
                }
            }

            // The measurement readout is refreshed only in the normal window size.
            if (windowIsNormalized)
            {
                updateMeasurementsInfo();
            }

            // While the picker is open, every tick copies its current colour into each target
            // whose done flag is false, so the screen, grid or trace previews the colour live.
            if (ColorPicker.coloringIsDone == false)
            {//Allows to pick the colors of the screen,the grid, ch1, and ch2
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
                // Once the picker reports it is finished, it is taken off the grid and every
                // target flag is set, so the branch above stops overwriting colours.
                mainGrid.Children.Remove(c);
                screenColorIsDone = true;
                gridColorIsDone = true;
                ch1ColorIsDone = true;
                ch2ColorIsDone = true;
            }

        }//update
        //-------------------------------------------------------------------------
        //--------------------Oscilly Control buttons-------------------------
        //------------------------------------------------------------------------

        private void buttonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Zoom is ignored during calibration and in xy mode.
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!xy)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                    zoomIn = true;
                    // With no section selected, the method only sets zoomIn and measureTime and
                    // rebuilds the set-up. With a section dragged out by the mouse, it picks a new
                    // time base and start point instead.
                    if (OscilloscopeMouse.zoomSectionIsSelected)
                    {//if the section to zoom is selected
                        // The trigger shift and time index before the zoom are saved so that zoom
                        // out can restore them.
                        previousTriggerPoint = triggerPointShift;
                        preZoomTimeIndex = timeDivIndex;
                        int timeMultiplyier = 0;
                        double selectedZoomTime = OscilloscopeMouse.zoomTime2 - OscilloscopeMouse.zoomTime1;//unit is ns.
                        double dif2 = 20000000000;
                        int index = 0;
                        // Searches for the time/div entry closest to the selected span. Entries 3
                        // to 11 are scaled by 1, entries 12 to 20 by 1000 and entries above 20 by
                        // 1000000, so that all entries compare in the span's unit. dif2 starts
                        // very large so that the first entry always wins at first; if the array
                        // has no entry from 3 on, index stays 0.
                        for (int i = 3; i < timeDivVals.Length; i++)
                        {//the ones less than 3 are manually set
                            if (i > 20)
                            {
                                timeMultiplyier = 1000 * 1000;
                            }
                            else if (i > 11)
                            {
                                timeMultiplyier = 1000;
                            }
                            else if (i >= 3)
                            {
                                timeMultiplyier = 1;
                            }
                            // The distance to the selection is absolute, so the nearest entry wins
                            // whether it is larger or smaller than the span; on a tie the earlier
                            // entry is kept because the test is strictly less than.
                            double timeOption = Math.Abs(timeMultiplyier * timeDivVals[i] - selectedZoomTime);
                            if (timeOption < dif2)
                            {
                                index = i;
                                dif2 = timeOption;
                            }
                        }
                        timeDivIndex = index;
                        // The selection start is scaled by 0.00000001 and divided by the sampling
                        // time to get a sample count. For example, zoomTime1 of 1000 gives
                        // 0.00001, and with a sampling time of 0.0000001 that adds 100 samples to
                        // triggerPointShift.
                        double zoomLocation = OscilloscopeMouse.zoomTime1 * 0.00000001;//unit is second
                        triggerPointShift = (int)(triggerPointShift + (zoomLocation / SignalGenerator.samplingTime));
                        zoomInInitialPoint = triggerPointShift;
                        // Clearing zoomIn here means measureTime below becomes false when a
                        // section was used.
                        zoomIn = false;
                        zoomOut = false;
                        measureTime = false;
                        OscilloscopeMouse.zoomSectionIsSelected = false;
                    }
                    measureTime = zoomIn;
                    getSetUp();
                }//xy
            }
        }

        /// <summary>
        /// Restores the time base and start point saved by the last section zoom in.
        /// </summary>
        private void buttonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (!xy)
                {
                    triggerOrTiminghasChanged = true;
                    SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
                    timeDivIndex = preZoomTimeIndex;
                    // The first getSetUp applies the restored time index. The second getSetUp runs
                    // after zoomOut and the saved start point are set, so it sees them.
                    getSetUp();
                    zoomInInitialPoint = previousTriggerPoint;
                    zoomOut = true;
                    zoomIn = false;
                    measureTime = zoomIn;
                    OscilloscopeMouse.zoomSectionIsSelected = false;
                    getSetUp();
                }//xy
            }
        }

        /// <summary>
        /// Plain sampling uses one acquisition, so the count box is set to 1 and every other
        /// acquisition mode flag is cleared.
        /// </summary>
        private void buttonRegularSampling_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Writing the count box also feeds getNumberOfAverages if its change handler is
                // wired, which stores the count in numberOfSamples.
                textBoxNumberOfAverages.Text = "1";
                sampling = true;
                pk_detect = false;
                envelope = false;
                average = false;
                history = false;
                getSetUp();
            }
        }

        /// <summary>
        /// Each of the following mode buttons turns on exactly one of sampling, pk_detect,
        /// envelope, average and history, and sets its count to 10. They need
        /// SignalGenerator.hardwareBasedTiming; without it they show a message and leave the mode
        /// unchanged.
        /// </summary>
        private void buttonPeakDetect_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (SignalGenerator.hardwareBasedTiming)
                {
                    textBoxNumberOfAverages.Text = Convert.ToString(10);
                    numberOfSignalsInPeakDetectMode = 10;

                    sampling = false;
                    pk_detect = true;
                    envelope = false;
                    average = false;
                    history = false;
                    getSetUp();
                }
                else
                {
                    MessageBox.Show("This feature is only available  for a timing of less than 200 ms/div.");
                }
            }
        }

        /// <summary>
        /// Same pattern as peak detect, for envelope mode with its own count field.
        /// </summary>
        private void buttonEnvelopesampling_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (SignalGenerator.hardwareBasedTiming)
                {
                    textBoxNumberOfAverages.Text = Convert.ToString(10);
                    numberOfSignalsInEnvelopeMode = 10;

                    sampling = false;
                    pk_detect = false;
                    envelope = true;
                    average = false;
                    history = false;
                    getSetUp();
                }
                else
                {
                    MessageBox.Show("This feature is only available  for a timing of less than 200 ms/div.");
                }
            }
        }

        /// <summary>
        /// Same pattern, for averaging mode; it stores the count in numberOfAverages.
        /// </summary>
        private void buttonChangeTheNumberOfDisplayAverages_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (SignalGenerator.hardwareBasedTiming)
                {
                    textBoxNumberOfAverages.Text = Convert.ToString(10);
                    numberOfAverages = 10;

                    sampling = false;
                    pk_detect = false;
                    envelope = false;
                    history = false;
                    average = true;
                    getSetUp();
                }
                else
                {
                    MessageBox.Show("This feature is only available  for a timing of less than 200 ms/div.");
                }
            }
        }

        /// <summary>
        /// Same pattern, for history mode; history is set before the count text is written, so
        /// getNumberOfAverages can apply its history rules to that text.
        /// </summary>
        private void History_Click(object sender, RoutedEventArgs e)
        {
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                if (SignalGenerator.hardwareBasedTiming)
                {
                    textBoxNumberOfAverages.Text = Convert.ToString(10);
                    numberOfSignalsInhistoryMode = 10;
                    history = true;

                    sampling = false;
                    pk_detect = false;
                    envelope = false;
                    average = false;
                    getSetUp();
                }
                else
                {
                    MessageBox.Show("This feature is only available  for a timing of less than 200 ms/div.");
                }
            }
        }


        /// <summary>
        /// Typing only validates; bandwidthIsPressed is false here, so a bad value turns red
        /// without a message.
        /// </summary>
        private void textBoxBandwidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            getbandwidth();
        }

        /// <summary>
        /// Accepts bandwidths from 20 to 50 inclusive. A valid value is truncated to an int, stored
        /// in scopeBandwidth and applied with getSetUp. When the value was entered with the Enter
        /// key, an invalid value shows a message and both boxes are put back to the stored
        /// bandwidth.
        /// </summary>
        private void getbandwidth()
        {
            int max = 50;
            int min = 20;
            string message = "For the bandwidth " + '"' + textBoxBandwidth.Text
                 + '"' + "  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(max + ".");
            try
            {
                double bw = Convert.ToDouble(textBoxBandwidth.Text);
                // For example, 35.7 passes and is stored as 35, and 19.9 fails.
                if ((bw <= max) && (bw >= min))
                {
                    textBoxBandwidth.Foreground = Brushes.Black;
                    textBoxBandwidthResizedWindow.Foreground = Brushes.Black;
                    scopeBandwidth = (int)bw;
                    getSetUp();
                }
                else
                {
                    // An out-of-range number is shown in red only while the bandwidth limit is on.
                    if (bandwidthLimit)
                    {
                        textBoxBandwidth.Foreground = Brushes.Red;
                        textBoxBandwidthResizedWindow.Foreground = Brushes.Red;
                    }
                    if (bandwidthIsPressed)
                    {
                        MessageBox.Show(message, Title);
                        textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                        textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);

                    }
                }
            }
            catch
            { //text can not be converted to a number
                // Text that is not a number, for example an empty box, reaches here; only the main
                // box is turned red.
                textBoxBandwidth.Foreground = Brushes.Red;
                if (bandwidthIsPressed)
                {
                    MessageBox.Show(message, Title);
                    textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);

                }
            }
        }

        /// <summary>
        /// bandwidthIsPressed is set only around this call, so the message and the revert happen
        /// only for Enter, never while typing.
        /// </summary>
        private void textBoxBandwidth_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                bandwidthIsPressed = true;
                getbandwidth();
                bandwidthIsPressed = false;
            }
        }


        /// <summary>
        /// Toggles the limit. Turning it on restores the bandwidth saved when it was last turned
        /// off and writes it to both boxes; turning it off saves the current bandwidth for the next
        /// time.
        /// </summary>
        private void buttonBandwidthLimit_Click(object sender, RoutedEventArgs e)
        {

            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                bandwidthLimit = !bandwidthLimit;
                if (bandwidthLimit)
                {
                    scopeBandwidth = previousScopeBandwidth;
                    textBoxBandwidth.Text = Convert.ToString(scopeBandwidth);
                    textBoxBandwidthResizedWindow.Text = Convert.ToString(scopeBandwidth);
                }
                else
                {
                    previousScopeBandwidth = scopeBandwidth;
                }
                getSetUp();
            }
        }




        private void textBoxNumberOfAverages_TextChanged(object sender, TextChangedEventArgs e)
        {
            getNumberOfAverages();

        }

        /// <summary>
        /// Validates the count box, which is shared by the acquisition modes. Valid counts run from
        /// 1 to maxNumberOfAveraging and are stored in numberOfSamples. In history mode certain
        /// entries instead switch to unlimited history.
        /// </summary>
        private void getNumberOfAverages()
        {
            int min = 1;

            int max = maxNumberOfAveraging;

            string message = "For the number of averages " + '"' + textBoxNumberOfAverages.Text
                + '"' + "  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(max
               + " A blank space represents infinity for the history mode.");
            try
            {
                // histographForever is reset first. It is then set if either box holds 0, an empty
                // string, inf, infinity, INF or INFINITY, or if numberOfSamples is already 257.
                if (history)
                {
                    histographForever = false;
                    if (textBoxNumberOfAverages.Text == "0")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAverages.Text == "")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAverages.Text == "inf")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAverages.Text == "infinity")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAverages.Text == "INF")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAverages.Text == "INFINITY")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "0")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "inf")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "infinity")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INF")
                    {
                        histographForever = true;
                    }
                    if (textBoxNumberOfAveragesResizedWindow.Text == "INFINITY")
                    {
                        histographForever = true;
                    }
                    if (numberOfSamples == 257)
                    {
                        histographForever = true;
                    }

                    // Both boxes are rewritten to show an unlimited count. If this runs again on
                    // the written text, "infinite" matches none of the checks above, but the other
                    // box's "inf" does, so the flag stays on.
                    if (histographForever)
                    {
                        textBoxNumberOfAverages.Text = "infinite";
                        textBoxNumberOfAveragesResizedWindow.Text = "inf";
                    }
                }
                if (!histographForever)
                {
                    // Convert.ToInt16 throws on non-numeric text or values outside the 16-bit
                    // range, which sends control to the catch below.
                    int noAvg = Convert.ToInt16(textBoxNumberOfAverages.Text);
                    // For example, with maxNumberOfAveraging at 100, 50 is stored and 0 or 101 is
                    // rejected.
                    if ((noAvg <= max) && (noAvg >= min))
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.Black;
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Black;

                        // The accepted value is copied to the resized window's box so both views
                        // agree.
                        numberOfSamples = noAvg;
                        textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                        getSetUp();
                    }
                    else
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.Red;
                        if (numberOfAveragesIsPressed)
                        {
                            MessageBox.Show(message, Title);
                            textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            { //text can not be converted to the integer
                // In history mode any unparsable text means unlimited history rather than an
                // error.
                if (history)
                {
                    histographForever = true;
                    textBoxNumberOfAverages.Text = "infinite";
                    textBoxNumberOfAveragesResizedWindow.Text = "inf";
                }
                else
                {
                    textBoxNumberOfAverages.Foreground = Brushes.Red;
                    // The resized window's box is null-checked here, so this path still works if
                    // that box does not exist yet.
                    if (textBoxNumberOfAveragesResizedWindow != null)
                    {
                        textBoxNumberOfAveragesResizedWindow.Foreground = Brushes.Red;
                    }
                    if (numberOfAveragesIsPressed)
                    {
                        MessageBox.Show(message, Title);
                        textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                        textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(numberOfSamples);
                    }
                }
            }
        }

        /// <summary>
        /// Same Enter-only pattern as the bandwidth box: the message and revert appear only when
        /// the count is confirmed.
        /// </summary>
        private void textBoxNumberOfAverages_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                numberOfAveragesIsPressed = true;
                getNumberOfAverages();
                numberOfAveragesIsPressed = false;
            }
        }
        //-----------------------------------------------------
        //-----Options buttons---------------------------------
        //-----------------------------------------------------
        private void buttonOptions_Click(object sender, RoutedEventArgs e)
        {
            // Removing the menu first and then adding it shows it once and places it last, so it
            // is drawn above the other grid children.
            if (!scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                mainGrid.Children.Remove(menuOptions);
                mainGrid.Children.Add(menuOptions);
            }

        }

        /// <summary>
        /// The options menu closes as soon as the pointer leaves it.
        /// </summary>
        private void menuOptions_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions);
        }


        private void exit_Click(object sender, RoutedEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions);
            mainGrid.Children.Remove(c);
        }

        /// <summary>
        /// Each colour menu item clears ColorPicker.coloringIsDone and its own target flag, then
        /// shows the picker, so update starts previewing the picked colour on that target.
        /// </summary>
        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch1ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);


        }

        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch2ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Toggles which channel is drawn in front, updates the menu text in both window layouts
        /// and rebuilds the display.
        /// </summary>
        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            ch1Order = !ch1Order;
            if (ch1Order)
            {
                chOnTop.Header = "CH1 On Front";
                chOnTopResizedWindow.Header = "CH1 On Front";
            }
            else
            {
                chOnTop.Header = "CH2 On Front";
                chOnTopResizedWindow.Header = "CH2 On Front";
            }
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Toggles the fine grid and redraws the grid lines with the new setting.
        /// </summary>
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {

            fineGridIsOn = !fineGridIsOn;
            if (fineGridIsOn)
            {
                fineGrid.Header = "Remove Fine Grid";
            }
            else
            {
                fineGrid.Header = "Add Fine Grid";
            }
            getGridLines();
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// The two reference buttons are mutually exclusive: turning one on turns the other off,
        /// while turning one off can leave neither chosen. The flag raised afterwards tells the
        /// spectrum analyzer about the change.
        /// </summary>
        private void buttonCh1IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            ch1IsUsedAsTheRefFreq = !ch1IsUsedAsTheRefFreq;
            if (ch1IsUsedAsTheRefFreq)
            {
                ch2IsUsedAsTheRefFreq = false;
            }
            getSetUp();
            refChannelIsCHangedFromOscilloscope = true;

        }

        private void buttonCh2IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            ch2IsUsedAsTheRefFreq = !ch2IsUsedAsTheRefFreq;
            if (ch2IsUsedAsTheRefFreq)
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
            Close();
        }

        /// <summary>
        /// Dragging the title bar with the left button moves the borderless window.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Before the maximized layout is built, its trigger combo boxes are synced with the
        /// current trigger source and type. If several trigger-type flags are set, the later checks
        /// win, so single overrides normal and normal overrides auto.
        /// </summary>
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            windowIsMaximized = !windowIsMaximized;
            if (windowIsMaximized)
            {
                comboBoxResizedWindowTriggering.SelectedIndex = trigIndex;
                if (autoTrigger)
                {
                    comboBoxResizedWindowTriggeringType.SelectedIndex = 0;
                }
                if (normalTrigger)
                {
                    comboBoxResizedWindowTriggeringType.SelectedIndex = 1;
                }
                if (singleTrigger)
                {
                    comboBoxResizedWindowTriggeringType.SelectedIndex = 2;
                }
            }
            if (windowIsMaximized)
            {
                maximizeTheWindow();
            }
            else
            {
                normalizeTheWindow();
            }
            getSetUp();
        }

        /// <summary>
        /// Fills the work area and then resizes the contents by the change from the previously
        /// recorded size.
        /// </summary>
        private void maximizeTheWindow()
        {
            windowIsNormalized = false;
            this.Top = 0;
            this.Left = 0;
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;

            addTheResizingButtons();
        }

        /// <summary>
        /// Returns to the fixed 920 by 720 size, which resizeTheWindow also treats as the normal
        /// size. Child widths and heights are shifted by the difference from the previous size so
        /// that they follow the window.
        /// </summary>
        private void normalizeTheWindow()
        {
            windowIsNormalized = true;

            this.Width = 920;
            this.Height = 720;
            WindowState = WindowState.Normal;

            double chWidth = this.Width - previousWindowWidth;
            double chHeight = this.Height - previousWindowHeight;

            mainGrid.Height = mainGrid.Height + chHeight;
            mainGrid.Width = mainGrid.Width + chWidth;
            borderTitleBar.Width = borderTitleBar.Width + chWidth;
            stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + chWidth;
            labelTime.Width = labelTime.Width + chWidth;

            // The resized-layout panels are removed and the normal-layout panels re-added; the
            // normal panels are removed first so they are not added twice.
            removeResizedWindowStackPanels();
            removeWindowStackPanels();
            addWindowStackPanels();

            // In the normal size the screen is SignalGenerator.numData square, so both scaling
            // factors return to 1 and samples map one to one onto the display.
            scopeScreenHeight = SignalGenerator.numData;
            scopeScreenWidth = SignalGenerator.numData;
            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            bp.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);

            getGridLines();
            previousWindowWidth = this.Width;
            previousWindowHeight = this.Height;

            amplitudeFactorDueToWindowResizing = 1;
            decimationFactorDueToWindowResizing = 1;

        }
        /// <summary>
        /// A window of any size other than 920 by 720 counts as not normalized, which turns off the
        /// measurement refresh in update.
        /// </summary>
        private void resizeTheWindow()
        {
            if ((this.Width != 920) || (this.Height != 720))
            {
                windowIsNormalized = false;
            }
            else
            {
                windowIsNormalized = true;
            }
            addTheResizingButtons();
        }
        /// <summary>
        /// Resizes the layout by the change since the last recorded window size, then recomputes
        /// the screen area and the sample scaling. If any step throws, the remaining steps are
        /// skipped and the exception goes no further.
        /// </summary>
        private void addTheResizingButtons()
        {

            try
            {
                // The window is held at no less than 390 by 300.
                if (this.Width < 390)
                {
                    this.Width = 390;
                }
                if (this.Height < 300)
                {
                    this.Height = 300;
                }
                double chWidth = this.Width - previousWindowWidth;
                double chHeight = this.Height - previousWindowHeight;

                // A shrink that would make the grid negative is clamped to 0, and the leftover
                // amount is carried in mainGridHeightShoratge. For example, a height of 100 shrunk
                // by 150 gives -50, so the height becomes 0 and the carry becomes -50; a later
                // growth of 80 then gives 0 + 80 - 50 = 30.
                double mainH = mainGrid.Height + chHeight + mainGridHeightShoratge;
                if (mainH < 0)
                {//adjust the grid height shortage
                    mainGridHeightShoratge = mainH;
                    mainH = 0;
                }
                else
                {
                    mainGridHeightShoratge = 0;
                }
                mainGrid.Height = mainH;
                double mainW = mainGrid.Width + chWidth;
                if (mainW < 0)
                {
                    mainW = 0;
                }
                mainGrid.Width = mainW;


                borderTitleBar.Width = borderTitleBar.Width + chWidth;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + chWidth;
                // The time label uses the same carry scheme through labelWidthShortage, so its
                // width stays in step with the window after an over-shrink.
                double lblm = labelTime.Width + chWidth + labelWidthShortage;
                if (lblm < 0)
                {//adjust the label width shortage
                    labelWidthShortage = lblm;
                    lblm = 0;
                }
                else
                {
                    labelWidthShortage = 0;
                }
                labelTime.Width = lblm;

                // The drawing area is the window less 150 pixels of height and 120 of width for
                // the surrounding panels, with a minimum of 1.
                scopeScreenHeight = (int)this.Height;
                scopeScreenWidth = (int)this.Width;
                scopeScreenHeight -= 150;
                scopeScreenWidth -= 120;

                if (scopeScreenHeight < 1)
                {
                    scopeScreenHeight = 1;
                }
                if (scopeScreenWidth < 1)
                {
                    scopeScreenWidth = 1;
                }
                // Odd sizes are rounded up to even so that the centre line at half the height
                // falls on a whole pixel. For example, a width of 921 gives 801 and then 802.
                if (scopeScreenHeight % 2 == 1)
                {
                    scopeScreenHeight = scopeScreenHeight + 1;
                }
                if (scopeScreenWidth % 2 == 1)
                {
                    scopeScreenWidth = scopeScreenWidth + 1;
                }

                // The layout is rebuilt in order: grid lines for the new area, both panel sets
                // removed, the resized panels added, colours reapplied, and then margins and
                // labels set.
                getGridLines();
                removeWindowStackPanels();
                removeResizedWindowStackPanels();
                addResizedWindowStackPanels();
                getColors();
                locateThePanelsAtTheProperPlace();

                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
                // The scale factors map numData samples onto the new screen. For example, a
                // 550-pixel height with 500 samples gives an amplitude factor of 1.1.
                amplitudeFactorDueToWindowResizing = 1.0 * scopeScreenHeight / SignalGenerator.numData;
                decimationFactorDueToWindowResizing = 1.0 * scopeScreenWidth / SignalGenerator.numData;
            }
            catch
            {

            }

        }

        /// <summary>
        /// Places the screen layers and the resized-layout panels at fixed margins, then refills
        /// the axis labels for the new size.
        /// </summary>
        private void locateThePanelsAtTheProperPlace()
        {

            borderScreen.Margin = new Thickness(50, 50, 0, 0);
            bp.Margin = new Thickness(50, 50, 0, 0);
            m.Margin = new Thickness(50, 50, 0, 0);

            stackPanelBottomResizedWindow.Margin = new Thickness(50, 0, 0, 5);
            stackPanelTopResizedWindow.Margin = new Thickness(50, 25, 0, 0);
            borderUtilityResizedWindow.Margin = new Thickness(50, 2, 0, 0);
            borderSamplingResizedWindow.Margin = new Thickness(775, 2, 0, 0);
            // Below 1240 the logo's right margin is the width minus 1180, which is negative for
            // narrower windows. At 1240 it would equal 60, so it meets the fixed margin of the
            // else branch without a jump.
            if (this.Width < 1240)
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1180, 0);
            }
            else
            {
                stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
            }

            getTheLabels();
        }

        /// <summary>
        /// Refills both voltage columns and the time axis labels.
        /// </summary>
        private void getTheLabels()
        {
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheTimeLabels();
        }

        /// <summary>
        /// Writes nine voltage labels, one at each of the eight vertical divisions' edges from top
        /// to bottom, with one decimal place, and sizes them to the screen height; when the channel
        /// is off, the texts are blanked.
        /// </summary>
        private void fillCh1VoltLabels()
        {
            if (ch1On)
            {
                double labelHeight = (scopeScreenHeight);
                if (labelHeight < 0)
                {
                    labelHeight = 0;
                }

                // The screen has eight divisions. The column is 50 pixels taller than the screen,
                // which leaves room for the half-height top label and the unit label.
                double perLebelHeight = labelHeight / 8;
                stackPanelCh1VoltDivLabels.Height = labelHeight + 50;

                // baseLine is how far the channel's zero position sits from the screen centre, in
                // volts. For example, with 1 V/div, a height of 400 and a position of 100,
                // baseLine is 8 * 1 * (200 - 100) / 400 = 2, so the top label reads 4 - 2 = 2.0
                // and the bottom one reads -6.0.
                double baseLine = 8 * ch1VerticalScalePerDiv * (scopeScreenHeight / 2 - OscilloscopeMouse.ch1DCPosition) / (scopeScreenHeight);
                double multip = 4 * ch1VerticalScalePerDiv - baseLine;

                // Only indexes 0 and 2 write the unit label; any other value leaves the previous
                // text in place.
                if (acDcIndexCh1 == 0)
                {//DC
                    labelUnitCh1.Content = ch1DivUnit + "DC" + Convert.ToString(ch1ProbeSetting) + "X";
                }
                if (acDcIndexCh1 == 2)
                {//AC
                    labelUnitCh1.Content = ch1DivUnit + "AC" + Convert.ToString(ch1ProbeSetting) + "X";
                }

                labelv0Ch1.Content = string.Format("{0:0.0}", multip);
                labelv1Ch1.Content = string.Format("{0:0.0}", (multip - ch1VerticalScalePerDiv));
                labelv2Ch1.Content = string.Format("{0:0.0}", (multip - 2 * ch1VerticalScalePerDiv));
                labelv3Ch1.Content = string.Format("{0:0.0}", (multip - 3 * ch1VerticalScalePerDiv));
                labelv4Ch1.Content = string.Format("{0:0.0}", (multip - 4 * ch1VerticalScalePerDiv));
                labelv5Ch1.Content = string.Format("{0:0.0}", (multip - 5 * ch1VerticalScalePerDiv));
                labelv6Ch1.Content = string.Format("{0:0.0}", (multip - 6 * ch1VerticalScalePerDiv));
                labelv7Ch1.Content = string.Format("{0:0.0}", (multip - 7 * ch1VerticalScalePerDiv));
                labelv8Ch1.Content = string.Format("{0:0.0}", (multip - 8 * ch1VerticalScalePerDiv));
                // The top label and the unit label share the first half division because the top
                // value sits on the screen edge.
                labelv0Ch1.Height = perLebelHeight / 2;
                labelUnitCh1.Height = perLebelHeight / 2;
                labelv1Ch1.Height = perLebelHeight;
                labelv2Ch1.Height = perLebelHeight;
                labelv3Ch1.Height = perLebelHeight;
                labelv4Ch1.Height = perLebelHeight;
                labelv5Ch1.Height = perLebelHeight;
                labelv6Ch1.Height = perLebelHeight;
                labelv7Ch1.Height = perLebelHeight;

                // When divisions get too short for text, labels are thinned by giving some a
                // height of 0. Under 14 pixels only the top and centre values remain; under 28 the
                // unit label is also kept; under 55 every other value shows. For example, a height
                // of 400 gives 50 per division, so the labels for divisions 0, 2, 4 and 6 show,
                // each 100 pixels tall.
                if (perLebelHeight < 14)
                {
                    perLebelHeight = 4 * perLebelHeight;
                    labelv0Ch1.Height = perLebelHeight;
                    labelUnitCh1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = perLebelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }
                else if (perLebelHeight < 28)
                {
                    // Each remaining label covers four divisions here, so its height is multiplied
                    // by 4 to keep the column's total height the same.
                    perLebelHeight = 4 * perLebelHeight;
                    labelv0Ch1.Height = perLebelHeight / 2;
                    labelUnitCh1.Height = perLebelHeight / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = perLebelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }
                else if (perLebelHeight < 55)
                {
                    // Each remaining label covers two divisions here, so its height is doubled.
                    perLebelHeight = 2 * perLebelHeight;
                    labelv0Ch1.Height = perLebelHeight / 2;
                    labelUnitCh1.Height = perLebelHeight / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = perLebelHeight;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = perLebelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = perLebelHeight;
                    labelv7Ch1.Height = 0;
                }

            }
            else
            {
                // With the channel off, only the texts are cleared; heights and positions stay as
                // they were for when the channel comes back on.
                labelv0Ch1.Content = "";
                labelv1Ch1.Content = "";
                labelv2Ch1.Content = "";
                labelv3Ch1.Content = "";
                labelv4Ch1.Content = "";
                labelv5Ch1.Content = "";
                labelv6Ch1.Content = "";
                labelv7Ch1.Content = "";
                labelv8Ch1.Content = "";
                labelUnitCh1.Content = "";
            }

        }//fillCh1VoltLabels

    }
}
