/*
 * Keeps the TDR window's controls in step with the shared instrument state. getSetUp paints the
 * mode buttons from their flags and turns the time/div table index into a label and a time value.
 * It pushes sampling-rate, gain and calibration changes only for settings that differ from the
 * values it recorded on its previous run, then records the current values. The click handlers
 * change the shared Oscilloscope fields and call getSetUp again. On each call, update refreshes
 * the labels and clock, shows the calibration thread's progress, steps the loss-measurement
 * frequency and runs the TDR, capacitance and loss measurements once per averaging cycle. Most of
 * the file and button handlers do nothing while the scope or the generator is being calibrated.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Printing;
using System.Windows.Controls.Primitives;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.MessageBox;
using Brush = System.Windows.Media.Brush;

namespace DorroVex
{
    public partial class TDRWindow : Window {
        /// <summary>
        /// Derives display and hardware settings from the current flags and indices. Because each
        /// hardware step is guarded by a comparison with the previous-value fields set at the end,
        /// repeated calls with unchanged settings only repaint buttons and labels.
        /// </summary>
        public void getSetUp()
        {
            // Application.Current.Shutdown only requests shutdown, so the rest of this method
            // still runs on this call.
            if (InitializeTheInstrument.dll) { Application.Current.Shutdown(); };
            // Removing a panel from mainGrid.Children and adding it back puts it last among the
            // grid's children, so it draws above the siblings added before it.
            if (!Oscilloscope.windowIsNormalized) {
                fillCh1VoltLabels();
                fillTheTimeLabels();
                mainGrid.Children.Remove(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Add(stackPanelCh1VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
                mainGrid.Children.Remove(stackPanelCh2VoltDivLabels);
                mainGrid.Children.Add(stackPanelCh2VoltDivLabels);
            }
            // Automatic mode clears the time and channel 2 voltage measurement flags, and manual
            // mode sets them. The button colors show which mode is active.
            if (automatic)
            {
                Oscilloscope.measureTime = false;
                Oscilloscope.meausreVoltCh2 = false;
                buttonAuto.Background = paint.getOnBrush();
                buttonAutoResizedWindow.Background = paint.getOnBrush();
            }
            else
            {
                Oscilloscope.measureTime = true;
                Oscilloscope.meausreVoltCh2 = true;
                buttonAuto.Background = paint.getOffBrush();
                buttonAutoResizedWindow.Background = paint.getOffBrush();
            }
            
            // Each mode flag is shown on two buttons, one for the normal layout and one for the
            // resized window, so both copies are painted in every branch to keep them matching.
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
            
            // The box is re-enabled first so that only sampling mode leaves it disabled. Assigning
            // Text can raise TextChanged; if that event is handled by
            // textBoxNumberOfAverages_TextChanged, getSetUp is re-entered through
            // getNumberOfAverages before the next statement runs.
            textBoxNumberOfAverages.IsEnabled = true;
            if (Oscilloscope.sampling) { textBoxNumberOfAverages.IsEnabled = false; textBoxNumberOfAverages.Text = "1"; }
            else { textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples); }
            // With the re-entry described above, sampling mode sets numberOfSamples to 1 before
            // this assignment, so the averaging count sent to the scope matches the displayed 1.
            Oscilloscope.numberOfAverages = numberOfSamples;

            timeLess.Background = paint.getBrush();
            timeMore.Background = paint.getBrush();
            timeLessResizedWindow.Background = paint.getBrush();
            timeMoreResizedWindow.Background = paint.getBrush();
            time_label.Background = System.Windows.Media.Brushes.Black;
            time_label.Foreground = System.Windows.Media.Brushes.Lime;


            String unit;
            // Index bands: above 20 gives mS, 12 to 20 gives uS, 3 to 11 gives nS, and 0 to 2
            // gives pS. For example, index 15 with a table value of 5 shows "5uS/DIV".
            if (Oscilloscope.timeDivIndex > 20) { unit = "mS/DIV"; }
            else if (Oscilloscope.timeDivIndex > 11) { unit = "uS/DIV"; }
            else if (Oscilloscope.timeDivIndex > 2) { unit = "nS/DIV"; }
            else { unit = "pS/DIV"; }

            time_label.Content = (Convert.ToString(timeDivVals[Oscilloscope.timeDivIndex]) + unit);
            time_labelResizedWindow.Content = (Convert.ToString(timeDivVals[Oscilloscope.timeDivIndex]) + unit);

            // Each band's factor converts the table value to nanoseconds, since the nS band uses a
            // factor of 1. In the example above, 5 uS gives timeDiv 5000, and a pS value of 200
            // gives 0.2.
            if (Oscilloscope.timeDivIndex > 20) { Oscilloscope.timeDiv = 1000000 * timeDivVals[Oscilloscope.timeDivIndex]; }
            else if (Oscilloscope.timeDivIndex > 11) { Oscilloscope.timeDiv = 1000 * timeDivVals[Oscilloscope.timeDivIndex]; }
            else if (Oscilloscope.timeDivIndex > 2) { Oscilloscope.timeDiv = timeDivVals[Oscilloscope.timeDivIndex]; }
            else { Oscilloscope.timeDiv = 0.001 * timeDivVals[Oscilloscope.timeDivIndex]; }

            // Runs on every call, after timeDiv has been updated, unlike the change-guarded steps
            // that follow.
            Oscilloscope.getScaling();

            // The sampling rate is recomputed only when the time index moved since the last
            // getSetUp. The trigger marker is also flagged to return to its default position.
            if (Oscilloscope.timeDivIndex != Oscilloscope.previousTimeDivIndex) { Oscilloscope.getsamplingRate(); Oscilloscope.triggerMousePositionReset = true; }

            // A new volts/div index or a channel switched on or off reloads that channel's gain
            // data. The vertical position offset is set back to 0 so the trace starts from its
            // default place under the new gain.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch1On != previousCh1On)
            { Oscilloscope.getCh1USBdataForTheGainSettings();
                 Oscilloscope.ch1PositionAdustValue = 0; Oscilloscope.ch1MousePositionReset = true; };

            if (Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex || Oscilloscope.ch2On != previousCh2On)
            { Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.ch2PositionAdustValue = 0; Oscilloscope.ch2MousePositionReset = true; };

            // Any of the four changes leads to one gain change and calibration pass, even when
            // both channels changed in the same call.
            if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex || Oscilloscope.ch1On != previousCh1On || Oscilloscope.ch2On != previousCh2On)
            { Oscilloscope.scopeRangeHasBeenChanged = true; Oscilloscope.changeGainsAndCalibrate(); }

            // These assignments must come after all the comparisons above; moving them earlier
            // would make every comparison see equal values, and no change would reach the
            // hardware.
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            Oscilloscope.previousTimeDivIndex = Oscilloscope.timeDivIndex;

            previousCh1On = Oscilloscope.ch1On;
            previousCh2On = Oscilloscope.ch2On;

            // The trigger settings are recorded as previous here too, although this method does
            // not compare them itself.
            Oscilloscope.previousRisingTrig = Oscilloscope.risingTrig;
            Oscilloscope.previousForNormalTrigger = Oscilloscope.forNormalTrigger;
            Oscilloscope.previousEnableLOwFrequencyCondition = Oscilloscope.enableLowFrequencyTriggerCondition;
            Oscilloscope.previousDontUseExternalTrigger = Oscilloscope.donotUseExternalTrigger;

        }

        
        /// <summary>
        /// Shortens time/div by one table step, with a floor of 5. From index 5 the decrement gives
        /// 4, which is set back to 5, so the display does not change. The change flags are raised
        /// whenever the index is above 0, even when both channels are off or calibration is running
        /// and the index is left alone.
        /// </summary>
        private void timeLess_Click(object sender, RoutedEventArgs e) {
            if (Oscilloscope.timeDivIndex > 0) { Oscilloscope.triggerOrTiminghasChanged = true; SpectrumAnalyzer.bandwidthOrTiminghasChanged = true; };
            if (Oscilloscope.ch1On || Oscilloscope.ch2On)
            {
                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    OscilloscopeMouse.zoomSectionIsSelected = false;
                    Oscilloscope.timeDivIndex--;
                    if (Oscilloscope.timeDivIndex < 5) { Oscilloscope.timeDivIndex = 5; }
                    // A manual time change leaves automatic mode, and the following getSetUp
                    // paints the auto buttons off and turns the time and channel 2 measurements
                    // back on.
                    automatic = false;
                    if (Oscilloscope.trigIndex == 0) { getTiming(); }
                    
                    getSetUp();
                }
            }
        }
        /// <summary>
        /// Lengthens time/div by one step. Reaching Length - 5 steps back, so the highest index
        /// this handler leaves is Length - 6. For example, with 30 entries, index 24 goes to 25 and
        /// returns to 24. The change flags are raised only while the index is below Length - 8.
        /// </summary>
        private void timeMore_Click(object sender, RoutedEventArgs e) {
            if (Oscilloscope.timeDivIndex < timeDivVals.Length - 8) { Oscilloscope.triggerOrTiminghasChanged = true; SpectrumAnalyzer.bandwidthOrTiminghasChanged = true; };
            if (Oscilloscope.ch1On || Oscilloscope.ch2On)
            {
                if (!Oscilloscope.scopeIsbeingcalibrated)
                {
                    OscilloscopeMouse.zoomSectionIsSelected = false;
                    Oscilloscope.timeDivIndex++;
                    automatic = false;
                    // getTiming runs before the upper-limit step-back, so it sees the incremented
                    // index.
                    if (Oscilloscope.trigIndex == 0) { getTiming(); }
                    if (Oscilloscope.timeDivIndex == timeDivVals.Length - 5) { Oscilloscope.timeDivIndex--; }
                    getSetUp();
                }
            }

        }
        /// <summary>
        /// Reset is ignored while either the scope or the arbitrary generator is calibrating.
        /// </summary>
        private void buttonReset_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                reset();
            }
        }
        

        /// <summary>
        /// Restores the default trace, grid and screen colors. Only the channel 2 volt buttons are
        /// repainted here; the screen brush comes from Menu.screenColorBrush.
        /// </summary>
        private void resetColors() {
            Oscilloscope.ch1C = System.Windows.Media.Colors.Yellow;
            Oscilloscope.ch2C = System.Windows.Media.Colors.SkyBlue;
            ch2vMore.Foreground = new System.Windows.Media.SolidColorBrush(Oscilloscope.ch2C);
            ch2vLess.Foreground = new System.Windows.Media.SolidColorBrush(Oscilloscope.ch2C);
            screenBrush = Menu.screenColorBrush;
            borderScreen.Background = screenBrush;
            GColor = Colors.Silver;    

        }

        /* callsreenshot function to take screenshot which will be saved as bmp file*/
        private void save_Click(object sender, RoutedEventArgs e) {
            // Captures the whole window as an image file in the format given by the chosen
            // extension.
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                try {

                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "TDRPlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    bool? result = dlg.ShowDialog();
                    if (result == true) {
                        // The window is rendered at 96 DPI, using its actual size truncated to
                        // whole pixels, so the file contains exactly what is on screen, including
                        // every control.
                        int height = (int)ActualHeight;
                        int width = (int)ActualWidth;
                        RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                        bmp.Render(this);
                        string name = dlg.FileName;
                        // The encoder is picked from the lowercased extension. Any extension other
                        // than .bmp, .gif, .png or .jpg returns without writing a file.
                        string ext = Path.GetExtension(dlg.FileName).ToLower();
                        BitmapEncoder encoder;
                        if (ext == ".bmp") { encoder = new BmpBitmapEncoder(); }
                        else if (ext == ".gif") { encoder = new GifBitmapEncoder(); }
                        else if (ext == ".png") { encoder = new PngBitmapEncoder(); }
                        else if (ext == ".jpg") { encoder = new JpegBitmapEncoder(); }
                        else return;
                        encoder.Frames.Add(BitmapFrame.Create(bmp));
                        // File.Create replaces an existing file of the same name.
                        using (Stream stm = File.Create(name)) {
                            encoder.Save(stm);
                        }
                    }

                }
                catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message, this.Title); }
            }
        }

        /// <summary>
        /// Opens a chosen file with the application the shell associates with its type. Exceptions
        /// from the dialog or the launch are shown in a message box.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                try {

                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "TDRPlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    bool? result = dlg.ShowDialog();
                    if (result == true) {
                        string name = dlg.FileName;
                        Process.Start(new ProcessStartInfo(name) { UseShellExecute = true });
                    }

                }
                catch (Exception ex) { MessageBox.Show(ex.Message, this.Title); }
            }
        }

        /// <summary>
        /// Prints a snapshot of the window rather than the live visual tree.
        /// </summary>
        protected void print_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                try {
                    PrintDialog dlg = new PrintDialog();
                    if (dlg.ShowDialog() == true) {
                        var capabilities = dlg.PrintQueue.GetPrintCapabilities(dlg.PrintTicket);
                        var scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth,
                            capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                        // The target rectangle takes the full printable width and 56/99 of the
                        // printable height. For a printable area of 816 by 1056, that is 816 by
                        // about 597.3. The bitmap is stretched to this rectangle whatever the
                        // window's aspect ratio.
                        Size pageSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56 / 99);
                        RenderTargetBitmap renderbmp = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                        renderbmp.Render(this);
                        // The bitmap is drawn into a DrawingVisual at the page origin so that
                        // PrintVisual prints the snapshot at the page size computed above.
                        DrawingVisual v = new DrawingVisual();
                        DrawingContext dc = v.RenderOpen();
                        dc.DrawImage(renderbmp, new Rect(pageSize));
                        dc.Close();
                        dlg.PrintVisual(v, "ScopePlot ");
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message, this.Title); }

            }
        }

        /// <summary>
        /// Opens the manual through the shell. Any failure, such as no associated application, is
        /// ignored without a message.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                try {
                    Process.Start(new ProcessStartInfo("http://www.instrument-docs.example/PDFs/TDR%20Cable%20Analyzer%20Manual.pdf") { UseShellExecute = true });
                } catch { }
            }
        }

        /// <summary>
        /// For each channel, index 0 writes its gain register with false, index 1 leaves the
        /// hardware unchanged, and every other index writes it with true. Channel 1 uses register 4
        /// and channel 2 uses register 5, and setDCGains follows each write to apply it.
        /// </summary>
        private void changeACDCSetting(){
            if (Oscilloscope.acDcIndexCh1 == 0) { USBDevice.getDCGainregister(4, false); USBDevice.setDCGains(); }
            else if (Oscilloscope.acDcIndexCh1 == 1) {  }
            else {USBDevice.getDCGainregister(4, true); USBDevice.setDCGains();}

            if (Oscilloscope.acDcIndexCh2 == 0) {  USBDevice.getDCGainregister(5,false); USBDevice.setDCGains(); }
            else if (Oscilloscope.acDcIndexCh2 == 1) {  }
            else {  USBDevice.getDCGainregister(5,true); USBDevice.setDCGains(); }
        }
        
        private void buttonRefSignal_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                // The button toggles its state. Turning it on opens a file; a cancelled dialog or
                // a failed load clears the flag again, so the button (still "Recall Ref") opens
                // the dialog on the next press.
                refSignalIsLoaded = !refSignalIsLoaded;
                if (refSignalIsLoaded == false) { buttonRefSignal.Background = paint.getUtilityBrush(); buttonRefSignal.Content = "Recall Ref"; };
                if (refSignalIsLoaded == false) { Oscilloscope.showRefSignal = false; };
                if (refSignalIsLoaded == true) {
                    try {
                        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                        dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                        dlg.Filter = "(*.txt)|*.txt";
                        dlg.DefaultExt = ".txt";
                        bool? result = dlg.ShowDialog();
                        if (result == true) {
                            int n = 3;
                            string name = dlg.FileName;
                            string[] readText = new string[2 * SignalGenerator.numData + n];
                            int i = 0;
                            // The array holds exactly the saved layout. A longer file throws
                            // IndexOutOfRangeException, which the catch reports before clearing
                            // the flag. Missing trailing lines stay null, and Convert returns
                            // false or 0 for them.
                            foreach (string s in System.IO.File.ReadAllLines(name)) { readText[i] = s; i++; }
                            Oscilloscope.wasCh1OnWhenRefWasSaved = Convert.ToBoolean(readText[0]);
                            Oscilloscope.wasCh2OnWhenRefWasSaved = Convert.ToBoolean(readText[1]);
                            // The saved time/div line is parsed, so a non-numeric value there
                            // throws and goes to the catch, but the value itself is not stored.
                            Convert.ToDouble(readText[2]);
                            for (int j = 0; j < SignalGenerator.numData; j++) {
                                int k = n + j;
                                Oscilloscope.Ch1RefSignalToBeShown[j] = Convert.ToInt16(readText[k]);
                                Oscilloscope.Ch2RefSignalToBeShown[j] = Convert.ToInt16(readText[k + SignalGenerator.numData]);
                            }
                            Oscilloscope.showRefSignal = true;
                            buttonRefSignal.Background = paint.getOnBrush();
                            buttonRefSignal.Content = "Remove Ref";
                        }
                        else { refSignalIsLoaded = false; }
                    }
                    catch (Exception ex) { refSignalIsLoaded = false; System.Windows.MessageBox.Show(ex.Message, this.Title); }
                }
            }
        }

        /// <summary>
        /// Writes the current reference traces in the three-header layout that
        /// buttonRefSignal_Click reads back.
        /// </summary>
        private void buttonSaveRefSignal_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                try {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.FileName = "TDRRefSignal.txt";
                    dlg.DefaultExt = ".txt";
                    bool? result = dlg.ShowDialog();
                    if (result == true) {
                        int n = 3;
                        string[] text = new string[2 * SignalGenerator.numData + n];
                        text[0] = Convert.ToString(Oscilloscope.ch1On);
                        text[1] = Convert.ToString(Oscilloscope.ch2On);
                        text[2] = Convert.ToString(Oscilloscope.timeDiv);
                        string name = dlg.FileName;
                        // With both channels on, each half of the file holds its own channel.
                        if (Oscilloscope.ch1On && Oscilloscope.ch2On) {
                            for (int i = 0; i < SignalGenerator.numData; i++) {
                                int j = n + i;
                                text[j] = Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
                                text[j + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
                            }
                        }
                        else {
                            // With one channel on, that channel's samples fill both halves, so a
                            // reload shows the same trace for either channel. With neither on,
                            // only the three header lines have values.
                            if (Oscilloscope.ch1On) {
                                for (int i = 0; i < SignalGenerator.numData; i++) {
                                    int j = n + i;
                                    text[j] = Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
                                    text[j + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch1SignalRef[i]);
                                }
                            }
                            if (Oscilloscope.ch2On) {
                                for (int i = 0; i < SignalGenerator.numData; i++) {
                                    int j = n + i;
                                    text[j] = Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
                                    text[j + SignalGenerator.numData] = Convert.ToString(bitmapPlotter.ch2SignalRef[i]);
                                }
                            }
                        }
                        System.IO.File.WriteAllLines(name, text);
                    }
                }
                catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message, this.Title); }
            }
        }
        /// <summary>
        /// Saves the traces converted to volts, with a fourth header line that describes the
        /// layout, so this file does not have the layout that buttonRefSignal_Click reads.
        /// </summary>
        private void buttonSaveData_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                try {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.FileName = "TDRSignal.txt";
                    dlg.DefaultExt = ".txt";
                    bool? result = dlg.ShowDialog();
                    if (result == true) {
                        int n = 4;
                        string[] text = new string[2 * SignalGenerator.numData + n];
                        text[0] = Convert.ToString(Oscilloscope.ch1On);
                        text[1] = Convert.ToString(Oscilloscope.ch2On);
                        text[2] = Convert.ToString(Oscilloscope.timeDiv);
                        text[3] = "The first 512 points of data corresponds to  CH1 data and the second 512 points of data corresponds to CH2 ,TDR response.";
                        string name = dlg.FileName;
                        if (Oscilloscope.ch1On && Oscilloscope.ch2On) {
                            for (int i = 0; i < SignalGenerator.numData; i++) {
                                int j = n + i;
                                // Each sample becomes -raw × range / numData - DC offset. For
                                // example, raw -256 with a range of 8 and numData 512 gives 4, and
                                // an offset of 0.5 then gives 3.5.
                                text[j] = Convert.ToString(-bitmapPlotter.ch1SignalRef[i] * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData - OscilloscopeMouse.ch1DCOffset);
                                text[j + SignalGenerator.numData] = Convert.ToString(-bitmapPlotter.ch2SignalRef[i] * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData - OscilloscopeMouse.ch2DCOffset);
                            }
                        }
                        else {
                            // A channel that is off is written as zeros, so both halves always
                            // have numData lines.
                            if (Oscilloscope.ch1On) {
                                for (int i = 0; i < SignalGenerator.numData; i++) {
                                    int j = n + i;
                                    text[j] = Convert.ToString(-bitmapPlotter.ch1SignalRef[i] * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData - OscilloscopeMouse.ch1DCOffset);
                                    text[j + SignalGenerator.numData] = Convert.ToString(0);
                                }
                            }
                            if (Oscilloscope.ch2On) {
                                for (int i = 0; i < SignalGenerator.numData; i++) {
                                    int j = n + i;
                                    text[j] = Convert.ToString(0);
                                    text[j + SignalGenerator.numData] = Convert.ToString(-bitmapPlotter.ch2SignalRef[i] * Oscilloscope.ch2RangeInVolts / SignalGenerator.numData - OscilloscopeMouse.ch2DCOffset);
                                }
                            }
                        }
                        System.IO.File.WriteAllLines(name, text);
                    }
                }
                catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message, this.Title); }
            }
        }

        /// <summary>
        /// Only sets the calibration flag. update notices it on its next call and starts the
        /// calibration thread. Demo setups cannot be calibrated.
        /// </summary>
        private void buttonCalibrate_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated && !calibrationWindow.setUpIsForDemo) {
                Oscilloscope.scopeIsbeingcalibrated = true;
                textBoxNumberOfAverages.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs on the worker thread that update starts, and advances calibrate.calibrationIndex as
        /// it works.
        /// </summary>
        private void doCalibration() {
            calibrate.calibrateScope();
        }
        /// <summary>
        /// Does the window's periodic work on each call: refreshes labels, shows calibration
        /// progress, runs the loss sweep and measurements, and applies the live color preview.
        /// </summary>
        private void update(Object sender, EventArgs e) {
            if (OscilloscopeMouse.mouseGridSizeIsChanged) {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
                OscilloscopeMouse.mouseGridSizeIsChanged = false;
            }

            if (OscilloscopeMouse.ch1PositionMouseDrag) { fillCh1VoltLabels(); }

            if (OscilloscopeMouse.ch2PositionMouseDrag) { fillCh2VoltLabels(); }
            
            // The text is left-aligned and padded to 155 characters. Because the format stops at
            // minutes, the label is reassigned at most once per minute.
            String temporaryTime = String.Format("{0,-155}", DateTime.Now.ToString(("'                  '   dddd  hh:mm tt   MM-dd-yyyy")));
            if (previousTime != temporaryTime) { labelTime.Content = temporaryTime; previousTime = temporaryTime; }

            if (Oscilloscope.scopeIsbeingcalibrated) {
                // A thread object is created on every call during calibration, but only the one
                // created on the first call (guarded by once) is started.
                Thread childThread = new Thread(doCalibration);
                if (!once) { once = true;
                    mainGrid.Children.Remove(textBlockCal);
                    mainGrid.Children.Add(textBlockCal);
                    childThread.Start(); 
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text+"\n";
                    SignalGenerator.calibrationIsBeingDone = true;
                    // The commentIsAlreadyWritten flags cover calibration steps 0 to 30 and are
                    // cleared once for each calibration run.
                    for (int i = 0; i < 31; i++) { commentIsAlreadyWritten[i] = false; }
                }
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex]) {
                    // If the worker advanced more than one step between calls, the skipped steps'
                    // comments are added first. For example, with previousIndex 3 and a current
                    // index of 6, comments 4 and 5 are appended, then 6.
                    if (calibrate.calibrationIndex - previousIndex > 1) {
                        for (int i = previousIndex + 1; i < calibrate.calibrationIndex; i++)
                        { textBlockCal.Text = textBlockCal.Text + '\n' + calibrationWindow.comments[i]; commentIsAlreadyWritten[calibrate.calibrationIndex] = true; }
                    }
                    textBlockCal.Text = textBlockCal.Text + '\n' + calibrationWindow.comments[calibrate.calibrationIndex]; commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                    previousIndex = calibrate.calibrationIndex;
                }
                // Step 30 ends the run: the progress text and once guard are cleared, averaging is
                // re-enabled, the index returns to 0, and reset reapplies the settings.
                if (calibrate.calibrationIndex == 30) {
                    textBlockCal.Text = ""; 
                    once = false; 
                    Oscilloscope.scopeIsbeingcalibrated = false; 
                    textBoxNumberOfAverages.IsEnabled = true;
                    calibrate.calibrationIndex = 0;
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();
                }
            }

            
            if (analyzeFreq)
            {
                // The cable resistance is measured first; the loss sweep starts only after
                // resistanceHasBeenMeasured is set.
                if (!resistanceHasBeenMeasured) { measureResistanceOfTheCable(); }
                else {
                    // The generator is retuned only when the step number changes. Step 0 uses the
                    // configured start frequency and steps 1 to 6 use 2, 3, 6, 12, 24 and 50 MHz.
                    // Any other step number keeps f at 1.
                    if (signalForLossNumber != previousSignalForLossNumber) {
                        double f = 1;
                        if (signalForLossNumber == 0) { f = startFrequencyForLossMeasurement; }
                        if (signalForLossNumber == 1) { f = 2e+6; }
                        if (signalForLossNumber == 2) { f = 3e6; }
                        if (signalForLossNumber == 3) { f = 6e6; }
                        if (signalForLossNumber == 4) { f = 12e6; }
                        if (signalForLossNumber == 5) { f = 24e6; }
                        if (signalForLossNumber == 6) { f = 50e6; }
                        ArbitraryGenerator.updateTheDDSFrequency(f); 
                        previousSignalForLossNumber = signalForLossNumber; 
                        signalFrequency = f;
                    }
                    measureTheLoss(); 
                }
            }

            // counter cycles from 0 to N - 1, so the measurements below run once every N calls;
            // for N = 4, every fourth call. N must be above 0, since the remainder by zero throws.
            counter++; counter %= numberOfDataPointsTobeAveraged;

            // Measurements pause while the signal generator is being calibrated. In loss mode,
            // measureTheLoss also runs here in addition to its call above.
            if (!SignalGenerator.calibrationIsBeingDone && counter == (numberOfDataPointsTobeAveraged - 1))
            {
                if (analyzeTDR) { getTDRInfo(); }
                if (measureCap) { measureTheCap(); }
                if (analyzeFreq) { measureTheLoss(); }
            }
            
            // While the picker is open, each target not yet finished follows the picker's current
            // color on every call as a live preview. Once coloring is done, the picker is removed
            // and every target is marked finished, so later calls do nothing here.
            if (!ColorPicker.coloringIsDone)
            {
                if(!ch1ColorIsDone) Oscilloscope.ch1C = c.SelectedColor;
                if(!ch2ColorIsDone) Oscilloscope.ch2C = c.SelectedColor;
                if(!screenColorIsDone) { screenBrush = new SolidColorBrush(c.SelectedColor); borderScreen.Background = screenBrush; }
                if(!gridColorIsDone) { GColor = c.SelectedColor; getGridLines(); }
                ch2vMore.Foreground = new System.Windows.Media.SolidColorBrush(Oscilloscope.ch2C);
                ch2vLess.Foreground = new System.Windows.Media.SolidColorBrush(Oscilloscope.ch2C);
            }
            else { mainGrid.Children.Remove(c); screenColorIsDone = true; gridColorIsDone = true; ch1ColorIsDone = true; ch2ColorIsDone = true; }

        }




        #region setnumberOfSamples && Auto && CAP METER

        private void textBoxNumberOfAverages_TextChanged(Object sender, TextChangedEventArgs e)
        { getNumberOfAverages(); }

        /// <summary>
        /// Accepts only whole numbers from 1 to maxNumberOfAveraging. Convert.ToInt16 throws on
        /// empty text, non-numbers and values outside the Int16 range, and all of these go to the
        /// catch. Invalid input keeps the previous numberOfSamples. A warning appears and the text
        /// is restored only when numberOfAveragesIsPressed is set. For example, typing 0 does
        /// nothing until Return, which then shows the warning.
        /// </summary>
        private void getNumberOfAverages()
        {
            int min = 1;
            int max = Oscilloscope.maxNumberOfAveraging;
            String warningMessage = "For the number of averages \"" + textBoxNumberOfAverages.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(min) + "and " + Convert.ToString(max) + " A blank space represents infinity for the history mode.";
            try
            {
                int inT = Convert.ToInt16(textBoxNumberOfAverages.Text);
                if (inT <= max && inT >= min)
                {
                    textBoxNumberOfAverages.Foreground = System.Windows.Media.Brushes.Black;
                    numberOfSamples = inT;
                    // A valid entry reapplies the whole setup so the new count reaches
                    // Oscilloscope.numberOfAverages.
                    getSetUp();
                }
                else { if (numberOfAveragesIsPressed) { System.Windows.MessageBox.Show(warningMessage, this.Title); textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples); } }
            }
            catch { if (numberOfAveragesIsPressed) { System.Windows.MessageBox.Show(warningMessage, this.Title); textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples); } }
        }

        private void textBoxNumberOfAverages_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The pressed flag is set only around this synchronous call, so warnings come from
            // Return and not from ordinary typing.
            if (e.Key == Key.Return) { numberOfAveragesIsPressed = true; getNumberOfAverages(); numberOfAveragesIsPressed = false; }
        }
        #endregion

        /// <summary>
        /// Removing and re-adding the options menu puts it last in mainGrid, so it shows above the
        /// other controls.
        /// </summary>
        private void buttonOptions_Click(object sender, RoutedEventArgs e) {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated) {
                mainGrid.Children.Remove(menuOptions);
                mainGrid.Children.Add(menuOptions);
            }
        }



        
    }

}
