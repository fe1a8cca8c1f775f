/*
 * Keeps the gain/phase analyzer window's controls in step with its state fields, and handles its
 * file, print and timer events. getSetUp is the hub: each toggle handler here flips one flag and
 * calls it, and it repaints button brushes, menu headers, unit labels and text boxes from those
 * fields. It pushes coupling changes to the USB device only when they differ from the last pushed
 * value. Settings are saved one value per line by array position and recalled in the same order,
 * and then getSetUp runs with skipTextBoxes set so the text boxes are refilled from the recalled
 * fields. The update tick drives progress, the clock label and live colour picking, and plots can
 * be printed, saved as images, opened in the shell or exported as text or CSV.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Printing;
using System.Diagnostics;

namespace DorroVex
{
    public partial class bodeAnalyzer : Window
    {
        /// <summary>
        /// Rebuilds every on/off brush, label and text box from the current fields, so it must run
        /// after any field change that should show on screen. Callers set skipTextBoxes to keep
        /// getTextBoxes from running for one pass, and the method clears the flag again.
        /// </summary>
        public void getSetUp()
        {
            // Shutdown only requests the exit; the rest of this method still runs and updates the
            // controls.
            if (InitializeTheInstrument.dll)
            {
                Application.Current.Shutdown();
            }
            probeOptions.Visibility = Visibility.Hidden;
            if (!skipTextBoxes)
            {
                getTextBoxes();
            }
            // The skip applies to a single call only, so the next getSetUp reads the text boxes
            // again.
            skipTextBoxes = false;

            buttonCh1Probe.Content = Convert.ToString(Oscilloscope.ch1ProbeSetting) + "X";
            buttonCh2Probe.Content = Convert.ToString(Oscilloscope.ch2ProbeSetting) + "X";

            if (loop)
            {
                buttonInfiniteLoop.Background = paint.getOnBrush();
            }
            else
            {
                buttonInfiniteLoop.Background = paint.getOffBrush();
            }

            if (defineAmplitude)
            {
                buttonDefineAmplitude.Background = paint.getOnBrush();
            }
            else
            {
                buttonDefineAmplitude.Background = paint.getOffBrush();
            }

            if (defineSignal)
            {
                buttonDefineSignal.Background = paint.getOnBrush();
            }
            else
            {
                buttonDefineSignal.Background = paint.getOffBrush();
            }

            if (notifyFaults)
            {
                butttomNotifyErrors.Background = paint.getOnBrush();
            }
            else
            {
                butttomNotifyErrors.Background = paint.getOffBrush();
            }

            // The coupling index written to both channels is 0 for DC and 2 for AC, and it is set
            // on every call even when the coupling has not changed.
            if (DCCoupled)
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
            // The hardware registers 4 and 5 are rewritten only when coupling differs from the
            // last value sent, so repeated getSetUp calls do not resend them. Both registers are
            // staged first, and setDCGains then applies them together.
            if (previousDCCoupled != DCCoupled)
            {
                USBDevice.getDCGainregister(4, !DCCoupled);
                USBDevice.getDCGainregister(5, !DCCoupled);
                USBDevice.setDCGains();
                previousDCCoupled = DCCoupled;
            }
            if (ImpedanceIsBeingMeasured)
            {
                buttonDoGain.Background = paint.getOffBrush();
                buttonDoImpedance.Background = paint.getOnBrush();
                // Removing before adding keeps the impedance panel from appearing twice when
                // getSetUp runs repeatedly in impedance mode, and it also moves the panel to the
                // end of the stack.
                stackPanelImpedanceAndGain.Children.Remove(stackPanelImpedance);
                stackPanelImpedanceAndGain.Children.Add(stackPanelImpedance);
            }
            else
            {
                buttonDoGain.Background = paint.getOnBrush();
                buttonDoImpedance.Background = paint.getOffBrush();
                stackPanelImpedanceAndGain.Children.Remove(stackPanelImpedance);
            }

            if (ch1IsReference)
            {
                buttonCh1IsRef.Background = paint.getOnBrush();
            }
            else
            {
                buttonCh1IsRef.Background = paint.getOffBrush();
            }
            if (ch2IsReference)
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
            if(! ImpedanceIsBeingMeasured)
            {
                buttonGain.Content = "G";
            }
            else
            {
                // The checks are independent, so if more than one flag is true the last match wins
                // (L over C over R). If none is true, the label keeps its previous text.
                if (resistance)
                {
                    buttonGain.Content = "R";
                }
                if (capacitance)
                {
                    buttonGain.Content = "C";
                }
                if(inductance)
                {
                    buttonGain.Content = "L";
                }
            }
            // The zoom buttons take the neutral brush while the gain trace is on and the off brush
            // while it is off, so the highlight shows whether zoom applies.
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

            // A linear sweep highlights the step-count resolution button, and a log sweep
            // highlights the percent button, so the sweep-resolution unit follows the sweep type.
            if (linearSweep)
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
            if (linearVerticalScale)
            {
                buttonLinearScale.Background = paint.getOnBrush();
                buttonVerticalLogScale.Background = paint.getOffBrush();
            }
            else
            {
                buttonVerticalLogScale.Background = paint.getOnBrush();
                buttonLinearScale.Background = paint.getOffBrush();
            }
            if (bodeCh1Order)
            {
                chOnTopResizedWindow.Header = "Gain On Front";
            }
            else
            {
                chOnTopResizedWindow.Header = "Phase On Front";
            }
            if (fineGridIsOn)
            {
                fineGrid.Header = "Remove Fine Grid";
            }
            else
            {
                fineGrid.Header = "Add Fine Grid";
            }
            if (removeGainFromThePlot)
            {
                removeGain.Header = "Add Gain";
            }
            else
            {
                removeGain.Header = "Remove Gain";
            }
            if (removePhaseFromThePlot)
            {
                removePhase.Header = "Add Phase";
            }
            else
            {
                removePhase.Header = "Remove Phase";
            }
            if (removeNoisePhaseFromThePlot)
            {
                removeNoisePhase.Header = "Add Noise Phase ";
            }
            else
            {
                removeNoisePhase.Header = "Remove Noise Phase ";
            }
            if (removeImpedanceFromThePlot)
            {
                removeImpedance.Header = "Add Impedance ";
            }
            else
            {
                removeImpedance.Header = "Remove Impedance";
            }

            // The unit starts at uHz and each later test that passes overrides it, so the largest
            // threshold the multiplier exceeds decides the unit. For example, a multiplier of 1000
            // passes the 1.0 test but not the 1000.0 test, giving "KHz"; a multiplier of exactly
            // 1.0 gives "Hz".
            buttonStartFrequencyUnit.Content = "uHz";

            if (startFrequencyMultiplier > 0.000001)
            {
                buttonStartFrequencyUnit.Content = "mHz";
            }
            if (startFrequencyMultiplier > 0.001)
            {
                buttonStartFrequencyUnit.Content = "Hz";
            }
            if (startFrequencyMultiplier > 1.0)
            {
                buttonStartFrequencyUnit.Content = "KHz";
            }
            if (startFrequencyMultiplier > 1000.0)
            {
                buttonStartFrequencyUnit.Content = "MHz";
            }
            // This uses the same strict-greater cascade as the start unit, applied to the stop
            // multiplier.
            buttonStopFrequencyUnit.Content = "uHz";

            if (stopFrequencyMultiplier > 0.000001)
            {
                buttonStopFrequencyUnit.Content = "mHz";
            }
            if (stopFrequencyMultiplier > 0.001)
            {
                buttonStopFrequencyUnit.Content = "Hz";
            }
            if (stopFrequencyMultiplier > 1.0)
            {
                buttonStopFrequencyUnit.Content = "KHz";
            }
            if (stopFrequencyMultiplier > 1000.0)
            {
                buttonStopFrequencyUnit.Content = "MHz";
            }
            // The boxes show frequencies in the selected unit: a start of 2500 Hz with multiplier
            // 1000 displays as 2.5.
            TextBoxStartFreq.Text = Convert.ToString(startingFrequency / startFrequencyMultiplier);
            TextBoxStopFreq.Text = Convert.ToString(stopFrequency / stopFrequencyMultiplier);
            TextBoxSenseResistor.Text = Convert.ToString(senseResistor);
            TextBoxIntegrationTime.Text = Convert.ToString(dwellTime);
            TextBoxMeasuremntResolution.Text = Convert.ToString(measurementResolution);
            // Here the thresholds are inclusive (>=), unlike the multiplier cascade above, and
            // FFunit converts hertz to the chosen unit. For example, 2500 Hz passes the 1000.0
            // test, giving FFunit 0.001 and a label of "2.5 KHz". Anything below 0.001 Hz stays in
            // uHz, scaled by 1e6.
            string textUnit = " uHz";
            double FFunit = 1000000.0;
            if (plotStartFrequency >= .001)
            {
                textUnit = " mHz";
                FFunit = 1000.0;
            }
            if (plotStartFrequency >= 1.0)
            {
                textUnit = " Hz";
                FFunit = 1.0;
            }
            if (plotStartFrequency >= 1000.0)
            {
                textUnit = " KHz";
                FFunit = 0.001;
            }
            if (plotStartFrequency >= 1000000.0)
            {
                textUnit = " MHz";
                FFunit = 0.000001;
            }
            labelSignalFrequency.Content = Convert.ToString(plotStartFrequency * FFunit) + textUnit;
            // The span is measured from the plot start rather than from startingFrequency, so the
            // two can give different spans.
            frequencySpan = stopFrequency - plotStartFrequency;
            TextBoxSweepResolution.Text = Convert.ToString(sweepResolution);
            // Amplitude and offset are stored at 1000 times the displayed value: a stored 1500
            // shows as 1.5.
            TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000.0);
            TextBoxSweepOffset.Text = Convert.ToString(offset / 1000.0);
            getGridLines();
        }

        /// <summary>
        /// Prints a snapshot of the whole window, not a redrawn plot, and does nothing while the
        /// scope is calibrating. Any print failure is reported in a message box titled with the
        /// window title.
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                    if ((bool)printDialog.ShowDialog().GetValueOrDefault())
                    {
                        PrintCapabilities printCapabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                        Math.Min(printCapabilities.PageImageableArea.ExtentWidth / this.ActualWidth, printCapabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                        // The target rectangle takes the full imageable width but only 56/99 of
                        // its height, so the window bitmap is stretched to that shape rather than
                        // keeping the window's own aspect ratio.
                        Size size = new Size(printCapabilities.PageImageableArea.ExtentWidth, printCapabilities.PageImageableArea.ExtentHeight*56.0/99.0);
                        // The window is rendered at 96 dpi, so pixel size equals its
                        // device-independent size. Pbgra32 is a pixel format that
                        // RenderTargetBitmap accepts.
                        RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96.0, 96.0, System.Windows.Media.PixelFormats.Pbgra32);
                        renderTargetBitmap.Render(this);
                        DrawingVisual drawingVisual = new DrawingVisual();
                        DrawingContext drawingContext = drawingVisual.RenderOpen();
                        drawingContext.DrawImage(renderTargetBitmap, new System.Windows.Rect(size));
                        drawingContext.Close();
                        printDialog.PrintVisual(drawingVisual, "PriveLiaSpectrumPlot ");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Captures the window as a bitmap and encodes it by the extension of the chosen file name.
        /// hideMenus runs before the dialog and the capture.
        /// </summary>
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    saveFileDialog.FileName = "FrequencyAndPhasePlot";
                    saveFileDialog.DefaultExt = ".bmp";
                    saveFileDialog.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    if ((bool)saveFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        int height = (int)ActualHeight;
                        int width = (int)ActualWidth;

                        RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(width, height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
                        renderTargetBitmap.Render(this);
                        string fileName = saveFileDialog.FileName;
                        // Lower-casing the extension lets ".PNG" and ".png" pick the same encoder.
                        string str = System.IO.Path.GetExtension(saveFileDialog.FileName).ToLower();
                        BitmapEncoder bitmapEncoder;
                        if (str == ".bmp")
                        {
                            bitmapEncoder = new BmpBitmapEncoder();
                        }
                        else if (str == ".gif")
                        {
                            bitmapEncoder = new GifBitmapEncoder();
                        }
                        else if (str == ".png")
                        {
                            bitmapEncoder = new PngBitmapEncoder();
                        }
                        else
                        {
                            // Any extension other than the four supported ones leaves the method
                            // without creating a file.
                            if (!(str == ".jpg"))
                            {
                                return;
                            }
                            bitmapEncoder = new JpegBitmapEncoder();
                        }
                        bitmapEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                        // File.Create overwrites an existing file of that name, and the using
                        // block closes the stream even if encoding throws.
                        using (Stream stream = System.IO.File.Create(fileName))
                        {
                            bitmapEncoder.Save(stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Hands the chosen image to the shell; UseShellExecute is required so the file opens with
        /// its associated application rather than being run as a program.
        /// </summary>
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openFileDialog.FileName = "FrequencyAndPhasePlot";
                    openFileDialog.DefaultExt = ".bmp";
                    openFileDialog.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    if ((bool)openFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        string fileName = openFileDialog.FileName;
                        Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });                    
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// The reset is ignored while the scope is calibrating.
        /// </summary>
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                reset();
            }
        }
        /// <summary>
        /// Restores the default gain, phase and grid colours and the menu's screen brush, then lets
        /// getColors apply them to the plot.
        /// </summary>
        private void resetColors()
        {
            bodeGainC = ColorConverter.getColor("#ffff00");
            bodePhaseC = ColorConverter.getColor("#00ffff");
            screenBrush = Menu.screenColorBrush;
            this.borderScreen.Background = screenBrush;
            GColor = System.Windows.Media.Colors.White;
            getColors();
        }
        /// <summary>
        /// Writes the settings as plain lines, one value per array slot. A value's position alone
        /// ties it to its field, so any change to the order or indices here must be matched in
        /// recallSetting_Click. Colours and the brush are written in their ToString form so they
        /// can be parsed back on recall.
        /// </summary>
        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    saveFileDialog.Filter = "(*.txt)|*.txt";
                    saveFileDialog.FileName = "FrequencyAndPhaseSettings.txt";
                    saveFileDialog.DefaultExt = ".txt";
                    if ((bool)saveFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        // The array has 53 slots but only the indices assigned below get values;
                        // slot 25 and slots 51–52 are not assigned.
                        string[] setting = new string[53];
                        string fileName = saveFileDialog.FileName;
                        setting[0] = Convert.ToString(fineGridIsOn);
                        setting[1] = Convert.ToString(internalIsRefrence);
                        setting[2] = Convert.ToString(ch2IsReference);
                        setting[3] = Convert.ToString(ch1IsReference);
                        setting[4] = Convert.ToString(linearSweep);
                        setting[5] = Convert.ToString(ch1MeausreGain);
                        setting[6] = Convert.ToString(measureSpan);
                        setting[7] = Convert.ToString(DCCoupled);
                        setting[8] = Convert.ToString(ch2MeausrePhase);
                        setting[9] = Convert.ToString(bodeCh1Order);
                        setting[10] = Convert.ToString(fitToSizePlot);
                        setting[11] = Convert.ToString(numberOfPlots);
                        setting[12] = Convert.ToString(dwellTime);
                        setting[13] = Convert.ToString(senseResistor);
                        setting[14] = Convert.ToString(measurementResolution);
                        setting[15] = Convert.ToString(startFrequencyMultiplier);
                        setting[16] = Convert.ToString(stopFrequencyMultiplier);
                        setting[17] = Convert.ToString(startingFrequency);
                        setting[18] = Convert.ToString(stopFrequency);
                        setting[19] = Convert.ToString(sweepResolution);
                        setting[20] = Convert.ToString(peakToPeakAmplitude);
                        setting[21] = Convert.ToString(offset);
                        setting[22] = Convert.ToString(bodeGainC);
                        setting[23] = Convert.ToString(bodePhaseC);
                        setting[24] = Convert.ToString(screenBrush);
                        setting[26] = Convert.ToString(GColor);
                        setting[27] = Convert.ToString(ImpedanceIsBeingMeasured);
                        setting[28] = Convert.ToString(resistance);
                        setting[29] = Convert.ToString(capacitance);
                        setting[30] = Convert.ToString(inductance);
                        setting[31] = Convert.ToString(gainPlotTopScale);
                        setting[32] = Convert.ToString(gainPlotBottom);
                        setting[33] = Convert.ToString(phasePlotTopScale);
                        setting[34] = Convert.ToString(phasePlotBottomScale);
                        setting[35] = Convert.ToString(resistancePlotTopScale);
                        setting[36] = Convert.ToString(resistancePlotBottomScale);
                        setting[37] = Convert.ToString(capacitancePlotTopScale);
                        setting[38] = Convert.ToString(capacitancePlotBottomScale);
                        setting[39] = Convert.ToString(inductancePlotTopScale);
                        setting[40] = Convert.ToString(inductancePlotBottomScale);
                        setting[41] = Convert.ToString(gainRange);
                        setting[42] = Convert.ToString(phaseRange);
                        setting[43] = Convert.ToString(resistanceRange);
                        setting[44] = Convert.ToString(capacitanceRange);
                        setting[45] = Convert.ToString(inductanceRange);
                        setting[46] = Convert.ToString(inputImpedanceIs50);
                        setting[47] = Convert.ToString(Oscilloscope.ch1ProbeSetting);
                        setting[48] = Convert.ToString(Oscilloscope.ch2ProbeSetting);
                        setting[49] = Convert.ToString(notifyFaults);
                        setting[50] = Convert.ToString(linearVerticalScale);
                        // WriteAllLines replaces any existing file at this path.
                        System.IO.File.WriteAllLines(fileName, setting);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        /// <summary>
        /// Runs only when no calibration is active and graphIscomplete is set. It reads the
        /// settings back by line position, in the same order saveSetting_Click wrote them. Any
        /// parse or read error is caught and shown in a message box titled with the window title,
        /// and fields assigned before the error keep their new values.
        /// </summary>
        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            
            if (!Oscilloscope.scopeIsbeingcalibrated && graphIscomplete)
            {
                try
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    openFileDialog.Filter = "(*.txt)|*.txt";
                    openFileDialog.DefaultExt = ".txt";
                    if ((bool)openFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        string fileName = openFileDialog.FileName;
                        string[] setting = new string[53];
                        int num = 0;
                        // A file with more than 53 lines throws an index error here, and the catch
                        // reports it before any field is changed. A shorter file leaves the
                        // remaining slots null, and the Convert calls turn a null into false or 0.
                        foreach (string line in System.IO.File.ReadAllLines(fileName))
                        {
                            setting[num] = line;
                            num++;
                        }
                        fineGridIsOn = Convert.ToBoolean(setting[0]);
                        internalIsRefrence = Convert.ToBoolean(setting[1]);
                        ch2IsReference = Convert.ToBoolean(setting[2]);
                        ch1IsReference = Convert.ToBoolean(setting[3]);
                        linearSweep = Convert.ToBoolean(setting[4]);
                        ch1MeausreGain = Convert.ToBoolean(setting[5]);
                        measureSpan = Convert.ToBoolean(setting[6]);
                        DCCoupled = Convert.ToBoolean(setting[7]);
                        ch2MeausrePhase = Convert.ToBoolean(setting[8]);
                        bodeCh1Order = Convert.ToBoolean(setting[9]);
                        fitToSizePlot = Convert.ToBoolean(setting[10]);
                        numberOfPlots = Convert.ToInt16(setting[11]);
                        dwellTime = Convert.ToDouble(setting[12]);
                        senseResistor = Convert.ToDouble(setting[13]);
                        measurementResolution = Convert.ToDouble(setting[14]);
                        startFrequencyMultiplier = Convert.ToDouble(setting[15]);
                        stopFrequencyMultiplier = Convert.ToDouble(setting[16]);
                        startingFrequency = Convert.ToDouble(setting[17]);
                        stopFrequency = Convert.ToDouble(setting[18]);
                        sweepResolution = Convert.ToDouble(setting[19]);
                        peakToPeakAmplitude = Convert.ToDouble(setting[20]);
                        offset = Convert.ToDouble(setting[21]); ;
                        bodeGainC = ColorConverter.getColor(setting[22]);
                        bodePhaseC = ColorConverter.getColor(setting[23]);
                        // The screen brush is parsed from its saved string and cast to
                        // SolidColorBrush, then applied to the screen border straight away.
                        screenBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(setting[24]);
                        this.borderScreen.Background = screenBrush;
                        GColor = ColorConverter.getColor(setting[26]);
                        ImpedanceIsBeingMeasured = Convert.ToBoolean(setting[27]);
                        resistance = Convert.ToBoolean(setting[28]);
                        capacitance = Convert.ToBoolean(setting[29]);
                        inductance = Convert.ToBoolean(setting[30]);
                        gainPlotTopScale = Convert.ToDouble(setting[31]);
                        gainPlotBottom = Convert.ToDouble(setting[32]);
                        phasePlotTopScale = Convert.ToDouble(setting[33]);
                        phasePlotBottomScale = Convert.ToDouble(setting[34]);
                        resistancePlotTopScale = Convert.ToDouble(setting[35]);
                        resistancePlotBottomScale = Convert.ToDouble(setting[36]);
                        capacitancePlotTopScale = Convert.ToDouble(setting[37]);
                        capacitancePlotBottomScale = Convert.ToDouble(setting[38]);
                        inductancePlotTopScale = Convert.ToDouble(setting[39]);
                        inductancePlotBottomScale = Convert.ToDouble(setting[40]);
                        gainRange = Convert.ToDouble(setting[41]);
                        phaseRange = Convert.ToDouble(setting[42]);
                        resistanceRange = Convert.ToDouble(setting[43]);
                        capacitanceRange = Convert.ToDouble(setting[44]);
                        inductanceRange = Convert.ToDouble(setting[45]);
                        inputImpedanceIs50 = Convert.ToBoolean(setting[46]);
                        Oscilloscope.ch1ProbeSetting = Convert.ToDouble(setting[47]);
                        Oscilloscope.ch2ProbeSetting = Convert.ToDouble(setting[48]);
                        notifyFaults = Convert.ToBoolean(setting[49]);
                        linearVerticalScale = Convert.ToBoolean(setting[50]);
                        // Setting skipTextBoxes keeps getSetUp from reading the old text-box
                        // contents back over the recalled fields. Instead, getSetUp writes the
                        // recalled values out to the boxes.
                        skipTextBoxes = true;
                        getSetUp();
                        getnumberOfPlotsLabel();
                        getGridLines();
                        getColors();
                        clearScreen();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        
        /// <summary>
        /// Toggles the frequency measurement and repaints through getSetUp.
        /// </summary>
        private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                measureSpan = !measureSpan;
                getSetUp();
            }
        }

       

        /// <summary>
        /// Toggles whether channel 1 gain is measured. getSetUp then repaints the gain button and
        /// its zoom buttons.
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
        /// Toggles whether channel 2 phase is measured. getSetUp then repaints the phase button and
        /// its zoom buttons.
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
        /// Periodic tick handler for progress, the clock label and live colour picking.
        /// </summary>
        public void update(object o, EventArgs sender)
        {                    
            // Below the threshold frequency, progress is the share of samples collected: 512 of
            // 2048 points shows "Progress 25.0000%".
            if(ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                double progress = 100.0 *(double)dataPoint / (double)lowFreqFFtLength;
                labelProgressBar.Content = "Progress " + string.Format("{0:0.0000}", progress) +"%";
                sampleClock.Enabled = true;
                // The flag is cleared before performProcess so each finished collection is
                // processed once. Nothing is processed until savedGain exists.
                if (dataHasBeenCollected && savedGain != null)
                {
                    dataHasBeenCollected = false;
                    performProcess();
                }
            }
        
            // The time string has minute resolution and is padded on the right to 155 characters.
            // Comparing it with previousTime means the label is rewritten only when the minute
            // changes, not on every tick.
            string currentTime = string.Format("{0,-155}", System.DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != currentTime)
            {
                labelTime.Content = currentTime;
                previousTime = currentTime;
            }
             // While the picker is open, the colour is applied live on every tick. Once picking
             // ends, the picker is removed and all four "done" flags are set, so no target follows
             // the picker any more.
             if (!ColorPicker.coloringIsDone)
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
        /// Copies the picker's selected colour into each target whose done flag is still false.
        /// More than one target follows the picker if more than one flag is clear.
        /// </summary>
        private void refreshColors()
        {
            if (!gainColorIsDone)
            {
                bodeGainC = c.SelectedColor;
                getGainColor();
            }
            if (!phaseColorIsDone)
            {
                bodePhaseC = c.SelectedColor;
                getPhaseColor();
            }
            if (!screenColorIsDone)
            {
                screenBrush = new SolidColorBrush(c.SelectedColor);
                this.borderScreen.Background = screenBrush;
            }           
            if (!gridColorIsDone)
            {
                GColor = c.SelectedColor;
                getGridLines();
                // Re-adding the picker moves it to the end of mainGrid's children, so it draws
                // over siblings at the same z-index after the grid lines are refreshed.
                mainGrid.Children.Remove(c);
                mainGrid.Children.Add(c);
            }
        }

        /// <summary>
        /// Exports the saved sweep as semicolon-separated text (.txt) or as CSV (any other
        /// extension). In impedance mode the impedance column replaces the gain column. Errors are
        /// shown in a message box.
        /// </summary>
        private void saveData_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    saveFileDialog.Filter = "(*.txt)|*.txt|(*.csv)|*.csv";
                    saveFileDialog.FileName = "FRA_data.txt";
                    saveFileDialog.DefaultExt = ".txt";
                    if ((bool)saveFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        hideMenus();
                        string fileName = saveFileDialog.FileName;
                        string extenstion = System.IO.Path.GetExtension(saveFileDialog.FileName).ToLower();
                        // The gain column is labelled in dB unless the vertical scale is linear,
                        // and impedance mode overrides both with ohms.
                        string gainUnit = " (dB)";
                        if (linearVerticalScale)
                        {
                            gainUnit = "";
                        }
                        if (ImpedanceIsBeingMeasured)
                        {
                            gainUnit = " (Ω)";
                        }
                        int N1 = savedFrequency.Length - 1;
                        int N = 1 + N1;
                        if (extenstion == ".txt")
                        {
                            string[] data = new string[N];
                            data[0] = "Frequency (Hz); Gain" + gainUnit + "; Phase (°)";
                            if (ImpedanceIsBeingMeasured)
                            {
                                data[0] = "Frequency (Hz); Impedance" + gainUnit + "; Phase (°)";
                            }
                            if (!ImpedanceIsBeingMeasured) 
                            {
                                for (int i = 0; i < N1; i++)
                                {
                                   data[i + 1] = string.Format("{0:0.0000}", savedFrequency[i]) + ";" + string.Format("{0:0.0}", savedGain[i]) + ";" + string.Format("{0:0.0}", savedPhase[i]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < N1; i++)
                                {
                                    data[i + 1] = string.Format("{0:0.0000}", savedFrequency[i]) + ";" + string.Format("{0:0.0}", savedImpedance[i]) + ";" + string.Format("{0:0.0}", savedPhase[i]);
                                }
                            }
                            System.IO.File.WriteAllLines(fileName, data);
                        }
                        else
                        {
                            // Both the header and the data go through a flat array read three
                            // cells at a time, with the running index i shared across the loops.
                            using (CsvFileWriter csvFileWriter = new CsvFileWriter(fileName))
                            {
                                int i = 0;
                                string[] header = new string[3];
                                header[0] = "F (HZ)";
                                header[1] = "G (dB)";
                                if (linearVerticalScale)
                                {
                                    header[1] = "G ";
                                }
                                if (ImpedanceIsBeingMeasured)
                                {
                                    header[1] = "I (Ohm)";
                                }
                                header[2] = "P (°)";
                                // The inner loop advances i by three, so this loop writes exactly
                                // one header row and leaves i at 3. The header strings have no
                                // placeholders, so string.Format returns them unchanged.
                                while (i < 3)
                                {
                                    CsvRow row = new CsvRow();
                                    for (int j = 0; j < 3; j++)
                                    {                                        
                                        row.Add(string.Format(header[i], j));
                                        ++i;
                                    }
                                    csvFileWriter.WriteRow(row);
                                }
                                // The data array keeps the header's three-slot offset: total = 3 +
                                // 3·N1, and sample k fills slots 3k+3 to 3k+5.
                                int total = i + 3 * N1;
                                string[] data = new string[total];
                                while (i < total)
                                {
                                    // Because i starts at 3 and rises by 3 per row, k = i/3 − 1
                                    // runs 0, 1, 2 …: i = 3 gives k = 0, and i = 6 gives k = 1.
                                    int k = i / 3 - 1;
                                    data[i] = string.Format("{0:0.0000}", savedFrequency[k]);
                                    if (!ImpedanceIsBeingMeasured)
                                    {
                                        data[i + 1] = string.Format("{0:0.0}", savedGain[k]);
                                    }
                                    else 
                                    {
                                        data[i + 1] = string.Format("{0:0.0}", savedImpedance[k]);
                                    }
                                    data[i + 2] = string.Format("{0:0.0}", savedPhase[k]);
                                    CsvRow row = new CsvRow();
                                    for (int j = 0; j < 3; j++)
                                    {
                                        row.Add(string.Format(data[i], j));
                                        ++i;
                                    }
                                    csvFileWriter.WriteRow(row);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The caption, not the body, carries the hint; the body shows the exception
                    // message.
                    MessageBox.Show(ex.Message, "Please make sure the file name is correct.");
                }
            }
        }
    }
}
