/*
 * Event handlers and helpers for the lockIn window, covering the display range, FFT window, zoom,
 * resolution, averaging mode, center and span entry, reference traces and calibration. Almost
 * every handler first checks that neither the scope nor the arbitrary generator is being
 * calibrated. It then changes shared static state (fields of lockIn and Oscilloscope, and indices
 * into dBVvals and NVals) and calls getSetUp to rebuild the display from that state. A center or
 * span, whether typed or taken from a zoom, is snapped by getCenterFrequency and then
 * getBandwidthFrequency onto a grid derived from SignalGenerator.Nyquist, numData and memorySize.
 * The NIndex chosen there becomes chNIndex and its floor chNIndexMin. update has an
 * EventHandler-style signature and polls flags that other classes set, clearing each one once it
 * has been handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Diagnostics;
using System.Threading;
using CyUSB;
using System.Printing;
using System.Windows.Xps;





namespace DorviVan
{
    public partial class lockIn : Window
    { 
        /// <summary>
        /// Steps channel 1 down one entry in the volts scale. The change flags are set before any
        /// adjustment: going from 1 to 0 sets no flag and is clamped back to 1. With
        /// ACcoupled500PS50Ohms set, going from 5 to 4 is pushed back to 5, but the flags are
        /// already set.
        /// </summary>
        private void ch1RangeLess_Click(object sender, RoutedEventArgs e)
        {
            // The same guard appears in nearly every handler here, so user input is ignored while
            // either calibration runs.
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Oscilloscope.ch1VDivIndex--;
                if (Oscilloscope.ch1VDivIndex > 0) //indicates any change to 250Ohm 50PS which was not selected last time
                {
                    Lch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;         
                }
                if (Menu.ACcoupled500PS50Ohms && Oscilloscope.ch1VDivIndex == 4) //10PVTH currently selected, but can't select because other settings not adjusted
                {
                    Oscilloscope.ch1VDivIndex += 1;
                }
                // Floor of the range is index 1, so index 0 of the scale is never reached from
                // this button.
                if (Oscilloscope.ch1VDivIndex < 1)
                {
                    Oscilloscope.ch1VDivIndex = 1;
                }
                Lch1MeausreVolt = false;
                getSetUp();                  
            }
        }
        /// <summary>
        /// Mirror of ch1RangeLess_Click, bounded at dBVvals.Length - 1. With a length of 10, index
        /// 9 goes to 10, sets no flag, and is put back to 9.
        /// </summary>
        private void ch1RangeMore_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                Oscilloscope.ch1VDivIndex++;
                if (Oscilloscope.ch1VDivIndex < dBVvals.Length)
                {
                    Lch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                if (Menu.ACcoupled500PS50Ohms && Oscilloscope.ch1VDivIndex == dBVvals.Length - 3) //3e-12V3 currently selected, but can't select because other settings not adjusted
                {
                    Oscilloscope.ch1VDivIndex -= 1;
                }
                // The increment can overshoot by one, so the index is pulled back inside the array
                // before getSetUp reads it.
                if (Oscilloscope.ch1VDivIndex == dBVvals.Length)
                {
                    Oscilloscope.ch1VDivIndex -= 1;
                }                          
                Lch1MeausreVolt = false;
                getSetUp();        
            }
        }
        /// <summary>
        /// Keeps the two FFT window lists on the same index. Setting the other list's SelectedIndex
        /// raises that list's own handler, which finds its partner already at the new index, so
        /// getSetUp runs once per handler.
        /// </summary>
        private void Ch1FFtWindows_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Lch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                Lch1WindowsIndex = Ch1FFtWindows.SelectedIndex;
                Ch1FFtWindowsResizedWindow.SelectedIndex = Lch1WindowsIndex;
                getSetUp();
            }
        }
        /// <summary>
        /// Twin of Ch1FFtWindows_SelectionChanged with the roles of the two lists swapped.
        /// </summary>
        private void Ch1FFtWindowsResizedWindow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Lch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                Lch1WindowsIndex = Ch1FFtWindowsResizedWindow.SelectedIndex;
                Ch1FFtWindows.SelectedIndex = Lch1WindowsIndex;
                getSetUp();
            }
        }
        /// <summary>
        /// Rounds a center frequency to the nearest point of a grid whose step depends on the
        /// frequency band. It returns the snapped value and, as a side effect, sets
        /// bandwidthFrequency to the widest span that keeps the band inside 0..Nyquist. Callers
        /// pass that value on to getBandwidthFrequency.
        /// </summary>
        private double getCenterFrequency(double center)
        {
            double centerFrequencyResolution = centerFreqResolution;
            int freqIndex;
            // move to nearest NumData point
            int curveX;
            // freqIndex grows by one each time center halves. With Nyquist 1,000,000 and center
            // 100,100, log2(4.995) is about 2.32, which truncates to 2, so freqIndex is 3.
            freqIndex = (int)(Math.Log(SignalGenerator.Nyquist / (2 * center), 2)) + 1;
            // The step is centerFreqResolution times 2^(NVals.Length-1-freqIndex), so higher
            // centers get coarser steps. If NVals had 8 entries and centerFreqResolution were 10,
            // the step for freqIndex 3 would be 160.
            centerFrequencyResolution *= Math.Pow(2, NVals.Length - 1 - freqIndex);
            curveX = (int)(center / centerFrequencyResolution);
            // The left side is the distance down to curveX*step and the right side is the distance
            // up to the next step, so this picks the nearer grid point. For 100,100 with step 160:
            // curveX is 625, the distance down is 100 and the distance up is 60, so it becomes 626
            // and the center becomes 100,160.
            if ((center % (curveX * centerFrequencyResolution)) > ((curveX + 1) * centerFrequencyResolution) % center)
            {
                curveX++;
            }

            center = (int)(curveX * centerFrequencyResolution);
            // If center has now gone beyond center of Nyquist, 
            // then need to reset span
            if (center > SignalGenerator.Nyquist / 2)
            {
                // Above half Nyquist the span is limited by the distance to Nyquist rather than
                // the distance to 0.
                bandwidthFrequency = (int)(2 * (SignalGenerator.Nyquist - center));
            }
            else
            {
                bandwidthFrequency = (2 * center);
            }
            return center;
        }

        /// <summary>
        /// Snaps a requested span to a grid and chooses NIndex, the resolution step used for it.
        /// Callers must set centFreq first, because the result is capped at twice centFreq. Any
        /// exception is reported as the zoom limit, and the method returns whatever
        /// bandwidthFrequency holds at that point.
        /// </summary>
        private double getBandwidthFrequency(double bandwidth)
        {
            try
            {
                double bandwidthFrequencyResolution = bandwidthFreqResolution;
                // For narrow spans NIndex is floor(log2(Nyquist/bandwidth)) + 2. With Nyquist
                // 1,000,000 and a bandwidth of 200,000: log2(5) is about 2.32, which truncates to
                // 2, so NIndex is 4.
                if (bandwidth < SignalGenerator.Nyquist / 2)
                {
                    NIndex = (int)(Math.Log(SignalGenerator.Nyquist / bandwidth, 2)) + 1;
                    NIndex++;
                }

                else if (SignalGenerator.Nyquist - bandwidth <= bandwidthFrequencyResolution)
                {
                    // A span within one step of Nyquist uses index 0, the coarsest step.
                    NIndex = 0;
                }
                else
                {
                    // Wide spans choose their index from the gap left below Nyquist instead of
                    // from the span itself.
                    NIndex = (int)(Math.Log(SignalGenerator.Nyquist / (SignalGenerator.Nyquist - bandwidth), 2)) + 1;
                    NIndex++;
                }
                
                // Clamp keeps NIndex a valid index into NVals for very narrow spans.
                if (NIndex >= NVals.Length)
                {
                    NIndex = NVals.Length - 1;
                    
                }
                
                bandwidthFrequencyResolution *= Math.Pow(2, NVals.Length - 1 - NIndex);
                int curveY = (int)(bandwidth / bandwidthFrequencyResolution);
                // curveY starts at 1 or more, so a request smaller than one step still yields one
                // step.
                if (curveY == 0)
                {
                    curveY = 1;
                }


                // Same nearest-grid-point test as in getCenterFrequency.
                if ((bandwidth % (curveY * bandwidthFrequencyResolution)) > ((curveY + 1) * bandwidthFrequencyResolution) % bandwidth)
                {
                    curveY++;
                }

                bandwidthFrequency = curveY * bandwidthFrequencyResolution;
                // Shrinks the span a step at a time until the band starting at centFreq minus half
                // the span no longer goes below 0.
                while (bandwidthFrequency > 2.0 * centFreq)
                {
                    curveY--;
                    bandwidthFrequency = curveY * bandwidthFrequencyResolution;
                }
                
                lowestSpanPossible = false;//When called from elsewhere know can switch to a higher resolution
                // A span of exactly one step is the narrowest at this resolution; only in that
                // case is getStartAndStopFrequency called.
                if (curveY == 1)
                {
                    lowestSpanPossible = true;
                    getStartAndStopFrequency();
                }
            }

            catch (Exception e)
            {
                System.Windows.MessageBox.Show("Limit of the zoom function.");
            }

            return bandwidthFrequency;
        }
        /// <summary>
        /// Runs on the worker thread that update starts when calibration begins.
        /// </summary>
        private void doCalibration()
        {
            calibrate.calibrateScope();
        }
        /// <summary>
        /// Periodic refresh. It updates the clock label, reacts to flags raised by the mouse
        /// handler and the oscilloscope, shows calibration progress, rebuilds the frequency limits
        /// when Nyquist changes, and applies colors from the picker.
        /// </summary>
        public void update(Object o, EventArgs sender)
        {
            //Put the date and time up on the window:
            string s = string.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            // The format carries minutes but not seconds, so the label is rewritten once a minute
            // rather than on every tick.
            if (previousTime != s)
            {
                labelTime.Content = s;
                previousTime = s;
            }

            if (lockInMouse.LmouseGridSizeIsChanged)
            {
                fillCh1VoltLabels();
                lockInMouse.LmouseGridSizeIsChanged = false;
            }

            // The trigger flag is cleared even when performAutoSet is false, so a pending autoset
            // request is used at most once.
            if (Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet)
            {
                Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet = false;
                if (performAutoSet)
                {
                    getAutoSet();
                    performAutoSet = false;
                }
            }
            if (Oscilloscope.scopeRangeHasBeenChanged)
            {
                getSetUp();
                Oscilloscope.scopeRangeHasBeenChanged = false;
            }
            //Put up calibration info if scope is being calibrated:
            if (Oscilloscope.scopeIsbeingcalibrated && (!Oscilloscope.calScope))
            {
                // A Thread object is built on each tick during calibration, but only the first
                // tick, guarded by once, starts it.
                Thread calThread = new Thread(doCalibration);
                if (!once)
                {
                    once = true;
                    // Remove before Add avoids adding an element that already has a parent. It
                    // also places textBlockCal last among the grid's children, drawing it over the
                    // others.
                    mainGrid.Children.Remove(textBlockCal);
                    mainGrid.Children.Add(textBlockCal);
                    calThread.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";
                    SignalGenerator.calibrationIsBeingDone = true;
                    // The 31 flags cover calibration indices 0 through 30; 30 is the final step,
                    // handled below.
                    for (int j = 0; j < 31; j++)
                        commentIsAlreadyWritten[j] = false;
                }
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {
                    // calibrate.calibrationIndex is advanced by the calibration thread and can
                    // move several steps between ticks. Going from 3 to 6 appends comments 4 and 5
                    // before 6, so no step is skipped in the log.
                    if (calibrate.calibrationIndex - previousIndex > 1)
                    {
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
                // Index 30 ends calibration. It re-enables the three text boxes that
                // buttonCalibrate_Click disabled, clears the shared flags and calls reset.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = "";
                    once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    textBoxCenterFrequency.IsEnabled = true;
                    TextBoxBandwidthFrequency.IsEnabled = true;
                    textBoxNumberOfAverages.IsEnabled = true;
                    calibrate.calibrationIndex = 0;
                    calThread.Abort();
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();
                }
            }
            
            if (previousNyquist != SignalGenerator.Nyquist)
            {
                // The span step is numData times the center step. If Nyquist were 1,000,000,
                // memorySize 2,000,000 and numData 1,000, the center step would be 1 Hz and the
                // span step 1,000 Hz.
                bandwidthFreqResolution = 2.0 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
                bandwidthLowerLimit = bandwidthFreqResolution;//go up by powers of 2 from this LL have a min of 61, and a max at the noiquist frequency
                centerFreqResolution = 2.0 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
                // With the numbers above, the lower center limit is 500 + 300 = 800 Hz and the
                // upper one is 999,500 Hz. Half a screen of center steps stays clear of each end.
                centerLowerLimit = centerFreqResolution * ((SignalGenerator.numData * 0.5)) + 300.0;//will go down in powers of 2 from Nyquist - L_UL
                centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * 0.5);
                // After a Nyquist change the view goes back to the full band centered at half of
                // Nyquist, and the resolution indices return to 0.
                Lspan = (int)(SignalGenerator.Nyquist);
                centerFrequency = Lspan / 2.0;
                Lspan = (int)(SignalGenerator.Nyquist);
                centerFrequency = Lspan / 2.0;
                centFreq = centerFrequency;
                NIndex = 0;
                chNIndex = 0;
                chNIndexMin = 0;
                lowestSpanPossible = false;
                // Recording the new Nyquist makes this block run once per change rather than on
                // every tick.
                previousNyquist = SignalGenerator.Nyquist;
                getSetUp();
            }

            if (lockIn.LwindowIsNormalized) 
            {
                updateMeasurementsInfo();
            }
            // While the picker is open, each tick copies its current color to whichever targets
            // are not yet done, giving a live preview. Once coloring is done, the picker is
            // removed and all three targets are marked done.
            if (!ColorPicker.coloringIsDone)
            {
                refreshColors();
            }
            else
            {
                mainGrid.Children.Remove(c);
                screenColorIsDone = true;
                gridColorIsDone = true;
                ch1ColorIsDone = true;
            }
            
        }

        /// <summary>
        /// Applies c.SelectedColor to channel 1, the screen background and the grid lines, each
        /// only while its done flag is false.
        /// </summary>
        private void refreshColors()
        {
            if (!ch1ColorIsDone)
            {
                Lch1C = c.SelectedColor;
                getCh1Colors();
            }
            if (!screenColorIsDone)
            {
                screenBrush = new SolidColorBrush(c.SelectedColor);
                borderScreen.Background = screenBrush;
            }

            if (!gridColorIsDone)
            {
                GColor = c.SelectedColor;
                getGridLines();
            }
        }

        /// <summary>
        /// Writes the current channel 1 reference trace as numData lines of text, one value per
        /// line. The default folder is a subfolder of the user's documents folder. Any I/O error is
        /// shown in a message box titled with the window title.
        /// </summary>
        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                    saveFileDialog.InitialDirectory =
                        (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)) +
                        "\\PriveLia\\";

                    saveFileDialog.Filter = "(*.txt)|*.txt";
                    saveFileDialog.FileName = "lockIn.txt";

                    saveFileDialog.DefaultExt = ".txt";
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        String[] refSignal = new String[SignalGenerator.numData];
                        string path = saveFileDialog.FileName;
                        for (int i = 0; i < SignalGenerator.numData; i++)
                        {
                            // Each value is written with Convert.ToString, so the file holds
                            // whatever textual form that produces for the element type.
                            refSignal[i] = Convert.ToString(bitmapSAPlotter.SAch1SignalRef[i]);
                        }

                        File.WriteAllLines(path, refSignal);

                    }
                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
           
        }

        /// <summary>
        /// Hides the reference trace and resets the load button's label so the next press loads
        /// again.
        /// </summary>
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            LshowRefSignal = false;
            refSignalIsLoaded = false;
            buttonLoadRef.Content = "Recall Ref";
        }
        /// <summary>
        /// Toggles between loading and removing a reference. Turning it off restores the button's
        /// brush and label and hides the trace. Turning it on reads one Int16 per line into
        /// LrefSignal, starting at index 0.
        /// </summary>
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                refSignalIsLoaded = !refSignalIsLoaded;

                if (refSignalIsLoaded == false)
                {
                    buttonLoadRef.Background = paint.getUtilityBrush();
                    buttonLoadRef.Content = "Recall Ref";
                }

                if (refSignalIsLoaded != true)
                {
                    LshowRefSignal = false;
                }
                if (refSignalIsLoaded == true)
                {
                    try
                    {
                        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                        openFileDialog.InitialDirectory =
                            (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)) +
                            "\\PriveLia\\";

                        openFileDialog.Filter = "(*.txt)|*.txt";

                        openFileDialog.DefaultExt = ".txt";
                        if (openFileDialog.ShowDialog() == true)
                        {

                            string path = openFileDialog.FileName;
                            int j = 0;
                            // A line that is not an integer in the Int16 range, or more lines than
                            // LrefSignal holds, throws and lands in the catch. Entries written
                            // before the failure stay in LrefSignal, and entries past the last
                            // line keep their old values.
                            foreach (string line in System.IO.File.ReadAllLines(path))
                            {
                                lockIn.LrefSignal[j] = Convert.ToInt16(line);
                                j++;
                            }
                            lockIn.LshowRefSignal = true;
                            buttonLoadRef.Background = paint.getOnBrush();
                            buttonLoadRef.Content = "Remove Ref";
                        }
                        else
                        {
                            // Cancelling the dialog clears the toggle, so the next click tries to
                            // load again instead of removing.
                            refSignalIsLoaded = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        refSignalIsLoaded = false;
                        System.Windows.MessageBox.Show(exc.Message, Title);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the first numData reference entries with SignalGenerator.halfNumData.
        /// </summary>
        private void resetRefSignal()
        {
            for (int i = 0; i < SignalGenerator.numData; i++)
            {
                LrefSignal[i] = SignalGenerator.halfNumData;
            }
        }

        /// <summary>
        /// Only raises the flags; the next update tick sees scopeIsbeingcalibrated with calScope
        /// false and starts the calibration thread. The text boxes stay disabled until update sees
        /// index 30.
        /// </summary>
        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            if ((ArbitraryGenerator.arbgenIsbeingcalibrated == false) &&
                (Oscilloscope.scopeIsbeingcalibrated == false) &&
                 (!calibrationWindow.setUpIsForDemo)) //demo has no call to calibration routine
            {
                Oscilloscope.scopeIsbeingcalibrated = true;
                Oscilloscope.calScope = false;
                this.textBoxCenterFrequency.IsEnabled = false;
                this.TextBoxBandwidthFrequency.IsEnabled = false;
                this.textBoxNumberOfAverages.IsEnabled = false;
            }
        }

		private void optionButton_Click(object sender, RoutedEventArgs e)
		{
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Remove then Add, as with textBlockCal, so the menu is never added twice and is
                // drawn on top.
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

        /// <summary>
        /// Opens the manual with Process.Start; any failure to launch is swallowed.
        /// </summary>
        private void help_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    Process.Start("http://www.privelia.com/images/PriveLia/PDFs/Spectrum%20Analyzer%20Manual.pdf");
                }
                catch
                {

                }
            }
        }
		/// <summary>
		/// The first press, when not in frequency-measure mode, only turns that mode on and
		/// returns. The next press zooms to the band between the two mouse points. Points at
		/// 300,000 and 100,000 give a start of 100,000, a span of 200,000 and a center of 200,000
		/// before snapping.
		/// </summary>
		private void buttonZoomIn_Click(object sender, RoutedEventArgs e)
		{
			if (!LmeasureFreq)
			{
				LmeasureFreq = true;
				getSetUp();
				return;
			}

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                LbandwidthOrTiminghasChanged = true;
                if (lockInMouse.startPoint < lockInMouse.stopPoint)
                {
                    LstartFrequency = lockInMouse.startPoint;
                    LstopFrequency = lockInMouse.stopPoint;
                }
                else
                {
                    LstopFrequency = lockInMouse.startPoint;
                    LstartFrequency = lockInMouse.stopPoint;
                }
                
                int ss = (int)(LstopFrequency - LstartFrequency);
                centFreq = LstartFrequency + ss / 2;
                // The center is snapped first and copied into centFreq, because
                // getBandwidthFrequency caps the span at twice centFreq.
                centerFrequency = getCenterFrequency((int)(centFreq));
                centFreq = centerFrequency;
                Lspan = getBandwidthFrequency(ss);
                chNIndex = NIndex;
                // Copying NIndex into chNIndexMin means the resolution buttons cannot step below
                // the index this zoom chose.
                chNIndexMin = chNIndex;
                LmeasureFreq = false;
                getSetUp();
                getSetUp();
            }
		}

		/// <summary>
		/// Widens the band by half the span on each side. Whatever falls below 0 or above Nyquist
		/// is moved to the other side. Start 100,000, stop 300,000 and span 200,000 become 0 and
		/// 400,000. Start 50,000 becomes -50,000, so stop rises to 350,000 and then to 450,000.
		/// </summary>
		private void buttonZoomOut_Click(object sender, RoutedEventArgs e)
		{
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                LbandwidthOrTiminghasChanged = true;
                LstartFrequency = LstartFrequency - Lspan / 2;
                if (LstartFrequency < 0)
                {
                    LstopFrequency = LstopFrequency - LstartFrequency;
                    LstartFrequency = 0;
                }
                LstopFrequency = LstopFrequency + Lspan / 2;
                if (LstopFrequency > SignalGenerator.Nyquist)
                {
                    LstartFrequency = LstartFrequency - (LstopFrequency - SignalGenerator.Nyquist);
                    if (LstartFrequency < 0)
                    {
                        LstartFrequency = 0;
                    }
                    LstopFrequency = SignalGenerator.Nyquist;
                }
                int ss = (int)(LstopFrequency - LstartFrequency);
                centFreq = LstartFrequency + ss / 2;
                centerFrequency = getCenterFrequency((int)(centFreq));
                centFreq = centerFrequency;
                Lspan = getBandwidthFrequency(ss);
                chNIndex = NIndex;
                chNIndexMin = chNIndex;
                LmeasureFreq = false;
                getSetUp();
            }
		}

		/// <summary>
		/// Moves chNIndex up by one, bounded at NVals.Length - 1. The change flag is raised only
		/// when the index actually lands inside the array.
		/// </summary>
		private void buttonFFTResLess_Click(object sender, RoutedEventArgs e)
		{
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                chNIndex++;

                if (chNIndex < NVals.Length)
                {
                    LbandwidthOrTiminghasChanged = true;
                }

                if (chNIndex == NVals.Length)
                {
                    chNIndex--;
                }

                getSetUp();
            }
		}

        /// <summary>
        /// Moves chNIndex down by one, bounded below by the chNIndexMin set by the last zoom or
        /// entry. Reaching chNIndexMin exactly does not raise the change flag.
        /// </summary>
        private void buttonFFTResMore_Click(object sender, RoutedEventArgs e)
		{
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                chNIndex--;

                if (chNIndex > chNIndexMin)
                {
                    LbandwidthOrTiminghasChanged = true;
                }
                if (chNIndex < chNIndexMin)
                {
                    chNIndex = chNIndexMin;
                }
                getSetUp();
            }
		}

        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
		{
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                LmeasureFreq = !LmeasureFreq;
                getSetUp();
            }
		}

        private void textBoxCenterFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// centerFrequencyEnterIsPressed is true only while this call runs, and it is what lets the
        /// validation code show its message boxes.
        /// </summary>
        private void textBoxCenterFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                centerFrequencyEnterIsPressed = true;
                getTextBoxCenterFrequency();
                centerFrequencyEnterIsPressed = false;
            }
        }

        private void textBoxCenterFrequencyResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                centerFrequencyEnterIsPressed = true;
                getTextBoxCenterFrequencyResizedWindow();
                centerFrequencyEnterIsPressed = false;
            }
        }

        private void textBoxCenterFrequencyResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Validates a typed center after scaling it by centerFrequencyfactor. Input is rejected
        /// outside centerLowerLimit..centerUpperLimit and while Lhistory is on. An accepted center
        /// is snapped, and the span is reset to the widest span it allows, because
        /// bandwidthFrequency comes from getCenterFrequency.
        /// </summary>
        private void getTextBoxCenterFrequency()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {
                    double val = double.Parse(textBoxCenterFrequency.Text);

                    if (((val * centerFrequencyfactor) > centerUpperLimit) || ((val * centerFrequencyfactor) < centerLowerLimit) || (Lhistory == true))
                    {
                        if (centerFrequencyEnterIsPressed)
                        {
                            System.Windows.MessageBox.Show((textBoxCenterFrequency.Text) +
                                " is not valid.Center Frequency must be between " +
                                Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                            double vv = centerFrequency / centerFrequencyfactor;
                            textBoxCenterFrequency.Text = String.Format("{0:0.00}", vv);
                        }
                        // On rejection, the entered or restored text is still copied to the
                        // resized-window box so both boxes match.
                        LbandwidthOrTiminghasChanged = true;
                        textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                    }
                    else
                    {
                        centerFrequency = getCenterFrequency((val * centerFrequencyfactor));

                        centFreq = centerFrequency;
                        // bandwidthFrequency here is the value getCenterFrequency just set, so the
                        // span becomes 2*min(center, Nyquist-center), snapped.
                        Lspan = getBandwidthFrequency(bandwidthFrequency);
                        chNIndex = NIndex;
                        chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();

                    }
                }

                catch (Exception e)
                {
                    if (centerFrequencyEnterIsPressed)
                    {
                        System.Windows.MessageBox.Show((textBoxCenterFrequency.Text) +
                            " is not valid.The number must be  between " +
                            Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                        double vv = (double)centerFrequency / (double)centerFrequencyfactor;
                        textBoxCenterFrequency.Text = String.Format("{0:0.00}", vv);
                        textBoxCenterFrequencyResizedWindow.Text = textBoxCenterFrequency.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Same validation and snapping as getTextBoxCenterFrequency, reading from the
        /// resized-window box and copying into the main one.
        /// </summary>
        private void getTextBoxCenterFrequencyResizedWindow()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    double val = double.Parse(textBoxCenterFrequencyResizedWindow.Text);

                    if (((val * centerFrequencyfactor) > centerUpperLimit) || ((val * centerFrequencyfactor) < centerLowerLimit) || (Lhistory == true))
                    {
                        if (centerFrequencyEnterIsPressed)
                        {
                            System.Windows.MessageBox.Show((textBoxCenterFrequencyResizedWindow.Text) +
                                " is not valid.Center Frequency must be between " +
                                Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                            double vv = (double)centerFrequency / (double)centerFrequencyfactor;
                            textBoxCenterFrequencyResizedWindow.Text = String.Format("{0:0.00}", vv);
                        }
                        LbandwidthOrTiminghasChanged = true;
                        textBoxCenterFrequency.Text = textBoxCenterFrequencyResizedWindow.Text;
                    }
                    else
                    {
                        centerFrequency = getCenterFrequency((val * centerFrequencyfactor));

                        centFreq = centerFrequency;
                        Lspan = getBandwidthFrequency(bandwidthFrequency);
                        chNIndex = NIndex;
                        chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();
                    }
                }

                catch (Exception e)
                {
                    if (centerFrequencyEnterIsPressed)
                    {
                        System.Windows.MessageBox.Show((textBoxCenterFrequencyResizedWindow.Text) +
                        " is not valid.The number must be  between " +
                        Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                        double vv = (double)centerFrequency / (double)centerFrequencyfactor;
                        textBoxCenterFrequencyResizedWindow.Text = String.Format("{0:0.00}", vv);
                        textBoxCenterFrequency.Text = textBoxCenterFrequencyResizedWindow.Text;
                    }
                }
            }
        }

        private void TextBoxBandwidthFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Validates a typed span after scaling it by spanFrequencyFactor. The limits are
        /// bandwidthLowerLimit (one span step) below and, above, the widest span that stays inside
        /// 0..Nyquist around the current center.
        /// </summary>
        private void getTextBoxBandWidthFrequency()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                double spanUpperLimit1 = 2.0 * centerFrequency;
                // Above half Nyquist the ceiling is set by the distance to Nyquist. With Nyquist
                // 1,000,000 and a center of 700,000 the ceiling is 600,000.
                if (centerFrequency > SignalGenerator.Nyquist / 2.0)
                {
                    spanUpperLimit1 = 2.0 * (SignalGenerator.Nyquist - centerFrequency);//lims adjusted by 0.5
                }
                try
                {
                    double val = Double.Parse(TextBoxBandwidthFrequency.Text);


                    if (((val * spanFrequencyFactor) > spanUpperLimit1) || ((val * spanFrequencyFactor) < bandwidthLowerLimit) || (Lhistory == true))
                    {
                       
                        if (bandWidthFrequencyEnterIsPressed)
                        {
                            
                                System.Windows.MessageBox.Show((TextBoxBandwidthFrequency.Text) +
                                    " is not valid.The number must be between " +
                                    Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(spanUpperLimit1) + ".", Title);
                                TextBoxBandwidthFrequency.Text = System.String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        }
                        LbandwidthOrTiminghasChanged = true;
                        TextBoxBandwidthFrequencyResizedWindow.Text = TextBoxBandwidthFrequency.Text;
                    }
                    else
                    {
                        // centFreq must match centerFrequency before getBandwidthFrequency runs,
                        // because the span is capped at twice centFreq.
                        centFreq = centerFrequency;
                        Lspan = getBandwidthFrequency(val * spanFrequencyFactor);
                        chNIndex = NIndex;
                        chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();
                    }
                }

                catch (Exception e)
                {
                    if (bandWidthFrequencyEnterIsPressed)
                    {
                        System.Windows.MessageBox.Show((TextBoxBandwidthFrequency.Text) +
                                    " is not valid.The number must be between " +
                                    Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(spanUpperLimit1) + ".", Title);
                        TextBoxBandwidthFrequency.Text = System.String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        TextBoxBandwidthFrequencyResizedWindow.Text = TextBoxBandwidthFrequency.Text;
                    }
                }
            }
        }

        /// <summary>
        /// bandWidthFrequencyEnterIsPressed is true only during this call, so the span validation
        /// shows its messages only for an Enter key press.
        /// </summary>
        private void TextBoxBandwidthFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                bandWidthFrequencyEnterIsPressed = true;
                getTextBoxBandWidthFrequency();
                bandWidthFrequencyEnterIsPressed = false;
            }
        }

        private void TextBoxBandwidthFrequencyResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                bandWidthFrequencyEnterIsPressed = true;
                getTextBoxBandWidthFrequencyResizedWindow();
                bandWidthFrequencyEnterIsPressed = false;
            }
        }


        /// <summary>
        /// Resized-window twin of getTextBoxBandWidthFrequency, with the two boxes' roles swapped.
        /// </summary>
        private void getTextBoxBandWidthFrequencyResizedWindow()
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                double spanUpperLimit1 = 2.0 * centerFrequency;
                if (centerFrequency > SignalGenerator.Nyquist / 2.0)
                {
                    spanUpperLimit1 = 2.0 * (SignalGenerator.Nyquist - centerFrequency);//lims adjusted by 0.5
                }
                try
                {
                    double val = Double.Parse(TextBoxBandwidthFrequencyResizedWindow.Text);


                    if (((val * spanFrequencyFactor) > spanUpperLimit1) || ((val * spanFrequencyFactor) < bandwidthLowerLimit) || (Lhistory == true))
                    {
                        if (bandWidthFrequencyEnterIsPressed)
                        {                    
                            System.Windows.MessageBox.Show((TextBoxBandwidthFrequencyResizedWindow.Text) +
                                " is not valid.The number must be between " +
                                Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(spanUpperLimit1) + ".", Title);
                            TextBoxBandwidthFrequencyResizedWindow.Text = System.String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        }
                        LbandwidthOrTiminghasChanged = true;
                        TextBoxBandwidthFrequency.Text = TextBoxBandwidthFrequencyResizedWindow.Text;
                    }
                    else
                    {
                        centFreq = centerFrequency;
                        Lspan = getBandwidthFrequency(val * spanFrequencyFactor);
                        chNIndex = NIndex;
                        chNIndexMin = chNIndex;
                        LmeasureFreq = false;
                        getSetUp();
                    }
                }

                catch (Exception e)
                {
                    if (bandWidthFrequencyEnterIsPressed)
                    {

                        System.Windows.MessageBox.Show((TextBoxBandwidthFrequencyResizedWindow.Text) +
                            " is not valid.The number must be between " +
                            Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(spanUpperLimit1) + ".", Title);
                        TextBoxBandwidthFrequencyResizedWindow.Text = System.String.Format("{0:0.00}", Lspan / spanFrequencyFactor);
                        TextBoxBandwidthFrequency.Text = TextBoxBandwidthFrequencyResizedWindow.Text;
                    }
                }
            }
        }
        
        private void TextBoxBandwidthFrequencyResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {

        }


        /// <summary>
        /// Setting the text raises textBoxNumberOfAverages_TextChanged at once, so
        /// getnumberOfAverages runs before the mode flags below change. The three mode buttons each
        /// leave exactly one of sampling, averaging and peak hold on, with history off.
        /// </summary>
        private void buttonRegularSampling_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                this.textBoxNumberOfAverages.Text = "1";
                Lsampling = true;
                Laverage = false;
                Lhistory = false;
                LpeakHold = false;
                getSetUp();

            }
        }

        /// <summary>
        /// Switches to averaging with 10 averages; the text change calls getnumberOfAverages before
        /// LnumberOfAverages and the mode flags are updated.
        /// </summary>
        private void buttonChangeTheNumberOfDisplayAverages_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                this.textBoxNumberOfAverages.Text = System.Convert.ToString(10);
                lockIn.LnumberOfAverages = 10;//this value forces the native number to be 1 (if 0 or 1 selected earler) in getnumberOfAverages method
                Lsampling = false;
                Lhistory = false;
                LpeakHold = false;
                Laverage = true;
                getSetUp();
            }
        }

        /// <summary>
        /// Switches to peak hold without changing the averages box, so no TextChanged fires here.
        /// </summary>
        private void buttonPeakHold_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Lch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true; //calls spectrum analyzer to rewrite the Ch1 scope side
                lockIn.LnumberOfAverages = 10;//this value forces the native number to be 1 (if 0 or 1 selected earler) in getnumberOfAverages method
                Lsampling = false;
                Lhistory = false;
                LpeakHold = true;
                Laverage = false;
                getSetUp();
            }
        }

        /// <summary>
        /// Runs on every edit, including the assignments made by the mode buttons, so the average
        /// count is re-derived whenever the box changes.
        /// </summary>
        private void textBoxNumberOfAverages_TextChanged(object sender, TextChangedEventArgs e)
        {
            getnumberOfAverages();
        }
    }
}
