/*
 * Handles the spectrum analyzer window's buttons and selectors and runs its update pass. Most
 * handlers first check that neither the oscilloscope nor the arbitrary generator is being
 * calibrated. They then change shared settings, many held as static fields on Oscilloscope, and
 * raise the per-channel "setting has changed" flags that both this window and Oscilloscope read,
 * before calling getSetUp to redraw. update polls flags set elsewhere (logger timing, new plot
 * data, range changes, calibration progress, a changed Nyquist rate, colour picking) and clears or
 * records most of them so each change is handled once. Settings are saved and recalled as a
 * positional 42-line text file, so both methods must keep the same entry order.
 */
using CyUSB;
using System.Printing;   
using Microsoft.Win32;
using System;    
using System.Diagnostics;    
using System.IO;    
using System.Threading;   
using System.Windows;   
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Shell;
using System.Windows.Threading;

namespace DorroVex
{
    public partial class SpectrumAnalyzer : System.Windows.Window
    {
        //------------------Top side functional buttons

        private void ch1_Click(object sender, RoutedEventArgs e) //ch
        {
            // aChannelHasBeenTurned is set before the guard, so it records the press even when the
            // toggle below is refused.
            aChannelHasBeenTurned = true;
            // Unlike the other guards, this one also refuses the toggle while the display is
            // frozen (SAstop true).
            if (!SAstop && !Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // The local flag and the oscilloscope's flag are both raised so each side
                // reapplies channel 1 settings; getSetUp then redraws with the toggled ch1On.
                SAch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                Oscilloscope.ch1On = !Oscilloscope.ch1On;
                getSetUp();
            }
        }

        private void ch2_Click(object sender, RoutedEventArgs e) //ch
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

        /// <summary>
        /// Prints a snapshot of the whole window rather than a redrawn plot. The snapshot is
        /// stretched into a box as wide as the printable area and 56/99 of its height.
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e) //print
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    PrintDialog printDialog = new PrintDialog();
                    if (printDialog.ShowDialog() == true)
                    {
                        PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                        double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / ActualWidth, capabilities.PageImageableArea.ExtentHeight / ActualHeight);
                        // Example: a printable area of 720 by 990 units gives a 720 by 560 target
                        // box (990 * 56 / 99 = 560), and the window image is stretched to fill it
                        // whatever its own aspect ratio.
                        Size visibleSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56d / 99d);

                        // At 96 DPI one bitmap pixel matches one device-independent unit, so
                        // ActualWidth and ActualHeight, truncated to whole pixels, capture the
                        // window at its on-screen size.
                        RenderTargetBitmap bmp = new RenderTargetBitmap(
                                 (int)this.ActualWidth, (int)this.ActualHeight, 96d, 96d, PixelFormats.Pbgra32);
                        bmp.Render(this);

                        var visual = new DrawingVisual();
                        using (var dc = visual.RenderOpen())
                        {
                            dc.DrawImage(bmp, new Rect(visibleSize));
                        }

                        printDialog.PrintVisual(visual, "PriveLiaSpectrumPlot ");
                    }
                }
                catch (Exception ex)
                {
                    // Any failure from the dialog, the printer query or the rendering is reported
                    // in a message box titled with the window title instead of propagating.
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        private void savePlot_Click(object sender, RoutedEventArgs e) //save
        {
            // hideMenus runs before the calibration guard, so it takes effect even when the save
            // is refused.
            hideMenus();
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    // The dialog starts in a subfolder of the user's Documents folder
                    // (SpecialFolder.Personal).
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "SpectrumPlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    if (dlg.ShowDialog() == true)
                    {
                        int CaptureHeight = (int)this.ActualHeight;
                        int CaptureWidth = (int)this.ActualWidth;
                        RenderTargetBitmap bmp = new RenderTargetBitmap(CaptureWidth, CaptureHeight, 96d, 96d, PixelFormats.Pbgra32);
                        bmp.Render(this);
                        string filename = dlg.FileName;
                        // The encoder is chosen from the lowercased extension, e.g. "Plot.PNG"
                        // gives ".png" and a PNG encoder. Any other extension returns without
                        // writing anything.
                        var extension = Path.GetExtension(dlg.FileName).ToLower();
                        BitmapEncoder enc;
                        if (extension == ".bmp")
                            enc = new BmpBitmapEncoder();
                        else if (extension == ".gif")
                            enc = new GifBitmapEncoder();
                        else if (extension == ".png")
                            enc = new PngBitmapEncoder();
                        else if (extension == ".jpg")
                            enc = new JpegBitmapEncoder();
                        else
                            return;
                        // File.Create replaces an existing file of the same name, and the using
                        // block closes the stream even if encoding throws.
                        enc.Frames.Add(BitmapFrame.Create(bmp));
                        using (Stream stm = File.Create(filename))
                        {
                            enc.Save(stm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        private void openPlot_Click(object sender, RoutedEventArgs e) //open
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.FileName = "SpectrumPlot";
                    dlg.DefaultExt = ".bmp";
                    dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";
                    if (dlg.ShowDialog() == true)
                    {
                        string name = dlg.FileName;
                        // The chosen image is not loaded into this window. With UseShellExecute
                        // the shell opens it in whatever program is associated with its extension.
                        Process.Start(new ProcessStartInfo(name) { UseShellExecute = true });
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        private void freeze_Click(object sender, RoutedEventArgs e) //freeze
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // SAstop freezes the display; ch1_Click also reads it and refuses channel 1
                // toggles while it is true.
                SAstop = !SAstop;
                getSetUp();
            }
        }

        private void resetButton_Click(object sender, RoutedEventArgs e) //reset
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                reset();
            }
        }
        /// <summary>
        /// Restores yellow and sky-blue traces and a silver grid, and takes the screen brush from
        /// Menu. The border background is assigned directly and getColors then applies the colour
        /// fields.
        /// </summary>
        private void resetColors()
        {
            SAch1C = System.Windows.Media.Colors.Yellow;
            SAch2C = System.Windows.Media.Colors.SkyBlue;
            screenBrush = Menu.screenColorBrush;
            borderScreen.Background = screenBrush;
            GColor = System.Windows.Media.Colors.Silver;
            getColors();
        }
        private void saveSetting_Click(object sender, RoutedEventArgs e) //settings
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.FileName = "SpectrumSettings.txt";
                    dlg.DefaultExt = ".txt";
                    if (dlg.ShowDialog() == true)
                    {
                        // Each setting's position is its identity. The value at index N here must
                        // be read back from index N in recallSetting_Click, so a new setting needs
                        // the same index in both methods and both 42-element arrays must grow.
                        // Convert.ToString writes booleans as True/False and doubles in the
                        // current culture, which the parsing on recall also uses.
                        string[] lines = new string[42];
                        //----------General
                        string name = dlg.FileName;
                        lines[0] = Convert.ToString(Oscilloscope.ch1On); lines[1] = Convert.ToString(ch1dBDivIndex); lines[2] = Convert.ToString(chNIndex); lines[3] = Convert.ToString(Oscilloscope.ch1VDivIndex);
                        lines[4] = Convert.ToString(chNIndexMin); lines[5] = Convert.ToString(Ch1FFtWindows.SelectedIndex); lines[6] = Convert.ToString(ch1WindowsIndex); lines[7] = Convert.ToString(span);
                        lines[8] = Convert.ToString(centerFrequency); lines[9] = Convert.ToString(ch1MeausreVolt); lines[10] = Convert.ToString(measureFreq); lines[11] = Convert.ToString(Oscilloscope.ch2On);
                        lines[12] = Convert.ToString(ch2dBDivIndex); lines[13] = Convert.ToString(numberOfSamples); lines[14] = Convert.ToString(Oscilloscope.ch2VDivIndex);
                        lines[15] = Convert.ToString(SAaverage); lines[16] = Convert.ToString(Ch2FFtWindows.SelectedIndex); lines[17] = Convert.ToString(ch2WindowsIndex); lines[18] = Convert.ToString(SAsampling);
                        lines[19] = Convert.ToString(SAch1Order); lines[20] = Convert.ToString(ch2MeausreVolt); lines[21] = Convert.ToString(fineGridIsOn); lines[22] = Convert.ToString(SAstop);
                        // Entries 24 to 27 hold the two channel colours twice. On recall all four
                        // are read and the values from 26 and 27 are the ones kept.
                        lines[23] = Convert.ToString(SAhistory); lines[24] = Convert.ToString(SAch1C); lines[25] = Convert.ToString(SAch2C); lines[26] = Convert.ToString(SAch1C);
                        lines[27] = Convert.ToString(SAch2C); lines[28] = Convert.ToString(GColor); lines[29] = Convert.ToString(screenBrush);
                        lines[30] = Convert.ToString(Oscilloscope.ch1ProbeSetting); lines[31] = Convert.ToString(Oscilloscope.ch2ProbeSetting);
                        lines[32] = Convert.ToString(dBVTrue); lines[33] = Convert.ToString(dBuTrue); lines[34] = Convert.ToString(dBuVTrue);
                        lines[35] = Convert.ToString(dBuWTrue); lines[36] = Convert.ToString(VRMSTrue); lines[37] = Convert.ToString(dBm50True);
                        lines[38] = Convert.ToString(dBm600True); lines[39] = Convert.ToString(peakHold);
                        lines[40] = Convert.ToString(Oscilloscope.ch1VoltageProbe); lines[41] = Convert.ToString(Oscilloscope.ch2VoltageProbe);
                        System.IO.File.WriteAllLines(name, lines);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }
        private void recallSetting_Click(object sender, RoutedEventArgs e) //load
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                try
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.DefaultExt = ".txt";
                    if (dlg.ShowDialog() == true)
                    {
                        string name = dlg.FileName;
                        // Lines are copied into a fixed 42-slot array. A longer file throws on the
                        // 43rd line and is reported by the catch below. A shorter one leaves null
                        // slots, which the Convert calls read as false or 0 while double.Parse and
                        // the brush conversion throw.
                        string[] lines = new string[42]; int num = 0;
                        foreach (string line in System.IO.File.ReadAllLines(name))
                        {
                            lines[num] = line;
                            num++;
                        }
                        //----------General
                        Oscilloscope.ch1On = Convert.ToBoolean(lines[0]); ch1dBDivIndex = Convert.ToInt16(lines[1]); chNIndex = Convert.ToInt16(lines[2]); Oscilloscope.ch1VDivIndex = Convert.ToInt16(lines[3]);
                        // Assigning SelectedIndex on the two window selectors can raise their
                        // SelectionChanged handlers. Outside calibration those handlers copy the
                        // index into ch1WindowsIndex and call getSetUp themselves.
                        chNIndexMin = Convert.ToInt16(lines[4]); Ch1FFtWindows.SelectedIndex = Convert.ToInt16(lines[5]); Ch1FFtWindowsResizedWindow.SelectedIndex = Convert.ToInt16(lines[5]); ch1WindowsIndex = Convert.ToInt16(lines[6]);
                        // centFreq mirrors the recalled centre because getBandwidthFrequency
                        // limits the span against it. lowestSpanPossible is cleared since the
                        // recalled span need not be the minimum.
                        span = Convert.ToDouble(lines[7]); centerFrequency = Convert.ToDouble(lines[8]); centFreq = centerFrequency; lowestSpanPossible = false; ch1MeausreVolt = Convert.ToBoolean(lines[9]); measureFreq = Convert.ToBoolean(lines[10]);
                        Oscilloscope.ch2On = Convert.ToBoolean(lines[11]); ch2dBDivIndex = Convert.ToInt16(lines[12]); numberOfSamples = Convert.ToInt16(lines[13]);
                        Oscilloscope.ch2VDivIndex = Convert.ToInt16(lines[14]); SAaverage = Convert.ToBoolean(lines[15]); Ch2FFtWindows.SelectedIndex = Convert.ToInt16(lines[16]); Ch2FFtWindowsResizedWindow.SelectedIndex = Convert.ToInt16(lines[16]);
                        ch2WindowsIndex = Convert.ToInt16(lines[17]); SAsampling = Convert.ToBoolean(lines[18]); SAch1Order = Convert.ToBoolean(lines[19]); ch2MeausreVolt = Convert.ToBoolean(lines[20]);
                        fineGridIsOn = Convert.ToBoolean(lines[21]); SAstop = Convert.ToBoolean(lines[22]); SAhistory = Convert.ToBoolean(lines[23]);
                        SAch1C = ColorConverter.getColor(lines[24]); SAch2C = ColorConverter.getColor(lines[25]); SAch1C = ColorConverter.getColor(lines[26]); SAch2C = ColorConverter.getColor(lines[27]);
                        // The saved brush text, such as a colour in #AARRGGBB form, is parsed with
                        // WPF's BrushConverter, and the result is cast to SolidColorBrush.
                        GColor = ColorConverter.getColor(lines[28]); screenBrush = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(lines[29]);
                        Oscilloscope.ch1ProbeSetting = double.Parse(lines[30]); Oscilloscope.ch2ProbeSetting = double.Parse(lines[31]);
                        dBVTrue = Convert.ToBoolean(lines[32]); dBuTrue = Convert.ToBoolean(lines[33]); dBuVTrue = Convert.ToBoolean(lines[34]); dBuWTrue = Convert.ToBoolean(lines[35]);
                        VRMSTrue = Convert.ToBoolean(lines[36]); dBm50True = Convert.ToBoolean(lines[37]); dBm600True = Convert.ToBoolean(lines[38]); peakHold = Convert.ToBoolean(lines[39]);
                        Oscilloscope.ch1VoltageProbe = Convert.ToBoolean(lines[40]); Oscilloscope.ch2VoltageProbe = Convert.ToBoolean(lines[41]);
                        // The background and grid are applied before getSetUp so that the redraw
                        // uses the loaded colours; the labels take the recalled channel colours,
                        // as the colour picker does.
                        borderScreen.Background = screenBrush;
                        getGridLines();
                        getColors();
                        getSetUp();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title);
                }
            }
        }

        //--------------------signal manipulation
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Toggles channel 1 voltage measurement; the range handlers below switch it off
                // whenever the range changes.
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

        //--------------------signal range setting
        private void ch1RangeLess_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Steps the range index down by one; the change flags are raised only while the
                // new index is still above 0. In either 50-ohm AC-coupled mode from Menu, index 4
                // is stepped back up, so the floor there is 5 when starting above it. Otherwise
                // the index is clamped at 1. Example: from 5 in that mode, 4 becomes 5 again;
                // normally, from 1 the index goes to 0, raises no flags and is clamped back to 1.
                Oscilloscope.ch1VDivIndex--;
                if (Oscilloscope.ch1VDivIndex > 0)
                {
                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (Oscilloscope.ch1VDivIndex == 4)
                    {
                        Oscilloscope.ch1VDivIndex++;
                    }
                }
                if (Oscilloscope.ch1VDivIndex < 1)
                {
                    Oscilloscope.ch1VDivIndex = 1;
                }
                ch1MeausreVolt = false;
                getSetUp();
            }
        }
        private void ch1RangeMore_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Steps the range index up; the flags are raised only while it stays below
                // dBVvals.Length. In the 50-ohm modes, index Length-3 is stepped back, so the
                // ceiling there is Length-4; otherwise the index is capped at Length-1. Example
                // with 12 values: in that mode 8 becomes 9 and returns to 8; normally 11 becomes
                // 12, raises no flags and returns to 11.
                Oscilloscope.ch1VDivIndex++;
                if (Oscilloscope.ch1VDivIndex < dBVvals.Length)
                {
                    SAch1SettinghasChanged = true;
                    Oscilloscope.ch1SettinghasChanged = true;
                }
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (Oscilloscope.ch1VDivIndex == dBVvals.Length - 3)
                    {
                        Oscilloscope.ch1VDivIndex--;
                    }
                }
                if (Oscilloscope.ch1VDivIndex == dBVvals.Length)
                {
                    Oscilloscope.ch1VDivIndex--;
                }
                ch1MeausreVolt = false;
                getSetUp();
            }
        }
        private void ch2RangeLess_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Same stepping, flag and 50-ohm floor rules as ch1RangeLess_Click, applied to
                // channel 2.
                Oscilloscope.ch2VDivIndex--;
                if (Oscilloscope.ch2VDivIndex > 0)
                {
                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (Oscilloscope.ch2VDivIndex == 4)
                    {
                        Oscilloscope.ch2VDivIndex++;
                    }
                }
                if (Oscilloscope.ch2VDivIndex < 1)
                {
                    Oscilloscope.ch2VDivIndex = 1;
                }
                ch2MeausreVolt = false;
                getSetUp();
            }
        }

        private void ch2RangeMore_Click(object sender, RoutedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                // Same stepping, flag and 50-ohm ceiling rules as ch1RangeMore_Click, applied to
                // channel 2.
                Oscilloscope.ch2VDivIndex++;
                if (Oscilloscope.ch2VDivIndex < dBVvals.Length)
                {
                    SAch2SettinghasChanged = true;
                    Oscilloscope.ch2SettinghasChanged = true;
                }
                if (Menu.ACcoupled500PS50Ohms || Menu.ACcoupled1GHzVRange50Ohms)
                {
                    if (Oscilloscope.ch2VDivIndex == dBVvals.Length - 3)
                    {
                        Oscilloscope.ch2VDivIndex--;
                    }
                }
                if (Oscilloscope.ch2VDivIndex == dBVvals.Length)
                {
                    Oscilloscope.ch2VDivIndex--;
                }
                ch2MeausreVolt = false;
                getSetUp();
            }
        }

        //-----------------------FFT windows
        private void Ch1FFtWindows_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                // The normal and resized selectors mirror each other. Setting the other one's
                // SelectedIndex fires its handler, which writes the same index back here. Since
                // that index does not change, no further event fires, so the exchange stops after
                // one round, although getSetUp runs twice.
                ch1WindowsIndex = Ch1FFtWindows.SelectedIndex;
                Ch1FFtWindowsResizedWindow.SelectedIndex = ch1WindowsIndex;
                getSetUp();
            }
        }

        private void Ch2FFtWindows_SelectionChanged(object sender, SelectionChangedEventArgs e)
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
        //------------------Resized FFT windows
        private void Ch1FFtWindowsResizedWindow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Oscilloscope.scopeIsbeingcalibrated && !ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                SAch1SettinghasChanged = true;
                Oscilloscope.ch1SettinghasChanged = true;
                ch1WindowsIndex = Ch1FFtWindowsResizedWindow.SelectedIndex;
                Ch1FFtWindows.SelectedIndex = ch1WindowsIndex;
                getSetUp();
            }
        }

        private void Ch2FFtWindowsResizedWindow_SelectionChanged(object sender, SelectionChangedEventArgs e)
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

        /// <summary>
        /// Snaps a requested centre to a multiple of a step that gets finer as the centre gets
        /// lower. NFund grows as the centre falls below Nyquist, and the step is
        /// centerFreqResolution * 2^(NVals.Length-1-NFund). The factor is then moved to whichever
        /// neighbouring multiple is closer. As a side effect it sets bandwidthFrequency to the
        /// widest span that fits between 0 and Nyquist around the snapped centre.
        /// </summary>
        private double getCenterFrequency(double center)
        {
            double frequency = centerFreqResolution;
            // Example with Nyquist 1,000,000, NVals.Length 10 and resolution 1: a centre of
            // 100,050 gives log2(4.9975) = 2.32, so NFund is 3 and the step is 2^6 = 64. The
            // factor is 1563, giving 100,032. The remainder to it is 18 and the distance to
            // 100,096 is 46, so the factor stays; bandwidthFrequency becomes 200,064.
            int NFund = (int)Math.Log(SignalGenerator.Nyquist / (2 * center), 2) + 1;
            frequency *= Math.Pow(2, NVals.Length - 1 - NFund);
            int factor = (int)(center / frequency);
            if ((center % (factor * frequency)) > ((factor + 1) * frequency) % center)
            {
                factor++;
            }
            int frequencyInt = (int)(factor * frequency);
            if (frequencyInt > SignalGenerator.Nyquist / 2)
            {
                bandwidthFrequency = 2 * (SignalGenerator.Nyquist - frequencyInt);
            }
            else
            {
                bandwidthFrequency = 2 * frequencyInt;
            }
            return frequencyInt;
        }

        /// <summary>
        /// Snaps a requested span to a multiple of a step chosen from its size, and stores it in
        /// the bandwidthFrequency field as well as returning it. NIndex, a field read elsewhere,
        /// also records the chosen level. Spans below Nyquist/2 use log2(Nyquist/span); wider ones
        /// use the gap to Nyquist, and a gap within one resolution step gives level 0.
        /// </summary>
        private double getBandwidthFrequency(double bandwidth)
        {
            try
            {
                double frequency = bandwidthFreqResolution;
                if (bandwidth < (SignalGenerator.Nyquist / 2))
                {
                    NIndex = (int)Math.Log(SignalGenerator.Nyquist / bandwidth, 2) + 1;
                    NIndex++;
                }
                else
                {
                    if ((SignalGenerator.Nyquist - bandwidth) <= frequency)
                    {
                        NIndex = 0;
                    }
                    else
                    {
                        NIndex = (int)Math.Log(SignalGenerator.Nyquist / (SignalGenerator.Nyquist - bandwidth), 2) + 1;
                        NIndex++;
                    }
                }
                if (NIndex >= NVals.Length)
                {
                    NIndex = NVals.Length - 1;
                }
                // Example with Nyquist 1,000,000, NVals.Length 10 and resolution 1: a span of
                // 100,000 gives log2(10) = 3.32, so NIndex is 5 and the step is 2^4 = 16. The
                // factor is exactly 6250. If centFreq is 40,000, the loop below lowers the factor
                // until the span is 80,000.
                frequency *= Math.Pow(2, NVals.Length - 1 - NIndex);
                int factor = (int)(bandwidth / frequency);
                if (factor == 0)
                {
                    factor = 1;
                }
                if ((bandwidth % (factor * frequency)) > ((factor + 1) * frequency) % bandwidth)
                {
                    factor++;
                }
                bandwidthFrequency = factor * frequency;
                // The span is reduced until it is no wider than twice the centre, so the view
                // never extends below 0 Hz.
                while (bandwidthFrequency > (2 * centFreq))
                {
                    factor--;
                    bandwidthFrequency = factor * frequency;
                }
                lowestSpanPossible = false;
                // A factor of 1 is the narrowest span at this step, so it is flagged and the start
                // and stop frequencies are recomputed.
                if (factor == 1)
                {
                    lowestSpanPossible = true;
                    getStartAndStopFrequency();
                }
            }
            catch
            {
                // Any exception, including one from getStartAndStopFrequency, only shows this
                // message; the method then returns bandwidthFrequency as last assigned.
                MessageBox.Show("Limit of the zoom function.");
            }
            return bandwidthFrequency;
        }

        /// <summary>
        /// Thread entry point that runs the scope calibration off the UI thread; update starts it
        /// and follows its progress through calibrate.calibrationIndex.
        /// </summary>
        private void doCalibration()
        {
            calibrate.calibrateScope();
        }

        public void update(object o, EventArgs sender)
        {
            // The format has minute resolution, so comparing with previousTime rewrites the label
            // only when the minute changes.
            string dateToday = string.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (Menu.logger)
            {
                // With logging on, entering the auto-save window while not saving starts saving,
                // and passing the stop time while still saving cancels it. timingBasedAutoSave is
                // set before each call so the shared method sees the new state.
                if (DateTime.Now > autoSaveStartingTime && DateTime.Now < autoSaveStoppingTime && !getSaveInfo)
                {
                    timingBasedAutoSave = true;
                    startSavingDataOrCancelSavingData();
                }
                if (DateTime.Now > autoSaveStoppingTime && getSaveInfo)
                {
                    timingBasedAutoSave = false;
                    startSavingDataOrCancelSavingData();
                }
            }
            // Each batch of plot data marked ready is saved once; clearing the flag after autoSave
            // stops the same data being written on the next pass.
            if (startSaving && bitmapSAPlotter.newDataForSavingIsReady)
            {
                autoSave();
                bitmapSAPlotter.newDataForSavingIsReady = false;
            }
            if (previousTime != dateToday)
            {
                labelTime.Content = dateToday;
                previousTime = dateToday;
            }
            if (SpectrumAnalyzerMouse.SAmouseGridSizeIsChanged)
            {
                // Both voltage label sets are rebuilt once after a mouse grid resize, then the
                // flag is cleared.
                fillCh1VoltLabels();
                fillCh2VoltLabels();
                SpectrumAnalyzerMouse.SAmouseGridSizeIsChanged = false;
            }
            if (Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet)
            {
                //we use the previous call to adapt the oscilloscope settings with the state based on the vertical divisions. This is necessary mainly because the signal  can be weak at a particular time. 
                Oscilloscope.nowStartTheSpectrumAnalyzerAutoSet = false;
                // The oscilloscope flag is cleared whether or not this window asked for an
                // auto-set; getAutoSet runs only when performAutoSet was requested here.
                if (performAutoSet)
                {
                    getAutoSet();
                    performAutoSet = false;
                }
            }
            if (Oscilloscope.scopeRangeHasBeenChanged)
            {
                // A range change made on the oscilloscope side is redrawn here once, then the flag
                // is cleared.
                getSetUp();
                Oscilloscope.scopeRangeHasBeenChanged = false;
            }

            if (Oscilloscope.scopeIsbeingcalibrated && !Oscilloscope.calScope)
            {
                // A thread object is created on every pass, but one is started only on the first
                // pass of a run, while once is false.
                Thread doCalibrationThread = new Thread(new ThreadStart(doCalibration));
                if (!once)
                {
                    once = true;
                    // Removing and re-adding textBlockCal places it last among mainGrid's
                    // children, so it draws above earlier children and is never added twice.
                    mainGrid.Children.Remove(textBlockCal);
                    mainGrid.Children.Add(textBlockCal);
                    doCalibrationThread.Start();
                    calibrate.calibrationIndex = 0;
                    textBlockCal.Text = textBlockCal.Text + "\n";
                    SignalGenerator.calibrationIsBeingDone = true;
                    // commentIsAlreadyWritten holds one flag for each calibration step from 0 to
                    // 30.
                    for (int i = 0; i < 31; i++)
                    {
                        commentIsAlreadyWritten[i] = false;
                    }
                }
                // Each step's comment is appended once. If the calibration thread advanced several
                // steps between passes, the skipped comments are written first. Example: with
                // previousIndex 3 and calibrationIndex 6, comments 4 and 5 are written, then 6.
                if (!commentIsAlreadyWritten[calibrate.calibrationIndex])
                {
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
                // Step 30 ends the run: the progress text is cleared, the centre, span and
                // averages text boxes are enabled again, the counters and flags are reset, and
                // reset() restores the display.
                if (calibrate.calibrationIndex == 30)
                {
                    textBlockCal.Text = "";
                    once = false;
                    Oscilloscope.scopeIsbeingcalibrated = false;
                    textBoxCenterFrequency.IsEnabled = true;
                    TextBoxSpanFrequency.IsEnabled = true;
                    textBoxNumberOfAverages.IsEnabled = true;
                    calibrate.calibrationIndex = 0;
                    SignalGenerator.calibrationIsBeingDone = false;
                    reset();
                }
            }
            if (previousNyquist != SignalGenerator.Nyquist)
            {
                // Example with a Nyquist rate of 524,288, numData 1024 and memorySize 65,536: the
                // span resolution is 16,384 and the centre resolution 16. The centre limits are 16
                // * 512 + 300 = 8,492 and 524,288 - 8,192 = 516,096, the span becomes 524,288 and
                // the centre 262,144.
                bandwidthFreqResolution = (2 * SignalGenerator.Nyquist * SignalGenerator.numData) / SignalGenerator.memorySize;
                //zoom     
                bandwidthLowerLimit = bandwidthFreqResolution; //text output
                centerFreqResolution = (2 * SignalGenerator.Nyquist) / SignalGenerator.memorySize;
                centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300;
                //span                    
                centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * 0.5);
                //this value makes the fundamental to appear inside the lower and upper frequency limits 
                span = (int)SignalGenerator.Nyquist;
                centerFrequency = span / 2;
                centerFrequency = span / 2;
                centFreq = centerFrequency;
                span = (int)SignalGenerator.Nyquist;
                centFreq = centerFrequency;
                NIndex = 0;
                chNIndex = 0;
                chNIndexMin = 0;
                lowestSpanPossible = false;
                getN();
                // previousNyquist is recorded before getSetUp so this reset runs once per change
                // of rate.
                previousNyquist = SignalGenerator.Nyquist;
                getSetUp();
            }
            if (SAwindowIsNormalized)
            {
                // While SAwindowIsNormalized is true, the measurement info is refreshed on every
                // pass.
                updateMeasurementsInfo();
            }
            // Until ColorPicker.coloringIsDone, refreshColors copies c.SelectedColor on each pass.
            // Afterwards c is removed from mainGrid and all four done flags are set, so no target
            // keeps following it.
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
                ch2ColorIsDone = true;
            }
        }

        /// <summary>
        /// Copies c.SelectedColor into each target whose done flag is still false and reapplies it:
        /// the channel colours through getCh1Colors and getCh2Colors, the screen as a new brush on
        /// the border, the grid through getGridLines. update calls this on each pass until
        /// colouring is done.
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
    }
}
