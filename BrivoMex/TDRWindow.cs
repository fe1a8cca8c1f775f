/*
 * Runs the main window of an instrument that shows oscilloscope traces and can run TDR,
 * capacitance, loss and frequency-response measurements on a cable. Settings are shared through
 * static fields on Oscilloscope and other classes. Control handlers change those fields and then
 * call getSetUp. getSetUp repaints the buttons, works out the time per division, and sends gain
 * and sampling changes to the hardware only when a setting differs from the snapshot it saved on
 * its previous run. update is called repeatedly and drives calibration progress, the clock label,
 * the periodic measurements and the live colour preview. Many handlers do nothing while the scope
 * or the arbitrary generator is being calibrated.
 */
#pragma warning disable 1591

using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrivoMex
{
    /// <summary>
    /// TDRWindow
    /// </summary>
    public partial class TDRWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {

        /// <summary>
        /// Brings the UI and the oscilloscope settings in line with the current flags and indexes.
        /// Hardware calls are made only for values that changed since the last run, because the
        /// current values are compared with the previous* fields that this method stores at its
        /// end. It is safe to call after any single setting change.
        /// </summary>
        public void getSetUp()
        {

            // When the window is not in its normalized layout, the ch1 volt labels and the time
            // labels are refilled before the label panels are placed back on the grid.
            if (!Oscilloscope.windowIsNormalized)
            {
                fillCh1VoltLabels();
                fillTheTimeLabels();
                // Removing a child that is absent does nothing, so repeated removes are harmless.
                // Each panel is added back, at the end of the children.
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
                mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            }

            // Automatic mode turns off the time and ch2 voltage measurements, and manual mode
            // turns them back on. Each button exists in a normal and a resized-window layout, and
            // both copies are painted so the two layouts match.
            if (automatic)
            {
                Oscilloscope.measureTime = false;
                Oscilloscope.meausreVoltCh2 = false;
                this.buttonAuto.Background = paint.getOnBrush();
                this.buttonAutoResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                Oscilloscope.measureTime = true;
                Oscilloscope.meausreVoltCh2 = true;
                this.buttonAuto.Background = paint.getOffBrush();
                this.buttonAutoResizedWindow.Background = paint.getOffBrush();
            }

            // Each mode flag is mirrored onto its pair of buttons: the on brush when the flag is
            // set, the off brush when it is not.
            if (analyzeFreq)
            {
                buttonGetFreqLoss.Background = paint.getOnBrush();
                buttonGetFreqLossResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                buttonGetFreqLoss.Background = paint.getOffBrush();
                buttonGetFreqLossResizedWindow.Background = paint.getOffBrush();
            }


            if (bode)
            {
                buttonFra.Background = paint.getOnBrush();
                buttonFraResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                buttonFra.Background = paint.getOffBrush();
                buttonFraResizedWindow.Background = paint.getOffBrush();
            }


            if (analyzeTDR)
            {
                buttonGetTDRData.Background = paint.getOnBrush();
                buttonGetTDRDataResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                buttonGetTDRData.Background = paint.getOffBrush();
                buttonGetTDRDataResizedWindow.Background = paint.getOffBrush();
            }

            if (measureCap)
            {
                buttonMeausreCapacitance.Background = paint.getOnBrush();
                buttonMeausreCapacitanceResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                buttonMeausreCapacitance.Background = paint.getOffBrush();
                buttonMeausreCapacitanceResizedWindow.Background = paint.getOffBrush();
            }


            // The box is enabled first, so leaving sampling mode re-enables it without any other
            // code having to do so.
            textBoxNumberOfAverages.IsEnabled = true;

            if (Oscilloscope.sampling)  // for "Sample" normal mode sampling, number of averages must be 1
            {
                textBoxNumberOfAverages.IsEnabled = false;
                this.textBoxNumberOfAverages.Text = "1";
            }
            else textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);


            // The oscilloscope receives numberOfSamples even in sampling mode, where the box only
            // shows 1.
            Oscilloscope.numberOfAverages = numberOfSamples;



            timeLess.Background = paint.getBrush();
            timeMore.Background = paint.getBrush();
            timeLessResizedWindow.Background = paint.getBrush();
            timeMoreResizedWindow.Background = paint.getBrush();


            time_label.Background = Brushes.Black;
            time_label.Foreground = Brushes.Lime;


            // The index range picks the unit. Above 20 is milliseconds, 12 to 20 is microseconds,
            // 3 to 11 is nanoseconds, and 0 to 2 is picoseconds. The number shown comes straight
            // from timeDivVals.
            string suffix;
            if (Oscilloscope.timeDivIndex > 20) suffix = "mS/DIV";
            else if (Oscilloscope.timeDivIndex > 11) suffix = "uS/DIV";
            else if (Oscilloscope.timeDivIndex > 2) suffix = "nS/DIV";
            else suffix = "pS/DIV";

            time_label.Content = Convert.ToString(timeDivVals[Oscilloscope.timeDivIndex]) + suffix;
            time_labelResizedWindow.Content = Convert.ToString(timeDivVals[Oscilloscope.timeDivIndex]) + suffix;

            // Converts the table value to nanoseconds using the same index ranges as the suffix.
            // For example, if timeDivVals[13] were 5, the label would read 5uS/DIV and timeDiv
            // would be 5 × 1000 = 5000.
            if (Oscilloscope.timeDivIndex > 20) Oscilloscope.timeDiv = (1000000 * timeDivVals[Oscilloscope.timeDivIndex]);
            else if (Oscilloscope.timeDivIndex > 11) Oscilloscope.timeDiv = (1000 * timeDivVals[Oscilloscope.timeDivIndex]);
            else if (Oscilloscope.timeDivIndex > 2) Oscilloscope.timeDiv = timeDivVals[Oscilloscope.timeDivIndex];
            else Oscilloscope.timeDiv = 0.001 * timeDivVals[Oscilloscope.timeDivIndex];


            // getScaling runs on every call. The sampling rate is recomputed, and the trigger
            // position reset is requested, only when the time index differs from the one stored
            // last time.
            Oscilloscope.getScaling();
            if (Oscilloscope.timeDivIndex != Oscilloscope.previousTimeDivIndex)
            {
                Oscilloscope.getsamplingRate();
                Oscilloscope.triggerMousePositionReset = true;

            }

            // Switching ch1 on or off, or changing its volts per division, loads new gain data for
            // ch1 and resets its vertical offset and its mouse-drag position.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch1On != previousCh1On)
            {
                Oscilloscope.getCh1USBdataForTheGainSettings();
                Oscilloscope.ch1PositionAdustValue = 0;
                Oscilloscope.ch1MousePositionReset = true;
            }

            if (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex || Oscilloscope.ch2On != previousCh2On)
            {
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.ch2PositionAdustValue = 0;
                Oscilloscope.ch2MousePositionReset = true;
            }


            // A single changeGainsAndCalibrate call covers a change on either channel, so changing
            // both channels together does not run it twice.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex || Oscilloscope.ch1On != previousCh1On || Oscilloscope.ch2On != previousCh2On)
            {
                Oscilloscope.scopeRangeHasBeenChanged = true;
                Oscilloscope.changeGainsAndCalibrate();
            }


            // The snapshot has to be taken after all the comparisons above. Taken earlier, every
            // comparison would see equal values and no hardware update would ever happen.
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex;
            previousCh1On = Oscilloscope.ch1On;
            previousCh2On = Oscilloscope.ch2On;

            // The trigger settings are copied into their previous* fields here without being
            // compared in this method.
            Oscilloscope.previousRisingTrig = Oscilloscope.risingTrig;
            Oscilloscope.previousForNormalTrigger = Oscilloscope.forNormalTrigger;
            Oscilloscope.previousEnableLOwFrequencyCondition = Oscilloscope.enableLowFrequencyTriggerCondition;
            Oscilloscope.previousDontUseExternalTrigger = Oscilloscope.donotUseExternalTrigger;


        } //end of getSetUp


        /// <summary>
        /// Moves one step down in the time-division table. The change flags are raised whenever the
        /// index is above 0, before the channel and calibration checks, so they are set even when
        /// the step below is skipped.
        /// </summary>
        private void timeLess_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (Oscilloscope.timeDivIndex > 0)
            {
                Oscilloscope.triggerOrTiminghasChanged = true;
                SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
            }

            if (Oscilloscope.ch1On || Oscilloscope.ch2On) //don't change anything if no channel is on. 
            {

                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    OscilloscopeMouse.zoomSectionIsSelected = false;
                    Oscilloscope.timeDivIndex--;
                    // The lowest reachable index is 5. For example, pressing at index 5 decrements
                    // to 4, which is then set back to 5.
                    if (Oscilloscope.timeDivIndex < 5) Oscilloscope.timeDivIndex = 5;
                    automatic = false;
                    // getTiming is called only when trigIndex is 0. The step also clears any zoom
                    // selection and leaves automatic mode.
                    if (Oscilloscope.trigIndex == 0) getTiming();
                    getSetUp();
                }
            }

        }//end of timeLess_Click


        /// <summary>
        /// Moves one step up in the time-division table. The change flags are raised only while the
        /// index is below Length - 8.
        /// </summary>
        private void timeMore_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (Oscilloscope.timeDivIndex < timeDivVals.Length - 8)
            {
                Oscilloscope.triggerOrTiminghasChanged = true;
                SpectrumAnalyzer.bandwidthOrTiminghasChanged = true;
            }


            if (Oscilloscope.ch1On || Oscilloscope.ch2On) //don't change anything if no channel is on. 
            {

                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    OscilloscopeMouse.zoomSectionIsSelected = false;
                    Oscilloscope.timeDivIndex++;
                    automatic = false;
                    if (Oscilloscope.trigIndex == 0) getTiming();


                    // The highest reachable index is Length - 6. For example, with 30 entries,
                    // pressing at index 24 moves to 25, which equals Length - 5, so the index
                    // steps back to 24.
                    if (Oscilloscope.timeDivIndex == timeDivVals.Length - 5) Oscilloscope.timeDivIndex--;
                    getSetUp();
                }

            }


        }//end of timeMore_Click

        /// <summary>
        /// Resets the instrument, but only when neither the scope nor the arbitrary generator is
        /// calibrating.
        /// </summary>
        private void buttonReset_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                reset();
            }

        }//end of buttonReset_Click



        /// <summary>
        /// Restores the default colours: yellow for ch1, sky blue for ch2, a black screen and a
        /// silver grid. The screen brush is recreated and reassigned to the border so the change
        /// shows immediately.
        /// </summary>
        private void resetColors()
        {
            Oscilloscope.ch1C = Colors.Yellow;
            Oscilloscope.ch2C = Colors.SkyBlue;
            screenBrush = new SolidColorBrush(Colors.Black);
            borderScreen.Background = screenBrush;
            GColor = Colors.Silver;
        }

        /// <summary>
        /// Saves a picture of the whole window as an image file, in a subfolder of the user's
        /// documents folder by default.
        /// </summary>
        private void save_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {

                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "TDRPlot"; // Default file name
                    dlg.DefaultExt = ".bmp"; // Default file extension
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png"; // Filter files by extension

                    // Show save file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {

                        // The window size is truncated to whole pixels. At 96 DPI, one pixel
                        // matches one device-independent unit, so the bitmap has the window's own
                        // size.
                        int height = (int)ActualHeight;
                        int width = (int)ActualWidth;

                        RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);

                        rtb.Render(this as Visual);
                        string fileName = dlg.FileName;
                        string extension = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                        BitmapEncoder pngEncoder = null;

                        // The encoder is chosen from the lower-cased file extension, whatever the
                        // variable's name says. Any extension other than the four listed returns
                        // without writing a file.
                        if (extension == ".bmp")
                            pngEncoder = new BmpBitmapEncoder();

                        else if (extension == ".gif")
                            pngEncoder = new GifBitmapEncoder();

                        else if (extension == ".png")
                            pngEncoder = new PngBitmapEncoder();

                        else if (extension == ".jpg")
                            pngEncoder = new JpegBitmapEncoder();

                        else
                            return;

                        pngEncoder.Frames.Add(BitmapFrame.Create(rtb));

                        // File.Create creates the file or overwrites an existing one. The using
                        // block closes the stream after the encoder writes to it.
                        using (System.IO.Stream fs = System.IO.File.Create(fileName))
                        {
                            pngEncoder.Save(fs);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any failure, whether in the dialog, the rendering or the file write, is
                    // shown as a message box titled with the window title.
                    System.Windows.MessageBox.Show(ex.Message, Title);
                }
            }
        }


        /// <summary>
        /// Lets the user pick a saved image and opens it with the program the shell associates with
        /// its file type.
        /// </summary>
        private void Open_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "ScopePlot"; // Default file name
                    dlg.DefaultExt = ".bmp"; // Default file extension
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png"; // Filter files by extension

                    // Show open file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {
                        // Open document
                        string fileName = dlg.FileName;
                        // Process.Start with a file path hands the file to the shell, so no viewer
                        // is built into this window.
                        System.Diagnostics.Process.Start(fileName);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Prints a snapshot of the window after the user confirms the print dialog.
        /// </summary>
        protected void print_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {
                    System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();

                    if (pd.ShowDialog() == true)
                    {




                        System.Printing.PrintCapabilities capabilities = pd.PrintQueue.GetPrintCapabilities(pd.PrintTicket);
                        double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth,
                        capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                        // The target area is the full imageable width of the page, and its height
                        // is 56/99 of the imageable height. The window image is stretched to fill
                        // that rectangle.
                        Size sz = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56.0 / 99.0);

                        // The window is rendered to a bitmap at its own size and then drawn into a
                        // DrawingVisual. That visual, not the window itself, is what gets printed.
                        RenderTargetBitmap bmp = new RenderTargetBitmap(
                           (int)this.ActualWidth, (int)this.ActualHeight,
                          96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                        bmp.Render(this as Visual);

                        DrawingVisual drawvis = new DrawingVisual();

                        DrawingContext dc = drawvis.RenderOpen();
                        dc.DrawImage(bmp, new Rect(sz));
                        dc.Close();
                        pd.PrintVisual(drawvis, "ScopePlot ");
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Opens the online PDF manual through the shell's default handler. Any failure is
        /// swallowed, so a missing browser or network produces no message.
        /// </summary>
        private void Help_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Help document in Pdf format
                try
                {
                    System.Diagnostics.Process.Start("http://www.manuals.example/PDFs/TDR%20Cable%20Analyzer%20Manual.pdf");
                }
                catch { }//no exception handling is activated because this part of the code is initated after the package is sent to client
            }
        }


        /// <summary>
        /// Sends the AC/DC coupling of each channel to the USB device. Index 0 passes false, index
        /// 1 sends nothing, and any other index passes true. Each register write is followed by
        /// setDCGains so it takes effect.
        /// </summary>
        private void changeACDCSetting()
        {

            if (Oscilloscope.acDcIndexCh1 == 0)
            {
                USBDevice.getDCGainregister(4, false);  //true, dc, false, ac, so use opposit of what you think for register
                USBDevice.setDCGains();
            }
            else if (Oscilloscope.acDcIndexCh1 != 1)
            {
                USBDevice.getDCGainregister(4, true);
                USBDevice.setDCGains();
            }


            if (Oscilloscope.acDcIndexCh2 == 0)
            {
                USBDevice.getDCGainregister(5, false);  //true, dc, false, ac, so use opposit of what you think for register
                USBDevice.setDCGains();
            }
            else if (Oscilloscope.acDcIndexCh2 != 1)
            {
                USBDevice.getDCGainregister(5, true);
                USBDevice.setDCGains();
            }

        }//end of changeACDCSetting


        /// <summary>
        /// Toggles the reference overlay. Turning it off hides the reference and resets the button.
        /// Turning it on loads a reference file and shows it. If the dialog is cancelled, the flag
        /// stays set with nothing shown, so the next click turns it off again.
        /// </summary>
        private void buttonRefSignal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                refSignalIsLoaded = !refSignalIsLoaded;

                if (!refSignalIsLoaded)
                {
                    buttonRefSignal.Background = paint.getUtilityBrush();
                    buttonRefSignal.Content = "Recall Ref";
                }



                if (!refSignalIsLoaded) Oscilloscope.showRefSignal = false;
                if (refSignalIsLoaded)
                {

                    try
                    {

                        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                        dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                        dlg.Filter = "(*.txt)|*.txt";
                        dlg.DefaultExt = ".txt"; // Default file extension

                        // Show open file dialog box
                        Nullable<bool> result = dlg.ShowDialog();

                        if (result == true)
                        {

                            int arraySize = 3; // this is for mode type, and ch1 and ch2 time div type; so first array index is mode type; the second and third are the timdiv indexes for ch1 and ch2
                            string filePath = dlg.FileName;

                            string[] sLine = new string[2 * SignalGenerator.numData + arraySize];

                            int i = 0;
                            // A file with more lines than the array holds throws an index
                            // exception. A malformed value fails in the Convert calls below. Both
                            // are reported by the catch.
                            foreach (string line in System.IO.File.ReadAllLines(filePath))
                            {
                                sLine[i] = line;
                                i++;

                            }

                            // The saved channel states are kept so the display can tell which
                            // channels the reference came from. The time division is read into a
                            // local variable.
                            Oscilloscope.wasCh1OnWhenRefWasSaved = Convert.ToBoolean(sLine[0]);
                            Oscilloscope.wasCh2OnWhenRefWasSaved = Convert.ToBoolean(sLine[1]);
                            double refTimeDivision = Convert.ToDouble(sLine[2]);

                            for (int j = 0; j < SignalGenerator.numData; j++)
                            {

                                int k = arraySize + j;
                                // Each sample is parsed as a 16-bit integer. The ch2 sample for
                                // position j sits exactly numData lines after the ch1 sample.
                                Oscilloscope.Ch1RefSignalToBeShown[j] = Convert.ToInt16(sLine[k]);
                                Oscilloscope.Ch2RefSignalToBeShown[j] = Convert.ToInt16(sLine[k + SignalGenerator.numData]);
                            }

                            Oscilloscope.showRefSignal = true;
                            buttonRefSignal.Background = paint.getOnBrush();
                            buttonRefSignal.Content = "Remove Ref";
                        }

                    }//end of try


                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, Title);
                    }

                }//if refSignalIsLoaded is true     

            }//end of if calibration and arbgen...


        }//end of buttonRefSignal_Click


        /// <summary>
        /// Writes the current reference traces to a text file in the layout that
        /// buttonRefSignal_Click reads back: two channel-on flags, the time per division, then
        /// numData ch1 lines and numData ch2 lines.
        /// </summary>
        private void buttonSaveRefSignal_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                try
                {

                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";

                    dlg.FileName = "TDRRefSignal.txt";
                    dlg.DefaultExt = ".txt"; // Default file extension

                    // Show save file dialog box
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {



                        int arraySize = 3;
                        string[] saveArray = new string[2 * SignalGenerator.numData + arraySize];

                        saveArray[0] = Convert.ToString(Oscilloscope.ch1On);
                        saveArray[1] = Convert.ToString(Oscilloscope.ch2On);
                        // timeDiv is stored in nanoseconds, as getSetUp computes it.
                        saveArray[2] = Convert.ToString(Oscilloscope.timeDiv);

                        string fileName = dlg.FileName;


                        if (Oscilloscope.ch1On && Oscilloscope.ch2On)
                        {
                            for (int j = 0; j < SignalGenerator.numData; j++)
                            {
                                int k = arraySize + j;
                                saveArray[k] = Convert.ToString(bitmapPlotter.ch1SignalRef[j]);
                                saveArray[k + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch2SignalRef[j]);
                            }
                        }
                        else
                        {
                            // With only one channel on, its trace is written into both halves, so
                            // the file always has the full two-channel layout when loaded.
                            if (Oscilloscope.ch1On)
                            {
                                for (int j = 0; j < SignalGenerator.numData; j++)
                                {
                                    int k = arraySize + j;
                                    saveArray[k] = Convert.ToString(bitmapPlotter.ch1SignalRef[j]);
                                    saveArray[k + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch1SignalRef[j]); //save same data for both in case of auto, normal, etc.

                                }
                            }
                            if (Oscilloscope.ch2On)
                            {

                                for (int j = 0; j < SignalGenerator.numData; j++)
                                {
                                    int k = arraySize + j;
                                    saveArray[k] = Convert.ToString(bitmapPlotter.ch2SignalRef[j]);
                                    saveArray[k + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch2SignalRef[j]); //save same data for both in case of auto, normal, etc.

                                }

                            }
                        }

                        // Each array element becomes one line of the file, and an existing file is
                        // overwritten.
                        System.IO.File.WriteAllLines(fileName, saveArray);

                    }

                }//end of try


                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, Title);
                }

            }//end of if

        }//end of buttonSaveRefSignal_Click


        /// <summary>
        /// Only raises the calibration flag and locks the averages box. The calibration itself is
        /// started by the next update call. This is blocked while either instrument is calibrating
        /// and in the demo setup.
        /// </summary>
        private void buttonCalibrate_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {
                Oscilloscope.scopeIsbeingcalibrated = true;
                textBoxNumberOfAverages.IsEnabled = false;

            }

        }//end of buttonCalibrate_Click




        /// <summary>
        /// Runs on the worker thread that update starts, so calibrateScope runs off the UI thread
        /// while update reports its progress.
        /// </summary>
        private void doCalibration()
        {

            calibrate.calibrateScope();

        }//end of doCalibration


        /// <summary>
        /// Does the window's recurring work: refreshing labels, stepping calibration progress,
        /// running the loss and periodic measurements, and applying colour-picker choices.
        /// </summary>
        private void update(Object sender, System.EventArgs e)
        {

            // A grid-size change or a channel-position drag means the volt labels no longer match
            // the traces, so they are refilled. Only the grid-size flag is cleared here.
            if (OscilloscopeMouse.mouseGridSizeIsChanged)
            {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
                OscilloscopeMouse.mouseGridSizeIsChanged = false;
            }

            if (OscilloscopeMouse.ch1PositionMouseDrag) { fillCh1VoltLabels(); }
            if (OscilloscopeMouse.ch2PositionMouseDrag) { fillCh2VoltLabels(); }

            // The date is left-aligned and padded to 155 characters. The label is reassigned only
            // when the text changes, which happens once a minute given the format.
            String t = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));

            if (previousTime != t)
            {
                labelTime.Content = t;
                previousTime = t;
            }





            // While calibration is flagged, each call shows the comment for every step that
            // calibrate.calibrationIndex has reached, and step 30 ends the run.
            if (Oscilloscope.scopeIsbeingcalibrated)
            {

                Thread thread = new Thread(new ThreadStart(doCalibration));

                // The once latch makes the first call bring the message block to the front, start
                // the worker thread, zero the index and mark the signal generator as calibrating.
                // Later calls skip this.
                if (!once)
                {
                    once = true;
                    mainGrid.Children.Remove(textBlockCal);
                    mainGrid.Children.Add(textBlockCal);
                    thread.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";
                    SignalGenerator.calibrationIsBeingDone = true;

                    // The 31 flags cover indexes 0 to 30, the last index being the one that ends
                    // calibration.
                    for (int n = 0; n < 31; n++) commentIsAlreadyWritten[n] = false;
                }


                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {

                    // If the index jumped by more than one since the last call, the comments for
                    // the skipped steps are appended first. For example, with previous 4 and
                    // current 7, the comments for 5 and 6 are added, then the one for 7.
                    if (calibrate.calibrationIndex - previousIndex > 1)
                    {
                        for (int j = previousIndex + 1; j < calibrate.calibrationIndex; j++)
                        {
                            textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[j];
                            commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        }
                    }
                    textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[calibrate.calibrationIndex];

                    commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                    previousIndex = calibrate.calibrationIndex;


                }


                // Reaching index 30 clears the text, releases the latch and flags, unlocks the
                // averages box and resets the instrument, leaving it ready for the next
                // calibration.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = "";
                    once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    textBoxNumberOfAverages.IsEnabled = true;
                    calibrate.calibrationIndex = 0;
                    thread.Abort();
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();

                }

            }//end of if scopeIsbeingcalibrated


            // Loss analysis first measures the cable resistance. After that, each call measures
            // loss. The DDS is reprogrammed only when the signal number changes, using 0 for the
            // start frequency and 1 to 6 for 2, 3, 6, 12, 24 and 50 MHz. Any other number sends 1
            // Hz.
            if (analyzeFreq)
            {
                if (!resistanceHasBeenMeasured)
                {
                    measureResistanceOfTheCable();
                }
                else
                {
                    if (signalForLossNumber != previousSignalForLossNumber)
                    {
                        double frequency = 1;

                        if (signalForLossNumber == 0) frequency = startFrequencyForLossMeasurement;
                        if (signalForLossNumber == 1) frequency = 2000000;
                        if (signalForLossNumber == 2) frequency = 3000000;
                        if (signalForLossNumber == 3) frequency = 6000000;
                        if (signalForLossNumber == 4) frequency = 12000000;
                        if (signalForLossNumber == 5) frequency = 24000000;
                        if (signalForLossNumber == 6) frequency = 50000000;
                        updateTheDDSFrequency(frequency);
                        previousSignalForLossNumber = signalForLossNumber;
                        signalFrequency = frequency;
                    }
                    measureTheLoss();
                }
            }


            // The counter cycles from 0 to numberOfDataPointsTobeAveraged - 1, so the measurements
            // run once every N calls. For example, with N = 10 they run when the counter reaches
            // 9. N must not be zero, since it is the modulus.
            counter++;
            counter = counter % numberOfDataPointsTobeAveraged;

            if (!SignalGenerator.calibrationIsBeingDone && counter == numberOfDataPointsTobeAveraged - 1)
            {
                if (analyzeTDR) getTDRInfo();
                if (measureCap) measureTheCap();
                if (analyzeFreq) measureTheLoss();
            }

            // While a colour is being picked, each call copies the picker's colour into every
            // target whose done flag is still false, which previews the colour live. When picking
            // ends, the picker is removed and all targets are marked done.
            if (!ColorPicker.coloringIsDone)
            {
                if (!ch1ColorIsDone) Oscilloscope.ch1C = c.SelectedColor;
                if (!ch2ColorIsDone) Oscilloscope.ch2C = c.SelectedColor;
                if (!screenColorIsDone)
                {
                    screenBrush = new SolidColorBrush(c.SelectedColor);
                    borderScreen.Background = screenBrush;
                }
                if (!gridColorIsDone) { GColor = c.SelectedColor; getGridLines(); }
            }
            else
            {
                mainGrid.Children.Remove(c);
                screenColorIsDone = true;
                gridColorIsDone = true;
                ch1ColorIsDone = true;
                ch2ColorIsDone = true;
            }

        }//end of update

        /// <summary>
        /// Text edits are checked as they are typed. A value that is invalid or out of range leaves
        /// numberOfSamples unchanged without a message.
        /// </summary>
        private void textBoxNumberOfAverages_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            getNumberOfAverages();
        }//end of textBoxNumberOfAverages_TextChanged


        /// <summary>
        /// Accepts 1 to maxNumberOfAveraging and applies it through getSetUp. Empty or non-numeric
        /// text, or a number outside the 16-bit range, throws in ToInt16 and lands in the catch. A
        /// message and a reset to the last good value happen only when Return was pressed.
        /// </summary>
        private void getNumberOfAverages()
        {

            int min = 1;
            int max = Oscilloscope.maxNumberOfAveraging;

            String s = "For the number of averages \"" + textBoxNumberOfAverages.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) +
                        "and " + Convert.ToString(Convert.ToString(max) + " A blank space represents infinity for the history mode.");


            try
            {
                int val = Convert.ToInt16(textBoxNumberOfAverages.Text);
                if (val <= max && val >= min)
                {
                    textBoxNumberOfAverages.Foreground = Brushes.Black;
                    numberOfSamples = val;
                    getSetUp();

                }
                else
                {
                    if (numberOfAveragesIsPressed)
                    {
                        MessageBox.Show(s, Title);
                        textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                    }

                }
            }
            catch
            {
                if (numberOfAveragesIsPressed)
                {
                    MessageBox.Show(s, Title);
                    textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                }
            }


        }//end of getNumberOfAverages


        /// <summary>
        /// The flag is set only around this call, so the invalid-entry message appears on Return
        /// and never while the user is typing.
        /// </summary>
        private void textBoxNumberOfAverages_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                numberOfAveragesIsPressed = true;
                getNumberOfAverages();
                numberOfAveragesIsPressed = false;
            }
        }//end of textBoxNumberOfAverages_KeyDown


        /// <summary>
        /// Shows the options menu on top of the grid. Removing it first prevents a second copy from
        /// being added.
        /// </summary>
        private void buttonOptions_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                mainGrid.Children.Remove(menuOptions);
                mainGrid.Children.Add(menuOptions);
            }
        }



        /// <summary>
        /// The menu closes as soon as the mouse leaves it.
        /// </summary>
        private void menuOptions_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions);
        }//end of menuOptions_MouseLeave


        private void exit_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            mainGrid.Children.Remove(menuOptions);
            mainGrid.Children.Remove(c);
        }//end of exit_Click


        /// <summary>
        /// Each colour menu item clears the picking-done flag and its own target's flag, so update
        /// sends the picker's colour to that target only. It then shows the picker on top and
        /// closes the menu.
        /// </summary>
        private void screenColor_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);

            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }//end of screenColor_Click

        private void gridColor_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }//end of gridColor_Click

        private void ch1Color_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch1ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }//end of ch1Color_Click


        private void ch2Color_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            ColorPicker.coloringIsDone = false;
            ch2ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            mainGrid.Children.Remove(menuOptions);
        }//end of ch2Color_Click


        /// <summary>
        /// Toggles which channel is drawn in front, updates the menu text, and reruns getSetUp
        /// before closing the menu.
        /// </summary>
        private void chOnTop_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            Oscilloscope.ch1Order = !Oscilloscope.ch1Order;

            if (Oscilloscope.ch1Order) chOnTop.Header = "Ch1 On Front";
            else chOnTop.Header = "Ch2 On front";

            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }//end of chOnTop_Click

        /// <summary>
        /// Toggles the fine grid, redraws the grid lines and closes the menu.
        /// </summary>
        private void fineGrid_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            fineGridIsOn = !fineGridIsOn;

            if (fineGridIsOn) fineGrid.Header = "Remove Fine Grid";
            else fineGrid.Header = "Add Fine Grid";
            getGridLines();
            mainGrid.Children.Remove(menuOptions);
        }//end of fineGrid_Click


        /// <summary>
        /// Toggles TDR analysis and turns the capacitance, loss and frequency-response modes off,
        /// since only one runs at a time. Any open frequency-response plot is closed. automatic is
        /// set before getSetUp so the buttons and measurement flags are repainted for automatic
        /// mode.
        /// </summary>
        private void buttonGetTDRData_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (bodePlot != null) bodePlot.Close();

            automatic = true;
            analyzeTDR = !analyzeTDR;
            measureCap = false;
            analyzeFreq = false;
            bode = false;

            if (analyzeTDR)
            {
                // When turning on, the instrument is reset before TDR preparation, and the screen
                // is cleared after it, so TDR starts from a fresh state.
                reset();
                analyzeTDR = true; //used for channel coloring in the plotter
                prepareForTDR();
                clear();
            }

            getSetUp();

        }//end of buttonGetTDRData_Click


    }//end of class TDRWindow
}//end of namespace

#pragma warning restore 1591
