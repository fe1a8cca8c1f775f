using System;
using FENBELORDataProcessor;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Markup;
using System.Windows.Ink;
using System.Windows.Automation;
using System.Diagnostics;
using System.Collections.Generic;
using System.Media;
using System.Linq;
using System.Printing;
using System.Net.Sockets;
using CyUSB;

namespace DorviVan
{
    public partial class SpectrumAnalyzer : Window
    {
        #region other buttons
        /// <summary>
        /// The dB/div index has a floor of 0. Flags are raised only when the new index is above 0.
        /// The delta-V measurement is cleared because the scale changes.
        /// </summary>
        private void ch2Less_Click(object sender, RoutedEventArgs e)
        {
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch2dBDivIndex--;
                if (ch2dBDivIndex > 0)
                {
                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }
                if (ch2dBDivIndex < 0) ch2dBDivIndex = 0;
                ch2MeausreVolt = false;
                getSetUp();
            }
        }
        /// <summary>
        /// aChannelHasBeenTurned is set even when the toggle itself is blocked by stop or
        /// calibration.
        /// </summary>
        private void ch1_Click(object sender, RoutedEventArgs e)
        {
            aChannelHasBeenTurned = true;
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                Oscilloscope.ch1On = !Oscilloscope.ch1On;
                getSetUp();
            }
        }
        private void ch2_Click(object sender, RoutedEventArgs e)
        {
            aChannelHasBeenTurned = true;
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch2SettinghasChanged = true;
                Oscilloscope.ch2SettinghasChanged = true;
                Oscilloscope.ch2On = !Oscilloscope.ch2On;
                getSetUp();
            }
        }

        private void print_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    var printDialog = new System.Windows.Controls.PrintDialog(); if (printDialog.ShowDialog() == true)
                    {
                        var imageableArea = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket).PageImageableArea;
                        var scale =
                            Math.Min(imageableArea.ExtentWidth / this.ActualWidth, imageableArea.ExtentHeight / this.ActualHeight);
                        // The image is stretched to the full imageable width and 56/99 of its
                        // height. For example, an area 990 units tall gives 560.
                        var size = new Size(imageableArea.ExtentWidth, imageableArea.ExtentHeight * 56.0 / 99.0);
                        // At 96 dpi one pixel equals one device-independent unit, so the bitmap
                        // matches the window's ActualWidth and ActualHeight.
                        var screenShot = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                        screenShot.Render(this);
                        var printVisual = new DrawingVisual();
                        var drawingContext = printVisual.RenderOpen();
                        drawingContext.DrawImage(screenShot, new Rect(size));
                        drawingContext.Close();
                        // The string is the print job description shown in the queue.
                        printDialog.PrintVisual(printVisual, "PriveLiaSpectrumPlot ");
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
        }
       
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {
            hideMenus();
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    saveFileDialog1.FileName = "SpectrumPlot";
                    saveFileDialog1.DefaultExt = ".bmp";
                    saveFileDialog1.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";
                    if (saveFileDialog1.ShowDialog() == true)
                    {
                        int height = (int)this.ActualHeight;
                        int width = (int)this.ActualWidth;
                        var screenShot = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                        screenShot.Render(this);
                        string filename = saveFileDialog1.FileName;
                        // The encoder is chosen from the lowercased extension. Any other extension
                        // returns without writing a file.
                        string ext = System.IO.Path.GetExtension(saveFileDialog1.FileName).ToLower();

                        BitmapEncoder encoder_;
                        if (ext == ".bmp") encoder_ = new BmpBitmapEncoder();
                        else if (ext == ".gif") encoder_ = new GifBitmapEncoder();
                        else if (ext == ".png") encoder_ = new PngBitmapEncoder();
                        else if (ext == ".jpg") encoder_ = new JpegBitmapEncoder();
                        else return;
                        encoder_.Frames.Add(BitmapFrame.Create(screenShot));
                        // File.Create overwrites an existing file of the same name.
                        using (Stream fs = File.Create(filename))
                            encoder_.Save(fs);
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
        }
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog saveFileDialog1 = new OpenFileDialog();
                    saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    saveFileDialog1.FileName = "SpectrumPlot";
                    saveFileDialog1.DefaultExt = ".bmp";
                    saveFileDialog1.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|.jpg|*.png)|*.png";
                    if (saveFileDialog1.ShowDialog() == true)
                    {
                        string filename = saveFileDialog1.FileName;
                        // Opens the chosen image with the program the shell associates with its
                        // extension.
                        System.Diagnostics.Process.Start(@filename);
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
        }
        /// <summary>
        /// Toggles the frozen state. While frozen, ch1_Click and ch2Less_Click do nothing.
        /// </summary>
        void freeze_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAstop = !SAstop;
                getSetUp();

            }
        }
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                reset();
            }
        }
        /// <summary>
        /// Restores default trace, grid and screen colours. The border needs the new brush
        /// explicitly because the brush object is replaced.
        /// </summary>
        private void resetColors()
        {
            SAch1C = Colors.Yellow;
            SAch2C = Colors.SkyBlue;
            screenBrush = new SolidColorBrush(Colors.Black);

            borderScreen.Background = screenBrush;

            GColor = Colors.Silver;

            getColors();
        }

        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    saveFileDialog1.Filter = "(*.txt)|*.txt";
                    saveFileDialog1.FileName = "SpectrumSettings.txt";
                    saveFileDialog1.DefaultExt = ".txt";
                    if (saveFileDialog1.ShowDialog() == true)
                    {
                        // Positional layout: slot N here must be the same setting that
                        // recallSetting reads from lines[N]. Adding a setting means growing both
                        // 42-element arrays and appending at the same index in both.
                        string[] stuffToSave = new string[42];
                        var filename = saveFileDialog1.FileName;
                        stuffToSave[0] = System.Convert.ToString(Oscilloscope.ch1On);
                        stuffToSave[1] = System.Convert.ToString(ch1dBDivIndex);
                        stuffToSave[2] = System.Convert.ToString(chNIndex);
                        stuffToSave[3] = System.Convert.ToString(Oscilloscope.ch1VDivIndex);
                        stuffToSave[4] = System.Convert.ToString(chNIndexMin);
                        stuffToSave[5] = System.Convert.ToString(Ch1FFtWindows.SelectedIndex);
                        stuffToSave[6] = System.Convert.ToString(ch1WindowsIndex);
                        stuffToSave[7] = System.Convert.ToString(span);
                        stuffToSave[8] = System.Convert.ToString(centerFrequency);
                        stuffToSave[9] = System.Convert.ToString(ch1MeausreVolt);
                        stuffToSave[10] = System.Convert.ToString(measureFreq);
                        stuffToSave[11] = System.Convert.ToString(Oscilloscope.ch2On);
                        stuffToSave[12] = System.Convert.ToString(ch2dBDivIndex);
                        stuffToSave[13] = System.Convert.ToString(numberOfSamples);
                        stuffToSave[14] = System.Convert.ToString(Oscilloscope.ch2VDivIndex);
                        stuffToSave[15] = System.Convert.ToString(SAaverage);
                        stuffToSave[16] = System.Convert.ToString(Ch2FFtWindows.SelectedIndex);
                        stuffToSave[17] = System.Convert.ToString(ch2WindowsIndex);
                        stuffToSave[18] = System.Convert.ToString(SAsampling);
                        stuffToSave[19] = System.Convert.ToString(SAch1Order);
                        stuffToSave[20] = System.Convert.ToString(ch2MeausreVolt);
                        stuffToSave[21] = System.Convert.ToString(fineGridIsOn);
                        stuffToSave[22] = System.Convert.ToString(SAstop);
                        stuffToSave[23] = System.Convert.ToString(SAhistory);
                        // Colours are written with Color.ToString, for example "#FFFFFF00" for
                        // yellow, and read back through ColorConverter.getColor.
                        stuffToSave[24] = System.Convert.ToString(SAch1C);
                        stuffToSave[25] = System.Convert.ToString(SAch2C);
                        stuffToSave[26] = System.Convert.ToString(SAch1C);
                        stuffToSave[27] = System.Convert.ToString(SAch2C);
                        stuffToSave[28] = System.Convert.ToString(GColor);
                        // The brush's ToString gives the same hex form that
                        // BrushConverter.ConvertFromString parses back into a SolidColorBrush on
                        // recall.
                        stuffToSave[29] = System.Convert.ToString(screenBrush);
                        // Probe settings are written with the current culture and read back with
                        // double.Parse in the current culture. The decimal separator therefore has
                        // to match on both sides.
                        stuffToSave[30] = System.Convert.ToString(Oscilloscope.ch1ProbeSetting);
                        stuffToSave[31] = System.Convert.ToString(Oscilloscope.ch2ProbeSetting);
                        stuffToSave[32] = System.Convert.ToString(dBVTrue);
                        stuffToSave[33] = System.Convert.ToString(dBuTrue);
                        stuffToSave[34] = System.Convert.ToString(dBuVTrue);
                        stuffToSave[35] = System.Convert.ToString(dBuWTrue);
                        stuffToSave[36] = System.Convert.ToString(VRMSTrue);
                        stuffToSave[37] = System.Convert.ToString(dBm50True);
                        stuffToSave[38] = System.Convert.ToString(dBm600True);
                        stuffToSave[39] = System.Convert.ToString(peakHold);
                        stuffToSave[40] = System.Convert.ToString(Oscilloscope.ch1VoltageProbe);
                        stuffToSave[41] = System.Convert.ToString(Oscilloscope.ch2VoltageProbe);
                        System.IO.File.WriteAllLines(filename, stuffToSave);
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
        }

        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog openFileDialog1 = new OpenFileDialog();
                    openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    openFileDialog1.Filter = "(*.txt)|*.txt";
                    openFileDialog1.DefaultExt = ".txt";
                    if (openFileDialog1.ShowDialog() == true)
                    {
                        var filename = openFileDialog1.FileName;
                        // The file is read by position into a fixed 42-slot array. A file with
                        // more than 42 lines throws when indexing past the end. A shorter file
                        // leaves null slots: Convert.ToBoolean and Convert.ToInt16 turn null into
                        // false and 0, but double.Parse throws. Fields assigned before a throw
                        // stay applied.
                        string[] lines = new string[42];
                        int index = 0;
                        foreach (string line in System.IO.File.ReadAllLines(filename))
                        {
                            lines[index] = line;
                            index++;
                        }
                        Oscilloscope.ch1On = Convert.ToBoolean(lines[0]);
                        ch1dBDivIndex = Convert.ToInt16(lines[1]);
                        chNIndex = Convert.ToInt16(lines[2]);
                        Oscilloscope.ch1VDivIndex = Convert.ToInt16(lines[3]);
                        chNIndexMin = Convert.ToInt16(lines[4]);

                        // Setting SelectedIndex fires Ch1FFtWindows_SelectionChanged, which
                        // rewrites ch1WindowsIndex, syncs the resized combo and calls getSetUp.
                        // That is why ch1WindowsIndex is read from the file after both combos are
                        // set.
                        Ch1FFtWindows.SelectedIndex = Convert.ToInt16(lines[5]);
                        Ch1FFtWindowsResizedWindow.SelectedIndex = Convert.ToInt16(lines[5]);

                        ch1WindowsIndex = Convert.ToInt16(lines[6]);

                        span = Convert.ToInt32(lines[7]);
                        centerFrequency = Convert.ToInt32(lines[8]);
                        ch1MeausreVolt = Convert.ToBoolean(lines[9]);
                        measureFreq = Convert.ToBoolean(lines[10]);

                        Oscilloscope.ch2On = Convert.ToBoolean(lines[11]);
                        ch2dBDivIndex = Convert.ToInt16(lines[12]);
                        numberOfSamples = Convert.ToInt16(lines[13]);
                        Oscilloscope.ch2VDivIndex = Convert.ToInt16(lines[14]);
                        SAaverage = Convert.ToBoolean(lines[15]);

                        // Like channel 1, this fires the channel 2 SelectionChanged handler.
                        // ch2WindowsIndex is assigned after it so the file's value is what
                        // remains.
                        Ch2FFtWindows.SelectedIndex = Convert.ToInt16(lines[16]);
                        Ch2FFtWindowsResizedWindow.SelectedIndex = Convert.ToInt16(lines[16]);

                        ch2WindowsIndex = Convert.ToInt16(lines[17]);
                        SAsampling = Convert.ToBoolean(lines[18]);
                        SAch1Order = Convert.ToBoolean(lines[19]);
                        ch2MeausreVolt = Convert.ToBoolean(lines[20]);
                        fineGridIsOn = Convert.ToBoolean(lines[21]);
                        SAstop = Convert.ToBoolean(lines[22]);
                        SAhistory = Convert.ToBoolean(lines[23]);

                        SAch1C = ColorConverter.getColor(lines[24]);
                        SAch2C = ColorConverter.getColor(lines[25]);
                        SAch1C = ColorConverter.getColor(lines[26]);
                        SAch2C = ColorConverter.getColor(lines[27]);
                        GColor = ColorConverter.getColor(lines[28]);
                        // The cast holds only when the text describes a solid colour, which is the
                        // form saveSetting writes.
                        screenBrush = (SolidColorBrush)(new BrushConverter().ConvertFromString(lines[29]));

                        Oscilloscope.ch1ProbeSetting = double.Parse(lines[30]);
                        Oscilloscope.ch2ProbeSetting = double.Parse(lines[31]);
                        dBVTrue = Convert.ToBoolean(lines[32]);
                        dBuTrue = Convert.ToBoolean(lines[33]);
                        dBuVTrue = Convert.ToBoolean(lines[34]);
                        dBuWTrue = Convert.ToBoolean(lines[35]);
                        VRMSTrue = Convert.ToBoolean(lines[36]);
                        dBm50True = Convert.ToBoolean(lines[37]);
                        dBm600True = Convert.ToBoolean(lines[38]);
                        peakHold = Convert.ToBoolean(lines[39]);
                        Oscilloscope.ch1VoltageProbe = Convert.ToBoolean(lines[40]);
                        Oscilloscope.ch2VoltageProbe = Convert.ToBoolean(lines[41]);

                        // The new brush has to be pushed to the border explicitly. Grid lines and
                        // setup are refreshed last so they see every restored field.
                        borderScreen.Background = screenBrush;
                        getGridLines();
                        getSetUp();

                    }

                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
        }
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch1MeausreVolt = !ch1MeausreVolt;
                getSetUp();
            }
        }
        private void ch2DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                ch2MeausreVolt = !ch2MeausreVolt;
                getSetUp();
            }
        }
        /// <summary>
        /// Valid indexes start at 1. Flags are raised only when the new index is above 0, so
        /// pressing at 1 changes nothing and triggers no reconfiguration.
        /// </summary>
        private void ch1RangeLess_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Oscilloscope.ch1VDivIndex--;


                if (Oscilloscope.ch1VDivIndex > 0)
                {

                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;

                }
                // In this coupling mode index 4 is never entered from above. Stepping down from 5
                // lands back on 5.
                if (Menu.ACcoupled500PS50Ohms && Oscilloscope.ch1VDivIndex == 4)
                {
                    Oscilloscope.ch1VDivIndex++;
                }
                if (Oscilloscope.ch1VDivIndex < 1) Oscilloscope.ch1VDivIndex = 1;
                ch1MeausreVolt = false;
                getSetUp();

            }


        }

        /// <summary>
        /// The upper bound is dBVvals.Length - 1. Flags are raised only while the new index is
        /// within the array.
        /// </summary>
        private void ch1RangeMore_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Oscilloscope.ch1VDivIndex++;
                if (Oscilloscope.ch1VDivIndex < dBVvals.Length)
                {
                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                // In this coupling mode index Length - 3 is never entered from below. Pressing at
                // Length - 4 leaves the index unchanged.
                if (Menu.ACcoupled500PS50Ohms && Oscilloscope.ch1VDivIndex == dBVvals.Length - 3)
                {
                    Oscilloscope.ch1VDivIndex--;
                }
                if (Oscilloscope.ch1VDivIndex == dBVvals.Length)
                {
                    Oscilloscope.ch1VDivIndex--;
                }
                ch1MeausreVolt = false;
                getSetUp();
            }
        }
        /// <summary>
        /// Same bounds and skipped index as ch1RangeLess, applied to channel 2.
        /// </summary>
        private void ch2RangeLess_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                Oscilloscope.ch2VDivIndex--;
                if (Oscilloscope.ch2VDivIndex > 0)
                {

                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }

                if (Menu.ACcoupled500PS50Ohms && Oscilloscope.ch2VDivIndex == 4)
                {
                    Oscilloscope.ch2VDivIndex++;
                }

                if (Oscilloscope.ch2VDivIndex < 1) Oscilloscope.ch2VDivIndex = 1;
                ch2MeausreVolt = false;
                getSetUp();
            }
        }
        /// <summary>
        /// Same bounds and skipped index as ch1RangeMore, applied to channel 2.
        /// </summary>
        private void ch2RangeMore_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {

                Oscilloscope.ch2VDivIndex++;
                if (Oscilloscope.ch2VDivIndex < dBVvals.Length)
                {
                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }

                if (Menu.ACcoupled500PS50Ohms && Oscilloscope.ch2VDivIndex == dBVvals.Length - 3)
                {
                    Oscilloscope.ch2VDivIndex--;

                }

                if (Oscilloscope.ch2VDivIndex == dBVvals.Length)
                {
                    Oscilloscope.ch2VDivIndex--;
                }
                ch2MeausreVolt = false;
                getSetUp();
            }
        }
        private void Ch1FFtWindows_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                ch1WindowsIndex = Ch1FFtWindows.SelectedIndex;
                // This fires the resized combo's handler, which writes the same index back here.
                // The loop stops because WPF raises SelectionChanged only when the index actually
                // changes.
                Ch1FFtWindowsResizedWindow.SelectedIndex = ch1WindowsIndex;
                getSetUp();
            }
        }
        private void Ch2FFtWindows_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch2SettinghasChanged = true;
                Oscilloscope.ch2SettinghasChanged = true;
                ch2WindowsIndex = Ch2FFtWindows.SelectedIndex;
                Ch2FFtWindowsResizedWindow.SelectedIndex = ch2WindowsIndex;
                getSetUp();
            }
        }
        private void Ch1FFtWindowsResizedWindow_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                ch1WindowsIndex = Ch1FFtWindowsResizedWindow.SelectedIndex;
                // Mirror of the main combo handler. The round trip ends on the second pass because
                // the index no longer changes.
                Ch1FFtWindows.SelectedIndex = ch1WindowsIndex;
                getSetUp();
            }
        }
        private void Ch2FFtWindowsResizedWindow_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch2SettinghasChanged = true;
                Oscilloscope.ch2SettinghasChanged = true;
                ch2WindowsIndex = Ch2FFtWindowsResizedWindow.SelectedIndex;
                Ch2FFtWindows.SelectedIndex = ch2WindowsIndex;
                getSetUp();
            }
        }
        #endregion other buttons
        #region SAfuncs
        /// <summary>
        /// Snaps the requested centre to a multiple of a step that doubles for each NVals index
        /// below the last. The index comes from log2(Nyquist / (2 * center)). A centre below one
        /// step gives temp2 = 0: the remainder is then NaN, the comparison is false and the result
        /// is 0.
        /// </summary>
        private double getCenterFrequency(double center)
        {
            double temp1;
            int temp;
            temp1 = centerFreqResolution;
            int centerNIndex = (int)Math.Log(SignalGenerator.Nyquist/(2.0 * center), 2.0) + 1;
            temp1 = temp1 * Math.Pow(2, NVals.Length - 1 - centerNIndex);
            int temp2 = (int)(center / temp1);
            // Rounds up when the remainder past temp2 steps exceeds the wrapped distance to the
            // next step, so the centre moves to the nearer multiple.
            if ((center % (temp2 * temp1)) > ((temp2 + 1) * temp1 % center)) temp2++;
            temp = (int)(temp2 * temp1);
            // Side effect: the span is limited so that centre ± span/2 stays inside 0..Nyquist.
            // For example, with Nyquist 1000 a centre of 700 gives a span of 600 (400..1000), and
            // a centre of 300 gives 600 (0..600).
            if (temp > SignalGenerator.Nyquist / 2.0) bandwidthFrequency = (int)(2 * (SignalGenerator.Nyquist - temp));
            else bandwidthFrequency = 2 * temp;
            return temp;
        }
        /// <summary>
        /// Picks NIndex from how the bandwidth compares with Nyquist, then snaps the bandwidth to a
        /// whole number of steps of bandwidthFreqResolution * 2^(NVals.Length - 1 - NIndex). A
        /// higher NIndex means a finer step. For example, Nyquist 1e6 and bandwidth 1e5 give
        /// log2(10) = 3.32, so NIndex = 5.
        /// </summary>
        private double getBandwidthFrequency(double bandwidth)
        {
            try
            {
                double temp1;
                temp1 = bandwidthFreqResolution;

                if (bandwidth < SignalGenerator.Nyquist / 2.0)
                {
                    NIndex = (int)Math.Log(SignalGenerator.Nyquist/bandwidth, 2.0) + 1;
                    NIndex++;

                }
                else if (SignalGenerator.Nyquist - bandwidth <= temp1) NIndex = 0;
                else
                {
                    NIndex = (int)Math.Log(SignalGenerator.Nyquist/(SignalGenerator.Nyquist - bandwidth), 2.0) + 1;
                    NIndex++;

                }
                // Clamped so the step never gets finer than the last NVals entry.
                if (NIndex >= NVals.Length) NIndex = NVals.Length - 1;
                temp1 = temp1 * Math.Pow(2, NVals.Length - 1 - NIndex);

                int temp2 = (int)(bandwidth / temp1);
                // At least one step, so a bandwidth below the step still yields a non-zero span.
                if (temp2 == 0) temp2 = 1;
                if ((bandwidth % (temp2 * temp1)) > ((temp2 + 1) * temp1 % bandwidth)) temp2++;
                bandwidthFrequency = temp2 * temp1;
                // Shrinks the span one step at a time until centre - span/2 is no longer below 0.
                while (bandwidthFrequency > 2.0 * centFreq)
                {
                    temp2--;
                    bandwidthFrequency = temp2 * temp1;
                }
                lowestSpanPossible = false;

                // A single step is the narrowest span. Only then are start and stop recomputed
                // here.
                if (temp2 == 1)
                {
                    lowestSpanPossible = true;
                    getStartAndStopFrequency();
                }
            }
            catch (Exception)
            {

                System.Windows.MessageBox.Show("Limit of the zoom function.");
                
               
            }
           return bandwidthFrequency;

        }
        #endregion SAfuncs
        #region calibration

        /// <summary>
        /// Runs on the worker thread started from update. update polls calibrate.calibrationIndex
        /// to follow its progress.
        /// </summary>
        private void doCalibration()
        {
            calibrate.calibrateScope();
        }

        #endregion calibration
        public void update(object o, System.EventArgs sender)
        {
            #region SATime
            // Left-aligned and padded to 155 characters. The quoted spaces are literal text in
            // front of the day name.
            string changedTime = string.Format("{0,-155}", System.DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            // The label is reassigned only when the formatted text differs, so ticks within the
            // same minute leave it untouched.
            if (previousTime != changedTime)
            {
                labelTime.Content = changedTime;
                previousTime = changedTime;
            }
            #endregion SATime
            #region fixGrid
            // Voltage labels depend on the grid size, so they are refilled once after a mouse
            // resize and the flag is then cleared.
            if (SpectrumAnalyzerMouse.SAmouseGridSizeIsChanged)
            {
                fillCh1VoltLabels();
                fillCh2VoltLabels();
                SpectrumAnalyzerMouse.SAmouseGridSizeIsChanged = false;
            }
            #endregion fixGrid
            #region AUTOSET
            // The request flag is always consumed. Auto-set runs only if performAutoSet was armed,
            // and that is disarmed after one run.
            if (Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet)
            {
                Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet = false;
                if (performAutoSet) { getAutoSet(); performAutoSet = false; }
            }
            #endregion AUTOSET
            if (Oscilloscope.scopeRangeHasBeenChanged)
            {
                getSetUp();
                Oscilloscope.scopeRangeHasBeenChanged = false;
            }
            #region calibration

            // Runs on every timer tick while calibration is active. The once flag makes the setup
            // and thread start happen only on the first tick of a calibration run.
            if (Oscilloscope.scopeIsbeingcalibrated && !Oscilloscope.calScope)
            {
                Thread thread1 = new Thread(doCalibration);
                if (once == false)
                {
                    once = true;
                    // Removing before adding avoids a duplicate child and puts the text block
                    // last, so it is drawn above the plot.
                    mainGrid.Children.Remove(textBlockCal); mainGrid.Children.Add(textBlockCal);
                    thread1.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";
                    SignalGenerator.calibrationIsBeingDone = true;
                    // One flag per calibration step, for indexes 0..30.
                    for (int i = 0; i < 31; i++) commentIsAlreadyWritten[i] = false;
                }
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {
                    // If the worker moved on by more than one step between ticks, the skipped
                    // steps' comments are appended too, so the log lists every step.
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

                // Index 30 is the final step. The text is cleared, the input boxes are re-enabled
                // and the analyzer is reset.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = "";
                    once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    textBoxCenterFrequency.IsEnabled = true;
                    TextBoxSpanFrequency.IsEnabled = true;
                    textBoxNumberOfAverages.IsEnabled = true;
                    calibrate.calibrationIndex = 0;
                    thread1.Abort();
                    SignalGenerator.calibrationIsBeingDone = false;

                    reset();
                }
            }
            #endregion calibration
            #region scopeSignalIsEveryOther
            // Resolutions and limits are recomputed only when Nyquist changes. For example,
            // Nyquist 1e6, numData 1024 and memorySize 65536 give a bandwidth resolution of 31250,
            // a centre resolution of 30.52, a lower centre limit of 15925 and an upper centre
            // limit of 984375.
            if (previousNyquist != SignalGenerator.Nyquist)
            {
                bandwidthFreqResolution = 2.0 * SignalGenerator.Nyquist * SignalGenerator.numData / SignalGenerator.memorySize;
                bandwidthLowerLimit = bandwidthFreqResolution;
                centerFreqResolution = 2.0 * SignalGenerator.Nyquist / SignalGenerator.memorySize;
                centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300.0;
                centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * 0.5);
                // Returns the view to the full band, 0..Nyquist, centred at Nyquist/2, with the
                // coarsest index.
                span = (int)SignalGenerator.Nyquist;
                centerFrequency = span / 2.0;
                span = (int)SignalGenerator.Nyquist;
                centerFrequency = span / 2.0;
                centFreq = centerFrequency;
                NIndex = 0;
                previousNyquist = SignalGenerator.Nyquist;
                getSetUp();
            }
            #endregion scopeSignalIsEveryOther
            if (SAwindowIsNormalized)
            {
                updateMeasurementsInfo();
            }
            // While the picker is open, each tick copies its colour into whichever targets are not
            // yet marked done. Once it closes, the picker is removed and every target is marked
            // done, so refreshColors stops doing work.
            if (ColorPicker.coloringIsDone == false)
            {
                refreshColors();
            }
            else
            {
                mainGrid.Children.Remove(c);
                screenColorIsDone = true;
                gridColorIsDone = true;
                ch1ColorIsDone = true;
                ch2ColorIsDone = true;
            }
        }
        /// <summary>
        /// Applies the picker's current colour to each target that is still being edited.
        /// </summary>
        private void refreshColors()
        {
            if (!ch1ColorIsDone)
            {
                SAch1C = c.SelectedColor;
                getCh1Colors();
            }
            if (!ch2ColorIsDone)
            {
                SAch2C = c.SelectedColor;
                getCh2Colors();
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
        /// With both channels on, the channel 2 reference is saved. With one channel on, that
        /// channel's reference is saved. With neither on, the array stays null and WriteAllLines
        /// writes empty lines.
        /// </summary>
        private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {

            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                    saveFileDialog1.Filter = "(*.txt)|*.txt";
                    saveFileDialog1.FileName = "SpectrumRefSignal.txt";
                    saveFileDialog1.DefaultExt = ".txt";
                    if (saveFileDialog1.ShowDialog() == true)
                    {
                        // One line per sample, numData lines in all.
                        string[] stuffToSave = new string[SignalGenerator.numData];
                        var filename = saveFileDialog1.FileName;
                        if (Oscilloscope.ch1On && Oscilloscope.ch2On)
                        {
                            for (int i = 0; i < SignalGenerator.numData; i++) stuffToSave[i] = System.Convert.ToString(bitmapSAPlotter.SAch2SignalRef[i]);
                        }
                        else
                        {
                            if (Oscilloscope.ch1On)
                            {
                                for (int i = 0; i < SignalGenerator.numData; i++) stuffToSave[i] = System.Convert.ToString(bitmapSAPlotter.SAch1SignalRef[i]);
                            }
                            if (Oscilloscope.ch2On)
                            {
                                for (int i = 0; i < SignalGenerator.numData; i++) stuffToSave[i] = System.Convert.ToString(bitmapSAPlotter.SAch2SignalRef[i]);
                            }

                        }

                        System.IO.File.WriteAllLines(filename, stuffToSave);
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.MessageBox.Show(exc.Message, Title);
                }
            }
        }
        /// <summary>
        /// Hides the reference trace and marks it unloaded, so the load button offers recall again.
        /// </summary>
        private void removeRefrenceResizedWindow_Click(object sender, RoutedEventArgs e)
        {
            SAshowRefSignal = false;
            refSignalIsLoaded = false;
            buttonLoadRef.Content = "Recall Ref";
        }
    }
}
