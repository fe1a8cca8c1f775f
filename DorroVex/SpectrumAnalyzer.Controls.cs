/*
 * Handles the spectrum analyzer window's controls: recalling a saved reference trace, the options
 * menu, zoom and FFT resolution, typed center frequency and span, sampling modes, display colours
 * and units, and timed saving of spectra to files. Many handlers change shared fields of the
 * partial class, often raising bandwidthOrTiminghasChanged, and then call getSetUp to apply them.
 * Each typed-entry box has a twin in the resized window, and reading one copies its final text
 * into the other. The entry readers and sampling-mode buttons do nothing while
 * Oscilloscope.scopeIsbeingcalibrated or ArbitraryGenerator.arbgenIsbeingcalibrated is set.
 * startSavingDataOrCancelSavingData must run before autoSave, because it sets the folder, file
 * postfix and format that autoSave writes with.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;

namespace DorroVex
{
    /// <summary>
    /// The spectrum analyzer's controls that none of its other files hold: reference recall,
    /// menus, zoom and resolution, span and center entry, sampling modes, colours and auto-save.
    /// They follow the two-channel lock-in window and the logic analyzer's spectrum window.
    /// </summary>
    public partial class SpectrumAnalyzer : Window
    {
        // dB per division steps and FFT length multipliers (as in 003's spectrumAnalyzer.xaml.cs).
        public static int[] DbDivVals = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
        /// <summary>
        /// Ten powers of two from 2 to 1024. chNIndex indexes this array, and the resolution
        /// buttons keep it between chNIndexMin and the last index, 9.
        /// </summary>
        public static int[] NVals = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };

        // Reference trace recalled by buttonLoadRef_Click and drawn by bitmapSAPlotter.
        public static int[] Ch1RefSignalToBeShownSA = new int[SignalGenerator.numData];
        public static int[] Ch2RefSignalToBeShownSA = new int[SignalGenerator.numData];
        /// <summary>
        /// Set on recall from the live channel switches, not from the file. At most one of the two
        /// is true: the channel 1 flag needs channel 1 on and channel 2 off.
        /// </summary>
        public static bool wasCh1OnWhenRefWasSavedForTheSpectrumAnalyzer, wasCh2OnWhenRefWasSavedForTheSpectrumAnalyzer;
        // Cleared by spectrumDataPlotter when it closes.
        public static bool plotterWindowIsAdded;

        /// <summary>
        /// Recalls a reference saved by buttonSaveRef_Click; a second click removes it. The saved
        /// trace belongs to channel 2 when both channels are on, else to the channel that is on.
        /// </summary>
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            // The flag flips before the dialog opens, so a cancelled dialog or a failed read must
            // put it back to false. Otherwise the next click would be taken as a removal.
            refSignalIsLoaded = !refSignalIsLoaded;
            if (!refSignalIsLoaded)
            {
                // Removing the reference only hides it and restores the button; the arrays keep
                // their values until the next recall.
                SAshowRefSignal = false;
                buttonLoadRef.Background = paint.getUtilityBrush();
                buttonLoadRef.Content = "Recall Ref";
                return;
            }
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.Filter = "(*.txt)|*.txt";
                dlg.DefaultExt = ".txt";
                if (dlg.ShowDialog() == true)
                {
                    string[] lines = System.IO.File.ReadAllLines(dlg.FileName);
                    // The loop stops at the shorter of the file and SignalGenerator.numData, so a
                    // longer file cannot overrun the arrays.
                    for (int i = 0; i < lines.Length && i < SignalGenerator.numData; i++)
                    {
                        // Convert.ToInt32 throws on a line that is not an integer. The catch below
                        // then clears refSignalIsLoaded and shows the message.
                        Ch1RefSignalToBeShownSA[i] = Convert.ToInt32(lines[i]);
                        Ch2RefSignalToBeShownSA[i] = Ch1RefSignalToBeShownSA[i];
                    }
                    wasCh2OnWhenRefWasSavedForTheSpectrumAnalyzer = Oscilloscope.ch2On;
                    // Example: with both channels on, the channel 2 flag is true and the channel 1
                    // flag is false. With only channel 1 on, only the channel 1 flag is true.
                    wasCh1OnWhenRefWasSavedForTheSpectrumAnalyzer = Oscilloscope.ch1On && !Oscilloscope.ch2On;
                    SAshowRefSignal = true;
                    buttonLoadRef.Background = paint.getOnBrush();
                    buttonLoadRef.Content = "Remove Ref";
                }
                else
                {
                    refSignalIsLoaded = false;
                }
            }
            catch (Exception ex)
            {
                refSignalIsLoaded = false;
                MessageBox.Show(ex.Message, this.Title);
            }
        }

        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            // Starts calibration only when neither the scope nor the arbitrary generator is
            // calibrating and the setup is not a demo. A second click during calibration therefore
            // does nothing.
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && !calibrationWindow.setUpIsForDemo)
            {
                Oscilloscope.scopeIsbeingcalibrated = true;
                Oscilloscope.calScope = false;
                textBlockCal.Visibility = Visibility.Visible;
                // The center, averages and span boxes stay disabled for the calibration. The entry
                // readers also refuse input while Oscilloscope.scopeIsbeingcalibrated is set.
                textBoxCenterFrequency.IsEnabled = false;
                textBoxNumberOfAverages.IsEnabled = false;
                TextBoxSpanFrequency.IsEnabled = false;
            }
        }

        private void optionButton_Click(object sender, RoutedEventArgs e)
        {
            // Other open menus are hidden first, so only the options menu is added to mainGrid.
            hideMenus();
            mainGrid.Children.Add(menuOptions);
        }

        private void menuOptions_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the menu with the mouse removes it again. The next optionButton_Click adds
            // it back.
            mainGrid.Children.Remove(menuOptions);
        }

        private void help_Click(object sender, RoutedEventArgs e)
        {
            Window browser = new WebBrowser();
            browser.Show();
            // Marks the help browser as open in the shared Oscilloscope flag.
            Oscilloscope.webIsActive = true;
        }

        #region zoom and resolution
        private void buttonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // The first click shows the frequency markers; the next zooms to the span between them.
            if (!measureFreq)
            {
                measureFreq = true;
                getSetUp();
                return;
            }
            bandwidthOrTiminghasChanged = true;
            // The two markers may have been dragged in either order. The smaller one becomes
            // startFrequency. Example: markers at 3000 and 1000 give start 1000 and stop 3000.
            if (SpectrumAnalyzerMouse.startPoint < SpectrumAnalyzerMouse.stopPoint) { startFrequency = SpectrumAnalyzerMouse.startPoint; stopFrequency = SpectrumAnalyzerMouse.stopPoint; }
            else { stopFrequency = SpectrumAnalyzerMouse.startPoint; startFrequency = SpectrumAnalyzerMouse.stopPoint; }
            double newSpan = stopFrequency - startFrequency;
            centFreq = startFrequency + newSpan / 2;
            // The midpoint is passed through getCenterFrequency, and the span through
            // getBandwidthFrequency. Their results are what getSetUp uses. In the example, span
            // 2000 and midpoint 2000 go through them.
            centerFrequency = getCenterFrequency(centFreq);
            centFreq = centerFrequency;
            span = getBandwidthFrequency(newSpan);
            chNIndex = NIndex;
            // The resolution index goes back to NIndex, which also becomes the floor that
            // buttonFFTResMore_Click may not go below.
            chNIndexMin = chNIndex;
            // Turns the markers off, so the next zoom-in click shows them again before zooming.
            measureFreq = false;
            getSetUp();
        }

        private void buttonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            bandwidthOrTiminghasChanged = true;
            // Widens the range by half the current span on each side. Room lost at 0 or at Nyquist
            // is added to the other side. Example: span 1000, start 200, stop 1200. Start becomes
            // -300 and is clamped to 0, stop moves to 1500 and then to 2000, so the new span is
            // 2000 around center 1000.
            startFrequency -= span / 2;
            if (startFrequency < 0) { stopFrequency -= startFrequency; startFrequency = 0; }
            stopFrequency += span / 2;
            // When the upper edge passes Nyquist, the excess is taken from the lower edge, which
            // is floored at 0. A range that is already at full width stays 0 to Nyquist.
            if (stopFrequency > SignalGenerator.Nyquist) { startFrequency -= (stopFrequency - SignalGenerator.Nyquist); if (startFrequency < 0) startFrequency = 0; stopFrequency = SignalGenerator.Nyquist; }
            double newSpan = stopFrequency - startFrequency;
            centFreq = startFrequency + newSpan / 2;
            centerFrequency = getCenterFrequency(centFreq);
            centFreq = centerFrequency;
            span = getBandwidthFrequency(newSpan);
            chNIndex = NIndex;
            chNIndexMin = chNIndex;
            measureFreq = false;
            getSetUp();
        }

        private void buttonFFTResLess_Click(object sender, RoutedEventArgs e)
        {
            chNIndex++;
            // The change flag is raised only when the new index is still valid. At the last index
            // (9) the increment is undone and nothing is flagged.
            if (chNIndex < NVals.Length) bandwidthOrTiminghasChanged = true;
            if (chNIndex == NVals.Length) chNIndex--;
            getSetUp();
        }

        private void buttonFFTResMore_Click(object sender, RoutedEventArgs e)
        {
            chNIndex--;
            if (chNIndex > chNIndexMin) bandwidthOrTiminghasChanged = true;
            // Clamps the index at chNIndexMin, the value set by the last zoom or typed center or
            // span.
            if (chNIndex < chNIndexMin) chNIndex = chNIndexMin;
            getSetUp();
        }

        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            measureFreq = !measureFreq;
            getSetUp();
        }
        #endregion

        #region center frequency and span entry
        private void textBoxCenterFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void textBoxCenterFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            // The Enter flag is true only during this call. The reader uses it to show an error
            // dialog and restore the text, and it only colours the box red for other keys.
            if (e.Key == Key.Return) { centerFrequencyEnterIsPressed = true; getTextBoxCenterFrequency(); centerFrequencyEnterIsPressed = false; }
        }

        private void textBoxCenterFrequencyResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void textBoxCenterFrequencyResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { centerFrequencyEnterIsPressed = true; getTextBoxCenterFrequencyResizedWindow(); centerFrequencyEnterIsPressed = false; }
        }

        private void getTextBoxCenterFrequency()
        {
            readCenterFrequency(textBoxCenterFrequency, textBoxCenterFrequencyResizedWindow);
        }

        private void getTextBoxCenterFrequencyResizedWindow()
        {
            readCenterFrequency(textBoxCenterFrequencyResizedWindow, textBoxCenterFrequency);
        }

        // Reads the center frequency from one of the two boxes and mirrors the text into the other.
        private void readCenterFrequency(TextBox box, TextBox other)
        {
            // Calibration owns the frequency settings, so typed values are ignored and the twin
            // box is left unchanged.
            if (Oscilloscope.scopeIsbeingcalibrated || ArbitraryGenerator.arbgenIsbeingcalibrated)
                return;
            string message = box.Text + " is not valid.Center Frequency must be between " + Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.";
            try
            {
                // double.Parse throws on text that is not a number. The catch colours the box red
                // and, on Enter, restores the last valid center.
                double centf = double.Parse(box.Text);
                // The typed value is scaled by centerFrequencyfactor before the limits are
                // checked. Example: "2.5" with a factor of 1000 is checked as 2500 against
                // centerLowerLimit and centerUpperLimit. History mode rejects every entry.
                if ((centf * centerFrequencyfactor > centerUpperLimit) || (centf * centerFrequencyfactor < centerLowerLimit) || SAhistory)
                {
                    box.Foreground = Brushes.Red;
                    if (centerFrequencyEnterIsPressed)
                    {
                        MessageBox.Show(message, Title);
                        // Restores the text from the stored centerFrequency, divided back by the
                        // factor and shown with two decimals.
                        box.Text = String.Format("{0:0.00}", centerFrequency / centerFrequencyfactor);
                    }
                    bandwidthOrTiminghasChanged = true;
                }
                else
                {
                    box.Foreground = Brushes.DarkGreen;
                    centerFrequency = getCenterFrequency(centf * centerFrequencyfactor);
                    centFreq = centerFrequency;
                    // A new center keeps the current bandwidthFrequency, recomputed through
                    // getBandwidthFrequency for the new center.
                    span = getBandwidthFrequency(bandwidthFrequency);
                    chNIndex = NIndex;
                    chNIndexMin = chNIndex;
                    measureFreq = false;
                    getSetUp();
                }
            }
            catch (Exception)
            {
                box.Foreground = Brushes.Red;
                if (centerFrequencyEnterIsPressed)
                {
                    MessageBox.Show(message, Title);
                    box.Text = String.Format("{0:0.00}", centerFrequency / centerFrequencyfactor);
                }
            }
            // Runs for valid, rejected and unparsable entries alike, so the twin box always ends
            // with the same text, including restored text.
            other.Text = box.Text;
        }

        private void TextBoxSpanFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void TextBoxSpanFrequency_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { spanFrequencyEnterIsPressed = true; readSpanFrequency(TextBoxSpanFrequency, TextBoxSpanResizedWindow); spanFrequencyEnterIsPressed = false; }
        }

        private void TextBoxSpanResizedWindow_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void TextBoxSpanResizedWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) { spanFrequencyEnterIsPressed = true; readSpanFrequency(TextBoxSpanResizedWindow, TextBoxSpanFrequency); spanFrequencyEnterIsPressed = false; }
        }

        private void readSpanFrequency(TextBox box, TextBox other)
        {
            if (Oscilloscope.scopeIsbeingcalibrated || ArbitraryGenerator.arbgenIsbeingcalibrated)
                return;
            // The span may reach twice the distance from the center to the nearer edge, 0 or
            // Nyquist. Example: with Nyquist 50000 and center 40000, the limit is 2 × 10000 =
            // 20000. With center 10000 it is 20000 from the lower edge.
            double upperLimit = 2 * centerFrequency;
            if (centerFrequency > SignalGenerator.Nyquist / 2) upperLimit = 2 * (SignalGenerator.Nyquist - centerFrequency);
            string message = box.Text + " is not valid.The number must be between " + Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(upperLimit) + ".";
            try
            {
                double bandw = double.Parse(box.Text);
                // Scaled by spanFrequencyFactor before the check, as the center reader does.
                // History mode rejects every entry here too.
                if ((bandw * spanFrequencyFactor > upperLimit) || (bandw * spanFrequencyFactor < bandwidthLowerLimit) || SAhistory)
                {
                    box.Foreground = Brushes.Red;
                    if (spanFrequencyEnterIsPressed)
                    {
                        MessageBox.Show(message, Title);
                        box.Text = String.Format("{0:0.00}", span / spanFrequencyFactor);
                    }
                    bandwidthOrTiminghasChanged = true;
                }
                else
                {
                    box.Foreground = Brushes.DarkGreen;
                    // The center is kept as it is. Only the span and the resolution floor change.
                    centFreq = centerFrequency;
                    span = getBandwidthFrequency(bandw * spanFrequencyFactor);
                    chNIndex = NIndex;
                    chNIndexMin = chNIndex;
                    measureFreq = false;
                    getSetUp();
                }
            }
            catch (Exception)
            {
                box.Foreground = Brushes.Red;
                if (spanFrequencyEnterIsPressed)
                {
                    MessageBox.Show(message, Title);
                    box.Text = String.Format("{0:0.00}", span / spanFrequencyFactor);
                }
            }
            // Copies the final text into the twin box, whatever the outcome.
            other.Text = box.Text;
        }
        #endregion

        #region sampling modes
        private void buttonRegularSampling_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Sampling shows one average in both boxes. The four mode flags are set so that
                // exactly one of them is true.
                textBoxNumberOfAverages.Text = "1";
                textBoxNumberOfAveragesResizedWindow.Text = "1";
                SAsampling = true; SAaverage = false; SAhistory = false; peakHold = false;
                getSetUp();
            }
        }

        private void buttonChangeTheNumberOfDisplayAverages_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                textBoxNumberOfAverages.Text = Convert.ToString(10);
                textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(10);
                // Average mode starts at ten averages. Both boxes and SAnumberOfAverages are set
                // to match.
                SAnumberOfAverages = 10;
                SAsampling = false; SAhistory = false; peakHold = false; SAaverage = true;
                getSetUp();
            }
        }

        private void buttonPeakHold_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Both channels are marked as changed so that getSetUp rebuilds their settings for
                // peak hold. The averages boxes are not written here.
                SAch1SettinghasChanged = true; SAch2SettinghasChanged = true;
                SAnumberOfAverages = 10;
                SAsampling = false; SAhistory = false; peakHold = true; SAaverage = false;
                getSetUp();
            }
        }

        private void buttonHistory_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                textBoxNumberOfAverages.Text = Convert.ToString(10);
                textBoxNumberOfAveragesResizedWindow.Text = Convert.ToString(10);
                // History mode starts with ten stored signals, and both boxes show that count.
                numberOfSignalsInSAhistoryMode = 10;
                SAhistory = true; SAsampling = false; SAaverage = false; peakHold = false;
                getSetUp();
            }
        }

        private void textBoxNumberOfAverages_TextChanged(object sender, TextChangedEventArgs e)
        {
            // In peak hold the box is disabled and getSetUp writes the count into both boxes and
            // then blanks them, so the box is read only outside peak hold.
            if (!peakHold) getNumberOfAverages();
        }

        private void textBoxNumberOfAverages_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // While the flag is set, an out-of-range entry shows the error dialog and the box
                // is restored. Without Enter the box only turns red.
                numberOfAveragesEnterIsPressed = true;
                getNumberOfAverages();
                numberOfAveragesEnterIsPressed = false;
            }
        }

        // The main panel's box, read by the same rules as getNumberOfAveragesResizedWindow.
        private void getNumberOfAverages()
        {
            int min = 1;
            int max = Oscilloscope.maxNumberOfAveraging;
            string message = "For the number of averages \"" + textBoxNumberOfAverages.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(max) + " A blank space represents infinity for the history mode.";
            try
            {
                if (SAhistory)
                {
                    string t = textBoxNumberOfAverages.Text;
                    // In history mode, "0", an empty box, one of the four infinity spellings, or a
                    // stored numberOfSamples of 257 means keep the history forever. The box is
                    // then rewritten to "infinity".
                    SAhistographForever = t == "0" || t == "" || t == "inf" || t == "infinity" || t == "INF" || t == "INFINITY" || numberOfSamples == 257;
                    if (SAhistographForever) textBoxNumberOfAverages.Text = "infinity";
                }
                if (!SAhistographForever)
                {
                    // Convert.ToInt16 throws on text that is not a number or lies outside its
                    // 16-bit range. The catch below handles both cases.
                    int n = Convert.ToInt16(textBoxNumberOfAverages.Text);
                    // Accepts 1 to Oscilloscope.maxNumberOfAveraging. Example: with a maximum of
                    // 100, "150" turns the box red, and on Enter the box is reset to the stored
                    // numberOfSamples.
                    if (n <= max && n >= min)
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.DarkGreen;
                        numberOfSamples = n;
                        getSetUp();
                    }
                    else
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.Red;
                        if (numberOfAveragesEnterIsPressed)
                        {
                            MessageBox.Show(message, this.Title);
                            textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }
            }
            catch
            {
                // In history mode, text that cannot be parsed counts as infinity. Otherwise the
                // box turns red, and the dialog shows only on Enter.
                if (SAhistory) { SAhistographForever = true; textBoxNumberOfAverages.Text = "infinity"; }
                else
                {
                    textBoxNumberOfAverages.Foreground = Brushes.Red;
                    if (numberOfAveragesEnterIsPressed) MessageBox.Show(message, this.Title);
                }
            }
        }
        #endregion

        #region display options
        // The colour picker c is shown over the window; the flag names what it colours.
        private void showColorPicker()
        {
            // Clears the picker's done flag so that a new choice can be detected. The caller has
            // already cleared the flag of the item being coloured.
            ColorPicker.coloringIsDone = false;
            // The picker is removed before being added. Adding an element that is already a child
            // of the grid would throw, so repeated clicks must not re-add it.
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            hideMenus();
        }

        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            screenColorIsDone = false;
            showColorPicker();
        }

        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            gridColorIsDone = false;
            showColorPicker();
        }

        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ch1ColorIsDone = false;
            showColorPicker();
        }

        private void ch2Color_Click(object sender, RoutedEventArgs e)
        {
            ch2ColorIsDone = false;
            showColorPicker();
        }

        private void chOnTop_Click(object sender, RoutedEventArgs e)
        {
            // SAch1Order picks which channel is drawn in front. Both menu headers are set to the
            // same text so the two menus agree.
            SAch1Order = !SAch1Order;
            chOnTop.Header = SAch1Order ? "CH1 On Front" : "CH2 On Front";
            chOnTopResizedWindow.Header = chOnTop.Header;
            getSetUp();
            hideMenus();
        }

        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
            fineGridIsOn = !fineGridIsOn;
            fineGrid.Header = fineGridIsOn ? "Remove Fine Grid" : "Add Fine Grid";
            // Only the grid lines are rebuilt here. getSetUp is not called for this toggle.
            getGridLines();
            hideMenus();
        }

        private void exit_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
        }

        private void DBV_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one unit flag is true after this: dBV. Of the unit buttons, only DBV is
            // highlighted.
            dBuTrue = false;
            dBuVTrue = false;
            dBuWTrue = false;
            dBVTrue = true;
            VRMSTrue = false;
            dBm50True = false;
            dBm600True = false;
            DBV.Background = Brushes.Chartreuse;
            DBu.Background = Brushes.DarkBlue;
            VRMS.Background = Brushes.DarkBlue;
            string tti = "A0 (dBV)";
            // Both channel amplitude labels name the new unit before getSetUp redraws with it.
            LabelCh1Amplitude0.Content = tti;
            LabelCh2Amplitude0.Content = tti;
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }
        #endregion

        #region auto-save (data recorder mode)
        /// <summary>
        /// Starts saving when the timed window opens (asking once where and in which format) and
        /// stops when it closes.
        /// </summary>
        private void startSavingDataOrCancelSavingData()
        {
            if (timingBasedAutoSave)
            {
                if (letTheUserKnowAboutSave)
                {
                    // This notice appears only on the first start in a session, because
                    // letTheUserKnowAboutSave is cleared afterwards.
                    MessageBox.Show("Please note that the data must be saved in the PriveLia folder(Documents). Be aware that there is a timing gap between data sets. Therefore, a host-PC time stamp will be included in the file name.");
                    letTheUserKnowAboutSave = false;
                }
                // The folder is created if it is missing. autoSave always writes into
                // directoryPath, so only the file name and extension chosen in the dialog are
                // kept.
                directoryPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                if (!System.IO.Directory.Exists(directoryPath))
                    System.IO.Directory.CreateDirectory(directoryPath);
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.InitialDirectory = directoryPath;
                dlg.Filter = " .txt|*.txt|.csv|*.csv";
                dlg.FileName = "SpectrumData";
                dlg.DefaultExt = SaveDataFormat;
                if (dlg.ShowDialog() == true)
                {
                    // The chosen extension sets the separator autoSave uses: a comma for ".csv",
                    // otherwise a tab. The name becomes a postfix after the time stamp. Example:
                    // "SpectrumData.csv" gives "_SpectrumData.csv".
                    SaveDataFormat = System.IO.Path.GetExtension(dlg.FileName);
                    autoSaveFilePostfix = "_" + System.IO.Path.GetFileName(dlg.FileName);
                    // Saving starts only when the dialog is confirmed. getSaveInfo is set either
                    // way, so a cancelled dialog leaves startSaving as it was.
                    startSaving = true;
                }
                getSaveInfo = true;
            }
            else
            {
                // Closing the timed window stops saving and clears getSaveInfo, so the next
                // opening asks again.
                startSaving = false;
                getSaveInfo = false;
            }
        }

        /// <summary>
        /// Writes the spectrum the plotter made ready: frequency and the channel amplitudes, one
        /// row per bin, to a time-stamped file.
        /// </summary>
        private void autoSave()
        {
            try
            {
                // The time stamp goes down to milliseconds. Saves made more than a millisecond
                // apart therefore get distinct names.
                string fileName = DateTime.Now.ToString("yyyy_MMdd_HHmmss_fff") + autoSaveFilePostfix;
                string separator = SaveDataFormat == ".csv" ? "," : "\t";
                int length = bitmapSAPlotter.signal1Amplitude.Length;
                // The bins are spread evenly over startFrequency to stopFrequency, end points
                // included. Example: 0 to 1000 Hz with 5 bins gives a step of 250 and rows at 0,
                // 250, 500, 750 and 1000.
                double step = (stopFrequency - startFrequency) / (length - 1);
                string[] lines = new string[length];
                for (int i = 0; i < length; i++)
                {
                    lines[i] = Convert.ToString(startFrequency + i * step);
                    // Each row is the frequency, then channel 1, then channel 2. The column of a
                    // channel that is off is left out, so the column count follows the channel
                    // switches.
                    if (Oscilloscope.ch1On) lines[i] += separator + Convert.ToString(bitmapSAPlotter.signal1Amplitude[i]);
                    if (Oscilloscope.ch2On) lines[i] += separator + Convert.ToString(bitmapSAPlotter.signal2Amplitude[i]);
                }
                System.IO.File.WriteAllLines(directoryPath + fileName, lines);
            }
            catch (Exception ex)
            {
                // Any write error stops auto-saving until the next start, so the error dialog is
                // not shown again for each data set.
                startSaving = false;
                MessageBox.Show(ex.Message, Title);
            }
        }
        #endregion
    }
}
