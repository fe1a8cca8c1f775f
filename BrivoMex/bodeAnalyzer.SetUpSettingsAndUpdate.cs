/*
 * Keeps the analyzer window's buttons, labels and menu headers in step with its state fields,
 * saves and recalls those fields as a text file, writes the window image to a printer or an image
 * file, and runs the periodic tick that drives low-frequency progress, the clock label, the
 * calibration text and the live color picker. Click handlers change a field and then call
 * getSetUp, which repaints every control from the fields and finishes with getGridLines. The
 * settings file format is purely positional, so saveSetting_Click and recallSetting_Click must
 * keep the same index order. Most handlers do nothing while Oscilloscope.scopeIsbeingcalibrated is
 * set, and update is the place that clears that flag again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Windows.Threading;
using System.Threading;
using System.IO;
using Microsoft.Win32;


namespace BrivoMex
{
    public partial class bodeAnalyzer : Window
    {
        #region Gui

        /// <summary>
        /// the entire graph generation layout that includes alables and panning is done here
        /// </summary>
        public void getSetUp()
        {
            // The probe options panel is made visible on every pass, whatever the current mode.
            probeOptions.Visibility = Visibility.Visible;
            // skipTextBoxes is a one-shot flag. recallSetting_Click sets it so this pass does not
            // call getTextBoxes, and the text boxes are refilled further down from the recalled
            // fields instead. Clearing it right away means the next call reads the text boxes
            // again.
            if (!skipTextBoxes)
            {
                getTextBoxes();
            }
            skipTextBoxes = false;

            // The probe factor is shown as a number followed by X, so a setting of 10 displays
            // "10X".
            buttonCh1Probe.Content = Convert.ToString(ch1ProbeSetting) + "X";
            buttonCh2Probe.Content = Convert.ToString(ch2ProbeSetting) + "X";

            if (loop == true)
            {
                buttonInfiniteLoop.Background = paint.getOnBrush();
            }
            else
            {
                buttonInfiniteLoop.Background = paint.getOffBrush();
            }

            if (defineAmplitude == true)
            {
                buttonDefineAmplitude.Background = paint.getOnBrush();
            }
            else
            {
                buttonDefineAmplitude.Background = paint.getOffBrush();
            }

            if (defineSignal == true)
            {
                buttonDefineSignal.Background = paint.getOnBrush();
            }
            else
            {
                buttonDefineSignal.Background = paint.getOffBrush();
            }

            if (notifyFaults == true)
            {
                butttomNotifyErrors.Background = paint.getOnBrush();
            }
            else
            {
                butttomNotifyErrors.Background = paint.getOffBrush();
            }

            // The coupling choice also sets the Oscilloscope's AC/DC index for both channels: 0
            // when DC coupled, 2 when AC coupled.
            if (DCCoupled == true)
            {
                buttonDC.Background = paint.getOnBrush();
                buttonAC.Background = paint.getOffBrush();
                Oscilloscope.acDcIndexCh1 = 0;
                Oscilloscope.acDcIndexCh2 = 0;
            }
            else
            {
                buttonAC.Background = paint.getOnBrush();
                buttonDC.Background = paint.getOffBrush();
                Oscilloscope.acDcIndexCh1 = 2;
                Oscilloscope.acDcIndexCh2 = 2;
            }

            // The hardware gain registers are only touched when the coupling differs from
            // previousDCCoupled. Registers 4 and 5 are both given the negated DC flag, and
            // setDCGains is called after both are prepared.
            if (previousDCCoupled != DCCoupled)
            {
                USBDevice.getDCGainregister(4, !DCCoupled);
                USBDevice.getDCGainregister(5, !DCCoupled);
                USBDevice.setDCGains();
            }

            // Removing stackPanelImpedance before adding it keeps the panel in the collection at
            // most once and makes it the last child. In gain mode it is only removed.
            if (ImpedanceIsBeingMeasured == true)
            {
                buttonDoGain.Background = paint.getOffBrush();
                buttonDoImpedance.Background = paint.getOnBrush();
                stackPanelImpedanceAndGain.Children.Remove(stackPanelImpedance);
                stackPanelImpedanceAndGain.Children.Add(stackPanelImpedance);

            }
            else
            {
                buttonDoGain.Background = paint.getOnBrush();
                buttonDoImpedance.Background = paint.getOffBrush();
                stackPanelImpedanceAndGain.Children.Remove(stackPanelImpedance);
          

            }

            if (ch1IsReference )
            {
                buttonCh1IsRef.Background = paint.getOnBrush();

            }
            else
            {
                buttonCh1IsRef.Background = paint.getOffBrush();
            }
            if (ch2IsReference )
            {
                buttonCh2IsRef.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh2IsRef.Background = paint.getOffBrush();
            }

            if (measureSpan)
            {
                buttonFreq.Background = paint.getOnBrush();
            }
            else
            {
                buttonFreq.Background = paint.getOffBrush();
            }



            // In impedance mode the letter follows the last true flag, so inductance wins over
            // capacitance, and capacitance wins over resistance. If none of the three is set, the
            // button keeps whatever content it had before.
            if (ImpedanceIsBeingMeasured == false)
            {
                buttonGain.Content = "G";
            }
            else
            {

                if (resistance == true)
                {
                    buttonGain.Content = "R";
                }
                if (capacitance == true)
                {
                    buttonGain.Content = "C";
                }
                if (inductance == true)
                {
                    buttonGain.Content = "L";
                }
            }

            // When gain measurement is on, the zoom buttons get the neutral brush rather than the
            // on brush, so only the main toggle looks selected. When it is off, all three buttons
            // look off.
            if (ch1MeausreGain)
            {

                buttonGain.Background = paint.getOnBrush();
                buttonGainZoomIn.Background = paint.getBrush();
                buttonGainZoomOut.Background = paint.getBrush();

            }
            else
            {

                buttonGain.Background = paint.getOffBrush();
                buttonGainZoomIn.Background = paint.getOffBrush();
                buttonGainZoomOut.Background = paint.getOffBrush();
            }

            if (ch2MeausrePhase)
            {

                buttonPhase.Background = paint.getOnBrush();
                buttonPhaseZoomIn.Background = paint.getBrush();
                buttonPhaseZoomOut.Background = paint.getBrush();
            }
            else
            {

                buttonPhase.Background = paint.getOffBrush();
                buttonPhaseZoomIn.Background = paint.getOffBrush();
                buttonPhaseZoomOut.Background = paint.getOffBrush();
            }

            // Linear sweep lights the steps button, and log sweep lights the percent button, so
            // the resolution unit always matches the sweep type.
            if (linearSweep == true)
            {
                buttonLinearSweep.Background = paint.getOnBrush();
                buttonLogSweep.Background = paint.getOffBrush();
                buttonSweepPercent.Background = paint.getOffBrush();
                buttonSweepSteps.Background = paint.getOnBrush();
            }

            else
            {
                buttonLogSweep.Background = paint.getOnBrush();
                buttonLinearSweep.Background = paint.getOffBrush();
                buttonSweepPercent.Background = paint.getOnBrush();
                buttonSweepSteps.Background = paint.getOffBrush();
            }

            if (linearVerticalScale == true)
            {
                buttonLinearScale.Background = paint.getOnBrush();
                buttonVerticalLogScale.Background = paint.getOffBrush();
            }

            else
            {
                buttonVerticalLogScale.Background = paint.getOnBrush();
                buttonLinearScale.Background = paint.getOffBrush();
            }

            // The order header names the trace that is currently in front. The remove/add headers
            // instead name the action a click would take, which is the opposite of the flag.
            if (bodeCh1Order == true)
            {
                chOnTopResizedWindow.Header = "Gain On Front";

            }
            else
            {
                chOnTopResizedWindow.Header = "Phase On Front";

            }

            if (fineGridIsOn == true)
            {
                fineGrid.Header = "Remove Fine Grid";
            }
            else
            {
                fineGrid.Header = "Add Fine Grid";

            }

            if (removeGainFromThePlot == true)
            {
                removeGain.Header = "Add Gain";

            }
            else
            {
                removeGain.Header = "Remove Gain";

            }

            if (removePhaseFromThePlot == true)
            {
                removePhase.Header = "Add Phase";

            }
            else
            {
                removePhase.Header = "Remove Phase";

            }

            if (removeNoisePhaseFromThePlot == true)
            {
                removeNoisePhase.Header = "Add Noise Phase ";

            }
            else
            {
                removeNoisePhase.Header = "Remove Noise Phase ";

            }

            if (removeImpedanceFromThePlot == true)
            {
                removeImpedance.Header = "Add Impedance ";

            }
            else
            {
                removeImpedance.Header = "Remove Impedance";

            }


            // Later tests override earlier ones, so the last threshold passed picks the unit. For
            // example, a multiplier of 1E+3 passes "> 1" but not "> 1E+3", which gives "KHz". A
            // multiplier of exactly 1 gives "Hz", and anything at or below 1E-6 stays "uHz".
            buttonStartFrequencyUnit.Content = "uHz";

            if (startFrequencyMultiplier > 1E-6)
            {
                buttonStartFrequencyUnit.Content = "mHz";
            }
            if (startFrequencyMultiplier > 1E-3)
            {
                buttonStartFrequencyUnit.Content = "Hz";
            }
            if (startFrequencyMultiplier > 1)
            {
                buttonStartFrequencyUnit.Content = "KHz";
            }
            if (startFrequencyMultiplier > 1E+3)
            {
                buttonStartFrequencyUnit.Content = "MHz";
            }

            buttonStopFrequencyUnit.Content = "uHz";

            if (stopFrequencyMultiplier > 1E-6)
            {
                buttonStopFrequencyUnit.Content = "mHz";
            }
            if (stopFrequencyMultiplier > 1E-3)
            {
                buttonStopFrequencyUnit.Content = "Hz";
            }
            if (stopFrequencyMultiplier > 1)
            {
                buttonStopFrequencyUnit.Content = "KHz";
            }
            if (stopFrequencyMultiplier > 1E+3)
            {
                buttonStopFrequencyUnit.Content = "MHz";
            }

            // Frequencies are stored in hertz and shown in the chosen unit, so 2500 with a
            // multiplier of 1E+3 displays "2.5".
            TextBoxStartFreq.Text = System.Convert.ToString(startingFrequency / startFrequencyMultiplier);
            TextBoxStopFreq.Text = System.Convert.ToString(stopFrequency / stopFrequencyMultiplier);
            TextBoxSenseResistor.Text = System.Convert.ToString(senseResistor);
            TextBoxIntegrationTime.Text = System.Convert.ToString(dwellTime);
            TextBoxMeasuremntResolution.Text = System.Convert.ToString(measurementResolution);
            // The plot label scales by the inverse of the unit and uses ">=" thresholds. For
            // example, 2500 Hz passes the 1E+3 test, so it is multiplied by 1E-3 and shown as "2.5
            // KHz". Values below 1E-3, including zero, stay in uHz.
            string frequencyUnitOfPlot = " uHz";
            double frequencyMultiplierOfPlot = 1E+6;

            if (plotStartFrequency >= 1E-3)
            {
                frequencyUnitOfPlot = " mHz";
                frequencyMultiplierOfPlot = 1E+3;
            }

            if (plotStartFrequency >= 1)
            {
                frequencyUnitOfPlot = " Hz";
                frequencyMultiplierOfPlot = 1;
            }

            if (plotStartFrequency >= 1E+3)
            {
                frequencyUnitOfPlot = " KHz";
                frequencyMultiplierOfPlot = 1E-3;
            }

            if (plotStartFrequency >= 1E+6)
            {
                frequencyUnitOfPlot = " MHz";
                frequencyMultiplierOfPlot = 1E-6;
            }

            labelSignalFrequency.Content = Convert.ToString(plotStartFrequency * (frequencyMultiplierOfPlot)) + frequencyUnitOfPlot;
            // The span is measured from plotStartFrequency, not from startingFrequency.
            frequencySpan = stopFrequency - plotStartFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);
            // Amplitude and offset are held 1000 times larger than they are shown, so a stored
            // 2500 displays as "2.5".
            TextBoxSweepAmplitude.Text = Convert.ToString((peakToPeakAmplitude) / 1000.0);
            TextBoxSweepOffset.Text = Convert.ToString((offset) / 1000.0);

            // The grid is redrawn last, after every flag and scale has been applied.
            getGridLines();

        }

        /// <summary>
        /// prints the screen to the printer
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e)
        {
            // Printing is refused while a calibration is running, as are the other file actions
            // below.
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();

                    if (printDlg.ShowDialog() == true)
                    {
                        //Get the print ticket for the printer and the printable area on the page.
                        System.Printing.PrintCapabilities capabilities = printDlg.PrintQueue.GetPrintCapabilities(printDlg.PrintTicket);

                        //Get the scale ratio to scale the visual to the printable page.
                        double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth, capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                         // The window image is drawn into a rectangle as wide as the printable
                         // area and 56/99 of its height, starting at the page origin.
                         System.Windows.Size sz = new System.Windows.Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight*56/99);
                         // The window is captured at its current size in pixels at 96 DPI. The
                         // capture, not the live window, is what gets printed.
                         RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96,96, PixelFormats.Pbgra32);
                         bmp.Render(this);
                        // Create a DrawingVisual/DrawingContext
                         DrawingVisual drawVisual = new DrawingVisual();
                         DrawingContext cont = drawVisual.RenderOpen();
                         cont.DrawImage(bmp, new Rect(sz));
                         cont.Close();
                         printDlg.PrintVisual(drawVisual, "PriveLiaSpectrumPlot ");
                    }
                }
                catch (Exception excp)
                {
                    // Any failure, from the dialog through to the print queue, is reported in a
                    // message box titled with the window title.
                    MessageBox.Show(excp.Message, Title);
                }
            }
        }

        /// <summary>
        /// Saves the screen content to a file, any file with the right extebision could be saved so long as the 
        /// User knows how to get the file up.
        /// </summary>
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {

            // Menus are hidden before the calibration check, so they close even when the save is
            // refused.
            hideMenus();
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {

                    SaveFileDialog dlg = new SaveFileDialog();
                    // The dialog starts in a PriveLia folder under the user's Documents folder.
                    dlg.InitialDirectory = (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\");
                    dlg.FileName = "FrequencyAndPhasePlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";
                    Nullable<bool> result = dlg.ShowDialog();

                    // A cancelled or closed dialog gives false or null, and GetValueOrDefault
                    // turns both into false, so nothing is written.
                    if (result.GetValueOrDefault() == true && result.HasValue == true)
                    {
                        // Save document

                        int height = (int)ActualHeight;
                        int width = (int)ActualWidth;

                        RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                        rtb.Render(this);

                        string filename = dlg.FileName;

                        // The extension is lowercased so ".PNG" and ".png" pick the same encoder.
                        string ext = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                        BitmapEncoder pngEncoder;
                        // The encoder is chosen by extension alone. Any other extension, such as
                        // ".jpeg", returns without creating a file and without a message.
                        if (ext == ".bmp")
                        {
                            pngEncoder = new BmpBitmapEncoder();
                        }

                        else
                            if (ext == ".gif")
                            {
                                pngEncoder = new GifBitmapEncoder();
                            }

                            else
                                if (ext == ".png")
                                {
                                    pngEncoder = new PngBitmapEncoder();
                                }

                                else
                                    if (ext == ".jpg")
                                    {
                                        pngEncoder = new JpegBitmapEncoder();
                                    }


                                    else
                                    {
                                        return;
                                    }


                        pngEncoder.Frames.Add(BitmapFrame.Create(rtb));

                        // File.Create overwrites an existing file. The using block closes the
                        // stream even if encoding throws.
                        using (Stream s = File.Create(filename))
                        {
                            pngEncoder.Save(s);
                        }

                    }
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// Recalls and plot a previously saved screen
        /// </summary>
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog dlg = new OpenFileDialog();

                    dlg.InitialDirectory = (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\");
                    dlg.FileName = "FrequencyAndPhasePlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";

                    Nullable<bool> result = dlg.ShowDialog();

                    if (result.GetValueOrDefault() == true && result.HasValue == true)
                    {
                        string filename = dlg.FileName;
                        // The chosen image is not loaded into this window. It is handed to the
                        // program the operating system associates with its file type.
                        System.Diagnostics.Process.Start(filename);

                    }
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message, this.Title);
                }
            }

        }

        /// <summary>
        /// rescale the x and y axis to default
        /// </summary>
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // reset restores the default axis scaling.
                reset();
            }
        }

        /// <summary>
        /// Resets the colors of different components
        /// </summary>
        private void resetColors()
        {
            // These are the default colors: yellow gain trace, cyan phase trace, black screen and
            // white grid. getColors then applies them to the plot.
            bodeGainC = ColorConverter.getColor("#ffff00");
            bodePhaseC = ColorConverter.getColor("#00ffff");
            screenBrush = new SolidColorBrush(Colors.Black);
            borderScreen.Background = screenBrush;
            GColor = Colors.White;
            getColors();

        }

        /// <summary>
        /// Saves the current screen setting to a file
        /// </summary>
        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.InitialDirectory = (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\");

                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.FileName = "FrequencyAndPhaseSettings.txt";
                    dlg.DefaultExt = ".txt";
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result.GetValueOrDefault() == true && result.HasValue == true)
                    {

                        // The file always has 53 lines, and each setting lives at a fixed line
                        // index. Slots 11, 25, 51 and 52 are never filled, and WriteAllLines
                        // writes their null entries as empty lines. recallSetting_Click reads back
                        // by the same indices, so adding or reordering a setting must be done in
                        // both methods.
                        string[] allSettings = new string[53];

                        int m = 0;

                        string filename = dlg.FileName;
                        // Booleans are written as "True" or "False", which Convert.ToBoolean
                        // parses on recall.
                        allSettings[m] = Convert.ToString(fineGridIsOn); m++;//   0
                        allSettings[m] = Convert.ToString(internalIsRefrence); m++;//                   1
                        allSettings[m] = Convert.ToString(ch2IsReference); m++;//                   2
                        allSettings[m] = Convert.ToString(ch1IsReference); m++;//                   3
                        allSettings[m] = Convert.ToString(linearSweep); m++;//                   4
                        allSettings[m] = Convert.ToString(ch1MeausreGain); m++;//                   5
                        allSettings[m] = Convert.ToString(measureSpan); m++;//                           6
                        allSettings[m] = Convert.ToString(DCCoupled); m++;//                         7
                        allSettings[m] = Convert.ToString(ch2MeausrePhase); m++;//                   8
                        allSettings[m] = Convert.ToString(bodeCh1Order); m++;//                       9
                        allSettings[m] = Convert.ToString(fitToSizePlot); m++;//                      10
                        m++;// 11
                        // Numbers are formatted with the current culture, and recall parses them
                        // with the current culture. A file therefore reads back only where the
                        // decimal separator is the same.
                        allSettings[m] = Convert.ToString(dwellTime); m++;//                             12
                        allSettings[m] = Convert.ToString(senseResistor); m++;//                 13
                        allSettings[m] = Convert.ToString(measurementResolution); m++;//               14
                        allSettings[m] = Convert.ToString(startFrequencyMultiplier); m++;//             15
                        allSettings[m] = Convert.ToString(stopFrequencyMultiplier); m++;//              16
                        allSettings[m] = Convert.ToString(startingFrequency); m++;//                     17
                        allSettings[m] = Convert.ToString(stopFrequency); m++;//                         18
                        allSettings[m] = Convert.ToString(sweepResolution); m++;//                    19
                        allSettings[m] = Convert.ToString(peakToPeakAmplitude); m++;//                         20
                        allSettings[m] = Convert.ToString(offset); m++;//                                         21
                        // Colors are written in their "#AARRGGBB" text form. The screen brush's
                        // text form is its color as well, which BrushConverter parses back on
                        // recall.
                        allSettings[m] = Convert.ToString(bodeGainC); m++;// 22
                        allSettings[m] = Convert.ToString(bodePhaseC); m++;// 23
                        allSettings[m] = Convert.ToString(screenBrush); m++;// 24
                        m++;// 25
                        allSettings[m] = Convert.ToString(GColor); m++;//                              26
                        allSettings[m] = Convert.ToString(ImpedanceIsBeingMeasured); m++;// 27
                        allSettings[m] = Convert.ToString(resistance); m++;// 28
                        allSettings[m] = Convert.ToString(capacitance); m++;// 29
                        allSettings[m] = Convert.ToString(inductance); m++;// 30
                        allSettings[m] = Convert.ToString(gainPlotTopScale); m++;// 31 
                        allSettings[m] = Convert.ToString(gainPlotBottom); m++;// 32
                        allSettings[m] = Convert.ToString(phasePlotTopScale); m++;// 33 
                        allSettings[m] = Convert.ToString(phasePlotBottomScale); m++;// 34
                        allSettings[m] = Convert.ToString(resistancePlotTopScale); m++;// 35
                        allSettings[m] = Convert.ToString(resistancePlotBottomScale); m++;// 36
                        allSettings[m] = Convert.ToString(capacitancePlotTopScale); m++;// 37
                        allSettings[m] = Convert.ToString(capacitancePlotBottomScale); m++;// 38 
                        allSettings[m] = Convert.ToString(inductancePlotTopScale); m++;// 39
                        allSettings[m] = Convert.ToString(inductancePlotBottomScale); m++;// 40
                        allSettings[m] = Convert.ToString(gainRange); m++;// 41
                        allSettings[m] = Convert.ToString(phaseRange); m++;// 42
                        allSettings[m] = Convert.ToString(resistanceRange); m++;// 43
                        allSettings[m] = Convert.ToString(capacitanceRange); m++;// 44
                        allSettings[m] = Convert.ToString(inductanceRange); m++;// 45
                        allSettings[m] = Convert.ToString(inputImpedanceIs50); m++;// 46
                        allSettings[m] = Convert.ToString(ch1ProbeSetting); m++;// 47
                        allSettings[m] = Convert.ToString(ch2ProbeSetting); m++;// 48
                        allSettings[m] = Convert.ToString(notifyFaults); m++;// 49
                        allSettings[m] = Convert.ToString(linearVerticalScale); m++;//50


                        File.WriteAllLines(filename, allSettings);

                    }
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// load previously setup
        /// </summary>
        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            // Recall also waits for graphIscomplete, so settings are not swapped in while a graph
            // is still being built.
            if (!Oscilloscope.scopeIsbeingcalibrated && graphIscomplete == true)
            {
                try
                {
                    OpenFileDialog dlg = new OpenFileDialog();

                    dlg.InitialDirectory = (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\");
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.DefaultExt = ".txt";

                    Nullable<bool> result = dlg.ShowDialog();

                    if (result.GetValueOrDefault() == true && result.HasValue == true)
                    {
                        string filename = dlg.FileName;
                        // The buffer holds at most 53 lines. A longer file throws when the 54th
                        // line is stored, and the exception is caught below. A shorter file leaves
                        // null entries, which Convert turns into false or 0.
                        string[] allsettings = new string[53];
                        int index = 0;
                        foreach (string line in File.ReadAllLines(filename))
                        {
                            allsettings[index] = line;
                            index++;
                        }

                        int n = 0;
                        // Fields are assigned one at a time. If a line fails to parse, the fields
                        // already set keep their new values, and the error is shown in the message
                        // box.
                        fineGridIsOn = Convert.ToBoolean(allsettings[n]); n++; //0
                        internalIsRefrence = Convert.ToBoolean(allsettings[n]); n++;//1
                        ch2IsReference = Convert.ToBoolean(allsettings[n]); n++;//2
                        ch1IsReference = Convert.ToBoolean(allsettings[n]); n++;//3
                        linearSweep = Convert.ToBoolean(allsettings[n]); n++;//4
                        ch1MeausreGain = Convert.ToBoolean(allsettings[n]); n++;//5
                        measureSpan = Convert.ToBoolean(allsettings[n]); n++;//6
                        DCCoupled = Convert.ToBoolean(allsettings[n]); n++;//7
                        ch2MeausrePhase = Convert.ToBoolean(allsettings[n]); n++;//8
                        bodeCh1Order = Convert.ToBoolean(allsettings[n]); n++;//9
                        fitToSizePlot = Convert.ToBoolean(allsettings[n]); n++; //10
                        n++;// 11
                        dwellTime = Convert.ToDouble(allsettings[n]); n++;//12
                        senseResistor = Convert.ToDouble(allsettings[n]); n++;//13
                        measurementResolution = Convert.ToDouble(allsettings[n]); n++;//14
                        startFrequencyMultiplier = Convert.ToDouble(allsettings[n]); n++;//15
                        stopFrequencyMultiplier = Convert.ToDouble(allsettings[n]); n++;//16
                        startingFrequency = Convert.ToDouble(allsettings[n]); n++; // 17
                        stopFrequency = Convert.ToDouble(allsettings[n]); n++;//18
                        sweepResolution = Convert.ToDouble(allsettings[n]); n++;//19
                        peakToPeakAmplitude = Convert.ToDouble(allsettings[n]); n++;//20
                        offset = Convert.ToDouble(allsettings[n]); n++;//21
                        bodeGainC = ColorConverter.getColor(allsettings[n]); n++;//22
                        bodePhaseC = ColorConverter.getColor(allsettings[n]); n++;//23
                        // The brush string must parse to a SolidColorBrush for the cast to
                        // succeed. The screen border takes the new brush at once rather than
                        // waiting for getSetUp.
                        screenBrush = (SolidColorBrush)(new BrushConverter().ConvertFromString(allsettings[n])); n++;//24
                        borderScreen.Background = screenBrush;
                        n++;// 25
                        GColor = ColorConverter.getColor(allsettings[n]); n++;//26
                        ImpedanceIsBeingMeasured = Convert.ToBoolean(allsettings[n]); n++;//27
                        resistance = Convert.ToBoolean(allsettings[n]); n++;//28
                        capacitance = Convert.ToBoolean(allsettings[n]); n++;//29
                        inductance = Convert.ToBoolean(allsettings[n]); n++;//30
                        gainPlotTopScale = Convert.ToDouble(allsettings[n]); n++;//31
                        gainPlotBottom = Convert.ToDouble(allsettings[n]); n++;//32
                        phasePlotTopScale = Convert.ToDouble(allsettings[n]); n++;//33
                        phasePlotBottomScale = Convert.ToDouble(allsettings[n]); n++;//34
                        resistancePlotTopScale = Convert.ToDouble(allsettings[n]); n++;//35
                        resistancePlotBottomScale = Convert.ToDouble(allsettings[n]); n++;//36
                        capacitancePlotTopScale = Convert.ToDouble(allsettings[n]); n++;//37
                        capacitancePlotBottomScale = Convert.ToDouble(allsettings[n]); n++;//38
                        inductancePlotTopScale = Convert.ToDouble(allsettings[n]); n++;//39
                        inductancePlotBottomScale = Convert.ToDouble(allsettings[n]); n++;//40
                        gainRange = Convert.ToDouble(allsettings[n]); n++;//41
                        phaseRange = Convert.ToDouble(allsettings[n]); n++;//42
                        resistanceRange = Convert.ToDouble(allsettings[n]); n++;//43
                        capacitanceRange = Convert.ToDouble(allsettings[n]); n++;//44
                        inductanceRange = Convert.ToDouble(allsettings[n]); n++;//45
                        inputImpedanceIs50 = Convert.ToBoolean(allsettings[n]); n++;//46
                        ch1ProbeSetting = Convert.ToInt32(allsettings[n]); n++;//47
                        ch2ProbeSetting = Convert.ToInt32(allsettings[n]); n++;//48
                        notifyFaults = Convert.ToBoolean(allsettings[n]); n++;//49
                        linearVerticalScale = Convert.ToBoolean(allsettings[n]); n++;//50


                        // Skipping getTextBoxes keeps the text boxes from overwriting the recalled
                        // fields. getSetUp then writes those fields into the boxes. The plot is
                        // cleared last, because data drawn under the old settings no longer
                        // matches them.
                        skipTextBoxes = true;
                        getSetUp();
                        getGridLines();
                        clearScreen();

                    }
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message, this.Title);
                }
            }
        }

        /// <summary>
        /// toggle frequency measurement 
        /// </summary>
        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                // Each toggle flips its flag and calls getSetUp, which repaints the buttons and
                // also reads the text boxes on that pass.
                measureSpan = !measureSpan;
                getSetUp();
            }
        }

        /// <summary>
        /// Toggle relative volatage measurenets
        /// </summary>
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                ch1MeausreGain = !ch1MeausreGain;
                getSetUp();
            }
        }
        /// <summary>
        /// Togles channel2's relative voltage measuremnet off
        /// </summary>
        private void ch2DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                ch2MeausrePhase = !ch2MeausrePhase;
                getSetUp();
            }
        }

        /// <summary>
        /// Does a scope calibration, the user is tasked with a tedious task hoveer the reward is of a calibrated instrument.
        /// </summary>
        private void doCalibration()
        {
            // This runs on the worker thread that update starts, not on the UI thread.
            calibrate.calibrateScope();

        }

        /// <summary>
        /// Collects the frequency wave form, performs the fast forier transform and resets the combo frequency arrays for plotting,
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            // update is the window's periodic tick handler, and every part below runs on each
            // tick.
            double ProgressBarStatus;

            // Progress is only tracked for signals below the hardware timing threshold. The
            // percentage is 100 × dataPoint / lowFreqFFtLength, so 256 of 1024 points shows
            // "Progress 25.0000%". The sample clock is re-enabled on every tick in this range.
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold )
            {

                ProgressBarStatus = ((100.0 * dataPoint) / lowFreqFFtLength);
                labelProgressBar.Content = "Progress " + String.Format("{0:0.0000}", ProgressBarStatus) + "%";
                sampleClock.Enabled = true;
                // Processing needs both collected data and a savedGain array. Clearing the flag
                // before performProcess means one data set is processed only once, even though the
                // tick repeats.
                if (dataHasBeenCollected == true && savedGain != null)
                {
                    dataHasBeenCollected = false;
                    performProcess();
                }

            }

            
            // The quoted block in the format adds leading spaces, and the result is padded to 155
            // characters. Because the format stops at minutes, the label is written about once a
            // minute instead of on every tick.
            string currentTime = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != currentTime)
            {
                labelTime.Content = currentTime;
                previousTime = currentTime;
            }

            if (Oscilloscope.scopeIsbeingcalibrated == true)
            {
                // Setting stopTheTimer to false here and back to true when calibration ends
                // brackets the whole calibration run.
                Oscilloscope.stopTheTimer = false;
                disableControls();
                // A new Thread object is created on every calibration tick, but it is started only
                // on the first tick of a run, when once is false.
                Thread calibrationThread = new Thread(doCalibration);

                if (once != true)
                {
                    once = true;

                    // Removing and re-adding textBlockCal makes it the last child of mainGrid, so
                    // it is drawn above the plot, and it is never added twice.
                    mainGrid.Children.Remove(textBlockCal);
                    mainGrid.Children.Add(textBlockCal);
                    calibrationThread.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";
                    SignalGenerator.calibrationIsBeingDone = true;
                    // The 31 flags cover calibration indices 0 to 30. Each one records whether
                    // that step's comment has already been shown.
                    for (int i = 0; i < 31; i++)
                    {
                        commentIsAlreadyWritten[i] = false;
                    }
                }

                // Each step's comment is appended once. If the index has jumped by more than one
                // since the last tick, the skipped steps' comments are appended first. For
                // example, going from index 3 to 6 adds comments 4 and 5, then 6.
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {
                    if (calibrate.calibrationIndex - previousIndex > 1)
                    {
                        for (int i = previousIndex + 1; i < calibrate .calibrationIndex; i++)
                        {
                            textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[i];
                            commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                        }
                    }
                    
                    textBlockCal.Text = textBlockCal.Text + "\n" + calibrationWindow.comments[calibrate.calibrationIndex];
                    commentIsAlreadyWritten[calibrate.calibrationIndex] = true;
                   
                    previousIndex = calibrate.calibrationIndex;
                
                }
                
                // Index 30 is the final step. The text is cleared, the flags are reset and the
                // window is returned to its normal state with reset and enableControls.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = "";
                    once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    calibrate.calibrationIndex = 0;
                    calibrationThread.Abort();
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();
                    enableControls();
                    Oscilloscope.stopTheTimer = true;
                }
            }

            // While the color picker c is open, each tick copies its selection to the plot and
            // redraws, so the user sees the color live. Once it reports done, the picker is
            // removed, and all four done flags are set so refreshColors stops changing anything.
            if (ColorPicker.coloringIsDone == false)
            {   
                refreshColors();
                refreshTheGainOrImpedanceAndPhasePlot();
            }
            else
            {
                mainGrid.Children.Remove(c);
                screenColorIsDone = true;
                gridColorIsDone = true;
                gainColorIsDone = true;
                phaseColorIsDone = true;
                
            }

          
          
        }

        /// <summary>
        /// Refereshes the grid lines colors
        /// </summary>
        private void refreshColors()
        {
            // Only the targets whose done flag is false follow the picker's current selection. The
            // gain and phase traces are then recolored by their own helpers.
            if (gainColorIsDone == false)
            {
                bodeGainC = c.SelectedColor;
                getGainColor();

            }

            if (phaseColorIsDone == false)
            {
                bodePhaseC = c.SelectedColor;
                getPhaseColor();

            }

            if (screenColorIsDone == false)
            {
                screenBrush = new SolidColorBrush(c.SelectedColor);
                borderScreen.Background = screenBrush;

            }

            // Redrawing the grid adds new elements to mainGrid. Removing and re-adding the picker
            // puts it back as the last child, so it stays drawn above the grid lines.
            if (gridColorIsDone == false)
            {
                GColor = c.SelectedColor;
                getGridLines();
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
            }
                   
        }

        #endregion gui

    }


}
