/*
 * Shows the two channel frequencies, the phase delay between the channels in nanoseconds and
 * degrees, and a jitter figure, refreshing them on every timer refresh tick. The constructor sizes
 * two buffers and calls reset, which writes a fixed oscilloscope and USB configuration into shared
 * static state; getSetUp then syncs the reference-frequency controls and trigger channel with that
 * state. On each tick, update formats the frequencies, optionally scaled by a user-entered
 * reference, and calls updatePhase. updatePhase steps the gain and time-base indices to keep the
 * signals in range and in view, and gathers the spread of phase time over 100 ticks as jitter.
 * Closing the window unsubscribes from the timer and runs reset again through getClosingSetUP.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorroVex
{
    public partial class PhaseAndFrequency : Window
    {
        #region globals
        /// <summary>
        /// Read by updatePhase for display and for the jitter minimum and maximum; this class never
        /// assigns it, nor phaseDegree.
        /// </summary>
        public static double phaseTime;
        public static double phaseDegree;
        /// <summary>
        /// Starts at 1000, so the first comparison in updatePhase sees a change for any real index
        /// other than 1000 and runs the recalibration branch.
        /// </summary>
        int previousCh1VoltageIndex = 1000;
        int previousCh2VoltageIndex = 1000;
        /// <summary>
        /// Same sentinel idea for the time-base index, so the first updatePhase pass recomputes
        /// time per division and sampling rate.
        /// </summary>
        int previusTimeIndex = 1000;
        int NumberOfSignalSummation;
        /// <summary>
        /// False during the first 100-tick batch, so no jitter is shown until a full batch has set
        /// the minimum and maximum from real phase times.
        /// </summary>
        bool once = false;
        int[,] signalTempCh1;
        int[,] signalTempCh2;
        int numberOfSamples;
        /// <summary>
        /// Counts update ticks from 0 up to 100 in updatePhase and is cleared after each jitter
        /// report.
        /// </summary>
        int numberOfData;
        /// <summary>
        /// Starts at 0 and minDelay starts very large, so the first phase time seen replaces the
        /// minimum.
        /// </summary>
        double maxDelay;
        /// <summary>
        /// Channel 1 period in ns from the previous jitter report; a new jitter value is shown only
        /// if the period has moved less than 20% since then.
        /// </summary>
        double previousPeriod;
        double minDelay = 10000000;
        /// <summary>
        /// The formatted time string is padded to at least 155 characters, so it can never equal
        /// this short seed and the first tick always writes the label.
        /// </summary>
        string previousTime = "123";
        /// <summary>
        /// True only while the Return key handler runs, so validation messages appear on an
        /// explicit Enter and not while the user types.
        /// </summary>
        bool numberOfAveragesIsPressed = false;
        int[] positionV = new int[20] { -9, -8, -7, -6, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 };
        #endregion

        public PhaseAndFrequency()
        {
            InitializeComponent();
            // Both buffers are sized from the shared sample count and averaging limit before reset
            // runs.
            signalTempCh1 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
            signalTempCh2 = new int[SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            reset();
            // update runs on each refresh tick until the handler below removes it when the window
            // closes, so update stops being called after close.
            timer.refresh += update;
            Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update;
                    };
                }
            };
        }

        ~PhaseAndFrequency()
        {
            GC.Collect();
        }

        /// <summary>
        /// Puts shared state into a known configuration: no reference channel, unity gains, YT and
        /// XY both on, both channels on, auto rising trigger on channel 1, single averaging, and
        /// the sampling clock off. It then sends the matching register bits to the USB device and
        /// finishes with getSetUp so the buttons match the cleared flags. Runs at construction and
        /// again on close.
        /// </summary>
        public void reset()// called by update
        {
            // Oscilloscope
            Oscilloscope.ch1IsUsedAsTheRefFreq = false;
            Oscilloscope.ch2IsUsedAsTheRefFreq = false;
            Oscilloscope.ch1GainFactor = 1;
            Oscilloscope.ch2GainFactor = 1;
            Oscilloscope.yt = true;
            Oscilloscope.xy = true;
            Oscilloscope.ch1On = true;
            Oscilloscope.ch2On = true;
            Oscilloscope.trigIndex = 1;
            Oscilloscope.autoTrigger = true;
            Oscilloscope.risingTrig = true;
            Oscilloscope.numberOfAverages = 1;

            LogicAnalyzer.samplingClockActive = false;


            USBDevice.onePacketTransfer = false;
            // onePacketTransfer is set first, so the bit sent here reflects the false value.
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);

            USBDevice.getThirdWordByteLSB(5, false);//speed

            USBDevice.getDCGainregister(4, true);
            USBDevice.getDCGainregister(5, true);
            print.Background = paint.getUtilityBrush();
            Help.Background = paint.getUtilityBrush();
            save.Background = paint.getUtilityBrush();
            Open.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            USBDevice.setDCGains();
            getSetUp();
        }
        /// <summary>
        /// A reference box is usable only when one channel is the reference; otherwise its text is
        /// cleared and refFrequency is set to 1, which turns off scaling in update because update
        /// needs refFrequency above 1. The trigger source becomes channel 1 only when channel 1 is
        /// the reference, and channel 2 in every other case, so the assignment of 1 just below is
        /// always overwritten.
        /// </summary>
        public void getSetUp()
        {
            if ((Oscilloscope.ch1IsUsedAsTheRefFreq) || (Oscilloscope.ch2IsUsedAsTheRefFreq))
            {
                textBoxRefFreq.IsEnabled = true;
            }
            else
            {
                textBoxRefFreq.IsEnabled = false;
                textBoxRefFreq.Text = "";
                Oscilloscope.refFrequency = 1;
            }
            Oscilloscope.trigIndex = 1;
            if (Oscilloscope.ch1IsUsedAsTheRefFreq)
            {
                buttonCh1IsFrequencyRef.Background = paint.getOnBrush();
                Oscilloscope.trigIndex = 1;
            }
            else
            {
                buttonCh1IsFrequencyRef.Background = paint.getOffBrush();
                Oscilloscope.trigIndex = 2;
            }

            if (Oscilloscope.ch2IsUsedAsTheRefFreq)
            {
                buttonCh2IsFrequencyRef.Background = paint.getOnBrush();

            }
            else
            {
                buttonCh2IsFrequencyRef.Background = paint.getOffBrush();
            }
        }

        /// <summary>
        /// Renders the window at 96 DPI into a bitmap of its current size and encodes it by file
        /// extension. An extension other than bmp, gif, png or jpg returns without writing
        /// anything. Any exception is shown in a message box.
        /// </summary>
        private void save_Click(object sender, RoutedEventArgs e)
        {
            // Configure save file dialog box
            try
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                dlg.FileName = "FrequencyPlot"; // Default file name
                dlg.DefaultExt = ".bmp"; // Default file extension
                dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png"; // Filter files by extension


                // Show save file dialog box
                Nullable<bool> result = dlg.ShowDialog();

                // Process save file dialog box results
                if (result == true)
                {
                    // The casts drop fractional pixels from the layout size.
                    int height = (int)this.ActualHeight;
                    int width = (int)this.ActualWidth;

                    System.Windows.Media.Imaging.RenderTargetBitmap renderTarget =
                         new System.Windows.Media.Imaging.RenderTargetBitmap(
                             width, height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);

                    renderTarget.Render(this);

                    string fileName = dlg.FileName;
                    // Lower-casing lets an upper-case extension such as .PNG still select an
                    // encoder.
                    string extension = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                    System.Windows.Media.Imaging.BitmapEncoder encoder;
                    if (extension == ".bmp")
                    {
                        encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                    }
                    else if (extension == ".gif")
                    {
                        encoder = new System.Windows.Media.Imaging.GifBitmapEncoder();
                    }
                    else if (extension == ".png")
                    {
                        encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                    }
                    else if (extension == ".jpg")
                    {
                        encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                    }
                    else
                    {
                        return;
                    }

                    encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTarget));

                    using (System.IO.Stream fileStream = System.IO.File.Create(fileName))
                    {
                        encoder.Save(fileStream);
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, this.Title);
            }
        }
        /// <summary>
        /// Does not load the file into this window; it hands the chosen file to the shell's default
        /// handler.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Configure open file dialog box
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PriveLia\";
                dlg.FileName = "FrequencyPlot"; // Default file name
                dlg.DefaultExt = ".bmp"; // Default file extension
                dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png"; // Filter files by extension


                // Show open file dialog box
                Nullable<bool> result = dlg.ShowDialog();

                // Process open file dialog box results
                if (result == true)
                {
                    string filename = dlg.FileName;


                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filename) { UseShellExecute = true });
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, this.Title);
            }
        }
        /// <summary>
        /// Renders the window to a bitmap and draws it stretched into a rectangle of the full
        /// printable width and 56/99 of the printable height. The window's aspect ratio is
        /// therefore not kept: a 768 by 1056 printable area gives a 768 by 597.33 image.
        /// </summary>
        protected void print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.PrintDialog dialog = new System.Windows.Controls.PrintDialog();
                if (dialog.ShowDialog() == true)
                {
                    System.Printing.PrintCapabilities capabilities =
                         dialog.PrintQueue.GetPrintCapabilities(dialog.PrintTicket);
                    double factor = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth, capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);

                    Size pageSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56 / 99);
                    System.Windows.Media.Imaging.RenderTargetBitmap renderTarget =
                        new System.Windows.Media.Imaging.RenderTargetBitmap(
                             (int)this.ActualWidth, (int)this.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                    renderTarget.Render(this);
                    System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
                    System.Windows.Media.DrawingContext drawingContext = drawingVisual.RenderOpen();
                    drawingContext.DrawImage(renderTarget, new Rect(pageSize));
                    drawingContext.Close();

                    //Printing
                    dialog.PrintVisual(drawingVisual, "FrequencyPlot ");
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, this.Title);
            }
        }
        /// <summary>
        /// Opens the manual through the shell; any failure to launch is ignored without a message.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.scopevendor.example/manuals/Frequency%20and%20Phase%20Meter%20Manual.pdf") { UseShellExecute = true });
            }
            catch
            {
            }
        }


        /// <summary>
        /// The time label is rewritten only when the formatted string changes. Channel 1 shows its
        /// measured frequency unless a reference applies. If channel 1 is the reference, the
        /// entered value is shown. If channel 2 is the reference, channel 1 is scaled by the
        /// entered value divided by channel 2's measured value. For example, measured 1000 and 500
        /// Hz with 1000 entered for channel 2 gives 1000 * 1000 / 500 = 2000 Hz. The click handlers
        /// keep at most one reference flag set, so only one branch applies.
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            string t = String.Format("{0,-155}", DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
            if (previousTime != t)
            {
                labelTime.Content = t;
                previousTime = t;
            }

            double freq = SignalGenerator.ch1Frequency;
            if ((Oscilloscope.ch1IsUsedAsTheRefFreq) && (Oscilloscope.refFrequency > 1))
            {
                freq = Oscilloscope.refFrequency;
            }
            if ((Oscilloscope.ch2IsUsedAsTheRefFreq) && (!SignalGenerator.ch2CanNotFindFrequency) && (Oscilloscope.refFrequency > 1))
            {
                freq = SignalGenerator.ch1Frequency * Oscilloscope.refFrequency / SignalGenerator.ch2Frequency;
            }
            
            labelCh1FreqLabel.Content = "CH1 Frequency (Hz)";
            labelCh1Freq.Content = string.Format("{0:0.0}", freq);
            if (SignalGenerator.ch1CanNotFindFrequency)
            {
                labelCh1Freq.Content = "NA";
            }
            // Unit checks run in rising order, so a larger value overwrites the smaller unit's
            // text. For example, 2500000 Hz ends as 2.5000000 under the MHz label.
            if (freq > 1000)
            {
                labelCh1FreqLabel.Content = "CH1 Frequency (KHz)";
                labelCh1Freq.Content = string.Format("{0:0.0000}", freq / 1000);
            }

            if (freq > 1000000)
            {
                labelCh1FreqLabel.Content = "CH1 Frequency (MHz)";
                labelCh1Freq.Content = string.Format("{0:0.0000000}", freq / 1000000);
            }
            
            // Mirror of the channel 1 logic with the channel roles swapped.
            double freq2 = SignalGenerator.ch2Frequency;
            if ((Oscilloscope.ch2IsUsedAsTheRefFreq) && (Oscilloscope.refFrequency > 1))
            {
                freq2 = Oscilloscope.refFrequency;
            }
            if ((Oscilloscope.ch1IsUsedAsTheRefFreq) && (!SignalGenerator.ch1CanNotFindFrequency) && (Oscilloscope.refFrequency > 1))
            {
                freq2 = SignalGenerator.ch2Frequency * Oscilloscope.refFrequency / SignalGenerator.ch1Frequency;
            }

            labelCh2FreqLabel.Content = "CH2 Frequency (Hz)";
            labelCh2Freq.Content = string.Format("{0:0.0}", freq2);
            if (SignalGenerator.ch2CanNotFindFrequency)
            {
                labelCh2Freq.Content = "NA";
            }
            if (freq2 > 1000)
            {
                labelCh2FreqLabel.Content = "CH2 Frequency (KHz)";
                labelCh2Freq.Content = string.Format("{0:0.0000}", freq2 / 1000);
            }

            if (freq2 > 1000000)
            {
                labelCh2FreqLabel.Content = "CH2 Frequency (MHz)";
                labelCh2Freq.Content = string.Format("{0:0.0000000}", freq2 / 1000000);
            }

            updatePhase();

        }
        private void textBoxNumberOfAverages_TextChanged(object sender, TextChangedEventArgs e)
        {
            getNumberOfAverages();
        }
        private void getNumberOfAverages()
        {
            int min = 1;
            int max = Oscilloscope.maxNumberOfAveraging;
            string error = "";
            try
            {
                int numberOfData = 0;
                if ((numberOfData <= (int)max) && (numberOfData >= (int)min))
                {
                    numberOfSamples = numberOfData;
                    getSetUp();
                }
                else
                {
                    if (numberOfAveragesIsPressed)
                    {
                        MessageBox.Show(error, this.Title);
                    }
                }
            }
            catch
            {
                if (numberOfAveragesIsPressed)
                {
                    MessageBox.Show(error, this.Title);
                }
            }
        }
        /// <summary>
        /// The flag is set only around this call so validation messages appear only when Enter is
        /// pressed.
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
        private void PhaseAndFrequency_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }
        /// <summary>
        /// Marks the menu setup as needing a refresh, restores the shared configuration through
        /// reset, clears the menu's freqPhase flag and removes bp from the grid.
        /// </summary>
        private void getClosingSetUP()
        {
            Menu.menuSetUpNeedsToBeChanged = true;
            reset();
            Menu.freqPhase = false;
            mainGrid.Children.Remove(bp);
            GC.Collect();
        }
        /// <summary>
        /// Toggles channel 1 as reference, and switching it on clears channel 2, so at most one
        /// channel is the reference.
        /// </summary>
        private void buttonCh1IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch1IsUsedAsTheRefFreq = !Oscilloscope.ch1IsUsedAsTheRefFreq;
            if (Oscilloscope.ch1IsUsedAsTheRefFreq)
            {
                Oscilloscope.ch2IsUsedAsTheRefFreq = false;
            }
            getSetUp();
        }
        private void buttonCh2IsFrequencyRef_Click(object sender, RoutedEventArgs e)
        {
            Oscilloscope.ch2IsUsedAsTheRefFreq = !Oscilloscope.ch2IsUsedAsTheRefFreq;
            if (Oscilloscope.ch2IsUsedAsTheRefFreq)
            {
                Oscilloscope.ch1IsUsedAsTheRefFreq = false;
            }
            getSetUp();
        }
        private void textBoxRefFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {

                string error = "For the reference frequency \"" + textBoxRefFreq.Text + "\"  is not a valid entry. ";
                try
                {
                    double refFreq = Convert.ToDouble(textBoxRefFreq.Text);

                    Oscilloscope.refFrequency = refFreq;
                    Oscilloscope.refChannelIsCHangedFromOscilloscope = true;
                }
                catch
                {
                    MessageBox.Show(error, this.Title);
                }
            }
        }
        /// <summary>
        /// period is channel 1's period in ns, and time is ns per sample: ten divisions of timeDiv
        /// spread over numData samples. period * GHz gives samples per cycle, and numData divided
        /// by that gives whole cycles on screen. For example, with 256 samples, 25 ns per division
        /// and 1 MHz, time is about 0.977 ns, one cycle spans 1024 samples and 0 cycles are
        /// visible, so the time base is widened.
        /// </summary>
        private void updatePhase()
        {
            double period = SignalGenerator.ch1Period * 1000000000;

            //need to find it in nS, time = div * 10 max=div, step =number of data, 1/time=sample rate
            //                                             1/ns=Ghz. ghz * time of the signal = number of data
            // for 620.00 MHz:    4/((1000 nS/nS) * (620.00 M cycles/S))/((25 nS/div)(10 div/paket)/(256 paket))=6.59467e-003 Paket
            // for 1 MHz          4/((1000 nS/nS) * (1 M cycles/S))/((25 nS/div)(10 div/paket)/(256 paket))=4.09600e+002 Paket

            double time = Oscilloscope.timeDiv * 10 / SignalGenerator.numData; //timeDiv ns for the whole screen (10 divitions) divide it by number of data

            //we need Ghz  1/time= Ghz
            double GHz = 1 / time;
            double theNumberOfDataPerSignal = period * GHz;
            int numberOfSignalsThatWeCanSee = (int)(SignalGenerator.numData / theNumberOfDataPerSignal);
            // Auto-ranging moves each channel's gain index by at most one step per tick. It steps
            // up only from below 10 when the signal is near or past ±220, and down only from above
            // 5 when the signal is small, then sends the new gain setting.
            if (((Oscilloscope.ch1Peak > 220) || (Oscilloscope.ch1Min < -220)) && (Oscilloscope.ch1VDivIndex < 10))
            {
                Oscilloscope.ch1VDivIndex ++;
                Oscilloscope.getCh1USBdataForTheGainSettings();
            }
            else if (((Oscilloscope.ch1Peak < 20) || (Oscilloscope.ch1Min > -20)) && (Oscilloscope.ch1VDivIndex > 5))
            {
                Oscilloscope.ch1VDivIndex--;
                Oscilloscope.getCh1USBdataForTheGainSettings();
            }

            if (((Oscilloscope.ch2Peak > 220) || (Oscilloscope.ch2Min < -220)) && (Oscilloscope.ch2VDivIndex < 10))
            {
                Oscilloscope.ch2VDivIndex ++;
                Oscilloscope.getCh2USBdataForTheGainSettings();
            }
            else if (((Oscilloscope.ch2Peak < 20) || (Oscilloscope.ch2Min > -20)) && (Oscilloscope.ch2VDivIndex > 5))
            {
                Oscilloscope.ch2VDivIndex --;
                Oscilloscope.getCh2USBdataForTheGainSettings();
            }

            // After a gain change, the trigger is reset to auto rising on channel 1, the time base
            // is forced to index 15, gains are recalibrated and data is fetched again. Time-base
            // tuning then waits for a later tick.
            if ((Oscilloscope.ch1VDivIndex != previousCh1VoltageIndex) || (Oscilloscope.ch2VDivIndex != previousCh2VoltageIndex))
            {
                Oscilloscope.trigIndex = 1;
                Oscilloscope.autoTrigger = true;
                Oscilloscope.risingTrig = true;
                Oscilloscope.timeDivIndex = 15;
                Oscilloscope.changeGainsAndCalibrate();
                previousCh1VoltageIndex = Oscilloscope.ch1VDivIndex;
                previousCh2VoltageIndex = Oscilloscope.ch2VDivIndex;
                SignalGenerator.getData();
                SignalGenerator.generateData();

            }
            else if ((SignalGenerator.ch1Frequency == 1) || (SignalGenerator.ch2Frequency == 1))
            {
                Oscilloscope.timeDivIndex = 9;
            }
            else
            {
                // With two or more cycles visible, the index drops by half the cycle count, with a
                // floor of 0; for example, 6 cycles at index 12 gives 9. With under one cycle, it
                // rises by one while below 22.
                if ((numberOfSignalsThatWeCanSee >= 2) && (Oscilloscope.timeDivIndex > 0))
                {
                    int temp = numberOfSignalsThatWeCanSee / 2;
                    Oscilloscope.timeDivIndex = Oscilloscope.timeDivIndex - temp;
                    if (Oscilloscope.timeDivIndex < 0) { Oscilloscope.timeDivIndex = 0; }

                }
                if (numberOfSignalsThatWeCanSee < 1 && Oscilloscope.timeDivIndex < 22)
                {
                    Oscilloscope.timeDivIndex = Oscilloscope.timeDivIndex + 1;
                }
            }
            
            // Any index change recomputes time per division and sampling rate before data is
            // fetched again, and getTimeDiv runs once more after the data is regenerated.
            if (Oscilloscope.timeDivIndex != previusTimeIndex)
            {
                Oscilloscope.getTimeDiv();
                Oscilloscope.getsamplingRate();
                previusTimeIndex = Oscilloscope.timeDivIndex;
                SignalGenerator.getData();
                SignalGenerator.generateData();
                Oscilloscope.getTimeDiv();
            }


            numberOfData = numberOfData + 1;

            labelPhaseInTIme.Content = string.Format("{0:0.00} {1}", phaseTime, "ns");
            labelPhaseInDegree.Content = string.Format("{0:0.00} °", phaseDegree);
            // Tracks the spread of phase times within the current 100-tick batch.
            if (phaseTime > maxDelay)
            {
                maxDelay = phaseTime;
            }
            if (phaseTime < minDelay)
            {
                minDelay = phaseTime;
            }

            // Every 100 ticks, and only after the first batch, the spread becomes the jitter. A
            // spread over half a period is wrapped; for example, a 900 ns spread on a 1000 ns
            // period becomes 100 ns. One sixth of that is shown if the period is stable, otherwise
            // NA. A zero spread shows one sixth of the sample time instead: 0.977 ns gives 0.163
            // ns, displayed as 162.8 pS. The batch then restarts with the minimum and maximum
            // seeded from the current phase time.
            if (numberOfData == 100)
            {
                if (once)
                {
                    double jitter = maxDelay - minDelay;
                    if (jitter > 0)
                    {
                        try
                        {
                            double periodForTheJitter = SignalGenerator.ch1Period * 1000000000;
                            if (jitter > (periodForTheJitter / 2))
                            {
                                jitter = periodForTheJitter - jitter;
                            }
                            if (Math.Abs(previousPeriod - periodForTheJitter) < 0.2 * periodForTheJitter)
                            {
                                labelJitter.Content = string.Format("{0:0.00} {1}", jitter / 6, "ns");
                            }
                            else
                            {
                                labelJitter.Content = string.Format("NA");
                            }
                            previousPeriod = periodForTheJitter;                            
                        }
                        catch
                        { }
                    }
                    else
                    {

                        double resolutionJitter = time / 6;


                        string TimeDiveUnit = "nS";
                        if (resolutionJitter > 1000000)
                        {
                            TimeDiveUnit = "mS";
                            resolutionJitter = resolutionJitter / 1000000;
                        }
                        else if (resolutionJitter > 1000)
                        {
                            TimeDiveUnit = "uS";
                            resolutionJitter = resolutionJitter / 1000;
                        }
                        else if (resolutionJitter > 1)
                        {
                            TimeDiveUnit = "nS";
                        }
                        else
                        {
                            TimeDiveUnit = "pS";
                            resolutionJitter = resolutionJitter * 1000;
                        }
                        labelJitter.Content = string.Format("{0:0.0} {1}", resolutionJitter, TimeDiveUnit);
                    }
                }
                once = true;
                numberOfData = 0;
                maxDelay = phaseTime;
                minDelay = phaseTime;
            }
            // Runs last, so it overrides all three values written above whenever a frequency is
            // not found or the time per division exceeds 10.
            if (SignalGenerator.ch1CanNotFindFrequency || SignalGenerator.ch2CanNotFindFrequency || Oscilloscope.timeDiv > 10)
            {
                labelPhaseInTIme.Content = "NA";
                labelPhaseInDegree.Content = "NA";
                labelJitter.Content = "NA";
            }
        }
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
            getClosingSetUP();

        }
        /// <summary>
        /// Lets the custom title bar move the window while the left button is held.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
